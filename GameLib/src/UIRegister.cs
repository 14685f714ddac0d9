/*
 * Builds a registration panel with an account box pre-filled with a random name, two masked
 * password boxes, a register button and a back button. The register handler checks that both
 * passwords match and that a server is selected, then sends the account, the first password and
 * the server id through CCenterServer.Regist. The back button recreates the login panel and then
 * closes this one. Closing the panel nulls only pwdIp, which ClearPassWord checks before touching
 * it.
 */
using System;
using CYDATO;
using UnityEngine;

/// <summary>
/// Register panel: account plus a password typed twice.
/// </summary>
public class UIRegister : UISingleton<UIRegister>
{
    FUIInput pwdIp;
    FUIInput pwdIp2;
    FUIInput accountIp;

    /// <summary>
    /// The base class receives the opening tween as the uint value of FUITweenType.ExplodeTowards.
    /// </summary>
    protected override uint OnActiveTween()
    {
        return (uint)FUITweenType.ExplodeTowards;
    }

    protected override void OnCreateUI()
    {
        FUI.SpriteWithId(WindowParent, 7049, UIWidget.Pivot.TopLeft, new FVector4(834, 498, 0, 0));

        FUILabel title1 = new FUILabel(WindowParent, LSingleton<MCsv>.Instance.Str("registerAccount"), 12101815, new FVector2(-172.6f, 147.4f), UIWidget.Pivot.TopLeft);
        LUtil.UseVariable(title1);


        FUI.SpriteWithId(WindowParent, 7054, UIWidget.Pivot.TopLeft, new FVector4(343, 84, 82.7f, 159.8f));
        FUILabel suggest1 = new FUILabel(WindowParent, LSingleton<MCsv>.Instance.Str("register_tip_account"), 10102015, new FVector2(-83.7f, 105.7f), UIWidget.Pivot.Center);


        accountIp = new FUIInput(WindowParent, 12102315, new Vector3(300, 30), "");
        accountIp.LocalPosition = new Vector3(80, 150.5f, 0);
        // Room for the 6-character random default and user edits up to 15.
        accountIp.InputComponent.maxChars = 15;
        // The random text is set before the user can type, so the account box is never empty when
        // the panel opens.
        accountIp.text = RandonInput(6);

        FUIButton randon = new FUIButton(WindowParent, 3073, LSingleton<MCsv>.Instance.Str("randon_account"), 12102315);
        randon.SetVector2Pos(325.4f, 157.14f);
        // Pressing random replaces whatever the user typed with six new random characters.
        randon.AddEvent(FEventType.OnClick, OnRandonAccount, null);


        FUILabel title2 = new FUILabel(WindowParent, LSingleton<MCsv>.Instance.Str("registerPwd"), 12101815, new FVector2(-172.6f, 47.9f), UIWidget.Pivot.TopLeft);
        LUtil.UseVariable(title2);

        FUI.SpriteWithId(WindowParent, 7054, UIWidget.Pivot.TopLeft, new FVector4(343, 84, 82.7f, 58.2f));
        FUILabel suggest2 = new FUILabel(WindowParent, LSingleton<MCsv>.Instance.Str("register_tip_password"), 10102015, new FVector2(-82.4f, 3.8f), UIWidget.Pivot.Center);

        pwdIp = new FUIInput(WindowParent, 12102315, new Vector3(300, 30), "");
        pwdIp.LocalPosition = new Vector3(80, 56, 0);
        // Both password boxes are masked and accept up to 20 characters, five more than the
        // account box.
        pwdIp.InputComponent.isPassword = true;
        pwdIp.InputComponent.maxChars = 20;



        FUILabel title3 = new FUILabel(WindowParent, LSingleton<MCsv>.Instance.Str("registerSurePwd"), 12101815, new FVector2(-172.6f, -51.39f), UIWidget.Pivot.TopLeft);
        LUtil.UseVariable(title3);

        FUI.SpriteWithId(WindowParent, 7054, UIWidget.Pivot.TopLeft, new FVector4(343, 84, 82.7f, -42.2f));
        FUILabel suggest3 = new FUILabel(WindowParent, LSingleton<MCsv>.Instance.Str("register_tip_password"), 10102015, new FVector2(-82.4f, -96.5f), UIWidget.Pivot.Center);

        pwdIp2 = new FUIInput(WindowParent, 12102315, new Vector3(300, 30), "");
        pwdIp2.LocalPosition = new Vector3(80, -50.3f, 0);
        pwdIp2.InputComponent.isPassword = true;
        pwdIp2.InputComponent.maxChars = 20;


        FUIButton registBtn = new FUIButton(WindowParent, 7059, LSingleton<MCsv>.Instance.Str("landing_login"), 12102315);
        registBtn.LocalPosition = new Vector3(0, -158);
        // Only the first password box goes into the request; the second is compared in
        // loginOnPress.
        UILandingCommon.UILoginArg arg = new UILandingCommon.UILoginArg();
        arg.accountInput = accountIp.InputComponent;
        arg.pwdInput = pwdIp.InputComponent;
        arg.destroyPanelHandle = DestoryUI;
        // The handler receives the pressed state in backArg: true plays the scale animation and
        // false runs the checks.
        registBtn.AddEvent(FEventType.OnPress, loginOnPress, arg);

        FUIButton backBtn = FUI.OneSpriteButtonWidthId(WindowParent, 3059, new FVector4(220, 56, -500, -300));
        FUISprite backSpr = FUI.SpriteWithId(backBtn.GameObj, 7037, UIWidget.Pivot.TopLeft, null);
        // The arrow sprite sits 50 units left of the button's origin, with a z one less than the
        // button's background sprite.
        backSpr.transform.localPosition = new Vector3(0 - 50, 0, backBtn.BackSprite.transform.localPosition.z - 1);
        FUI.Label(backBtn.GameObj, LSingleton<MCsv>.Instance.Str("back"), 12102315);
        UILandingCommon.UIChangePanelArg harg = new UILandingCommon.UIChangePanelArg();
        // Back rebuilds the login screen and closes this panel.
        harg.createPanelHandle = UILogin.Instance.CreateUI;
        harg.destroyPanelHandle = DestoryUI;
        backBtn.AddEvent(FEventType.OnPress, UILandingCommon.UILandingLogic.changePanelOnPress, harg);


    }

