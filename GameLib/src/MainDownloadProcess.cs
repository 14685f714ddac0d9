/*
 * Checks the game's resource version and brings the persistent data directory up to date. On game
 * start it first seeds that directory from one bundled source: Resources, else StreamingAssets,
 * else an Android .obb archive. It then compares the local version file with the server version
 * and builds a queue of files from the server file list. A few worker coroutines drain that queue,
 * optionally helped by a pre-extracted "boost" zip. All steps share the task queue, the local file
 * list and a set of flags, and report progress and logging through
 * DownloadReferencesHolder.Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using LumenWorks.Framework.IO.Csv;

public class MainDownloadProcess : MonoBehaviour
{
	/// <summary>
	/// Set by installResourceFile when a version TextAsset exists in Resources; checkVersion then
	/// skips the StreamingAssets and obb installs.
	/// </summary>
	bool hasResource_ = false;
	/// <summary>
	/// Set by installJarFile once the StreamingAssets version file reads successfully, even if
	/// unpacking later stops; this blocks the obb install.
	/// </summary>
	bool hasStreaming_ = false;
	/// <summary>
	/// Set by installObbFile when the version entry inside the .obb yields at least one byte.
	/// </summary>
	bool hasObb_  = false;
	/// <summary>
	/// Returns Unity's Coroutine handle so a caller can yield on it and resume only after the whole
	/// check-and-download sequence has finished.
	/// </summary>
	public Coroutine CheckVersionAndDownload(DownloadType checkVersionType)
	{
		return StartCoroutine(checkVersion(checkVersionType));
	}
	
	IEnumerator checkVersion(DownloadType checkVersionType)
	{		
		// Every helper below goes through DownloadReferencesHolder.Instance, so nothing can run
		// until it exists.
		if (DownloadReferencesHolder.Instance == null)
		{
			doLogError("Download module interface not initialized");
			yield break;
		}
		
		DownloadReferencesHolder.Instance.OnStartCheckVersion(checkVersionType);
	
		updateUIProgressWithLimit(0);
	
		// yieldObject is an int, and yielding it makes Unity resume next frame; these yields
		// spread the work over several frames.
		yield return yieldObject;

		checkVersionReportServerLocation();

		yield return yieldObject;

		string serverVerString = AppConf.ServerResourceVersion;
		yield return yieldObject;
		
		// Bundled sources are tried in a fixed order, and each later one runs only if the earlier
		// ones found nothing. Resources comes first, then StreamingAssets, then the .obb, which is
		// tried only on Android.
		if (checkVersionType == DownloadType.OnGameStart)
		{

			hasResource_ = false;
			yield return StartCoroutine(installResourceFile());

			hasStreaming_ = false;
			if(!hasResource_)
			{
				yield return StartCoroutine(installJarFile());
			}

			hasObb_ = false;
			if(!hasResource_ && !hasStreaming_)
			{
				if(DownloadReferencesHolder.Instance.IsAndroid())
				{
					yield return StartCoroutine(installObbFile());
				}
			}
			doLog("Using Resource: " + hasResource_); 
			doLog("Using Streaming: " + hasStreaming_); 
		}
		
		long serverVer = 0;
		doLog("Reading local server version");
		// A version string that does not parse ends the whole sequence without calling
		// OnEndCheckVersion.
		if (!readTextInt(serverVerString, out serverVer))
		{
			Debug.LogError("error!! serverVersion = " + serverVerString);
			yield break;
		}
		
		yield return yieldObject;

		
		long localVer = 0;
		// A missing local version file is created holding 0. A read or parse failure leaves
		// localVer at 0.
		downloadFilesGetLocalVersion(ref localVer);


		// This only logs; downloadFilesNeedDownload decides whether a newer local version skips
		// the download.
		if(localVer != 0 && localVer > serverVer)
			doLog("Server version must less than local version!");
		
		yield return yieldObject;

		yield return StartCoroutine(downloadFiles(checkVersionType, localVer, serverVer));
		
		// The larger of the two versions is written back, so a local build newer than the server
		// keeps its version. If a file list could not be read, the local version is kept.
		string versionToCheck = (fileListFailed_ || localVer > serverVer) ? localVer.ToString() : serverVer.ToString();
		// If the local file list cannot be loaded afterwards, the player is shown an error box and
		// the application quits once it is dismissed.
		if (checkVersionAfterDownloadedAll(versionToCheck))
		{
			DownloadReferencesHolder.Instance.OnEndCheckVersion(checkVersionType, serverVerString);	
		}
		else
		{
			yield return StartCoroutine(hint(LoadString.localFileListError));
			
			Application.Quit();
		}
	}

	


	/// <summary>
	/// Persists the chosen version and reloads FileList's local list from disk. The return value
	/// depends only on the file list. A failed version-file write is logged and does not cause
	/// false.
	/// </summary>
	bool checkVersionAfterDownloadedAll(String serverVersion)
	{
		try
		{
			string versionFilePath = getPersistentLocalVersionFileForWriting();
			if (File.Exists(versionFilePath))
				File.Delete(versionFilePath);
			File.WriteAllText(versionFilePath, serverVersion);
		}
		catch (Exception e)
		{
			doLogError(e.ToString());
		}
		
		// Runs a forced collection, between the download buffers and reloading the file list.
		GC.Collect();
		
		doLog("Init file list");
		if (!FileList.InitLocalFileList(getPersistentLocalFileListFile()))
		{
			doLogError("Read error: " + getPersistentLocalFileListFile());
			return false;
		}
		
		doLog("Check version");
		
		return true;
	}
	
	/// <summary>
	/// Logs at most the last 12 characters of the resource root URL. A 30-character root logs
	/// characters 18 to 29; a root of 12 characters or fewer is logged whole.
	/// </summary>
	void checkVersionReportServerLocation()
	{
		string serverUrlForReport = null;
		{
			string serverResourceRoot = getUrlServerResourceRoot();
			
			if (!(serverResourceRoot.Length > 12))
			{
				serverUrlForReport = serverResourceRoot;
			}
			else
			{
				serverUrlForReport = serverResourceRoot.Substring(serverResourceRoot.Length - 12);
			}
		}
		doLog("Server: " + serverUrlForReport);
	}
	
	/// <summary>
	/// Runs the incremental download when the versions call for it. It fetches the server file
	/// list, loads the local one and queues every file that is missing or older locally. Before the
	/// parallel workers start, it may unpack a boost zip on game start. fileListFailed_ is reset
	/// here and set when either list cannot be read.
	/// </summary>
	IEnumerator downloadFiles(DownloadType checkVersionType, long localVer, long serverVer)
	{
		Debug.Log ("############" + localVer + ", " + serverVer);
		fileListFailed_ = false;
		if (!downloadFilesNeedDownload(checkVersionType, localVer, serverVer))
		{
			updateUIProgressWithLimit(1f);
			yield break;
		}
		
		yield return yieldObject;

		DownloadContext dc;
		
		dc.LocalVersion = localVer;
		dc.ServerVersion = serverVer;
		
		dc.LocalFileListPath = getPersistentLocalFileListFile();
		dc.LocalFileList = new FileList.SolidFile();
		dc.ServerFileList = new FileList.SolidFile();
		
		yield return StartCoroutine(readServerList(serverVer, checkVersionType, dc.ServerFileList));
		
		// readServerList fills dc.ServerFileList in place, so a failed download or parse shows up
		// only as an invalid list here.
		if (!dc.ServerFileList.IsValid)
		{
			doLogError("Cant read local server file list");
			fileListFailed_ = true;
			yield break;
		}
		yield return yieldObject;
		if (!downloadFilesReadLocalFileList(ref dc))
		{
			fileListFailed_ = true;
			yield break;
		}
		
		yield return yieldObject;

		// The queue must be empty here. The install coroutines and any earlier run use the same
		// taskQueue_.
		doVerify(taskQueue_ == null || taskQueue_.Count == 0,
			"Task queue not empty!");
		
		int totalSize = buildDownloadTasks(dc, checkVersionType);

		if (taskQueue_.Count > 0)
		{
			// totalSize goes by ref, so the holder can change the byte count used below to decide
			// on the boost zip.
			DownloadReferencesHolder.Instance.OnStartDownload(checkVersionType, ref totalSize);
		}

		yield return yieldObject;

		
		// The boost zip is only tried on the game-start check and only when at least one queued
		// file has a nonzero counted size.
		if (checkVersionType == DownloadType.OnGameStart && totalSize > 0)
		{
			yield return StartCoroutine(downloadBoostZip(dc));
		}
		
		yield return yieldObject;

		Coroutine[] cos = new Coroutine[downloadCoroutineCount_];
		startDownloadCoroutines(cos, dc);
		
		// Float count, so the ratio is not integer division. With 40 tasks and 10 still queued,
		// progress is 0.2 + 0.8 * 30 / 40 = 0.8.
		float totalTaskCount = taskQueue_.Count;
		while (taskQueue_.Count > 0)
		{
			updateUIProgressWithLimit(boostZipPercent_ + 0.8f * (totalTaskCount - taskQueue_.Count) / totalTaskCount);
			yield return yieldObject;
		}
		
		// An empty queue only means every task was dequeued. Yielding on each worker waits until
		// the last in-flight file has been written and recorded.
		foreach (Coroutine c in cos)
		{
			yield return c;
		}

		// Workers also save the list every saveFileListPerFileCount_ completions; this final save
		// writes the records added since the last periodic save.
		FileList.SaveFileList(dc.LocalFileListPath, dc.LocalFileList);
		
		// The extracted boost files are only needed during this run, so the temp directory for
		// this server version is removed afterwards.
		LUtil.IO.DeleteDirectory(getBoostZipLocalExtraDir(dc.LocalVersion, dc.ServerVersion));
		boostZipAvailable_ = false;
		
		doLog("Download finished");
	}

	/// <summary>
	/// dc is a struct, so it is passed by ref; any change ReadFileListInPersistent makes to
	/// dc.LocalFileList then reaches the caller's copy. A missing file is not an error. The list
	/// stays empty and every server record will count as needed.
	/// </summary>
	bool downloadFilesReadLocalFileList(ref DownloadContext dc)
	{
		if (File.Exists(dc.LocalFileListPath))
		{
			if (!FileList.ReadFileListInPersistent(dc.LocalFileListPath, ref dc.LocalFileList))
			{
				doLogError("Cant read local file list: " + dc.LocalFileListPath);
				return false;
			}
		}
		else
		{
			doLog("Local file list not exist, all downloading");
		}
		return true;
	}
	
	/// <summary>
	/// Decides whether to download. On game start, equal versions or a newer local version skip the
	/// download. For other check types only a newer local version skips, so equal versions still
	/// compare file lists. SConfig.IsChangePackage overrides both cases and skips.
	/// </summary>
	bool downloadFilesNeedDownload(DownloadType checkVersionType, long localVer, long serverVer)
	{
		if (checkVersionType == DownloadType.OnGameStart)
		{
			if (localVer == serverVer)
			{
				doLog("Local version is identical to server version, download skipped: " + localVer);
				return false;
			}
			if (localVer > serverVer)
			{
				doLog(string.Format("Local version {0} is newer than server version {1}, download skipped", localVer, serverVer));
				return false;
			}
			
			doLog(string.Format("Local version {0} is different from server version {1}, download start", localVer, serverVer));
		}
		else
		{
			if (localVer > serverVer)
			{
				doLog(string.Format("Local version {0} is newer than server version {1}, download skipped", localVer, serverVer));
				return false;
			}
			doLog(string.Format("Double download checking, local version {0}, server version {1}, download start", localVer, serverVer));

		}
		if(SConfig.IsChangePackage)
		{
			doLog(string.Format("Package changed, resource download skipped"));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fills localVer from the persistent version file. A missing file is created holding "0", and
	/// a failed read or parse is logged and leaves localVer unchanged.
	/// </summary>
	void downloadFilesGetLocalVersion(ref long localVer)
	{
		string localVersionFilePath = getPersistentLocalVersionFileForWriting();
		doLog("Reading local version"+ localVersionFilePath);
		if (!File.Exists(localVersionFilePath))
		{
			doLog("No local version file, init to zero");
			
			localVer = 0;
			File.WriteAllText(localVersionFilePath, localVer.ToString());
		}
		else
		{
			try
			{
				string localVersionString = File.ReadAllText(localVersionFilePath);
				localVer = Convert.ToInt64(localVersionString);
			}
			catch (Exception e)
			{
				doLogError(e.ToString());
			}
		}
	}
	
	/// <summary>
	/// Share of overall progress given to the boost-zip stage; the per-file download loop fills the
	/// remaining 0.8 above it.
	/// </summary>
	const float boostZipPercent_ = 0.20f;
	
	/// <summary>
	/// Optional shortcut: downloads &lt;resourceRoot&gt;&lt;serverVer&gt;.zip, checks it against
	/// the matching .md5 file and extracts it to Temp/&lt;serverVer&gt;. Afterwards openWWWTask can
	/// move files from there instead of downloading them. Any failure just returns with
	/// boostZipAvailable_ false, so every file is then fetched individually.
	/// </summary>
	IEnumerator downloadBoostZip(DownloadContext dc)
	{
		LUtil.MD5.OnMD5 onMd5Done = null;
		LUtil.Zip.UpdatePercent onUpdate = null;
		boostZipAvailable_ = false;
		string boostZipUrl = getBoostZipUrl(dc.LocalVersion, dc.ServerVersion);
		string boostZipMd5Url = Path.ChangeExtension(boostZipUrl, ".md5");
		string boostZipLocalExtraDir = getBoostZipLocalExtraDir(dc.LocalVersion, dc.ServerVersion);
		
		// The marker is named after the .md5 URL without its extension; for ".../123.md5" it is
		// Temp/123/123. If the marker already exists, the method returns and boostZipAvailable_
		// stays false.
		string boostMd5LocalPath = Path.Combine(boostZipLocalExtraDir, Path.GetFileNameWithoutExtension(boostZipMd5Url));
		if (File.Exists(boostMd5LocalPath))
			yield break;
		
		string serverMd5String = string.Empty;
		WWWDownloader boostZipMd5Downloader 
			= new WWWDownloader(this, boostZipMd5Url, new WWWDownloader.OnDownloading(onBoostMd5Downloading));
		// A missing .md5 on the server is an expected case meaning no boost zip exists, so the
		// downloader's error reporting is turned off.
		boostZipMd5Downloader.EnableErrorReport = false;
		yield return boostZipMd5Downloader.StartCoroutine();
		
		if (!boostZipMd5Downloader.IsValid)
		{
			doLog("Boost zip not exist: " + boostZipUrl);
			boostZipMd5Downloader.Dispose();
			yield break;
		}
		
		doLog("Boost zip exist, downloading: " + boostZipUrl);
		serverMd5String = boostZipMd5Downloader.Text;
		
		updateUIProgressWithLimit(boostZipPercent_ * 0.1f);
		
		boostZipMd5Downloader.Dispose();
		
		WWWDownloader boostZipDownloader = new WWWDownloader(this, boostZipUrl, new WWWDownloader.OnDownloading(onBoostZipDownloading));
		boostZipDownloader.EnableErrorReport = false;
		yield return boostZipDownloader.StartCoroutine();
		
		updateUIProgressWithLimit(boostZipPercent_ * 0.2f);
		
		if (!boostZipDownloader.IsValid)
		{
			boostZipDownloader.Dispose();
			yield break;
		}
		LUtil.MD5.ComputeMD5Parameters md5Result = null;
		LUtil.Log("Zip download done, computing md5");



		// Hashes the downloaded bytes. onBoostMd5Computing reports progress through the
		// computation.
		yield return LUtil.MD5.Compute(this, boostZipDownloader.Bytes, out md5Result, onMd5Done = new LUtil.MD5.OnMD5(onBoostMd5Computing) );
		
		updateUIProgressWithLimit(boostZipPercent_ * 0.6f);
		
		yield return yieldObject;
		
		LUtil.Log ("Zip unzipping");

		if (string.IsNullOrEmpty(md5Result.MD5StringResult)) 
		{
			doLogError(boostZipUrl + ", Calculate md5 failed");
			boostZipDownloader.Dispose();
			yield break;
		}
		// The hash comparison ignores case. Both values are logged only when each is under 100
		// characters, to keep the log short.
		if (string.Compare(md5Result.MD5StringResult, serverMd5String, true) != 0)
		{
			if(md5Result.MD5StringResult.Length<100 && serverMd5String.Length<100)
			{
				doLogError(boostZipUrl + ", Error md5, server value " + serverMd5String
				   + ", computed value " + md5Result.MD5StringResult);
			}
			else
			{
				doLogError(boostZipUrl + ", Error md5");
			}
			boostZipDownloader.Dispose();
			yield break;
		}
		
		Directory.CreateDirectory(boostZipLocalExtraDir);
		
		using (MemoryStream zipStream = new MemoryStream(boostZipDownloader.Bytes))
		{
			yield return StartCoroutine(LUtil.Zip.ExtractZipFile(zipStream, string.Empty, boostZipLocalExtraDir, onUpdate = new LUtil.Zip.UpdatePercent(onBoostZipExtracting)));
			
			// The marker is written only after extraction returns, with the server's MD5 text as
			// content.
			File.WriteAllText(boostMd5LocalPath, serverMd5String);
		}
		
		updateUIProgressWithLimit(1);
		boostZipAvailable_ = true;
		boostZipDownloader.Dispose();
	}
	
	/// <summary>
	/// The boost stage uses boostZipPercent_ of the bar and splits its own range into four parts.
	/// The MD5 download covers 0 to 0.1, the zip download 0.1 to 0.2, hashing 0.2 to 0.6 and
	/// extraction 0.6 to 1.0. MD5 progress 0.5 therefore shows 0.2 * 0.05 = 0.01 overall.
	/// </summary>
	void onBoostMd5Downloading(WWW www)
	{
		updateUIProgressWithLimit(boostZipPercent_ * 0.1f * www.progress);
	}
	
	void onBoostZipDownloading(WWW w)
	{
		updateUIProgressWithLimit(boostZipPercent_ * (0.1f + 0.1f * w.progress));
	}
	/// <summary>
	/// boostZipPercent_ inside the brackets is 0.2, so p from 0 to 1 maps to 0.2 to 0.6 of the
	/// boost range, which is 0.04 to 0.12 overall.
	/// </summary>
	void onBoostMd5Computing(float p) => updateUIProgressWithLimit(boostZipPercent_ * (boostZipPercent_ + 0.4f * p));
	void onBoostZipExtracting(float percent) => updateUIProgressWithLimit(boostZipPercent_ * (0.6f + 0.4f * percent));
	
	/// <summary>
	/// Only serverVer shapes the URL; localVer is accepted but not used.
	/// </summary>
	string getBoostZipUrl(long localVer, long serverVer)
	{
		return string.Format("{0}{1}.zip", getUrlServerResourceRoot(), serverVer);
	}
	
	string getBoostZipLocalExtraDir(long localVer, long serverVer)
	{
		return Path.Combine(getPersistentDir(), string.Format("Temp/{0}", serverVer));
	}
	
	/// <summary>
	/// Rounds the byte count up to whole kilobytes of 1000 bytes; 2500 bytes shows as 3 KB.
	/// </summary>
	IEnumerator hintDownloadSize(int totalSize)
	{
		return hint(string.Format(LoadString.hasNewVersionHint + " {0} KB",
		             System.Math.Ceiling(totalSize / 1000f)));
	}
	
	IEnumerator hintDownloadError()
	{
		return hint(LoadString.hasDownloadError);
	}

	struct WaitForDownloadConfirm
	{
		public bool Confirmed;
	}
	/// <summary>
	/// Shows a one-button message box and suspends the caller until it is dismissed. Both branches
	/// of the callback set Confirmed, so any reply ends the wait. The lambda captures the local
	/// confirm variable, so the loop below sees the write.
	/// </summary>
	IEnumerator hint(string errorHint)
	{
		WaitForDownloadConfirm confirm;
		confirm.Confirmed = false;
		
		CYDATO.ErrorSingleton<UIMessageBox>.Instance.CreateMessageBoxUpperThanLoad(
			errorHint, 
			(object ReceiveObj,object Arguments,object backArg)=>
			{
					if((bool)backArg == true)
					{
						confirm.Confirmed = true;
					}
					else
					{
						confirm.Confirmed = true;
					}
			},
			null,
			LoadString.hints,
			LoadString.sure
		);
		
		
		while (!confirm.Confirmed)
		{
			yield return yieldObject;
		}
		
		CYDATO.ErrorSingleton<UIMessageBox>.Instance.DestoryUI();
	}
	
	/// <summary>
	/// Starts downloadCoroutineCount_ workers over the shared queue. Each finished task updates the
	/// local file list. The list is saved to disk when the queue size reaches lastSaveCount minus
	/// 10. For example, with 25 tasks a completion seen at 15 queued saves and moves the threshold
	/// to 5.
	/// </summary>
	void startDownloadCoroutines(Coroutine[] cos, DownloadContext dc)
	{
		string boostDir = getBoostZipLocalExtraDir(dc.LocalVersion, dc.ServerVersion);
		int lastSaveCount = taskQueue_.Count;
		for (int i = 0; i < cos.Length; ++i)
		{
			cos[i] = StartCoroutine(openWWWTask(false, boostDir, t =>
			{
				updateLocalFileList(dc, t.Record);
				if (taskQueue_.Count == lastSaveCount - saveFileListPerFileCount_)
				{
					lastSaveCount -= saveFileListPerFileCount_;
					FileList.SaveFileList(dc.LocalFileListPath, dc.LocalFileList);
				}
			}));
		}
	}
	
	/// <summary>
	/// Marks the record as read from the persistent directory before merging it into the local
	/// list.
	/// </summary>
	void updateLocalFileList(DownloadContext dc, FileList.RecordLine r)
	{
		r.ReadFromWhere = FileList.RecordLine.ReadFrom.Persistent;
		dc.LocalFileList.UpdateRecord(r);
	}
	
	delegate void OnFinishTask(WWWTask t);
	/// <summary>
	/// Refills taskQueue_ from the server list. A record is skipped if the local list already has
	/// an identical or newer copy, or if its DownloadLevel is above the current level. Returns the
	/// sum of the queued files' sizes in bytes. A size that Convert.ToInt32 rejects is logged and
	/// left out of the total, but the file is still queued.
	/// </summary>
	int buildDownloadTasks(DownloadContext dc, DownloadType checkVersionType)
	{
		if (taskQueue_ == null)
		{
			taskQueue_ = new Queue<WWWTask>(2600);
			doVerify(taskQueue_.Count == 0, "Task Queue should be empty");
		}
		else
		{
			doVerify(taskQueue_.Count == 0, "Task Queue should be empty");
			taskQueue_.Clear();
		}
		
		int downloadLevel = getCurrentDownloadLevel();
		int totalSize = 0;
		foreach (FileList.RecordLine r in dc.ServerFileList.Records)
		{
			if (dc.LocalFileList.ContainsIdenticalOrNewerRecord(r))
				continue;
			
			if (downloadLevel < r.DownloadLevel)
				continue;
			
			WWWTask task;
			task.WWWPath = getUrlServerResourceRoot() + r.RelativePath;
			task.RelativePath = r.RelativePath;
			task.Record = r;
			task.IsHttp = true;
			
			try
			{
				totalSize += Convert.ToInt32(r.FileSize);
			}
			catch (Exception e)
			{
				doLogError(e.ToString());
			}
			
			taskQueue_.Enqueue(task);
		}
		
		return totalSize;
	}

	/// <summary>
	/// Loads the server file list for serverVer into serverFileList. On the login check a cached
	/// copy on disk is reused. Otherwise the list is downloaded, parsed and its raw bytes cached
	/// for later. Failures return silently and leave the list invalid for the caller to detect.
	/// </summary>
	IEnumerator readServerList(
		long serverVer, 
		DownloadType checkVersionType, 
		FileList.SolidFile serverFileList)
	{
		string fileListLocalPath = getLocalServerFileList(serverVer);
		bool needDownload = true;
		if (checkVersionType == DownloadType.OnGameLogin && File.Exists(fileListLocalPath))
			needDownload = false;
		if (needDownload)
		{
			// serverVer is narrowed with Convert.ToInt32, which throws OverflowException for
			// values above int.MaxValue.
			string fileListUrl = getServerFileList(Convert.ToInt32(serverVer));
			
			WWWDownloader fileListDownloader = new WWWDownloader(this, fileListUrl, new WWWDownloader.OnDownloading(onServerFileListDownloading));
			yield return fileListDownloader.StartCoroutine();
			
			if (!fileListDownloader.IsValid)
			{
				fileListDownloader.Dispose();
				yield break;
			}
			
			if (!FileList.ReadFileListFromServer(fileListDownloader.Bytes, fileListUrl, ref serverFileList))
			{
				doLogError("Read file list error: " + fileListUrl);
				fileListDownloader.Dispose();
				yield break;
			}
			
			doVerify(serverFileList.IsValid, "Not Valid");
			// The cache is written only after the bytes parsed, so a bad download is never reused
			// on the login path.
			File.WriteAllBytes(fileListLocalPath, fileListDownloader.Bytes);
			if(fileListDownloader != null)
			{
				fileListDownloader.Dispose();
			}
		}
		else
		{
			if (!FileList.ReadFileListFromServer(File.ReadAllBytes(fileListLocalPath), fileListLocalPath, ref serverFileList))
				yield break;
			doVerify(serverFileList.IsValid, "Not Valid");
		}
	}
	
	/// <summary>
	/// Parses a decimal version with Convert.ToInt64. Format or overflow errors are logged and give
	/// false with serverVer = 0. A null string converts to 0 and counts as success.
	/// </summary>
	bool readTextInt(string serverVerString, out long serverVer)
	{
		doLog("Download Process ServerVersion: " + serverVerString);
		
		try
		{
			serverVer = Convert.ToInt64(serverVerString);
			return true;
		}
		catch (Exception e)
		{
			doLogError(e.ToString());
		}
		
		serverVer = 0;
		return false;
	}
	
	/// <summary>
	/// Clamps the value to 0..1 before passing it to the holder, so callers can pass out-of-range
	/// sums.
	/// </summary>
	void updateUIProgressWithLimit(float progress)
	{
		if (progress < 0.0f)
			progress = 0.0f;
		else if (progress > 1.0f)
			progress = 1.0f;
		DownloadReferencesHolder.Instance.OnUpdateProgressPercent(progress);
	}

	/// <summary>
	/// Maps file-list download progress onto the first boostZipPercent_ share of the bar.
	/// </summary>
	void onServerFileListDownloading(WWW w){

		updateUIProgressWithLimit(boostZipPercent_ * w.progress);

	}
	
	/// <summary>
	/// For version 5 this gives &lt;streaming root&gt;fileList5.csv. The Resources name has no
	/// extension and the .obb entry name has no directory.
	/// </summary>
	static string getFileListPathInStream(int version)
	{
		return getStreamingAssetRootForWWWDownload() + "fileList" + version + ".csv";
	}
	
	static string getFileListPathInResource(string version)
	{
		return "fileList" + version;
	}

	/// <summary>
	/// Marker present while an unpack of this version is in progress. If it survives an interrupted
	/// run, the next install keeps files already on disk.
	/// </summary>
	static string getInstallingIndicationFile(int version)
	{
		return Path.Combine(getPersistentDir(), version+"Installing.txt");
	}

	static string getFileListPathInObb(int version)
	{
		return "fileList" + version + ".csv";
	}

	/// <summary>
	/// "Installed.txt" marks a finished StreamingAssets or .obb unpack of a version.
	/// "RsInstalled.txt" marks the Resources install, so each source keeps its own marker.
	/// </summary>
	string getAlreadyInstalledIndicationFile(string versionTextInStreamingAsset)
	{
		return Path.Combine(getPersistentDir(), versionTextInStreamingAsset + "Installed.txt");
	}

	string getAlreadyInstalledResourceIndicationFile(string versionTextInStreamingAsset)
	{
		return Path.Combine(getPersistentDir(), versionTextInStreamingAsset + "RsInstalled.txt");
	}

	/// <summary>
	/// Parallel copy workers for the StreamingAssets install; HTTP downloads use
	/// downloadCoroutineCount_.
	/// </summary>
	static readonly int installCoroutineCount_ = 4;
	static readonly int downloadCoroutineCount_ = 2;
	static readonly int saveFileListPerFileCount_ = 10;

	/// <summary>
	/// Installs from a version file and file list packed in Resources. It writes the persistent
	/// version file, the local file list and the install marker, in that order. No file is copied.
	/// All exceptions are swallowed, and hasResource_ stays true once the version asset was found.
	/// </summary>
	IEnumerator installResourceFile()
	{
		string versionFileName = Path.GetFileNameWithoutExtension(getLocalVersionFileName());

		hasResource_ = false;
		try
		{
			doLog("Checking resource assets existence");
			TextAsset versionFile = Resources.Load(versionFileName, typeof(TextAsset)) as TextAsset;
		
			if (versionFile != null)
			{
				hasResource_ = true;
				string version = versionFile.text;			
				
				string alreadyInstalledIndicationFile = getAlreadyInstalledResourceIndicationFile(version);
				// Already installed for this version, so the persistent data from the earlier run
				// is kept.
				if (File.Exists(alreadyInstalledIndicationFile))
					yield break;
			
				doLog("Unpacking filelist in resource");			
				
				TextAsset fileList = Resources.Load(getFileListPathInResource(version), typeof(TextAsset)) as TextAsset;
				if (null == fileList)
				{
					doLogError("Get resource file list error");
					yield break;
				}			
				
				FileList.SolidFile superList = new FileList.SolidFile();
				if (!FileList.ReadFileListFromResource(
				                    	fileList.bytes, 
				                    	getFileListPathInResource(version), 
				                    	ref superList))
					yield break;
	
				
			
				// Write in Preserved
				File.WriteAllText(getPersistentLocalVersionFileForWriting(), version);			
				FileList.SaveFileList(getPersistentLocalFileListFile(), superList);			
				File.WriteAllText(alreadyInstalledIndicationFile, version);			
				
				doLog("Unpacking resource finished");
			}
		}

		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Installs from StreamingAssets. It reads the version through WWW and stops early if this
	/// version is already marked installed. On Android it copies every listed file into the
	/// persistent directory with installCoroutineCount_ workers. Elsewhere it only records the file
	/// list. The version file, file list and install marker are written only after the copy, so an
	/// interrupted run installs again.
	/// </summary>
	IEnumerator installJarFile()
	{
		bool isExtractAsset = false;
		hasStreaming_ = false;
		if (DownloadReferencesHolder.Instance.IsAndroid())
		{
			isExtractAsset = true;
		}
		
		string localVersionFilePath = getStreamingAssetRootForWWWDownload() + getLocalVersionFileName();
		doLog("Local version file in StreamingAssert: " + localVersionFilePath);
		
		// read from StreamingAssert about fileList file name, version,		
		int version = 0;
		string str_version = "";
		WWWDownloader localVersionDownloader = new WWWDownloader(this, localVersionFilePath);
		localVersionDownloader.EnableErrorReport = false;
		// The downloader's enumerator is stepped by hand and each of its yields is passed up, so
		// this coroutine runs it inline.
		IEnumerator versionLoading = localVersionDownloader.Start();
		while (versionLoading.MoveNext())
		{
			yield return versionLoading.Current;
		}
		if (!localVersionDownloader.IsValid)
		{
			localVersionDownloader.Dispose();
			yield break;
		}
		hasStreaming_ = true;
		byte[] versionBytes = localVersionDownloader.Bytes;
		str_version = System.Text.Encoding.UTF8.GetString(versionBytes);
		doLog("Local version in StreamingAssert: " + str_version);
		
		localVersionDownloader.Dispose();
		
		if (string.IsNullOrEmpty(str_version))
			yield break;	
		
		// If Already Unpacked, Don't need unpacking again, Preserved the data from the last time
		string alreadyInstalledIndicationFile = getAlreadyInstalledIndicationFile(str_version);
		if (File.Exists(alreadyInstalledIndicationFile))
			yield break;
		
		try
		{
			version = Convert.ToInt32(str_version);
		}
		catch (Exception e)
		{
			doLogError("StreamingAsset version file error: " + e.ToString());
			yield break;
		}
		
		doLog("Unpacking Streaming Start");
		DownloadReferencesHolder.Instance.OnStartInstall();
		yield return yieldObject;

		// A leftover installing marker means an earlier unpack was cut short. Existing files are
		// then skipped instead of copied again. On a fresh start the marker is written and any old
		// persistent "asset" directory is deleted.
		bool skipFileExistence = false;
		if (File.Exists(getInstallingIndicationFile(version)))
		{
			skipFileExistence = true;
		}
		else
		{
			File.WriteAllText(getInstallingIndicationFile(version), version.ToString());
			string assetpath = Path.Combine(getPersistentDir(), "asset");
			if (Directory.Exists(assetpath))
			{
				doLog("Deleting: " + assetpath);
				Directory.Delete(assetpath, true);
			}
						
		}
		// Replaces the shared queue; the download path later reuses it and checks that it is
		// empty.
		taskQueue_ = new Queue<WWWTask>(2600);
		
		FileList.SolidFile superList = new FileList.SolidFile();
		WWWDownloader fileListDownloader = new WWWDownloader(this, getFileListPathInStream(version));
		IEnumerator fileListLoading = fileListDownloader.Start();
		while (fileListLoading.MoveNext())
		{
			yield return fileListLoading.Current;
		}
		if (!fileListDownloader.IsValid)
		{
			fileListDownloader.Dispose();
			yield break;
		}
		Byte[] fileListBytes = fileListDownloader.Bytes;
		
		if (fileListBytes == null)
		{			
			doLogError("Error reading streaming filelist");			
			fileListDownloader.Dispose();
			yield break;
		}

		if (!FileList.ReadFileListFromStreaming(
		                    	fileListDownloader.Bytes, 
		                    	getFileListPathInStream(version), 
		                    	ref superList))		
		{
			fileListDownloader.Dispose();
			yield break;
		}
		
		fileListDownloader.Dispose();
		
		if (isExtractAsset)
		{
			string streamingAssetPath = getStreamingAssetRootForWWWDownload();
			foreach (FileList.RecordLine r in superList.Records)
			{
				WWWTask task;
				task.WWWPath = streamingAssetPath + r.RelativePath;
				task.RelativePath = r.RelativePath;
				task.Record = r;
				task.IsHttp = false;
				taskQueue_.Enqueue(task);
			}
		}
		
		if(isExtractAsset)
		{
			float totalTaskCount = taskQueue_.Count;
			for (int i = 0; i < installCoroutineCount_; ++i)
			{
				StartCoroutine(openWWWTask(skipFileExistence, null, null));
			}
			// Waits until every task has been dequeued. The workers started above are not yielded
			// on here.
			while (taskQueue_.Count > 0)
			{
				updateUIProgressWithLimit((totalTaskCount - taskQueue_.Count) / totalTaskCount);
				yield return yieldObject;
			}
		}
		
		// write local version file
		File.WriteAllText(getPersistentLocalVersionFileForWriting(), version.ToString());
		
		// On Android the files now live in the persistent directory, so records are switched to
		// Persistent. Otherwise they keep the location FileList gave them when parsing.
		if (isExtractAsset)
		{
			// mark persistent
			foreach (FileList.RecordLine r in superList.Records)
			{
				r.ReadFromWhere = FileList.RecordLine.ReadFrom.Persistent;
			}
		}
		
		//save local file list
		FileList.SaveFileList(getPersistentLocalFileListFile(), superList);
		
		// write install mark
		File.WriteAllText(getAlreadyInstalledIndicationFile(version.ToString()), version.ToString());
		
		if (File.Exists(getInstallingIndicationFile(version)))
			File.Delete(getInstallingIndicationFile(version));

		doLog("Unpacking Streaming Finished");
		
		updateUIProgressWithLimit(1);
	}


	/// <summary>
	/// Android-only install from an expansion .obb, and only when SConfig.IsEN() is true. It reads
	/// the version and file list entries from the zip and extracts the whole archive into the
	/// persistent directory. It then writes the same version file, file list and markers as
	/// installJarFile.
	/// </summary>
	IEnumerator installObbFile()
	{
		doLogError("main download process install obb file");
		if(DownloadReferencesHolder.Instance.IsAndroid() == false)
		{
			yield break;
		}
		if (SConfig.IsEN () == false)
		{
			yield break;
		}
		hasObb_ = false;

		string obbPath =getPersistentDir();
		// Derives the .obb folder from the persistent path. For example
		// ".../Android/data/X/files/" becomes ".../Android/obb/X/". The first *.obb found there is
		// used; if none is found, "test.obb" in that folder is tried.
		obbPath = obbPath.Replace("Android/data","Android/obb");
		obbPath = obbPath.Replace("files/","");
		string[] filesTemp = Directory.Exists(obbPath) ? Directory.GetFiles(obbPath, "*.obb") : null;
		if(filesTemp != null && filesTemp.Length > 0 && filesTemp[0] != null)
			obbPath = filesTemp[0];
		else
			obbPath = obbPath + "test.obb";
		doLogError("main download process obbPath:"+ obbPath);
		
		string str_version = "";
		int version = 0;

		if(File.Exists(obbPath) == false)
		{
			yield break;
		}

		string localVersionFileName = getLocalVersionFileName();

		
		 doLogError("main download process localversionname:"+ localVersionFileName);

		ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(obbPath);

		if(zip == null)
		{
			yield break;
		}
		// One 1 MiB buffer serves both entry reads. Each is a single Read call, so only the bytes
		// that call returns are used.
		int size = 1024*1024;
		byte[] buff = new byte[size];
		// Entry lookup ignores case.
		if(zip.FindEntry(localVersionFileName,true) != -1)
		{
			doLogError("main download process find local version file:"+localVersionFileName);
			ICSharpCode.SharpZipLib.Zip.ZipEntry entry = zip.GetEntry(localVersionFileName);
			if(entry != null)
			{
				
				doLogError("main download process local version file is exsit:"+localVersionFileName);
				System.IO.Stream stream = zip.GetInputStream(entry);
				if(stream != null && stream.CanRead == true)
				{
					for(int i = 0; i< buff.Length;i++)
					{
						buff[i] = 0;
					}
					int sz = stream.Read(buff,0,size);
					if(sz>0)
					{
						str_version = System.Text.Encoding.UTF8.GetString(buff,0,sz);
						doLogError("main download process version code:"+str_version);
						hasObb_ = true;
					}
					
				
				}
			}
		}


		if(string.IsNullOrEmpty(str_version))
		{
			yield break;
		}

		// If Already Unpacked, Don't need unpacking again, Preserved the data from the last time
		string alreadyGetObbFile = getPersistentDir() +str_version + "Installed.txt" ;

		
		doLogError("main download process getAlreadyInstalledIndicationFile:"+alreadyGetObbFile);
		string alreadyInstalledIndicationFile = getAlreadyInstalledIndicationFile(str_version);
		if (File.Exists(alreadyInstalledIndicationFile))
			yield break;
		
		


		
		try
		{
			version = Convert.ToInt32(str_version);
		}
		catch (Exception e)
		{
			doLogError("main download process streamingAsset version file error:" + e.ToString());
			yield break;
		}
		
		doLog("main dowanload obb Unpacking obb start");
		DownloadReferencesHolder.Instance.OnStartInstall();
		yield return yieldObject;
		
		bool skipFileExistence = false;
		if (File.Exists(getInstallingIndicationFile(version)))
		{
			skipFileExistence = true;
		}
		else
		{
			File.WriteAllText(getInstallingIndicationFile(version), version.ToString());
			string assetpath = Path.Combine(getPersistentDir(), "asset");
			if (Directory.Exists(assetpath))
			{
				doLog("Deleting:" + assetpath);
				Directory.Delete(assetpath, true);
			}
			
		}

		FileList.SolidFile superList = new FileList.SolidFile();
		if(zip.FindEntry(getFileListPathInObb(version),true) != -1)
		{

			doLogError("main download process find file:"+getFileListPathInObb(version));
			ICSharpCode.SharpZipLib.Zip.ZipEntry entry = zip.GetEntry(getFileListPathInObb(version));
			if(entry != null)
			{
				doLogError("main download process find file entry is exsit:"+entry.Name);
				System.IO.Stream stream = zip.GetInputStream(entry);
				if(stream != null && stream.CanRead == true)
				{
					for(int i = 0; i< buff.Length;i++)
					{
						buff[i] = 0;
					}
					int sz = stream.Read(buff,0,size);
					if(sz>0)
					{
						// Copies just the sz bytes read, so the parser does not see the rest of
						// the buffer.
						Byte[] fileListBytes = new Byte[sz];
						for(int i = 0; i< sz;i++)
						{
							fileListBytes[i] = buff[i];
						}
						if (!FileList.ReadFileListFromObb(
						                        fileListBytes, 
						                        getFileListPathInObb(version), 
						                        ref superList))		
						{
							yield break;
						}
					
					}
				}
			}
		}

		// Extracts every entry of the archive into the persistent directory. The entry count is
		// passed along, and skipFileExistence keeps files already written by an interrupted run.
		// The percent goes straight to the bar.
		yield return StartCoroutine (LUtil.Zip.ExtractZipFile_Ext (
			obbPath, (int)zip.Count, skipFileExistence, string.Empty, getPersistentDir(), (float percent) => updateUIProgressWithLimit(percent)));

		// write local version file
		File.WriteAllText(getPersistentLocalVersionFileForWriting(), version.ToString());
		//save local file list
		foreach (FileList.RecordLine r in superList.Records)
		{
			r.ReadFromWhere = FileList.RecordLine.ReadFrom.Persistent;
		}		
		FileList.SaveFileList(getPersistentLocalFileListFile(), superList);
		
		// write install mark
		File.WriteAllText(getAlreadyInstalledIndicationFile(version.ToString()), version.ToString());
		
		if (File.Exists(getInstallingIndicationFile(version)))
			File.Delete(getInstallingIndicationFile(version));
		
		doLogError("main download process  unpacking obb finished");
		
		updateUIProgressWithLimit(1);

	}

	/// <summary>
	/// Worker loop shared by the install and download paths. It pulls tasks from taskQueue_ until
	/// the queue is empty or any worker has hit an error. Each file is moved from the boost
	/// directory when possible, otherwise fetched once through WWW and written under the persistent
	/// directory. The first failure sets downloadErrorReported_, which stops all workers, shows an
	/// error box and quits the application.
	/// </summary>
	IEnumerator openWWWTask(bool needToSkipFile, string boostDir, OnFinishTask onFinishTask)
	{
		while (taskQueue_.Count > 0 && !downloadErrorReported_)
		{
			WWWTask task = taskQueue_.Dequeue();
			
			string localPath = Path.Combine(getPersistentDir(), task.RelativePath);
			// Rejects relative paths that resolve outside the persistent directory, such as ones
			// with "..". The file is skipped and the task is not counted.
			if (!isInsideDir(getPersistentDir(), localPath))
			{
				doLogError("Invalid relative path: " + task.RelativePath);
				continue;
			}
			if (needToSkipFile && File.Exists(localPath))
				continue;
			
			bool successInCurrentMode = false;
			
			// if from web, get from boost
			if (task.IsHttp && boostZipAvailable_)
			{
				// build local version boost path: zipdir/relativePath
				if (string.Compare(Path.GetExtension(task.RelativePath), ".csv", true) == 0
				    && !string.IsNullOrEmpty(boostDir)
				    && !task.RelativePath.ToLower().Contains("csv/"))
				{
					string localVersionBoostPath = Path.Combine(boostDir, task.RelativePath);
					if (isInsideDir(boostDir, localVersionBoostPath)
					    && File.Exists(localVersionBoostPath)
					    && LUtil.IO.MoveFile(localVersionBoostPath, localPath))
					{
						LUtil.Log("Boost downloaded: " + localVersionBoostPath);
						if (onFinishTask != null)
						{
							onFinishTask(task);
						}
						successInCurrentMode = true;
					}
				}
			}
			
			// At most one download attempt. Every break inside the using block leaves
			// successInCurrentMode false; only a completed write reaches the success lines below.
			for (int downloadCount = 0; downloadCount < 1 && !successInCurrentMode; ++downloadCount)
			{
				using (WWWDownloader downloader = new WWWDownloader(this, task.WWWPath))
				{			
					IEnumerator downloading = downloader.Start();
					while (downloading.MoveNext())
					{
						yield return downloading.Current;
					}
					if (!downloader.IsValid)
					{
						doLogError("Download failed: " + task.WWWPath);
						break;
					}
					
					try
					{
						Directory.CreateDirectory(Path.GetDirectoryName(localPath));
						File.WriteAllBytes(localPath, downloader.Bytes);					
						if (!File.Exists(localPath))
						{
							doLogError("Write failed: " + task.WWWPath);
							break;
						}
					}
					catch (Exception e)
					{
						doLogError("Write failed: " + task.WWWPath + e.ToString());
						break;
					}
				}
				
				successInCurrentMode = true;
				if (onFinishTask != null)
				{
					onFinishTask(task);
				}
				break;
			}
			
			if (!successInCurrentMode && !downloadErrorReported_)
			{
				downloadErrorReported_ = true;
				yield return StartCoroutine(hintDownloadError());
				Application.Quit();
			}

			// Counts tasks that got this far, including a failed one; skipped and rejected tasks
			// continue before this line.
			++downloadedCount_;
		}
	}
	
	/// <summary>
	/// Compares full paths with a trailing separator added to the base, so "/data/a" does not count
	/// "/data/ab/x" as inside it. An empty base means the current directory, and the comparison is
	/// case-sensitive.
	/// </summary>
	private static bool isInsideDir(string baseDir, string path)
	{
		string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
		string full = Path.GetFullPath(path);
		if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			root += Path.DirectorySeparatorChar;
		return full.StartsWith(root, StringComparison.Ordinal);
	}
	
	static string getLocalVersionFileName()
	{
		return DownloadReferencesHolder.Instance.GetLocalVersionFileName();
	}
	
	static string getPersistentLocalVersionFileForWriting()
	{		
		return DownloadReferencesHolder.Instance.GetPersistentLocalVersionFileForWriting();
	}
	
	static string getPersistentDir()
	{
		return DownloadReferencesHolder.Instance.GetPersistentDir();
	}
	
	static string getUrlServerVersionFile()
	{
		return DownloadReferencesHolder.Instance.GetUrlServerVersionFile();
	}
	
	static string getServerFileList(long version)
	{
		return DownloadReferencesHolder.Instance.GetServerFileList(version);
	}
	
	static string getLocalServerFileList(long version)
	{
		return DownloadReferencesHolder.Instance.GetLocalServerFileList(version);
	}
	
	static string getUrlServerResourceRoot()
	{
		return DownloadReferencesHolder.Instance.GetUrlServerResourceRoot();
	}
	
	static string getStreamingAssetRootForWWWDownload()
	{
		return DownloadReferencesHolder.Instance.GetStreamingAssetRootForWWWDownload();
	}
	
	static string getStreamingAssetPath()
	{
		return DownloadReferencesHolder.Instance.GetStreamingAssetPath();
	}
	
	/// <summary>
	/// The local file list always sits at &lt;persistent dir&gt;/fileList.csv.
	/// </summary>
	static string getPersistentLocalFileListFile()
	{
		return string.Format("{0}/{1}{2}", getPersistentDir(), "fileList", ".csv");
	}
	
	static void doLog(string logString)
	{
		DownloadReferencesHolder.Instance.Log(logString);
	}
	
	static void doLogError(string logString)
	{
		DownloadReferencesHolder.Instance.LogError(logString);
	}
	
	static bool doVerify(bool condition, string errorString)
	{
		return DownloadReferencesHolder.Instance.Verify(condition, errorString);
	}
	
	static int getCurrentDownloadLevel()
	{
		return DownloadReferencesHolder.Instance.GetCurrentDownloadLevel();
	}
	
	/// <summary>
	/// Shared work queue. It is created by buildDownloadTasks or installJarFile and drained by
	/// openWWWTask workers.
	/// </summary>
	Queue<WWWTask> taskQueue_ = null;
	int downloadedCount_ = 0;
	/// <summary>
	/// Once set, every worker loop stops at its next check.
	/// </summary>
	bool downloadErrorReported_ = false;
	/// <summary>
	/// True only between a verified boost-zip extraction and the end of downloadFiles.
	/// </summary>
	bool boostZipAvailable_ = false;
	/// <summary>
	/// Set when the server or local file list could not be read; checkVersion then writes back the
	/// local version.
	/// </summary>
	bool fileListFailed_ = false;
	
	/// <summary>
	/// Carries both versions and both file lists through one downloadFiles run. It is a struct, so
	/// methods that must change its fields take it by ref.
	/// </summary>
	struct DownloadContext
	{
		public long LocalVersion;
		public long ServerVersion;
		public string LocalFileListPath;
		public FileList.SolidFile LocalFileList;
		public FileList.SolidFile ServerFileList;
	}
	
	/// <summary>
	/// One file to fetch. IsHttp separates server downloads, which may use the boost directory,
	/// from StreamingAssets copies.
	/// </summary>
	struct WWWTask
	{
		public string WWWPath;
		public string RelativePath;
		public FileList.RecordLine Record;
		public bool IsHttp;
	}
	
	private enum DownloadState
	{
		VersionChecking,
		DownloadingPack,
		Unzipping,
	}
	
	private int yieldObject = 0;		
}
