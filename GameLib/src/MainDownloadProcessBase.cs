/*
 * Supplies the version-check and download code with file locations, logging, UI callbacks and
 * analytics callbacks through IDownloadReferences. Paths come from SConfig, AppConf and FileList.
 * The On... hooks are called at each download phase and show the matching UIDownLoad screen. The
 * version check made at game start also initializes the game and records login and version events.
 */
using System;
using System.IO;

public class MainDownloadProcessBase
{
	public class DownloadProcessReferences: IDownloadReferences
	{
		public static string LocalVersionFileNameStatic
		{
			// Must match GetLocalVersionFileName, which returns the same name.
			get { return "localVersion.txt"; }
		}

		public bool IsAndroid()
		{
			// Reports Android unconditionally, whatever the actual platform.
			return true;
		}

		public string GetLocalVersionFileName()
		{
			return "localVersion.txt";
		}

		public string GetPersistentLocalVersionFileForWriting()
		{
			return Path.Combine(SConfig.LocalPersistentDataPath, GetLocalVersionFileName());
		}

		public string GetPersistentDir()
		{
			return SConfig.LocalPersistentDataPath;
		}

		public string GetUrlServerVersionFile()
		{
			return AppConf.UrlCDN_Platform_Switch_Dir + "serverVersion.txt";
		}

		public string GetServerFileList(long version)
		{
			return SConfig.GetServerFileList(version);
		}

		public string GetLocalServerFileList(long version)
		{
			return SConfig.GetLocalServerFileList(version);
		}

		public string GetUrlServerResourceRoot()
		{
			return AppConf.UrlCDN_Platform_Switch_Dir;
		}

		public string GetStreamingAssetRootForWWWDownload()
		{
			return SConfig.StreamingAssetRootForWWWDownload;
		}

		public string QueryCSVPathNoRead(string fileName)
		{
			return FileList.QueryResourcePath("asset/csv/" + fileName);
		}

		public int GetCurrentDownloadLevel()
		{
			// Returns 0 when the level file is missing or cannot be read or parsed; exceptions are
			// logged, not thrown.
			int level = 0;
			try
			{
				if (File.Exists(SConfig.LocalPlayerLevelFile))
				{
					level = Convert.ToInt32(File.ReadAllText(SConfig.LocalPlayerLevelFile));
					LUtil.Log("Local level read: " + level);
				}
				else
				{
					LUtil.Log("Local level file not exist");
				}
			}
			catch (Exception e)
			{
				LUtil.LogError(e.ToString());
			}
			return level;
		}

		public string GetStreamingAssetPath()
		{
			return SConfig.StreamingAssetsPath;
		}

		public void Log(string logString)
		{
			LUtil.Log(logString);
		}

		public void LogError(string logString)
		{
			LUtil.LogError(logString);
		}

		public bool Verify(bool condition, string errorString)
		{
			return LUtil.Verify(condition, errorString);
		}

		public void OnStartCheckVersion(DownloadType checkVersionType)
		{
			// Only the game-start check records a login step, but every check shows the
			// version-checking screen.
			if (checkVersionType == DownloadType.OnGameStart)
				LSingleton<CCommon>.Instance.CatchPlayerLoginAction(CCommon.Login_Action.Check_Ver_Start);
			UIDownLoad.Instance.Create(UIDownLoad.ProgressState.VersionChecking, 0, DownLoadEx.Instance());
		}

		public void OnEndCheckVersion(DownloadType checkVersionType, string localVersion)
		{
			if (checkVersionType == DownloadType.OnGameStart)
			{				
				// The game is initialized before Fx.csv is resolved, so the path query runs
				// against the initialized game.
				Main.Instance.InitGame();
				string testCsvName = "Fx.csv";
				// Fx.csv serves only as a probe: the branches log which source the CSV path points
				// to, testing Resources first, then streaming assets, then the persistent
				// directory, so the first match decides.
				string testCsvPath = QueryCSVPathNoRead(testCsvName);
				if (string.IsNullOrEmpty(testCsvPath))
				{
					LogError("CSV test failed, can't find " + testCsvName);
				}
				else if (testCsvPath.Contains("Resources/Csv") || testCsvPath.Contains("Resources/devCsv"))
				{
					Log("CSV path: Resources");
				}
				else if (testCsvPath.Contains(GetStreamingAssetPath()))
				{
					Log("CSV path: StreamingAssetsPath");
				}
				else if (testCsvPath.Contains(GetPersistentDir()))
				{
					Log("CSV path: LocalPersistentDataPath");
				}
				else
				{
					Log("CSV path: Unknown");
				}
				
				//埋点
				LSingleton<CCommon>.Instance.CatchPlayerVersionID(CCommon.Login_Action.Code_ID, SConfig.BundleVersion);
				LSingleton<CCommon>.Instance.CatchPlayerVersionID(CCommon.Login_Action.Asset_ID, localVersion);
			}
		}
						
		public void OnStartDownload(DownloadType checkVersionType, ref int downloadSize)
		{
			UIDownLoad.Instance.Create(UIDownLoad.ProgressState.Downloading, 0, DownLoadEx.Instance());
			// downloadSize is only read here and is not changed.
			DownLoadEx.DownloadSize = downloadSize;
		}

		public void OnStartInstall()
		{
			UIDownLoad.Instance.Create(UIDownLoad.ProgressState.Installing, 0, DownLoadEx.Instance());
		}

		public void OnUpdateProgressPercent(float percent)
		{
			// Forwards progress straight to the download screen.
			UIDownLoad.Instance.Update(percent);
		}
				
	}

}
