/*
 * Runs a popup that clears an already chosen stage repeatedly ("practice"), one run or ten at a
 * time. It shows the stage, its energy, diamond and count costs, and either a per-run reward
 * preview or the rewards gathered so far. OnCreateUI works out the stage's table rows from
 * mStageIndex, so that field must be set before the window is created. OnRefresh then builds the
 * upper half (CreateUp) and the lower half (CreateDown). A start press sends CRole.LevelPractice
 * for run 1, and ShowResult rebuilds both halves for a given run index. While a batch is in
 * progress, the progress label's OnUpdate requests each following run, and a chain of tweens
 * reveals the rewards and then re-enables the start button.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;
using SoulProtocol;

/// <summary>
/// A singleton popup whose fields hold batch state across the handlers below, so the handlers
/// depend on each other's resets and snapshots.
/// </summary>
public class UIPractice : TipsSingleton<UIPractice>
{
    private FUIPanel mTipsPanel = null;

    private GameObject mUp = null;
    private GameObject mDown = null;

    /// <summary>
    /// Decimal stage id whose last digit selects the difficulty; OnCreateUI derives the stage info
    /// and table rows from it.
    /// </summary>
    public uint mStageIndex = 0;
    /// <summary>
    /// Last decimal digit of mStageIndex, used to index the three difficulty names in CreateUp, so
    /// only 0 to 2 can be displayed.
    /// </summary>
    public uint mStageDegree = 0;
    public MBattleChoose.StageInfo mStateInfo = null;
    private ECsvScene mSceneLine = null;
    private ECsvInstance mStageLine = null;
    /// <summary>
    /// Practices used and the free allowance; once mPracticeNum reaches mPracticeMax, the cost
    /// labels price runs in diamonds and OnPractice asks for confirmation first.
    /// </summary>
    public uint mPracticeNum = 0;
    public uint mPracticeMax = 0;
    /// <summary>
    /// Live state of the ten-run checkbox, toggled by OnMultiPractice and kept across rebuilds of
    /// the upper half.
    /// </summary>
    public bool mMulti = false;
    /// <summary>
    /// Copy of mMulti taken when a batch starts, so the follow-up requests from OnUpdate keep the
    /// batch size even if the checkbox changes mid-batch.
    /// </summary>
    public bool mCurMulti = false;
    public int[] mFont = {10111010,10111110,10111410};
    /// <summary>
    /// Frame sprite ids indexed by the scene's stage_color minus one, so stage_color must be 1 to
    /// 3.
    /// </summary>
    public int[] mFrame = {4002, 4004, 4003};

    /// <summary>
    /// Items from the latest result, merged into mDrop and mVipDrop by CreateDown(true); both lists
    /// must be non-null by then, because foreach over null throws.
    /// </summary>
    public List<DoPracticeMsg.Item> mItems = null;
    public List<DoPracticeMsg.Item> mVipItems = null;
    /// <summary>
    /// Gold and exp totals shown by the result view; this class only zeroes mGold and mExp, while
    /// mVipGold and mVipExp grow by one run's VIP share on each result view.
    /// </summary>
    public int mGold = 0;
    public int mGoldRate = 0;
    public int mVipGold = 0;
    public int mExp = 0;
    public int mExpRate = 0;
    public int mVipExp = 0;
    /// <summary>
    /// Per-item totals for the whole batch, keyed by item id; cleared in OnCreateUI and whenever a
    /// batch starts.
    /// </summary>
    public Dictionary<uint, int> mDrop = new Dictionary<uint, int>();
    public Dictionary<uint, int> mVipDrop = new Dictionary<uint, int>();

    private FUISprite mDiaSprite = null;
    private FUILabel mDiaCostLabel = null;
    private FUILabel mEpCostLabel = null;

    private GameObject mGoldObj = null;
    private GameObject mExpObj = null;
    private GameObject mRewardObj = null;

    private FUIButton mDoButton = null;

    /// <summary>
    /// Update ticks seen by the progress label; it drives the dot animation and paces the next-run
    /// request in OnUpdate, and resets whenever the upper half is rebuilt.
    /// </summary>
    public int mCounter = 0;
    /// <summary>
    /// Set by the stop button or by a reached count limit; while true, OnUpdate does nothing, so no
    /// further runs are requested.
    /// </summary>
    public bool mStop = false;

    override protected void OnCreateUI()
    {
        mCounter = 0;
        mMulti = false;
        mCurMulti = false;
        mDrop.Clear();
        mVipDrop.Clear();
        // Dims the whole screen: the backdrop sprite is stretched to the screen scale at 70%
        // opacity behind the panel.
        Vector3 result = FUITool.GetScreenScal();
        FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(result.x, result.y, 0, 0)).Alpha = 0.7f;
        mTipsPanel = new FUIPanel(Center, "tipsPanel", 3070);
        mTipsPanel.LocalScal = new Vector3(740, 630);
        mTipsPanel.AddCollider();
        // Integer division drops the last digit, so this equals mStageIndex % 10; for example,
        // 10032 - 10030 = 2.
        mStageDegree = mStageIndex - mStageIndex/10*10;
        mStateInfo = MBattleChoose.Instance.GetStageInfo(mStageIndex);
        // Scene rows are keyed by the stage id without its last digit, so all difficulties of a
        // scene share one row; the instance row uses the full id.
        mSceneLine = MCsv.Instance.Get<ECsvScene>(mStateInfo.id/10,true);
        mStageLine = MCsv.Instance.Get<ECsvInstance>(mStateInfo.id,true);
    }

    /// <summary>
    /// Initial view: flag 0 (idle) on top and the per-run reward preview below.
    /// </summary>
    override protected void OnRefresh() {
        CreateUp(0, 0);
        CreateDown();
    }

    /// <summary>
    /// An index equal to max means the batch is finished (flag -1); otherwise the index becomes the
    /// progress flag. For example, index 3 of 10 shows run 3 in progress, and index 10 of 10 shows
    /// the finished text.
    /// </summary>
    public void ShowResult(uint index, uint max) {
        mCounter = 0;
        int flag = 0;
        if (index == max) flag = -1;
        else flag = (int)index;
        CreateUp(flag, max);
        CreateDown(true);
    }

    /// <summary>
    /// flag 0 is the idle view, -1 the finished view, and a positive value the run number in
    /// progress; max matters only in the finished case.
    /// </summary>
    public void CreateUp(int flag, uint max)
    {       
        // DestroyImmediate removes the old child at once, instead of at the end of the frame, so
        // the old and the rebuilt "up" object never coexist.
        if (mUp != null && mUp.transform.gameObject != null ) GameObject.DestroyImmediate(mUp);
        mUp = FUITool.AddEmptyObject(mTipsPanel.GameObj, "up");
        mCounter = 0;
        // Only the in-progress label gets OnUpdate, with the run number as its argument; that
        // per-update callback is what keeps a batch going.
        if (flag == 0) new FUILabel(mUp, MCsv.Instance.Str("PracticeText3"), 12102315, new FVector2(0,250),UIWidget.Pivot.TopLeft);
        else if (flag == -1) new FUILabel(mUp, MCsv.Instance.Str("PracticeText4"), 12102315, new FVector2(0,250),UIWidget.Pivot.TopLeft);
        else new FUILabel(mUp, string.Format(MCsv.Instance.Str("PracticeText5"),flag), 12102315, new FVector2(-100,250),UIWidget.Pivot.Center).AddEvent(FEventType.OnUpdate, OnUpdate, flag);
        // stage_color picks the frame: 1 gives the first entry of mFrame, 3 the last.
        FUIButton stateButton = new FUIButton(mUp, mSceneLine.icon, mFrame[(int)mSceneLine.stage_color-1], "", -1);
        stateButton.LocalPosition = new Vector3(-135, 115);
        new FUILabel(stateButton.GameObj, mSceneLine.name, 11161510, new FVector2(150, -75),UIWidget.Pivot.Right);
        string[] name = {MCsv.Instance.Str("common"), MCsv.Instance.Str("hard"), MCsv.Instance.Str("elite")};
        new FUILabel(stateButton.GameObj, MCsv.Instance.Str("LevelDegree")+":", 10102315, new FVector2(-28, -134), UIWidget.Pivot.TopLeft);
        new FUILabel(stateButton.GameObj, name[mStageDegree], 10102315, new FVector2(37, -134), UIWidget.Pivot.TopLeft);
        new FUILabel(mUp, MCsv.Instance.Str("PracticeText6"), 10111810, new FVector2(110, 204), UIWidget.Pivot.TopLeft);
        FUISprite.Create(mUp, 3090, new FVector2(68, 165), UIWidget.Pivot.TopLeft);
        // Red markup when the stage's single-run energy cost is more than the player's current
        // energy.
        string format = (mStageLine.ep <= MRole.Instance.eEconomy.ep) ? "{0}/{1}" : "[ff0000]{0}/{1}[-]";
        mEpCostLabel = new FUILabel(mUp, string.Format(format, MRole.Instance.eEconomy.ep, mStageLine.ep), 10102315, new FVector2(85, 165), UIWidget.Pivot.Center);
        int diaAll = 0;
        // Once free practices are used up, one diamond is shown as the cost; otherwise no diamond
        // widgets exist until OnMultiPractice creates them.
        if (mPracticeNum >= mPracticeMax)
            diaAll = 1;
        if (diaAll > 0)
        {
            mDiaSprite = FUISprite.Create(mUp, 3023, new FVector2(185, 165), UIWidget.Pivot.TopLeft);
            mDiaSprite.LocalScal = new Vector3(35, 35, 1);
            string format0 = ((uint)diaAll <= MRole.Instance.eEconomy.diamond) ? "{0}/{1}" : "[ff0000]{0}/{1}[-]";
            mDiaCostLabel = new FUILabel(mUp, string.Format(format0, MRole.Instance.eEconomy.diamond, diaAll), 10102315, new FVector2(215, 165), UIWidget.Pivot.Center);
        }
        new FUILabel(mUp, MCsv.Instance.Str("PracticeText7"), 10111810, new FVector2(150, 127), UIWidget.Pivot.TopLeft);
        // Shows the free practices left out of the allowance, highlighted red at zero; for
        // example, 7 used of 10 shows 3/10.
        string format1 = ((mPracticeMax - mPracticeNum) != 0) ? "{0}/{1}" : "[ff0000]{0}/{1}[-]";
        new FUILabel(mUp, string.Format(format1,(int)(mPracticeMax-mPracticeNum),mPracticeMax), 10102315, new FVector2(250, 127), UIWidget.Pivot.Center);
        new FUILabel(mUp, MCsv.Instance.Str("PracticeText8"), 10111810, new FVector2(130, 90), UIWidget.Pivot.TopLeft);
        // maxCount -1 marks a stage with no entry limit; otherwise the label shows entries left,
        // for example 3 used of 5 shows 2/5.
        if (mStateInfo.maxCount == -1)
            new FUILabel(mUp, MCsv.Instance.Str("PracticeText15"), 10102315, new FVector2(205, 90), UIWidget.Pivot.Center);
        else new FUILabel(mUp, string.Format("{0}/{1}", mStateInfo.maxCount-mStateInfo.count, mStateInfo.maxCount), 10102315, new FVector2(205, 90), UIWidget.Pivot.Center);
        // The ten-run toggle exists only for players with the VIP privilege. The stage's
        // single-run energy cost is its argument, so OnMultiPractice can price ten runs, and its
        // mark is restored from mMulti after a rebuild.
        if (CVip.Instance.Validate(MVip.VIP_PRIVILEGE.PRACTISE_MULTI))
        {
            FUIButton multiButton = new FUIButton(mUp, 3141, 3138, "", -1);
            multiButton.LocalPosition = new Vector3(140, 45);
            multiButton.MiddleSprite.Active = mMulti;
            multiButton.BackSprite.LocalScal = new Vector3(50, 50);
            new FUILabel(multiButton.GameObj, MCsv.Instance.Str("PracticeText9"), 10102315, new FVector2(75, 0), UIWidget.Pivot.TopLeft);
            multiButton.AddEvent(FEventType.OnPress, OnMultiPractice, mStageLine.ep);
        }
        else new FUILabel(mUp, MCsv.Instance.Str("PracticeText10"),
           10102010, new FVector2(220, 45), UIWidget.Pivot.TopLeft);
        // The stop and start buttons share one spot and only one is active. The stop handler
        // receives the start button so it can swap them back.
        FUIButton stopButton = new FUIButton(mUp, 3075, 3072, MCsv.Instance.Str("PracticeText11"), 11102315);
        stopButton.LocalPosition = new Vector3(218, -19);
        mDoButton = new FUIButton(mUp, 3075, 3072, MCsv.Instance.Str("lilianBegin"), 11102315);
        mDoButton.LocalPosition = new Vector3(218, -19);
        mDoButton.AddEvent(FEventType.OnPress, OnPractice,1);
        if (flag == -1) 
        {
            // A finished single-run batch leaves the start button disabled; the tween chain
            // started by CreateDown(true) re-enables it in OnDone2 or OnDone3.
            if (max == 1) mDoButton.Enable = false;
        }
        stopButton.AddEvent(FEventType.OnPress, OnStopPractice, mDoButton);
        // During a batch, only the stop button is shown; in the idle and finished views, only the
        // start button is shown.
        if (flag > 0) {
            stopButton.Active = true;
            mDoButton.Active = false;
        }
        else {
            stopButton.Active = false;
            mDoButton.Active = true;
        }
        FUISprite.Create(mUp, 5008, new FVector2(0,-65),UIWidget.Pivot.TopLeft).LocalScal = new Vector3(600, 7);
    }
    /// <summary>
    /// result false previews one run's rewards from the stage's pass_reward row; result true shows
    /// batch totals and starts the reveal tweens. It does nothing before the window and panel
    /// exist.
    /// </summary>
    public void CreateDown(bool result = false)
    {
        if (WindowParent == null || mTipsPanel == null) return;
        if (mDown != null) GameObject.DestroyImmediate(mDown);
        mDown = FUITool.AddEmptyObject(mTipsPanel.GameObj, "down");
        string eototo = (result) ? MCsv.Instance.Str("PracticeText13") : MCsv.Instance.Str("PracticeText12");
        new FUILabel(mDown, eototo, 10111810, new FVector2(-237, -94), UIWidget.Pivot.TopLeft);
        if (!result)
        {
            int pass_reward = mStageLine.pass_reward;
            ECsvItemEffect blue = MCsv.Instance.Get<ECsvItemEffect>((uint)pass_reward, true);
            bool vipGold = CVip.Instance.Validate(MVip.VIP_PRIVILEGE.STAGE_GOLD_RATE);
            float gRate = 1;
            // Index 1 of the reward row's gold and exp arrays is used as the per-run amount.
            float gBase = blue.gold[1];
            int gVipPart = 0;
            if (vipGold) {
                gRate = CVip.Instance.GetRate(MVip.VIP_PRIVILEGE.STAGE_GOLD_RATE);
                // The VIP bonus is the part above the base, rounded up: base 100 at rate 1.5 gives
                // 50, and base 33 at rate 1.1 gives ceil(3.3) = 4.
                gVipPart = Mathf.CeilToInt(gBase*(gRate-1));
            }
            FUISprite sprite = FUI.SpriteWithId(mDown, 2068, UIWidget.Pivot.TopLeft, new FVector4(35, 37, -300, -133));
            FUILabel label = new FUILabel(mDown, gBase.ToString(), 10102315, new FVector2(-245, -133), UIWidget.Pivot.Center);
            // Each widget is placed after the previous one by adding that widget's local x and
            // measured width, so the row stays packed whatever the number lengths.
            float BaseGPos = label.LocalPosition.x + FUITool.GetObjScal(label.transform.gameObject).x;
            if (vipGold) label = new FUILabel(mDown, string.Format("(VIP+{0})",gVipPart), 10111010, new FVector2(BaseGPos, -133), UIWidget.Pivot.Center);
            
            bool vipExp = CVip.Instance.Validate(MVip.VIP_PRIVILEGE.STATE_EXP_RATE);
            float eRate = 1;
            float eBase = blue.exp[1];
            int eVipPart = 0;
            if (vipExp) {
                eRate = CVip.Instance.GetRate(MVip.VIP_PRIVILEGE.STATE_EXP_RATE);
                eVipPart = Mathf.CeilToInt(eBase*(eRate-1));
            }
            // The 60-unit gap separates the gold group from the exp group. The anchor is the VIP
            // label if one was added, otherwise the base gold label.
            BaseGPos = label.LocalPosition.x + FUITool.GetObjScal(label.transform.gameObject).x + 60;
            sprite = FUI.SpriteWithId(mDown, 3140, UIWidget.Pivot.TopLeft, new FVector4(54, 25, BaseGPos, -133));

            BaseGPos = sprite.LocalPosition.x + FUITool.GetObjScal(sprite.transform.gameObject).x;
            label = new FUILabel(mDown, eBase.ToString(), 10102315,new FVector2(BaseGPos, -133), UIWidget.Pivot.Center);
            if (vipExp) {
                BaseGPos = label.LocalPosition.x + FUITool.GetObjScal(label.transform.gameObject).x;
                new FUILabel(mDown, string.Format("(VIP+{0})",eVipPart), 10111010,new FVector2(BaseGPos, -133), UIWidget.Pivot.Center);
            }
            
        }
        else
        {
            // Gold and exp get their own parent objects so each can be tweened in as one unit.
            mGoldObj = FUITool.AddEmptyObject(mDown, "gold");
            mGoldObj.transform.localPosition = new Vector3(-260, -135);
            FUI.SpriteWithId(mGoldObj, 2068, UIWidget.Pivot.TopLeft, new FVector4(35, 37, -40, 0));
            FUILabel label = new FUILabel(mGoldObj,mGold.ToString(),10102315, new FVector2(5,0),UIWidget.Pivot.Center);
            float pos = label.LocalPosition.x + FUITool.GetObjScal(label.transform.gameObject).x;
            int pass_reward = mStageLine.pass_reward;
            ECsvItemEffect blue = MCsv.Instance.Get<ECsvItemEffect>((uint)pass_reward, true);
            bool vipGold = CVip.Instance.Validate(MVip.VIP_PRIVILEGE.STAGE_GOLD_RATE);
            float gRate = 1;
            float gBase = blue.gold[1];
            if (vipGold) {
                gRate = CVip.Instance.GetRate(MVip.VIP_PRIVILEGE.STAGE_GOLD_RATE);
                // Adds one run's VIP share on every result view, so three results at base 100 and
                // rate 1.5 read VIP+150; OnPractice zeroes it when a batch starts.
                mVipGold += Mathf.CeilToInt(gBase*(gRate-1));
                label = new FUILabel(mGoldObj, string.Format("(VIP+{0})",mVipGold), 10111010, new FVector2(pos,0), UIWidget.Pivot.Center);
            }
            pos = mGoldObj.transform.localPosition.x + FUITool.GetObjScal(mGoldObj.transform.gameObject).x;
            mExpObj = FUITool.AddEmptyObject(mDown, "exp");
            mExpObj.transform.localPosition = new Vector3(pos, -135);
            FUISprite sprite = FUI.SpriteWithId(mExpObj, 3140, UIWidget.Pivot.TopLeft, new FVector4(54, 25, 7, 0));
            pos = sprite.LocalPosition.x + FUITool.GetObjScal(sprite.transform.gameObject).x;
            label = new FUILabel(mExpObj, mExp.ToString(), 10102315, new FVector2(pos, 0), UIWidget.Pivot.Center);
            pos = label.LocalPosition.x + FUITool.GetObjScal(label.transform.gameObject).x;

            bool vipExp = CVip.Instance.Validate(MVip.VIP_PRIVILEGE.STATE_EXP_RATE);
            float eRate = 1;
            float eBase = blue.exp[1];
            if (vipExp) {
                eRate = CVip.Instance.GetRate(MVip.VIP_PRIVILEGE.STATE_EXP_RATE);
                mVipExp += Mathf.CeilToInt(eBase*(eRate-1));
                new FUILabel(mExpObj, string.Format("(VIP+{0})",mVipExp), 10111010, new FVector2(pos, 0), UIWidget.Pivot.Center);
            }
            // Exp and rewards start hidden. The gold tween's OnDone1 shows exp, OnDone2 shows
            // rewards, and OnDone3 re-enables the start button.
            mExpObj.SetActive(false);
            FUITool.UIAnimation(mGoldObj.transform, 52, OnDone1, mExpObj);
        }


        Dictionary<uint, int> dropList;
        if (!result)
        {
            // The preview uses the current stage's drop list plus an optional VIP bonus item from
            // the stage's vip_drop row.
            dropList = MBattleChoose.Instance.CurrentStageDropList();
            ECsvVipDrop ecvVipDrop = null;
            MCsv.Instance.TryGetValue(
                 (uint)mStageLine.vip_drop,
                 out ecvVipDrop);
            Dictionary<uint, int> vipItems = null;
            if (ecvVipDrop != null)
            {
                // The bonus item is included only when the player's VIP level meets the row's
                // requirement; a missing row leaves vipItems null.
                if (ecvVipDrop.vip <= MVip.Instance.mLv)
                {
                    uint it = ecvVipDrop.item;
                    uint num = ecvVipDrop.num;
                    vipItems = new Dictionary<uint, int>();
                    vipItems[it] = (int)num;
                }
            }

            FUIScrollGroup scrollGroup = new FUIScrollGroup(mDown, new Vector2(-320, -215), new Vector4(282, 0, 583, 141), new Vector2(10, 0), FUIScrollGroup.STYLE.HORIZONTAL, true);
            // The reward strip is filled only when there is at least one normal drop or a VIP
            // item; otherwise the scroll group stays empty.
            if (dropList.Count > 0 || vipItems != null) 
            {
                GameObject obj = UIBattleRefReward.Instance.CreateRewardList(
                    scrollGroup.GameObj,
                    dropList,
                    Vector3.zero,
                    10,
                    vipItems
                    );
                FUITool.GetObjScal(obj);
                scrollGroup.AddObject(obj);
            }
        }
        else
        {
            // Merges this result's items into the batch totals by id; for example, id 7 x2 already
            // counted plus id 7 x3 now gives 5.
            foreach (DoPracticeMsg.Item it in mItems) {
                if (mDrop.ContainsKey((uint)it.id)) mDrop[(uint)it.id] = mDrop[(uint)it.id] + it.num;
                else mDrop[(uint)it.id] = it.num;
            }
            foreach (DoPracticeMsg.Item it in mVipItems) {
                if (mVipDrop.ContainsKey((uint)it.id)) mVipDrop[(uint)it.id] = mVipDrop[(uint)it.id] + it.num;
                else mVipDrop[(uint)it.id] = it.num;
            }

            mRewardObj = FUITool.AddEmptyObject(mDown, "reward");
            mRewardObj.transform.localPosition = new Vector3(-200, 50);
            FUIScrollGroup scrollGroup = new FUIScrollGroup(mRewardObj, new Vector2(-125, -5 - 265), new Vector4(282, 0, 583, 141), new Vector2(10, 0), FUIScrollGroup.STYLE.HORIZONTAL, true);
            if (mDrop.Count > 0 || mVipDrop.Count > 0)
            {
                GameObject obj = UIBattleRefReward.Instance.CreateRewardList(
                    scrollGroup.GameObj,
                    mDrop,
                    Vector3.zero,
                    10,
                    mVipDrop
                    );
                FUITool.GetObjScal(obj);
                scrollGroup.AddObject(obj);
            }

            mRewardObj.SetActive(false);
            // The reward group stays hidden until OnDone2; meanwhile a result effect is spawned
            // under the panel, and CreateCallBack fixes its scale.
            AssetManager<FxManager>.Instance.ReqEasySpawn(84, new Vector3(-100, 25, -20), Vector3.zero, mTipsPanel.GameObj.transform, CreateCallBack, null);
        }
    }
    /// <summary>
    /// A transform parented under the scaled panel inherits its scale, so resetting local scale to
    /// one keeps the effect at native size; failed spawns are ignored.
    /// </summary>
    public void CreateCallBack(AssetHandler hanlder) {
        if (hanlder.IsSucc()) {
            hanlder.Xform.localScale = Vector3.one;
        }
    }
    // multi practice button clicked
    public void OnMultiPractice(object obj, object args, object backargs)
    {
        // Acts only when backargs is true. The middle sprite works as the checkbox mark, and only
        // mMulti and the cost labels change; nothing is sent until OnPractice.
        if (!(bool)backargs) return;
        // Free practices left, used to work out how many of ten runs must be paid in diamonds.
        uint leftNum = mPracticeMax - mPracticeNum;
        int ep10 = (int)args;
        FUIButton button = obj as FUIButton;
        button.MiddleSprite.Active = !button.MiddleSprite.Active;
        // the multi button is checked
        if (button.MiddleSprite.Active)
        {
            mMulti = true;
            // ep is not enough for multi practice
            if (ep10 * 10 > MRole.Instance.eEconomy.ep)
            {
                mEpCostLabel.text = string.Format("[ff0000]{0}/{1}[-]", MRole.Instance.eEconomy.ep, ep10 * 10);
                UIRes.UISingleRes.ShowEVBuyTips();
            }
            // have enough ep for multi practice
            else mEpCostLabel.text = string.Format("{0}/{1}", MRole.Instance.eEconomy.ep, ep10 * 10);
            // fewer than 10 practices left
            if (leftNum < 10)
            {
                // Diamond widgets are created on demand, because CreateUp adds them only when the
                // allowance is already used up.
                if (mDiaCostLabel == null || mDiaCostLabel.transform == null)
                {
                    mDiaCostLabel = new FUILabel(mUp, string.Format("{0}/{1}", MRole.Instance.eEconomy.diamond, 0), 10102315, new FVector2(215, 165), UIWidget.Pivot.Center);
                }
                if (mDiaSprite == null || mDiaSprite.transform == null)
                {
                    mDiaSprite = FUISprite.Create(mUp, 3023, new FVector2(185, 165), UIWidget.Pivot.TopLeft);
                    mDiaSprite.LocalScal = new Vector3(35, 35, 1);
                }
                // Runs past the free allowance cost one diamond each: with 5 left, ten runs need
                // 10 - 5 = 5 diamonds.
                if (!CPackage.Instance.ValidateMoney((int)(10 - leftNum), SCommon.Money.diamond))
                {
                    // not enough diamond
                    mDiaCostLabel.text = string.Format("[ff0000]{0}/{1}[-]", MRole.Instance.eEconomy.diamond, 10-leftNum);
                    ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(MCsv.Instance.Str("EpText6"),null,null);
                }
                else mDiaCostLabel.text = string.Format("{0}/{1}", MRole.Instance.eEconomy.diamond, 10 - leftNum);
            }
            else
            {
                if (mPracticeNum == mPracticeMax)
                {
                    if (mDiaCostLabel == null || mDiaCostLabel.transform == null)
                    {
                        mDiaCostLabel = new FUILabel(mUp, string.Format("{0}/{1}", MRole.Instance.eEconomy.diamond, 0), 10102315, new FVector2(215, 165), UIWidget.Pivot.Center);
                    }
                    // not enough diamond
                    if (!CPackage.Instance.ValidateMoney(10, SCommon.Money.diamond))
                    {
                        mDiaCostLabel.text = string.Format("[ff0000]{0}/{1}[-]", MRole.Instance.eEconomy.diamond, 10);
                        ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(MCsv.Instance.Str("EpText6"));
                    }
                    else mDiaCostLabel.text = string.Format("{0}/{1}", MRole.Instance.eEconomy.diamond, 10);
                }
            }
        }
        else // the multi button is not checked
        {
            mMulti = false;
            // Unchecked: a single run past the allowance costs one diamond; otherwise the diamond
            // widgets are removed. Every path creates the label and sprite together, so checking
            // the label stands for both.
            if (mPracticeNum + 1 > mPracticeMax)
            {
                if (mDiaCostLabel == null || mDiaCostLabel.transform == null)
                {
                    mDiaCostLabel = new FUILabel(mUp, string.Format("{0}/{1}", MRole.Instance.eEconomy.diamond, 0), 10102315, new FVector2(215, 165), UIWidget.Pivot.Center);
                }
                if (mDiaSprite == null || mDiaSprite.transform == null)
                {
                    mDiaSprite = FUISprite.Create(mUp, 3023, new FVector2(185, 165), UIWidget.Pivot.TopLeft);
                    mDiaSprite.LocalScal = new Vector3(35, 35, 1);
                }
                if (!CPackage.Instance.ValidateMoney(1, SCommon.Money.diamond))
                {
                    mDiaCostLabel.text = string.Format("[ff0000]{0}/{1}[-]", MRole.Instance.eEconomy.diamond, 1);
                    ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(MCsv.Instance.Str("EpText6"));
                }
                else mDiaCostLabel.text = string.Format("{0}/{1}", MRole.Instance.eEconomy.diamond, 1);
            }
            else
            {
                if (mDiaCostLabel != null && mDiaCostLabel.transform != null)
                {
                    GameObject.DestroyImmediate(mDiaSprite.transform.gameObject);
                    GameObject.DestroyImmediate(mDiaCostLabel.transform.gameObject);
                }
            }
            // Restores the single-run energy display.
            if (ep10 > MRole.Instance.eEconomy.ep)
            {
                mEpCostLabel.text = string.Format("[ff0000]{0}/{1}[-]", MRole.Instance.eEconomy.ep, ep10);
                UIRes.UISingleRes.ShowEVBuyTips();
            }
            else mEpCostLabel.text = string.Format("{0}/{1}", MRole.Instance.eEconomy.ep, ep10);
        }
    }

    // lilian button clicked
    public void OnPractice(object obj, object args, object backargs) {
        // Starts a batch of one run or ten. It returns early without sending anything when energy
        // is short, free practices are used up, or the stage's entry limit is reached.
        if (!(bool)backargs) return;
        uint count = 1;
        if (mMulti) count = 10;
        // Energy for the whole batch must be available up front; for example, 6 per run times 10
        // needs 60.
        if (mStageLine.ep * count > MRole.Instance.eEconomy.ep) {
            UIRes.UISingleRes.ShowEVBuyTips();
            return;
        }
        // With no free practices left, the batch waits for a diamond confirmation; the run count
        // is handed to OnPracticeConfirm.
        if (mPracticeNum == mPracticeMax) {

            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
                MCsv.Instance.Str("practice_cost_diamond"), OnPracticeConfirm,
                count, null, "", "", "", NoMoreTipType.Practice_Cost_Diamond, false);
            return;
        }
        
        // Batch state is reset before the limit check, so the totals shown by CreateDown(true)
        // cover only this batch.
        mCurMulti = mMulti;

        mExp = 0;
        mGold = 0;
        mDrop.Clear();
        mVipDrop.Clear();
        mStop = false;
        mVipExp = mVipGold = 0;
        // A limited stage (maxCount above 0) that is used up offers to buy more entries while
        // purchases remain, and otherwise shows a full-count message; no run is requested in
        // either case.
        if (mStateInfo.maxCount > 0 &&
            mStateInfo.maxCount <= mStateInfo.count)
        {
            int leftBuyNum = mStateInfo.buyEliteCountMax - mStateInfo.buyEliteCount;
            if (leftBuyNum > 0)
            {
                string msg = MCsv.Instance.Str("eliteBuy1",
                    new string[] {
                            MCsv.Instance.Cost(10018).ToString(),
                            MCsv.Instance.Cost(10019).ToString(),
                            leftBuyNum.ToString(),
                            mStateInfo.buyEliteCountMax.ToString()});
                ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
                    msg, OnEliteBuyReq,
                    mStateInfo.id);

            }
            else
            {
                UIErrorTips.Instance.CreateMessageWindow(MCsv.Instance.Str("battle_count_full"), true, 1.5f);
                return;
            }
        }
        else
        {
            // Requests run 1 of the batch; OnUpdate requests later runs with increasing indexes.
            CRole.Instance.LevelPractice(mStageIndex, 1, count);
            if (count == 1)
            {
                // A single run disables the start button until the result's tween chain re-enables
                // it.
                mDoButton.Enable = false;
            }
        }
    }

    private void OnPracticeConfirm(object obj, object arg, object isPress)
    {
        // Proceeds only when the third argument is false, the opposite of the button handlers. It
        // repeats OnPractice's reset, limit check and request, so a change to one must be mirrored
        // in the other.
        if (!(bool)isPress)
        {
            // arg carries the uint count boxed by OnPractice, so the unboxing cast must stay uint.
            uint count = (uint)arg;
            mCurMulti = mMulti;

            mExp = 0;
            mGold = 0;
            mDrop.Clear();
            mVipDrop.Clear();
            mStop = false;
            mVipExp = mVipGold = 0;
            if (mStateInfo.maxCount > 0 &&
                mStateInfo.maxCount <= mStateInfo.count)
            {
                int leftBuyNum = mStateInfo.buyEliteCountMax - mStateInfo.buyEliteCount;
                if (leftBuyNum > 0)
                {
                    string msg = MCsv.Instance.Str("eliteBuy1",
                        new string[] {
                            MCsv.Instance.Cost(10018).ToString(),
                            MCsv.Instance.Cost(10019).ToString(),
                            leftBuyNum.ToString(),
                            mStateInfo.buyEliteCountMax.ToString()});
                    ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
                        msg, OnEliteBuyReq,
                        mStateInfo.id);

                }
                else
                {
                    UIErrorTips.Instance.CreateMessageWindow(MCsv.Instance.Str("battle_count_full"), true, 1.5f);
                    return;
                }
            }
            else
            {
                CRole.Instance.LevelPractice(mStageIndex, 1, count);
                if (count == 1)
                {
                    mDoButton.Enable = false;
                }
            }
        }
    }

    // stop button clicked
    public void OnStopPractice(object obj, object args, object backargs) {
        // args is the start button passed in CreateUp. Setting mStop halts OnUpdate, so no further
        // runs are requested, and the buttons are swapped back.
        if (!(bool)backargs) return;
        mStop = true;
        FUIButton stopButton = (FUIButton)obj;
        stopButton.Active = false;
        FUIButton lilianButton = (FUIButton)args;
        lilianButton.Active = true;
    }
    /// <summary>
    /// Called on each update of the progress label, with arg holding the run number that label
    /// shows.
    /// </summary>
    public void OnUpdate(object obj, object arg, object isPress) {
        if (mStop) return;
        // Halts the batch once a limited stage's entry count is reached, before any request is
        // sent.
        if (mStateInfo.maxCount != -1 &&
            mStateInfo.count >= mStateInfo.maxCount)
        {
            mStop = true;
            UIErrorTips.Instance.CreateMessageWindow(MCsv.Instance.Str("QualifyingCountError"), true, 1.5f);
            return;
        }
        int integer = (int)arg;
        FUILabel label = (FUILabel)obj;
        // mCounter % 3 cycles through 0, 1 and 2 trailing dots to animate the progress text.
        if (mCounter % 3 == 0) label.text = string.Format(MCsv.Instance.Str("PracticeText16"), integer);
        else {
            int count = mCounter%3;
            string temp = "";
            for (int i = 0; i < count; i++) temp += ".";
            label.text = string.Format(MCsv.Instance.Str("PracticeText16"), integer) + temp;
        }
        mCounter += 1;
        // Every second tick requests the next run. With arg 3, tick one shows no dots and sends
        // nothing; tick two shows one dot and requests run 4, sized by mCurMulti.
        if (mCounter%2 == 0) {
            uint count = 1;
            if (mCurMulti) count = 10;
            CRole.Instance.LevelPractice(mStageIndex, (uint)(++integer), count);
        }
    }
    public void OnDone1(UITweener tween, object arg)
    {
        // arg is the exp group hidden by CreateDown(true); it is shown and tweened, and OnDone2
        // continues the chain.
        GameObject obj = (GameObject)arg;
        if (obj != null) {
            obj.SetActive(true);
            FUITool.UIAnimation(obj.transform, 52, OnDone2, null);
        }
    }
    public void OnDone2(UITweener tween, object arg)
    {
        // Without a reward group, the chain ends here and re-enables the start button.
        if (mRewardObj != null) {
            mRewardObj.SetActive(true);
            FUITool.UIAnimation(mRewardObj.transform, 53, OnDone3, null);
        }
        else mDoButton.Enable = true;
    }
    public void OnDone3(UITweener tween, object arg)
    {
        // Last step of the reveal chain; the start button becomes pressable again.
        mDoButton.Enable = true;
    }
    override protected void OnDestoryUI() {
    }

    // elite stage buy click
    private void OnEliteBuyReq(object obj, object arg, object backargs)
    {
        // arg is the stage id passed by OnPractice. The purchase is requested only when the player
        // holds at least 50 diamonds; otherwise a message box reports the shortfall.
        uint id = (uint)arg;
        if (SCommon.MoneyCostEnough(SCommon.Money.diamond, 50))
        {
            CRole.Instance.ReqBuyElite(id);
        }
        else
        {
            ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(MCsv.Instance.Str("eliteBuyDiamondNotEnough"));
        }
    }

}
