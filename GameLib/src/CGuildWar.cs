/*
 * Turns guild-war server messages into client state and screen text, and runs the pause and resume
 * cycle of the guild-war battle scene. The handlers registered in Register write the war phase,
 * countdown and team rosters into MGuild, and the description builders and Is* checks read that
 * state back for display. In the scene, InitWhenEnterStage clears the rosters, OnFighterEnter
 * watches arrivals until a side's expected count is present, and a camera movie then calls Fight.
 * OnWin resets the arena and calls Prepare to pause again. Pause does nothing outside a GuildWar
 * scene, so its flag and guide calls change only there.
 */
using System;
using System.Collections.Generic;
using SoulProtocol;
using UnityEngine;
using CYDATO;


/*帮派战 客户端协议处理
 * */
public class CGuildWar : LSingleton<CGuildWar>
{
    /// <summary>
    /// Both sides lie on the line z = 50.65: the own side runs from x 21.16 to 45.5 and the enemy
    /// side from x 77.1 to 53, so the two paths head toward each other.
    /// </summary>
    public Vector3 SelfStartPos = new Vector3(21.16f, 5.35f, 50.65f);
    public Vector3 SelfEndPos = new Vector3(45.5f, 5.35f, 50.65f);
    public Vector3 EnimyStartPos = new Vector3(77.1f, 5.34f, 50.65f);
    public Vector3 EnimyEndPos = new Vector3(53, 5.34f, 50.65f);

    private List<string> NameList = new List<string>();
    private bool isEnimyMoving = false;
    private bool isSelfMoving = false;

    /// <summary>
    /// Starts true and is only changed by Pause; OnFighterEnter sends arriving actors back to their
    /// birth position only while this is false.
    /// </summary>
    public bool isStop = true;

