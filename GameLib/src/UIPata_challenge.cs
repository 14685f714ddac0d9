/*
 * Builds the challenge page. Its left panel holds labels for the chosen layer's pass time, first
 * and fastest players and recommended force, plus a horizontal scroll list of that layer's
 * rewards. Its right panel shows yesterday's best layer, that layer's reward icons and a claim
 * button. Refresh picks a layer from MPata, using ChallengeLevel or CurLevel when ChallengeLevel
 * is -1. It then rebuilds the yesterday panel and asks CPata for the layer's info only when the
 * layer has changed. RefreshInfo fills the left panel for a level from MPata.Levels and the
 * ECsvPata table.
 */
using UnityEngine;
using ProtoBuf;

using CYDATO;
using FUIPivot = UIWidget.Pivot;

public class UIPata_challenge : UIPata_base
{
    /// <summary>
    /// Layer chosen by the last Refresh; -1 until then.
    /// </summary>
    private int miCurLayer = -1;
    /// <summary>
    /// Layer whose info was last requested from CPata. It seeds the select dialog and is the layer
    /// sent by the challenge button; -1 means none yet.
    /// </summary>
    private int mShowLayer = -1;

    FUILabel mCurLayer;
    FUILabel mPassTime;
    FUILabel mFirstGod;
    FUILabel mFastGod;
    UIFontSprite mRecommendForce;

    FUIScrollGroup mSGItems;

    FUIButton mChallenge;
    FUIButton mSelectLevel;

    FUIButton mBtnGetReward;
    FUILabel mLbYesterdayLayer;
    /// <summary>
    /// Container rebuilt on every RefreshYesterdayInfo so that old reward icons are removed with
    /// it.
    /// </summary>
    GameObject mObjYesterdayReward;

    FUILabel mLbCurLayerReward;
    
    public UIPata_challenge(GameObject WindowParent) : base(WindowParent)
    {    
    }
    
    protected override void _Create(GameObject WindowParent)
    {
        base._Create(WindowParent);

        FUI.SpriteWithId(mObj, CommonTiledMapping.sprite_22, FUIPivot.Center, new FVector4(710, 520, -88, -37));

        FUI.Label(mObj, MCsv.Instance.Str("challenge_info"), FontSize.CLabel_Larger,  FUIPivot.Center, new FVector2(-90, 189));

        FUI.Label(mObj, MCsv.Instance.Str("cur_challenge_layer") + " :", 10101815,  FUIPivot.Right, new FVector2(-410, 157));
        mCurLayer = FUI.Label(mObj, "", FontSize.Content_Normal,  FUIPivot.Right, new FVector2(-260, 157));

        FUI.Label(mObj, MCsv.Instance.Str("recommend_force") + " :", 10101815,  FUIPivot.Right, new FVector2(-410, 126));
        mRecommendForce = new UIFontSprite(mObj, "0", EFontSpriteStyle.Hurt, EFrontSprite.None, 0);
        mRecommendForce.SetVector2Pos(-252, 126);

        FUI.Label(mObj, MCsv.Instance.Str("passtime") + " :", 10101815,  FUIPivot.Right, new FVector2(-410, 95));
        mPassTime = FUI.Label(mObj, "", FontSize.Content_Normal,  FUIPivot.Right, new FVector2(-260, 95));

        FUI.Label(mObj, MCsv.Instance.Str("first_pass_god") + " :", 10101815,  FUIPivot.Right, new FVector2(-410, 64));
        mFirstGod = FUI.Label(mObj, "", FontSize.Content_Normal,  FUIPivot.Right, new FVector2(-260, 64));

        FUI.Label(mObj, MCsv.Instance.Str("fast_pass_god") + " :", 10101815,  FUIPivot.Right, new FVector2(-410, 33));
        mFastGod = FUI.Label(mObj, "", FontSize.Content_Normal,  FUIPivot.Right, new FVector2(-260, 33));

        FUI.SpriteWithId(mObj, CommonTiledMapping.bg_3m_1, FUIPivot.Center, new FVector4(0, 0, -88, -11));

        FUI.SpriteWithId(mObj, CommonTiledMapping.bg_3m_1, FUIPivot.Center, new FVector4(0, 0, -88, -165));

        mLbCurLayerReward = FUI.Label(mObj, "", FontSize.Content_Smaller,  FUIPivot.Center, new FVector2(-88, -40));

        mSelectLevel = new FUIButton(mObj,
                                    CommonTiledMapping.button_2, 
                                    MCsv.Instance.Str("select_layer"), FontSize.CButtonBig);
        mSelectLevel.SetVector2Pos(-257, -253);
        mSelectLevel.AddEvent(FEventType.OnClick, _OnSelectLayer);
        
        mChallenge = new FUIButton(mObj,
                                    CommonTiledMapping.button_2, 
                                    MCsv.Instance.Str("challenge"), FontSize.CButtonBig);
        mChallenge.SetVector2Pos(44, -253);
        mChallenge.AddEvent(FEventType.OnClick, _OnChallenge);

        // Horizontal scroll list of reward icons; _RefreshReward clears it and fills it again for
        // each level shown.
        mSGItems = new FUIScrollGroup(mObj, new Vector2(-286, -108), new Vector4(195, 0, 500, 100), new Vector2(10, 1), FUIScrollGroup.STYLE.HORIZONTAL, true);

        FUI.SpriteWithId(mObj, CommonTiledMapping.sprite_22, FUIPivot.Center, new FVector4(296, 520, 419, -37));

        FUI.SpriteWithId(mObj, CommonTiledMapping.frame_1, FUIPivot.Center, new FVector4(200, 56, 428, 190));
        FUI.Label(mObj, MCsv.Instance.Str("pata_4"), FontSize.CLabel_Larger,  FUIPivot.Center, new FVector2(428, 190));

        FUI.Label(mObj, MCsv.Instance.Str("pata_5") + " : ", 10101815,  FUIPivot.Center, new FVector2(382, 137));
        mLbYesterdayLayer = FUI.Label(mObj, MCsv.Instance.Str("pata_6"), FontSize.Content_Normal,  FUIPivot.Right, new FVector2(465, 137));

        FUILabel lbTip = FUI.Label(mObj, MCsv.Instance.Str("pata_challenge_tip"), FontSize.Content_Smaller,  FUIPivot.Right, new FVector2(308, -184));
        lbTip.MaxWidth = 220;

        // 领取奖励
        mBtnGetReward = new FUIButton(mObj,
                                    CommonTiledMapping.button_2,
                                    MCsv.Instance.Str("get_section_reward"), FontSize.CButtonBig);
        mBtnGetReward.SetVector2Pos(420, -253);
        mBtnGetReward.AddEvent(FEventType.OnClick, _OnGetReward);
        // Starts disabled; RefreshYesterdayInfo decides whether a claim is possible.
        mBtnGetReward.Enable = false;
    }

