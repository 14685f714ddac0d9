/*
 * Builds a panel with one line for each ECsvPata row whose target is nonzero. Each line shows the
 * row id with the pass_level text, the rewards of the item effect that target points to, and a
 * claim button with a claimed label. Showing the panel asks CPata for reward state. RefreshReward
 * then takes the claimed ids and the current level and decides, line by line, between claimed, a
 * live button and a disabled one. mListRewardID, mBtnGets and mLbGets are filled in _Create and
 * are the shared state RefreshReward reads.
 */
using System.Collections.Generic;
using UnityEngine;

using CYDATO;

public class UIPata_targetreward : UIPata_base
{
    private Dictionary<uint, FUIButton> mBtnGets = new Dictionary<uint, FUIButton>();
    private Dictionary<uint, FUILabel> mLbGets = new Dictionary<uint, FUILabel>();
    private UIFontSprite mSelfForce;
    private EActor mActor;
    /// <summary>
    /// Sorted ids of rows with a nonzero target; the same list drives line building and
    /// RefreshReward.
    /// </summary>
    private List<uint> mListRewardID = new List<uint>();

    public UIPata_targetreward(GameObject WindowParent)
        : base(WindowParent)
    {
    }

    protected override void _Create(GameObject WindowParent)
    {
        base._Create(WindowParent);
        FUI.SpriteWithId(mObj, 5004, new FVector4(710, 520, -88, -37));
        FUI.Label(mObj, LSingleton<MCsv>.Instance.Str("pata_target_rule_title") + " :", 11101815, UIWidget.Pivot.Left, new FVector2(-430, 192));
        FUI.Label(mObj, LSingleton<MCsv>.Instance.Str("pata_target_rule_content"), 10102315, UIWidget.Pivot.Left, new FVector2(-425, 158));
        FUI.SpriteWithId(mObj, 5008, new FVector4(0, 0, -88, 132));
        {//rewards
            
            Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvPata>();
            // Cleared first so that a repeated _Create does not list ids twice.
            mListRewardID.Clear();
            foreach (KeyValuePair<uint, ECsvBase> pair in dict)
            {
                ECsvPata csv = pair.Value as ECsvPata;
                if (csv.target != 0)
                {
                    mListRewardID.Add(csv.id);
                }
            }
            if (mListRewardID.Count > 0)
            {
                FUIScrollGroup scrollGroup = new FUIScrollGroup(mObj, new Vector2(-168, -1.5f), new Vector4(106, -65, 685, 388), new Vector2(1, 10), FUIScrollGroup.STYLE.VERTICLE, true);
                mListRewardID.Sort((x, y) => x.CompareTo(y));
                for (int i = 0; i < mListRewardID.Count; i++)
                {
                    uint rewardID = mListRewardID[i];
                    GameObject childObj = FUITool.AddEmptyObject(scrollGroup.GameObj, "line" + rewardID);
                    childObj.transform.localPosition = new Vector3(0, 83 + i * -80);
                    // The row id doubles as the level number: it is shown in the label and
                    // compared against curLevel in RefreshReward.
                    ECsvPata csv = dict[rewardID] as ECsvPata;
                    //level
                    FUI.Label(childObj, LSingleton<MCsv>.Instance.Str("pass_level", csv.id.ToString()), 10101715, UIWidget.Pivot.Left, new FVector2(-235, 0));
                    //reward id
                    ECsvItemEffect csvEffect = null;
                    uint effectID = csv.target;
                    // When the effect is missing, a warning is logged and the line gets no claim
                    // controls; RefreshReward later logs an error for that id.
                    if (!LSingleton<MCsv>.Instance.TryGetValue(effectID, out csvEffect) || csvEffect == null)
                    {
                        LUtil.LogWarning("(UIPata_targetreward)not find item effect, id = " + effectID, false);
                        continue;
                    }
                    int count = 0;
                    // Reward slots here start at x = 40, 78 apart, so gold then diamond sit at 40
                    // and 118. Each amount is the last array element.
                    if (csvEffect.gold != null && csvEffect.gold.Length > 0)
                    {//金币
                        FUIButton btnGold = CYDATOEx.ButtonRes(SCommon.Money.gold, childObj, new Vector2(count * 78 + 40, 0), 0.6f, (int)csvEffect.gold[csvEffect.gold.Length - 1]);
                        count++;
                    }
                    if (csvEffect.diamond != null && csvEffect.diamond.Length > 0)
                    {//钻石
                        FUIButton btnDiamond = CYDATOEx.ButtonRes(SCommon.Money.diamond, childObj, new Vector2(count * 78 + 40, 0), 0.6f, (int)csvEffect.diamond[csvEffect.diamond.Length - 1]);
                        count++;
                    }
                    if (csvEffect.achievement != null && csvEffect.achievement.Length > 0)
                    {//神秘点
                        FUIButton btnDiamond = CYDATOEx.ButtonItem(MActivity.achievement, childObj, new Vector2(count * 78 + 40, 0), 0.6f, (int)csvEffect.achievement[csvEffect.achievement.Length - 1]);
                        count++;
                    }
                    if (csvEffect.integral != null && csvEffect.integral.Length > 0)
                    {//竞技点
                        FUIButton btnDiamond = CYDATOEx.ButtonRes(SCommon.Money.credit, childObj, new Vector2(count * 78 + 40, 0), 0.6f, (int)csvEffect.integral[csvEffect.integral.Length - 1]);
                        count++;
                    }
                    ECsvWItems[] items = csvEffect.items;
                    if (items != null && items.Length > 0)
                    {//道具
                        for (int j = 0, jc = items.Length; j < jc; j++)
                        {
                            ECsvWItems csvItem = items[j];
                            // Item slots continue after the currency slots, so with one currency,
                            // item 0 lands at 78 + 40 = 118.
                            FUIButton btnItem = CYDATOEx.ButtonItem((uint)csvItem.Id, childObj, new Vector2(78 * (j + count) + 40, 0), 0.6f, csvItem.Num, true);
                        }
                    }
                    FUIButton btnGet = new FUIButton(childObj, 3072, LSingleton<MCsv>.Instance.Str("partner_get"), 11102315);//领取
                    btnGet.LocalScal = new Vector3(130, 68, 1);
                    btnGet.SetVector2Pos(322, 0);
                    btnGet.Active = false;
                    // The id is boxed as int, so _OnClickGet must unbox it as int.
                    btnGet.AddEvent(FEventType.OnClick, _OnClickGet, (int)rewardID);
                    mBtnGets[rewardID] = btnGet;
                    FUILabel lbGet = new FUILabel(childObj, LSingleton<MCsv>.Instance.Str("activity_done"), 11101015, new FVector2(322, 0));//已领取
                    lbGet.Active = false;
                    mLbGets[rewardID] = lbGet;
                    scrollGroup.AddObject(childObj);

                }
            }
        }

        {//right
            FUI.SpriteWithId(mObj, 5004, new FVector4(296, 520, 419, -37));
            FUI.SpriteWithId(mObj, 9053, new FVector4(296, 520, 426, -37));
            FUI.SpriteWithId(mObj, 3059, new FVector4(200, 56, 428, 190));
            FUI.Label(mObj, LSingleton<MRole>.Instance.eRole.nick, 11102315, UIWidget.Pivot.Center, new FVector2(428, 190));
            FUI.SpriteWithId(mObj, 1052, new FVector4(0, 0, 369, -256)); 
            mSelfForce = new UIFontSprite(mObj, LSingleton<MRole>.Instance.eActor.combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
            mSelfForce.SetVector2Pos(428, -256);
            if (mActor == null)
            {
                mActor = new EActor(LSingleton<MRole>.Instance.eActor);
            }
            if (mActor.xform == null)
            {
                Vector2 point = new Vector2(428, -206);
                AssetManager<ActorManager>.Instance.UISpawn(mActor, mObj.transform, point);
            }
        }
    }

    public void RefreshReward(List<int> alreadyGetReward, int curLevel)
    {
        // Returns when the panel's object is not built.
        if (mObj == null || mObj.transform == null) return;
        foreach (uint id in mListRewardID)
        {
            // The int and uint values are both widened to long for the comparison, so equal ids
            // match.
            bool isGet = alreadyGetReward.Exists(x => x == id);
            if (mBtnGets.ContainsKey(id))
            {
                mBtnGets[id].Active = !isGet;
                mLbGets[id].Active = isGet;
                if (!isGet)
                {
                    // For an unclaimed line with curLevel 5, id 3 is enabled and id 7 is disabled.
                    // Id 5 is enabled only when MPata's MaxLevel is not -1 and equals 5.
                    if (curLevel > id)
                        mBtnGets[id].Enable = true;
                    else if (curLevel < id)
                        mBtnGets[id].Enable = false;
                    else
                    {
                        if (LSingleton<MPata>.Instance.MaxLevel != -1 && LSingleton<MPata>.Instance.MaxLevel == curLevel)
                            mBtnGets[id].Enable = true;
                        else
                            mBtnGets[id].Enable = false;
                    }
                }
            }
            else
            {
                LUtil.LogError(" refresh reaward, not find id = " + id);
            }
        }
    }

    public override void Show(bool isShow)
    {
        base.Show(isShow);
        if (isShow)
        {
            LSingleton<CPata>.Instance.ToGetTargetRewardInfo();
        }
    }

    private void _OnClickGet(object ReceiveObj, object Argeverything, object Backeverything)
    {
        // The argument is unboxed as int to match how it was boxed, then cast back to uint for the
        // dictionary keys. The line switches to claimed before the request is sent.
        int id = (int)Argeverything;
        mBtnGets[(uint)id].Active = false;
        mLbGets[(uint)id].Active = true;
        LSingleton<CPata>.Instance.ToGetTargetReward(id);
    }
}
