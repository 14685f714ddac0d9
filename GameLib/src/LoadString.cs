/*
 * Holds the user-facing texts for network, update, download, install and exit prompts as static
 * strings, with built-in Chinese defaults. The static constructor tries to replace these defaults
 * with values from a JSON text asset named "chinese" under Resources, one key at a time. Callers
 * read the texts only through the read-only static properties. Any failure while loading or
 * parsing is logged, and the remaining texts keep their defaults.
 */
using UnityEngine;
public class LoadString
{
	/// <summary>
	/// These initializers run before the static constructor body. Each default therefore stays in
	/// effect when the JSON lacks its key or loading fails.
	/// </summary>
	static string m_net_unable = "您的网络不可用,请检查网络连接!";
	static string m_net_notwifi = "您没有使用WiFi网络,可能会造成比较大的流量,确定继续游戏吗?";
	static string m_quit_game = "您确定要退出游戏吗?";
	static string m_sure = "确 定";
	static string m_back = "返 回";
	static string m_loading = "下载中 ";
	static string m_checking = "检查资源更新 ";
	static string m_installing = "安装中 ";
	static string m_tips = "小提示 ";
	static string m_hints = "提示";
	static string m_changingScene = "努力加载中 ";
	static string m_unZipping = "解压中 ";
	static string m_continueOk = "继续";
	static string m_exitTitle = "退出游戏";
	static string m_downtips = "欢迎来到梦幻之旅，正为你打开传送魔化门！";
	static string m_version = "版本号:";
	static string m_hasNewVersionHint = "检测到新版本, 需要下载";
	static string m_hasDownloadError = "下载或解压错误, 请检查网络，检查磁盘权限，本程序即将退出";
	static string m_localServerVersionError = "本地服务器版本读取错误，请检查磁盘权限，本程序即将退出";
	static string m_localFileListError = "本地文件列表读取错误，请检查磁盘权限，本程序即将退出";
	static string m_timeLimited = "(限时)";
	static string m_push_dls = "大力神";
	static string m_push_zsjq = "战神崛起";
	static string m_push_zslm = "战神黎明";
	

    /// <summary>
    /// The first access to any of these properties triggers the static constructor. Callers never
    /// see a value from before the JSON override attempt, and nothing else writes the backing
    /// fields.
    /// </summary>
    public static string net_unable { get { return m_net_unable; } }
	public static string net_notwifi { get { return m_net_notwifi; } }
	public static string quit_game { get { return m_quit_game; } }
	public static string sure { get { return m_sure; } }
	public static string back { get { return m_back; } }
	public static string loading { get { return m_loading; } }
	public static string checking { get { return m_checking; } }
	public static string installing { get { return m_installing; } }
	public static string tips { get { return m_tips; } }
	public static string hints { get { return m_hints; } }
	public static string changingScene { get { return m_changingScene; } }
	public static string unZipping { get { return m_unZipping; } }
	public static string continueOk { get { return m_continueOk; } }
	public static string exitTitle { get { return m_exitTitle; } }
	public static string downtips { get { return m_downtips; } }
	public static string version { get { return m_version; } }
	public static string hasNewVersionHint { get { return m_hasNewVersionHint; } }
	public static string hasDownloadError { get { return m_hasDownloadError; } }
	public static string localServerVersionError { get { return m_localServerVersionError; } }
	public static string localFileListError { get { return m_localFileListError; } }
	public static string timeLimited { get { return m_timeLimited; } }
	public static string push_dls { get { return m_push_dls; } }
	public static string push_zsjq { get { return m_push_zsjq; } }
	public static string push_zslm { get { return m_push_zslm; } }
	

	/// <summary>
	/// Runs once per app domain, on first use of the class. Overrides are applied in source order,
	/// so a failure partway leaves earlier fields overridden and later ones at their defaults.
	/// </summary>
	static LoadString()
	{
		try{
			// The name is resolved relative to a Resources folder. If no such text asset exists,
			// the result is null and reading ta.text throws, which the catch below handles.
			TextAsset ta = Resources.Load("chinese") as TextAsset;		
			LitJson.JsonData lj = LitJson.JsonMapper.ToObject(ta.text);

			// Each field is assigned only when its key is present, so the JSON may supply any
			// subset of the texts.
			if (lj.Contains("net_unable")) m_net_unable = lj["net_unable"].ToString();
			if (lj.Contains("net_notwifi")) m_net_notwifi = lj["net_notwifi"].ToString();
			if (lj.Contains("quit_game")) m_quit_game = lj["quit_game"].ToString();
			if (lj.Contains("sure")) m_sure = lj["sure"].ToString();
			if (lj.Contains("back")) m_back = lj["back"].ToString();
			if (lj.Contains("loading")) m_loading = lj["loading"].ToString();
			if (lj.Contains("checking")) m_checking = lj["checking"].ToString();
			if (lj.Contains("installing")) m_installing = lj["installing"].ToString();
			// Here the JSON key ("tinyTips") differs from the property name (tips). Renaming
			// either side means changing this pairing too.
			if (lj.Contains("tinyTips")) m_tips = lj["tinyTips"].ToString();
			if (lj.Contains("hints")) m_hints = lj["hints"].ToString();
            if (lj.Contains("changingScene")) m_changingScene = lj["changingScene"].ToString();
            if (lj.Contains("unZipping")) m_unZipping = lj["unZipping"].ToString();
            if (lj.Contains("continueOk")) m_continueOk = lj["continueOk"].ToString();
            if (lj.Contains("exitTitle")) m_exitTitle = lj["exitTitle"].ToString();
            if (lj.Contains("downtips")) m_downtips = lj["downtips"].ToString();
            if (lj.Contains("version")) m_version = lj["version"].ToString();
            if (lj.Contains("hasNewVersionHint")) m_hasNewVersionHint = lj["hasNewVersionHint"].ToString();
            if (lj.Contains("hasDownloadError")) m_hasDownloadError = lj["hasDownloadError"].ToString();
            if (lj.Contains("localServerVersionError")) m_localServerVersionError = lj["localServerVersionError"].ToString();
            if (lj.Contains("localFileListError")) m_localFileListError = lj["localFileListError"].ToString();
            if (lj.Contains("timeLimited")) m_timeLimited = lj["timeLimited"].ToString();
            if (lj.Contains("push_dls")) m_push_dls = lj["push_dls"].ToString();
            if (lj.Contains("push_zsjq")) m_push_zsjq = lj["push_zsjq"].ToString();
            if (lj.Contains("push_zslm")) m_push_zslm = lj["push_zslm"].ToString(); 
			
		}catch(System.Exception e){ 
			// The exception is logged and not rethrown, so the type still initializes and every
			// property remains usable. Rethrowing here would turn every later access into a
			// TypeInitializationException.
			Debug.LogError(e.ToString());
			}
	}
}
