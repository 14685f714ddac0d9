/*
 * Builds a dialog for activating an experience altar with two side-by-side options. Paying gold
 * needs a role level and a gold amount and gives grade 1. Paying diamonds needs only a diamond
 * amount and gives the grade from the altar config. Conditions are coloured as met or unmet once,
 * when the dialog is built. Each button carries its money type, and on release OnPress takes the
 * cost from the config, sends the activation request when the player can pay, and closes the
 * dialog.
 */
using UnityEngine;
using CYDATO;

class UIHeroSoulAltarActivate : TipsSingleton<UIHeroSoulAltarActivate>
{
    /// <summary>
    /// Indexes both the altar config and the altar state; OnCreateUI and OnPress read it, so it
    /// must be set before CreateUI.
    /// </summary>
    public int AltarIndex = 0;

    protected override void OnCreateUI()
    {
        try
        {
            //Shadow
            UnityEngine.Vector3 screenScal = FUITool.GetScreenScal();
            FUISprite shadow = FUI.SpriteWithId(Center, TabelID.UI_UITemplet_5010, UIWidget.Pivot.Center, new FVector4(screenScal.x, screenScal.y, 0, 0));
            shadow.Alpha = 0.7f;

            //back ground
            FUIPanel tipsPanel = new FUIPanel(Center, "tipsPanel", TabelID.UI_UITemplet_3070);
            tipsPanel.LocalScal = new Vector3(889, 565);

            FUI.SpriteWithId(tipsPanel.GameObj, TabelID.UI_UITemplet_3059, UIWidget.Pivot.Center, new CYDATO.FVector4(0, 0, 0, 193));
            FUILabel title = new FUILabel(tipsPanel.GameObj, LSingleton<MCsv>.Instance.Str("herosoulraid_activate") + LSingleton<MCsv>.Instance.Str("herosoulraid_exp_altar"), TabelID.STABLE_ID_11101715);
            title.LocalPosition = new Vector3(0, 193);

            // The gold column sits at x -218. Condition 1 is the role level and condition 2 the
            // gold cost, each compared with the role's current values as the dialog opens.
            uiPart(tipsPanel, -218, 1, string.Format("1" + LSingleton<MCsv>.Instance.Str("herosoulraid_condition_level"), UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).ActivateLevel),
                             LSingleton<MRole>.Instance.eRole.level >= UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).ActivateLevel,
                             string.Format("2" + LSingleton<MCsv>.Instance.Str("herosoulraid_condition_gold"), UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).ActivateGoldCost),
                             LSingleton<MRole>.Instance.eEconomy.gold >= UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).ActivateGoldCost,
                             LSingleton<MCsv>.Instance.Str("herosoulraid_activate_button_gold"), SCommon.Money.gold);
            // The diamond column sits at x 218 and has one condition. Passing string.Empty as the
            // second condition makes uiPart skip that line, so its false flag is never shown.
            uiPart(tipsPanel, 218, UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).AltarGradeWhenActivateInDiamond, string.Format("1" + LSingleton<MCsv>.Instance.Str("herosoulraid_condition_diamond"), UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).ActivateDiamondCost),
                             LSingleton<MRole>.Instance.eEconomy.diamond >= UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).ActivateDiamondCost,
                             string.Empty, false,
                             LSingleton<MCsv>.Instance.Str("herosoulraid_activate_button_diamond"), SCommon.Money.diamond);
        }
        catch (System.Exception e)
        {
            LUtil.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Draws one option column centred on x: a card, a title bar with the resulting grade, a hint,
    /// a divider, a condition header, one or two condition lines and the pay button. Left-pivoted
    /// labels start at x - 125, which is -343 for the gold column and 93 for the diamond column.
    /// </summary>
    void uiPart(FUIPanel tipsPanel, float x, int levelAfterActivated, string condition1, bool c1OK, string condition2, bool c2OK, string buttonText, SCommon.Money moneyType)
    {
        FUI.SpriteWithId(tipsPanel.GameObj, TabelID.UI_UITemplet_5004, UIWidget.Pivot.Center, new CYDATO.FVector4(305, 370, x, -40));
        FUI.SpriteWithId(tipsPanel.GameObj, TabelID.UI_UITemplet_3059, UIWidget.Pivot.Center, new CYDATO.FVector4(272, 50, x, 100));
        FUILabel levelTitle = new FUILabel(tipsPanel.GameObj, string.Format("{0}{1}{2}", levelAfterActivated, LSingleton<MCsv>.Instance.Str("singleLvl"), LSingleton<MCsv>.Instance.Str("herosoulraid_exp_altar")), TabelID.STABLE_ID_11101715);
        levelTitle.LocalPosition = new Vector3(x, 100);
        float line2Center = x - 125;

        FUILabel levelHint = new FUILabel(tipsPanel.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_activate_tips"), levelAfterActivated), TabelID.STABLE_ID_10101015, UIWidget.Pivot.Left);
        levelHint.LocalPosition = new Vector3(line2Center, 45);        

        FUI.SpriteWithId(tipsPanel.GameObj, TabelID.UI_UITemplet_5008, UIWidget.Pivot.Center, new CYDATO.FVector4(281, 5, x, 16));
        FUILabel conditionHint = new FUILabel(tipsPanel.GameObj, LSingleton<MCsv>.Instance.Str("activate_condition"), TabelID.STABLE_ID_10101815, UIWidget.Pivot.Left);
        conditionHint.LocalPosition = new Vector3(line2Center, -19);
        const int condition_not_met = TabelID.STABLE_ID_10101315;
        // A met condition uses the STABLE_ID_10102315 style and an unmet one uses the
        // condition_not_met style.
        FUILabel con1 = new FUILabel(tipsPanel.GameObj, condition1, c1OK ? TabelID.STABLE_ID_10102315 : condition_not_met, UIWidget.Pivot.Left);
        con1.LocalPosition = new Vector3(line2Center, -55);
        if (!string.IsNullOrEmpty(condition2))
        {
            FUILabel con2 = new FUILabel(tipsPanel.GameObj, condition2, c2OK ? TabelID.STABLE_ID_10102315 : condition_not_met, UIWidget.Pivot.Left);
            con2.LocalPosition = new Vector3(line2Center, -96);
        }

        // diamond button is more wider than button_gold, so we need to use another sprite id
        int bgImageId = TabelID.UI_UITemplet_3072;
        if (SCommon.Money.diamond == moneyType) bgImageId = TabelID.UI_UITemplet_3074;
        FUIButton ok = new FUIButton(tipsPanel.GameObj, bgImageId, buttonText, TabelID.STABLE_ID_11102315);
        ok.LocalPosition = new Vector3(x, -169);
        // The money type travels as the event argument, which is how OnPress tells the two buttons
        // apart.
        ok.AddEvent(FEventType.OnPress, OnPress, moneyType);
    }

    private void OnPress(object obj, object args, object isPress)
    {
        // Only the release does anything; the press event is ignored.
        if (!(bool)isPress)
        {
            SCommon.Money moneyType = (SCommon.Money)args;
            SoulProtocol.HeroSoulAltarState s = LSingleton<CHeroSoulRaid>.Instance.GetAltarState(AltarIndex);
            int moneyCost = 0;
            // Activation costs apply only to an altar at grade 0. Any other grade logs an error
            // and returns without closing the dialog.
            if (s.grade == 0)
            {
                if (moneyType == SCommon.Money.diamond)
                {
                    moneyCost = UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).ActivateDiamondCost;
                }
                else
                {
                    moneyCost = UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).ActivateGoldCost;
                }
            }
            else
            {
                LUtil.LogError("Should not upgrade altar with activate panel");
                return;
            }
            // When MoneyCostEnough rejects the cost, no request is sent, but the dialog still
            // closes below.
            if (SCommon.MoneyCostEnough(moneyType, moneyCost))
            {
                LSingleton<CHeroSoulRaid>.Instance.RequestActivateExpAltar(AltarIndex, moneyType);
            }
            DestoryUI();
        }
    }
}
