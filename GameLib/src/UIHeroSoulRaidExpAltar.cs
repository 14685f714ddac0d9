/*
 * Drives a panel of four altars plus a rules button: three exp altars in slots 0–2 and the raid
 * altar in slot 3. CreateUI builds the widgets once and hooks OnUpdate, which refreshes cooldown,
 * stored exp and effects from CHeroSoulRaid state. UpdateUI takes a protocol state and, in order,
 * rebuilds the tombstone pictures and absorb widgets, refreshes cooldown and exp, then writes the
 * descriptions and button labels. Release handlers open the activate, upgrade or absorb windows,
 * or show an error tip. DestroyUI despawns the effects and empties the slots so the next CreateUI
 * builds again, while HideUI only deactivates the panel.
 */
using System;
using UnityEngine;
using CYDATO;
using SoulProtocol;

/// <summary>
/// 英灵堂简化版，包括四个祭坛和头部说明
/// </summary>
internal class UIHeroSoulRaidExpAltar
{
    /// <summary>
    /// Shared y position for every altar effect; its x comes from calculateAltarCenterLine.
    /// </summary>
    private const float fxPosY_ = 66f;

    #region Create
	private FUIPanel parent_ = null;
    /// <summary>
    /// 创建UI
    /// </summary>
    public void CreateUI(FUIPanel parent)
    {
        // Once built, a later call only reactivates the panel it is given and builds nothing.
        if (created_)
        {
            parent.Active = true;
            return;
        }
        // A null parent returns before created_ is set, so a later call with a real parent can
        // still build.
        if (parent == null) return;

        parent_ = parent;
        parent_.AddEvent(FEventType.OnUpdate, OnUpdate);

        // Slots 0–2 are built here and slot 3 on its own below. Slot 3 is where
        // getUIElementAndAltarIndex places the raid altar.
        for (int i = 0; i < 3; ++i)
            createAltar(parent_.GameObj, i);
        createAltar(parent_.GameObj, 3);

        var infoButton = FUI.OneSpriteButtonWidthId(parent_.GameObj,3224,new FVector4(0f, 0f, -568f, 218f));
        infoButton.AddEvent(FEventType.OnClick, OnInfo);
        created_ = true;
    }

    /// <summary>
    /// 隐藏UI
    /// </summary>
    public void HideUI()
    {
        if (parent_ != null) parent_.Active = false;
    }

    private void createAltar(GameObject parent, int index)
    {
        // Slot must fit altarUIElements_. If Verify fails, nothing is built and the slot stays
        // null.
        if (!LUtil.Verify(index < 4, string.Empty)) return;
        try
        {
            AltarUIElement element = new AltarUIElement();
            // Every x position for this altar is an offset from this center line.
            float altarCenterLineX = calculateAltarCenterLine(index);

            //左侧的div
            element.Background = FUI.OneSpriteButtonWidthId(parent, 5004, new FVector4(262,296, altarCenterLineX, -17f));

            //吸收按钮
            element.Background.AddEvent(FEventType.OnPress,OnAbsorb, index);

            // The cooldown and exp labels sit 93 units left of the altar's center line.
            float leftInfoDivOffsetX = altarCenterLineX - 93;
            element.CoolDownTime = new FUILabel(parent, string.Empty, 10101815, UIWidget.Pivot.Center);
            element.CoolDownTime.LocalPosition = new Vector3(leftInfoDivOffsetX, 197f);

            element.ExpStored = new FUILabel(parent, string.Empty, 10101815, UIWidget.Pivot.Center);
			element.ExpStored.LocalPosition = new Vector3(leftInfoDivOffsetX, 161);


            //下部信息Div
            FUILabel revisedLabel = new FUILabel(parent, string.Empty, 10102315, UIWidget.Pivot.TopLeft);
            revisedLabel.LocalPosition = new Vector3(altarCenterLineX, -200f);
            element.Desc = revisedLabel;

			//升级按钮
			element.ActivateOrUpgradeButton = FUI.OneSpriteButtonWidthId(parent, 3072, new FVector4(134, 63, altarCenterLineX, -257));
			element.ActivateOrUpgradeButton.AddEvent(FEventType.OnPress, OnActivateOrUpgrade, index);
			element.ButtonLabel = new FUILabel(element.ActivateOrUpgradeButton.GameObj, string.Empty, 11102315, UIWidget.Pivot.TopLeft);

			// Stored only after every widget was made. If an exception occurs, the slot stays null
			// and the update methods skip it.
			altarUIElements_[index] = element;
        }
        catch (System.Exception e)
        {
            LUtil.LogError(e.ToString());
        }
    }


