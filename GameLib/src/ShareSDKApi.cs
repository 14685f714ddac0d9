/*
 * Component that wraps ShareSDK for WeChat sharing. Start publishes the component as Instance,
 * opens the SDK with the app key, and registers one WeChat config for the session, timeline and
 * favourites platforms. ShowWeChatMuneWithContent runs a coroutine that picks an image, either a
 * fresh screenshot or a PNG cached under persistentDataPath from a Resources texture, and falls
 * back to a remote image when no file exists. The coroutine then builds the share table and opens
 * the share menu. The result handlers only log the outcome they receive.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using cn.sharesdk.unity3d;

public class ShareSDKApi : MonoBehaviour
{
    private string shareSdkId = "YOUR_SHARESDK_APP_KEY"; 
    private string wechatId = "YOUR_WECHAT_APP_ID";

    private static ShareSDKApi _instance;

    /// <summary>
    /// Instance stays null until this component's Start has run, so callers must not use it
    /// earlier.
    /// </summary>
    public static ShareSDKApi Instance
    {
        get { return _instance; }
    }
	void Start ()
	{
        _instance = this.GetComponent<ShareSDKApi>();
        //目前SDK暂时只支持GameObject名作为回调。回调方法统一定义为：public void callbackMethod(string result);
        ShareSDK.setCallbackObjectName("Main Camera");
        ShareSDK.open(shareSdkId);
        // One table carrying only the WeChat app id is shared by all three WeChat platform configs
        // below.
        Hashtable weixinConf = new Hashtable();
        weixinConf.Add("app_id", wechatId);

        ShareSDK.setPlatformConfig(PlatformType.WeChatSession, weixinConf);
        ShareSDK.setPlatformConfig(PlatformType.WeChatTimeline, weixinConf);
        ShareSDK.setPlatformConfig(PlatformType.WeChatFav, weixinConf);
  
    }
    public void ShareSdkClose()
    {
        ShareSDK.close();
    }
    public void CaptureScreenShot()
    {
        // Writes screenShot.png, which the share coroutine then looks for under
        // persistentDataPath.
        Application.CaptureScreenshot("screenShot.png");
    }
    public void ShowWeChatMuneWithContent(string content_, string title, string des, ContentType type, string site,string siteUrl,string defaultTex,bool isScreenShot = false)
    {
        StartCoroutine(ShowWeChatMuneRoutine(content_, title, des, type, site, siteUrl, defaultTex, isScreenShot));
    }

    /// <summary>
    /// Resolves the image path first and builds the share table only after any screenshot frames
    /// have passed, so the menu opens a frame or more after the call.
    /// </summary>
    private IEnumerator ShowWeChatMuneRoutine(string content_, string title, string des, ContentType type, string site, string siteUrl, string defaultTex, bool isScreenShot)
    {
        string parnet_path = Application.persistentDataPath + "/";
        string screenShot = parnet_path + defaultTex + ".png";
        if (isScreenShot)
        {
            screenShot = parnet_path + "screenShot.png";
            // Deleting the previous capture first means the existence check below can only find a
            // screenshot taken by this call.
            File.Delete(screenShot);
            this.CaptureScreenShot();
            // The screenshot is written at the end of the frame.
            yield return new WaitForEndOfFrame();
            // Waits one more frame so the capture has time to reach disk before its existence is
            // checked.
            yield return null;
        }
        else
        {
            
            // Caches the Resources texture as a PNG named after defaultTex, so a later share
            // reuses the file. For example, defaultTex "icon" is written to
            // persistentDataPath/icon.png on first use.
            if (!File.Exists(screenShot))
            {
                Texture2D tex = Resources.Load(defaultTex) as Texture2D;
                if (!tex)
                    LUtil.Log("tex is null!", LUtil.LogType.Normal);
                else
                    File.WriteAllBytes(screenShot, tex.EncodeToPNG());
            }
        }
        // If the capture is not yet written or the texture could not be loaded, a remote image
        // address is used instead of a local file.
        if (!File.Exists(screenShot))
            screenShot = "http://t11.baidu.com/it/u=4097242516,4026405809&fm=58";
        
        Hashtable shareInfo = new Hashtable();
        shareInfo["content"] = content_;
        shareInfo["image"] = screenShot;
        shareInfo["title"] = title;
        shareInfo["description"] = des;
        shareInfo["url"] = siteUrl;
        // The ContentType enum is sent as its numeric value in string form.
        shareInfo["type"] = Convert.ToString((int)type);
        shareInfo["siteUrl"] = siteUrl;
        shareInfo["site"] = site;
        shareInfo["musicUrl"] = "http://mp3.mwap8.com/destdir/Music/2009/20090601/ZuiXuanMinZuFeng20090601119.mp3";

        ShareResultEvent resultEvent = new ShareResultEvent(ShareResultHandler);
        // Passes no view, the coordinates 100, 100 and an upward arrow, and routes the result to
        // ShareResultHandler.
        ShareSDK.showShareMenu(null, shareInfo, 100, 100, MenuArrowDirection.Up, resultEvent);
    }
 

    /// <summary>
    /// Logs an authorization outcome; the error table is read only on failure, through its
    /// error_code and error_msg keys.
    /// </summary>
    void AuthResultHandler(ResponseState state, PlatformType type, Hashtable error)
    {
        if (state == ResponseState.Success)
        {
            LUtil.Log("success !",LUtil.LogType.Normal);
        }
        else if (state == ResponseState.Fail)
        {
            LUtil.Log("fail! error code = " + error["error_code"] + "; error msg = " + error["error_msg"],LUtil.LogType.Normal);
        }
        else if (state == ResponseState.Cancel)
        {
            LUtil.Log("cancel !",LUtil.LogType.Normal);
        }
    }


    /// <summary>
    /// On success the user table is logged as JSON; on failure only the error_code and error_msg
    /// entries are read.
    /// </summary>
    void GetUserInfoResultHandler(ResponseState state, PlatformType type, Hashtable user, Hashtable error)
    {
        if (state == ResponseState.Success)
        {
            LUtil.Log("get user result :",LUtil.LogType.Normal);
            LUtil.Log(MiniJSON.jsonEncode(user),LUtil.LogType.Normal);
        }
        else if (state == ResponseState.Fail)
        {
            LUtil.Log("fail! error code = " + error["error_code"] + "; error msg = " + error["error_msg"],LUtil.LogType.Normal);
        }
        else if (state == ResponseState.Cancel)
        {
            LUtil.Log("cancel !",LUtil.LogType.Normal);
        }
    }
    /// <summary>
    /// On success the returned share table is logged as JSON; on failure the error code and message
    /// are logged, and cancel logs a fixed line.
    /// </summary>
    void ShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
    {
        if (state == ResponseState.Success)
        {
            LUtil.Log("share result :",LUtil.LogType.Normal);
            LUtil.Log(MiniJSON.jsonEncode(shareInfo),LUtil.LogType.Normal);
        }
        else if (state == ResponseState.Fail)
        {
            LUtil.Log("fail! error code = " + error["error_code"] + "; error msg = " + error["error_msg"],LUtil.LogType.Normal);
        }
        else if (state == ResponseState.Cancel)
        {
            LUtil.Log("cancel !",LUtil.LogType.Normal);
        }
    }
}
