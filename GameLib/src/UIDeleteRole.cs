/*
 * Shows a confirmation dialog that makes the player type a phrase before a role is deleted. The
 * caller sets RoleID and then calls CreateUI. OnSure compares the typed text with the localized
 * "dr_correct" string. On an exact match it asks CRole to delete that role and closes the dialog.
 * On any other text it shows a 1.5-second error tip and leaves the dialog open.
 */
using System;
using UnityEngine;
using CYDATO;

public class UIDeleteRole : TipsSingleton<UIDeleteRole>
{
    private FUIInput mIp;

    public uint RoleID = 0;

    protected override void OnCreateUI()
    {
        FUISprite mask = FUI.SpriteWithId(WindowParent, 5010, UIWidget.Pivot.Center, new FVector4(FUITool.GetScreenScal().x, FUITool.GetScreenScal().y, 0, 0));
        mask.Alpha = 0.5f;

        // The collider matches the 500 by 250 background sprite created on the next line.
        FUITool.AddCollider(Center).size = new Vector3(500.0f, 250.0f, 1.0f);
        FUI.SpriteWithId(WindowParent, 3070, UIWidget.Pivot.Center, new FVector4(500.0f, 250.0f, 0, 0));

        FUIButton vbtn = new FUIButton(WindowParent, 3222, "", -1);
        vbtn.SetVector2Pos(218.0f, 90.0f);
        vbtn.AddEvent(FEventType.OnClick, OnClose);

        mIp = new FUIInput(WindowParent, 5004, 10102315, MCsv.Instance.Str("dr_default"));
        mIp.Sprite.LocalScal = new Vector3(214.0f, 50.0f);
        mIp.Sprite.SetVector2Pos(68.0f, 0.0f);
        mIp.SetVector2Pos(-65.0f, 0);
        mIp.Label.MaxWidth = 150;

        FUI.Label(WindowParent, MCsv.Instance.Str("dr_content"), 10102315, UIWidget.Pivot.Center, new FVector2(0, 56.0f));
        FUIButton submit = new FUIButton(WindowParent, 3073, MCsv.Instance.Str("sure_qr"), 11102315);

        submit.SetVector2Pos(0.0f, -65.0f);

        submit.AddEvent(FEventType.OnClick, OnSure);

    }


    void OnClose(System.Object ReceiveObj, System.Object Arguments, System.Object backArg)
    {
        DestoryUI();
    }

    protected override void OnDestoryUI()
    {

        base.OnDestoryUI();
        // This runs after both the close button and a successful delete, so the role selection
        // list is rebuilt either way.
        UISingleton<UISelectedRole>.Instance.Refresh();

    }

    void OnSure(System.Object ReceiveObj, System.Object Arguments, System.Object backArg)
    {
        // This is an exact, case-sensitive string comparison, so any difference, including extra
        // spaces, counts as wrong.
        if (mIp.text != MCsv.Instance.Str("dr_correct"))
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(MCsv.Instance.Str("dr_error"), true, 1.5f);
        }
        else
        {
            LSingleton<CRole>.Instance.DeleteRole(RoleID);
            DestoryUI();
        }
    }


}
