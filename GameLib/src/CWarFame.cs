/*
 * Sends war fame requests to the gate server and turns their replies into MWarFame state and UI
 * updates. Register must be called so the dispatcher routes each reply type to its handler here.
 * Request methods either fill a protobuf message and call RequestT, or send a bare message id
 * through Request with a null body. Replies are deserialized and then either cached in MWarFame
 * (reports and last report time, previous-period titles, courses by period, top three ids, the
 * to-fight flag) or handed straight to a window. Several handlers touch a window only while
 * another window is active, so a late reply is dropped or only cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SoulProtocol;
using ProtoBuf;

#region 跨服战的消息处理
/// <summary>
/// 跨服战的消息处理
/// </summary>
public class CWarFame : LSingleton<CWarFame>
{
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PWarFameDayRsp, WarFameDayRsp);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PWarFameGuessInfoRsp, WarFameGuessInfoRsp);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PWarFameRewardListRsq, WarFameRewardListRsq);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PWarFameReportRsq, WarFameReportRsq);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PWarFameTipsRsp, WarFameTipsRsp);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PWarFameBeforeRsp, WarFameBeforeRsp);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PWarFameCourseRsp, WarFameCourseRsp);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PWarFameToEnterRsp, WarFameToEnterRsp);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PWarFameTopThreeRsp, WarFameTopThreeRsp);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PWarFameWaitRsp, WarFameWaitRsp);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PWarFameFightDoneRsp, WarFameFightDoneRsp);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PWarFameCountDownRsp, WarFameCountDownRsp);
    }

    #region send

    /// <summary>
    /// 请求主界面的信息
    /// </summary>
    public void WarFameDayReq(uint day = 0)
    {
        PWarFameDayReq req = new PWarFameDayReq();
        req.day = day;

        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PWarFameDayReq);
    }
    
    /// <summary>
    /// 如果暂不等待的请求
    /// </summary>
    public void WarFameNotWaitReq()
    {
        // No payload is needed, so a null body with length 0 is sent; WarFameRewardListReq and
        // WarFameEnterReq do the same.
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.PWarFameNotWaitReq, 0);
    }

    /// <summary>
    /// 战报的请求
    /// </summary>
    public void WarFameReqortReq(uint last_get_time)
    {
        PWarFameReqortReq req = new PWarFameReqortReq();
        // The caller's last_get_time is sent as time. WarFameReportRsq later records the server's
        // time in mLastReportTime.
        req.time = last_get_time;

        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PWarFameReqortReq);
    }

    /// <summary>
    /// 获取奖励的列表
    /// </summary>
    public void WarFameRewardListReq()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.PWarFameRewardListReq, 0);
    }

    /// <summary>
    /// 获取奖励
    /// </summary>
    /// <param name="cof_id"></param>
    public void WarFameRewardReq(uint period, uint cof_id)
    {
        PWarFameRewardReq req = new PWarFameRewardReq();
        req.period = period;
        // cof_id is sent in the index field, alongside the period.
        req.index = cof_id;

        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PWarFameRewardReq);
    }

    /// <summary>
    /// 请求右边竞猜窗口的数据
    /// </summary>
    public void WarFameGuessInfoReq(uint day, uint fight_team_index)
    {
        PWarFameGuessInfoReq req = new PWarFameGuessInfoReq();
        req.day = day;
        // fight_team_index is sent in the teamId field.
        req.teamId = fight_team_index;

        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PWarFameGuessInfoReq);
    }

    /// <summary>
    /// 竞猜
    /// </summary>
    public void WarFameGuessReq(uint guess_playerId)
    {
        PWarFameGuessReq req = new PWarFameGuessReq();
        req.id = guess_playerId;

        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PWarFameGuessReq);
    }

    /// <summary>
    /// 上届的请求 time 为0是打开发窗口，time 不为0点击词条
    /// </summary>
    public void WarFameBeforeReq(uint time = 0)
    {
        PWarFameBeforeReq req = new PWarFameBeforeReq();
        req.time = time;

        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PWarFameBeforeReq);
    }

    /// <summary>
    /// 请求进入 [非准备界面的进入]
    /// </summary>
    public void WarFameEnterReq()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.PWarFameEnterReq, 0);
    }

    /// <summary>
    /// 请求具体某一届的发
    /// </summary>
    /// <param name="period"></param>
    public void WarFameCourseReq(uint period)
    {
        PWarFameCourseReq req = new PWarFameCourseReq();
        req.period = period;

        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PWarFameCourseReq);
    }
    #endregion

    #region response
    /// <summary>
    /// 响应进入请求
    /// </summary>
    public void WarFameDayRsp(byte[] msg)
    {
        PWarFameDayRsp rsp = ProtobufNet.Deserialize<PWarFameDayRsp>(msg);
        // The reply is passed on unchanged; the window decides what to draw from it.
        CYDATO.UISingleton<UIWarFame>.Instance.RefDayInfo(rsp);
    }

    /// <summary>
    /// 响应主界面右边点击一行
    /// </summary>
    public void WarFameGuessInfoRsp(byte[] msg)
    {
        PWarFameGuessInfoRsp rsp = ProtobufNet.Deserialize<PWarFameGuessInfoRsp>(msg);
        
        // The guess tip opens only while the main window is active, so a reply that arrives after
        // that window closes is discarded.
        if (CYDATO.UISingleton<UIWarFame>.Instance.IsActive)
        {
            CYDATO.TipsSingleton<UIWarFameGuess>.Instance.Show(rsp);
        }
    }

    /// <summary>
    /// 回复奖励列表
    /// </summary>
    public void WarFameRewardListRsq(byte[] msg)
    {
        PWarFameRewardListRsq rsq = ProtobufNet.Deserialize<PWarFameRewardListRsq>(msg);
        CYDATO.TipsSingleton<UIWarFameReward>.Instance.Show(rsq.rewards);
    }

    /// <summary>
    /// 回复战报
    /// </summary>
    public void WarFameReportRsq(byte[] msg)
    {
        PWarFameReportRsq rsq = ProtobufNet.Deserialize<PWarFameReportRsq>(msg);

        // The time is recorded even when the batch is empty.
        LSingleton<MWarFame>.Instance.mLastReportTime = rsq.time;

        //拿到报告了，存储到本地
        if (rsq.reports != null && rsq.reports.Count > 0)
        {
            // The new batch goes in front of the stored reports: stored [A, B] and received [C]
            // become [C, A, B]. The received list object itself becomes the stored list.
            List<PReport> old = rsq.reports;
            old.AddRange(LSingleton<MWarFame>.Instance.mReports);
            LSingleton<MWarFame>.Instance.mReports = old;
        }
      
        // The report window is created whether or not anything new arrived.
        CYDATO.TipsSingleton<UIWarFameReport>.Instance.CreateUI();
    }
    
    /// <summary>
    /// 战斗结束的回复
    /// </summary>
    public void WarFameFightDoneRsp(byte[] msg)
    {
        PWarFameFightDoneRsp rsp = ProtobufNet.Deserialize<PWarFameFightDoneRsp>(msg);

        //战斗结束了，删除战斗准备界面
        LSingleton<UIWarFameMainWait>.Instance.doDestory();

        //等待界面销毁
        CYDATO.UISingleton<UIWarFameWait>.Instance.DestoryUI();
        
        //这是一下后台文化表中的战报信息
        string str = CYDATO.TipsSingleton<UIWarFameReport>.Instance.MakeOneLine(rsp.info);
        // MakeOneLine builds the text from rsp.info. A state of 5 passes true to the message
        // window, and every other state passes false. Both wait screens are torn down before the
        // message appears.
        if (5 == rsp.info.state)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(str, true);
        }
        else
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(str,false);
        }
    }

    /// <summary>
    /// 通用的提示
    /// </summary>
    public void WarFameTipsRsp(byte[] msg)
    {
        PWarFameTipsRsp rsp = ProtobufNet.Deserialize<PWarFameTipsRsp>(msg);

        // Every tip except HasToFight and NeedRefResh shows a localized war_fame_tip text; state
        // values not listed here are ignored.
        switch ((EWarFameTips)rsp.state)
        {
            // The second argument is true for the failure tips and false for the two success tips
            // and BattleRoleLost.
            case EWarFameTips.GuessNumNotEnough:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip1"), true);
                break;
            case EWarFameTips.GuessHasGuessTheTeam:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip2"), true);
                break;
            case EWarFameTips.GuessIsFighting:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip3"), true);
                break;
            case EWarFameTips.GuessHasFightWin:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip4"), true);
                break;
            case EWarFameTips.GuessHasFightFail:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip5"), true);
                break;
            case EWarFameTips.GuessNotGuessMain:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip6"), true);
                break;
            case EWarFameTips.GuessSucced:
                // After a successful guess, an open guess window is reopened so that it reloads;
                // if the window is closed, nothing else happens.
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip7"),false);

                //刷新界面信息
                if (CYDATO.TipsSingleton<UIWarFameGuess>.Instance.IsActive)
                {
                    CYDATO.TipsSingleton<UIWarFameGuess>.Instance.ReOpen();
                }
                break;
            case EWarFameTips.GuessFail:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip8"), true);
                break;
            case EWarFameTips.GuessGodNotEnough:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip9"),true);
                break;
            case EWarFameTips.RewardGetSucced:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip12"),false);
                break;
            case EWarFameTips.RewardHasGet:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip10"), true);
                break;
            case EWarFameTips.RewardHasNo:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip11"),true);
                break;
            case EWarFameTips.BattleRoleLost:
                // The role-lost case shows its message and also rebuilds the main window.
                // NeedRefResh rebuilds the window without a message.
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("war_fame_tip13"), false);
                CYDATO.UISingleton<UIWarFame>.Instance.CreateUI();
                break;
            case EWarFameTips.HasToFight:
                // Only the flag is set; no message is shown.
                LSingleton<MWarFame>.Instance.mIsToFight = true;
                break;
            case EWarFameTips.NeedRefResh:
                CYDATO.UISingleton<UIWarFame>.Instance.CreateUI();
                break;
        }
    }

    /// <summary>
    /// 上届的回复
    /// </summary>
    public void WarFameBeforeRsp(byte[] msg)
    {
        PWarFameBeforeRsp rsp = ProtobufNet.Deserialize<PWarFameBeforeRsp>(msg);

        // A null or empty list leaves mBeforeTitles untouched, but the time update and the window
        // refresh below still happen.
        if (rsp.list != null && rsp.list.Count > 0)
        {
            // The list is created on the first non-empty reply.
            if (LSingleton<MWarFame>.Instance.mBeforeTitles == null)
            {
                LSingleton<MWarFame>.Instance.mBeforeTitles = new List<PWarFameBeforeRsp.LastTitle>();
            }
            LSingleton<MWarFame>.Instance.mBeforeTitles.AddRange(rsp.list);
            // After appending, the whole list is sorted by period, highest first: stored [3] plus
            // received [5, 4] gives [5, 4, 3]. Entries are not merged, so a period received twice
            // appears twice.
            LSingleton<MWarFame>.Instance.mBeforeTitles.Sort(
                delegate(PWarFameBeforeRsp.LastTitle a, PWarFameBeforeRsp.LastTitle b)
                {
                    return b.period.CompareTo(a.period);
                });
        }


        // Assigning only when the value differs has the same result as always assigning.
        if (LSingleton<MWarFame>.Instance.mLastBeforeTime != rsp.time)
        {
            LSingleton<MWarFame>.Instance.mLastBeforeTime = rsp.time;
        }

        CYDATO.UISingleton<UIWarFameBefore>.Instance.RefreshData();
    }

    /// <summary>
    /// 一届发的回复
    /// </summary>
    public void WarFameCourseRsp(byte[] msg)
    {
        PWarFameCourseRsp rsp = ProtobufNet.Deserialize<PWarFameCourseRsp>(msg);
        // The course is cached by period, replacing any earlier reply for the same period.
        LSingleton<MWarFame>.Instance.mCourses[rsp.period] = rsp;

        //刷新界面的内容
        if (CYDATO.UISingleton<UIWarFameBefore>.Instance.IsActive)
        {
            // The course tip opens only while the previous-periods window is active; otherwise the
            // data is just cached.
            CYDATO.TipsSingleton<UIWarFameCourse>.Instance.Show(rsp.period);
        }
    }

    /// <summary>
    /// 刷新血条
    /// </summary>
    /// <param name="roleId"></param>
    void RefHp(uint roleId)
    {
        // Rebuilds the role's HP bar by removing any UIHPBar component and adding a new one. A
        // role that is not in the scene, has no object, or has an inactive object is skipped.
        EActor actor = LSingleton<MScene>.Instance.Get(roleId);
        //切换场景时，强制隐藏未销毁UIHpBar
        if (actor != null && actor.obj != null && actor.obj.activeSelf)
        {
            UIHPBar bar = actor.obj.GetComponent<UIHPBar>();
            if (null != bar)
            {
                // Unity's Destroy takes effect at the end of the frame, so the old and new
                // components briefly coexist on the object.
                GameObject.Destroy(bar);
            }

            actor.obj.AddComponent<UIHPBar>();
        }
    }

    /// <summary>
    /// 前三名的回复 主界面和等待界面会刷新
    /// </summary>
    public void WarFameTopThreeRsp(byte[] msg)
    {
        PWarFameTopThreeRsp rsp = ProtobufNet.Deserialize<PWarFameTopThreeRsp>(msg);

        uint old_first = LSingleton<MWarFame>.Instance.first;
        uint old_two = LSingleton<MWarFame>.Instance.two;
        uint old_three = LSingleton<MWarFame>.Instance.three;

        // The new ids are stored before any bar is rebuilt.
        LSingleton<MWarFame>.Instance.first = rsp.first;
        LSingleton<MWarFame>.Instance.two = rsp.two;
        LSingleton<MWarFame>.Instance.three = rsp.three;

        //---------------------------------------------------------

        if (old_first != rsp.first)
        {
            //谁离开了
            if (old_first != 0)
            {
                // For each rank whose id changed, both the role that left and the role that
                // arrived are rebuilt; 0 marks an empty slot and is skipped. If first goes from
                // 100 to 200, role 100 is rebuilt, then role 200.
                RefHp(old_first);
            }
            //谁来了
            if (rsp.first != 0)
            {
                RefHp(rsp.first);
            }
        }

        // A role that moves from second to first changes both ranks, so its bar is rebuilt twice.
        if (old_two != rsp.two)
        {
            //谁离开了
            if (old_two != 0)
            {
                RefHp(old_two);
            }
            //谁来了
            if (rsp.two != 0)
            {
                RefHp(rsp.two);
            }
        }

        if (old_three != rsp.three)
        {
            //谁离开了
            if (old_three != 0)
            {
                RefHp(old_three);
            }
            //谁来了
            if (rsp.three != 0)
            {
                RefHp(rsp.three);
            }
        }
    }

    /// <summary>
    /// 等待界面信息回复
    /// </summary>
    public void WarFameWaitRsp(byte[] msg)
    {
        PWarFameWaitRsp rsp = ProtobufNet.Deserialize<PWarFameWaitRsp>(msg);
        CYDATO.UISingleton<UIWarFameWait>.Instance.Show(rsp);
    }


    public void WarFameToEnterRsp(byte[] msg)
    {
        // The check runs before deserializing, so a reply that arrives while buttons cannot pop up
        // is dropped entirely.
        if (LUtil.IsCanPopButtonUI() == false)
            return;

        PWarFameToEnterRsp rsp = ProtobufNet.Deserialize<PWarFameToEnterRsp>(msg);

        ECsvWarFame last;
        // rsp.today selects the ECsvWarFame row whose title goes into the prompt, together with
        // the period. If there is no such row, no prompt appears.
        if (LSingleton<MCsv>.Instance.TryGetValue((uint)rsp.today, out last))
        {
            // OnSoureEnter is the only callback given; the two button labels come from war_fame_25
            // and war_fame_26.
            CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
                LSingleton<MCsv>.Instance.Str("war_fame_23", rsp.period.ToString(), last.title), 
                OnSoureEnter, null, null,
                "",
                LSingleton<MCsv>.Instance.Str("war_fame_25"),
                LSingleton<MCsv>.Instance.Str("war_fame_26"), NoMoreTipType.Default, false);
        }
    }

    private void OnSoureEnter(System.Object obj, System.Object arg, System.Object isPress)
    {
        // A null or false isPress sends WarFameEnterReq; true does nothing.
        bool? press = isPress as bool?;
        if (null == press || press.Value == false)
        {
            //确认
            WarFameEnterReq();
        }
    }

    /// <summary>
    /// 倒计时的请求
    /// </summary>
    public void WarFameCountDownRsp(byte[] msg)
    {
        // The payload is never read; a countdown of 5 is shown every time.
        CYDATO.UISingleton<UICountdown>.Instance.Show(5, null, null);
    }
    #endregion
}
#endregion