    //注册协议
    public void Register()
    {
        // Each guild-war reply or notify ID is bound to its handler here; none of the On* methods
        // below receive data until this has run.
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GW_ONGETINFO, OnGetInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GW_ONRANKLIST, OnRankList);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GW_ONNEXTTEAM, OnNextTeam);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GW_ONWIN, OnWin);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GW_ONBESTGUILD, OnBestGuildInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GW_ONFIGHTERENTER, OnSelfCampFighterEnter);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GW_ONNEXT_TEAM_FIGHTER_ENTER, OnNextTeamFighterEnter);
    }


    /*获取开战周几开战的提示*/
    public string GetBattleEnterDesc()
    {
        string desc = "";

        DateTime dt;
        int week;
        string[] weekDays;

        // The war's remaining seconds plus 10 more are added to the current time, and the sum is
        // turned into the calendar moment when the war opens.
        dt = LUtil.UnixTime2DateTime((uint)(LUtil.GetTime() + ((uint)(LSingleton<MGuild>.Instance.WarRemainTime)) + 10));
        week = (int)dt.DayOfWeek;
        // The localized weekday list is split on '/', and index 7 is read for Sunday, so the list
        // needs at least eight entries.
        weekDays = LSingleton<MCsv>.Instance.Str("XingQis").Split('/');
        for (int c = 0; c < weekDays.Length; c++)
        {
            UnityEngine.Debug.Log(c + "\t" + weekDays[c]);
        }


        // DayOfWeek numbers Sunday 0, so Sunday is moved to 7 and the weekday index runs from 1
        // (Monday) to 7 (Sunday).
        if (week == 0)
        {
            week = 7;
        }

        UnityEngine.Debug.Log("------------\n" + week + "\n---------------");

        // Text such as week name + weekday + " 20:00": the week label, the weekday entry and the
        // opening time in hours and minutes.
        desc = "[10102315]" + LSingleton<MCsv>.Instance.Str("week") + weekDays[week] + " " + dt.ToString("HH:mm") + "[-]";

        return desc;
    }

    /*同截至时间*/
    public string GetStateDesc()
    {
        string desc = "";
        DateTime dt;
        int week;
        string weekStr;

        // In OVER the text gives the next opening day and time; in MAKE_TEAM and WAR it gives a
        // countdown to the next phase. Any other state, or a countdown that has run out, returns
        // the empty string.
        if (LSingleton<MGuild>.Instance.WarState == GUILD_WAR_STATE.OVER)
        {
            dt = LUtil.UnixTime2DateTime((uint)(LUtil.GetTime() + ((uint)(LSingleton<MGuild>.Instance.WarRemainTime)) + 10));
            week = (int)dt.DayOfWeek;

            weekStr = "";
            // Sunday uses the "day" string; Monday to Saturday use "num_1" to "num_6", so
            // Wednesday (3) reads "num_3".
            if (week == 0)
            {
                week = 7;

                weekStr = LSingleton<MCsv>.Instance.Str("day");
            }
            else
            {
                weekStr = LSingleton<MCsv>.Instance.Str("num_" + week);
            }


            desc = "[10102315]" + LSingleton<MCsv>.Instance.Str("week") + weekStr + " " + dt.ToString("HH:mm") + "[-]";
        }
        else if (LSingleton<MGuild>.Instance.WarState == GUILD_WAR_STATE.MAKE_TEAM)
        {
            // The countdown is shown only while the stored deadline is still ahead of the local
            // clock, which also keeps the unsigned subtraction below from going negative.
            if (LSingleton<MGuild>.Instance.WarNextStateTime > LUtil.GetLocalTimestamp())
            {
                // The remaining seconds are passed through the timestamp conversion only so that
                // its minute and second fields can be formatted.
                dt = LUtil.UnixTime2DateTime(LSingleton<MGuild>.Instance.WarNextStateTime - (uint)LUtil.GetLocalTimestamp());

                // Only the minute and second fields are formatted, with localized unit words in
                // between, so any whole hours left in the remainder are not shown.
                desc = "[10102315]" + dt.ToString("mm" + LSingleton<MCsv>.Instance.Str("min") + "ss" + LSingleton<MCsv>.Instance.Str("sec")) + "[-]";
            }
        }
        else if (LSingleton<MGuild>.Instance.WarState == GUILD_WAR_STATE.WAR)
        {

            if (LSingleton<MGuild>.Instance.WarNextStateTime > LUtil.GetLocalTimestamp())
            {
                dt = LUtil.UnixTime2DateTime(LSingleton<MGuild>.Instance.WarNextStateTime - (uint)LUtil.GetLocalTimestamp());
                desc = "[10102315]" + dt.ToString("mm" + LSingleton<MCsv>.Instance.Str("min") + "ss" + LSingleton<MCsv>.Instance.Str("sec")) + "[-]";
            }
        }

        return desc;
    }

    /*全截至时间*/
    public string GetFullStateDesc()
    {
        string desc = "";

        DateTime dt;
        int week;
        string weekStr;
        string[] weekDays;

        // Does the same as GetStateDesc but puts a phase label in front: gw_30 for the next
        // opening, gw_28 for team forming and gw_27 for the war.
        if (LSingleton<MGuild>.Instance.WarState == GUILD_WAR_STATE.OVER)
        {
            dt = LUtil.UnixTime2DateTime((uint)(LUtil.GetTime() + ((uint)(LSingleton<MGuild>.Instance.WarRemainTime)) + 10));
            week = (int)dt.DayOfWeek;
            weekDays = LSingleton<MCsv>.Instance.Str("XingQis").Split('/');

            // Sunday again becomes 7, so weekDays[7] must exist.
            if (week == 0)
            {
                week = 7;
            }

            desc = "[10101815]" + LSingleton<MCsv>.Instance.Str("gw_30") + " : [-][10102315]" + weekDays[week] + " " + dt.ToString("HH:mm") + "[-]";
        }
        else if (LSingleton<MGuild>.Instance.WarState == GUILD_WAR_STATE.MAKE_TEAM)
        {
            if (LSingleton<MGuild>.Instance.WarNextStateTime > LUtil.GetLocalTimestamp())
            {
                dt = LUtil.UnixTime2DateTime(LSingleton<MGuild>.Instance.WarNextStateTime - (uint)LUtil.GetLocalTimestamp());

                desc = "[10101815]" + LSingleton<MCsv>.Instance.Str("gw_28") + " : [-][10102315]" + dt.ToString("mm" + LSingleton<MCsv>.Instance.Str("min") + "ss" + LSingleton<MCsv>.Instance.Str("sec")) + "[-]";
            }
        }
        else if (LSingleton<MGuild>.Instance.WarState == GUILD_WAR_STATE.WAR)
        {

            if (LSingleton<MGuild>.Instance.WarNextStateTime > LUtil.GetLocalTimestamp())
            {
                dt = LUtil.UnixTime2DateTime(LSingleton<MGuild>.Instance.WarNextStateTime - (uint)LUtil.GetLocalTimestamp());

                desc = "[10101815]" + LSingleton<MCsv>.Instance.Str("gw_27") + " : [-][10102315]" + dt.ToString("mm" + LSingleton<MCsv>.Instance.Str("min") + "ss" + LSingleton<MCsv>.Instance.Str("sec")) + "[-]";
            }
        }

        return desc;
    }

    /*状态检测*/
    public void UpdateState()
    {
        // Once the local clock passes the stored deadline, fresh info is requested. OnGetInfo then
        // sets the deadline to now plus war_time, so requests go quiet until that new deadline
        // passes.
        if (LSingleton<MGuild>.Instance.WarNextStateTime < LUtil.GetLocalTimestamp())
            LSingleton<CGuildWar>.Instance.ToGetInfo();
    }


    //显示总界面
    public void ToShowUI()
    {
        // The window is created before the request goes out, so OnGetInfo finds it active and
        // refreshes it when the reply arrives.
        CYDATO.UISingleton<UIGuildWar>.Instance.CreateUI();
        ToGetInfo();
    }

    /*显示最强显示界面*/
    public void ToShowBestUI()
    {
        // The best-guild window is opened as a child of the main guild-war window, then its data
        // is requested; OnBestGuildInfo fills it in.
        CYDATO.UISingleton<UIGuildWar_best>.Instance.CreateUI(CYDATO.UISingleton<UIGuildWar>.Instance);
        ToGetBestGuild();
    }

    //获得设置的信息
    public void ToGetInfo()
    {
        // Carries no request body; the reply is handled by OnGetInfo.
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_GW_GETINFO, 0);
    }

    //收到个人信息
    void OnGetInfo(byte[] msg)
    {
        // Every field of the reply overwrites MGuild, and the other methods here read their phase
        // and timing from there.
        GWInfoRsp rsp = ProtobufNet.Deserialize<GWInfoRsp>(msg);

        LSingleton<MGuild>.Instance.WarIndex = rsp.index;
        LSingleton<MGuild>.Instance.PersonalRank = rsp.personal_rank;
        LSingleton<MGuild>.Instance.GuildRank = rsp.guild_rank;
        LSingleton<MGuild>.Instance.PersonalWinCnt = rsp.win_cnt;
        LSingleton<MGuild>.Instance.WarRemainTime = rsp.war_time;
        // The relative war_time is turned into an absolute local deadline, which UpdateState and
        // the countdown texts compare with the local clock. For example, at local time 1000 with
        // war_time 90 the deadline is 1090.
        LSingleton<MGuild>.Instance.WarNextStateTime = (uint)LUtil.GetLocalTimestamp() + rsp.war_time;
        LSingleton<MGuild>.Instance.WarState = (GUILD_WAR_STATE)((uint)rsp.state);

        // Refreshes the window only if it is open; otherwise the new values wait in MGuild until
        // the window is built again.
        if (UISingleton<UIGuildWar>.Instance.IsActive)
            UISingleton<UIGuildWar>.Instance.Refresh();
    }

    /*获得最强工会信息*/
    public void ToGetBestGuild()
    {
        /*请求协议*/
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_GW_GET_BESTGUILD, 0);
    }

    /*收到最强工会信息*/
    void OnBestGuildInfo(byte[] msg)
    {
        // The guild name and member data go straight to the best-guild window without being
        // cached.
        GWBestGuildInfoRsp rsp = ProtobufNet.Deserialize<GWBestGuildInfoRsp>(msg);
        //显示最强工会
        UISingleton<UIGuildWar_best>.Instance.RefreshInfo(rsp.guild_name, rsp.mem);
    }


    //请求排行榜-个人
    public void ToGetRankList(/*类型*/int type, /*页码*/int page)
    {
        // type and page are sent as given; the reply comes back to OnRankList.
        GWRankListReq req = new GWRankListReq();
        req.type = type;
        req.page = page;

        //请求个人信息
        LSingleton<CGateServer>.Instance.RequestT<GWRankListReq>(req, SMsgDefine.MSG_GW_GET_RANKLIST);
    }

    //收到排行榜信息
    public void OnRankList(byte[] msg)
    {
        // The rank entries are handed to the rank window's static refresh and are not kept here.
        GWRankInfoRsp rsp = ProtobufNet.Deserialize<GWRankInfoRsp>(msg);

        UIGuildWar_rank.ToRefresh(rsp.infos);
    }


    /*能否开团*/
    public bool IsCanCreateTeam()
    {
        // Teams can be formed in both MAKE_TEAM and WAR, but battle is allowed only in WAR, and
        // the team window is open in every state except OVER.
        return LSingleton<MGuild>.Instance.WarState == GUILD_WAR_STATE.WAR
            || LSingleton<MGuild>.Instance.WarState == GUILD_WAR_STATE.MAKE_TEAM;
    }

    /*能否战斗*/
    public bool IsCanBattle()
    {
        return LSingleton<MGuild>.Instance.WarState == GUILD_WAR_STATE.WAR;
    }

    /*能否进入开团界面*/
    public bool IsCanEnterTeamUI()
    {
        return LSingleton<MGuild>.Instance.WarState != GUILD_WAR_STATE.OVER;
    }

    /*获取当前的状态*/
    public GUILD_WAR_STATE GetCurState()
    {
        return LSingleton<MGuild>.Instance.WarState;
    }



    /*初始化场景数据*/
    public void InitWhenEnterStage()
    {
        // Both rosters are emptied so that each side's member count starts at 0 for the new stage
        // and the arrival checks in OnFighterEnter cannot match stale rosters.
        LSingleton<MGuild>.Instance.WarEnimyInfo.mems.Clear();
        LSingleton<MGuild>.Instance.WarSelfInfo.mems.Clear();

        Prepare();
    }

    /*准备状态*/
    public void Prepare()
    {
        // Clears both moving flags and pauses the scene, so fighters who arrive afterwards are not
        // sent back to their birth positions.
        isEnimyMoving = false;
        isSelfMoving = false;

        Pause(true);
    }

    /*战斗状态*/
    public void Fight()
    {
        Pause(false);
    }


    /*暂停场景*/
    void Pause(bool isPause)
    {
        // Outside a GuildWar scene this returns early, so isStop, the guide steps and the finger
        // stay unchanged.
        if (LSingleton<MScene>.Instance.CurScene.type != ESceneType.GuildWar) return;

        // Pausing runs guide step 1, hides the finger and then runs guide step 2; resuming runs
        // the matching resume steps and shows the finger again.
        isStop = isPause;

        //暂停、恢复引导相关
        LSingleton<UINewbieGuide>.Instance.Do(isPause ? UINewbieGuide.EGuideDo.GuildWarPauseStep1 : UINewbieGuide.EGuideDo.GuildWarResumeStep1);

        //暂停、恢复手指指引
        Finger.Instance.SetActive(!isPause);

        //针对玩家训练生成特殊的指引
        LSingleton<UINewbieGuide>.Instance.Do(isPause ? UINewbieGuide.EGuideDo.GuildWarPauseStep2 : UINewbieGuide.EGuideDo.GuildWarResumeStep2);
    }

    /*接收场内击杀记录*/
    public void OnWin(byte[] msg)
    {
        // The arena is reset before the message is read: skill objects are despawned, enemies are
        // cleared and the defender count is reset.
        if (LSingleton<MScene>.Instance.CurScene.type != ESceneType.GuildWar) return;
        LSingleton<SkillManager>.Instance.DespawnAll();
        LSingleton<MScene>.Instance.ClearEnimy(false);
        LSingleton<MScene>.Instance.ClearDefenderSize();

        NotifyMsg rsp = ProtobufNet.Deserialize<NotifyMsg>(msg);
        // The notify text holds the win multiplier as a number, so "3" gives 3.
        uint mulWin = System.Convert.ToUInt32(rsp.msg);

        //显示记录
        if (!string.IsNullOrEmpty(LSingleton<MGuild>.Instance.WarEnimyInfo.GuildName))
        {
            string multiple = "";
            // The multiplier suffix is added only above 1. For example, mulWin 3 appends "," + "3"
            // + the gw_11 text to the label, while 1 appends nothing.
            if (mulWin > 1) multiple = "," + mulWin + LSingleton<MCsv>.Instance.Str("gw_11");

            //显示记录
            LSingleton<UISceneLabel>.Instance.ShowByIntId(625, LSingleton<MGuild>.Instance.WarEnimyInfo.GuildName, multiple);
        }

        // The player goes back to the neutral birth point and the scene is paused again for the
        // next round.
        LSingleton<MScene>.Instance.PlayerMoveToBorn(SCommon.CAMP.NEUTRAL);
        Prepare();
    }


    /*收到下一场的VS界面*/
    public void OnNextTeam(byte[] msg)
    {
        // The enemy guild's name, its roster and the win count are stored only inside the
        // guild-war scene; the roster object is replaced, not merged.
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar) return;
        GWStageInfoMsg rsp = ProtobufNet.Deserialize<GWStageInfoMsg>(msg);
        LSingleton<MGuild>.Instance.WarWinCnt = rsp.win_cnt;
        LSingleton<MGuild>.Instance.WarEnimyInfo.GuildName = rsp.guild_name;
        LSingleton<MGuild>.Instance.WarEnimyInfo.mems = rsp.mem;

        /*显示界面*/
        UISingleton<UIGuildWar_VS>.Instance.Show(true, 5);
    }


    /*进入行走时间到*/
    void OnTimeToMoveToBornPos(object arg)
    {
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar) return;

        // A null argument, which is what the delayed timer call passes, leaves the camp NEUTRAL;
        // the own-side call passes ATTACK_SIDE.
        SCommon.CAMP camp = SCommon.CAMP.NEUTRAL;

        if (arg != null) camp = (SCommon.CAMP)arg;

        // Partner positions are set for the guild war before the player is moved to the birth
        // point of the chosen camp.
        LSingleton<MScene>.Instance.SetPartnerPosForGuildwar();
        LSingleton<MScene>.Instance.PlayerMoveToBorn(camp);
    }

    void OnEnimyCameraDone(object arg)
    {
        // Callback of the enemy camera movie: when it finishes, the scene is resumed for the
        // fight.
        Fight();
    }

    /*收到己方上场的战士*/
    void OnSelfCampFighterEnter(byte[] msg)
    {
        GWSNotifySelfMemInfoMsg rsp = ProtobufNet.Deserialize<GWSNotifySelfMemInfoMsg>(msg);

        foreach (GWStageMemInfo mem in rsp.mem)
        {
            // Only members whose type is 1 join the own-side roster, and this handler has no scene
            // check.
            if (mem.type == 1)
            {
                LSingleton<MGuild>.Instance.WarSelfInfo.AddMem(mem);
            }
        }
    }

    /*嗲月初下一场在场的战士*/
    public void OnNextTeamFighterEnter(byte[] msg)
    {
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar) return;

    }


    /*检测角色进场情况，所有进场都走这里*/
    public void OnFighterEnter(EActor act)
    {

        // Runs for every actor entering the scene, and only in a GuildWar scene. After the camp
        // checks, the actor walks back to its birth position, but only while the scene is not
        // stopped.
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar) return;
        if (act == null)
        {
            LUtil.LogWarning("(OnFighterEnter) act == null");
            return;
        }


        // An enemy-camp player counts toward the enemy roster. Any actor of the own camp, and any
        // non-player actor, falls to the own-side check.
        if (act.camp != LSingleton<MRole>.Instance.eRole.camp && act.type == ActorType.Player)
        {
            if (LSingleton<MGuild>.Instance.WarEnimyInfo.MemSize > 0)
            {
                // Fires when the scene's defender count equals the enemy roster size, so with 3
                // enemy members it fires when the third one arrives. A roster of 0 never fires.
                if (LSingleton<MScene>.Instance.defenderPlayerSize == LSingleton<MGuild>.Instance.WarEnimyInfo.MemSize)
                {
                    // After 2.3 seconds the player is moved to the neutral birth point, and the
                    // camera movie starts at the same time; when the movie ends, OnEnimyCameraDone
                    // calls Fight.
                    iTimer.Delay(2.3F, OnTimeToMoveToBornPos);

                    LSingleton<CMovie>.Instance.PlayMovie(7001, OnEnimyCameraDone);
                }
            }
        }
        else
        {
            if (LSingleton<MGuild>.Instance.WarSelfInfo.MemSize > 0)
            {
                // When the attacker count reaches the own-side roster size, the move to the
                // attack-side birth point happens at once, with no movie and no resume.
                if (LSingleton<MScene>.Instance.AttackerPlayerSize == LSingleton<MGuild>.Instance.WarSelfInfo.MemSize)
                {
                    OnTimeToMoveToBornPos(SCommon.CAMP.ATTACK_SIDE);
                }
            }
        }

        //如果没有停止行动的话就往回走

        if (!isStop)
            act.Move2BornPos();
    }

    /*战斗即将开始*/
    public void BattleStart()
    {
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.GuildWar) return;
    }

}
