/*
 * Builds the login screen in a singleton UI window and turns its button presses into SDK and
 * server-center calls. CreateUIBase chooses the layout: when SConfig.sdktype is 230 it shows
 * either the QQ/WX platform buttons (before SDK login) or the full login screen, each under a
 * replaceable loginUIRoot. For any other type it draws the logo, server caption, optional account
 * and forum links and the login button straight onto WindowParent, then starts SDK login if
 * needed. Press handlers act when backArg is true and otherwise only play a scale animation.
 * loginBtn is shared with LoginButtonGrey, and serverLabel with OnChangeCurServer, which rewrites
 * the server caption.
 */
using System;
using Utility;
using System.IO;
using CYDATO;
using UnityEngine;

public class UILogin : UISingleton<UILogin>
{
    GameObject loginUIRoot;
    FUILabel mLbRecommendServer;
    FUICheckBox mCheckPsw;    
    FUIInput accountIp;
    FUIInput pwdIp;
    FUIButton loginBtn;
    FUILabel versionLabel = null;

    /// <summary>
    /// Returns the ColorToAlpha tween, cast to uint because the override's return type is uint.
    /// </summary>
    protected override uint OnActiveTween()
    {
        return (uint)FUITweenType.ColorToAlpha;
    }

	/// <summary>
	/// Closes the UIMomentLoad overlay opened by loginOnPressWithPlaform before the layout is
	/// rebuilt, so it does not stay over the new buttons.
	/// </summary>
	public void RefreshUI()
	{
        LSingleton<UIMomentLoad>.Instance.DestoryUI();

        CreateUIBase();
	}

    protected override void OnCreateUI()
    {
        CreateUIBase();
    }

    FUILabel serverLabel = null;

    /// <summary>
    /// Does nothing unless serverLabel exists, and only the non-230 branch of CreateUIBase sets it.
    /// </summary>
    public void OnChangeCurServer()
    {
        LUtil.Log("OnChangeCurServer in:=======>>" + (LSingleton<MCenterServer>.Instance.GetCurServerInfo() == null ? "null" : "not null"));
        if (serverLabel != null)
        {
            LUtil.Log("OnChangeCurServer serverLabel != null:=======>>" + (LSingleton<MCenterServer>.Instance.GetCurServerInfo() == null ? "null" : "not null"));
            EServerInfo ser = LSingleton<MCenterServer>.Instance.GetCurServerInfo();
            // Built the same way as the caption in CreateUIBase; a null server leaves an empty
            // title between the markup tags, so the two texts must be changed together.
            serverLabel.text = LSingleton<MCsv>.Instance.Str("loginServer") + " [13102315]" + (ser != null ? ser.title : "") + "[-] [13101415]" + LSingleton<MCsv>.Instance.Str("click_server") + "[-]";
        }
    }

