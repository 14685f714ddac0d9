// Stands in for the Unity engine: Input (no device; a host can simulate a mouse release for one frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Key and mouse state comes only from the Simulate calls, which BeginFrame moves into the
	/// current frame; touch, axes, sensors and location report nothing.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }
	public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

	public partial struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public partial struct LocationInfo
	{
		public float latitude { get; set; }
		public float longitude { get; set; }
		public float altitude { get; set; }
		public float horizontalAccuracy { get; set; }
		public float verticalAccuracy { get; set; }
		public double timestamp { get; set; }
	}

	public partial class LocationService
	{
		public bool isEnabledByUser { get { return false; } }
		public LocationServiceStatus status { get { return LocationServiceStatus.Stopped; } }
		public LocationInfo lastData { get { return new LocationInfo(); } }
		/// <summary>
		/// Start does nothing here, so status stays Stopped and lastData stays all zero.
		/// </summary>
		public void Start() { }
		public void Start(float desiredAccuracyInMeters) { }
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { }
		public void Stop() { }
	}

	public sealed partial class Input
	{
		static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_nextUp = new HashSet<KeyCode>(), s_nextDown = new HashSet<KeyCode>();
		static readonly LocationService s_location = new LocationService();

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static bool anyKey { get { Sync(); return s_held.Count > 0 || s_down.Count > 0; } }
		public static bool anyKeyDown { get { Sync(); return s_down.Count > 0; } }
		public static bool multiTouchEnabled { get; set; }
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static bool touchSupported { get { return false; } }
		public static bool mousePresent { get { return true; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static string inputString { get { return ""; } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
		public static LocationService location { get { return s_location; } }
		public static bool compensateSensors { get; set; }
		public static IMECompositionMode imeCompositionMode { get; set; }
		public static string compositionString { get { return ""; } }

		// Host side: a mouse (Mouse0) release at a screen position, seen during the next frame.
		public static void SimulateMouseUp(Vector3 screenPosition)
		{
			mousePosition = screenPosition;
			s_nextUp.Add(KeyCode.Mouse0);
		}
		// Host side: a mouse press at a screen position, seen during the next frame; the button stays held until released.
		public static void SimulateMouseDown(Vector3 screenPosition)
		{
			mousePosition = screenPosition;
			s_nextDown.Add(KeyCode.Mouse0);
		}
		// Host side: a key press, or a release, seen during the next frame.
		public static void SimulateKeyDown(KeyCode key) { s_nextDown.Add(key); }
		public static void SimulateKeyUp(KeyCode key) { s_nextUp.Add(key); }

		// Moves pending simulated events into the current frame, once per frame.
		static void Sync() { }
		/// <summary>
		/// Unlike Unity, which polls devices, queued events appear only after the host calls
		/// BeginFrame, and down and up flags last one frame. Downs are applied first, so a press
		/// and release queued together give both flags and leave the key released.
		/// </summary>
		internal static void BeginFrame()
		{
			s_up.Clear(); s_down.Clear();
			foreach (KeyCode k in s_nextDown) { s_down.Add(k); s_held.Add(k); }
			foreach (KeyCode k in s_nextUp) { s_up.Add(k); s_held.Remove(k); }
			s_nextDown.Clear(); s_nextUp.Clear();
		}

		public static bool GetKey(KeyCode key) { Sync(); return s_held.Contains(key) || s_down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { Sync(); return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { Sync(); return s_up.Contains(key); }
		/// <summary>
		/// Always false here; Unity reads the named key and throws for a name it does not know.
		/// </summary>
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool GetButton(string name) { return false; }
		public static bool GetButtonDown(string name) { return false; }
		public static bool GetButtonUp(string name) { return false; }
		public static float GetAxis(string name) { return 0f; }
		public static float GetAxisRaw(string name) { return 0f; }
		/// <summary>
		/// Clears held keys only and leaves this frame's down and up flags, whereas Unity resets
		/// all input.
		/// </summary>
		public static void ResetInputAxes() { s_held.Clear(); }
	}
	public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
	}
}
