/*
 * Fetches and caches the list of patch files for the current language. BeginPatchHash downloads a
 * hash file and compares its first 40 characters with the SHA-1 stored in PlayerPrefs to set
 * isUpdated. BeginPatchList downloads the full list, hashes it, and parses each line into a
 * PatchFile kept in filelist. SavePatchCache stores that hash and writes size,name lines to disk,
 * and LoadPatchCache reads them back into filelist. Both downloads share the FileDownload
 * component on this object and report through isDone and error.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class PatchListController : MonoBehaviour {
	/// <summary>
	/// One listed file: the on_ fields come from the downloaded list and the off_ fields from the
	/// local cache file.
	/// </summary>
	public sealed class PatchFile {
		public string filename;

		public bool check;	// パラメータチェック完了は true。false＝チェックが必要

		public string on_sha1;
		public long on_filesize;
		public DateTime on_update;

		public string off_sha1;
		public long off_filesize;
		public DateTime off_update;

		public string error;

		public PatchFile() {
			filename = null;

			on_sha1 = null;
			on_update = DateTime.MinValue;
			on_filesize = 0;

			off_sha1 = null;
			off_update = DateTime.MinValue;
			off_filesize = 0;

			error = null;

			check = false;
		}
	}
	
	/// <summary>
	/// Prefix for the PlayerPrefs key; the language code is appended so each language keeps its own
	/// stored hash.
	/// </summary>
	private const string pprefs_updatelist_sha1 = "updatev2_list_sha1_";
	private List<PatchFile> filelist;
	
	private string pprefs_updatelist_sha1_lang;

	/// <summary>
	/// Returns a copy of the list, or null before any list has been started or loaded.
	/// </summary>
	public PatchFile[] FilesList {
		get {
			if (filelist == null) {
				return null;
			}
			return filelist.ToArray();
		}
	}

	public bool isDone { get; private set; }
	/// <summary>
	/// BeginPatchHash starts this at true, so a failure or a missing stored hash counts as updated;
	/// only a matching hash sets it false.
	/// </summary>
	public bool isUpdated { get; private set; }
	public string error { get; private set; }

	public string PatchListHash { get; private set; }	// lower notation

	void Awake() {
		isDone = false;
		isUpdated = true;
		error = null;
	}
	public void Release() {
		filelist = null;
		error = null;
		PatchListHash = null;
		isDone = false;
		isUpdated = false;
	}
	public void BeginPatchHash(string url_patchhash) {
		isDone = false;
		isUpdated = true;
		error = null;
		PatchListHash = string.Empty;
		StartCoroutine(procPatchHash(url_patchhash));
	}
	
	private IEnumerator procPatchHash(string url_patchhash) {
		// ＨＴＴＰリスト取得
		FileDownload fdl = GetComponent<FileDownload>();
		fdl.StartWWW(url_patchhash);
		while(fdl.isDone == false) {
			yield return null;
		}

		// On failure the downloader is cleared and its error is copied, and isUpdated stays true.
		if (fdl.error != null || fdl.receive_file == null) {
			fdl.Release();
			error = fdl.error;
			isDone = true;
			yield break;
		}
		
		pprefs_updatelist_sha1_lang = pprefs_updatelist_sha1+App.lang639;
		string storesha1 = PlayerPrefs.GetString(pprefs_updatelist_sha1_lang);
		if (storesha1 == null) {
			storesha1 = string.Empty;
		}
		// With no stored hash for this language, the list counts as updated and PatchListHash
		// stays empty.
		if (string.IsNullOrEmpty(storesha1)) {
			isDone = true;
			yield break;
		}
		
		string hashlist = Encoding.UTF8.GetString(fdl.receive_file,0,fdl.receive_file.Length);
		// Only the first 40 characters are used, lower-cased to match the stored value.
		if (hashlist!=null && hashlist.Length>=40) {
			// PatchList メモリキャッシュと同じ？
			string hash20 = hashlist.Substring(0,40).ToLowerInvariant();
			PatchListHash = hash20;
			if (hash20 == storesha1) {
				// 完了 更新無し
				isDone = true;
				isUpdated = false;
				yield break;
			}
		}
		
		isDone = true;
		yield break;
	}
	
	public void BeginPatchList(string url_list) {
		isDone = false;
		error = null;
		PatchListHash = string.Empty;
		filelist = new List<PatchFile>();
		StartCoroutine(procPatchList(url_list));
	}

	private IEnumerator procPatchList(string url_list) {
		// ＨＴＴＰリスト取得
		FileDownload fdl = GetComponent<FileDownload>();
		fdl.Release();
		fdl.StartWWW(url_list);
		while(fdl.isDone == false) {
			yield return null;
		}

		if (fdl.error != null) {
			error = fdl.error;
			isDone = true;
			yield break;
		}
		
		CryptographySHA1 sha = new CryptographySHA1();
		if (sha == null) {
			error = "memory error";
			isDone = true;
			yield break;
		}
		
		// The hash covers the raw downloaded bytes. SavePatchCache later stores this value, and
		// the next BeginPatchHash compares against it.
		byte[] shahash = sha.ComputeHash(fdl.receive_file);
		PatchListHash = App.Bytes_To_String(shahash);
		
		filelist = new List<PatchFile>(1000);

		string list = Encoding.UTF8.GetString(fdl.receive_file,0,fdl.receive_file.Length);
		// Each match is one line ending in CR or LF: a name made of letters, digits, dots, dashes,
		// spaces, underscores and slashes, then an optional size, date and hex hash, separated by
		// tabs, commas or spaces. The date is captured but not stored.
		Regex regexString = new Regex(
		" *(?<file>[0-9a-zA-Z.\\- _/]+)(\t|,)* *(?<filesize>[0-9]*)(\t|,| )* *(?<date>[0-9]*)(\t|,| )* *(?<hash>[0-9a-fA-F]*)(\t|,| )*[\r\n]", 
		RegexOptions.ExplicitCapture
		);

		string[] filter = Version.PatchDownloadFilesFilter;
		string[] filterlang = createLangeuageFilter();

		int filc = filter.Length;
		int fillangc = filterlang.Length;
		int yield_count = 1000;

		Match match = regexString.Match(list, 0);
		while(match.Success == true) {
			bool filerflag = false;
			string filename = match.Groups["file"].Value;
			if (filename != null) {
				// A file is kept when its name starts with any general filter prefix or any
				// language prefix.
				for (int n=0; n<filc; n++) {
					if (filename.StartsWith(filter[n])) {
						filerflag = true;
						break;
					}
				}
				for (int n=0; n<fillangc; n++) {
					if (filename.StartsWith(filterlang[n])) {
						filerflag = true;
						break;
					}
				}
				if (filerflag) {
					PatchFile file = new PatchFile();
					file.filename = filename;
					file.on_filesize = Convert.ToInt64(match.Groups["filesize"].Value,10);
					file.on_sha1 = match.Groups["hash"].Value.ToLowerInvariant();
					filelist.Add(file);
				}
			}
			// Yields a frame after every 1001 matches, so a long list does not stall a single
			// frame.
			yield_count --;
			if (yield_count < 0) {
				yield return null;
				yield_count = 1000;
			}
			// Resumes matching just past the previous match.
			match = regexString.Match(list, match.Index + match.Length);
		}

		isDone = true;
		yield break;
	}
	
	/// <summary>
	/// Appends the resolved language code and a slash to each language prefix, with "ja" written as
	/// "jp". For example, a prefix "text/" with language "ja" becomes "text/jp/".
	/// </summary>
	private string[] createLangeuageFilter() {
		string[] ret = Version.PatchDownloadLanguageFilter;
		string lang639 = ABPath.GetIntegratedLanguageResource(App.lang639,App.country3166);
		if (lang639 == "ja") {
			lang639 = "jp";
		}
		for(int n=0; n<ret.Length; n++) {
			ret[n] = string.Format("{0}{1}/", ret[n], lang639);
		}
		return ret;
	}
	
	/// <summary>
	/// Stores PatchListHash under the per-language key, building the key first if no hash check has
	/// run yet, then writes the list file. The return value reflects only the file write.
	/// </summary>
	public bool SavePatchCache(string file) {
		if (string.IsNullOrEmpty(pprefs_updatelist_sha1_lang)) {
			pprefs_updatelist_sha1_lang = pprefs_updatelist_sha1 + App.lang639;
		}
		PlayerPrefs.SetString(pprefs_updatelist_sha1_lang, PatchListHash);
		if (savePatchCacheList(file) == false) {
			return false;
		}
		return true;
	}
	private bool savePatchCacheList(string path) {
		StringBuilder stb = new StringBuilder(1024*16);
		PatchFile[] list = FilesList;
		// Each line is "size,name" using the cached off_filesize, for example "2048,data/a.bin".
		foreach(PatchFile pf in list) {
			stb.AppendFormat("{0},{1}", pf.off_filesize, pf.filename);
			stb.AppendLine();
		}
		byte[] writebuf = Encoding.UTF8.GetBytes(stb.ToString());
		try {
			// Any existing file is deleted first, and the new one is excluded from iCloud backup;
			// any exception returns false.
			if (IOMasterFile.IsExists(path)) {
				IOMasterFile.Delete(path);
			}
			IOMasterFile.FileWrite(path, writebuf);
			iCloudDoNotBackup.Unbackup(path);
		}
		catch  {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Rebuilds filelist from a file written by savePatchCacheList, replacing filelist even if
	/// loading then fails. Files of 100 bytes or less, short reads and any parse exception return
	/// false.
	/// </summary>
	public bool LoadPatchCache(string path) {
		if (IOMasterFile.IsExists(path) == false) {
			return false;
		}
		
		filelist = new List<PatchFile>(1000);

		try {
			long fs = IOMasterFile.FileSize(path);
			if (fs <= 100) {
				return false;
			}
			byte[] readbuf;
			if (IOMasterFile.FileRead(path, out readbuf) == false) {
				return false;
			}
			int readsize = readbuf.Length;
			if (readsize != fs) {
				return false;
			}
			string text = Encoding.UTF8.GetString(readbuf,0,readsize);
			using ( StringReader reader = new StringReader( text ) )
			{
				string line = reader.ReadLine();
				while(line != null) {
					int n = line.IndexOf(',');
					// Lines with no comma are skipped. Text before the first comma is the size and
					// the rest is the name, so a name may contain commas.
					if (n < 0) {
						line = reader.ReadLine();
						continue;
					}
					PatchFile file = new PatchFile();
					long filesize = Convert.ToInt32(line.Substring(0,n));
					string filename = line.Substring(n+1);
					file.off_filesize = filesize;
					file.filename = filename;
					filelist.Add(file);
					line = reader.ReadLine();
				}
			}
		}
		catch {
			return false;
		}
		
		return true;
	}
}
