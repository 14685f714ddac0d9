/*
 * Normalizes a device push token, keeps it in memory and saves it in PlayerPrefs when it changes;
 * clear calls reset the badge count first, then schedule a delayed clear by method name.
 */
using UnityEngine;

public class NotificaitonFunc : MonoSingleton<NotificaitonFunc> {

    # region notification
    private string oldToken = "";
    private string curToken = "";
    /// <summary>
    /// Holds the normalized token, which stays empty until PushDeviceToken gets a non-empty value.
    /// </summary>
    public string token {
        get {
            return curToken;
        }
    }

    void Awake() {
    }

    void PushDeviceToken(string token)
    {
        oldToken = PlayerPrefs.GetString("pushToken");
        if (string.IsNullOrEmpty(oldToken))
        {
            oldToken = "";
        }
        if (string.IsNullOrEmpty(token))
        {
            return;
        }

        // Drops the first and last characters, then the spaces, so "<ab cd>" becomes "abcd".
        curToken = token.Substring(1, token.Length - 2);
        curToken = curToken.Replace(" ", "");
        // Writes storage only when the normalized token differs from the saved one.
        if (oldToken == curToken)
        {
            return;
        }
        PlayerPrefs.SetString("pushToken", curToken);
    }


    /// <summary>
    /// 本地通知
    /// 在特定时间提示用户预先设置好的提示，但通知的条件满足时并不是服务器向客户端发起
    /// </summary>
    public void PushNotificationLocal(int second, string body, string action, int badgeNum)
    {

    }
    /// <summary>
    /// 清除所有本地消息
    /// </summary>
    public void ClearLocalNotification()
    {
        ClearBadgeNum();
        // Invoke finds the method by its name string after 0.02 seconds, so renaming ClearLocal
        // stops this call from reaching it.
        Invoke("ClearLocal", 0.02f);
    }
    bool ClearLocal()
    {
        return true;
    }
    /// <summary>
    /// 清除服务器发来的消息
    /// </summary>
    public void ClearRemoteNotification()
    {
        ClearBadgeNum();
        Invoke("ClearRemote", 0.02f);
    }
    bool ClearRemote()
    {
       return true;
    }
    /// <summary>
    /// 清除所有消息
    /// </summary>
    private void ClearAllNotification()
    {
        ClearBadgeNum();
        Invoke("ClearAll", 0.02f);
    }
    public bool ClearAll()
    {
      return true;
    }
    /// <summary>
    /// 清除角标提示数量 ios
    /// </summary>
    bool ClearBadgeNum()
    {
      return true;
    }
    #endregion

    void OnGUI()
    {
        if (!SConfig.UIDebug)
        {
        }
    }
}