    public void CreateUIBase()
    {
        // With SDK type 230 the layout follows the SDK login state: before login only the platform
        // buttons appear and an automatic login starts; once logged in, the full screen is built.
        if (230 == SConfig.sdktype)
        {
            if (!SdkFunc.Instance.IsLogined)
            {                
                CreateLoginUIBefore();
                LUtil.Log("UiLoginCreateUI---Login!!!!!!!!!!!!!!!!");
                SdkFunc.Instance.LoginAuto();                
            }
            else
            {                
                CreateLoginUI();
            }
        }
        else
        {
            // Every widget in this branch hangs directly on WindowParent rather than loginUIRoot,
            // so the root replacement in CreateLoginUIBefore and CreateLoginUI never removes them.
            LSingleton<CCenterServer>.Instance.ReLoginClear();

            Texture tex = AppConf.LogoTexture as Texture;

            if (tex == null) LUtil.LogError("Error logo");
            else
            {
                FUISprite Logo = FUISprite.Create(WindowParent, tex);

                if (Logo != null)
                {
                    // Fixed 400x200 logo size here, whereas CreateLoginUI takes the size from
                    // SdkFunc.LogoRange.
                    Logo.LocalScal = new Vector3(400, 200, 1);
                    Logo.LocalPosition = new Vector3(0, 200, 0);
                }
            }

            FUIButton refreshBtn = FUI.OneSpriteButtonWidthId(WindowParent, 3059, new FVector4(0,0 , -20,-155));
            refreshBtn.AddEvent(FEventType.OnClick, OnChangeServer, null);
            LUtil.Log("MCenterServer.Instance.GetCurServerInfo():====draw creat===");
            EServerInfo ser = LSingleton<MCenterServer>.Instance.GetCurServerInfo();
            // Kept in the serverLabel field so OnChangeCurServer can rewrite this caption later.
            serverLabel = new FUILabel(refreshBtn.GameObj, LSingleton<MCsv>.Instance.Str("loginServer") + " [13102315]" + (ser != null ? ser.title : "") + "[-] [13101415]" + LSingleton<MCsv>.Instance.Str("click_server") + "[-]", 13101815, null, UIWidget.Pivot.TopLeft);

            // The account and forum links are shown only when the SDK does not switch them off.
            // Each gets an underline as wide as its label's x scale, placed 20 units below it and
            // one z unit less than the button's back sprite.
            if (!SdkFunc.Instance.IsSwitchAccountOff())
            {
                FUIButton AccountBtn = FUI.OneSpriteButtonWidthId(WindowParent, 3059, new FVector4(200, 56, -500, -280));
                FUILabel accountLabel = FUI.Label(AccountBtn.GameObj, LSingleton<MCsv>.Instance.Str("click_account"), 13102315, UIWidget.Pivot.TopLeft);
                FUISprite click_account_underline = FUI.SpriteWithId(AccountBtn.GameObj, 3085, UIWidget.Pivot.TopLeft, new FVector4(accountLabel.LocalScal.x, 1, 0, 0));
                click_account_underline.transform.localPosition = new Vector3(0, -20, AccountBtn.BackSprite.transform.localPosition.z - 1);
                AccountBtn.AddEvent(FEventType.OnClick, OnChangeAccount, null);
            }            

            if (!SdkFunc.Instance.IsOfficialBBSOff())
            {                
                FUIButton bbsBtn = FUI.OneSpriteButtonWidthId(WindowParent, 3059, new FVector4(200, 56, 500, -280));
                FUILabel bbsLabel = FUI.Label(bbsBtn.GameObj, LSingleton<MCsv>.Instance.Str("click_bbs"), 13102315, UIWidget.Pivot.TopLeft);
                // For SDK types 103 and 107 the label reads the userCenter string instead. The
                // underline is sized after this line, so its width matches the replaced text.
                if(SConfig.sdktype ==103 || SConfig.sdktype==107)
                    bbsLabel.text = Main.ChineseStr["userCenter"].ToString();
                FUISprite click_bbs_underline = FUI.SpriteWithId(bbsBtn.GameObj, 3085, UIWidget.Pivot.TopLeft, new FVector4(bbsLabel.LocalScal.x, 1, 0, 0));
                click_bbs_underline.transform.localPosition = new Vector3(0, -20, bbsBtn.BackSprite.transform.localPosition.z - 1);
                bbsBtn.AddEvent(FEventType.OnClick, OnEnterBbs, null);
            }            

            loginBtn = new FUIButton(WindowParent, 7059, LSingleton<MCsv>.Instance.Str("landing_login"), 13102315);
            loginBtn.LocalPosition = new Vector3(0, -280);
            // Registered for OnPress rather than OnClick, so loginOnPress receives both press and
            // release and tells them apart by backArg.
            loginBtn.AddEvent(FEventType.OnPress, loginOnPress, null);
            CScene.Change2SelectServerScene();


            // Login is requested only after the screen is built, and only when the SDK reports no
            // login yet.
            if (!SdkFunc.Instance.IsLogined)
            {
                LUtil.Log("UiLoginCreateUI---Login!!!!!!!!!!!!!!!!");
                SdkFunc.Instance.Login();
            }

            // Local label, not the versionLabel field that the 230-branch layouts reuse.
            FUILabel lbVersion = new FUILabel(BottomRight, LoadString.version + SConfig.BundleVersion, 13101815, new FVector2(-20, 0), UIWidget.Pivot.BottomRight);
            lbVersion.LocalScal = new Vector3(21, 21, 1);
        }


    }




    /// <summary>
    /// Destroys the previous root at once, so the platform buttons and the full login screen never
    /// exist together. Each platform button passes its TxPlatformType as Arguments to
    /// loginOnPressWithPlaform.
    /// </summary>
    public void CreateLoginUIBefore()
    {
        if (loginUIRoot != null)
        {
            GameObject.DestroyImmediate(loginUIRoot);
        }
        loginUIRoot = FUITool.AddEmptyObject(WindowParent, "UILoginBefore");
        FUIButton qqBtn = new FUIButton(loginUIRoot, 100700002, "", -1);
        qqBtn.LocalPosition = new Vector3(-200, -215);
        qqBtn.AddEvent(FEventType.OnPress, loginOnPressWithPlaform, TxPlatformType.QQ);

        FUIButton wxBtn = new FUIButton(loginUIRoot, 100700001, "", -1);
        wxBtn.LocalPosition = new Vector3(210, -215);
        wxBtn.AddEvent(FEventType.OnPress, loginOnPressWithPlaform, TxPlatformType.WX);


        // Created once and kept across layout swaps, because it hangs on BottomRight and not on
        // loginUIRoot.
        if (versionLabel == null)
        {
            versionLabel = new FUILabel(BottomRight, LoadString.version + SConfig.BundleVersion, 13101815, new FVector2(-20, 0), UIWidget.Pivot.BottomRight);
            versionLabel.LocalScal = new Vector3(21, 21, 1);
        }
        
    }

