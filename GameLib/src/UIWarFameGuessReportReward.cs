/*
 * Three pop-up screens built on TipsSingleton. The guess screen is filled from a server guess-info
 * response: Show picks the nearest reward tier, then OnCreateUI draws the supporter bars and one
 * of several button sets, whose handlers send enter or guess requests through CWarFame. The report
 * screen turns each entry of MWarFame.mReports into a text line through MakeOneLine. The reward
 * screen requests the reward list when it is created, but draws rows only when Show is later
 * handed that list. It keeps the scroll position across rebuilds through a cached scroll argument.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

//竞技场竞猜界面
public class UIWarFameGuess : TipsSingleton<UIWarFameGuess>
{
    public void ReOpen()
    {
        // Asks again for the same day and team, so mGuessInfo must still be set; BeforeDestoryUI
        // clears it.
        LSingleton<CWarFame>.Instance.WarFameGuessInfoReq(mGuessInfo.today, mGuessInfo.team.teamId);
    }

    public void Show(SoulProtocol.PWarFameGuessInfoRsp info)
    {
        // Any screen already built is torn down first, so the new response is drawn from scratch.
        DestoryUI();

        mGuessInfo = info;
        // Finds the type-2 reward row with the smallest from value that is still above num.
        // Example: with rows whose from is 10, 50 and 100 and a num of 30, the row with from 50 is
        // kept; a num of 100 matches no row.
        foreach (ECsvBase val in LSingleton<MCsv>.Instance.GetDict<ECsvWarFameReward>().Values)
        {
            ECsvWarFameReward one = (ECsvWarFameReward)val;
            if (one.type == 2 && one.from > mGuessInfo.num)
            {
                if (mReward == null || mReward.from > one.from)
                {
                    mReward = one;
                }
            }
        }
        // With no matching row the error is logged and no UI is built, because OnCreateUI reads
        // mReward without a check.
        if (mReward == null)
        {
            LUtil.LogError("cont find near id form ECsvWarFameReward cof!!! num == " + (info.num), false);
            return;
        }
        CreateUI();
    }

    protected override void BeforeDestoryUI()
    {
        // Releases the role display and clears both response fields, so a later reward search
        // starts from null.
        if (mRoleAndPartner != null)
        {
            mRoleAndPartner.BeforeDestoryUI();
            mRoleAndPartner = null;
        }
        mReward = null;
        mGuessInfo = null;
    }

    private WarFameShowRoleAndPartner mRoleAndPartner = null;
    private void OnClose(System.Object obj, System.Object arg, System.Object isPress)
    {
        // The handler fires on both press and release: release marks the screen as closed by the
        // player and closes it, while press only plays the button animation. Every press handler
        // in this file follows the same pattern.
        if ((bool)isPress == false)
        {
            mIsPlayerClose = true;
            DestoryUI();
            return;
        }
        FUITool.UIAnimation((obj as FUIButton).transform, 7);
    }

    private SoulProtocol.PWarFameGuessInfoRsp mGuessInfo = null;
    private ECsvWarFameReward mReward = null;

    protected override void OnCreateUI()
    {
        // Config row for the day of this guess; its guess_use and point_Win fill the cost and win
        // lines below.
        ECsvWarFame cof = LSingleton<MCsv>.Instance.Get<ECsvWarFame>(mGuessInfo.today);

        Vector3 tmpSale = FUITool.GetScreenScal();
        // Full-screen backdrop, sized from the screen scale and drawn at 70 percent alpha.
        FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(tmpSale.x, tmpSale.y, 0, 0)).Alpha = 0.7f;

        FUI.SpriteWithId(Center, 5009, UIWidget.Pivot.TopLeft, new FVector4(1280, 720, 0, 0));

        FUIButton closeBtn = FUI.OneSpriteButtonWidthId(Center, 3222, new FVector4(0, 0, 608, 318));
        // Enlarges the close button's hit area to 80 by 80.
        closeBtn.BoxCollider.size = new Vector3(80, 80, 0);
        closeBtn.AddEvent(FEventType.OnPress, OnClose);

        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("di") + " " + mGuessInfo.period + " " + LSingleton<MCsv>.Instance.Str("period"), 13101415, UIWidget.Pivot.TopLeft, new FVector2(0, 323));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("war_fame_9", mGuessInfo.num.ToString()), 10101815, UIWidget.Pivot.TopLeft, new FVector2(0, 260));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("war_fame_10", mReward.id.ToString(), mReward.title.ToString()), 10102015, UIWidget.Pivot.TopLeft, new FVector2(0, 220));

        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("war_fame_11", cof.guess_use.ToString()), 10102015, UIWidget.Pivot.TopLeft, new FVector2(0, -100));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("war_fame_12", cof.point_Win.ToString()), 10102015, UIWidget.Pivot.TopLeft, new FVector2(0, -140));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("war_fame_13", mGuessInfo.times.ToString(), LSingleton<MCsv>.Instance.Cost(10025).ToString()), 10102015, UIWidget.Pivot.TopLeft, new FVector2(0, -180));
        FUI.SpriteWithId(Center, 10082, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, 0));

        // Draws both contenders. role2 may be null, and the code below treats that as a one-sided
        // match by skipping every right-hand button.
        mRoleAndPartner = new WarFameShowRoleAndPartner(Center, mGuessInfo.team.role1, mGuessInfo.team.role2, true);

        // Supporter counts stay zero for a missing side.
        int count1 = 0;
        int count2 = 0;
        if (mGuessInfo.team.role1 != null) count1 = mGuessInfo.team.role1.supporter.Count;
        if (mGuessInfo.team.role2 != null) count2 = mGuessInfo.team.role2.supporter.Count;
        int count3 = count1 + count2;

        FUI.SpriteWithId(Center, 2060, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, -270));

        FUISprite sp1 = FUI.SpriteWithId(Center, 2061, UIWidget.Pivot.Center, new FVector4(368, 19, -184, -270));
        sp1.Type = UISprite.Type.Filled;
        sp1.FillDirection = UISprite.FillDirection.Horizontal;
        // Each bar's fill is that side's share of all supporters. Example: 3 and 1 supporters give
        // fills of 0.75 and 0.25 and labels of 75% and 25%; 2 and 1 give 0.666..., which is
        // floored to 66%.
        sp1.FillAmount = (float)count1 / (float)count3;

        FUISprite sp2 = FUI.SpriteWithId(Center, 2062, UIWidget.Pivot.Center, new FVector4(368, 19, 184, -270));
        // Turned 180 degrees about z, so the right bar's horizontal fill grows from the opposite
        // end to the left bar's.
        sp2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        sp2.Type = UISprite.Type.Filled;
        sp2.FillDirection = UISprite.FillDirection.Horizontal;
        sp2.FillAmount = (float)count2 / (float)count3;

        // A percentage is drawn only for a side that has at least one supporter.
        if (count1 > 0) FUI.Label(Center, Mathf.FloorToInt(sp1.FillAmount * 100).ToString() + "%", 10102315, UIWidget.Pivot.TopLeft, new FVector2((-160), -270));
        if (count2 > 0) FUI.Label(Center, Mathf.FloorToInt(sp2.FillAmount * 100).ToString() + "%", 10102315, UIWidget.Pivot.TopLeft, new FVector2(160, -270));

        // The button row is chosen in order: a decided match shows result labels, state 1 offers
        // entry, a side the local role already supports gets its own label, and otherwise guessing
        // is offered when allowed.
        if (mGuessInfo.team.winner != 0)
        {
            //显示竞猜结果
            FUIButton sprButton = FUI.OneSpriteButtonWidthId(Center, 14501, new FVector4(0, 0, -300, -270));
            // The left button shows war_fame_14 when role1 won and war_fame_15 otherwise; the
            // right button repeats the test for role2.
            if (mGuessInfo.team.winner == mGuessInfo.team.role1.id)
            {
                FUI.AddLabelToButton(sprButton, LSingleton<MCsv>.Instance.Str("war_fame_14"), 11102315, null);
            }
            else
            {
                FUI.AddLabelToButton(sprButton, LSingleton<MCsv>.Instance.Str("war_fame_15"), 11102315, null);
            }

            if (mGuessInfo.team.role2 != null)
            {
                FUIButton sprButton2 = FUI.OneSpriteButtonWidthId(Center, 14501, new FVector4(0, 0, 300, -270));
                if (mGuessInfo.team.winner == mGuessInfo.team.role2.id)
                {
                    FUI.AddLabelToButton(sprButton2, LSingleton<MCsv>.Instance.Str("war_fame_14"), 11102315, null);
                }
                else
                {
                    FUI.AddLabelToButton(sprButton2, LSingleton<MCsv>.Instance.Str("war_fame_15"), 11102315, null);
                }
            }
        }
        else
        {
            // In state 1 both buttons send the same enter request, and no role id is attached.
            if (mGuessInfo.team.state == 1)
            {
                FUIButton sprButton = FUI.OneSpriteButtonWidthId(Center, 3073, new FVector4(0, 0, -300, -270));
                FUI.AddLabelToButton(sprButton, LSingleton<MCsv>.Instance.Str("war_fame_8"), 11102315, null);
                sprButton.AddEvent(FEventType.OnPress, OnToEnter);
                if (mGuessInfo.team.role2 != null)
                {
                    FUIButton sprButton2 = FUI.OneSpriteButtonWidthId(Center, 3073, new FVector4(0, 0, 300, -270));
                    FUI.AddLabelToButton(sprButton2, LSingleton<MCsv>.Instance.Str("war_fame_8"), 11102315, null);
                    sprButton2.AddEvent(FEventType.OnPress, OnToEnter);
                }
            }
            else
            {
                // Supporting role1 labels the left button war_fame_17 and the right war_fame_16;
                // supporting role2 swaps them. These buttons get no handler, so no second guess
                // can be made from here.
                if (mGuessInfo.team.role1.supporter.Contains(LSingleton<MRole>.Instance.eRole.id))
                {
                    FUIButton sprButton = FUI.OneSpriteButtonWidthId(Center, 14501, new FVector4(0, 0, -300, -270));
                    FUI.AddLabelToButton(sprButton, LSingleton<MCsv>.Instance.Str("war_fame_17"), 11102315, null);

                    if (mGuessInfo.team.role2 != null)
                    {
                        FUIButton sprButton2 = FUI.OneSpriteButtonWidthId(Center, 14501, new FVector4(0, 0, 300, -270));
                        FUI.AddLabelToButton(sprButton2, LSingleton<MCsv>.Instance.Str("war_fame_16"), 11102315, null);
                    }
                }
                else if (mGuessInfo.team.role2 != null && mGuessInfo.team.role2.supporter.Contains(LSingleton<MRole>.Instance.eRole.id))
                {
                    FUIButton sprButton = FUI.OneSpriteButtonWidthId(Center, 14501, new FVector4(0, 0, -300, -270));
                    FUI.AddLabelToButton(sprButton, LSingleton<MCsv>.Instance.Str("war_fame_16"), 11102315, null);

                    FUIButton sprButton2 = FUI.OneSpriteButtonWidthId(Center, 14501, new FVector4(0, 0, 300, -270));
                    FUI.AddLabelToButton(sprButton2, LSingleton<MCsv>.Instance.Str("war_fame_17"), 11102315, null);
                }
                else if (mGuessInfo.times > 0 && mGuessInfo.team.role1.id != LSingleton<MRole>.Instance.eRole.id && (mGuessInfo.team.role2 == null || mGuessInfo.team.role2.id != LSingleton<MRole>.Instance.eRole.id))
                {
                    FUIButton sprButton = FUI.OneSpriteButtonWidthId(Center, 3073, new FVector4(0, 0, -300, -270));
                    FUI.AddLabelToButton(sprButton, LSingleton<MCsv>.Instance.Str("war_fame_16"), 11102315, null);
                    sprButton.AddEvent(FEventType.OnPress, OnToGuess, mGuessInfo.team.role1.id);

                    if (mGuessInfo.team.role2 != null)
                    {
                        FUIButton sprButton2 = FUI.OneSpriteButtonWidthId(Center, 3073, new FVector4(0, 0, 300, -270));
                        FUI.AddLabelToButton(sprButton2, LSingleton<MCsv>.Instance.Str("war_fame_16"), 11102315, null);
                        sprButton2.AddEvent(FEventType.OnPress, OnToGuess, mGuessInfo.team.role2.id);
                    }
                }
                else
                {
                    // Otherwise the buttons are drawn with no handler attached.
                    FUIButton sprButton = FUI.OneSpriteButtonWidthId(Center, 14501, new FVector4(0, 0, -300, -270));
                    FUI.AddLabelToButton(sprButton, LSingleton<MCsv>.Instance.Str("war_fame_16"), 11102315, null);

                    if (mGuessInfo.team.role2 != null)
                    {
                        FUIButton sprButton2 = FUI.OneSpriteButtonWidthId(Center, 14501, new FVector4(0, 0, 300, -270));
                        FUI.AddLabelToButton(sprButton2, LSingleton<MCsv>.Instance.Str("war_fame_16"), 11102315, null);
                    }
                }
            }
        }
    }

    //进入游戏
    private void OnToEnter(System.Object obj, System.Object arg, System.Object isPress)
    {
        if ((bool)isPress == false)
        {
            LSingleton<CWarFame>.Instance.WarFameEnterReq();
            return;
        }
        FUITool.UIAnimation((obj as FUIButton).transform, 7);
    }

    private void OnToGuess(System.Object obj, System.Object arg, System.Object isPress)
    {
        if ((bool)isPress == false)
        {
            // Returns once BeforeDestoryUI has cleared the response.
            if (mGuessInfo == null) return;
            uint role = (uint)arg;
            ECsvWarFame cof = LSingleton<MCsv>.Instance.Get<ECsvWarFame>(mGuessInfo.today);
            // The guess request is sent only when the day's config exists and
            // SCommon.MoneyCostEnough accepts guess_use as a gold cost; otherwise the release does
            // nothing.
            if (cof != null && SCommon.MoneyCostEnough(SCommon.Money.gold, (int)cof.guess_use) == true)
            {
                LSingleton<CWarFame>.Instance.WarFameGuessReq(role);
            }
            return;
        }
        FUITool.UIAnimation((obj as FUIButton).transform, 7);
    }
}

//竞技场战报
public class UIWarFameReport : TipsSingleton<UIWarFameReport>
{
    /// <summary>
    /// The list is built once, at creation, from whatever MWarFame.mReports holds at that moment;
    /// nothing in this class redraws it later.
    /// </summary>
    protected override void OnCreateUI()
    {
        Vector3 tmpSale = FUITool.GetScreenScal();
        FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(tmpSale.x, tmpSale.y, 0, 0)).Alpha = 0.7f;

        FUI.SpriteWithId(Center, 3070, UIWidget.Pivot.TopLeft, new FVector4(850, 600, 0, 0));
        FUI.SpriteWithId(Center, 3059, UIWidget.Pivot.TopLeft, new FVector4(500, 58, 0, 220));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("war_fame_4"), 11101715, UIWidget.Pivot.TopLeft, new FVector2(0, 220));

        // All lines are labels under one child object, which is added to the vertical scroll group
        // once it is filled.
        FUIScrollGroup itemParent = new FUIScrollGroup(Center, new UnityEngine.Vector2(0, -40), new UnityEngine.Vector4(0, 00, 800, 460), new Vector2(0, 10), FUIScrollGroup.STYLE.VERTICLE);
        GameObject tmpParent = FUITool.AddEmptyObject(itemParent.GameObj, "course base");

        // Lines start at y 210 and each one steps 40 down.
        FVector2 tmpPos = new FVector2(-370, 210);
        int count = 0;
        string line;
        foreach (SoulProtocol.PReport one in LSingleton<MWarFame>.Instance.mReports)
        {
            count++;
            line = MakeOneLine(one);
            // Type 1 and type 2 lines use different label styles. Any other type gets no label but
            // still moves the next line down, which leaves a gap.
            if (one.type == 1)
            {
                FUI.Label(tmpParent, line, 10102315, UIWidget.Pivot.Center, tmpPos);
            }
            else if (one.type == 2)
            {
                FUI.Label(tmpParent, line, 10101015, UIWidget.Pivot.Center, tmpPos);
            }

            tmpPos.Y -= 40;
            // count is raised before this test, so the loop stops after the 31st report.
            if (count > 30) break;
        }
        itemParent.AddObject(tmpParent);
    }

    /// <summary>
    /// Builds one report line from a period prefix inside markup tags, the round title, and then
    /// text chosen by type, state and rank. Returns an empty string when index has no config row.
    /// </summary>
    public string MakeOneLine(SoulProtocol.PReport one)
    {
        string tmp = "";
        ECsvWarFame cof = LSingleton<MCsv>.Instance.Get<ECsvWarFame>(one.index);
        if (cof != null)
        {
            tmp = "[10101815]" + LSingleton<MCsv>.Instance.Str("di") + " " + one.period + " " + LSingleton<MCsv>.Instance.Str("period") + "[-] " + LSingleton<MCsv>.Instance.Str("war_fame_27", cof.title);

            if (one.type == 1)
            {
                // States 1 and 4 share one text with the nick; an unlisted state appends nothing.
                switch (one.state)
                {
                    case 1:
                    case 4:
                        tmp += LSingleton<MCsv>.Instance.Str("war_fame_29", one.nick);
                        break;
                    case 2:
                        tmp += LSingleton<MCsv>.Instance.Str("war_fame_28");
                        break;
                    case 3:
                        tmp += LSingleton<MCsv>.Instance.Str("war_fame_30", one.nick);
                        break;
                    case 5:
                        tmp += LSingleton<MCsv>.Instance.Str("war_fame_31", one.nick);
                        break;
                }

                // For index 6, ranks 1 to 3 map to named place texts and rank 4 to a numeric one;
                // any other rank adds nothing.
                if (one.index == 6)
                {
                    //决赛特殊处理
                    switch (one.rank)
                    {
                        case 1:
                            tmp += LSingleton<MCsv>.Instance.Str("war_fame_32", LSingleton<MCsv>.Instance.Str("war_fame_39"));
                            break;
                        case 2:
                            tmp += LSingleton<MCsv>.Instance.Str("war_fame_32", LSingleton<MCsv>.Instance.Str("war_fame_40"));
                            break;
                        case 3:
                            tmp += LSingleton<MCsv>.Instance.Str("war_fame_32", LSingleton<MCsv>.Instance.Str("war_fame_41"));
                            break;
                        case 4:
                            tmp += LSingleton<MCsv>.Instance.Str("war_fame_33", "4");
                            break;
                    }
                }
                else if (one.index == 5)
                {
                    //半决赛特殊处理
                    switch (one.rank)
                    {
                        // Ranks 1 and 2 share one text, and ranks 3 and 4 share another.
                        case 1:
                        case 2:
                            tmp += LSingleton<MCsv>.Instance.Str("war_fame_45", LSingleton<MCsv>.Instance.Str("war_fame_39"));
                            break;
                        case 3:
                        case 4:
                            tmp += LSingleton<MCsv>.Instance.Str("war_fame_45", LSingleton<MCsv>.Instance.Str("war_fame_40"));
                            break;
                    }
                }
                else
                {
                    // Every other round prints the rank number, and state 5 picks a different
                    // template from all other states.
                    if (one.state == 5)
                    {
                        tmp += LSingleton<MCsv>.Instance.Str("war_fame_33", one.rank.ToString());
                    }
                    else
                    {
                        tmp += LSingleton<MCsv>.Instance.Str("war_fame_46", one.rank.ToString());
                    }
                }
            }
            else if (one.type == 2)
            {
                // Type 2 lines report points: states 1 to 4 use the config's point_Win, and state
                // 5 uses point_fail.
                switch (one.state)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        tmp += LSingleton<MCsv>.Instance.Str("war_fame_34", one.nick, cof.point_Win.ToString());
                        break;
                    case 5:
                        tmp += LSingleton<MCsv>.Instance.Str("war_fame_35", one.nick, cof.point_fail.ToString());
                        break;
                }
            }
        }
        return tmp;
    }
}

//竞技场领取奖励界面
public class UIWarFameReward : TipsSingleton<UIWarFameReward>
{
    public void CleanCache()
    {
        // Drops the saved scroll state, so the next Show starts the list at its default position.
        mCacheScrollGroupArg = null;
    }

    /// <summary>
    /// Scroll state that the scroll group hands back through OnToCacheScrollArg; it survives
    /// rebuilds of the list.
    /// </summary>
    private CYDATO.CacheScrollGroupArg mCacheScrollGroupArg = null;
    private void OnCacheScrollArg(CYDATO.CacheScrollGroupArg arg)
    {
        mCacheScrollGroupArg = arg;
    }

    public override void DoJumpUi(System.Object arg)
    {
        // The jump argument is ignored.
        CreateUI();
    }
    protected override void OnDestoryUI()
    {
        // Forgets the group, so a later Show builds a new one instead of calling Destroy on this
        // one again.
        itemParent = null;
    }
    protected override void OnCreateUI()
    {
        // Only the frame is built here; the rows are drawn by Show once the answer to the reward
        // list request is passed in.
        LSingleton<CWarFame>.Instance.WarFameRewardListReq();
        Vector3 tmpSale = FUITool.GetScreenScal();
        FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(tmpSale.x, tmpSale.y, 0, 0)).Alpha = 0.7f;

        FUI.SpriteWithId(Center, 3070, UIWidget.Pivot.TopLeft, new FVector4(960, 600, 0, 0));
        FUI.SpriteWithId(Center, 3059, UIWidget.Pivot.TopLeft, new FVector4(500, 58, 0, 220));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("war_fame_3"), 11101715, UIWidget.Pivot.TopLeft, new FVector2(0, 220));
    }

    private FUIScrollGroup itemParent = null;

    public void Show(List<SoulProtocol.PWarFameRewardListRsq.PReward> mRewards)
    {
        // Rebuilds the whole list on each call, and ignores calls while the screen is not active.
        if (!isActive) return;

        if (itemParent != null)
        {
            itemParent.Destroy();
        }

        // A null or empty list leaves only the frame on screen.
        if (mRewards != null && mRewards.Count > 0)
        {
            itemParent = new FUIScrollGroup(Center, new UnityEngine.Vector2(0, -40), new UnityEngine.Vector4(0, 00, 1000, 460), new Vector2(0, 10), FUIScrollGroup.STYLE.VERTICLE);
            GameObject tmpParent = FUITool.AddEmptyObject(itemParent.GameObj, "course base");
            itemParent.OnToCacheScrollArg = this.OnCacheScrollArg;
            // A cached scroll state is applied to the new group and then read back from it, so the
            // cache holds the group's own value.
            if (mCacheScrollGroupArg != null)
            {
                itemParent.SetScrollGroupArg(mCacheScrollGroupArg);
                mCacheScrollGroupArg = itemParent.GetScrollGroupArg();
            }

            // Rows start at y 176 and each one steps 110 down. A reward with no config row is
            // skipped and takes no slot.
            Vector3 childPos = new Vector3(0, 176, 0);
            foreach (SoulProtocol.PWarFameRewardListRsq.PReward one in mRewards)
            {
                ECsvWarFameReward cof = LSingleton<MCsv>.Instance.Get<ECsvWarFameReward>(one.index);
                if (cof != null)
                {
                    GameObject tmpItem = FUITool.AddEmptyObject(tmpParent, cof.title);
                    tmpItem.transform.localPosition = childPos;
                    string timeString = LSingleton<MCsv>.Instance.Str("di") + " " + one.period + " " + LSingleton<MCsv>.Instance.Str("period") + "\n" + cof.title;
                    FUI.Label(tmpItem, timeString, 10101815, UIWidget.Pivot.TopLeft, new FVector2(-377, 0));

                    // The reward set depends on career: Runner uses reward2, Warrior uses reward4,
                    // and any other career uses reward1.
                    uint rewardID = cof.reward1;

                    if (LSingleton<MRole>.Instance.eRole.career == CareerType.Runner)
                    {
                        rewardID = cof.reward2;
                    }
                    else if (LSingleton<MRole>.Instance.eRole.career == CareerType.Warrior)
                    {
                        rewardID = cof.reward4;
                    }

                    Dictionary<uint, int> tmpRewardList = LSingleton<MActivity>.Instance.GetRewardList(rewardID);
                    Vector2 basePos = new Vector2(-260, 0);
                    // Makes one item button per reward-list entry, spaced 100 apart from x -260;
                    // each entry's key and value are passed to CYDATOEx.ButtonItem.
                    foreach (KeyValuePair<uint, int> val in tmpRewardList)
                    {
                        CYDATO.FUIButton tmpButton = CYDATOEx.ButtonItem(val.Key, tmpItem, basePos, 0.8f, val.Value, true, 11102315, this);
                        basePos.x += 100;
                    }

                    // A claimed reward shows a done label. An unclaimed one gets a button whose
                    // argument is period then index, the order OnGetReward unpacks.
                    if (one.isGet)
                    {
                        FUI.Label(tmpItem, LSingleton<MCsv>.Instance.Str("activity_done"), 11102315, UIWidget.Pivot.TopLeft, new FVector2(330, 0));
                    }
                    else
                    {
                        FUIButton doButton = new FUIButton(tmpItem, 3073, LSingleton<MCsv>.Instance.Str("activity_todone"), 11102315);
                        doButton.LocalPosition = new Vector3(330, 0, 0);
                        doButton.AddEvent(FEventType.OnPress, OnGetReward, new UInt32[2] { one.period, one.index });
                    }
                    FUI.SpriteWithId(tmpItem, 5008, UIWidget.Pivot.TopLeft, new FVector4(900, 7, 0, -55));
                    childPos.y -= 110;
                }

            }

            itemParent.AddObject(tmpParent);
        }
    }

    private void OnGetReward(System.Object obj, System.Object arg, System.Object isPress)
    {
        if ((bool)isPress == false)
        {
            // arg is the two-element array set in Show, with period first and index second.
            uint[] tmp = (uint[])arg;
            LSingleton<CWarFame>.Instance.WarFameRewardReq(tmp[0], tmp[1]);

            return;
        }
        FUITool.UIAnimation((obj as FUIButton).transform, 7);
    }
}
