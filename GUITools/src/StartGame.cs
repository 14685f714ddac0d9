/*
 * Boots the Android client. It loads the localized strings and reads config.txt from the package,
 * then asks the center server for the resource and log URLs. It compares the server, packaged and
 * persistent version files, downloads and unzips a newer DLL bundle when one is needed, loads
 * every listed DLL through GamePluginManager, and hands control to the main plugin. Everything
 * runs as one coroutine, checkAndDownloadDll, started from Start; each network fetch goes through
 * downLoadShowError, which shows a retry dialog and blocks until the user confirms. Shared static
 * state carries progress counts, the extraction result and server version details between steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using GUITools;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Runtime.InteropServices;


/// <summary>
/// Unity component that drives startup; Instance and StrChinese are only valid after Start has run.
/// </summary>
public class StartGame : MonoBehaviour {

	public static StartGame Instance=null;
	/// <summary>
	/// Parsed from the Resources text asset "chinese"; the dialogs and progress text read keys such
	/// as netError, sure, dllUpdate, packUpdate, checkVersion, download and tips from it.
	/// </summary>
	public static JsonData StrChinese = null;
	/// <summary>
	/// Denominator of the progress bar: the five startup steps, reset to 1 when a forced DLL
	/// download begins.
	/// </summary>
	static int downLoadTotalCount = 5;
	/// <summary>
	/// Steps finished so far; SetProgress adds it to progress_ to place the bar.
	/// </summary>
	static int downLoadedCount = 0;
	/// <summary>
	/// Result flag of the last ExtractZipFile run, read by the caller after that coroutine
	/// completes.
	/// </summary>
	static bool extractFailed = false;
	
	public string dllPath = string.Empty;
	static string[] dllNames = { "ProtoModel.a", "ProtoSerializer.a", "GameLib.a"};	
    /// <summary>
    /// Assembly passed to LoadAndRunPlugin once all DLLs are loaded.
    /// </summary>
    static string MainDll = "GameLib.a";
	static string RootVersionFileName = "Version.txt";
	
	private GameObject panelBase_;
	
	/// <summary>
	/// Fraction of the current step; set to 0.1 before each download and only raised by
	/// SetProgress.
	/// </summary>
	float progress_ = 0;
	struct Urls
	{
		public string UrlResource;
		public string UrlCenterServer;
		public string UrlGameLog;
        public string UrlPush;
	}
	
	/// <summary>
	/// Taken from the server version file and shown in the DLL update dialog and the download tips.
	/// </summary>
	static string updateFileSize = string.Empty;
	/// <summary>
	/// Set to 1 when the server main version is newer; it suppresses the forced DLL download and is
	/// passed to the plugin.
	/// </summary>
	static int isVersionUpdate = 0;
	
	/// <summary>
	/// Path set built once by initPlatformConf and passed through the startup coroutines.
	/// </summary>
	struct MyInitParam
	{
		public string PlatformKeyword;
		public string StreamingAssetPathForWWW;
		public string PersistentDataPath;
	    public string StreamingConfigTxtPath;
	    public string PersistentRootVersionFile;
		public string PersistentRootVersionFileTemp;
		public string StreamingRootVersionFile;
	}

    /// <summary>
    /// Calls the Java helper with the required size; any JNI exception, such as a missing class, is
    /// logged and startup continues.
    /// </summary>
    public void CheckSdCard(int size)
    {
        try 
        {
            using(AndroidJavaObject jo = new AndroidJavaObject("com.gameExtra.check.sdCardCheck"))
            {
                if(jo == null)
                {
                    Debug.Log("com.sdcard.check.sdCardCheck not found!");
                    return;
                }
                jo.Call<bool>("CheckSdCard", size);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    // 360市场内uninstall客户端数据不干净, data目录内存在其他进程文件导致下载资源压缩包导致写入文件是出现权限问题
    public void KillOtherProcess()
    {
        try 
        {
            // Runs the Java helper's KillProcess; failures are only logged so startup is never
            // blocked here.
            using(AndroidJavaObject jo = new AndroidJavaObject("com.gameExtra.check.KillOtherProcess"))
            {
                if(jo == null)
                {
                    Debug.Log("com.sdcard.check.KillOtherProcess not found!");
                    return;
                }      
                Debug.Log("KillProcess");
                jo.Call("KillProcess");
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }


	
	/// <summary>
	/// KillOtherProcess runs first so no other process holds data files before downloads write to
	/// them; the strings must be loaded before the coroutine starts, because its first step reads
	/// StrChinese.
	/// </summary>
	void Start () {
        KillOtherProcess();
        MyInitParam initParam = initPlatformConf();
        Instance = this;
		TextAsset ta = Resources.Load("chinese") as TextAsset;
		// The "chinese" text asset must exist; every dialog and progress label depends on
		// StrChinese.
		StrChinese = JsonMapper.ToObject(ta.text);
		dllPath = Application.persistentDataPath+"/dll/";
		
		StartCoroutine(checkAndDownloadDll(initParam));
	}
	
	/// <summary>
	/// Builds a full-screen splash on the "Load" layer under a new root object; it returns silently
	/// when no SplashPlatform texture is bundled. DestorySplash removes the root.
	/// </summary>
	void CheckSplash (MyInitParam myInit)
	{
		Texture splashTx = Resources.Load("SplashPlatform", typeof(Texture)) as Texture;
		if (splashTx == null) {
			return;
		}
		
		panelBase_ = new GameObject("splash base");		
		if (panelBase_ == null) {
			return;
		}
		
		UIContext uiContext = UIContext.Create(LayerMask.NameToLayer("Load"));
		uiContext.CreateGUICamera("SplashCamera", panelBase_.transform);
		uiContext.CreateGUITexture(new GUITextureParams() { Name = "Splash",
			 Parent = panelBase_.transform, ResourceTexture = splashTx,
			 DepthZ = 1.0f, Width = UIContext.StandardWidth, Height = UIContext.StandardHeight});
	}
	
	void DestorySplash ()
	{
		// Clearing the field after DestroyImmediate makes repeated calls harmless.
		if (panelBase_ != null) {
			GameObject.DestroyImmediate(panelBase_);
			panelBase_ = null;
		}
	}
	
	
	/// <summary>
	/// Prepares a 2x2 fully transparent RGBA32 texture, then tries Logo.png from the package; on
	/// success LoadImageIntoTexture fills it and AppConf receives the logo, otherwise the default
	/// is kept.
	/// </summary>
	IEnumerator checkLogo (MyInitParam myInit)
	{
		TextureFormat texFormat = TextureFormat.RGBA32;
		Texture2D logoTex = new Texture2D(2,2, texFormat, false);
		if (null != logoTex) {
			Color solid = new Color(0, 0, 0, 0);
			Color[] c = new Color[4];
			for (int i = 0; i < 2; i++)
			{
			    for (int j = 0; j < 2; j++)
			    {
			        // The index j*2+i covers slots 0 to 3 exactly once for the 2x2 texture.
			        c[j * 2 + i] = solid;
			    }
			}
			logoTex.SetPixels(c);
			logoTex.Apply();
		}
        
		using (WWW www = new WWW(myInit.StreamingAssetPathForWWW+"Logo.png")) {
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error)) {
				Debug.Log("Streaming asset no third party platform logo, use default" + www.error);
				yield break;
			}
            
			www.LoadImageIntoTexture(logoTex);
            
			AppConf.SetLogoTexture = logoTex;
			AppConf.SetShowLogo = 0;
		}
	}
	
	static MyInitParam initPlatformConf ()
	{
		MyInitParam initParam = new MyInitParam();
		initParam.PlatformKeyword = "android";
		initParam.StreamingAssetPathForWWW = "jar:file://"+Application.dataPath+"!/assets/";
		initParam.PersistentDataPath = Application.persistentDataPath + "/";
        initParam.StreamingConfigTxtPath = initParam.StreamingAssetPathForWWW + "config.txt";
        initParam.PersistentRootVersionFile = initParam.PersistentDataPath + RootVersionFileName;
		initParam.PersistentRootVersionFileTemp = initParam.PersistentDataPath + "VersionTemp.txt";
        initParam.StreamingRootVersionFile = initParam.StreamingAssetPathForWWW + RootVersionFileName;
		
		return initParam;
	}
	
	void ShowErrorTips(DownLoadSure dlData)
	{
		// Only the three listed types create a dialog; DownLoadDll appends updateFileSize and "!"
		// to the message.
		switch(dlData.tipsType)
		{
		case TipsType.NetError:
			HighTipsGUI.Create(StrChinese["netError"].ToString(),StrChinese["sure"].ToString(), 
			                   new HighTipsGUI.ButtonPressCall(OnPress),dlData);
			break;
		case TipsType.DownLoadDll:
			HighTipsGUI.Create(StrChinese["dllUpdate"].ToString()+updateFileSize+"!",StrChinese["sure"].ToString(),
			                   new HighTipsGUI.ButtonPressCall(OnPress),dlData);
			break;
		case TipsType.DownLoadPack:
			HighTipsGUI.Create(StrChinese["packUpdate"].ToString(),StrChinese["sure"].ToString(),
			                   new HighTipsGUI.ButtonPressCall(OnPress),dlData);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Dialog button callback: a DownLoadPack confirm quits the app; otherwise it marks the request
	/// confirmed and starts a 5-second wait, which downLoadShowError honours before showing the
	/// next error.
	/// </summary>
	public void OnPress(object Arguments)
	{
		DownLoadSure download_sure = Arguments as DownLoadSure;
		if (download_sure == null) {
			HighTipsGUI.Destroy(null);
			return;
		}
		if (download_sure.tipsType == TipsType.DownLoadPack) {
			Application.Quit ();
			HighTipsGUI.Destroy(null);
		} else {
			download_sure.isSure = true;
			download_sure.WaitSecond (5);
			HighTipsGUI.Destroy(null);
		}
	}
	
	/// <summary>
	/// Loops until dlData downloads without error. On failure it waits out any pending cooldown,
	/// removes the waiting UI, shows the NetError dialog, waits for confirmation, then clears the
	/// error so the next pass downloads again. The same DownLoadSure is reused across retries, so
	/// the 5-second wait set by OnPress spaces the attempts.
	/// </summary>
	IEnumerator downLoadShowError(DownLoadData dlData,bool connectCenter=false)
	{
		DownLoadSure downloadSure = new DownLoadSure(TipsType.NetError);
		while (true) {
			// A caller may preset error, as the URL loop does, to go straight to the dialog
			// without fetching.
			if(string.IsNullOrEmpty(dlData.error)) {
				yield return StartCoroutine(WWWDownLoad.StartDownLoad(dlData));
			} 
			if(!string.IsNullOrEmpty(dlData.error)) {
				while(downloadSure.isWait&&!downloadSure.CheckWaitEnd()) {
					yield return null;
				}
				UIWaitting.Instance.DestoryUI();
				downloadSure.isSure = false;
				ShowErrorTips(downloadSure);
				while(!downloadSure.isSure) {
					yield return null;
				}
				dlData.error = null;
			} else {
				UIWaitting.Instance.DestoryUI();
				break;
			}
		}
	}

	/// <summary>
	/// Mirrors AppConf.SDKPlatform, which readConfigText sets from config.txt.
	/// </summary>
	public static int  sdktype {
		get {
			return AppConf.SDKPlatform;
		}
	}
	
	/// <summary>
	/// Shows the country picker and yields each frame until it closes.
	/// </summary>
	IEnumerator setCountry()
	{
		GUICountry.Create();
		while(GUICountry.Active()) {
			yield return null;
		}
	}
	
	/// <summary>
	/// Copies countryselect and country0 to country(MaxCount-1) from the given JSON into
	/// AppConf.ConfJson; every one of those keys must be present.
	/// </summary>
	void saveStr(JsonData StrChinese)
	{
		int count = GUICountry.MaxCount;
		JsonData jObject = AppConf.ConfJson;
		jObject["countryselectCount"] = count;
		jObject["countryselect"] = StrChinese["countryselect"].ToString();
		for(int i=0; i<count; i++) {
			jObject["country"+i]=StrChinese["country"+i].ToString();
		}
		AppConf.SetConfJson = jObject;
	}
	
	IEnumerator checkAndDownloadDll(MyInitParam initParam)
	{		
		StartCoroutine(checkLogo (initParam));
		
		UIDownloadByGUI.Instance.Create();
		UIDownloadByGUI.Instance.ProgressText = StrChinese["checkVersion"].ToString();
		downLoadedCount = 0;
		
		Urls urls = new Urls();
		
		// 从StreamingAssets下读取配置表
		DownLoadData configTextData = new DownLoadData(initParam.StreamingConfigTxtPath,SetProgress);
		progress_ = 0.1f;
		// The packaged config.txt is fetched through the same retry path as network downloads.
		yield return StartCoroutine(downLoadShowError(configTextData));
		downLoadedCount++;
		
		// Country stays null here, so readConfigText skips its per-country overrides.
		string country = null;
		string urlCenterServer = readConfigText(configTextData.text, country);// 读入配置表
		urls.UrlCenterServer = urlCenterServer;

		//determain whether hot-update resource exists; if yes, go for it; if no, go for normal resource
		int urlFlag = AppConf.ConfJson["urlFlag"].ToInt32();  // zero for normal resource path..  1 for hot-update resource path
		if(urlFlag == 0)   // don't force them
		{
			Debug.Log("AppConf.PersistentDataPath: " + Application.persistentDataPath);
			// The presence of HotUpdateTestFlag.txt in persistent data switches to the hot-update
			// path even when the config gives 0.
			string hotUpdateFlagPath = Path.Combine(Application.persistentDataPath, "HotUpdateTestFlag.txt");
			if(File.Exists(hotUpdateFlagPath)) {urlFlag = 1;}
		}
		
		Debug.Log("Url flag: (0 for normal resource path, 1 for hot-update resource path testing): " + urlFlag.ToString());
		
		// For center server S, platform 3 and flag 0 this gives
		// "S?platform=3&act=getCenterUrl&flag=0".
		string getUrlPath = string.Format("{0}?platform={1}&act=getCenterUrl&flag={2}",
				urlCenterServer, sdktype, urlFlag);
	
		DownLoadData getUrlTextData = new DownLoadData(getUrlPath, SetProgress);
		progress_ = 0.1f;
		bool isOk = false;
		// Repeats until readUrlText accepts the reply; a rejected reply sets error, so the next
		// pass shows the dialog before fetching again.
		while (!isOk) {
			yield return StartCoroutine(downLoadShowError(getUrlTextData,true));
			GUICountry.ConnectCount++;
			isOk = readUrlText(getUrlTextData.text, ref urls);
			if(!isOk)
			{
				getUrlTextData.error = "read error!!!";
			}
		}
		downLoadedCount++;
		
		MainVersionDef serverVersion = null;
		string saveVersionText = string.Empty;
		{	// 取得服务器热更版本文件
			// Server version file lives at UrlResource + "android/Version.txt".
			string versionDownLoadPath = urls.UrlResource + initParam.PlatformKeyword + "/" + RootVersionFileName;
			DownLoadData tmpDownLoadData = new DownLoadData(versionDownLoadPath, SetProgress);
			progress_ = 0.1f;
			yield return StartCoroutine(downLoadShowError(tmpDownLoadData));
			downLoadedCount++;
			
			// The server file is parsed with true and local files with false; an unreadable server
			// file ends the app.
			serverVersion = MainVersionDef.Read (tmpDownLoadData.text, true);
			if (serverVersion == null) {
				// 服务器版本文件出错
				Debug.LogError("Server version read error");
				Application.Quit ();
				yield break;
			}
			
			saveVersionText = tmpDownLoadData.text;
		}
		// Keeps the server text, because saveVersionText is overwritten by local versions below.
		string serverVersionText = saveVersionText;
		updateFileSize = serverVersion.UpdateFileSize;
		
		AppConf.SetVersionDefServer = serverVersion;
		
		AppConf.InitParam appConfigInitParam;
		appConfigInitParam.CDNUrl = urls.UrlResource;
		appConfigInitParam.PlatformKeyword = initParam.PlatformKeyword;
		appConfigInitParam.Switch = serverVersion.SwitchPath;
		appConfigInitParam.CenterServerlUrl = urls.UrlCenterServer;
		appConfigInitParam.UrlGameLog = urls.UrlGameLog;
        appConfigInitParam.StreamingAssetPathForWWW = initParam.StreamingAssetPathForWWW;
        appConfigInitParam.PersistentDataPath = initParam.PersistentDataPath;
		appConfigInitParam.ServerResourceVersion = serverVersion.ResourceVersion;
        appConfigInitParam.PersistentRootVersionFile = initParam.PersistentRootVersionFile;
		appConfigInitParam.PersistentRootVersionFileTemp = initParam.PersistentRootVersionFileTemp;
		appConfigInitParam.UrlPush = urls.UrlPush;
		AppConf.Init(appConfigInitParam);
		
		Debug.Log("AppConf: " + appConfigInitParam.ToString());
		
		Debug.Log ("AppConf.UrlCDN_Platform_Switch_Dir: " + appConfigInitParam.UrlCDN_Platform_Switch_Dir);
		
		bool isNewVerson = false;
		MainVersionDef localVersion = null;
		MainVersionDef localVersionPersistent = null;
		MainVersionDef localVersionStreaming = null;
        string packageVersionStr = null;
		{	// 取得Streamingassets热更版本文件 在手机上一直为包体内的热更版本
			// Reads the version file packaged in the APK; the third argument is the persistent
			// temp version path.
			DownLoadData tmpDownLoadData = new DownLoadData (initParam.StreamingRootVersionFile, null, initParam.PersistentRootVersionFileTemp);
			yield return StartCoroutine (downLoadShowError (tmpDownLoadData));
			downLoadedCount++;
			if (!string.IsNullOrEmpty(tmpDownLoadData.text)) {
				localVersionStreaming = MainVersionDef.Read (tmpDownLoadData.text, false);
                packageVersionStr = tmpDownLoadData.text;
				AppConf.SetVersionDefStreaming = localVersionStreaming;
			}
		}
		
		// The persistent version file is the one written at the end of an earlier successful
		// start.
		if (File.Exists (initParam.PersistentRootVersionFile)) {
			// 取得手机上文件的版本文件
			string localVersionText = File.ReadAllText (initParam.PersistentRootVersionFile);
			localVersionPersistent = MainVersionDef.Read (localVersionText, false);
			saveVersionText = localVersionText;
			AppConf.SetVersionDefPersistent = localVersionPersistent;
		}
		
		// With neither version available, the DownLoadPack dialog is shown and its confirm quits
		// the app.
		if ((localVersionStreaming == null) && (localVersionPersistent == null))
		{
			// 不可能出现，异常处理
			Debug.LogError ("Version file error, not in streaming and local persistent");

			DownLoadSure downloadSure = new DownLoadSure(TipsType.DownLoadPack);
			
			ShowErrorTips(downloadSure);
			while(!downloadSure.isSure) {
				yield return null;
			}
			
			Application.Quit ();
		}
		
		// The packaged version wins when no persistent one exists or the package has a higher DLL
		// or main version; for example, packaged DllVersion 4 against persistent 3 selects the
		// package and sets isNewVerson, so its DLLs overwrite the persistent copies.
		if ((localVersionPersistent == null) || 
		    (localVersionStreaming != null && localVersionStreaming.DllVersion > localVersionPersistent.DllVersion) || 
		    (localVersionStreaming != null && localVersionStreaming.MainVersion > localVersionPersistent.MainVersion))
		{
			// 没找到手机上的版本文件，则解压streamingasset里的dll
            // 包体版本比本地版本新，更新本地版本文件、dll文件及ab资源热更标识
			// 新版本  这里不更新，为了后面无法下载大版本后，容易重试下载资源
			// 后面会有判断   本地文件小于服务器，取服务器文件
            saveVersionText = packageVersionStr; // 保存包体内版本
            localVersion =	localVersionStreaming;
			isNewVerson = true;
		}
		else
		{
			// 创建原来的版本状态
			localVersion = localVersionPersistent;
		}
		downLoadedCount++;
		
		yield return null;

		{
			// A main-version bump sets isVersionUpdate, which skips the DLL download below.
			if (serverVersion.MainVersion > localVersion.MainVersion)
			{
				isVersionUpdate = 1;
            }
			
			// Only a DLL-version bump triggers the forced download, and the progress bar is reset
			// to a single step for it.
			if (serverVersion.DllVersion > localVersion.DllVersion && isVersionUpdate == 0)
			{
                // 强更dll，并修改版本文件，设置重新热更
                {
					//强制更新
					//强制更新
					UIDownloadByGUI.Instance.ProgressText = StrChinese["download"].ToString();
					UIDownloadByGUI.Instance.Tips = StrChinese["tips"].ToString()+"("+updateFileSize+")";
					UIDownloadByGUI.Instance.SetPercent(progress_);
					downLoadTotalCount = 1;
					downLoadedCount = 0;
					progress_ = 0;
					
					yield return null;
				}
				{
					// For DllVersion 12 this fetches "<switch dir>dll12.zip" from the CDN.
					string tmpCDNPath = string.Format ("{0}dll{1}.zip",AppConf.UrlCDN_Platform_Switch_Dir,serverVersion.DllVersion);
					DownLoadData tmpDownLoadData = new DownLoadData (tmpCDNPath,SetProgress);
					progress_ = 0.1f;
					yield return StartCoroutine (downLoadShowError (tmpDownLoadData));
					
					// The whole zip is held in memory and extracted into the persistent data path;
					// no percent callback is passed, so the bar does not move during extraction.
					using (MemoryStream ms = new MemoryStream (tmpDownLoadData.bytes)) {
						yield return StartCoroutine (ExtractZipFile (ms, string.Empty, AppConf.PersistentDataPath, null));
					}
					if (extractFailed) {
						Debug.LogError("Dll zip extract error");
						Application.Quit ();
						yield break;
					}
					
					downLoadedCount++;
					
					yield return null;
				}
				
				// After a successful extraction the server version becomes the saved one, and
				// clearing isNewVerson makes the loop below read the freshly extracted DLLs.
				saveVersionText = serverVersionText;
				localVersion = serverVersion;
				isNewVerson = false;
			}
		}
		
		UIDownloadByGUI.Instance.SetPercent(progress_);
		{
            // 读取dll脚本
			foreach (string varName in localVersion.DllNames)
			{
				progress_ = 0.1f;
				string PersistentDllPath = AppConf.PersistentDataPath + varName;
				// A DLL missing from persistent data, or a newer package, means it is read from
				// the APK; savePath also copies it into persistent data.
				if (!File.Exists(PersistentDllPath) || isNewVerson)	// 手机上没找到dll or 包体内热更，直接读取dll
				{
					DownLoadData tmpDownLoadData = new DownLoadData (AppConf.StreamingAssetPathForWWW + "dll/" + varName, SetProgress);
					tmpDownLoadData.savePath = PersistentDllPath;
					// 拷贝StreamingAssets中的AB包到persistent目录
					yield return StartCoroutine (downLoadShowError (tmpDownLoadData));
					// The downloaded bytes are loaded directly, without re-reading the saved file.
					GamePluginManager.AssemblyLoad (varName, tmpDownLoadData.bytes);
				}
				else
				{
					byte[] streamdll = File.ReadAllBytes(PersistentDllPath);

					GamePluginManager.AssemblyLoad (varName, streamdll);
				}	
				downLoadedCount++;
				
				yield return null;
			}	
		}
		
		// The version file is written only after every DLL has loaded, so an interrupted start
		// repeats the checks at the next launch.
		Directory.CreateDirectory (AppConf.PersistentDataPath);
		File.WriteAllText (initParam.PersistentRootVersionFile, saveVersionText);
		
		// The icon load runs as its own coroutine; StartLib runs at once without waiting for it.
		StartCoroutine(DownloadIcon.Instance.Load(this));
		StartLib();
	}
	
	/// <summary>
	/// Removes the download UI and runs StartGamePlugin in GameLib.a, passing isVersionUpdate.
	/// </summary>
	void StartLib()
	{
		UIDownloadByGUI.Destroy();
		GamePluginManager.LoadAndRunPlugin(MainDll,"StartGamePlugin",isVersionUpdate);
	}
	
	/// <summary>
	/// Reads the APK versionCode through JNI; it returns 0 if any call throws.
	/// </summary>
	public int PackageVersion()
	{
		int packageVersion = 0;
		try
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");  
			AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
			string packageName = activity.Call<string>("getPackageName");
			AndroidJavaObject pkgInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo",packageName, 0);
			packageVersion = pkgInfo.Get<int>("versionCode");
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
		}
		return packageVersion;
	}
	
	public delegate void UpdatePercent(float f);
	
	/// <summary>
	/// progress_ never decreases within a step; the bar shows (progress_ + downLoadedCount) /
	/// downLoadTotalCount, so with 2 steps done, progress_ 0.5 and a total of 5 it shows 0.5.
	/// </summary>
	void SetProgress(float progress)
	{
		if (progress_ < progress)
			progress_ = progress;
		UIDownloadByGUI.Instance.SetPercent((progress_ + downLoadedCount)/ downLoadTotalCount);
	}
	
	/// <summary>
	/// SwitchKey names the sub-object whose UrlCenterServer is returned. The method also sets
	/// SDKPlatform and ShowServerType and stores the whole JSON in AppConf. When MultilCountry is
	/// present and country is non-empty, UrlCenterServer&lt;country&gt; and
	/// sdkPlatform&lt;country&gt; override the defaults. Missing required keys throw.
	/// </summary>
	string readConfigText(string text,string country) {
		JsonData jsonData = JsonMapper.ToObject(text);
		
		string key = jsonData["SwitchKey"].ToString();
		JsonData jData = jsonData[key];
		string ip = jData["UrlCenterServer"].ToString();
		AppConf.SetSDKPlatform = jsonData["sdkPlatform"].ToInt32();

        // 国家选择获取
		if(jData.Contains("MultilCountry")) {
			Debug.Log("============country:"+country);
			if(country != null && country.CompareTo(string.Empty) != 0)
			{
				string ipKey = "UrlCenterServer"+country;
				if(jData.Contains(ipKey)) {
					ip = jData[ipKey].ToString();
					// Writes the override back so AppConf.ConfJson holds the chosen URL.
					jsonData[key]["UrlCenterServer"] = ip;
				}
				
				ipKey = "sdkPlatform"+country;
				if(jData.Contains(ipKey)) {
					AppConf.SetSDKPlatform = jData[ipKey].ToInt32();
				}
			}
		}
		
		AppConf.SetShowServerType = jsonData["showServerType"].ToInt32();
		
		AppConf.SetConfJson = jsonData;
		
		Debug.Log ("============AppConf.SetConfJson:" + AppConf.ConfJson[key]["UrlCenterServer"]);
		
		return ip;
	}
	
	/// <summary>
	/// Returns false, logging the reply, on null text, a missing "param" object, or a missing or
	/// nonzero retCode. On success it fills the resource and log URLs and, if official2 is present,
	/// stores it as "official" in AppConf.ConfJson.
	/// </summary>
	bool readUrlText(string text,ref Urls urls) {
		if(text == null) {
			return false;
		}
		JsonData jsonData = JsonMapper.ToObject(text);
		
		if(!jsonData.Contains("param")) {
			Debug.LogError(text);
			return false;
		}
		
		if (!jsonData["param"].Contains("retCode") || (jsonData["param"]["retCode"].ToInt32() != 0))
		{
			Debug.LogError(text);
			return false;
		}
		
		urls.UrlResource = jsonData["param"]["urlResource"].ToString();
		urls.UrlGameLog = jsonData["param"]["urlGameLog"].ToString();
		
		string key = "official2";
		if(jsonData["param"].Contains(key)) {
			JsonData jObject = AppConf.ConfJson;
			jObject["official"] = jsonData["param"][key].ToString();
			AppConf.SetConfJson = jObject;
		}
		return true;
	}
	
	/// <summary>
	/// Extracts one entry per frame. Each file is written to its name plus "_" and then moved into
	/// place, so a partial write never sits under the final name. The first exception sets
	/// extractFailed and stops the loop, while files already extracted stay in place.
	/// </summary>
	public static IEnumerator ExtractZipFile(Stream fs, string password, string outFolder, UpdatePercent updatePercent)
	{
		ZipFile zf = null;
		extractFailed = false;
		using (zf = new ZipFile (fs)) {
			if (!string.IsNullOrEmpty (password))
			{
				zf.Password = password; // AES encrypted entries are handled automatically 
			}
			
			byte[] buffer = new byte[4096]; // 4K is optimized for the Build-in Cache size 
			
			// Float counts keep unzipped / fileCount from truncating to 0.
			float fileCount = zf.Count;
			float unzipped = 0;

			// 重复利用 优化内存
			foreach (ZipEntry zipEntry in zf)
			{
				try
				{
					if (!zipEntry.IsFile)
					{
						// Directory entries still count, so the reported fraction can reach 1.
						unzipped++;
						continue; // Ignore directories 
					}
					
					string entryFileName = zipEntry.Name;
					Stream zipStream = zf.GetInputStream(zipEntry);
					
					string fullZipToPath = Path.Combine(outFolder, entryFileName);
					string fullZipTemp = fullZipToPath + "_";
					
					string directoryName = System.IO.Path.GetDirectoryName(fullZipToPath);
					if (directoryName.Length > 0)
					{
						Directory.CreateDirectory(directoryName);
					}

					using (FileStream streamWriter = File.Create(fullZipTemp))
					{
						ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipStream, streamWriter, buffer);
					}
					
					MoveFile (fullZipTemp, fullZipToPath);
					
					unzipped++;
					if (updatePercent != null && fileCount != 0)
						updatePercent((unzipped / fileCount));
				}
				catch (Exception ex)
				{
					Debug.LogError(ex.ToString());
					extractFailed = true;
					break;
				}

				// 分帧
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Deletes any existing destination, creates its directory, then moves the file; any exception
	/// yields false.
	/// </summary>
	public static bool MoveFile (string source, string dest)
	{
		try
		{
			if (File.Exists(dest))
			{
				File.Delete(dest);
			}
			
			string directoryName = System.IO.Path.GetDirectoryName(dest);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}

			File.Move(source, dest);
			
			return true;
		}
		catch (Exception)
		{
		}
		
		return false;
	}
}