    /// <summary>
    /// Only the challenge and select-layer buttons follow the enable state; the claim button is
    /// governed by RefreshYesterdayInfo.
    /// </summary>
    public override void Enable(bool isEnable)
    {
        base.Enable(isEnable);
        mChallenge.Enable = isEnable;
        mSelectLevel.Enable = isEnable;
    }

    private void RefreshYesterdayInfo()
    {
        mLbYesterdayLayer.text = CPata.MakeLevelDesc(LSingleton<MPata>.Instance.YtdHightest);
        // The old container is destroyed at once so that its icons are gone before the new
        // container is filled in the same call.
        if (mObjYesterdayReward != null && mObjYesterdayReward.transform != null)
            GameObject.DestroyImmediate(mObjYesterdayReward);
        mObjYesterdayReward = FUITool.AddEmptyObject(mObj, "ytd");

        // A YtdHightest of -1 leaves the container empty and disables the claim button below.
        if (LSingleton<MPata>.Instance.YtdHightest != -1)
        {
            ECsvPata ePata = null;
            if (MCsv.Instance.TryGetValue<ECsvPata>((uint)LSingleton<MPata>.Instance.YtdHightest, out ePata))
            {

                ECsvItemEffect eItemEffect = null;
                uint itemEffectId = ePata.reward;
                if (!MCsv.Instance.TryGetValue<ECsvItemEffect>(itemEffectId, out eItemEffect) || eItemEffect == null)
                {
                    // 数据错误
                    LUtil.LogWarning("(UIPata_targetreward)not find item effect, id = " + itemEffectId);
                    // This early return also skips the claim button update at the end, so the
                    // button keeps its previous state and text.
                    return;
                }
                
                int index = 0;

                if (eItemEffect.gold != null && eItemEffect.gold.Length > 0)
                {
                    // Icons fill a grid three to a row, 78 units apart across and 90 units apart
                    // down. The fifth icon (index 4) lands at x = 1*78 + 340 = 418 and y = -1*90 +
                    // 69 = -21. For each currency, the amount shown is the last entry of its
                    // array.
                    CYDATOEx.ButtonRes(SCommon.Money.gold, mObjYesterdayReward, new Vector2(index % 3 * 78 + 340, -(index / 3) * 90 + 69), 0.6f, (int)eItemEffect.gold[eItemEffect.gold.Length - 1]);
                    index++; 
                }
                if(eItemEffect.diamond != null && eItemEffect.diamond.Length > 0)
                {
                    CYDATOEx.ButtonRes(SCommon.Money.diamond, mObjYesterdayReward, new Vector2(index % 3 * 78 + 340, -(index / 3) * 90 + 69), 0.6f, (int)eItemEffect.diamond[eItemEffect.diamond.Length - 1]);
                    index++; 
                }
                if (eItemEffect.achievement != null && eItemEffect.achievement.Length > 0)
                {
                    CYDATOEx.ButtonItem(MActivity.achievement, mObjYesterdayReward, new Vector2(index % 3 * 78 + 340, -(index / 3) * 90 + 69), 0.6f, (int)eItemEffect.achievement[eItemEffect.achievement.Length - 1]);
                    index++; 
                }
                if (eItemEffect.integral != null && eItemEffect.integral.Length > 0)
                {
                    CYDATOEx.ButtonRes(SCommon.Money.credit, mObjYesterdayReward, new Vector2(index % 3 * 78 + 340, -(index / 3) * 90 + 69), 0.6f, (int)eItemEffect.integral[eItemEffect.integral.Length - 1]);
                    index++; 
                }
                ECsvWItems[] items = eItemEffect.items;
                if (items != null && items.Length > 0)
                {
                    for (int i = 0, imax = items.Length; i < imax; i++)
                    {
                        ECsvWItems citem = items[i];

                        // Items keep the same running index as the currencies, so they continue
                        // the three-per-row grid after them.
                        CYDATOEx.ButtonItem((uint)citem.Id, mObjYesterdayReward, new Vector2(index % 3 * 78 + 340, -(index / 3) * 90 + 69), 0.6f, citem.Num);
                        index++;

                    }
                }
            }
        }

        // The claim button is enabled only when a best layer exists and has not been claimed. Its
        // text switches to dailytask_label_accept once the reward is claimed.
        if (LSingleton<MPata>.Instance.YtdHightest == -1)
            mBtnGetReward.Enable = false;
        else
            mBtnGetReward.Enable = !LSingleton<MPata>.Instance.YtdGot;
        mBtnGetReward.Text = LSingleton<MPata>.Instance.YtdGot ? MCsv.Instance.Str("dailytask_label_accept") : MCsv.Instance.Str("get_section_reward");
    }

