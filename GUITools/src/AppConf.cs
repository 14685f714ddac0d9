using LitJson;

/// <summary>
/// What the launcher learns at start-up (config.txt, the center server's answer, the version
/// files, the logo and icons), kept for the game library. Getters of objects the launcher types
/// (MainVersionDef, Texture) are plain objects; the setters are plain static storage, since some
/// run before Init.
/// </summary>
public static class AppConf
{
	public struct InitParam
	{
		public string CDNUrl;
		public string PlatformKeyword;
		public string Switch;
		public string CenterServerlUrl;
		public string UrlGameLog;
		public string StreamingAssetPathForWWW;
		public string PersistentDataPath;
		public string ServerResourceVersion;
		public string PersistentRootVersionFile;
		public string PersistentRootVersionFileTemp;
		public string UrlPush;

		// CDN/<platform>/<switch>/: the folder of the dll zips, icons and resource lists.
		public string UrlCDN_Platform_Switch_Dir
		{
			get { return CDNUrl + PlatformKeyword + "/" + Switch + "/"; }
		}

		public override string ToString()
		{
			return string.Format("CDNUrl={0}, PlatformKeyword={1}, Switch={2}, CenterServerUrl={3}, UrlGameLog={4}, StreamingAssetPathForWWW={5}, PersistentDataPath={6}, ServerResourceVersion={7}, UrlPush={8}",
				CDNUrl, PlatformKeyword, Switch, CenterServerlUrl, UrlGameLog, StreamingAssetPathForWWW, PersistentDataPath, ServerResourceVersion, UrlPush);
		}
	}

	static InitParam param_;

	public static void Init(InitParam param)
	{
		param_ = param;
	}

	public static string CDNUrl { get { return param_.CDNUrl; } }
	public static string PlatformKeyword { get { return param_.PlatformKeyword; } }
	public static string CenterServerUrl { get { return param_.CenterServerlUrl; } }
	public static string UrlGameLog { get { return param_.UrlGameLog; } }
	public static string StreamingAssetPathForWWW { get { return param_.StreamingAssetPathForWWW; } }
	public static string PersistentDataPath { get { return param_.PersistentDataPath; } }
	public static string ServerResourceVersion { get { return param_.ServerResourceVersion; } }
	public static string PersistentRootVersionFile { get { return param_.PersistentRootVersionFile; } }
	public static string PersistentRootVersionFileTemp { get { return param_.PersistentRootVersionFileTemp; } }
	public static string UrlPush { get { return param_.UrlPush; } }
	public static string UrlCDN_Platform_Switch_Dir { get { return param_.UrlCDN_Platform_Switch_Dir; } }

	public static JsonData ConfJson { get; private set; }
	public static JsonData SetConfJson { set { ConfJson = value; } }

	public static int SDKPlatform { get; private set; }
	public static int SetSDKPlatform { set { SDKPlatform = value; } }

	public static int ShowServerType { get; private set; }
	public static int SetShowServerType { set { ShowServerType = value; } }

	public static object LogoTexture { get; private set; }
	public static object SetLogoTexture { set { LogoTexture = value; } }

	// Set to 0 by the launcher when the package has its own logo.
	public static int ShowLogo { get; private set; } = 1;
	public static int SetShowLogo { set { ShowLogo = value; } }

	public static object DownloadIconEx { get; private set; }
	public static object SetDownloadIconEx { set { DownloadIconEx = value; } }

	public static object MainIconEx { get; private set; }
	public static object SetMainIconEx { set { MainIconEx = value; } }

	public static object VersionDefServer { get; private set; }
	public static object SetVersionDefServer { set { VersionDefServer = value; } }

	public static object VersionDefStreaming { get; private set; }
	public static object SetVersionDefStreaming { set { VersionDefStreaming = value; } }

	public static object VersionDefPersistent { get; private set; }
	public static object SetVersionDefPersistent { set { VersionDefPersistent = value; } }
}