	/// <summary>
	/// 计算祭坛分界线位置，主要用于把祭坛界面垂直对齐，使得墓碑在中间，现在关于祭坛的x位置的计算几乎都是从这个函数里得到的值
	/// </summary>
	private int calculateAltarCenterLine(int index)
	{
		// Altars are spaced 277 apart: slot 0 at -411, 1 at -134, 2 at 143 and 3 at 420.
		return -411 + index * 277;
	}

	/// <summary>
	/// 删除UI
	/// </summary>
	public void DestroyUI()
	{
		// Clearing these lets the next CreateUI build again, and makes updateAltarIcon return
		// early in the meantime.
		parent_ = null;
		created_ = false;
      
        for (int i = 0; i < altarUIElements_.Length; ++i)
        {
            // Slots that were never created, or were already cleared, are skipped.
            if (altarUIElements_[i] != null && altarUIElements_[i].altarFx != null)
                AssetManager<FxManager>.Instance.Despawn(altarUIElements_[i].altarFx.Xform);
            altarUIElements_[i] = null;
        }

    }
    #endregion


    #region UI Sync
    /// <summary>
    /// 更新UI(返回协议用)
    /// </summary>
    /// <param name="s">protocol</param>
    public void UpdateUI(HeroSoulAltarAllState s)
    {
        // Icons go first because they recreate CanAbsorbBackground and CanAbsorbLabel, which the
        // loop below writes to. For the raid altar, the loop also overwrites the ExpStored text
        // set by updateAltarsCDAndExp.
        updateAltarIcon(s);
        updateAltarsCDAndExp(s);

        foreach (var altarState in s.states)
        {
            int altarIndex;
            AltarUIElement currentUIElement;
            if (!getUIElementAndAltarIndex(altarState, out altarIndex, out currentUIElement)) continue;

            // Suffix for the description, chosen by whether the state is the raid altar or an exp
            // altar.
            string altarDesc = altarState.isRaidAltar ? LSingleton<MCsv>.Instance.Str("herosoulraid_raid_altar") : LSingleton<MCsv>.Instance.Str("herosoulraid_exp_altar");
            // An inactive altar gets its cooldown and exp cleared, its absorb widgets hidden and
            // an "activate" button label. The rest of the loop is skipped.
            if (altarState.grade == 0)  //这个祭坛未激活
            {
                currentUIElement.CoolDownTime.text = string.Empty;
                currentUIElement.ExpStored.text = string.Empty;
                if (currentUIElement.CanAbsorbBackground != null) currentUIElement.CanAbsorbBackground.Active = false;
                if (currentUIElement.CanAbsorbLabel != null) currentUIElement.CanAbsorbLabel.Active = false;
                currentUIElement.Desc.text = string.Format("{0}{1}", LSingleton<MCsv>.Instance.Str("herosoulraid_unactivated"), altarDesc);
                currentUIElement.ButtonLabel.text = LSingleton<MCsv>.Instance.Str("herosoulraid_activate");
                continue;
            }

            //激活可吸收状态背景
            if (currentUIElement.CanAbsorbBackground != null) currentUIElement.CanAbsorbBackground.Active = true;

            //激活后经验表现和描述
            if (altarState.isRaidAltar) //集火祭坛
            {
                var raidAltarConfig = UIHeroSoulAltarConfig.RaidAltar;
                // Capacity is the per-hour value for the grade times CDHour. For example, 100 per
                // hour with an 8-hour cooldown shows "x/800".
                var maxExpStored = raidAltarConfig.ExpPerHourOrExpMax[altarState.grade] * raidAltarConfig.CDHour;
                int expStored = UIHeroSoulAltarConfig.CalculateExpStored(altarState);
                currentUIElement.ExpStored.text = string.Format("{0} : [10101015]{1}/{2}[-]", LSingleton<MCsv>.Instance.Str("exp_gain"), expStored, maxExpStored);
                if (raidAltarConfig.IsCDReach(altarState))
                {
                    // The threshold of 1 matches OnAbsorb, which refuses to absorb at 1 or less.
                    // So a finished cooldown with nothing stored shows the hint that a raid is
                    // needed.
                    if (expStored > 1)
                    {
                        if(currentUIElement.CanAbsorbLabel != null) currentUIElement.CanAbsorbLabel.text = LSingleton<MCsv>.Instance.Str("herosoulraid_can_gain");
                    }
                    else
                    {
                        if(currentUIElement.CanAbsorbLabel != null) currentUIElement.CanAbsorbLabel.text = LSingleton<MCsv>.Instance.Str("herosoulraid_hint_need_raid");
                    }
                }
                else if(currentUIElement.CanAbsorbLabel != null)
                {
                    currentUIElement.CanAbsorbLabel.text = LSingleton<MCsv>.Instance.Str("herosoulraid_hint_raid_cd");
                }                
            }
            else //经验祭坛
            {
                var expAltarConfig = UIHeroSoulAltarConfig.GetExpAltarByID(altarState.altarID);
                // Exp altars show the plain gain text when never raided. Otherwise they show a
                // text with raid_count formatted into it.
                if (expAltarConfig.IsCDReach(altarState))
                {
                    if (currentUIElement.CanAbsorbLabel != null)
                    {
                        if (altarState.raid_count == 0)
                            currentUIElement.CanAbsorbLabel.text = LSingleton<MCsv>.Instance.Str("herosoulraid_can_gain");
                        else
                            currentUIElement.CanAbsorbLabel.text = string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_can_gain_raided"), altarState.raid_count);

                        // The label is shown only in this branch; the cooldown branch changes its
                        // text only.
                        currentUIElement.CanAbsorbLabel.Active = true;
                    }
                }
                else
                {
                    if (currentUIElement.CanAbsorbLabel != null) currentUIElement.CanAbsorbLabel.text = LSingleton<MCsv>.Instance.Str("herosoulraid_error_cd");
                }               
            }

            // For example, grade 3 gives "3", then the singleLvl string, then the altar suffix.
            currentUIElement.Desc.text = string.Format("{0}{1}{2}", altarState.grade, LSingleton<MCsv>.Instance.Str("singleLvl"), altarDesc);
            currentUIElement.ButtonLabel.text = LSingleton<MCsv>.Instance.Str("herosoulraid_upgrade");
        }
    }