    public override void Refresh()
    {
        base.Refresh();
        // ChallengeLevel of -1 falls back to the player's CurLevel.
        if (LSingleton<MPata>.Instance.ChallengeLevel == -1)
            miCurLayer = LSingleton<MPata>.Instance.CurLevel;
        else
            miCurLayer = LSingleton<MPata>.Instance.ChallengeLevel;
        RefreshYesterdayInfo();
        // Routes through the int overload, which skips the info request when the layer equals
        // mShowLayer.
        _OnSelectLayer(miCurLayer);
    }

    public void RefreshInfo(int level)
    {
        // 第几层
        MPata.LevelInfo levelinfo = null;
        // When MPata has no entry for the level, the pass time and player labels keep their
        // previous text.
        if (LSingleton<MPata>.Instance.Levels.TryGetValue(level, out levelinfo) && levelinfo != null)
        {
            // 通关时间
            mPassTime.text = CPata.ConvertTimeToString(levelinfo.SelfTime);
            // 首次
            if (levelinfo.FirstPlayer == "...")
                mFirstGod.text = MCsv.Instance.Str("pata_1");
            else
                mFirstGod.text = levelinfo.FirstPlayer;
            // 最快
            if (levelinfo.FastPlayer == "...")
                mFastGod.text = MCsv.Instance.Str("pata_1");
            else
                mFastGod.text = levelinfo.FastPlayer;
        }
        mCurLayer.text = CPata.MakeLevelDesc(level);
        mLbCurLayerReward.text = MCsv.Instance.Str("pata_8", level.ToString());

        // 第几关卡
        ECsvPata ePata = null;
        // Without a table row for the level, the recommended force and the reward list keep their
        // previous content.
        if (!MCsv.Instance.TryGetValue<ECsvPata>((uint)level, out ePata) || ePata == null)
            return;
        mRecommendForce.Content = ePata.force.ToString();
        _RefreshReward((uint)level);
    }

