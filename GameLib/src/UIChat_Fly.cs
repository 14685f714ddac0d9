/*
 * Builds a window for sending a paid chat message. It has a dimmed full-screen backdrop, an input
 * limited to MAX_CHAT characters, a diamond cost read from cost entry 10021, and a send button.
 * Releasing the button checks for text and enough diamonds, then opens a confirmation that carries
 * the cost. On confirmation, OnFlySure sends the text through CChat, clears the input and shows
 * the spent amount. OnDone then closes the window and reports success.
 */
using UnityEngine;
using CYDATO;

/// <summary>
/// Describe: chat fly window
/// </summary>
public class UIChat_Fly : TipsSingleton<UIChat_Fly>
{
    FUIButton mBtnSend = null;
    FUIButton mBtnClose = null;
    FUIInput mInput = null;
    /// <summary>
    /// Applied as the input's maxChars, so at most 30 characters can be typed.
    /// </summary>
    const int MAX_CHAT = 30;

    //---------------------------------------------------------
    protected override void OnDestoryUI()
    {
        mBtnSend = null;
        mBtnClose = null;
    }

    //---------------------------------------------------------
    protected override void OnCreateUI()
    {
        Vector3 vScreen = FUITool.GetScreenScal();

        // Sized to the screen scale and set to 70% alpha, so it covers the whole view behind the
        // window.
        FUISprite sprBlack = FUI.SpriteWithId(WindowParent, 5010, FUI.Pivot.LeftTop, new FVector4(vScreen.x, vScreen.y, 0, 0));
        sprBlack.Alpha = 0.7f;
        FUISprite sprBg = FUI.SpriteWithId(WindowParent, 5016, FUI.Pivot.LeftTop, new FVector4(600, 300, 0, 0));
        sprBg.AddCollider();

        //line
        FUISprite sprLine = FUI.SpriteWithId(WindowParent, 5004, FUI.Pivot.LeftTop, new FVector4(520, 80, 0, 76));


        FUI.SpriteWithId(WindowParent, 3078, FUI.Pivot.LeftTop, new FVector4(0, 0, -223, 76));

        Vector3 vInput = new Vector3(400, 74, 1);
        mInput = new FUIInput(WindowParent, 10102315, vInput, LSingleton<MCsv>.Instance.Str("chat_input_fly"));
        mInput.LocalPosition = new Vector3(10, 76);
        mInput.BoxColliderEx.center = new Vector3(24, 0, mInput.BoxColliderEx.center.z);
        mInput.BoxColliderEx.size = new Vector3(450, 80, 0);
        mInput.InputComponent.maxChars = MAX_CHAT;

        FUI.Label(WindowParent, LSingleton<MCsv>.Instance.Str("chat_fly_tips"), 10102015, FUI.Pivot.Center, new FVector2(-200, 0));

        FUI.SpriteWithId(WindowParent, 3023, FUI.Pivot.LeftTop, new FVector4(0, 0, 110, 0));
        // Uses the same cost entry 10021 that OnSend checks, so the shown price and the charged
        // price come from one place.
        FUI.Label(WindowParent, "X" + LSingleton<MCsv>.Instance.Cost(10021).ToString(), 10102315, FUI.Pivot.Center, new FVector2(140, 0));

        mBtnSend = new FUIButton(WindowParent, 3073, LSingleton<MCsv>.Instance.Str("send"), 11102315);
        mBtnSend.LocalPosition = new Vector3(0, -80, 0);
        // Registered for OnPress, so the handler runs on both press and release, with the pressed
        // flag in backArg.
        mBtnSend.AddEvent(FEventType.OnPress, OnSend, null);

    }
    
    private void OnSend(object ReceiveObj, object Arguments, object backArg)
    {
        // True when the button goes down, which only plays the animation. False on release, which
        // runs the send checks.
        bool bPress = (bool)backArg;
        if (bPress)
        {
            FUITool.UIAnimation(((FUIButton)ReceiveObj).transform, 7);
        }
        else
        {
            var strInput = mInput.text;
            if (string.IsNullOrEmpty(strInput))
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("chat_input_before"), true, 1.5f);
                return;
            }
            int iCost = LSingleton<MCsv>.Instance.Cost(10021);
            // Without enough diamonds this returns before opening the confirmation, and the window
            // stays open.
            if (!SCommon.MoneyCostEnough(SCommon.Money.diamond, iCost))
            {
               
                return;
            }
            // Passes iCost as the hint's argument, which comes back to OnFlySure as Arguments.
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("chat_fly_sure", iCost.ToString()), OnFlySure, iCost, null, "", "", "", NoMoreTipType.ChatFly);
        }
    }
    

    private void OnFlySure(object ReceiveObj, object Arguments, object backArg)
    {
        // Proceeds only when backArg is false. The text is read again here at confirmation time,
        // not taken from the moment send was released.
        if (!(bool)backArg)
        {
            LSingleton<CChat>.Instance.Speak_Fly(mInput.text);
            mInput.text = "";

            // Arguments is the iCost passed at confirmation and is shown negated, so a cost of 50
            // appears as -50. OnDone is handed over as the callback.
            LSingleton<UIExpendTips>.Instance.Show(UIExpendTips.ExpendType.Diamond, - (int)Arguments, new Vector3(0, -80f, 0), OnDone);
        }
    }

    private void OnDone()
    {
        // Closes the window first, then shows the success message.
        DestoryUI();
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("chat_fly_send_ok"), false, 1.5f);
    }


   

}