    /// <summary>
    /// Maps a state to its slot: exp altars use altarID - 1, so ids 1–3 go to slots 0–2, and the
    /// raid altar always goes to slot 3. An index out of range fails Verify, and a null slot (never
    /// built, or destroyed) also returns false. Both cases make callers skip the state.
    /// </summary>
    private bool getUIElementAndAltarIndex(HeroSoulAltarState altarState, out int altarIndex, out AltarUIElement uiElement)
    {
        uiElement = null;
        altarIndex = altarState.altarID - 1;
        if (altarState.isRaidAltar) altarIndex = 3;
        if (!LUtil.Verify((0 <= altarIndex) && (altarIndex < 4), string.Empty)) return false;

        uiElement = altarUIElements_[altarIndex];
        if (uiElement == null) return false;

        return true;
    }


    /// <summary>
    /// Returns early before CreateUI and after DestroyUI, since it needs parent_ for the new
    /// sprites.
    /// </summary>
    void updateAltarIcon(HeroSoulAltarAllState s)
    {
        if (parent_ == null) return;

        foreach (var altarState in s.states)
        {
            int altarIndex;
            AltarUIElement currentUIElement;
            if (!getUIElementAndAltarIndex(altarState, out altarIndex, out currentUIElement)) continue;
            if (currentUIElement.Background == null)
            {
                continue;
            }
            var altarCenterLine = calculateAltarCenterLine(altarIndex);

            // The picture is destroyed and recreated on every call. Its id and Enable flag come
            // from the config for the current state.
            if (currentUIElement.MainPicture != null) currentUIElement.MainPicture.Destroy();
            //这里根据祭坛状态不同，显示激活状态墓碑或是未激活状态的墓碑
            bool enable = false;
            int mainPictureID = UIHeroSoulAltarConfig.GetAltarMainPictureID(altarState, out enable);
            currentUIElement.MainPicture = FUI.SpriteWithId(parent_.GameObj, mainPictureID, UIWidget.Pivot.TopLeft, new FVector4(0, 0, altarCenterLine, 0));
            currentUIElement.MainPicture.Enable = enable;

            // Inactive altars stop here and get only the tombstone picture.
            if (altarState.grade == 0) continue;

            //激活可吸收状态背景
            if (currentUIElement.CanAbsorbBackground != null) currentUIElement.CanAbsorbBackground.Destroy();
            // Placed against Background's height. For example, if LocalScal.y is 296, the
            // background sits at -143 and the label at -112.
            currentUIElement.CanAbsorbBackground = FUI.SpriteWithId(currentUIElement.Background.GameObj, 3059, UIWidget.Pivot.Bottom, new FVector4(220, 55, 0, 0));
            currentUIElement.CanAbsorbBackground.Pivot = UIWidget.Pivot.Bottom;
            currentUIElement.CanAbsorbBackground.LocalPosition = new Vector3(0, -currentUIElement.Background.LocalScal.y / 2f + 5);
            // Starts hidden; UpdateUI makes it visible for activated altars.
            currentUIElement.CanAbsorbBackground.Active = false;

            if (currentUIElement.CanAbsorbLabel != null) currentUIElement.CanAbsorbLabel.Destroy();
            currentUIElement.CanAbsorbLabel = new FUILabel(currentUIElement.Background.GameObj, string.Empty, 10101015, UIWidget.Pivot.TopLeft);
            currentUIElement.CanAbsorbLabel.Active = true;
            currentUIElement.CanAbsorbLabel.LocalPosition = new Vector3(0, -currentUIElement.Background.LocalScal.y / 2f + 36);
            currentUIElement.CanAbsorbLabel.text = string.Empty;
        }
    }