    private void _RefreshReward(uint layer)
    {
        // Clearing first keeps icons from an earlier layer from mixing with the new ones.
        if (mSGItems.Count > 0)
            mSGItems.Clear();

        // 第几关卡
        ECsvPata ePata = null;
        if (!MCsv.Instance.TryGetValue<ECsvPata>(layer, out ePata) || ePata == null)
            return;

        ECsvItemEffect eItemEffect = null;
        uint itemEffectId = ePata.reward;
        if (!MCsv.Instance.TryGetValue<ECsvItemEffect>(itemEffectId, out eItemEffect) || eItemEffect == null)
        {
            // 数据错误
            return;
        }

        // Currency icons sit 100 units apart in the order gold, diamond, achievement, integral.
        // Each shows the last value of its array and is added only when that array is non-empty.
        int index = 0;
        if (eItemEffect.gold != null && eItemEffect.gold.Length > 0)
        {
            FUIButton btnShow = CYDATOEx.ButtonRes(SCommon.Money.gold, mSGItems.GameObj, new Vector2(100 * index, 0), 0.75f, (int)eItemEffect.gold[eItemEffect.gold.Length - 1]);
            index++;
            mSGItems.AddObject(btnShow.GameObj);
        }
        if (eItemEffect.diamond != null && eItemEffect.diamond.Length > 0)
        {
            FUIButton btnShow = CYDATOEx.ButtonRes(SCommon.Money.diamond, mSGItems.GameObj, new Vector2(100 * index, 0), 0.75f, (int)eItemEffect.diamond[eItemEffect.diamond.Length - 1]);
            index++;
            mSGItems.AddObject(btnShow.GameObj);
        }
        if (eItemEffect.achievement != null && eItemEffect.achievement.Length > 0)
        {
            FUIButton btnShow = CYDATOEx.ButtonItem(MActivity.achievement, mSGItems.GameObj, new Vector2(100 * index, 0), 0.75f, (int)eItemEffect.achievement[eItemEffect.achievement.Length - 1]);
            index++;
            mSGItems.AddObject(btnShow.GameObj);
        }
        if (eItemEffect.integral != null && eItemEffect.integral.Length > 0)
        {
            FUIButton btnShow = CYDATOEx.ButtonRes(SCommon.Money.credit, mSGItems.GameObj, new Vector2(100 * index, 0), 0.75f, (int)eItemEffect.integral[eItemEffect.integral.Length - 1]);
            index++;
            mSGItems.AddObject(btnShow.GameObj);
        }
        ECsvWItems[] items = eItemEffect.items;
        if (items != null && items.Length > 0)
        {
            for (int i = 0, imax = items.Length; i < imax; i++)
            {
                ECsvWItems citem = items[i];

                // Items start after the currencies because the loop offsets by index. With gold
                // and diamond present, index is 2, so the first item sits at x 200 and the second
                // at 300.
                FUIButton btnShow = CYDATOEx.ButtonItem((uint)citem.Id, mSGItems.GameObj, new Vector2(100 * (i + index), 0), 0.75f, citem.Num);
                mSGItems.AddObject(btnShow.GameObj);

            }
        }                
    }
    // 选择关卡
    void _OnSelectLayer(object ReceiveObj, object Arguments, object backArg)
    {
        // The dialog opens on the layer now shown, and its confirm calls the int overload below
        // through the delegate.
        TipsSingleton<UIPata_selectLayer>.Instance.Layer = mShowLayer;
        TipsSingleton<UIPata_selectLayer>.Instance.SelectCallBack = _OnSelectLayer;
        TipsSingleton<UIPata_selectLayer>.Instance.CreateUI();
    }

    void _OnSelectLayer(int layer)
    {
        // Same-layer selections send no request. That keeps a repeat Refresh or an unchanged
        // dialog choice from asking CPata again.
        if (mShowLayer == layer)
            return;
        mShowLayer = layer;
        LSingleton<CPata>.Instance.ToGetLevelInfo(mShowLayer);
    }

    // 挑战
    void _OnChallenge(object ReceiveObj, object Arguments, object backArg)
    {
        FUIButton btn = ReceiveObj as FUIButton;
        // The clicked button stays disabled after the request is sent and is enabled again only
        // through Enable(true).
        btn.Enable = false;

        LSingleton<CPata>.Instance.ToChallenge(mShowLayer);
    }

    // 领取奖励
    void _OnGetReward(object ReceiveObj, object Arguments, object backArg)
    {
        FUIButton btn = ReceiveObj as FUIButton;
        // Disabled right away so a second click cannot send another claim request;
        // RefreshYesterdayInfo sets it again from YtdGot.
        btn.Enable = false;

        LSingleton<CPata>.Instance.ToGetYesterdayReward();
    }
}
