/*
 * Shows a confirmation panel that compares the player's hero souls with the raid target's souls,
 * then sends the raid-confirm request when the button is clicked. OnCreateUI reads everything from
 * RaidConfirmationMessage, so that field has to be assigned before the panel is created. Each side
 * lists up to four souls on a mirrored grid, with its total combat and nickname. onConfirm sends
 * the request through CHeroSoulRaid, sets Confirmed and stores the altar exp in OldExp.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYDATO;
using SoulProtocol;

internal class UIHeroSoulRaidConfirmation : CYDATO.TipsSingleton<UIHeroSoulRaidConfirmation>
{
    /// <summary>
    /// Supplies the soul lists, nicknames and the target and altar ids. If it is null when
    /// OnCreateUI runs, the exception is caught and logged, and the panel is left partly built.
    /// </summary>
    public HeroSoulRaidDoRaidStart RaidConfirmationMessage = null;	
	public bool Confirmed = false;			//是否已经点击了"开始集火"按钮,用于判断是否发送OnAltarEvent(AltarEvent.End)
	public int OldExp = 0;					//集火结束之前祭坛的经验值，用于结束后显示经验加成表现
    #region Create
    /// <summary>
    /// Cap on souls drawn per side. It matches the four entries in iconPoses, so a larger cap would
    /// read past that table.
    /// </summary>
    const int soulCount_ = 4;

    protected override void OnCreateUI()
    {
        try
        {
            // Reset on every creation so that a confirm from an earlier panel does not carry over.
            Confirmed = false;
            Vector3 screenScale = FUITool.GetScreenScal();
            FUISprite bk = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(screenScale.x, screenScale.y, 0, 0));
            bk.Alpha = 0.7f;
            FUI.SpriteWithId(Center, 3070, UIWidget.Pivot.TopLeft, new FVector4(1064, 560, 0, 0));
            
            // A sign of 1 keeps the negative grid x values and puts the player's souls on the
            // left. A sign of -1 mirrors the target's souls to the right, so -368 becomes 368.
            createUI(RaidConfirmationMessage.mySouls, 1);
            createUI(RaidConfirmationMessage.targetSouls, -1);

            FUI.SpriteWithId(Center, 10082, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, -48));

            new FUILabel(Center, getTotalForceString(RaidConfirmationMessage.mySouls), 10101815, new FVector2(-446, 175), UIWidget.Pivot.Center);
            new FUILabel(Center, RaidConfirmationMessage.myNick, 10102315, new FVector2(-446, 207), UIWidget.Pivot.Center);
            new FUILabel(Center, getTotalForceString(RaidConfirmationMessage.targetSouls), 10101815, new FVector2(95, 175), UIWidget.Pivot.Center);
            new FUILabel(Center, RaidConfirmationMessage.targetNick, 10102315, new FVector2(95, 207), UIWidget.Pivot.Center);

            FUIButton raidButton = new FUIButton(Center, 3072, LSingleton<MCsv>.Instance.Str("herosoulraid_raid"), 11102315);
            raidButton.LocalScal = new Vector3(131f, 63f);
            raidButton.LocalPosition = new Vector3(0, -215);

            raidButton.AddEvent(FEventType.OnClick, onConfirm);
        }
        catch (System.Exception e)
        {
            LUtil.LogError(e.ToString());
        }
    }

    void onConfirm(object ReceiveObj, object Arguments, object backArg)
    {
        FUITool.UIAnimation((ReceiveObj as FUIButton).transform, 7);

        //发送开始集火请求
		LSingleton<CHeroSoulRaid>.Instance.RequestRaidConfirm(RaidConfirmationMessage.raidTargetID,RaidConfirmationMessage.altarID);
		Confirmed = true;
		// Read in the same call that sends the request, so it holds the altar exp at the moment of
		// confirming.
		OldExp = LSingleton<CHeroSoulRaid>.Instance.GetRaidAltarExp();
    }

    /// <summary>
    /// Rebuilds each soul with CHerosoul.InitSoul and adds up its combat. An empty list gives 0,
    /// and two souls with combat 120 and 80 give 200.
    /// </summary>
    string getTotalForceString(List<HeroSoulRaidSoul> ls)
    {
        int totalForce = 0;
        foreach (var soul in ls)
        {
            Soul s = CHerosoul.InitSoul(soul.id, soul.pos, soul.level, soul.exp);
            totalForce += s.combat;
        }
        return string.Format("[10101815]{0} : [-][10102315]{1}[-]", LSingleton<MCsv>.Instance.Str("herosoulraid_total_force"), totalForce);
    }

    void createUI(List<HeroSoulRaidSoul> l, float posXSign)
    {
        // Draws min(4, count) souls. A list of 6 shows only the first four, and an empty list
        // draws nothing.
        for (int i = 0; i < Math.Min(soulCount_, l.Count); ++i)
        {
            HeroSoulRaidSoul currentSoul = l[i];
            Soul souldata = CHerosoul.InitSoul(currentSoul.id, currentSoul.pos, currentSoul.level, currentSoul.exp);
            FUIPanel fuiPanel = new FUIPanel(Center, souldata.pos.ToString(), new Vector3(162, 170))
            {
                LocalPosition = new Vector3(iconPoses[i].X * posXSign, iconPoses[i].Y)
            };

            var createOneSoulButton = UIHerosoulSelection.CreateOneSoulButton(fuiPanel.GameObj, souldata, -1, new Vector3(0, 20));
        }
    }

    private static readonly float[] iconXPos_ = { -368f, -168f };
    private static readonly float[] iconYPos_ = { 50f, -170f };
    /// <summary>
    /// A 2x2 grid filled row by row: slot 0 is (-368,50), 1 is (-168,50), 2 is (-368,-170) and 3 is
    /// (-168,-170). These x values are for the left side before posXSign is applied.
    /// </summary>
    static readonly FVector2[] iconPoses =
    {
        new FVector2(iconXPos_[0], iconYPos_[0]),
        new FVector2(iconXPos_[1], iconYPos_[0]),
        new FVector2(iconXPos_[0], iconYPos_[1]),
        new FVector2(iconXPos_[1], iconYPos_[1]),
    };
    #endregion
}