    /// <summary>
    /// Runs from UpdateUI and from every OnUpdate. It skips unknown slots and inactive altars.
    /// </summary>
    void updateAltarsCDAndExp(HeroSoulAltarAllState s)
    {
        foreach (var altarState in s.states)
        {
            int altarIndex;
            AltarUIElement currentUIElement;
            if (!getUIElementAndAltarIndex(altarState, out altarIndex, out currentUIElement)) continue;

            if (altarState.grade == 0) continue;

            // Looked up by slot index, so the raid altar in slot 3 uses GetExpAltarByIndex(3).
            UIHeroSoulAltarConfig.AltarConfig config = UIHeroSoulAltarConfig.GetExpAltarByIndex(altarIndex);

            if (altarState.isRaidAltar)
            {
                currentUIElement.CoolDownTime.text = config.GetCDString(LSingleton<MCsv>.Instance.Str("cool_down_time"), altarState);
            }
            else
            {
                currentUIElement.CoolDownTime.text = config.GetCDString(LSingleton<MCsv>.Instance.Str("cool_down_time"), altarState);
            }

            // Exp altars show only the stored amount once the cooldown is over, and "stored/max"
            // before then. The raid altar's exp text is written only in UpdateUI.
            if (!altarState.isRaidAltar)
            {
                int expStored = UIHeroSoulAltarConfig.CalculateExpStored(altarState);
                if (config.IsCDReach(altarState))
                {
                    currentUIElement.ExpStored.text = string.Format("{0} : [10102315]{1:F0}[-]", LSingleton<MCsv>.Instance.Str("exp_gain"), expStored);
                }
                else
                {
                    var maxExpStored = config.CDHour * config.ExpPerHourOrExpMax[altarState.grade];
                    currentUIElement.ExpStored.text = string.Format("{0} : [10102315]{1:F0}/{2:F0}[-]", LSingleton<MCsv>.Instance.Str("exp_gain"), expStored, maxExpStored.ToString());
                }
            }

            bool isCDReach = UIHeroSoulAltarConfig.IsCDReach(altarState);
            bool recreateFX = false;

            // The effect is rebuilt only when it is missing, when the cooldown state flipped, or
            // when the grade maps to a different finished-cooldown effect. Otherwise the same
            // effect is kept and not respawned on every update.
            if (currentUIElement.altarFx == null) recreateFX = true;
            if (isCDReach != currentUIElement.isCDReachedWhenFXCreate) recreateFX = true;
            if (UIHeroSoulAltarConfig.GetCDOverFX(altarState.grade) != UIHeroSoulAltarConfig.GetCDOverFX(currentUIElement.gradeWhenFXCreate)) recreateFX = true;

            if (recreateFX)
            {
                LUtil.Log("Recreating altar fx " + altarIndex);
                if (currentUIElement.altarFx != null)
                {
                    AssetManager<FxManager>.Instance.Despawn(currentUIElement.altarFx.Xform);
                    currentUIElement.altarFx = null;
                }

                var altarCenterLine = calculateAltarCenterLine(altarIndex);
                // A finished cooldown uses the CD-over effect for the grade; otherwise the
                // cooldown effect is used.
                if (isCDReach) currentUIElement.altarFx = CYDATOEx.ShowFxAtUiPos(UIHeroSoulAltarConfig.GetCDOverFX(altarState.grade), parent_.GameObj, FUITool.PanelType.MainPanel, new FVector2(altarCenterLine, fxPosY_));
                else currentUIElement.altarFx = CYDATOEx.ShowFxAtUiPos(UIHeroSoulAltarConfig.GetCDFX(altarState.grade), parent_.GameObj, FUITool.PanelType.MainPanel, new FVector2(altarCenterLine, fxPosY_));
                // Recorded so that the next update can tell whether the effect must change.
                currentUIElement.isCDReachedWhenFXCreate = isCDReach;
                currentUIElement.gradeWhenFXCreate = altarState.grade;
            }
        }
    }


