/*
 * Shows a modal dialog for choosing a layer between 1 and MPata's CurLevel. The caller sets Layer
 * and SelectCallBack before CreateUI. The arrow buttons step the value by one, the max button
 * jumps to CurLevel, and each change rewrites the label. Confirm passes the label's number to the
 * callback and closes the dialog. Cancel or a press on the window background only closes it.
 */
using System;
using UnityEngine;

using CYDATO;
using FUIPivot = UIWidget.Pivot;

public class UIPata_selectLayer : TipsSingleton<UIPata_selectLayer>
{
    /// <summary>
    /// Starting value comes from the caller through Layer. The dialog then keeps it within the
    /// arrow and max limits below.
    /// </summary>
    private int miLayer;
    public int Layer
    {
        set
        {
            miLayer = value;
        }
        get
        {
            return miLayer;
        }
    }

    public delegate void OnSelected(int layer);
    private OnSelected mSelectCallBack;
    public OnSelected SelectCallBack
    {
        set
        {
            mSelectCallBack = value;
        }
        get
        {
            return mSelectCallBack;
        }
    }

    FUILabel mLayer;

    protected override void OnCreateUI()
    {
        // A press anywhere on the window parent closes the dialog without calling back.
        FUITool.AddEvent(WindowParent, FEventType.OnPress, _OnDestory);

        UnityEngine.Vector3 vecScreenScal = FUITool.GetScreenScal();
        // Screen-sized mask at 70% alpha behind the panel.
        FUISprite spMask = FUI.SpriteWithId(Center, CommonTiledMapping.bg_6, FUIPivot.Center, new FVector4(vecScreenScal.x, vecScreenScal.y, 0, 0));
        spMask.Alpha = 0.7f;

        new FUIPanel(
            Center,
            "tipsPanel",
            CommonTiledMapping.bg_26)
            { LocalScal = new Vector3(500, 344)}
        .AddCollider();

        FUI.Label(WindowParent, MCsv.Instance.Str("select_layer") + " :", 10101815,  FUIPivot.Right, new FVector2(-202, 72));
        
        var btnLeft = FUI.OneSpriteButtonWidthId(WindowParent, CommonTiledMapping.button_jt_1, new FVector4(0, 0, -80, 72));
        btnLeft.AddEvent(FEventType.OnClick, _OnLeft);

        var btnRight = FUI.OneSpriteButtonWidthId(WindowParent, CommonTiledMapping.button_jt_2, new FVector4(0, 0, 95, 72));
        btnRight.AddEvent(FEventType.OnClick, _OnRight);

        FUI.SpriteWithId(WindowParent, CommonTiledMapping.sprite_22, FUIPivot.Center, new FVector4(127, 64, 5, 72));
        // Reads miLayer at creation, so Layer must be set before CreateUI for the dialog to open
        // on the right value.
        mLayer = FUI.Label(WindowParent, miLayer.ToString(), FontSize.CButtonBig,  FUIPivot.Center, new FVector2(9, 72));

        var btnMAX = FUI.OneSpriteButtonWidthId(WindowParent, CommonTiledMapping.max, new FVector4(0, 0, 183, 72));
        btnMAX.AddEvent(FEventType.OnClick, _OnMAX);

        FUI.Label(WindowParent, MCsv.Instance.Str("cur_hightest_layer") + " :", 10101815,  FUIPivot.Right, new FVector2(-202, 11));
        FUI.Label(WindowParent, LSingleton<MPata>.Instance.CurLevel.ToString() + " " + MCsv.Instance.Str("layer"), FontSize.Content_Normal,  FUIPivot.Right, new FVector2(12, 11));

        FUIButton btnYes = new FUIButton(WindowParent,
                        CommonTiledMapping.button_2,
                       MCsv.Instance.Str("sure"), FontSize.CButtonBig);
        btnYes.SetVector2Pos(-96, -110);
        btnYes.LocalScal = new Vector3(150, 68);
        btnYes.AddEvent(FEventType.OnClick, _OnYes);

        FUIButton btnNo = new FUIButton(WindowParent,
                CommonTiledMapping.button_2,
               MCsv.Instance.Str("quxiao"), FontSize.CButtonBig);
        btnNo.SetVector2Pos(96, -110);
        btnNo.LocalScal = new Vector3(150, 68);
        btnNo.AddEvent(FEventType.OnClick, _OnNo);
    }

    private void UpdateLayerText()
    {
        mLayer.text = miLayer.ToString();
    }

    void _OnLeft(object ReceiveObj, object Arguments, object backArg)
    {
        // Decrements only while above 1, so the left arrow never takes the value below 1.
        if (miLayer <= 1)
            return;
        --miLayer;
        UpdateLayerText();
    }

    void _OnRight(object ReceiveObj, object Arguments, object backArg)
    {
        // Increments only while below CurLevel. For example, with CurLevel 10 and the value at 10,
        // the right arrow is ignored.
        if (miLayer >= LSingleton<MPata>.Instance.CurLevel)
            return;
        ++miLayer;
        UpdateLayerText();
    }

    void _OnMAX(object ReceiveObj, object Arguments, object backArg)
    {
        // Sets the value straight to CurLevel; it does nothing when the value is already at or
        // above CurLevel.
        if (miLayer >= LSingleton<MPata>.Instance.CurLevel)
            return;
        miLayer = LSingleton<MPata>.Instance.CurLevel;
        UpdateLayerText();
    }

    void _OnDestory(object ReceiveObj, object Arguments, object backArg)
    {
        DestoryUI();
    }

    void _OnYes(object ReceiveObj, object Arguments, object backArg)
    {
        // Without a callback the error is logged and the dialog still closes, so the player is not
        // left stuck in it.
        if (mSelectCallBack == null)
        {
            LUtil.LogError("on pata yes, but call back is null");
            DestoryUI();
            return;
        }
        // Parses the label rather than reading miLayer. This gives the same number because every
        // change writes miLayer.ToString() to the label.
        mSelectCallBack(Int32.Parse(mLayer.text));
        DestoryUI();
    }


    void _OnNo(object ReceiveObj, object Arguments, object backArg)
    {
        DestoryUI();
    }
}
