using UnityEngine;

/// <summary>
/// アセットバンドルパス操作関係。
/// </summary>
public static class ABPath
{
	/// <summary>
	/// Full-path prefixes that IsPatchEncryptDirectory builds lazily from
	/// Version.PatchEncryptDirectoryFilter; the field is null until the first call.
	/// </summary>
	static string[] patchEncryptDirectoryFullPath;
		
	#region LanguageList
	/// <summary>
	/// 統合言語
	/// </summary>
	static string[] integrated_language = {
		"en", 
		"ja",
		"zh-hant",
		"fr",
		"it",
		"de",
		"es",
	};
	
	/// <summary>
	/// 統合動画言語
	/// </summary>
	static string[] integrated_movie = {
		"en", 
		"ja",
		"zh-hant",
		"fr",
		"it",
		"de",
		"es",
	};
	
	/// <summary>
	/// 統合タイトル背景言語
	/// </summary>
	static string[] integrated_titlestill = {
		"en", 
		"zh-hant",
	};
	#endregion

	/// <summary>
	/// ダウンロード保存先。
	/// </summary>
	private static string downloadpath_cache = null;
	/// <summary>
	/// The value is read once and reused, so later changes to persistentDataPath are not seen.
	/// </summary>
	public static string DownloadFilesPath {
		get {
			if(downloadpath_cache == null)
			{
				downloadpath_cache = Application.persistentDataPath;
			}
            return downloadpath_cache;
		}
	}

	/// <summary>
	/// ダウンロード保存先。
	/// </summary>
	private static string downloadpath_cache_urlencode = null;
	public static string DownloadFilesPathURLEscape {
		get {
			if(downloadpath_cache_urlencode == null)
			{
				downloadpath_cache_urlencode = DownloadFilesPath.Replace(" ","%20");
			}

            return downloadpath_cache_urlencode;
		}
	}

	/// <summary>
	/// ローカルに入っているファイルパス。
	/// </summary>
	public static string SaveFilesOldPath {
		get {
			return Application.persistentDataPath;
		}
	}

	/// <summary>
	/// ローカルに入っているファイルパス。
	/// </summary>
	public static string SaveFilesPath {
		get {
			// A different root from SaveFilesOldPath; SaveData picks between the two by its spec
			// argument.
			return AndroidStorage.InternalFilesPath;
		}
	}

	/// <summary>
	/// ダウンロードしたデータのパス。
	/// </summary>
	public static string DownloadedFile(string file)
	{
		return "file://" + System.IO.Path.Combine(DownloadFilesPathURLEscape, file);
	}

	/// <summary>
	/// ダウンロードしなくても使用出来るデータのパス。
	/// </summary>
	public static string RawResourceFile(string file)
	{
		return System.IO.Path.Combine(Application.streamingAssetsPath, file);
	}

	/// <summary>
	/// 未分割の言語を指定した場合、正しいリソースを返します。
	/// また言語が見つからない場合は、英語を返します。
	/// </summary>
	/// <returns>正しいリソース</returns>
	/// <param name="languageCode">言語コード</param>
	/// <param name="regionCode">リージョンコード</param>
	public static string GetIntegratedLanguageResource(string languageCode, string regionCode)
	{
		// Joined with an underscore, so "ja" and "JP" give "ja_JP". That form is tried first, so
		// an entry written as language_region wins over the bare code.
		string languageregion = string.Format("{0}_{1}", languageCode, regionCode);
		int i=0;
		
		//!フルコード。
		for(i=0; i<integrated_language.Length; i++)
		{
			if(integrated_language[i] == languageregion)
			{
				return integrated_language[i];
			}			
		}
		//!言語コードのみ。
		for(i=0; i<integrated_language.Length; i++)
		{
			// Second pass on the bare code: for "ja" and "JP", "ja_JP" matched nothing above, and
			// "ja" matches here.
			if(integrated_language[i] == languageCode)
			{
				return integrated_language[i];
			}			
		}
		// Reached when neither form matches, for example "ko" with any region.
		return LocaleSettings.DefaultLanguage;
	}
	
