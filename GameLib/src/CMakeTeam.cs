/*
 * Client-side team-making logic, routing traffic between the gate server, the MMakeTeam cache and
 * the team UI. Register binds server message ids to the On* handlers, so it must run before any
 * reply arrives. Req* methods build protobuf requests and send them through CGateServer. On*
 * handlers deserialize the raw bytes, update MMakeTeam, then refresh UIMakeTeam or show a tip.
 * ReqInit stores a return UI, its argument and a team type, and the next OnInit hands them to
 * UIMakeTeam and resets them, so ReqInit must come before its matching OnInit.
 */
using System.Collections.Generic;
using SoulProtocol;
using System;

// 组队处理类
public class CMakeTeam : LSingleton<CMakeTeam>
{
    /// <summary>
    /// Pending state written by ReqInit and consumed, then cleared, by OnInit; outside that window
    /// it stays null.
    /// </summary>
    private CYDATO.FUIManage backUi = null;
    private object backArg = null;
    /// <summary>
    /// Reset to None after OnInit, so OnRefTeam passes None to the UI unless a ReqInit is still
    /// awaiting its reply.
    /// </summary>
    private EMakeTeam.TeamType opTeamType = EMakeTeam.TeamType.None;

    // 注册用户发送的消息
    public void Register()
    {
        // Each handler receives the raw message bytes and deserializes them itself.
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PMakeTeamOnInit, new MessageDispatcher.MessageDispatcherDelegate(OnInit));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PMakeTeamOnNearbyPlayers, new MessageDispatcher.MessageDispatcherDelegate(OnNearbyPlayers));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PMakeTeamOnRefTeam, new MessageDispatcher.MessageDispatcherDelegate(OnRefTeam));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PMakeTeamOnIviteMember, new MessageDispatcher.MessageDispatcherDelegate(OnIviteMember));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PMakeTeamOnState, new MessageDispatcher.MessageDispatcherDelegate(OnState));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.POnTeamFighterIn, new MessageDispatcher.MessageDispatcherDelegate(OnTeamFighterIn));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.POnTeamFighterLevel, new MessageDispatcher.MessageDispatcherDelegate(OnTeamFighterLevel));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.POnTeamWaitTime, new MessageDispatcher.MessageDispatcherDelegate(OnTeamWaitTime));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.POnTeamStart, new MessageDispatcher.MessageDispatcherDelegate(OnTeamStart));
    }

    //------------------发送------------------------------
    public void ReqInit(CYDATO.FUIManage back = null, object back_arg = null, EMakeTeam.TeamType _opTeamType = EMakeTeam.TeamType.Purgatory, int index = 0)
    {
        // Kept until the OnInit reply arrives, where they are forwarded to UIMakeTeam.OnInit and
        // then cleared.
        backUi = back;
        backArg = back_arg;
        opTeamType = _opTeamType;
        PTeamReqInit msg = new PTeamReqInit();
        // The enum travels as its int value; index selects a sub-entry of that type and defaults
        // to 0.
        msg.type = (int)_opTeamType;
        msg.index = index;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.PTeamReqInit);
    }

    public void ReqNearbyPlayers()
    {
        PReqNearbyPlayers msg = new PReqNearbyPlayers();
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.PReqNearbyPlayers);
    }

    public void ReqCreateTeam(EMakeTeam.TeamType teamType)
    {
        // Guild war teams are created on the server directly with no payload, bypassing the
        // battle-entry UI.
        if (teamType == EMakeTeam.TeamType.Guildwar)
        {
            LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_GW_CREATETEAM, 0);
            return;
        }
        // Other types open the battle-entry window tagged as coming from team making, and only in
        // the Init, World or City scenes; in any other scene the call does nothing.
        if (LSingleton<MScene>.Instance.SceneType == ESceneType.Init || LSingleton<MScene>.Instance.SceneType == ESceneType.World || LSingleton<MScene>.Instance.SceneType == ESceneType.City)
        {
            CYDATO.UISingleton<UIBattleEnter>.Instance.mEnterFrom = UIBattleEnter.EnterFrom.MakeTeam;
            CYDATO.UISingleton<UIBattleEnter>.Instance.CreateUI();
        }
    }

    public void ReqEnterTeam(uint teamId)
    {
        // A team id of 0 is ignored and no request is sent.
        if (teamId == 0)
            return;
        PReqEnterTeam msg = new PReqEnterTeam();
        msg.teamId = teamId;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.PReqEnterTeam);
    }

    public void ReqRemoveMember(uint id)
    {
        PReqRemoveMember msg = new PReqRemoveMember();
        msg.id = id;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.PReqRemoveMember);
    }

    public void ReqExitTeam()
    {
        PReqExitTeam msg = new PReqExitTeam();
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.PReqExitTeam);
    }

    public void ReqEnterStage()
    {
        PReqEnterStage msg = new PReqEnterStage();
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.PReqEnterStage);
    }

    public void ReqInviteMember(uint id)
    {
        PReqInviteMember msg = new PReqInviteMember();
        msg.id = id;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.PReqInviteMember);
    }

    public void ReqClose()
    {
        PReqClose msg = new PReqClose();
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.PReqClose);
    }

    //------------------------------------------------------------

    //------收到消息并处理--------------------------------
    public void OnInit(byte[] msg)
    {
        POnInit entity = ProtobufNet.Deserialize<POnInit>(msg);
        // A new initTime marks a fresh snapshot, so the cache is cleared before merging. With the
        // same initTime, incoming teams are merged into the existing cache instead.
        if (entity.initTime != LSingleton<MMakeTeam>.Instance.mLastInitTime)
        {
            LSingleton<MMakeTeam>.Instance.mLastInitTime = entity.initTime;
            LSingleton<MMakeTeam>.Instance.Clear();
        }
        // A null or empty team list leaves the cache as it is, or empty if it was just cleared.
        if (entity.teams != null && entity.teams.Count > 0)
        {
            foreach (var value in entity.teams)
            {
                LSingleton<MMakeTeam>.Instance.OnRefTeam(value);
            }
        }

        // 刷新列表
        CYDATO.UISingleton<UIMakeTeam>.Instance.OnInit(false, backUi, backArg, opTeamType);
        // Cleared after use so later full refreshes triggered from OnRefTeam do not reuse a stale
        // return UI.
        opTeamType = EMakeTeam.TeamType.None;
        backUi = null;
        backArg = null;
    }

    public void OnNearbyPlayers(byte[] msg)
    {
        POnNearbyPlayers entity = ProtobufNet.Deserialize<POnNearbyPlayers>(msg);
        CYDATO.UISingleton<UIMakeTeam>.Instance.OnNearbyPlayer(entity.players);
    }

    // 如果是战盟房间，不是自己战盟的就看不到
    private bool EscapeOtherGuild(PTeamInfo info)
    {
        // Type 3 is treated as a guild room whose index holds the owning guild id. For example,
        // guild_id 12 with index 12 keeps the room visible, while index 7 hides it. A player with
        // no guild never sees such rooms.
        if (info.info.type == 3)
        {
            EGuild guildInfo = LSingleton<MGuild>.Instance.GetGuildData();
            if (guildInfo != null)
            {
                if (guildInfo.guild_id != info.info.index)
                    return true;
            }
            else
                return true;
        }
        return false;
    }
    public void OnRefTeam(byte[] msg)
    {
        // Updates for rooms hidden by EscapeOtherGuild are dropped before they touch the cache or
        // the UI.
        POnRefTeam entity = ProtobufNet.Deserialize<POnRefTeam>(msg);

        PTeamInfo info = entity.info;
        if (EscapeOtherGuild(info))
            return;

        PTeamInfo oldInfo = LSingleton<MMakeTeam>.Instance.GetTeamInfo(info.id);
        // Member ids and nicknames are snapshotted before the cache update so they can be compared
        // with the new member list.
        Dictionary<uint, string> oldPlayers = new Dictionary<uint, string>();
        if (oldInfo != null)
        {
            foreach (var player in oldInfo.members)
            {
                oldPlayers[player.id] = player.nick;
            }
        }

        // The main team id is read before and after the update to detect leaving, joining or
        // staying in the same team.
        uint oldMainTeamId = LSingleton<MMakeTeam>.Instance.GetMainTeamId();
        LSingleton<MMakeTeam>.Instance.OnRefTeam(info);
        uint mainTeamId = LSingleton<MMakeTeam>.Instance.GetMainTeamId();
        if (oldMainTeamId != 0)
        {
            if (mainTeamId == 0)
            {
                // The player had a main team and now has none, so the team-exit tip is shown.
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_main_exit"), true, 1.5f);
            }
            else if (info.id == oldMainTeamId && oldMainTeamId == mainTeamId)
            {
                // Same main team with more members: each id absent from the snapshot gets a join
                // tip. For example, old {1,2} and new {1,2,5} announce 5.
                if (info.members.Count > oldPlayers.Count)
                {
                    foreach (var _player in info.members)
                    {
                        PTeamMember player = _player as PTeamMember;
                        if (!oldPlayers.ContainsKey(player.id))
                        {
                            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_player_add", player.nick), false, 1.5f);
                        }
                    }
                }
                else
                {
                    // Equal or smaller count: each snapshot id missing from the new list gets an
                    // exit tip. For example, old {1,2,3} and new {1,3} announce 2. A same-size
                    // swap therefore shows only the exit.
                    foreach (var item in oldPlayers)
                    {
                        bool hasit = false;
                        foreach (var _player in info.members)
                        {
                            PTeamMember player = _player as PTeamMember;
                            if (player.id == item.Key)
                            {
                                hasit = true;
                                break;
                            }
                        }
                        if (!hasit)
                        {
                            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_player_exit", item.Value), true, 1.5f);
                        }
                    }
                }
            }
        }

        // Moving into a different, non-zero main team rebuilds the whole UI. Otherwise only this
        // team's entry is refreshed.
        if (oldMainTeamId != mainTeamId && mainTeamId != 0)
        {
            CYDATO.UISingleton<UIMakeTeam>.Instance.OnInit(true, null, null, opTeamType);
        }
        else
            CYDATO.UISingleton<UIMakeTeam>.Instance.OnRefTeam(info.id);
    }

    /// <summary>
    /// 邀请信息提示
    /// </summary>

    public void OnIviteMember(byte[] msg)
    {
        // When a popup cannot be shown, the invite is dropped without being deserialized.
        if (LUtil.IsCanPopButtonUI())
        {
            POnIviteMember entity = ProtobufNet.Deserialize<POnIviteMember>(msg);
            string str = LSingleton<MMakeTeam>.Instance.Type2Title((EMakeTeam.TeamType)entity.info.type);
            // Purgatory invites append the level title and level limit from the CSV row keyed by
            // index; a missing row leaves only the type title.
            if ((EMakeTeam.TeamType)entity.info.type == EMakeTeam.TeamType.Purgatory)
            {
                uint index = entity.info.index;
                ECsvPurgatory purgaroy = null;
                if (LSingleton<MCsv>.Instance.TryGetValue(index, out purgaroy))
                {
                    str += purgaroy.title + purgaroy.limit_lv;
                }
            }
            // The team id is passed as the callback argument and comes back to OnAddToTeam when
            // the invite is accepted.
            LSingleton<UIinviteTips>.Instance.Create(LSingleton<MCsv>.Instance.Str("team_ivite_member", entity.leader, entity.leaderForce.ToString(), str), OnAddToTeam, entity.teamId, 4f);
        }
    }
    private void OnAddToTeam(object obj, object arg, object n)
    {
        // The argument is unboxed as uint, matching the teamId passed in OnIviteMember.
        ReqEnterTeam((uint)arg);
    }

    /// <summary>
    /// 返回操作状态
    /// </summary>

    public void OnState(byte[] msg)
    {
        POnState entity = ProtobufNet.Deserialize<POnState>(msg);
        EMakeTeam.TeamState state = (EMakeTeam.TeamState)entity.state;
        // Each state shows a localized tip; the flag is false for the two success states and true
        // for the rest. RemoveMemberSucced and any unlisted state show nothing.
        switch (state)
        {
            case EMakeTeam.TeamState.CreateTeamSucced:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_create_ok"), false, 1.5f);
                break;
            case EMakeTeam.TeamState.HasNoCount:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_has_no_count"), true, 1.5f);
                break;
            case EMakeTeam.TeamState.HasNoTeam:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_has_dismiss"), true, 1.5f);
                break;
            case EMakeTeam.TeamState.HaveInTeam:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_has_in_team"), true, 1.5f);
                break;
            case EMakeTeam.TeamState.HuntHasJoin:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_has_join_hunt"), true, 1.5f);
                break;
            case EMakeTeam.TeamState.HuntNotOpen:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_hunt_not_open"), true, 1.5f);
                break;
            case EMakeTeam.TeamState.JoinTeamSucced:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_join_ok"), false, 1.5f);
                break;
            case EMakeTeam.TeamState.NotInTeam:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_not_in_team"), true, 1.5f);
                break;
            case EMakeTeam.TeamState.NotIsLeader:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_is_not_leader"), true, 1.5f);
                break;
            case EMakeTeam.TeamState.PlayerExitGame:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_player_has_level"), true, 1.5f);
                break;
            case EMakeTeam.TeamState.PurCanotToHit:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_player_canot_pur"), true, 1.5f);
                break;
            case EMakeTeam.TeamState.PurNotOpen:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_pur_not_open"), true, 1.5f);
                break;
            case EMakeTeam.TeamState.RemoveMemberSucced:
                break;
            case EMakeTeam.TeamState.TeamHasNoSpace:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_member_full"), true, 1.5f);
                break;
            case EMakeTeam.TeamState.GWDiffTeam:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("gw_10"), true, 1.5f);
                break;
        }
    }

    /// <summary>
    /// 战斗准备状态变化
    /// </summary>

    public void OnTeamFighterIn(byte[] msg)
    {
        POnTeamFighterIn entity = ProtobufNet.Deserialize<POnTeamFighterIn>(msg);
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_fighter_in", entity.nick), false, 1.5f);
    }

    /// <summary>
    /// 战队有位置的人等级没达到
    /// </summary>

    public void OnTeamFighterLevel(byte[] msg)
    {
        POnTeamFighterLevel entity = ProtobufNet.Deserialize<POnTeamFighterLevel>(msg);
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_fighter_level", entity.nick), true, 1.5f);
    }

    public void OnTeamWaitTime(byte[] msg)
    {
        // Creates the centre label with placeholder text and widens its background. It attaches
        // OnWaitUpdate per update with the end time as argument, then calls it once so the
        // countdown shows immediately.
        POnTeamWaitTime entity = ProtobufNet.Deserialize<POnTeamWaitTime>(msg);
        LSingleton<UICenterLabel>.Instance.Create(" ");
        LSingleton<UICenterLabel>.Instance.mBackTexture.LocalScal = new UnityEngine.Vector3(880, 80, 1);
        LSingleton<UICenterLabel>.Instance.mShowLabel.AddEvent(CYDATO.FEventType.OnUpdate, OnWaitUpdate, entity.endTime);
        OnWaitUpdate(null, entity.endTime, null);
    }

    void OnWaitUpdate(object ReceiveObj, object Arguments, object backArg)
    {
        uint endTime = (uint)Arguments;
        // Remaining seconds as signed ints, so a past end time goes negative. For example, end
        // 1000 and now 995 gives 5.
        int timer = (int)endTime - (int)LUtil.GetTime();
        if (timer <= 0)
        {
            // Countdown finished, so the label removes itself, which also ends these updates.
            LSingleton<UICenterLabel>.Instance.Destory();
        }
        else
        {
            // The label may already be gone, for example after OnTeamStart destroyed it; nothing
            // is written then.
            if (!LSingleton<UICenterLabel>.Instance.mBaseObj || LSingleton<UICenterLabel>.Instance.mShowLabel == null)
                return;
            LSingleton<UICenterLabel>.Instance.mShowLabel.text = LSingleton<MCsv>.Instance.Str("team_fight_wait", timer.ToString());
        }
    }

    public void OnTeamStart(byte[] msg)
    {
        // Removes any countdown label left by OnTeamWaitTime before announcing the start.
        LSingleton<UICenterLabel>.Instance.Destory();
        LSingleton<UISceneLabel>.Instance.Show(LSingleton<MCsv>.Instance.Str("team_fight_start"));
    }
}
