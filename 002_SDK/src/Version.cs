/*
 * Holds the app version, the protocol string and the path filters for patch downloads and
 * encryption, all relative to the AssetBundle folder. ProtocolVersionCheck accepts a
 * comma-separated list from outside and reports whether Protocol is among its entries.
 */
using System;

public static class Version
{
	public const string AssetBundleFilesPath = @"4.5.4f1/";
	
	// アプリ本体バージョン
	public const string AppVersion = "1.4.5";
	
	// プロトコルバージョン
	public const string Protocol = "20131126a";
	
	/// <summary>
	/// Unlike the constants, Patch is a mutable static that other code can change at run time.
	/// </summary>
	public static long Patch = 0;

	// パッチバージョンで配信差分対象となるフォルダ(ファイル)
	// 全てのパスは、AssetBundleフォルダからの相対パス
	public static readonly string[] PatchDownloadFilesFilter = new string[] {
		"data/",
	};
	
	// パッチバージョンで配信差分対象となるフォルダ(ファイル)のうち、パックしない言語依存アセット
	// 全てのパスは、AssetBundleフォルダからの相対パス
	public static readonly string[] PatchDownloadLanguageFilter = new string[] {
		"still/",
	};
	
	// 暗号化対象のフォルダ(ファイル)
	// 全てのパスは、AssetBundleフォルダからの相対パス
	public static readonly string[] PatchEncryptDirectoryFilter = new string[] {
		"data/",
	};
	
	static char[] splitChar = new char[] { ',' };
	
	/// <summary>
	/// Entries are trimmed before comparing, so "x, " followed by the Protocol value matches. The
	/// match is exact and case-sensitive.
	/// </summary>
	public static bool ProtocolVersionCheck (string protocolstring)
	{
		string[] items = protocolstring.Split (splitChar);
		
		for (int i =0 ; i < items.Length; i++) {
			if (items[i].Trim () == Protocol) {
				return true;
			}
		}
		
		return false;
	}
}