    /// <summary>
    /// Same as the non-230 layout of CreateUIBase, but built under a fresh loginUIRoot. There is no
    /// forum link, and the account link is always shown.
    /// </summary>
    public void CreateLoginUI()
    {
        if (loginUIRoot != null)
        {
            GameObject.DestroyImmediate(loginUIRoot);
        }
        loginUIRoot = FUITool.AddEmptyObject(WindowParent, "UILogin");
        Texture tex = AppConf.LogoTexture as Texture;

        if (tex == null) LUtil.LogError("Error logo");
        else
        {
            FUISprite Logo = FUISprite.Create(loginUIRoot, tex);

            if (Logo != null)
            {
                // LogoRange() supplies the width at index 0 and the height at index 1.
                Logo.LocalScal = new Vector3(SdkFunc.Instance.LogoRange()[0], SdkFunc.Instance.LogoRange()[1], 1);
                Logo.LocalPosition = new Vector3(0, 200, 0);
            }
        }




        FUIButton refreshBtn = FUI.OneSpriteButtonWidthId(loginUIRoot, 3059, new FVector4(0, 0, -20, -155));
        refreshBtn.AddEvent(FEventType.OnClick, OnChangeServer, null);
        EServerInfo ser = LSingleton<MCenterServer>.Instance.GetCurServerInfo();
        // The caption is not stored in serverLabel, so OnChangeCurServer leaves it unchanged in
        // this layout.
        new FUILabel(refreshBtn.GameObj, LSingleton<MCsv>.Instance.Str("loginServer") + " [13102315]" + (ser != null ? ser.title : "") + "[-] [13101415]" + LSingleton<MCsv>.Instance.Str("click_server") + "[-]", 13101815, null, UIWidget.Pivot.TopLeft);


        FUIButton AccountBtn = FUI.OneSpriteButtonWidthId(loginUIRoot, 3059, new FVector4(200, 56, -500, -280));
        FUILabel accountLabel = FUI.Label(AccountBtn.GameObj, LSingleton<MCsv>.Instance.Str("click_account"), 13102315, UIWidget.Pivot.TopLeft);        
        FUISprite click_account_underline = FUI.SpriteWithId(AccountBtn.GameObj,3085,UIWidget.Pivot.TopLeft,new FVector4(accountLabel.LocalScal.x,1,0,0));
        click_account_underline.transform.localPosition = new Vector3(0, -20, AccountBtn.BackSprite.transform.localPosition.z-1);

        AccountBtn.AddEvent(FEventType.OnClick, OnChangeAccount, null);

        loginBtn = new FUIButton(loginUIRoot, 7059, LSingleton<MCsv>.Instance.Str("landing_login"), 13102315);
        loginBtn.LocalPosition = new Vector3(0, -280);
        loginBtn.AddEvent(FEventType.OnPress, loginOnPress, null);
        CScene.Change2SelectServerScene();


        if (versionLabel == null)
        {
            versionLabel = new FUILabel(BottomRight, LoadString.version + SConfig.BundleVersion, 13101815, new FVector2(-20, 0), UIWidget.Pivot.BottomRight);
            versionLabel.LocalScal = new Vector3(21, 21, 1);
        }
    }


    /// <summary>
    /// With true the login button is disabled while SDK verification runs. With false (the default)
    /// it is re-enabled and the loading overlay is closed. It only logs an error when no layout has
    /// created loginBtn.
    /// </summary>
    public void LoginButtonGrey( bool isGrey = false)
    {
        if(loginBtn==null)
        {
            LUtil.LogError("LoginButtonGrey loginBtn is null");
            return;
        }

        if (isGrey)
            loginBtn.Enable = false;
        else
        {
            loginBtn.Enable = true;
            LSingleton<UIMomentLoad>.Instance.DestoryUI();
        }
    }

    /// <summary>
    /// index is parsed with Convert.ToInt32, so text that is not a number throws. A stored password
    /// is filled in masked; an empty one leaves the field as plain text. Each field is updated only
    /// if it and its GameObject exist.
    /// </summary>
    public void OnSelect(string index, FUIButton selectButton)
    {
        EAccountInfo accountInfo = LSingleton<MCacheInfo>.Instance.GetUser(Convert.ToInt32(index));
        if (accountIp != null && accountIp.GameObj != null)
        {
            accountIp.text = (accountInfo.account);
        }
        if (pwdIp != null && pwdIp.GameObj != null)
        {
            if (string.IsNullOrEmpty(accountInfo.password))
            {
                pwdIp.text = ("");
                pwdIp.InputComponent.label.password = false;
            }
            else
            {
                pwdIp.text = (accountInfo.password);
                pwdIp.InputComponent.label.password = true;
            }
        }
    }