    private void OnUpdate(object obj, object arg, object isPress)
    {
        // Uses the cached states from CHeroSoulRaid, not a protocol message.
        updateAltarsCDAndExp(LSingleton<CHeroSoulRaid>.Instance.GetStates());
    }


    private void OnActivateOrUpgrade(object obj, object arg, object isPress)
    {
        // Acts only on release; the press half of the event is ignored.
        if ((bool)isPress) return;

        // The slot index registered in createAltar.
        int altarIndex = (int)arg;
        HeroSoulAltarState altarState = LSingleton<CHeroSoulRaid>.Instance.GetAltarState(altarIndex);
        if (!LUtil.Verify(altarState != null, string.Empty)) return;

        // An inactive altar opens the activate window, unless one is already open, and never
        // reaches the upgrade path.
        if (altarState.grade == 0)
        {
            if (!CYDATO.TipsSingleton<UIHeroSoulAltarActivate>.Instance.IsActive)
            {
                CYDATO.TipsSingleton<UIHeroSoulAltarActivate>.Instance.AltarIndex = altarIndex;
                CYDATO.TipsSingleton<UIHeroSoulAltarActivate>.Instance.CreateUI();
            }
            return;
        }

        // The max grade comes from the raid altar config or from the exp altar config found by
        // altarID.
        bool isMaxGrade = altarState.isRaidAltar
            ? altarState.grade == UIHeroSoulAltarConfig.RaidAltar.MaxGrade
            : altarState.grade == UIHeroSoulAltarConfig.GetExpAltarByID(altarState.altarID).MaxGrade;
        if (isMaxGrade)
        {
            // At max grade only an error tip is shown, and no upgrade window opens.
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("herosoulraid_error_max_grade"), true, 1.5f);
            return;
        }