    public void loginOnPress(object ReceiveObj, object Arguments, object backArg)
    {

        // Acts on release. Registration is sent only when both password boxes match exactly.
        if (!(bool)backArg)
        {
            // This is exact string equality, so two empty boxes count as matching and are still
            // sent if a server is selected.
            if (pwdIp.text != pwdIp2.text)
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("error_two_pwd_not_the_same"), true, 1.5f);
            }
            else if (LSingleton<MCenterServer>.Instance.GetCurServerInfo() == null)
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("click_server"), true, 1.5f);
            }
            else
            {
                // Arguments is the UILoginArg built in OnCreateUI. If the cast yields null,
                // nothing is sent and no message is shown.
                UILandingCommon.UILoginArg arg = Arguments as UILandingCommon.UILoginArg;
                if (arg != null) LSingleton<CCenterServer>.Instance.Regist(arg.accountInput.text, arg.pwdInput.text, LSingleton<MCenterServer>.Instance.GetCurServerInfo().id);
            }
        }
        else
        {
            // ReceiveObj must be the pressed FUIButton, because the direct cast throws for any
            // other type.
            FUIButton btn = (FUIButton)ReceiveObj;
            FUITool.UIAnimation(btn.transform, (uint)FUITweenType.Scale);
        }
    }

    /// <summary>
    /// Each character is a digit about one time in three, otherwise a lowercase letter.
    /// Range(int,int) leaves out the top value, so digits are 0-8 and letters 'a'-'y'; for example,
    /// length 6 might give "k3dqa7".
    /// </summary>
    private string RandonInput(int length)
    {
        string r = "";
        // A length of zero returns the empty string.
        for (int i = 0; i < length; i++)
        {
            // The digit branch appends an int, which concatenation writes as its decimal text. The
            // letter branch casts to char, so a draw of 107 adds 'k' rather than "107".
            if (UnityEngine.Random.Range(1, 4) == 1)
                r += UnityEngine.Random.Range(0, 9);
            else
                r += (char)UnityEngine.Random.Range(97, 122);
        }
        return r;
    }

    private void OnRandonAccount(object ReceiveObj, object Arguments, object backArg)
    {
        // The old account text is discarded, including any user edits.
        accountIp.text = RandonInput(6);
    }

    protected override void OnDestoryUI()
    {
        // accountIp and pwdIp2 keep their references after the panel closes.
        pwdIp = null;
    }

    public void ClearPassWord()
    {
        // Clears the first password label only; pwdIp is null after close, so nothing happens
        // then.
        if (pwdIp != null) pwdIp.Label.text = "";
    }
}
