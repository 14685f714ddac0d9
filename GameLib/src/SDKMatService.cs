using UnityEngine;
using System;
using System.Collections.Generic;
public class SDKMatService 
{
    private static SDKMatService m_instance;
    private bool m_haveMta = false;
    private AndroidJavaObject configInstance;
    private AndroidJavaObject contextInstance;
    public static SDKMatService Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new SDKMatService();
            }
            return m_instance;

        }
    }

    public int SDKType {
        get { return 230; }
    }

    public SDKMatService()
    {
        Init();
        if (m_haveMta)
        {
#if UNITY_ANDROID
            try
            {
                configInstance = new AndroidJavaClass("com.tencent.stat.StatConfig");
                using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    contextInstance = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
            }
#endif
        }
    }

    public void Init()
    {
        var obj = Resources.Load("sdkmid");
        if (SConfig.sdktype == SDKType && obj != null)
        {
            m_haveMta = true;
        }
    }

    private string GetMid()
    {
        try
        {
            return configInstance.CallStatic<string>("getMid", contextInstance);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            Debug.LogError(e.StackTrace);
            return "";
        }
    }

    public void ReqEnterGameInfo(string serverId, string roleId, string token)
    {
        if (m_haveMta)
        {
            string mid = GetMid();
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["platform"] = SConfig.sdkChannelId.ToString();
            param["act"] = "gameLogin";
            param["mid"] = mid;
            param["server_id"] = serverId;
            param["role_id"] = roleId;
            param["token"] = token;
            Debug.Log(roleId + ", " + mid);
            LNHttpMsg.Post(SConfig.UrlCenterServer, param);
        }
    }
}
