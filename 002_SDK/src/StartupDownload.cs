/*
 * Runs the startup patch flow as one coroutine. On first launch it waits for the user to accept,
 * then checks the server version and maintenance state. It then either fetches the patch list or,
 * on later launches, reuses a cached list when the hash check reports no update and every listed
 * file exists. Files are downloaded through FileDownload children, several in parallel, and each
 * slot pairs a PatchFile with the FileDownload at the same index. localfile_update reports back
 * only through the file's check and error fields, which the main loop polls every frame. Errors
 * show a retry panel and wait for isTouch, which the GUI delegates set.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;

public class StartupDownload : MonoBehaviour
{
    /// <summary>
    /// Sizes pfdl, and slot i always uses filedl[i], so at least this many FileDownload children
    /// are needed.
    /// </summary>
    const int FILEDOWNLOAD_PARALLEL_MAX = 3;

    const string pprefs_updatecomplete = "updatecomplete";
	const string pprefs_firstdownload = "firstdownload";
	const string pprefs_lastbundleversion = "bundleversion";

    public UIPanelManager pmDownload;
    public DownloadDialog dlgDownload;
    public SpriteText sprSkipMsg;
	public SpriteText sprExitMsg;
	public GenericDialog dialog;
	public AppGoogleAnalytics analytics;

	FileDownload[] filedl;
	/// <summary>
	/// Cleared before each wait, then polled each frame until a GUI delegate sets it.
	/// </summary>
	bool isTouch = false;

	public PatchListController patchListController;
	
	void Start()
	{
		System.GC.Collect();

		filedl = GetComponentsInChildren<FileDownload>();
		if(filedl.Length < FILEDOWNLOAD_PARALLEL_MAX){
			// error
		}
	}

	public void StartPatchDownload()
	{
		StartCoroutine(patchdownload_process());
	}
	
	IEnumerator patchdownload_process()
	{
		// The cache file name includes App.lang639, so a list cached for one language is never
		// reused for another.
		string pathcache = Path.Combine(ABPath.DownloadFilesPath, "patchlist_" + App.lang639 + ".lst");

		yield return null;

		int firstflag = PlayerPrefs.GetInt(pprefs_firstdownload, 0);
		if(firstflag == 0){
			yield return null;
			// ファーストアクセス画面
			pmDownload.BringIn("FirstDownload");
			isTouch = false;
			while(!isTouch){
				yield return null;
			}
			AppGoogleAnalytics.SendEvent("初回起動", "初回起動承認", string.Empty);
            ScreenIndicator.Begin();
		}

		// After maintenance mode is reported, the flow jumps back here, reinitialises analytics
		// and rechecks the version, looping until maintenance is off.
		RETRY_START:
		yield return null;
		analytics.Initialize();
		yield return null;

		ServerVersion ver = GetComponent<ServerVersion>();
		ver.StartComm();
		while(!ver.isDone){
			yield return null;
		}

		if(App.is_maintenanceMode){
            ScreenIndicator.End();
            dialog.Open("Ok", Text.Get("STARTUP_REQUIRE_MAINTENANCE"), Text.Get("STARTUP_REQUIRE_MAINTENANCE_OK")); 
			while(dialog.isOpen){
				yield return null;
			}
			yield return null;
			yield return new WaitForSeconds(1f);	// ダイアログがおわってなかった対策
			goto RETRY_START;
		}

		pmDownload.BringIn("ListDownloading");

		// The cache path is only tried after a full update has completed once; a first launch
		// always downloads the list.
		if(firstflag != 0){
			patchListController.BeginPatchHash(App.URL_DOWNLOAD_HASH);
			while(!patchListController.isDone){
				yield return null;
			}

			bool bundleflag = true;
			// bundleflag stays true, forcing a list download, unless the stored marker equals the
			// literal written after a completed update.
			string bundleversion = PlayerPrefs.GetString(pprefs_lastbundleversion, string.Empty);
			if(!string.IsNullOrEmpty(bundleversion)){
				if(bundleversion == "4.5.4f1/"){
					bundleflag = false;
				}
			}

			bool cacheuse = false;
			// The cache is used only if the hash request had no error, isUpdated is false, the
			// cache file loads with at least one entry, and every listed file exists. Any failure
			// falls through to the list download.
			if(!bundleflag && (patchListController.error == null) && !patchListController.isUpdated){
				if(patchListController.LoadPatchCache(pathcache)){
					PatchListController.PatchFile[] files = patchListController.FilesList;
					if(files != null && files.Length > 0){
						// A frame is yielded after every 1001 existence checks, so 2500 files cost
						// two extra frames.
						int yield_count = 1000;
						bool availfiles = true;
						for(int i=0; i<files.Length; ++i){
							string path = Path.Combine(ABPath.DownloadFilesPath, files[i].filename);
							if(!(IOMasterFile.IsExists(path))){
                                availfiles = false;
                                break;
                            }

							// 重いので高速化
							--yield_count;
							if(yield_count < 0){
								yield return null;
								yield_count = 1000;
							}
						}

                        cacheuse = availfiles;
					}
				}
			}

			if(cacheuse){
				goto CACHEUSE_HASHTOP;
			}
		}

		RETRY_LISTDOWNLOAD:
		patchListController.BeginPatchList(App.URL_DOWNLOAD_LIST);
		while(!patchListController.isDone){
			yield return null;
		}

		// A failed list request shows the retry panel, waits for a tap and requests again, with no
		// retry limit.
		if(patchListController.error != null){
			error_dialog(Text.Get("STARTUP_ERROR_GETLISTDOWNLOAD"));
			isTouch = false;
			while(!isTouch){
				yield return null;
			}
			pmDownload.BringIn("ListDownloading");
            ScreenIndicator.Begin();
            goto RETRY_LISTDOWNLOAD;
		}
        ScreenIndicator.End();

		int fileindex = 0;
		int fileCount = 0;
		// A null slot is free. A non-null slot holds the file being processed by the FileDownload
		// at the same index.
		PatchListController.PatchFile[] pfdl = new PatchListController.PatchFile[FILEDOWNLOAD_PARALLEL_MAX];

		{
			PatchListController.PatchFile[] files = patchListController.FilesList;

			for(int i=0; i<pfdl.Length; ++i){
				pfdl[i] = null;
			}

			if (files == null){
				// do nothing.
			}else{
				pmDownload.BringIn("Patch");
				yield return null;

				// 初期化
				dlgDownload.SetFileSize(0);
				dlgDownload.SetFileSizeDownloaded(0);
				dlgDownload.SetFileProceed(0);
				dlgDownload.SetFileMax(files.Length);
					
				while(fileCount < files.Length){
					// エラーの捌きと後始末
					for (int i=0; i<pfdl.Length; ++i)
					{
						if(pfdl[i] == null){
							continue;
						}

						// On error, the same file is retried in the same slot after the user taps,
						// and the loop also pauses one second. On success, the slot is freed and
						// counted toward fileCount.
						if(pfdl[i].check == true){
							if(pfdl[i].error != null){
								error_dialog(pfdl[i].error);
								isTouch = false;
								while(!isTouch){
									yield return null;
								}
								// 今落としたファイルをとりあえず追試
								pfdl[i].check = false;
								pfdl[i].error = null;
								StartCoroutine(localfile_update(pfdl[i], filedl[i]));
								pmDownload.BringIn("Patch");
								yield return new WaitForSeconds(1f);
							}else{
								pfdl[i] = null;
								++fileCount;
								// プログレス
								dlgDownload.SetFileProceed(fileCount);
							}
						}
					}

					// 開いてるところを見つける
					int x = -1;
					// Only the first free slot is filled per frame, so three slots start their
					// first downloads over three consecutive frames.
					for (int i=0; i<pfdl.Length; ++i){
						if(pfdl[i] == null){
							x = i;
							break;
						}
					}

					// Nullがなければ next
					if(x < 0){
						yield return null;
						continue;
					}

					// まだファイルあるなら開いてるところに突っ込む
					if (fileindex < files.Length)
					{
						// Once fileindex reaches files.Length, free slots stay null and the loop
						// only waits for the remaining slots to report.
						pfdl[x] = files[fileindex];
						++fileindex;
						StartCoroutine(localfile_update(pfdl[x], filedl[x]));
					}
					
                    yield return null;
				}

				// ここまで来てれば終わりなので全ファイル更新終わった
				PlayerPrefs.SetInt (pprefs_updatecomplete, 1);
				// These markers are written only after every listed file is confirmed; a null list
				// skips them and goes straight to release.
				PlayerPrefs.SetInt(pprefs_firstdownload, 1);
				PlayerPrefs.SetString(pprefs_lastbundleversion, "4.5.4f1/");

				// キャッシュ作成
				patchListController.SavePatchCache(pathcache);
				PlayerPrefs.Save();
			}
		}

		CACHEUSE_HASHTOP:
        ScreenIndicator.End();

		// 寿命解放
		patchListController.Release();
		// The list controller and every FileDownload child are released before the scene changes.
		if(filedl != null){
			for(int i=0; i<filedl.Length; ++i){
				filedl[i].Release();
			}
		}

		pmDownload.Dismiss();
		yield return new WaitForSeconds(0.5f);

		Application.LoadLevel("Initialize");
	}


	/// <summary>
	/// Appends a fixed suffix to msg and shows the ErrorRetry panel; callers then wait on isTouch
	/// themselves.
	/// </summary>
	void error_dialog(string msg)
	{
        ScreenIndicator.End();
        sprExitMsg.Text = msg + Text.Get("STARTUP_MSG_MUSTFILEDOWNLOAD");
		pmDownload.BringIn("ErrorRetry");
    }
	
    /// <summary>
    /// Each yield break and the normal end set file.check to true, with error null meaning the
    /// local file now matches on_sha1.
    /// </summary>
    IEnumerator localfile_update(PatchListController.PatchFile file, FileDownload wwwdl)
    {
		string path = Path.Combine(ABPath.DownloadFilesPath, file.filename);
        bool isupdate = true;

		// Rejects list entries whose filename resolves outside the download folder, for example
		// through "..", before any read or write.
		if(!IsInsideDownloadFolder(path)){
			file.error = Text.Get("STARTUP_ERROR_BROKENFILE");
			file.check = true;
			yield break;
		}

		if(IOMasterFile.IsExists(path)){
			// サイズチェック
			file.off_filesize = IOMasterFile.FileSize(path);
			// The local copy is kept only if its size equals on_filesize and its SHA1 text equals
			// on_sha1; otherwise the file is downloaded.
			if(file.off_filesize == file.on_filesize){
				// SHA1チェック
				byte[] data = null;
				if(!IOMasterFile.FileRead(path, out data)){
					file.error = Text.Get("STARTUP_ERROR_FILEDOWNLOAD");
					file.check = true;
					yield break;
				}
				if(data.Length != file.off_filesize){
					file.error = Text.Get("STARTUP_ERROR_FILEDOWNLOAD");
					file.check = true;
					yield break;
				}
			
				yield return null;
				CryptographySHA1 sha = new CryptographySHA1();
				byte[] off_sha1_byte = sha.ComputeHash(data);

				file.off_sha1 = App.Bytes_To_String(off_sha1_byte);

				if(file.off_sha1 == file.on_sha1){
					isupdate = false;
				}
			}
		}

		if(!isupdate){
			file.error = null;
			file.check = true;
			yield break;
		}
		
		// 取得のためににURL加工
		string fn = file.filename.Replace(" ", "%20");
		//取得開始
		wwwdl.StartWWW(App.URL_DOWNLOAD_BASE + fn);
		
		
		while(!wwwdl.isDone){
			yield return null;
		}

		if(wwwdl.error != null){
			file.error = Text.Get("STARTUP_MSG_FAILDOWNLOAD");
			file.check = true;
			yield break;
		}
		
		// データ保存
		byte[] dldata = wwwdl.receive_file;
		// The hash is checked before writing, so a corrupt download leaves any existing file
		// untouched.
		file.off_filesize = dldata.Length;
		CryptographySHA1 data_sha1 = new CryptographySHA1();
		byte[] data_sha1_bytes = data_sha1.ComputeHash(dldata);
		file.off_sha1 = App.Bytes_To_String(data_sha1_bytes).ToLowerInvariant();
		
		// 整合チェック
		if (file.off_sha1 != file.on_sha1) {
			file.error = Text.Get("STARTUP_ERROR_BROKENFILE");
			file.check = true;
			yield break;
		}

		// 書き込み
		yield return null;
		try
		{
			// ディレクトリが無ければ作る
			string dir = Path.GetDirectoryName(path);
			// Any exception while creating the directory, deleting or writing is reported as
			// STARTUP_ERROR_WRITEFILE.
			if(!IOMasterFile.IsDirectoryExists(dir)){
				IOMasterFile.CreateDirectory(dir);
				iCloudDoNotBackup.Unbackup(dir);
			}
			if(IOMasterFile.IsExists(path)){
				IOMasterFile.Delete(path);
			}
			IOMasterFile.FileWrite(path, dldata);
			iCloudDoNotBackup.Unbackup(path);
		}catch{
			file.error = Text.Get("STARTUP_ERROR_WRITEFILE");
			file.check = true;
			yield break;
		}

		file.error = null;
		file.check = true;
    }

	private static bool IsInsideDownloadFolder(string path)
	{
		// An empty download path resolves to the current directory. The trailing separator stops a
		// sibling folder such as "Files2" passing a prefix test against "Files".
		string baseDir = Path.GetFullPath(string.IsNullOrEmpty(ABPath.DownloadFilesPath) ? "." : ABPath.DownloadFilesPath);
		if(!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString())){
			baseDir += Path.DirectorySeparatorChar;
		}
		string full = Path.GetFullPath(path);
		return full.StartsWith(baseDir, StringComparison.Ordinal);
	}

	/// <summary>
	/// Without this key, bundleflag stays true, so the next launch downloads the list instead of
	/// using the cache.
	/// </summary>
	public static void ResetVersionKey()
	{
		PlayerPrefs.DeleteKey(pprefs_lastbundleversion);
		PlayerPrefs.Save();
	}

    /// <summary>
    /// Both delegates only set isTouch, which releases whichever wait loop is active.
    /// </summary>
    void GUIDelegate_Skip()
	{
        isTouch = true;
	}

	void GUIDelegate_Downloadstart()
	{
        isTouch = true;
	}
}
