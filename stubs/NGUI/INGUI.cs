// Stand-in for the hooks the game registers with the UI layer (main camera, sound switch, font colours)
// and the settings it hands it.
using UnityEngine;

public delegate Camera DelegateMainCamera();
public delegate bool DelegateBoolFun();
public delegate Color DelegateFontColor(int id);

public static class INGUI
{
	static DelegateMainCamera mMainCamera;
	static DelegateBoolFun mSoundOn;
	static DelegateFontColor mFontColor;

	public static bool hiderawCallGameObjectsInEditor = false;
	public static string DataPath = "";

	/// <summary>The game's 3D camera, from the registered hook (null before it is registered).</summary>
	public static Camera MainCamera
	{
		get { return mMainCamera != null ? mMainCamera() : null; }
	}

	public static void RegisterMainCamera(DelegateMainCamera fun)
	{
		mMainCamera = fun;
	}

	public static void RegisterSoundOn(DelegateBoolFun fun)
	{
		mSoundOn = fun;
	}

	public static void RegisterFontColor(DelegateFontColor fun)
	{
		mFontColor = fun;
	}

	/// <summary>Whether UI sounds may play (true before the hook is registered).</summary>
	public static bool SoundOn
	{
		get { return mSoundOn == null || mSoundOn(); }
	}

	/// <summary>The colour a "[12345678]" font mark stands for (white before the hook is registered).</summary>
	public static Color FontColor(int id)
	{
		return mFontColor != null ? mFontColor(id) : Color.white;
	}
}
