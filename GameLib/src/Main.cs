/*
 * Boots the game and stays alive for the whole session. StartGame reads the version and channel
 * files, applies device settings, registers callbacks with the UI and network layers, keeps this
 * object and the camera across scene loads, and starts the version check and download. InitGame
 * runs later: it sets mIsStart_, adds effect and gesture components, initialises data managers and
 * queues the landing-scene message. Network messages go through a static locked queue that Update
 * drains, and Update also drives the heartbeat. Update and OnApplicationPause both force a
 * re-login after 900 seconds without a frame or while paused.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;

public class Main : MonoBehaviour
{
	//timeout = 15 minutes
	private const int MAX_UNRESPONSE_SECONDS = 60 * 15;

	/// <summary>
	/// These statics are assigned in StartGame, so Instance, AssetLoader and camera return null
	/// until it has run.
	/// </summary>
	private static AssetLoader assetLoader;
	private static Camera mainCamera;
	public Font font_;
	private static Main main_;

	/// <summary>
	/// isPause is the game-level pause set through SetPause. IsAppPause only mirrors the
	/// operating-system pause state.
	/// </summary>
	private bool isPause = false;
	public bool IsAppPause = false;
	public bool IsPause { get { return isPause; } }
	/// <summary>
	/// Kept so that leaving a pause can restore the UI camera to the input state chosen while
	/// paused.
	/// </summary>
	private bool fingerActive = true;
	public bool FighterActive { get { return fingerActive; } }
	public static AssetLoader AssetLoader{ get { return assetLoader; } }
	public UnityEngine.Camera camera { get { return mainCamera; } }
	public SceneLoader SceneLoader { get { return sceneLoader; } }
	public Font Font { get { return font_; } }
	public static Main Instance { get { return main_; } }
	private bool mIsStart_ = false;
	private bool isDownloading_ = false;
	private bool isQuiteUi_ = false;
	private bool preIsPause = false;
	public bool EnableHeartBeat = true;
	/// <summary>
	/// Pausing only stops time. Unpausing restores the UI camera from fingerActive before setting
	/// time speed back to 1.
	/// </summary>
	public void SetPause(bool state)
	{
		LUtil.Log("------------设置!!!!暂停-----------------" + state);
		isPause = state;
		if (state)// 暂停
		{
			LUtil.TimeSpeed(0);
		}
		else
		{
			if (CYDATO.FUITool.UICamera != null) CYDATO.FUITool.UICamera.enabled = fingerActive;
			LUtil.TimeSpeed(1);
		}
	}
	public void SetFingerActive(bool active)
	{
		fingerActive = active;
		Finger.Instance.SetActive(active);
		if (MRole.Instance.input != null) MRole.Instance.input.enabled = active;
		// While paused the UI camera is left alone; SetPause(false) applies the stored
		// fingerActive later.
		if (CYDATO.FUITool.UICamera != null && !isPause)
		{
			CYDATO.FUITool.UICamera.enabled = active;
		}
	}
	/// <summary>
	/// Toggles role input only; fingerActive and the UI camera keep their current state.
	/// </summary>
	public void SetRoleFingerActive(bool active)
	{
		if (MRole.Instance.input != null) MRole.Instance.input.enabled = active;
	}

	/// <summary>
	/// These three functions are passed to INGUI as delegates in StartGame.
	/// </summary>
	private static Camera NguiGetCamera()
	{
		return Instance.camera;
	}
	private static bool SoundOn()
	{
		return CAudio.Instance.IsVoiceOn(); ;
	}
	private static Color FontColor(int id)
	{
		EFont font = MFont.Instance.GetFont(id);
		return font.color;
	}

	void Awake()
	{
	}

	/// <summary>
	/// Waits one frame, then copies mainVersion from the streaming-assets Version.txt into the
	/// persistent copy, keeping the persistent file's other fields. The persistent file must
	/// already exist, or File.ReadAllText throws. A non-numeric mainVersion makes Convert.ToInt32
	/// throw.
	/// </summary>
	private IEnumerator SaveVersion()
	{
		yield return null;
		WWW www = new WWW(AppConf.StreamingAssetPathForWWW + RootVersionFileName);
		// Polls once per frame until the request finishes.
		while (!www.isDone)
			yield return null;
		if (string.IsNullOrEmpty(www.error))
		{
			LitJson.JsonData JsonTablet = LitJson.JsonMapper.ToObject(www.text);
			string json = System.IO.File.ReadAllText(AppConf.PersistentDataPath + RootVersionFileName);
			LitJson.JsonData root = LitJson.JsonMapper.ToObject(json);
			root["mainVersion"] = JsonTablet["mainVersion"].ToString();
			string mainVersionStr = JsonTablet["mainVersion"].ToString();
			SConfig.StreamingMainVersion = Convert.ToInt32(mainVersionStr);
			System.IO.File.WriteAllText(AppConf.PersistentDataPath + RootVersionFileName, root.ToJson());
		}
		else
		{
			LUtil.Log(www.error);
		}
	}

	/// <summary>
	/// On error this only logs, so SConfig.stringChannel keeps whatever value it had before.
	/// </summary>
	private IEnumerator ReadChannel()
	{
		yield return null;
		WWW channel = new WWW(AppConf.StreamingAssetPathForWWW + SConfig.StreamingChannelFile);
		while (!channel.isDone)
			yield return null;
		if (string.IsNullOrEmpty(channel.error))
		{
			SConfig.stringChannel = LitJson.JsonMapper.ToObject(channel.text);
		}
		else
		{
			LUtil.Log(channel.error);
		}
	}

	public void StartGame(int flag)
	{
		// A flag of 0 clears IsChangePackage; any other value sets it and skips the version copy.
		// Neither coroutine is awaited, so both run alongside the rest of startup.
		SConfig.SetIsChangePackage = (flag == 0 ? false : true);
		if (!SConfig.IsChangePackage)
			StartCoroutine(SaveVersion());
		StartCoroutine(ReadChannel());
		// Incoming network messages are queued through MsgProducerEx and handled in Update.
		LNHttpMsg.SetCallback(null, MsgProducerEx);
		InitUnitySetting();
		CCommon.Instance.CatchPlayerLoginAction(CCommon.Login_Action.Start_Game);
		// The "chinese" resource must exist; otherwise the cast yields null and .text throws.
		TextAsset chinaStr = Resources.Load("chinese") as TextAsset;
		ChineseStr = LitJson.JsonMapper.ToObject(chinaStr.text);
		mainCamera = Camera.main.GetComponent<Camera>();
		main_ = this.GetComponent<Main>();
		assetLoader = this.GetComponent<AssetLoader>();


		SConfig.InitPaths();
		// SwitchKey holds the name of another ConfJson entry. If that entry has UrlPush, its value
		// wins; otherwise the top-level UrlPush is stored as url_push.
		if (AppConf.ConfJson.Contains("SwitchKey"))
		{
			string switchStr = "";
			LitJson.JsonData SwitchData = AppConf.ConfJson[AppConf.ConfJson["SwitchKey"].ToString()];
			if (SwitchData.Contains("UrlPush"))
			{
				switchStr = SwitchData["UrlPush"].ToString();
			}
			else
			{
				switchStr = AppConf.ConfJson["UrlPush"].ToString();
			}
			LPhoneUtil.SetSharedPreferences("url_push", switchStr);
		}

		// Keeps this object, the main camera and the NpcMovie object alive across scene loads.
		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad(mainCamera.gameObject);
		DontDestroyOnLoad(GameObject.Find("NpcMovie"));

		INGUI.RegisterMainCamera(new DelegateMainCamera(NguiGetCamera));
		INGUI.RegisterSoundOn(new DelegateBoolFun(SoundOn));
		INGUI.RegisterFontColor(new DelegateFontColor(FontColor));
		INGUI.hiderawCallGameObjectsInEditor = SConfig.HideNGUIDrawCallGameObjectsInEditor;
		INGUI.DataPath = SConfig.LocalPersistentDataPath;
		CYDATO.FUITool.onFingerUpdate = new CYDATO.FUITool.OnFingerUpdate(FingerEvent.EventUpdate);
		if (font_ != null)
		{
			font_.material.shader = Shader.Find("Unlit/Dynamic Text Shader");
		}
		else
		{
			LUtil.LogError("font lost....");
		}
		// While mIsStart_ is false, Update neither drains the message queue nor sends heartbeats;
		// InitGame sets it to true.
		mIsStart_ = false;

		checkVersionOnStartGame();
	}

	private void CheckNet()
	{
		// Unreachable: every choice in the hint goes to OnNetUnable. Mobile data: the player can
		// continue or quit. LAN: the version check starts directly.
		switch (Application.internetReachability)
		{
			case NetworkReachability.NotReachable:
				{
					LUtil.Log("NetworkReachability.NotReachable");
					CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LoadString.net_unable,
						OnNetUnable, null, OnNetUnable);
					break;
				}
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				{
					LUtil.Log("NetworkReachability.ReachableViaCarrierDataNetwork");
					CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LoadString.net_notwifi,
						OnNetViaCarrierDataSure, null, OnNetViaCarrierDataBack);
					break;
				}
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				{
					LUtil.Log("NetworkReachability.ReachableViaLocalAreaNetwork");
					checkVersionOnStartGame();
					break;
				}

			default:
				{
					CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LoadString.net_unable,
						OnNetUnable);
					break;
				}
		}
	}
	private void InitUnitySetting()
	{
		// A targetFrameRate of 30 caps the frame rate. A masterTextureLimit of 1 skips the top
		// mipmap, halving texture resolution.
		Screen.sleepTimeout = 0;
		Application.targetFrameRate = 30;
		Shader.WarmupAllShaders();
		QualitySettings.masterTextureLimit = 1;
	}
	private void checkVersionOnStartGame()
	{
		// Adds the component that checkVersion later finds with GetComponent, and resets the
		// shared download references first.
		gameObject.AddComponent<MainDownloadProcess>();
		DownloadReferencesHolder.Instance = new MainDownloadProcessBase.DownloadProcessReferences();
		StartCoroutine(checkVersion(DownloadType.OnGameStart));
	}
	public bool IsDownloading { get { return isDownloading_; } }

	/// <summary>
	/// Yielding the nested enumerator makes this coroutine wait for the whole check and download.
	/// IsDownloading reports true for that span.
	/// </summary>
	private IEnumerator checkVersion(DownloadType downloadType)
	{
		MainDownloadProcess mdp = gameObject.GetComponent<MainDownloadProcess>();
		if (mdp == null)
		{
			LUtil.LogError("Get component error" + typeof(MainDownloadProcess).Name);
		}
		else
		{
			isDownloading_ = true;
			yield return mdp.CheckVersionAndDownload(downloadType);
			isDownloading_ = false;
		}
	}

	public void CheckVersionAgainOnLogin()
	{
		StartCoroutine(checkVersion(DownloadType.OnGameLogin));
	}

	public void InitGame()
	{
		// Set first, so the queue drain and heartbeat in Update begin with this call.
		mIsStart_ = true;
		//添加组建
		GameObject mainGameObj = gameObject;
		// The image effects are added disabled, with their shaders assigned, so other code can
		// simply enable them later.
		MobileBloom bloom = (MobileBloom)mainGameObj.AddComponent(typeof(MobileBloom));
		((MonoBehaviour)bloom).enabled = false;
		bloom.bloomShader = Shader.Find("Hidden/MobileBloom");

		VortexEffect vertex = (VortexEffect)mainGameObj.AddComponent(typeof(VortexEffect));
		((MonoBehaviour)vertex).enabled = false;

		MotionBlur motionBlur = (MotionBlur)mainGameObj.AddComponent(typeof(MotionBlur));
		((MonoBehaviour)motionBlur).enabled = false;
		motionBlur.shader = Shader.Find("Hidden/MotionBlur");
		motionBlur.blurAmount = 0.8f;

		Fisheye fishEye = (Fisheye)mainGameObj.AddComponent(typeof(Fisheye));
		((MonoBehaviour)fishEye).enabled = false;
		fishEye.fishEyeShader = Shader.Find("Hidden/FisheyeShader");

		mainGameObj.AddComponent<UIMovieShot>();

		Ripple ripple = (Ripple)mainGameObj.AddComponent(typeof(Ripple));
		((MonoBehaviour)ripple).enabled = false;
		ripple.shader = Shader.Find("ImageEffect/Ripple");
		ripple.bump = (Texture)Resources.Load("Waters_Bump_TL001");
		ripple.point = new Vector2(300, 300);
		ripple.range = 0.6f;
		ripple.shade = 0.03f;

		// sceneLoader stays null until this line, which is why OnApplicationQuit checks
		// SceneLoader for null.
		sceneLoader = mainGameObj.AddComponent<SceneLoader>();
		mainGameObj.AddComponent<NotificaitonFunc>();
		mainGameObj.AddComponent<ShareSDKApi>();
		GameObject fight = CYDATO.FUITool.AddEmptyObject(mainGameObj, "Fight");
		fight.AddComponent<Fight>();
		GameObject finger = CYDATO.FUITool.AddEmptyObject(mainGameObj, "finger");
		finger.AddComponent<Finger>();
		finger.AddComponent<ScreenRaycaster>();
		((MonoBehaviour)finger.AddComponent<FingerPinch>()).enabled = false;
		((MonoBehaviour)finger.AddComponent<FingerSingleTap>()).enabled = false;
		((MonoBehaviour)finger.AddComponent<FingerDoubleTap>()).enabled = false;
		((MonoBehaviour)finger.AddComponent<FingerLongPress>()).enabled = false;
		((MonoBehaviour)finger.AddComponent<FingerDirection>()).enabled = false;
		((MonoBehaviour)finger.AddComponent<FingerSlip>()).enabled = false;
		((MonoBehaviour)finger.AddComponent<FingerPress>()).enabled = false;

		UMecAnimCtrl.InitHashs();

		MSettingData.Instance.init();
		CHttpMsgDispatcher.Instance.Init();
		MHerosoul.Instance.InitConfig();
		CCommon.Instance.CatchPlayerLoginAction(CCommon.Login_Action.Check_Ver_End);
		// Main.Instance is this component only if StartGame has already run.
		Main.Instance.LoadedInitAssets();
		this.gameObject.AddComponent<WebViewFuc>();
		SdkFunc.Instance.InitSdk();
		// In UI debug mode the test UI replaces the texture-size table and the landing scene.
		if (SConfig.UIDebug)
		{
			SConfig.TestUI();
		}
		else
		{
			byte[] buffer = null;
			// The buffer reaches TextureOriginSizeDictionary only when the query succeeds.
			if (FileList.QueryResourceAndReportError(SConfig.LocalUIAssetDir + CYDATO.TextureOriginSizeDictionary.SaveFileNameOnly, out buffer))
			{
				CYDATO.TextureOriginSizeDictionary.Init(buffer);
			}
			// The landing-scene message is queued rather than dispatched. It runs on the next
			// Update drain.
			MsgProducerEx(SMsgDefine_Local.MSG_UI_LANDING_SCENE_CREATE, null);
		}
	}

	/// <summary>
	/// Sets the reload flag, then immediately destroys the Fps component, the asset loader and this
	/// component.
	/// </summary>
	private void ReLoadLib()
	{
		Utility.IGamePlugin.IsReload = true;
		UnityEngine.Object.DestroyImmediate(gameObject.GetComponent<Fps>());
		UnityEngine.Object.DestroyImmediate(assetLoader);
		UnityEngine.Object.DestroyImmediate(main_);
	}
	void DoQuit()
	{
		LUtil.Log("Application.Quit");
		// For these sdktype values the SDK handles quitting; any other value calls
		// Application.Quit.
		if (SConfig.sdktype == 203 || SConfig.sdktype == 204 || SConfig.sdktype == 206)
			SdkFunc.Instance.QuitGame();
		else
			QuitFunc();
	}

	public void QuitFunc()
	{
		Application.Quit();
	}

	void OnNetUnable(object obj, object arg, object isPress)
	{
		// The third argument is unboxed to bool, and the action runs only when it is false.
		if (((bool)isPress) == false) DoQuit();
	}

	void OnNetViaCarrierDataSure(object obj, object arg, object isPress)
	{
		if (((bool)isPress) == false) checkVersionOnStartGame();
	}
	void OnNetViaCarrierDataBack(object obj, object arg, object isPress)
	{
		if (((bool)isPress) == false) DoQuit();
	}

	void OnQuit(object obj, object arg, object isPress)
	{
		if (((bool)isPress) == false)
		{
			isQuiteUi_ = false;
			DoQuit();
		}
	}
	void OnContinue(object obj, object arg, object isPress)
	{
		if (((bool)isPress) == false)
		{
			// preIsPause records whether the game was already paused when Escape was pressed. The
			// fight resumes only if it was not, so closing the dialog does not undo an earlier
			// pause.
			if (preIsPause == false)
			{
				CFight.Instance.ReqPause(false);
			}
			if (CYDATO.FUITool.UICamera != null) CYDATO.FUITool.UICamera.enabled = Main.Instance.FighterActive;
			isQuiteUi_ = false;
		}
	}
	/// <summary>
	/// Receives the result of the confirmation box opened in Update, which names the method
	/// "message". "OK" quits, "Cancel" behaves like resume(), and any other string is ignored.
	/// </summary>
	void message(String str)
	{
		if (str == "OK")
		{
			isQuiteUi_ = false;
			DoQuit();
		}
		else if (str == "Cancel")
		{
			if (preIsPause == false)
			{
				CFight.Instance.ReqPause(false);
			}
			isQuiteUi_ = false;
		}
	}
	public void resume()
	{
		if (preIsPause == false)
		{
			CFight.Instance.ReqPause(false);
		}
		isQuiteUi_ = false;
	}

	/// <summary>
	/// Timestamp of the previous frame, used to detect long gaps.
	/// </summary>
	DateTime lastUpdateTime_ = DateTime.Now;

	void Update()
	{
		DateTime currentTime = DateTime.Now;
		// A 1200-second gap between frames exceeds 900, so the game re-logins and closes the gate
		// server.
		if ((currentTime - lastUpdateTime_).TotalSeconds > MAX_UNRESPONSE_SECONDS)
		{
			lastUpdateTime_ = currentTime;
			reloginAndCloseGateServer("Long time no update");
		}
		lastUpdateTime_ = currentTime;

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Saves the current pause state before the dialog so its callbacks know whether to
			// resume the fight.
			preIsPause = isPause;
			LPhoneUtil.ConfirmationBox("Main Camera", "message", LoadString.exitTitle, LoadString.quit_game, LoadString.sure, LoadString.continueOk);
		}

		// These two ticks run every frame, even before InitGame.
		CGateServer.Instance.TimeOutTick();
		UIMomentLoad.Instance.OnUpdate();
		if (Input.GetKeyUp(KeyCode.O))
		{
			LSingleton<MCsv>.Instance.CleanDictCache();
		}
		if (Input.GetKeyUp(KeyCode.C))
		{
			GC.Collect();
		}
		if (Input.GetKeyUp(KeyCode.A))
		{
			// Each GetDict call is made for its effect; d is overwritten and never read.
			Dictionary<uint, ECsvBase> d = null;
			d = LSingleton<MCsv>.Instance.GetDict<ECsvSkillStage>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvTalentLv>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvSpawn>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvItem>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvActor>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvStory>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvSkillLv>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvRoleAttr>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvTask>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvMakingUse>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvRoadLine>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvFx>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvInstance>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvEquipment>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvWord>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvItemEffect>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvBuffLv>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvAtlas_Icon>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvTrigger>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvSound>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvTodo>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvNewbieGuide>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvMovieShot>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvSkill>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvItemGroup>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvDailytodo>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvScene>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvItemModel>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvActorModel>();
			d = LSingleton<MCsv>.Instance.GetDict<ECsvActivity>();
		}

		if (mIsStart_)
		{
			MsgConsumerEx();
			bool shouldHeartBeat = EnableHeartBeat;
			// No heartbeat is sent on the Login scene or while EnableHeartBeat is off. In those
			// cases the heartbeat time is refreshed instead.
			if (MScene.Instance != null && MScene.Instance.CurScene != null 
				&& MScene.Instance.SceneType == ESceneType.Login)
				shouldHeartBeat = false;
			if (shouldHeartBeat)
			{
				CGameNetManager.Instance.HeartBeat();
			}
			else
			{
				//Do not send heart beat message
				//This method will reset hear beat time,
				//preventing error messagebox
				CGameNetManager.Instance.RefeshHearBeatTime();
			}
		}
	}

	private void reloginAndCloseGateServer(string reloginReason)
	{
		LUtil.Log("Re-login!" + reloginReason);
		// Shows the re-login UI, then closes the gate server connection.
		CYDATO.ErrorSingleton<UIRelogin>.Instance.Relogin(true, UIRelogin.Why.DelayError, "");
		CGateServer.Instance.Close();
	}

	/// <summary>
	/// Shared by MsgProducerEx, ClearMsgQueueEx and MsgConsumerEx, each of which touches it only
	/// while holding msgQueueLockEx.
	/// </summary>
	private static Queue msgQueueEx = new Queue();
	private static object msgQueueLockEx = new object();
	private static SceneLoader sceneLoader = null;

	/// <summary>
	/// Appended to both the streaming-assets path and the persistent data path.
	/// </summary>
	private static string RootVersionFileName = "Version.txt";

	public static LitJson.JsonData ChineseStr = null;
	public class MsgEx
	{
		public MsgEx()
		{
		}
		public UInt16 id;
		public byte[] param;
	};

	/// <summary>
	/// Wraps the id and payload, then enqueues them under the lock.
	/// </summary>
	public static void MsgProducerEx(UInt16 id, byte[] param)
	{
		MsgEx msg = new MsgEx();
		msg.id = id;
		msg.param = param;
		lock (msgQueueLockEx)
		{
			msgQueueEx.Enqueue(msg);
		}
	}
	public static void ClearMsgQueueEx()
	{
		lock (msgQueueLockEx)
		{
			msgQueueEx.Clear();
		}
	}
	/// <summary>
	/// Holds the lock for the whole drain, so other threads wait until it ends. Because C# lock is
	/// re-entrant, a handler on this thread that calls MsgProducerEx enqueues immediately, and its
	/// message is handled in the same loop.
	/// </summary>
	public static void MsgConsumerEx()
	{
		lock (msgQueueLockEx)
		{
			while (msgQueueEx.Count != 0)
			{
				MsgEx msg = (MsgEx)msgQueueEx.Dequeue();
				CGameNetManager.Instance.ReviveNet();
				MessageDispatcher.Instance.Dispatch(msg.id, msg.param);
			}
		}
	}

	/// <summary>
	/// LogToScreen drops the oldest entry once the count exceeds 6, so at most 7 lines are kept.
	/// </summary>
	static List<string> mLogs = new List<string>();

	public static void LogToScreen(string text)
	{
		if (!SConfig.LogToScreen) return;
		if (mLogs.Count > 6)
			mLogs.RemoveAt(0);
		mLogs.Add(text);
	}

	StringBuilder mStringBuilder = new StringBuilder();

	string gmMsg = "";
	string msgBefore = "";

	void OnGUI()
	{
		if (mLogs.Count > 0)
		{
			// Rebuilds the text each call: a leading newline followed by the entries with no
			// separator.
			mStringBuilder.Remove(0, mStringBuilder.Length);
			mStringBuilder.Append("\n");
			for(int i = 0, imax = mLogs.Count; i < imax; ++i)
			{
				mStringBuilder.Append(mLogs[i]);
			}
			GUILayout.Label(mStringBuilder.ToString());
		}

		bool isEnableGM = false;
		if (isEnableGM)
		{
			GUI.Label(new Rect(25, Screen.height - 25, 30, 30), "GM:");
			gmMsg = GUI.TextArea(new Rect(50, Screen.height - 30, 200, 30), gmMsg);
			// Pressing Enter appends a newline. The text is sent once with that newline removed,
			// and comparing against msgBefore stops the same text from being re-sent on a later
			// frame.
			if (gmMsg.EndsWith("\n"))
			{
				if (gmMsg != msgBefore)
				{
					gmMsg = gmMsg.Remove(gmMsg.Length - 1);
					CChat.Instance.GMMessage(gmMsg);
					gmMsg = "";
				}
			}
			msgBefore = gmMsg;
		}
	}

	public void LoadedInitAssets()
	{
		// Set before CSV loading. If that loading throws, the exception is logged and the rest of
		// the initialisation still runs.
		GlobalStates.IsDownloaded = true;

		try
		{
			LSingleton<MCsv>.Instance.Init();

			LSingleton<MCsv>.Instance.GetDict<ECsvActor>();
			LSingleton<MCsv>.Instance.GetDict<ECsvItemModel>();
			LSingleton<MCsv>.Instance.GetDict<ECsvSkillLv>();
			LSingleton<MCsv>.Instance.GetDict<ECsvSkill>();
			LSingleton<MCsv>.Instance.GetDict<ECsvFx>();
			LSingleton<MCsv>.Instance.GetDict<ECsvInstance>();
			LSingleton<MCsv>.Instance.GetDict<ECsvItemEffect>();
			LSingleton<MCsv>.Instance.GetDict<ECsvTask>();
		}
		catch (Exception ex)
		{
			LUtil.LogError(ex.ToString());
		}

		MIcon.Instance.InitIconAtlas();
		Material material = MBattle.MaterialHL;
		LUtil.UseVariable(material);

		// Filled only while empty, so a second call does not add the same names again.
		if (EAvatar.EmissionLMShaderName.Count == 0)
		{
			EAvatar.EmissionLMShaderName.Add("DrasaLia/Role/NormalShade", 1);
			EAvatar.EmissionLMShaderName.Add("DrasaLia/Role/RoleAlpha_test", 1);
			EAvatar.EmissionLMShaderName.Add("DrasaLia/Role/SelfIllumation_Alphatest", 1);
			EAvatar.EmissionLMShaderName.Add("DrasaLia/Role/SelfIllumation_Alphatest_Double", 1);
			EAvatar.EmissionLMShaderName.Add("DrasaLia/Role/SelfIllumation_Alphatest_Double_Dissolve", 1);
		}

		CVip.Instance.VipInit();
		MessageDispatcher.Instance.RegisteAll();

		// Init runs before the InitShader coroutine starts.
		assetLoader.Init();

		StartCoroutine(SceneAssetsManager.Instance.Init());
		StartCoroutine(assetLoader.InitShader());
	}

	/// <summary>
	/// 程序暂停
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		// In battle, an OS pause while the game is not paused either unpauses (fight over) or
		// opens the battle-stop UI and requests a fight pause.
		LUtil.Log("OnApplicationPause: " + pause.ToString());
		IsAppPause = pause;
		if (MScene.Instance.IsBattleField && pause != false && IsPause == false)
		{
			if (CFight.fightIsOver == true)
			{
				SetPause(false);
			}
			else
			{
				CYDATO.UISingleton<UIBattleStop>.Instance.CreateUI();
				CFight.Instance.ReqPause(pause);
			}
		}
		if (pause)
		{
			SdkFunc.Instance.ShowPause(true);
		}

		// Heartbeats stop while the app is paused. Refreshing the heartbeat time on every event
		// keeps the paused span from counting as a missed heartbeat.
		EnableHeartBeat = !pause;

		CGameNetManager.Instance.RefeshHearBeatTime();

		// paused_ keeps the first pause timestamp when pause events repeat. On resume, more than
		// 900 paused seconds forces a re-login.
		if (pause && !paused_)
		{
			pauseTime_ = DateTime.Now;
			paused_ = true;
		}
		else if (!pause && paused_)
		{
			paused_ = false;
			DateTime currentTime = DateTime.Now;
			if ((currentTime - pauseTime_).TotalSeconds > MAX_UNRESPONSE_SECONDS)
			{
				reloginAndCloseGateServer("Paused too long");
			}
		}
		CPush.Instance.UpdatePush();
	}

	/// <summary>
	/// Lets other code run the same quit cleanup directly.
	/// </summary>
	public void ApplicationQuit()
	{
		OnApplicationQuit();
	}

	public void OnRotateChipMove()
	{
		Debug.Log("Main--OnRotateChipMove");
		CYDATO.UISingleton<UIRotateDress>.Instance.OnRotateChipMove();
	}

	public void OnRotateChipMoveDone()
	{
		Debug.Log("Main--OnRotateChipMoveDone");
		CYDATO.UISingleton<UIRotateDress>.Instance.OnRotateChipMoveDone();
	}

	void OnApplicationQuit()
	{
		LUtil.Log("OnApplicationQuit");
		if (ShareSDKApi.Instance != null)
			ShareSDKApi.Instance.ShareSdkClose();

		if (MRole.Instance != null)
			MRole.Instance.SaveLevel();
		// The gate server is closed only after InitGame has run, and never in UI debug mode.
		if (!SConfig.UIDebug && mIsStart_)
			CGateServer.Instance.Close();

		if (this.SceneLoader != null)
			this.SceneLoader.OnApplicationQuitCustom();

		Resources.UnloadUnusedAssets();

		// If the IsRelogin key is present it is consumed and autoLogin is kept. Otherwise
		// autoLogin is cleared.
		if (!PlayerPrefs.HasKey("IsRelogin"))
			PlayerPrefs.SetString("autoLogin", "");
		else
			PlayerPrefs.DeleteKey("IsRelogin");
		CPush.Instance.UpdatePush();
	}

	void OnApplicationFocus(bool focus)
	{
		LUtil.Log("Log Focus: " + focus);
	} 
	/// <summary>
	/// Pause tracking used only by OnApplicationPause.
	/// </summary>
	private bool paused_ = false;
	DateTime pauseTime_ = DateTime.Now;
}