    public void loginOnPress(object ReceiveObj, object Arguments, object backArg)
    {
        // A backArg that is not a bool counts as a release, so only a boxed true starts a login.
        bool downorup = backArg is bool ? (bool)backArg : false;
        if (downorup)
        {
            // A changed package blocks login; the box's handler, QuitAppOnPress, only closes the
            // box.
            if (SConfig.IsChangePackage)
            {
                ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(Main.ChineseStr["packUpdate"].ToString(), QuitAppOnPress, null, "", "", 0);
                return;
            }
            // Server-list SDKs verify the user themselves. The button stays disabled until
            // LoginButtonGrey(false) is called.
            if (SdkFunc.Instance.IsServerListSDK())
            {
                UILogin.Instance.LoginButtonGrey(true);
                SdkFunc.Instance.VerifyUserInfo();
            }
            else
            {
                // Needs a current server; without one the user is asked to choose a server.
                EServerInfo curSer = LSingleton<MCenterServer>.Instance.GetCurServerInfo();
                if (curSer == null)
                {
                    ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("click_server"), QuitAppOnPress, null, "", "", 0);
                    return;
                }
                // The server id and the press Arguments go to CCenterServer, which checks the
                // server's status.
                LSingleton<CCenterServer>.Instance.GetServerStatus(curSer.id, true, Arguments);
            }
        }
        else
        {
            // The release path expects the sender to be the FUIButton that was pressed.
            FUIButton btn = (FUIButton)ReceiveObj;
            FUITool.UIAnimation(btn.transform, (uint)FUITweenType.Scale);
        }
    }

    public void loginOnPressWithPlaform(object ReceiveObj, object Arguments, object backArg)
    {
        bool downorup = backArg is bool ? (bool)backArg : false;
        if (downorup)
        {
            // In the Windows editor the SDK is bypassed: login is reported as successful and the
            // layout is rebuilt at once.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                SdkFunc.Instance.OnLogin(true);
                RefreshUI();
                return;
            }
            // Arguments is the TxPlatformType bound when the button was created. It is stored on
            // MTencentInfo before Login is called, then the loading overlay is shown.
            TxPlatformType type = (TxPlatformType)Arguments;
            MTencentInfo.Instance.PlatformType = (int)type;
            SdkFunc.Instance.Login();
            LSingleton<UIMomentLoad>.Instance.Create(5);
        }
        else
        {
            FUIButton btn = (FUIButton)ReceiveObj;
            FUITool.UIAnimation(btn.transform, (uint)FUITweenType.Scale);
        }
    }

	/// <summary>
	/// Despite the name, this only closes the message box; OnSureExit is the handler that quits the
	/// application.
	/// </summary>
	public void QuitAppOnPress(object ReceiveObj, object Arguments, object backArg)
	{
        ErrorSingleton<UIMessageBox>.Instance.DestoryUI();
	}

    private void OnSureExit(object ReceiveObj, object Arguments, object backArg)
    {
        Application.Quit();
    }

    /// <summary>
    /// Acts only on release. Arguments must be a boxed bool: true turns the top sprite to 180
    /// degrees, false turns it back to 0. A non-bool value throws on unboxing.
    /// </summary>
    public void popupListBtnOnPress(object ReceiveObj, object Arguments, object onpress)
    {
        FUIButton btn = ReceiveObj as FUIButton;
        if (!(bool)onpress)
        {
            if ((bool)Arguments)
            {
                btn.TopSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            }
            else
            {
                btn.TopSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            }
        }
    }

	
	/// <summary>
	/// Server-list SDKs show their own server picker. Otherwise the list is requested for the page
	/// UISelectedServer is currently on.
	/// </summary>
	private void OnChangeServer(object ReceiveObj, object Arguments, object backArg)
	{
        if (SdkFunc.Instance.IsServerListSDK())
        {
            SdkFunc.Instance.ChangeServer();
        }
        else
        {
            LSingleton<CCenterServer>.Instance.GetServerList(UISelectedServer.Instance.currentPage);
        }
	}

    private void OnChangeAccount(object ReceiveObj, object Arguments, object backArg)
    {       
        SdkFunc.Instance.SwtichAccount();
    }

    private void OnEnterBbs(object ReceiveObj, object Arguments, object backArg)
    {
        SdkFunc.Instance.ShowUserCenter();
    }

    /// <summary>
    /// Writes into the account field only when it and its GameObject exist.
    /// </summary>
    public void SetInput(string txt)
    {
        if (accountIp != null && accountIp.GameObj != null) accountIp.text = txt;
    }
}