	/// <summary>
	/// 未分割の言語を指定した場合、正しいリソースを返します。
	/// また言語が見つからない場合は、英語を返します。
	/// </summary>
	/// <returns>正しいリソース</returns>
	/// <param name="languageCode">言語コード</param>
	/// <param name="regionCode">リージョンコード</param>
	public static string GetIntegratedMovieResource(string languageCode, string regionCode)
	{
		// Uses the same two-pass match as GetIntegratedLanguageResource, but against the movie
		// list.
		string languageregion = string.Format("{0}_{1}", languageCode, regionCode);
		int i=0;
		
		//!フルコード。
		for(i=0; i<integrated_movie.Length; i++)
		{
			if(integrated_movie[i] == languageregion)
			{
				return integrated_movie[i];
			}			
		}
		//!言語コードのみ。
		for(i=0; i<integrated_movie.Length; i++)
		{
			if(integrated_movie[i] == languageCode)
			{
				return integrated_movie[i];
			}			
		}
		return LocaleSettings.DefaultLanguage;
	}
	
	/// <summary>
	/// 未分割の言語を指定した場合、正しいリソースを返します。
	/// また言語が見つからない場合は、英語を返します。
	/// </summary>
	/// <returns>正しいリソース</returns>
	/// <param name="languageCode">言語コード</param>
	/// <param name="regionCode">リージョンコード</param>
	public static string GetIntegratedStillResource(string languageCode, string regionCode)
	{
		// This list holds only "en" and "zh-hant", so "ja" or "fr" falls through to the default
		// language.
		string languageregion = string.Format("{0}_{1}", languageCode, regionCode);
		int i=0;
		
		//!フルコード。
		for(i=0; i<integrated_titlestill.Length; i++)
		{
			if(integrated_titlestill[i] == languageregion)
			{
				return integrated_titlestill[i];
			}			
		}
		//!言語コードのみ。
		for(i=0; i<integrated_titlestill.Length; i++)
		{
			if(integrated_titlestill[i] == languageCode)
			{
				return integrated_titlestill[i];
			}			
		}
		return LocaleSettings.DefaultLanguage;
	}
	
	/// <summary>
	/// セーブに関するアセットバンドルのパスを返します。
	/// </summary>
	public static string SaveData(string file, int spec)
	{

		// spec 0 selects the older persistentDataPath location; any other value, negatives
		// included, selects AndroidStorage.InternalFilesPath.
		if (spec == 0)
		{
			return System.IO.Path.Combine(SaveFilesOldPath, string.Format("save/{0}", file));
		}
		else
		{
			return System.IO.Path.Combine(SaveFilesPath, string.Format("save/{0}", file));
		}
	}
	
	/// <summary>
	/// 静止画に関するアセットバンドルのパスを返します。
	/// </summary>
	public static string Still(string file)
	{
		return DownloadedFile(string.Format("still/{0}", file));
	}
	
	/// <summary>
	/// 言語別静止画に関するアセットバンドルのパスを返します。
	/// </summary>
	public static string Still(string file, string langCode, string regionCode)
	{
		// "ja" is renamed to the "jp" directory before the null test; a null langCode gives the
		// path with no language part.
		if (langCode == "ja")
		{
			langCode = "jp";
		}
		
		if (langCode == null)
		{
			return DownloadedFile(string.Format("still/{0}", file));
		}
		else
		{
			return DownloadedFile(string.Format("still/{0}/{1}", langCode, file));
		}
	}
	
	/// <summary>
	/// 文字が含まれている生成アセットバンドルを返します。
	/// </summary>
	public static string StillResource(string file, string languageCode, string regionCode)
	{
		// Returns a bundle name, not a URL. The language is first reduced against the title-still
		// list, so "fr" becomes the default language.
		return string.Format("still/{0}/{1}", GetIntegratedStillResource(languageCode, regionCode), file);
	}
	
	/// <summary>
	/// 言語別静止画に関するアセットバンドルのパスを返します。(ヘルプ。水位用)
	/// ヘルプは強制的にダウンロードデータを返します。
	/// </summary>
	public static string HelpStill(string file, string langCode, string regionCode)
	{
		// Resolving first means a language outside the list never becomes a directory name; only
		// after that is "ja" renamed to "jp".
		langCode = GetIntegratedLanguageResource(langCode, regionCode);

		if (langCode == "ja")
		{
			langCode = "jp";
		}

		string url = string.Format("still/{0}/{1}", langCode, file);

		return DownloadedFile(url);
	}
	
	
	
	/// <summary>
	/// ユニット画像に関するアセットバンドルのパスを返します。
	/// </summary>
	public static string Unit(string unitname)
	{
		return string.Format("unit/{0}", unitname);
	}
	
