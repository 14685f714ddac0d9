/*
 * Builds a panel that lists every row of the rank reward table. Each line shows a rank range, its
 * reward icons, and a claim button with a claimed label. Beside the list it shows the player's own
 * nick, combat value and model. Lines are built once in _Create, and their buttons and labels are
 * kept per row id in mBtnGets and mLbGets. Show asks CPata for claim status; RefreshReward then
 * toggles those controls, and a claim click flips its line to claimed and sends the request with
 * the row id.
 */
using System.Collections.Generic;
using UnityEngine;

using CYDATO;

public class UIPata_rankreward : UIPata_base
{
    /// <summary>
    /// Keyed by reward row id; a row whose item effect is missing gets no entry here or in mLbGets.
    /// </summary>
    private Dictionary<uint, FUIButton> mBtnGets = new Dictionary<uint, FUIButton>();
    private Dictionary<uint, FUILabel> mLbGets = new Dictionary<uint, FUILabel>();
    private UIFontSprite mSelfForce;
    private EActor mActor;

    public UIPata_rankreward(GameObject WindowParent)
        : base(WindowParent)
    {
    }

    protected override void _Create(GameObject WindowParent)
    {
        base._Create(WindowParent);
        FUI.SpriteWithId(mObj, 5004, new FVector4(710, 520, -88, -37));
        FUI.Label(mObj, LSingleton<MCsv>.Instance.Str("pata_rank_rule1"), 10102315, UIWidget.Pivot.Left, new FVector2(-417, 192));
        FUI.Label(mObj, LSingleton<MCsv>.Instance.Str("pata_rank_rule2"), 10102315, UIWidget.Pivot.Left, new FVector2(-417, 158));
        FUI.SpriteWithId(mObj, 5008, new FVector4(0, 0, -88, 132));
        {//rewards
            // All rows are copied out and sorted by id, so screen order follows ids whatever order
            // the dictionary enumerates in.
            Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvPata_rankreward>();
            List<ECsvPata_rankreward> rList = new List<ECsvPata_rankreward>();
            foreach (KeyValuePair<uint, ECsvBase> pair in dict)
            {
                ECsvPata_rankreward csv = pair.Value as ECsvPata_rankreward;
                rList.Add(csv);
            }
            // With an empty table, no scroll group is created and the left side shows only the
            // rules.
            if (rList.Count > 0)
            {
                FUIScrollGroup scrollGroup = new FUIScrollGroup(mObj, new Vector2(-168, -1.5f), new Vector4(106, -71, 685, 400), new Vector2(1, 10), FUIScrollGroup.STYLE.VERTICLE, true);
                rList.Sort((x, y) => x.id.CompareTo(y.id));
                for (int i = 0; i < rList.Count; i++)
                {
                    ECsvPata_rankreward csv = rList[i];
                    GameObject childObj = FUITool.AddEmptyObject(scrollGroup.GameObj, "line" + csv.id);
                    childObj.transform.localPosition = new Vector3(0, 83 + i * -80);
                    //rank
                    string rank = "";
                    // Equal bounds give a single padded number such as " 3 "; otherwise the text
                    // is a range such as " 4 - 10 ", which is then inserted into the RankNum
                    // string.
                    if (csv.min == csv.max)
                        rank = " " + csv.min.ToString() + " ";
                    else
                        rank = " " + csv.min.ToString() + " - " + csv.max.ToString() + " ";
                    FUI.Label(childObj, LSingleton<MCsv>.Instance.Str("RankNum", rank) + " :", 10101715, UIWidget.Pivot.Left, new FVector2(-235, 0));
                    //reward
                    ECsvItemEffect csvReward = null;
                    uint rewardID = csv.reward;
                    // When the effect is missing, a warning is logged and the line keeps only its
                    // rank label: it gets no icons or claim controls and is never added to the
                    // scroll group.
                    if (!LSingleton<MCsv>.Instance.TryGetValue(rewardID, out csvReward) || csvReward == null)
                    {
                        LUtil.LogWarning("(UIPata_rankreward)not find item effect, id = " + rewardID, false);
                        continue;
                    }
                    // count is the number of slots used by currency icons. Each slot is 78 wide,
                    // starting at x = -45, so gold then diamond sit at -45 and 33.
                    int count = 0;
                    if (csvReward.gold != null && csvReward.gold.Length > 0)
                    {//金币
                        // The amount shown is the last element of the gold array; the same holds
                        // for each currency below.
                        FUIButton btnGold = CYDATOEx.ButtonRes(SCommon.Money.gold, childObj, new Vector2(count * 78 - 45, 0), 0.6f, (int)csvReward.gold[csvReward.gold.Length - 1]);
                        count++;
                    }
                    if (csvReward.diamond != null && csvReward.diamond.Length > 0)
                    {//钻石
                        FUIButton btnDiamond = CYDATOEx.ButtonRes(SCommon.Money.diamond, childObj, new Vector2(count * 78 - 45, 0), 0.6f, (int)csvReward.diamond[csvReward.diamond.Length - 1]);
                        count++;
                    }
                    if (csvReward.achievement != null && csvReward.achievement.Length > 0)
                    {//神秘点
                        FUIButton btnDiamond = CYDATOEx.ButtonItem(MActivity.achievement, childObj, new Vector2(count * 78 - 45, 0), 0.6f, (int)csvReward.achievement[csvReward.achievement.Length - 1]);
                        count++;
                    }
                    if (csvReward.integral != null && csvReward.integral.Length > 0)
                    {//竞技点
                        FUIButton btnDiamond = CYDATOEx.ButtonRes(SCommon.Money.credit, childObj, new Vector2(count * 78 - 45, 0), 0.6f, (int)csvReward.integral[csvReward.integral.Length - 1]);
                        count++;
                    }
                    ECsvWItems[] csvItems = csvReward.items;
                    if (csvItems != null && csvItems.Length > 0)
                    {//道具
                        for (int j = 0, jc = csvItems.Length; j < jc; j++)
                        {
                            ECsvWItems csvItem = csvItems[j];
                            // Items continue after the currency slots; with two currencies, item 0
                            // lands at 78 * 2 - 45 = 111.
                            FUIButton btnItem = CYDATOEx.ButtonItem((uint)csvItem.Id, childObj, new Vector2(78 * (j + count) - 45, 0), 0.6f, csvItem.Num, true);
                        }
                    }
                    // The claim button and the claimed label share position (322, 0) and start
                    // hidden; RefreshReward or a click decides which one shows.
                    FUIButton btnGet = new FUIButton(childObj, 3072, LSingleton<MCsv>.Instance.Str("partner_get"), 11102315);//领取
                    btnGet.LocalScal = new Vector3(130, 68, 1);
                    btnGet.SetVector2Pos(322, 0);
                    btnGet.Active = false;
                    btnGet.AddEvent(FEventType.OnClick, _OnClickGet, csv.id);
                    mBtnGets[csv.id] = btnGet;
                    FUILabel lbGet = new FUILabel(childObj, LSingleton<MCsv>.Instance.Str("activity_done"), 11101015, new FVector2(322, 0));//已领取
                    lbGet.Active = false;
                    mLbGets[csv.id] = lbGet;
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
            // The side-panel model is built from the player's own actor only once, and spawned
            // only while it has no transform yet.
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

    public override void Show(bool isShow)
    {
        base.Show(isShow);
        if (isShow)
        {
            // Each show requests fresh claim status from CPata.
            LSingleton<CPata>.Instance.ToGetRankRewardInfo();
        }
    }

    public void RefreshReward(uint csvid, bool isGot)
    {
        foreach (KeyValuePair<uint, FUIButton> pair in mBtnGets)
        {
            // A csvid of 0 hides every button and label, so no line is claimable.
            if (csvid == 0)// all
            {
                pair.Value.Active = false;
            }
            else if (pair.Key != csvid)
            {
                pair.Value.Active = true;
                pair.Value.Enable = false;
            }
            else
            {
                // The named line shows the claimed label if isGot is true, and otherwise an
                // enabled claim button.
                if (isGot)
                    pair.Value.Active = false;
                else
                {
                    pair.Value.Active = true;
                    pair.Value.Enable = true;
                }
            }
        }

        foreach (KeyValuePair<uint, FUILabel> pair in mLbGets)
        {
            if (csvid == 0)// all
            {
                pair.Value.Active = false;
            }
            else if (pair.Key != csvid)
            {
                pair.Value.Active = false;
            }
            else
            {
                if (isGot)
                    pair.Value.Active = true;
                else
                    pair.Value.Active = false;
            }
        }
    }

    private void _OnClickGet(object ReceiveObj, object Argeverything, object Backeverything)
    {
        uint id = (uint)Argeverything;
        // The line switches to claimed before the request is sent, without waiting for a reply.
        // The argument is unboxed as uint, so it must have been boxed with the same type in
        // AddEvent.
        mBtnGets[id].Active = false;
        mLbGets[id].Active = true;
        LSingleton<CPata>.Instance.ToGetRankReward(id);
    }
}
