/*
 * Keeps the client's friend list, blacklist, role detail, attention rate and challenge state in
 * step with the server. Each outgoing method builds a protobuf request and sends it through
 * CGateServer. Register must run first so that each matching reply reaches its handler through
 * MessageDispatcher. Handlers deserialize the reply, write into the shared MFriend or MScene data,
 * and null the WithPage fields to drop cached pages. They then refresh UIInteraction, UIRoleDetail
 * or tip windows, and GetContentWithPage rebuilds the sorted twelve-per-page cache on demand after
 * such a reset.
 */
using CYDATO;
using static SCommon;
using SoulProtocol;
using System.Collections.Generic;
using UnityEngine;

public class CFriend : LSingleton<CFriend>
{
    /// <summary>
    /// Binds each response id to its handler on this singleton; call it once before using the
    /// request methods below, or their replies have nowhere to go.
    /// </summary>
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_ROLE_DETAIL, new MessageDispatcher.MessageDispatcherDelegate(OnRoleDetail));

        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_FRIEND_JOIN, new MessageDispatcher.MessageDispatcherDelegate(OnJoinFriend));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_FRIEND_REMOVE, new MessageDispatcher.MessageDispatcherDelegate(OnRemoveFriend));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_FRIEND_JOIN_ME, new MessageDispatcher.MessageDispatcherDelegate(OnJoinMe));

        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_BLACK_JOIN, new MessageDispatcher.MessageDispatcherDelegate(OnJoinBlack));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_BLACK_REMOVE, new MessageDispatcher.MessageDispatcherDelegate(OnRemoveBlack));

        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_ROLE_SEARCH, new MessageDispatcher.MessageDispatcherDelegate(OnSearchRole));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_ATTENTION_RATE, new MessageDispatcher.MessageDispatcherDelegate(OnAttentionRate));

        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_FRIEND_LIST, new MessageDispatcher.MessageDispatcherDelegate(OnFriendList));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_BLACK_LIST, new MessageDispatcher.MessageDispatcherDelegate(OnBlackList));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_FRIEND_INIT, new MessageDispatcher.MessageDispatcherDelegate(OnFriendInit));

        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_AskChallenge, new MessageDispatcher.MessageDispatcherDelegate(OnAskChallenge));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_AnswerChallenge, new MessageDispatcher.MessageDispatcherDelegate(OnAnswerChallenge));
        
    }

    /// <summary>
    /// Sets only the count and cap that JoinFriend checks against; the friend dictionary itself is
    /// left alone until OnFriendList arrives.
    /// </summary>
    public void OnFriendInit(byte[] bytes)
    {
        var data = ProtobufNet.Deserialize<FriendNotifyMsg>(bytes);
        LSingleton<MFriend>.Instance.mFriendNum = (int)data.num;
        LSingleton<MFriend>.Instance.mFriendMax = (int)data.max;
    }

    public void FriendList()
    {
        var data = new FriendListReq();
        LSingleton<CGateServer>.Instance.RequestT<FriendListReq>(data, SMsgDefine.MSG_FRIEND_LIST);
    }

    public void OnFriendList(byte[] bytes)
    {
        // Both the dictionary and its paged cache are cleared first, so entries the server no
        // longer reports disappear and GetContentWithPage rebuilds pages from the new data.
        LSingleton<MFriend>.Instance.mFriendList.Clear();
        LSingleton<MFriend>.Instance.mFriendListWithPage = null;
        var data = ProtobufNet.Deserialize<FriendListMsg>(bytes);
        LSingleton<MFriend>.Instance.mFriendNum = (int)data.friend_num;
        LSingleton<MFriend>.Instance.mFriendMax = (int)data.friend_max;

        // Set two below the cap, e.g. a max of 50 gives 48.
        MFriend.mFriendTipsNum = LSingleton<MFriend>.Instance.mFriendMax - 2;

        EPlayer friend;
        foreach (var one in data.friends)
        {
            friend = new EPlayer();
            friend.id = one.id;
            friend.actorId = one.tid;
            friend.level = one.level;
            friend.nick = one.name;
            friend.online = one.online;
            friend.scene = one.scene;
            // Keyed by id, so a repeated id in the reply overwrites the earlier entry instead of
            // adding a second one.
            LSingleton<MFriend>.Instance.mFriendList[friend.id] = friend;
        }

        CYDATO.UISingleton<UIInteraction>.Instance.RefreshFriend(false, null, false);
    }

    public void BlackList()
    {
        var data = new BlackListReq();
        LSingleton<CGateServer>.Instance.RequestT<BlackListReq>(data, SMsgDefine.MSG_BLACK_LIST);
    }

    public void OnBlackList(byte[] bytes)
    {
        // Same replace-all pattern as OnFriendList, but this reply carries no counts, so
        // mFriendNum and mFriendMax keep their values.
        LSingleton<MFriend>.Instance.mBlackList.Clear();
        LSingleton<MFriend>.Instance.mBlackListWithPage = null;
        var data = ProtobufNet.Deserialize<BlackListMsg>(bytes);
        EPlayer black;
        foreach (var one in data.blacks)
        {
            black = new EPlayer();
            black.id = one.id;
            black.actorId = one.tid;
            black.level = one.level;
            black.nick = one.name;
            black.online = one.online;
            black.scene = one.scene;
            LSingleton<MFriend>.Instance.mBlackList[black.id] = black;
        }

        CYDATO.UISingleton<UIInteraction>.Instance.RefreshFriend(false, null, false);
    }

    public void JoinFriend(uint id)
    {
        // Client-side cap check: with 50 of 50 friends the limit message is shown and no request
        // is sent; later replies keep mFriendNum current from the server's friend_num.
        if (LSingleton<MFriend>.Instance.mFriendNum >= LSingleton<MFriend>.Instance.mFriendMax)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("FriendLimited", null), true);
            return;
        }
        var data = new JoinFriendReq();
        data.id = id;
        LSingleton<CGateServer>.Instance.RequestT<JoinFriendReq>(data, SMsgDefine.MSG_FRIEND_JOIN);
    }

    public void OnJoinFriend(byte[] bytes)
    {
        var data = ProtobufNet.Deserialize<JoinFriendMsg>(bytes);
        // A result of 0 is treated as failure: only the error window appears and no local state
        // changes.
        if (data.result == 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("joinFriendError", null), true);
            return;
        }

        if (data.removeBlack == 1)  //同时从黑名单列表中移除
        {
            LSingleton<MFriend>.Instance.mBlackList.Remove(data.id);
            // The blacklist page cache is dropped along with the entry so paging cannot still show
            // it.
            LSingleton<MFriend>.Instance.mBlackListWithPage = null;
        }

        var friend = new EPlayer();
        friend.id = data.id;
        friend.actorId = data.tid;
        friend.level = data.level;
        friend.nick = data.name;
        // Online is set to 1 unconditionally rather than read from the reply.
        friend.online = 1;
        friend.scene = data.scene;
        friend.relative = Relative.friend;
        LSingleton<MFriend>.Instance.mFriendList[friend.id] = friend;
        // The count is taken from the server instead of being incremented, so it stays right even
        // if the id was already in the list.
        LSingleton<MFriend>.Instance.mFriendNum = (int)data.friend_num;

        // Nulling the page cache makes GetContentWithPage re-sort with the new friend included.
        LSingleton<MFriend>.Instance.mFriendListWithPage = null;

        UISingleton<UIInteraction>.Instance.RefreshNearbyObj(friend);
        UISingleton<UIInteraction>.Instance.RefreshFriend(false, friend, true);

        CYDATO.UISingleton<UIRoleDetail>.Instance.RefreshMenu(SCommon.Relative.friend);

        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("joinFriendSuccess", null), friend.nick), false);
    }

    public void OnJoinMe(byte[] bytes)
    {
        // Another player adding this role only updates the attention rate, shows a notice with
        // their name and plays the system tip voice; no list changes.
        var data = ProtobufNet.Deserialize<JoinMeMsg>(bytes);
        LSingleton<MFriend>.Instance.mAttentionRate = data.rate;
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("someoneJoin", null), data.name), false);
        UISingleton<UIInteraction>.Instance.RefreshAttentionRate();
        LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.TIP_SYSTEM);
    }

    public void RemoveFriend(uint id)
    {
        var data = new JoinFriendReq();
        data.id = id;
        LSingleton<CGateServer>.Instance.RequestT<JoinFriendReq>(data, SMsgDefine.MSG_FRIEND_REMOVE);
    }

    public void OnRemoveFriend(byte[] bytes)
    {
        var data = ProtobufNet.Deserialize<RemoveFriendMsg>(bytes);
        // The count is updated even when the id is missing from the local list, for example before
        // any list was fetched.
        LSingleton<MFriend>.Instance.mFriendNum = (int)data.friend_num;
        if (LSingleton<MFriend>.Instance.mFriendList.ContainsKey(data.id))
        {
            var remove = LSingleton<MFriend>.Instance.mFriendList[data.id];
            // The relative is reset on the removed entry before the refresh calls, so
            // RefreshNearbyObj and RefreshFriend receive it as unknown.
            remove.relative = SCommon.Relative.unknown;
            LSingleton<MFriend>.Instance.mFriendList.Remove(data.id);
            LSingleton<MFriend>.Instance.mFriendListWithPage = null;

            UISingleton<UIInteraction>.Instance.RefreshNearbyObj(remove);
            UISingleton<UIInteraction>.Instance.RefreshFriend(false, remove, false);

            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("removeFriendSuccess", null), true);
        }
        // Runs whether or not the id was found locally, so the role detail menu is refreshed for
        // the unknown relation in every case.
        CYDATO.UISingleton<UIRoleDetail>.Instance.RefreshMenu(SCommon.Relative.unknown);
    }
    
    public void JoinBlack(uint id)
    {
        var data = new JoinBlacklistReq();
        data.id = id;
        LSingleton<CGateServer>.Instance.RequestT<JoinBlacklistReq>(data, SMsgDefine.MSG_BLACK_JOIN);
    }

    public void OnJoinBlack(byte[] bytes)
    {
        // There is no result check here, unlike OnJoinFriend: every reply is applied as a
        // blacklist add, and online keeps EPlayer's default.
        var data = ProtobufNet.Deserialize<JoinBlacklistMsg>(bytes);
        var black = new EPlayer();
        black.id = data.id;
        black.actorId = data.tid;
        black.level = data.level;
        black.nick = data.name;
        black.scene = data.scene;
        black.relative = Relative.blacklist;
        LSingleton<MFriend>.Instance.mBlackList[black.id] = black;
        LSingleton<MFriend>.Instance.mBlackListWithPage = null;
        // removeFriend is signed: a negative value means no friend to drop, while 0 or more is
        // cast to uint and removed as a friend id; mFriendNum is not adjusted here.
        if (data.removeFriend >= 0)  //从好友列表中移除
        {
            var remove = (uint)data.removeFriend;
            LSingleton<MFriend>.Instance.mFriendList.Remove(remove);
            LSingleton<MFriend>.Instance.mFriendListWithPage = null;
        }

        UISingleton<UIInteraction>.Instance.RefreshNearbyObj(black);
        UISingleton<UIInteraction>.Instance.RefreshFriend(false, black, true);

        CYDATO.UISingleton<UIRoleDetail>.Instance.RefreshMenu(SCommon.Relative.blacklist);
    }

    public void RemoveBlack(uint id)
    {
        var data = new RemoveBlacklistReq();
        data.id = id;
        LSingleton<CGateServer>.Instance.RequestT<RemoveBlacklistReq>(data, SMsgDefine.MSG_BLACK_REMOVE);
    }

    public void OnRemoveBlack(byte[] bytes)
    {
        var data = ProtobufNet.Deserialize<RemoveBlacklistMsg>(bytes);
        // Only a locally known entry is updated and refreshed; RefreshFriend gets true as its
        // first argument here, unlike the friend paths.
        if (LSingleton<MFriend>.Instance.mBlackList.ContainsKey(data.id))
        {
            var remove = LSingleton<MFriend>.Instance.mBlackList[data.id];
            remove.relative = SCommon.Relative.unknown;
            LSingleton<MFriend>.Instance.mBlackList.Remove(data.id);
            LSingleton<MFriend>.Instance.mBlackListWithPage = null;

            UISingleton<UIInteraction>.Instance.RefreshNearbyObj(remove);
            UISingleton<UIInteraction>.Instance.RefreshFriend(true, remove, false);
        }

        CYDATO.UISingleton<UIRoleDetail>.Instance.RefreshMenu(SCommon.Relative.unknown);
    }

    public void RoleDetail(uint id, FEventHandle deleteEvent = null)
    {
        // The delete callback is stored on the tips window before sending, so it is in place when
        // OnRoleDetail later fills and opens that window; each call replaces the previous one.
        TipsSingleton<UIRoleDetailTips>.Instance.mDeleteEvent = deleteEvent;

        var data = new RoleDetailReq();
        data.id = id;
        LSingleton<CGateServer>.Instance.RequestT<RoleDetailReq>(data, SMsgDefine.MSG_ROLE_DETAIL);
    }

    public void OnRoleDetail(byte[] bytes)
    {
        var data = ProtobufNet.Deserialize<RoleDetailMsg>(bytes);

        uint id = data.id;
        EPlayer player = null;
        // Reuses the scene's EPlayer for this id when one exists, so detail fields land on the
        // object the scene already holds; otherwise a new one is added to allPlayers.
        if (!LSingleton<MScene>.Instance.allPlayers.TryGetValue(id, out player))
        {
            player = new EPlayer();
            LSingleton<MScene>.Instance.allPlayers[id] = player;
        }

        player.id = data.id;
        player.actorId = data.tid;
        player.level = data.level;
        player.nick = data.name;
        player.force = data.force;
        player.relative = (SCommon.Relative)data.relative;
        
        //装备
        player.equipments.Clear();
        player.guildName = data.guildname;
        int pos;
        // Equipment is keyed by slot pos; each item gets its holes filled by index and its combat
        // recomputed before it is stored, and a repeated pos overwrites the earlier item.
        foreach (var item in data.equipment)
        {
            pos = item.pos;
            var equip = new EItem();
            equip.packageId = item.pos;
            equip.typeId = item.item;
            equip.amount = item.amount;
            equip.level = item.level;
            foreach (var hole in item.holes)
            {
                equip.holes[hole.index] = hole.id;
            }
            LSingleton<CEquipment>.Instance.ReCalcEquipmentCombat(equip);
            player.equipments[pos] = equip;
        }

        //英魂
        if (data.partner != null)
        {
            // Partner data is rebuilt only when the reply has it; otherwise a reused player keeps
            // whatever partner it held before.
            player.partner = new EPartner((uint)data.partner.actor_id, false);
            player.partner.nick = data.partner.name;
            player.partner.level = (uint)data.partner.level;
            player.partner.combat = (uint)data.partner.force;
            var weapon = data.partner.equipment;
            foreach (var horse in weapon)
            {
                // Weapon positions in the reply start at 1, so pos 1 writes weapons[0] and pos 3
                // writes weapons[2].
                var weaponId = horse.id; pos = horse.pos; var lv = horse.level;
                player.partner.weapons[pos-1] = new EItem();
                player.partner.weapons[pos-1].typeId = weaponId;
                player.partner.weapons[pos-1].level = lv;
                LSingleton<CEquipment>.Instance.ReCalcEquipmentCombat(player.partner.weapons[pos-1]);
            }

            var hsouls = data.partner.souls;
            int hindex = 0;
            LUtil.Log("-----------------soul num --------------" + data.partner.souls.Count, LUtil.LogType.Normal);
            // Souls fill at most four slots in arrival order, hindex running 0 to 3 regardless of
            // each soul's pos; the break drops any beyond the fourth.
            foreach (var hsoul in hsouls)
            {
                var exp = hsoul.exp;
                var soulId = hsoul.id;
                pos = hsoul.pos;
                var lv = hsoul.level;
                player.partner.mSouls[hindex] = new Soul();
                player.partner.mSouls[hindex].exp = exp;
                player.partner.mSouls[hindex].id = soulId;
                player.partner.mSouls[hindex].pos = pos;
                player.partner.mSouls[hindex].level = lv;

                // Table lookups run only for a soul whose id and pos are both nonzero; others keep
                // just the raw exp, id, pos and level.
                if (soulId != 0 && pos != 0)
                {
                    var roleAttr = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)player.partner.mSouls[hindex].id);
                    if (roleAttr != null)
                    {
                        player.partner.mSouls[hindex].star = roleAttr.star;
                        player.partner.mSouls[hindex].skill = roleAttr.skill;
                        if (player.partner.mSouls[hindex].skill != 0)
                        {
                            // The skill row key is the stored skill value integer-divided by 100,
                            // e.g. 12345 gives 123; a missing row leaves skillIcon unset.
                            var skill = LSingleton<MCsv>.Instance.Get<ECsvSkill>((uint)player.partner.mSouls[hindex].skill / 100);
                            if (skill != null)
                            {
                                player.partner.mSouls[hindex].skillIcon = skill.ico;
                            }
                        }
                        player.partner.mSouls[hindex].skillex = roleAttr.skill1;
                        player.partner.mSouls[hindex].name = roleAttr.name;

                    }
                    // The icon comes from the actor row for GetSoulType(), and combat is computed
                    // even when roleAttr was null, which is then passed to GetCombat as null.
                    var actor = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)player.partner.mSouls[hindex].GetSoulType());
                    if (actor != null)
                    {
                        player.partner.mSouls[hindex].icon = actor.ico;
                    }
                    player.partner.mSouls[hindex].combat = CHerosoul.GetCombat(player.partner.mSouls[hindex], roleAttr);
                }

                hindex++;
                if (hindex >= 4)
                {
                    break;
                }
            }
            // Pads the remaining slots up to four with id and pos of -1, so with two souls slots 2
            // and 3 become placeholders.
            for (; hindex < 4; ++hindex)
            {
                player.partner.mSouls[hindex] = new Soul();
                player.partner.mSouls[hindex].exp = 0;
                player.partner.mSouls[hindex].id = -1;
                player.partner.mSouls[hindex].pos = -1;
                player.partner.mSouls[hindex].level = 0;
            }
        }

        player.online = data.online;

        // The table-based avatar is applied first and the reply's avatar data after it.
        var actorCsv = LSingleton<MCsv>.Instance.Get<ECsvActor>(player.actorId);
        LSingleton<CActor>.Instance.CsvToEActorAvatar(player, actorCsv);
        LSingleton<CActor>.Instance.UpdateAvatar(player, data.avatar);
        // Stage rewards are replaced wholesale; each key converts to STAGE_REWARD through ToEnum.
        player.stageReward.Clear();
        foreach (var kv in data.stage_reward)
        {
            player.stageReward[ECsvBase.ToEnum<SCommon.STAGE_REWARD>(kv.key)] = kv.value;
        }
        player.vipbadgeLv = data.vipbadgelv;
        // The tips window receives the filled player before CreateUI runs, so it is built from
        // complete data.
        TipsSingleton<UIRoleDetailTips>.Instance.mPlayer = player;
        TipsSingleton<UIRoleDetailTips>.Instance.CreateUI();
    }

    public void SearchRole(string name)
    {
        var data = new SearchRoleReq();
        data.name = name;
        LSingleton<CGateServer>.Instance.RequestT<SearchRoleReq>(data, SMsgDefine.MSG_SEARCH_ROLE);
    }

    public void OnSearchRole(byte[] bytes)
    {
        var data = ProtobufNet.Deserialize<SearchRoleMsg>(bytes);

        // With result 0 the list is refreshed with null and nothing else happens; otherwise a
        // fresh EPlayer built from the reply is passed on, stored neither in MFriend nor in
        // MScene.
        if (data.result == 0)
        {
            UISingleton<UIInteraction>.Instance.RefreshFriend(false, null, false);
            return;
        }

        var player = new EPlayer();
        player.id = data.id;
        player.actorId = data.tid;
        player.level = data.level;
        player.nick = data.name;
        player.scene = data.scene;
        player.relative = (SCommon.Relative)data.relative;
        UISingleton<UIInteraction>.Instance.RefreshFriend(false, player, false);
    }

    /// <summary>
    /// sort for page
    /// 在线优先，等级优先
    /// </summary>
    public int SortForPage(EPlayer friend1, EPlayer friend2)
    {
        // A negative return puts friend1 first: a higher online value wins, then a higher level,
        // so an online level 30 comes before an offline level 60, and equal online and level
        // return 0.
        if (friend1.online > friend2.online)
        {
            return -1;
        }
        else if (friend1.online < friend2.online)
        {
            return 1;
        }
        else
        {
            if (friend1.level > friend2.level)
            {
                return -1;
            }
            else if (friend1.level < friend2.level)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    public List<EPlayer> GetContentWithPage(int page, SCommon.Relative relative = SCommon.Relative.friend)
    {
        // Pages are 0-based with 12 players each; the MFriend cache is reused until a handler
        // nulls it, and a freshly built dictionary is stored back so later calls skip the sort. A
        // page past the last one, or any page of an empty list, returns null.
        Dictionary<int, List<EPlayer>> data = null;
        List<EPlayer> sortData = new List<EPlayer>();
        // Any relative other than friend, unknown included, reads the blacklist.
        if (relative == SCommon.Relative.friend)
        {
            data = LSingleton<MFriend>.Instance.mFriendListWithPage;
            sortData.AddRange(LSingleton<MFriend>.Instance.mFriendList.Values);
        }
        else
        {
            data = LSingleton<MFriend>.Instance.mBlackListWithPage;
            sortData.AddRange(LSingleton<MFriend>.Instance.mBlackList.Values);
        }
        if (data == null)
        {
            data = new Dictionary<int, List<EPlayer>>();
            int index = 0;
            sortData.Sort(SortForPage);
            foreach (var one in sortData)
            {
                // Integer division assigns pages: indices 0–11 go to page 0 and 12–23 to page 1,
                // so 25 players give pages 0, 1 and 2 with one player on page 2.
                int npage = index / 12;
                List<EPlayer> dic = null;
                if (!data.TryGetValue(npage, out dic))
                {
                    dic = new List<EPlayer>();
                    data[npage] = dic;
                }
                dic.Add(one);
                index++;
            }
        }
        if (relative == SCommon.Relative.friend)
        {
            LSingleton<MFriend>.Instance.mFriendListWithPage = data;
        }
        else
        {
            LSingleton<MFriend>.Instance.mBlackListWithPage = data;
        }
        List<EPlayer> player = null;
        if (!data.TryGetValue(page, out player))
        {
            return null;
        }
        return player;
    }

    public int GetContentPageNum(SCommon.Relative relative = SCommon.Relative.friend)
    {
        Dictionary<uint, EPlayer> data = null;
        if (relative == SCommon.Relative.friend)
            data = LSingleton<MFriend>.Instance.mFriendList;
        else
            data = LSingleton<MFriend>.Instance.mBlackList;

        // Without this check an empty list would count as one page, since (0 - 1) / 12 truncates
        // to 0 and adding 1 gives 1.
        if (data.Count == 0)
        {
            return 0;
        }
        // Ceiling of Count over 12 in integers: 12 players give 11/12 + 1 = 1 page, 13 give 2 and
        // 25 give 3.
        return (data.Count - 1) / 12 + 1;
    }

    public void AttetionRate()
    {
        var data = new AttentionRateReq();
        LSingleton<CGateServer>.Instance.RequestT<AttentionRateReq>(data, SMsgDefine.MSG_ATTENTION_RATE);
    }

    public void OnAttentionRate(byte[] bytes)
    {
        var data = ProtobufNet.Deserialize<AttentionRateMsg>(bytes);
        // Writes the same field that OnJoinMe updates, then redraws the rate.
        LSingleton<MFriend>.Instance.mAttentionRate = data.rate;
        UISingleton<UIInteraction>.Instance.RefreshAttentionRate();
    }

    private float mChallengeCD = 0;
    public bool ChallengeCD()
    {
        return false;
    }

    public void ReqAskChallenge(uint id)
    {
        AskChallengeReq req = new AskChallengeReq();
        req.id = id;
        LSingleton<CGateServer>.Instance.RequestT<AskChallengeReq>(req, SMsgDefine.REQ_AskChallenge);
        // The ask entry is queued in the tips right after sending, before any reply arrives.
        LSingleton<CItemTips>.Instance.AddChallengeInfo(ChallengeInfo.Type.Ask);
        mChallengeCD = Time.realtimeSinceStartup + 30.0f;
    }

    public void OnAskChallenge(byte[] msgByte)
    {
        AskChallengeMsg net = ProtobufNet.Deserialize<AskChallengeMsg>(msgByte);
        // The incoming challenge is stamped with Unity's scaled game time, and an answer prompt is
        // queued for the player.
        LSingleton<MFriend>.Instance.AddChallenge(net.id, net.level, net.combat, net.nick, Time.time);
        LSingleton<CItemTips>.Instance.AddChallengeInfo(ChallengeInfo.Type.Answer);
    }

    public void ReqAnswerChallenge(uint id ,int ret)
    {
        AnswerChallengeReq req = new AnswerChallengeReq();
        req.id = id;
        req.ret = ret;
        LSingleton<CGateServer>.Instance.RequestT<AnswerChallengeReq>(req, SMsgDefine.REQ_AnswerChallenge);
    }

    public void OnAnswerChallenge(byte[] msgByte)
    {
        AnswerChallengeMsg net = ProtobufNet.Deserialize<AnswerChallengeMsg>(msgByte);
        // The next queued tip is shown before the result is checked; a nonzero ret looks up a
        // table string named Challenge_Ret plus the number, e.g. ret 3 reads Challenge_Ret3, and
        // shows it only when it is non-empty.
        LSingleton<CItemTips>.Instance.ShowNext();
        if (net.ret == 0)
        {
            return;
        }
        string Str = LSingleton<MCsv>.Instance.Str("Challenge_Ret" + net.ret, null);
        if (string.IsNullOrEmpty(Str))
        {
            return;
        }
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(Str, true);
    }
}
