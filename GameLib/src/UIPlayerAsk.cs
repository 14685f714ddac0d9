/*
 * Shows a help request window where the player types up to 140 characters and sends them as a form
 * post with login token, merged server id and role id. The contact labels come from mGmQQ and
 * mGmTel, which the ReadGMInfo coroutine fills from gm.txt in streaming assets. OnCreateUI only
 * reads them, so LoadGmInfo must have finished before the window is built for those labels to
 * appear. When SConfig.sdktype is 204 the framed panel and contact labels are left out and the
 * send button is centred.
 */
using CYDATO;
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// 寻求帮助界面
/// </summary>
public class UIPlayerAsk : UISingleton<UIPlayerAsk>
{
    /// <summary>
    /// Kept as a field so OnSendMessage can read the typed text.
    /// </summary>
    private FUIInput UI_Input = null;

    protected override void OnCreateUI()
    {
        //底板
        FUISprite mUISprite = FUISprite.Create(Center, 5009);
        mUISprite.LocalScal = new Vector3(618, 365);
        //关闭按钮
        FUIButton mUICloseButton = new FUIButton(Center, 3222);
        mUICloseButton.LocalPosition = new Vector3(277, 141);
        mUICloseButton.AddEvent(FEventType.OnPress, OnClose);
        //发送按钮
        FUIButton mUISendButton = new FUIButton(Center, 3072, LSingleton<MCsv>.Instance.Str("send", null), 11101610);
        // sdktype 204 uses a simpler layout; the same check hides the panel frames and contact
        // labels below.
        if (SConfig.sdktype == 204)
            mUISendButton.LocalPosition = new Vector3(0, -100);
        else
            mUISendButton.LocalPosition = new Vector3(160, -125);
        mUISendButton.AddEvent(FEventType.OnClick, OnSendMessage);
        //大背景框
        if (SConfig.sdktype != 204)
        {
            FUIPanel mUIPanel = FUI.SpritePanelWidthId(Center, 5003);
            mUIPanel.LocalScal = new Vector3(526f, 190f, 0f);
            mUIPanel.LocalPosition = new Vector3(0, 8f, 0);
            //顶部背景框
            FUISprite mUIPanelTop = FUISprite.Create(mUIPanel.GetAnchor(UIWidget.Pivot.Top), 5005);
            // Top and bottom strips are 20 units narrower than the panel, e.g. 526 - 20 = 506.
            mUIPanelTop.LocalScal = new Vector3((mUIPanel.LocalScal.x - 20), 46f);
            mUIPanelTop.LocalPosition = new Vector3(0, -22, 0);
            //底部背景框
            FUISprite mUIPanelBottom = FUISprite.Create(mUIPanel.GetAnchor(UIWidget.Pivot.Bottom), 5007);
            mUIPanelBottom.LocalScal = new Vector3((mUIPanel.LocalScal.x - 20), 37f);
            mUIPanelBottom.LocalPosition = new Vector3(0, 16f);
        }
        //输入框
        string mInitDesc = LSingleton<MCsv>.Instance.Str("GM_Describe", null);
        UI_Input = new FUIInput(Center, 10131510, new Vector3(506, 170), mInitDesc);
        UI_Input.Pivot = UIWidget.Pivot.Left;
        UI_Input.LocalPosition = new Vector3(-215, -60, 0);
        UI_Input.Label.MaxLineCount = 5;//最多5行
        UI_Input.Label.MaxWidth = 420;//文字最大长度
        UI_Input.InputComponent.maxChars = 140;//最多可输入的字符串
        //--------------几个文字-----------------
        //标题
        FUILabel mUITittle = new FUILabel(Center, LSingleton<MCsv>.Instance.Str("GM_Tittle", null), 12101610);
        mUITittle.LocalPosition = new Vector3(0, 143);
        // Each contact label pair is added only if its value was loaded; null means gm.txt gave no
        // entry or had not been read yet.
        if (SConfig.sdktype != 204)
        {
            //GM的QQ
            if (mGmQQ != null)
            {
                //GM_Tip
                FUILabel mUIQQTip = new FUILabel(Center, LSingleton<MCsv>.Instance.Str("GM_QQ_Tip", null), 10111510);
                mUIQQTip.LocalPosition = new Vector3(-192, -103);

                FUILabel mUIGmQQ = new FUILabel(Center, mGmQQ, 10131810);
                mUIGmQQ.Pivot = UIWidget.Pivot.Right;
                mUIGmQQ.LocalPosition = new Vector3(-130, -104);
            }
            //GM电话
            if (mGmTel != null)
            {
                //GM_Tel_Tip
                FUILabel mUITelTip = new FUILabel(Center, LSingleton<MCsv>.Instance.Str("GM_Tel_Tip", null), 10111510);
                mUITelTip.Pivot = UIWidget.Pivot.Right;
                mUITelTip.LocalPosition = new Vector3(-240, -105);
                //GM_Tel
                FUILabel mUIGmTel = new FUILabel(Center, mGmTel, 10131810);
                mUIGmTel.Pivot = UIWidget.Pivot.Right;
                mUIGmTel.LocalPosition = new Vector3(-240, -135);
            }
        }
    }
    /// <summary>
    /// 发送消息
    /// </summary>
    private void OnSendMessage(object ReceiveObj, object Arguments, object backArg)
    {
        // Empty input is rejected with a tip and the window stays open.
        if (UI_Input.text.Length == 0)
        {
            //该信息无法发送
            LSingleton<CMessageCenter>.Instance.ShowErrorBox("player_Ask_Tips1");
        }
        else
        {
            // Form fields for the log endpoint; server_id uses merge_id of the current server.
            Dictionary<string, string> mParameter = new Dictionary<string, string>();
            mParameter["func"] = "reportBugMsg";
            mParameter["token"] = LSingleton<MCenterServer>.Instance.GetCenterServerUserInfo().token;
            mParameter["server_id"] = LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString();
            mParameter["role_id"] = LSingleton<MRole>.Instance.eActor.id.ToString();
            mParameter["bugmsg"] = UI_Input.text;
            // The window is destroyed and the thanks message shown right after the post call,
            // without checking its outcome.
            LNHttpMsg.Post(SConfig.UrlGameLog, mParameter);
            //删除UI
            DestoryUI();
            //发送消息成功,感谢你的反馈
            LSingleton<CMessageCenter>.Instance.ShowErrorBox("player_Ask_Tips2");
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void OnClose(object ReceiveObj, object Arguments, object backArg)
    {
        // The close button is bound to OnPress, and the window closes only when backArg is false.
        if ((bool)backArg == false)
        {
            DestoryUI();
        }
    }
    #region Gm
    /// <summary>
    /// Both stay null until ReadGMInfo finds them; OnCreateUI tests for null to decide whether to
    /// show the contact labels.
    /// </summary>
    private string mGmQQ = null;
    private string mGmTel = null;
    /// <summary>
    /// 加载Gm信息
    /// </summary>
    private bool mhasLoad = false;
    /// <summary>
    /// Starts the read only while mhasLoad is false, so after a failed or incomplete read the next
    /// call tries again.
    /// </summary>
    public void LoadGmInfo()
    {
        if (mhasLoad == false)
        {
            // The coroutine is hosted by Main.Instance, so it does not depend on this window
            // existing.
            Main.Instance.StartCoroutine(ReadGMInfo());
        }
    }
    //初始化gm qq和tel
    public IEnumerator ReadGMInfo()
    {
        // Waits one frame before opening the file.
        yield return null;
        //read
        WWW mWWW = new WWW(AppConf.StreamingAssetPathForWWW + "gm.txt");
        // Polls once per frame until the WWW request completes.
        while (mWWW.isDone == false)
        {
            yield return null;
        }
        // On a read error the message is only logged and mhasLoad stays false.
        if (string.IsNullOrEmpty(mWWW.error) == false)
        {
            LUtil.Log(mWWW.error);
        }
        else
        {
            //解析出里面的gm数据
            string str = mWWW.text;
            JsonData mJsonData = JsonMapper.ToObject(str);
            // For sdktype 230 and 233 fixed contact values are used, although the file is still
            // parsed above.
            if (SConfig.sdktype == 230 || SConfig.sdktype == 233)
            {
                mGmQQ = "800000000";
                mGmTel = "000-00000000";
                mhasLoad = true;
            }
            else
            {
                // Expected shape: a platform key naming an entry, e.g.
                // {"platform":"p1","p1":{"paltform_qq":..,"platform_tel":..}}; keys are matched
                // exactly as written.
                if (mJsonData.Contains("platform"))
                {
                    string mCurPlatform = mJsonData["platform"].ToString();
                    if (mJsonData.Contains(mCurPlatform))
                    {
                        JsonData mPlatFormData = mJsonData[mCurPlatform];
                        if (mPlatFormData.Contains("paltform_qq"))
                        {
                            mGmQQ = mPlatFormData["paltform_qq"].ToString();
                        }
                        if (mPlatFormData.Contains("platform_tel"))
                        {
                            mGmTel = mPlatFormData["platform_tel"].ToString();
                        }
                        // Marked loaded once the platform entry exists, even if it holds neither
                        // contact key.
                        mhasLoad = true;
                    }
                }
            }
        }
    }
    #endregion
}