	/// <summary>
	/// 言語別ムービーに関するアセットバンドルのパスを返します。
	/// </summary>
	public static string Movie(string moviename, string languageCode, string regionCode)
	{
		return string.Format("movie/{0}/{1}", GetIntegratedMovieResource(languageCode, regionCode), moviename);
	}
	
	/// <summary>
	/// マスターフォーメーション(敵データ)を取得する為のファイル名
	/// </summary>
	/// <param name="stage">ステージ番号</param>
	public static string MasterFormation(int stage, int type)
	{
		// Stages are grouped into files of div stages each, and each file is named after the first
		// stage of its group.
		int max = App.STAGEPROGRESS_MAX;
		int div = App.MASTERFORMATION_DIVISION_STAGE;
		
		int fileno=1;
		// Example with div 10: stage 15 skips i=1 and matches i=11, which gives
		// MasterFormation11.txt. A stage below 1 or past the last group keeps fileno 1.
		for(int i=1; i<=max; i+=div)
		{
			if(stage >= i && stage < i+div)
			{
				fileno = i;
				break;
			}
			
		}

		string typepath;
		
		// Parsed as (!TryGetValue) == true, so an unknown type leaves the directory part empty.
		if(!LocaleSettings.typeDirectory.TryGetValue(type, out typepath) == true)
		{
			typepath = string.Empty;
		}

		string path = string.Format("{0}/MasterFormation{1}.txt", typepath, fileno);
		return System.IO.Path.Combine(DownloadFilesPath, path);
	}

	/// <summary>
	/// マスターデータのファイル名(多言語対応版)を取得する為のファイル名
	/// </summary>
	public static string MasterLanguage(string masterFile, string languageCode, string regionCode)
	{
		// Example: "item", "ja", "JP" give data/item_ja.txt under the download path.
		string path = string.Format("data/{0}_{1}.txt", masterFile, GetIntegratedLanguageResource(languageCode, regionCode));
		return System.IO.Path.Combine(DownloadFilesPath, path);
	}

	/// <summary>
	/// マスターデータのファイル名(多言語対応版)を取得する為のファイル名
	/// </summary>
	public static string MasterLanguageFromResource(string masterFile, string languageCode, string regionCode)
	{
		// The same name without the .txt extension or the base path, for loading from bundled
		// resources.
		return string.Format("data/{0}_{1}", masterFile, GetIntegratedLanguageResource(languageCode, regionCode));
	}

	/// <summary>
	/// 可変パスを持つマスターデータに関するアセットバンドルのパスを返します。
	/// </summary>
	public static string MasterDataFromType(string masterFile, int type)
	{
		string typepath;
		// An unknown type gives an empty directory part, as in MasterFormation.
		if(LocaleSettings.typeDirectory.TryGetValue(type, out typepath) == false)
		{
			typepath = string.Empty;
		}
		return System.IO.Path.Combine(DownloadFilesPath, string.Format("{0}/{1}.txt", typepath, masterFile));
	}
	
	/// <summary>
	/// 言語対応フォントアセットバンドルのパスを返します。
	/// </summary>
	public static string Font(string languageCode, string regionCode)
	{
		// Returns a bundle name, such as font/en for a language outside the list when English is
		// the default.
		return string.Format("font/{0}", GetIntegratedLanguageResource(languageCode, regionCode));
	}

	/// <summary>
	/// 指定したファイルはパッチ時に暗号化されたファイルか否かを返す。
	/// </summary>
	public static bool IsPatchEncryptDirectory(string fullfilepath)
	{
		// Built on the first call only, so later changes to the filter list or the download path
		// are not picked up.
		if(patchEncryptDirectoryFullPath == null)
		{
			string[] filter = Version.PatchEncryptDirectoryFilter;
			patchEncryptDirectoryFullPath = new string[ filter.Length ];
			for(int i=0; i<filter.Length; i++)
			{
				patchEncryptDirectoryFullPath[i] = System.IO.Path.Combine(DownloadFilesPath, filter[i]);
			}
		}

		for(int i=0; i<patchEncryptDirectoryFullPath.Length; i++)
		{
			// Prefix match on the full path; the first filter whose joined path starts the given
			// path returns true.
			if(fullfilepath.StartsWith(patchEncryptDirectoryFullPath[i]) == true)
			{
				return true;
			}
		}
		return false;
	}
}
