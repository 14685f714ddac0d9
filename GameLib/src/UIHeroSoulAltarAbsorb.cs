/*
 * Shows a dialog that pours the experience stored in the altar at AltarIndex into a hero soul. The
 * left half is an add-experience panel with a hint about the stored experience and, after raids,
 * the lost experience. The right half is a single-choice soul list. Choosing a soul previews its
 * new experience, and the confirm button checks the gain and sends an absorb request. AbsorbOK
 * then refreshes the panel for the absorbed soul. The last chosen soul position survives closing
 * and is reselected the next time the dialog opens.
 */
using CYDATO;

class UIHeroSoulAltarAbsorb : TipsSingleton<UIHeroSoulAltarAbsorb>
{
    /// <summary>
    /// Read on every altar state lookup in OnCreateUI, SoulSelect and OnSure, so the hint, the
    /// preview and the request all follow its current value.
    /// </summary>
    public int AltarIndex = 0;

    UIHerosoulSelection herosoulSelection_ = new UIHerosoulSelection();
    UIHerosoulAddExp herosoulAddExp_ = new UIHerosoulAddExp();
    /// <summary>
    /// Package position of the last selected soul, or -1 for none; neither OnCreateUI nor
    /// OnDestoryUI resets it.
    /// </summary>
    int oldSelectedIndex_ = -1;
    bool absorbed_ = false;

    protected override void OnCreateUI()
    {
        try
        {
            absorbed_ = false;

            // Both helpers are cleared before they are rebuilt, so nothing from a previous opening
            // carries over.
            herosoulAddExp_.Clear();
            herosoulSelection_.Clear();

            UnityEngine.Vector3 screenScal = FUITool.GetScreenScal();
            FUISprite shadow = FUI.SpriteWithId(Center, TabelID.UI_UITemplet_5010, UIWidget.Pivot.Center, new FVector4(screenScal.x, screenScal.y, 0, 0));
            shadow.Alpha = 0.7f;

            FUIPanel tipsPanel = new FUIPanel(Center, "tipsPanel", TabelID.UI_UITemplet_5015);
            tipsPanel.LocalScal = new UnityEngine.Vector3(1224, 650, 1);
            
            FUIButton buttonClose = FUI.OneSpriteButtonWidthId(Center, TabelID.UI_UITemplet_3222, new FVector4(0, 0, 578, 284));
            buttonClose.AddEvent(FEventType.OnPress, OnClose);
            buttonClose.BoxCollider.size = new UnityEngine.Vector3(80,80,0);

            UIHerosoulAddExp.CreateParam addExpParam;
            addExpParam.OnMainSoulButtonLongAndClick = null;
            addExpParam.OnSure = OnSure;
            addExpParam.RootObject = tipsPanel.GameObj;
            addExpParam.Parent = this;
            addExpParam.ButtonText = LSingleton<MCsv>.Instance.Str("herosoulraid_exp_absorb");
            addExpParam.PanelPos = new UnityEngine.Vector3(-293, -20);
            herosoulAddExp_.Create(addExpParam);

            SoulProtocol.HeroSoulAltarState s = LSingleton<CHeroSoulRaid>.Instance.GetAltarState(AltarIndex);
            // Without altar state the dialog keeps only the shadow, frame, close button and
            // add-experience panel; no hint or soul list is made.
            if (s == null)
                return;

            FUILabel absorbHint = null;
            // The raid wording applies only to a non-raid altar that has been raided, and adds the
            // raid count and the experience lost. Any other altar gets just the stored amount.
            if (s.isRaidAltar == false && s.raid_count > 0)
            {
                string hint = string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_absorb_hint"), UIHeroSoulAltarConfig.CalculateExpStored(s), s.raid_count, UIHeroSoulAltarConfig.CalculateExpLost(s));
                absorbHint = new FUILabel(herosoulAddExp_.Root, hint, TabelID.STABLE_ID_10101015);
            }
            else
            {
                string hint = string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_absorb_hint_no_raid"), UIHeroSoulAltarConfig.CalculateExpStored(s));
                absorbHint = new FUILabel(herosoulAddExp_.Root, hint, TabelID.STABLE_ID_10101015);
            }
            absorbHint.LocalPosition = new UnityEngine.Vector3(0, -150);

            UIHerosoulSelection.CreateParam herosoulSelParam;
            herosoulSelParam.ButtonHandler = OnSoulSelect;
            herosoulSelParam.ShowButtonFilter = null;
            herosoulSelParam.RootObject = tipsPanel.GameObj;
            herosoulSelParam.MultiSelection = false;
            herosoulSelParam.OnChangeStarFilter = null;
            herosoulSelParam.Parent = this;
            herosoulSelParam.RestoreScroll = false;
            herosoulSelParam.PanelPos = new UnityEngine.Vector3(293, -20);
            herosoulSelection_.Create(herosoulSelParam);

            // Restores the previous choice in both the preview and the list, once the list exists.
            if (oldSelectedIndex_ >= 0)
            {
                SoulSelect(oldSelectedIndex_);
                herosoulSelection_.Select(oldSelectedIndex_);
            }
        }
        catch (System.Exception e)
        {
            LUtil.LogError(e.ToString());
        }
    }

