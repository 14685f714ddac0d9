/*
 * Builds the settings window as a grid of icon buttons, one per EN_TYPE in a list assembled at
 * creation, and routes every click through OnClickItem using the EN_TYPE passed as the event
 * argument. Toggle state lives in CAudio for music and voice and in the PlayerPrefs keys
 * "graphics" and "view". OnCreateUI and OnClickItem map that state to the same icon ids. Other
 * entries teleport the role, relogin, quit, or open the help, user centre or country windows,
 * closing this one. Creation also starts loading GM contact data for UIPlayerAsk.
 */
using CYDATO;
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 设置
/// </summary>
public class UISystem : UISingleton<UISystem>
{
    /// <summary>
    /// Each value doubles as an icon offset from 3203 and as the suffix of the CSV text key
    /// "system" + value; SIZE is never added to the button list.
    /// </summary>
    public enum EN_TYPE
    {
        MUSIC = 0,          //0
        VOICE = 1,          //1
        ESCAPE = 2,         //2
        CHANGE_ROLE = 3,    //3
        GRAPHICS = 4,
        VIEW_LEVEL = 5,
        BUG = 6,
        COUNTRY = 7,
        EXIT = 8,
        SIZE = 9,
    }
    protected override void OnCreateUI()
    {
        List<EN_TYPE> list = new List<EN_TYPE>();
        list.Add(EN_TYPE.MUSIC);
        list.Add(EN_TYPE.VOICE);
        list.Add(EN_TYPE.ESCAPE);
        list.Add(EN_TYPE.CHANGE_ROLE);
        list.Add(EN_TYPE.GRAPHICS);
        list.Add(EN_TYPE.VIEW_LEVEL);
        list.Add(EN_TYPE.BUG);
        // COUNTRY appears only when the config JSON has countryselectCount, and EXIT only when the
        // SDK exit is not switched off and the build is official, so the list holds 7 to 9
        // entries.
        if (AppConf.ConfJson.Contains("countryselectCount"))
        {
            list.Add(EN_TYPE.COUNTRY);
        }
        if (SdkFunc.Instance.IsExitOff() == false && SConfig.IsOfficial)
        {
            list.Add(EN_TYPE.EXIT);
        }
        //底板
        FUI.SpriteWithId(WindowParent, 5009, UIWidget.Pivot.Left, new FVector4(618.5f, 372.5f, 0, 31));
        //文本
        new FUILabel(WindowParent, LSingleton<MCsv>.Instance.Str("sysSetting", null), 11101514, new FVector2(0, 182.3f), UIWidget.Pivot.Center);
        FUIButton mUIButton = null;
        FUILabel mUILabel = null;
        int mActorIconId = 3203;
        int index = 0;
        for (; index < list.Count; index++)
        {
            int typeIndex = (int)list[index];
            // Default icon is 3203 plus the type, e.g. ESCAPE gives 3205; the branches below
            // override it to reflect current state.
            mActorIconId = 3203 + typeIndex;
            if (typeIndex == (int)EN_TYPE.MUSIC)
            {
                if (LSingleton<CAudio>.Instance.IsMusicOn() == false)
                    mActorIconId = 3210;
            }
            else if (typeIndex == (int)EN_TYPE.VOICE)
            {
                if (LSingleton<CAudio>.Instance.IsVoiceOn() == false)
                    mActorIconId = 3211;
            }
            else if (typeIndex == (int)EN_TYPE.VIEW_LEVEL)
            {
                // Without a saved "view" the default 3208 stands, the same icon OnClickItem uses
                // for val 1.
                if (PlayerPrefs.HasKey("view"))
                {
                    int value = PlayerPrefs.GetInt("view");
                    if (value == 0)
                        mActorIconId = 3214;
                    else
                        mActorIconId = 3208;
                }
            }
            else if (typeIndex == (int)EN_TYPE.BUG)
            {
                mActorIconId = 3202;
            }
            else if (typeIndex == (int)EN_TYPE.GRAPHICS)
            {
                // Value 2 or no key keeps the default 3207, the same id OnClickItem uses for val
                // 2.
                if (PlayerPrefs.HasKey("graphics"))
                {
                    int value = PlayerPrefs.GetInt("graphics");
                    if (value == 0)
                        mActorIconId = 3212;
                    else if (value == 1)
                        mActorIconId = 3213;
                }
            }
            else if (typeIndex == (int)EN_TYPE.COUNTRY)
            {
                mActorIconId = 3201;
            }
            else if (typeIndex == (int)EN_TYPE.EXIT)
            {
                mActorIconId = 3209;
            }

            mUIButton = new FUIButton(WindowParent, 1047, mActorIconId);
            // With 9 entries the fifth to ninth buttons share one row spaced 110 apart, e.g. index
            // 8 gets x = -216 + 4 * 110 = 224; otherwise four per row, e.g. index 5 gets (-62.7,
            // -51.5).
            if (AppConf.ConfJson.Contains("countryselectCount") && index >= 4 && list.Count > 8)
            {
                mUIButton.LocalPosition = new Vector3(-216 + (index - 4) * 110, -51.5f);
            }
            else
                mUIButton.LocalPosition = new Vector3(-188 + (index % 4) * 125.3f, 80 - (index / 4) * 131.5f);
            // The EN_TYPE travels as the Arguments value that OnClickItem casts back.
            mUIButton.AddEvent(FEventType.OnClick, OnClickItem, (EN_TYPE)typeIndex);

            //按钮文字
            mUILabel = new FUILabel(mUIButton.GameObj, LSingleton<MCsv>.Instance.Str("system" + typeIndex), 10101614, new FVector2(0, -60));
            // For these sdktype values the BUG label is replaced by the userCenter string.
            if (SConfig.sdktype == 103 || SConfig.sdktype == 107 || SConfig.sdktype == 110 || SConfig.sdktype == 218)
            {
                if (typeIndex == (int)EN_TYPE.BUG)
                    mUILabel.text = Main.ChineseStr["userCenter"].ToString();
            }
            LUtil.UseVariable(mUILabel);
        }

        FUIButton mUICloseButton = new FUIButton(WindowParent, 3222);
        // Enlarges the close button's hit area to 80 by 80.
        mUICloseButton.BoxCollider.size = new Vector3(80, 80, 0);
        mUICloseButton.LocalPosition = new Vector3(276.69f, 176.5f);
        mUICloseButton.AddEvent(FEventType.OnClick, OnClose);
        // Starts the GM contact read now so it can finish before the help window is opened from
        // the BUG button.
        UIPlayerAsk.Instance.LoadGmInfo();
    }
    /// <summary>
    /// 不同按钮处理事件
    /// </summary>
    private void OnClickItem(object ReceiveObj, object Arguments, object backArg)
    {
        // ReceiveObj is the clicked button, used to swap its middle icon to show the new state.
        EN_TYPE type = (EN_TYPE)Arguments;
        FUIButton mUIButton = ReceiveObj as FUIButton;
        switch (type)
        {
            case EN_TYPE.MUSIC:
                // Icon ids here mirror OnCreateUI: 3210 or 3203 for music, 3211 or 3204 for voice.
                if (LSingleton<CAudio>.Instance.IsMusicOn())
                {
                    LSingleton<CAudio>.Instance.OpenMusic(false);
                    mUIButton.MiddleSprite.IconId = 3210;
                }
                else
                {
                    LSingleton<CAudio>.Instance.OpenMusic(true);
                    mUIButton.MiddleSprite.IconId = 3203;
                }
                break;
            case EN_TYPE.VOICE:
                if (LSingleton<CAudio>.Instance.IsVoiceOn())
                {
                    LSingleton<CAudio>.Instance.OpenVoice(false);
                    mUIButton.MiddleSprite.IconId = 3211;
                }
                else
                {
                    LSingleton<CAudio>.Instance.OpenVoice(true);
                    mUIButton.MiddleSprite.IconId = 3204;
                }
                break;
            case EN_TYPE.ESCAPE://脱离卡死的状态,将玩家传送到出生地
                UActorCtrl mCTRL = LSingleton<MRole>.Instance.eRole.ctrl;
                // Without a controller nothing happens; if CheckEscape refuses, a tip is shown and
                // the role is not moved.
                if (mCTRL == null)
                    return;
                //获取当前场景的出生点
                if (mCTRL.CheckEscape() == false)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("not_errorpos"), true, 1.5f);
                    return;
                }
                // The role is moved to the first born point of the current scene; a missing scene,
                // missing born array or empty array only logs a warning.
                if (LSingleton<MScene>.Instance.CurScene != null)
                {
                    Vector3[] mpos = LSingleton<MScene>.Instance.CurScene.born;
                    if (mpos != null)
                    {
                        if (mpos.Length > 0)
                            mCTRL.SetPos(mpos[0]);
                        else
                            LUtil.LogWarning("escape error, born pos count is zero" + LSingleton<MScene>.Instance.CurScene.id);
                    }
                    else
                        LUtil.LogWarning("escape error,can not find cur scene born field " + LSingleton<MScene>.Instance.CurScene.id);

                }
                else
                    LUtil.LogWarning("escape error,cur scene is null");
                break;
            case EN_TYPE.CHANGE_ROLE:
                ErrorSingleton<UIRelogin>.Instance.ReLogin();
                break;
            case EN_TYPE.GRAPHICS:
                {
                    // Cycles 0, 1, 2, 0; with no saved key val starts at 2, so the first click
                    // stores 0 and shows 3212.
                    int val = 2;
                    if (PlayerPrefs.HasKey("graphics"))
                        val = PlayerPrefs.GetInt("graphics");
                    val += 1;
                    if (val > 2)
                        val = 0;
                    PlayerPrefs.SetInt("graphics", val);
                    int iconId = 3207;
                    if (val == 0)
                        iconId = 3212;
                    else if (val == 1)
                        iconId = 3213;
                    mUIButton.MiddleSprite.IconId = iconId;
                    // Passes this window to SConfig's quality change call after the new value is
                    // saved.
                    SConfig.CallOnChangeGraphicQuality(this);
                }
                break;
            case EN_TYPE.VIEW_LEVEL:
                {
                    // Toggles val on each click; no saved key counts as 1, so the first click
                    // stores 0 and hides other actors.
                    int val = 1;// 0不显示寄雕人物，1显示寄雕人物
                    int iconId = 3208;
                    if (PlayerPrefs.HasKey("view"))
                        val = PlayerPrefs.GetInt("view");
                    if (val == 0)//显示
                    {
                        val = 1;
                        iconId = 3208;
                        LSingleton<MScene>.Instance.ShowOtherAcotor(true, LSingleton<MRole>.Instance.eRole);
                    }
                    else
                    {
                        val = 0;
                        iconId = 3214;
                        LSingleton<MScene>.Instance.ShowOtherAcotor(false, LSingleton<MRole>.Instance.eRole);
                    }
                    // The saved value is what OnCreateUI reads to choose the icon next time.
                    PlayerPrefs.SetInt("view", val);
                    mUIButton.MiddleSprite.IconId = iconId;
                }
                break;
            case EN_TYPE.EXIT:
                // Quitting happens in OnQuit once the hint window responds.
                ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
                     LoadString.quit_game,
                     OnQuit,
                     null, null, "", "", "",
                     NoMoreTipType.Default);                 
                break;
            case EN_TYPE.BUG:
                // Either branch closes the settings window afterwards.
                if (SdkFunc.Instance.IsBBSSystemOn())
                {
                    SdkFunc.Instance.ShowUserCenter();
                }
                else
                {
                    UIPlayerAsk.Instance.CreateUI();
                }
                DestoryUI();
                break;
            case EN_TYPE.COUNTRY:
                UICountry.Instance.CreateUI();
                DestoryUI();
                break;
        }
    }
    private void OnQuit(object ReceiveObj, object Arguments, object backArg)
    {
        // A true backArg ends without quitting; otherwise sdktype 203, 204 and 206 quit through
        // the SDK and the rest through Application.Quit.
        if ((bool)backArg == true)
            return;
        if (SConfig.sdktype == 203 || SConfig.sdktype == 204 || SConfig.sdktype == 206)
            SdkFunc.Instance.QuitGame();
        else
            Application.Quit();
    }
    private void OnClose(object ReceiveObj, object Arguments, object backArg)
    {
        DestoryUI();
    }
}
