// Stands in for the Unity engine: Application (an Android device; paths set by EngineHost.Init).
using System;
using System.Collections;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum UserAuthorization { WebCam = 1, Microphone = 2 }
	public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public sealed partial class Application
	{
		internal static string s_dataPath = "Assets", s_persistentDataPath = "persistent", s_temporaryCachePath = "persistent/cache";
		internal static bool s_quit;
		static string s_loadedLevelName = "";
		static int s_loadedLevel;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		static LogCallback s_registered, s_registeredThreaded;
		internal static int s_mainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
		public static void RegisterLogCallback(LogCallback handler) { s_registered = handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { s_registeredThreaded = handler; }
		// the plain callbacks hear the main thread's logs only, as in the engine
		[ThreadStatic] static bool s_inLog;
		internal static void RaiseLog(string condition, string stack, LogType type)
		{
			if (s_inLog) return;
			s_inLog = true;
			try
			{
				LogCallback h = s_registeredThreaded;
				if (h != null) h(condition, stack, type);
				h = logMessageReceivedThreaded;
				if (h != null) h(condition, stack, type);
				if (System.Threading.Thread.CurrentThread.ManagedThreadId != s_mainThreadId) return;
				h = s_registered;
				if (h != null) h(condition, stack, type);
				h = logMessageReceived;
				if (h != null) h(condition, stack, type);
			}
			catch (Exception) { }
			finally { s_inLog = false; }
		}

		/// <summary>
		/// Fixed answers for an Android phone, where Unity reports the real platform, editor state,
		/// network and language of the device it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isLoadingLevel { get { return false; } }
		public static string dataPath { get { return s_dataPath; } }
		public static string persistentDataPath { get { return s_persistentDataPath; } }
		public static string streamingAssetsPath { get { return s_dataPath + "/StreamingAssets"; } }
		public static string temporaryCachePath { get { return s_temporaryCachePath; } }
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "4.7.2f1"; } }
		public static string bundleIdentifier { get { return "com.game.client"; } }
		public static string identifier { get { return bundleIdentifier; } }
		public static string productName { get { return "Game"; } }
		public static string companyName { get { return "Game"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Chinese; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		public static int levelCount { get { return 1; } }
		public static string loadedLevelName { get { return s_loadedLevelName; } }
		public static int loadedLevel { get { return s_loadedLevel; } }

		/// <summary>
		/// Only sets s_quit and logs, where Unity closes the player.
		/// </summary>
		public static void Quit()
		{
			s_quit = true;
			EngineHost.Log("Application.Quit");
		}
		public static void OpenURL(string url) { EngineHost.Log("Application.OpenURL " + url); }
		/// <summary>
		/// Writes no file, unlike Unity, which saves a PNG of the screen.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
		public static void CaptureScreenshot(string filename, int superSize) { }
		public static void ExternalCall(string functionName, params object[] args) { }

		// scenes: blank, they load at once; objects not kept by DontDestroyOnLoad go away
		public static void LoadLevel(string name) { DoLoadLevel(name, s_loadedLevel + 1, false); }
		public static void LoadLevel(int index) { DoLoadLevel("Level" + index, index, false); }
		public static void LoadLevelAdditive(string name) { DoLoadLevel(name, s_loadedLevel, true); }
		public static void LoadLevelAdditive(int index) { DoLoadLevel("Level" + index, index, true); }
		/// <summary>
		/// The scene is swapped before this returns and the operation is already done, where Unity
		/// loads over later frames.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name) { DoLoadLevel(name, s_loadedLevel + 1, false); return AsyncOperation.Done(); }
		public static AsyncOperation LoadLevelAsync(int index) { DoLoadLevel("Level" + index, index, false); return AsyncOperation.Done(); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { DoLoadLevel(name, s_loadedLevel, true); return AsyncOperation.Done(); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { DoLoadLevel("Level" + index, index, true); return AsyncOperation.Done(); }
		static void DoLoadLevel(string name, int index, bool additive)
		{
			if (!additive)
			{
				EngineHost.UnloadScene();
				s_loadedLevelName = name ?? "";
				s_loadedLevel = index;
				Time.LevelLoaded();
			}
			foreach (MonoBehaviour mb in EngineHost.s_behaviours.ToArray())
			{
				if (mb && mb.m_awoken && mb.gameObject.activeInHierarchy) Messages.Invoke(mb, "OnLevelWasLoaded", index, true);
			}
		}

		// permissions: granted
		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return AsyncOperation.Done(); }
		/// <summary>
		/// Always true, where Unity reports whether the user granted that device.
		/// </summary>
		public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
	}

	public sealed partial class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static float dpi { get { return 160f; } }
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool showCursor { get; set; }
		/// <summary>
		/// full is ignored and fullScreen keeps its value, unlike Unity.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public partial struct LayerMask
	{
		// the project's user layers; unknown names give -1
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Load" };
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask m) { return m.m_Mask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.m_Mask = i; return m; }
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_names.Length; i++) if (s_names[i].Length > 0 && s_names[i] == layerName) return i;
			return -1;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < s_names.Length ? s_names[layer] : ""; }
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}
}