    protected override void OnDestoryUI()
    {
        herosoulAddExp_.Clear();
        herosoulSelection_.Clear();
    }

    private void OnClose(object obj, object arg, object isPress)
    {
        if ((bool)isPress)
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, 7);
            return;
        }
        DestoryUI();
    }

    public override void DoJumpUi(object arg)
    {
        if (!TipsSingleton<UIHeroSoulAltarAbsorb>.Instance.IsActive)
            TipsSingleton<UIHeroSoulAltarAbsorb>.Instance.CreateUI();
    }

    /// <summary>
    /// args carries the clicked Soul, and its package position is the key that SoulSelect looks up.
    /// </summary>
    public void OnSoulSelect(object obj, object args, object backargs)
    {
        Soul s = (Soul)args;
        SoulSelect(s.pos);
    }

    /// <summary>
    /// Does nothing when the dialog is closed or the position is not in the soul package. Otherwise
    /// it reloads the soul, previews no added experience, plays the merge effect and disables the
    /// confirm button if there is one.
    /// </summary>
    public void AbsorbOK(int pos)
    {
        if (IsActive)
        {
            Soul s = null;
            if (LSingleton<MHerosoul>.Instance.mSoulPackage.TryGetValue(pos, out s))
            {                
                herosoulAddExp_.SetSoul(null); // remove old information
                herosoulAddExp_.SetSoul(s);
                herosoulAddExp_.CalculateNewExp(0);
                herosoulAddExp_.SpawnMergeEffect();
                if(herosoulAddExp_.MainButton != null)
                    herosoulAddExp_.MainButton.Enable = false;
            }
        }
    }

    private void OnSure(object obj, object args, object backargs)
    {
        SoulProtocol.HeroSoulAltarState s = LSingleton<CHeroSoulRaid>.Instance.GetAltarState(AltarIndex);
        if (s == null)
            return;
        int exp = UIHeroSoulAltarConfig.CalculateExpStored(s);
        // The request is sent only when CheckSoulAddExp returns 0 for the full stored amount. The
        // old soul data is saved and the button disabled before sending.
        if (CHerosoul.CheckSoulAddExp(herosoulAddExp_.MainSoul.pos, exp) == 0)
        {
            herosoulAddExp_.SaveOldSoulDataDisableButton();
            LSingleton<CHeroSoulRaid>.Instance.RequestAbsorb(herosoulAddExp_.MainSoul.id, herosoulAddExp_.MainSoul.pos, AltarIndex);
        }
        absorbed_ = true;
    }

    private void SoulSelect(int index)
    {
        try
        {
            Soul s = null;
            if (LSingleton<MHerosoul>.Instance.mSoulPackage.TryGetValue(index, out s))
            {
                herosoulAddExp_.SetSoul(s);

                SoulProtocol.HeroSoulAltarState raidState = LSingleton<CHeroSoulRaid>.Instance.GetAltarState(AltarIndex);
                // The preview adds the altar's full stored experience, the same amount that OnSure
                // checks and requests.
                int absords = UIHeroSoulAltarConfig.CalculateExpStored(raidState);
                herosoulAddExp_.CalculateNewExp(absords);

                // Updated only for a soul found in the package, so an unknown position keeps the
                // earlier choice.
                oldSelectedIndex_ = index;
            }
        }
        catch(System.Exception e)
        {
            LUtil.LogError(e.ToString());
        }
    }
}
