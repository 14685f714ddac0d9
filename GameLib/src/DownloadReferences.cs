/// <summary>
/// When the resource check runs: at game start (installs packaged files first) or again at login.
/// </summary>
public enum DownloadType
{
	OnGameStart,
	OnGameLogin,
}

/// <summary>
/// Paths, logging and progress hooks the download process reads through DownloadReferencesHolder.
/// </summary>
public interface IDownloadReferences
{
	bool IsAndroid();
	string GetLocalVersionFileName();
	string GetPersistentLocalVersionFileForWriting();
	string GetPersistentDir();
	string GetUrlServerVersionFile();
	string GetServerFileList(long version);
	string GetLocalServerFileList(long version);
	string GetUrlServerResourceRoot();
	string GetStreamingAssetRootForWWWDownload();
	string QueryCSVPathNoRead(string fileName);
	int GetCurrentDownloadLevel();
	string GetStreamingAssetPath();
	void Log(string logString);
	void LogError(string logString);
	bool Verify(bool condition, string errorString);
	void OnStartCheckVersion(DownloadType checkVersionType);
	void OnEndCheckVersion(DownloadType checkVersionType, string localVersion);
	void OnStartDownload(DownloadType checkVersionType, ref int downloadSize);
	void OnStartInstall();
	void OnUpdateProgressPercent(float percent);
}

/// <summary>
/// Holds the references Main sets before the resource check starts.
/// </summary>
public static class DownloadReferencesHolder
{
	public static IDownloadReferences Instance;
}

/// <summary>
/// What the download progress window asks of its owner: texts and the open/close hooks.
/// </summary>
public interface IDownLoad
{
	void OnCreate(bool isDarkCamera = false);
	void OnDestory();
	string GetProgressText(UIDownLoad.ProgressState state);
	string GetTips(uint level);
}
