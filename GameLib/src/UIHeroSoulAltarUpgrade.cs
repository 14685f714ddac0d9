/*
 * Builds the popup that shows an altar's current and next grade and upgrades it with gold.
 * AltarIndex must be set before the UI is created. It is 0-based, and RaidAltarIndex selects the
 * raid altar. OnCreateUI reads the altar state from CHeroSoulRaid and the tables from
 * UIHeroSoulAltarConfig. It lays out a mask, the panel, a title, two grade summaries, and level
 * and gold conditions coloured by whether they are met. Releasing the upgrade button checks gold,
 * sends the request and closes the popup.
 */
using UnityEngine;
using System;

using CYDATO;

using SoulProtocol;

class UIHeroSoulAltarUpgrade : TipsSingleton<UIHeroSoulAltarUpgrade> {

    public int AltarIndex = 0;

    private bool isRaidAltar { 
        get { return AltarIndex == UIHeroSoulAltarConfig.RaidAltarIndex; }
    }

    protected override void OnCreateUI() {
        try {
            Vector3 scale = FUITool.GetScreenScal();
            FUISprite fullMask = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(scale.x, scale.y, 0, 0));
            fullMask.Alpha = 0.7f;

            FUIPanel panel = new FUIPanel(Center, "tipsPanel", 3070);
            panel.LocalScal = new Vector3(889, 565);

            FUI.SpriteWithId(panel.GameObj, 3059, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, 193));

            FUILabel titleLabel = new FUILabel(panel.GameObj, 
                string.Format("{0}{1}", 
                    LSingleton<MCsv>.Instance.Str("herosoulraid_upgrade"), 
                    altarName()), 11101715);
            titleLabel.LocalPosition = new Vector3(0, 193);

            HeroSoulAltarState altarState = LSingleton<CHeroSoulRaid>.Instance.GetAltarState(AltarIndex);
            // Two summaries stacked vertically: the current grade, then the next grade.
            tips(panel, (int)altarState.grade, -365f, 128);
            tips(panel, (int)altarState.grade+1, -365f, 21);

            FUILabel condition = new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("upgrade_condition"), 10101815);
			condition.Pivot = UIWidget.Pivot.Center;
            condition.LocalPosition = new Vector3(-365, -98);

            // The conditions are keyed by the next grade, grade + 1. The leading "1" and "2"
            // number the two condition lines.
            string need_level = string.Format("1" + LSingleton<MCsv>.Instance.Str("herosoulraid_condition_level"), UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).UpgradeLevelRequirement[(int)altarState.grade + 1]);
            int enableColor = 10102315;
            int disableColor = 10101315;
            // This only affects the label colour; the role's level is not checked again when the
            // button is pressed.
            bool canUpgrade = LSingleton<MRole>.Instance.eRole.level >= UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).UpgradeLevelRequirement[(int)altarState.grade + 1];
            FUILabel upgradeNeedLevelLabel = new FUILabel(panel.GameObj, need_level, canUpgrade ? enableColor : disableColor);
			upgradeNeedLevelLabel.Pivot = UIWidget.Pivot.Center;
            upgradeNeedLevelLabel.LocalPosition = new Vector3(-365, -135);

            string need_gold = string.Format("2" + LSingleton<MCsv>.Instance.Str("herosoulraid_condition_gold"), UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).UpgradeGold[(int)altarState.grade + 1]);
            bool canCost = LSingleton<MRole>.Instance.eEconomy.gold >= UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).UpgradeGold[(int)altarState.grade + 1];
            FUILabel upgradeNeedGoldLabel = new FUILabel(panel.GameObj, need_gold, canCost ? enableColor : disableColor);
			upgradeNeedGoldLabel.Pivot = UIWidget.Pivot.Center;
            upgradeNeedGoldLabel.LocalPosition = new Vector3(-365, -167);

            FUIButton upgradeButton = new FUIButton(panel.GameObj, 3072, LSingleton<MCsv>.Instance.Str("herosoulraid_upgrade"), 11102315);
            upgradeButton.LocalPosition = new Vector3(0, -210);
            upgradeButton.AddEvent(FEventType.OnPress, OnPress);
        } catch (Exception e) {
            LUtil.LogError(e.ToString());
        }
    }
    /// <summary>
    /// Runs on release, when isPress is false. Below MaxGrade the next grade's gold cost is checked
    /// first, and the handler returns without sending when gold is short. Otherwise it sends the
    /// activate request with gold and closes the popup.
    /// </summary>
    private void OnPress(object obj, object args, object isPress) { 
        if (!(bool)isPress) {
            HeroSoulAltarState altarState = LSingleton<CHeroSoulRaid>.Instance.GetAltarState(AltarIndex);
            UIHeroSoulAltarConfig.AltarConfig config = UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex);

            if (altarState.grade < config.MaxGrade) {
                int cost = config.UpgradeGold[altarState.grade + 1];
                if (!SCommon.MoneyCostEnough(SCommon.Money.gold, cost)) return;
            }

            LSingleton<CHeroSoulRaid>.Instance.RequestActivateExpAltar(AltarIndex, SCommon.Money.gold);

            DestoryUI();
        }
    }
    /// <summary>
    /// Shows the grade label and the exp that grade builds up over one full cooldown: CDHour and
    /// rate * CDHour, so 8 h at 100 per hour shows 800. A divider sprite is drawn 73 units below
    /// yStart.
    /// </summary>
    private void tips(FUIPanel tipsPanel, int grade, float xStart, float yStart) {
        FUILabel altarStateLabel = new FUILabel(tipsPanel.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("level_info") + altarName(), grade), 10101815);
        altarStateLabel.Pivot = UIWidget.Pivot.Center;
        altarStateLabel.LocalPosition = new Vector3(xStart, yStart);

        FUILabel expAccumulateTipLabel = new FUILabel(tipsPanel.GameObj, 
            string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_exp_accumulate_tips"), 
            UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).CDHour, 
            UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).ExpPerHourOrExpMax[grade] * UIHeroSoulAltarConfig.GetExpAltarByIndex(AltarIndex).CDHour), 10102315);
        expAccumulateTipLabel.Pivot = UIWidget.Pivot.Center;
        expAccumulateTipLabel.LocalPosition = new Vector3(xStart, yStart - 45);

        FUI.SpriteWithId(tipsPanel.GameObj, 5008, UIWidget.Pivot.TopLeft, new FVector4(750, 5, 0, yStart - 73)); 
    }

    private string altarName() {
        return LSingleton<MCsv>.Instance.Str(isRaidAltar ? "herosoulraid_raid_altar" : "herosoulraid_exp_altar");
    }
}
