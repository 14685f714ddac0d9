/*
 * Builds the experience exchange window from the player's current experience in MRole. It shows a
 * bar filled against a cap of 10,000,000, a short text of the amount, and a line with how much
 * experience converts into how much reward at ten to one. The exchange button is wired to
 * OnExchange only when at least 10 experience is held, and OnQuit closes the window.
 */
using CYDATO;
using System;
using System.IO;

using UnityEngine;
using LumenWorks.Framework.IO.Csv;
using Utility;

public class UIExpExchange : UISingleton<UIExpExchange> {

	protected override void OnCreateUI() {
		FUIPanel back_panel = new FUIPanel(WindowParent, "main", 5009);
		back_panel.LocalPosition = new Vector3(0, 0, 0);
        back_panel.LocalScal = new Vector3(605,600);
		
		//quit button
		FUIButton btnQuitPanel = new FUIButton(back_panel.GameObj, 3222, "");
        btnQuitPanel.LocalPosition = new Vector3(270, 257, 0);
        btnQuitPanel.AddEvent(FEventType.OnPress, OnQuit);

        new FUILabel(back_panel.GameObj, LSingleton<MCsv>.Instance.Str("expexchange1"), 12102314, new FVector2(0, 265), UIWidget.Pivot.TopLeft);
        
        FUIPanel contentPanel = new FUIPanel(back_panel.GameObj, "back",5004);
        contentPanel.LocalPosition = new Vector3(0, -20);
        contentPanel.LocalScal = new Vector3(500,475);

        FUISprite lightSprite = FUISprite.Create(contentPanel.GameObj, 5006, new FVector2(0, 240));
        lightSprite.LocalScal = new Vector3(600,15);

        String exp = "";

        // Values below 10000 show in full; larger ones are divided by 10000 and shown with a w
        // suffix.
        if (LSingleton<MRole>.Instance.eActor.exp < 10000)
            exp = LSingleton<MRole>.Instance.eActor.exp.ToString();
        else
            exp = string.Format("{0}w", LSingleton<MRole>.Instance.eActor.exp / 10000);

        //exp bar
        FUIButton expProbs = new FUIButton(contentPanel.GameObj, 6072, 6071, 6073, "");
        expProbs.BackSprite.LocalScal = expProbs.BackSprite.LocalScal * 0.77f;
        expProbs.BackSprite.LocalPosition = new Vector3(0, 10);

        expProbs.MiddleSprite.LocalScal = expProbs.MiddleSprite.LocalScal * 0.77f;
        expProbs.MiddleSprite.LocalPosition = new Vector3(0, 10);
        expProbs.MiddleSprite.Type = UISprite.Type.Filled;
        expProbs.MiddleSprite.FillDirection = UISprite.FillDirection.Horizontal;
        // The fill is experience over 10,000,000, clamped to 1 below. So 5,000,000 fills half the
        // bar, and anything above the cap fills it.
        expProbs.MiddleSprite.FillAmount = LSingleton<MRole>.Instance.eActor.exp / 10000000f;

        if(expProbs.MiddleSprite.FillAmount>1)
            expProbs.MiddleSprite.FillAmount = 1;

        expProbs.FrontSprite.LocalScal = expProbs.FrontSprite.LocalScal * 0.77f;
        expProbs.LocalPosition = new Vector3(-125, 140);

        FUIButton expNumLabel = new FUIButton(expProbs.GameObj, 3140, exp, 15102315);
        expNumLabel.BackSprite.LocalPosition = new Vector3(-30, 0);
        expNumLabel.BackSprite.LocalScal = expNumLabel.BackSprite.LocalScal * 0.6f;

        expNumLabel.Label.Pivot = UIWidget.Pivot.Center;
        expNumLabel.Label.LocalPosition = new Vector3(-6, 0);

        expNumLabel.LocalPosition = new Vector3(0, -57);

        FUISprite.Create(contentPanel.GameObj, 9089, new FVector2(12, 145));
        FUISprite.Create(contentPanel.GameObj, 3226, new FVector2(135, 140));

        FUIPanel rateBgPanel = new FUIPanel(contentPanel.GameObj, "middle", 3059);
        rateBgPanel.LocalPosition = new Vector3(0, 18.5f);
        rateBgPanel.Sprite.LocalScal = new Vector3(500, 60);

        FUISprite gongxian = FUISprite.Create(rateBgPanel.GameObj, 3140, new FVector2(-150f, 0));
        FUISprite xiaohaoSprite = FUISprite.Create(rateBgPanel.GameObj, 9089, new FVector2(5,0));
        FUISprite xingliSprite = FUISprite.Create(rateBgPanel.GameObj, 3022, new FVector2(80, 0));

        // Only whole multiples of 10 are converted. For example, 1234 experience gives value 123,
        // shown as 1230 spent on the left and 123 received on the right.
        int value = Mathf.FloorToInt((float)(LSingleton<MRole>.Instance.eActor.exp / 10d));
        new FUILabel(rateBgPanel.GameObj, (value * 10).ToString(), 10102315, new FVector2(-110, 0), UIWidget.Pivot.Center);
        new FUILabel(rateBgPanel.GameObj, value.ToString(), 10102315, new FVector2(110, 0), UIWidget.Pivot.Center);

        new FUILabel(contentPanel.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("expexchange2"),"10","1"), 10102015, new FVector2(-158, -75), UIWidget.Pivot.Center).MaxWidth = 314;

        
        //兑换按钮
        FUIButton exchangeBtn = new FUIButton(contentPanel.GameObj, 3075, 3074, LSingleton<MCsv>.Instance.Str("expexchange3"), 11102315);
        exchangeBtn.LocalPosition = new Vector3(0, -175);
        // Below 10 experience the floor division yields 0, so the button gets no handler and its
        // middle sprite is hidden.
        if(LSingleton<MRole>.Instance.eActor.exp<10)
        {
            exchangeBtn.MiddleSprite.Active = false;
        }
        else
        {
            exchangeBtn.AddEvent(FEventType.OnPress, OnExchange);
        }
	}

	protected override void OnDestoryUI()
	{

	}

    public void OnExchange(object obj, object args, object backargs)
    {
        // The press handler acts only when backargs is false and returns at once on true. No
        // amount is passed to ExpExchange.
        if ((bool)backargs)
            return;

        LSingleton<CRole>.Instance.ExpExchange();
    }

    public void OnQuit(object obj, object args, object backargs)
    {
        // Uses the same press-state check as OnExchange before closing the window.
        if ((bool)backargs)
            return;

        DestoryUI();
    }
}