        if (!CYDATO.TipsSingleton<UIHeroSoulAltarUpgrade>.Instance.IsActive)
        {
            CYDATO.TipsSingleton<UIHeroSoulAltarUpgrade>.Instance.AltarIndex = altarIndex;
            CYDATO.TipsSingleton<UIHeroSoulAltarUpgrade>.Instance.CreateUI();
        }
    }


    private void OnAbsorb(object ReceiveObj, object arg, object isPress)
    {
        // Ignores presses, and does nothing while an absorb window is already open.
        if ((bool)isPress) return;
        if (CYDATO.TipsSingleton<UIHeroSoulAltarAbsorb>.Instance.IsActive) return;

        int altarIndex = (int)arg;
        HeroSoulAltarState altarState = LSingleton<CHeroSoulRaid>.Instance.GetAltarState(altarIndex);
        // Checks run in order: activated, more than 1 exp stored, cooldown over. The first failure
        // shows its tip and returns.
        if (altarState.grade == 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("herosoulraid_error_unactivated"), true, 1.5f);
            return;
        }

        int expStored = UIHeroSoulAltarConfig.CalculateExpStored(altarState);
        if (expStored <= 1)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("herosoulraid_no_exp_to_absorb"), true, 1.5f);
            return;
        }

        if (altarState.isRaidAltar)
        {
            if (!UIHeroSoulAltarConfig.RaidAltar.IsCDReach(altarState))
            {
                // The raid altar message has CDHour formatted into it; the exp altar message has
                // no value in it.
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_error_cd_raid_altar"), UIHeroSoulAltarConfig.RaidAltar.CDHour), true, 1.5f);
                return;
            }
        }
        else if (!UIHeroSoulAltarConfig.GetExpAltarByID(altarState.altarID).IsCDReach(altarState))
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("herosoulraid_error_cd_ex"), true, 1.5f);
            return;
        }

        CYDATO.TipsSingleton<UIHeroSoulAltarAbsorb>.Instance.AltarIndex = altarIndex;
        CYDATO.TipsSingleton<UIHeroSoulAltarAbsorb>.Instance.CreateUI();
    }


    private void OnInfo(object obj, object arg, object isPress)
    {
        // The rule text is filled with the CDHour and RaidMaxCount of the exp altar in slot 0.
        string rule = string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_rule"), UIHeroSoulAltarConfig.GetExpAltarByIndex(0).CDHour, UIHeroSoulAltarConfig.GetExpAltarByIndex(0).RaidMaxCount);
        CYDATO.ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(rule, null, null, LSingleton<MCsv>.Instance.Str("herosoulraid_rule_title"), string.Empty, 600);
    }


    /// <summary>
    /// Widgets for one altar slot, plus the grade and cooldown state that were in effect when its
    /// current effect was spawned.
    /// </summary>
    private class AltarUIElement
    {
        public FUILabel CoolDownTime;
        public FUILabel ExpStored;
        public FUIButton Background;
        public FUISprite MainPicture;
        public FUISprite CanAbsorbBackground;
        public FUILabel CanAbsorbLabel;
        public FUILabel Desc;
        public FUIButton ActivateOrUpgradeButton;
        public FUILabel ButtonLabel;
		
		public AssetHandler altarFx;
		/// <summary>
		/// Starts at 0; together with a null altarFx, this makes the first update spawn an effect.
		/// </summary>
		public int gradeWhenFXCreate = 0;
        /// <summary>
        /// 记录创建表现时的cd是否走完了，用做创建和销毁时的参考
        /// </summary>
        public bool isCDReachedWhenFXCreate = false;
    }
	
	#region update

	/// <summary>
	/// One entry per slot: 0–2 are exp altars and 3 is the raid altar. Slots are null until built
	/// and after DestroyUI.
	/// </summary>
	private readonly AltarUIElement[] altarUIElements_ = new AltarUIElement[4];
    #endregion
   

    /// <summary>
    /// Set only by a finished CreateUI and cleared by DestroyUI.
    /// </summary>
    private bool created_ = false;
    #endregion
}
