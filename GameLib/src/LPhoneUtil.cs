using System;
using UnityEngine;
using CYDATO;

public class LPhoneUtil
{
    private static bool mAndroidMemInfoTryed = false;
    private static AndroidJavaObject mAndroidJO = null;
    private static AndroidJavaObject mAndroidMemInfo = null;
    static void MakeAndroidJavaObject()
    {

#if UNITY_EDITOR && !UNITY_ANDROID || UNITY_IPHONE
#else
        try
        {
            if (mAndroidJO == null)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                mAndroidJO = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
#endif
    }
    static void GetMemInfoAndroidObject()
    {
#if UNITY_ANDROID
        try
        {
            if (mAndroidMemInfo == null && mAndroidMemInfoTryed==false)
            {
                mAndroidMemInfo = new AndroidJavaObject("com.gameExtra.check.MemInfo");
                if (mAndroidMemInfo == null) LUtil.LogError("Can't get com.gameExtra.check.MemInfo");
                mAndroidMemInfoTryed = true;
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
        }
#endif
    }

    public static Vector3 GetGValue()
    {
        return Input.acceleration;
    }

    // get the direction of Gvalue
    public static Vector3 GetGDirection()
    {
        return Input.acceleration.normalized;
    }
    // get the direction of Gvalue and reset it to X-Z flat plane
    public static Vector3 GetGDirectionByXZ()
    {
        Vector3 v = Input.acceleration.normalized;
        v.z = v.y;
        v.y = 0;
        return v;
    }
    public static void Shake(long millisecond)
    {
        MakeAndroidJavaObject();
        try
        {
            if (mAndroidJO != null) mAndroidJO.Call("Shake",millisecond);
        }
        catch (Exception)
        {
        }
    }
    public static void StopShake()
    {
        MakeAndroidJavaObject();
        if (mAndroidJO != null) mAndroidJO.Call("StopShake");
    }
    public static void ConfirmationBox(string obj, string method,
        string tittle = null, string tips = null,
        string confirm = null, string quit = null)
    {
        if (SConfig.sdktype == 204 || SConfig.sdktype == 206 )
        {
            SdkFunc.Instance.QuitGame();
            return;
        } 
        MakeAndroidJavaObject();
        if (mAndroidJO != null) mAndroidJO.Call("ConfirmationBox", obj, method, tittle, tips, confirm, quit);
    }
    // preferences
    public static void SetSharedPreferences(string key, string value)
    {
        MakeAndroidJavaObject();
        try
        {
            mAndroidJO.Call("SetSharedPreferences", key, value);
        }
        catch (Exception)
        {
        }
    }
    public static int GetCurrentMemInfo()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            GetMemInfoAndroidObject();
            try
            {
                return mAndroidMemInfo == null ? -1 : mAndroidMemInfo.Call<int>("CurrentMemInfo");
            }
            catch (Exception)
            {
            }
        }
        return -1;
    }
    public static int GetLastMemInfo()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            GetMemInfoAndroidObject();
            try
            {
                return mAndroidMemInfo == null ? -1 : mAndroidMemInfo.Call<int>("LastMemInfo");
            }
            catch (Exception)
            {
            }
        }
        return -1;
    }
}

// game update version
public class Version
{
    public static int version = 1;
};
