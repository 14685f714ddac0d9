/*
 * Keeps the client's copy of guild state in step with the server and pushes each change to the
 * guild windows that show it. Register binds every guild response id to a handler. Each handler
 * deserializes a protobuf payload, writes into the EGuild and EGuildRole objects held by MGuild,
 * and then refreshes the affected UI singletons. The Data handlers replace whole snapshots. The
 * Info handlers apply partial updates: a bit mask names the changed fields, and its set bits take
 * values, lowest bit first, from an integer list. Outgoing requests go through the three Send
 * methods to the gate server, and the scene helpers label the buildings and play upgrade effects.
 */
using UnityEngine;
using GUILD_BUILD_TYPE = UIGuildBuild.GUILD_BUILD_TYPE;

/// <summary>
/// Reached through LSingleton. The only state it holds is the current upgrade effect handle; all
/// guild data it reads and writes lives in MGuild and MRole.
/// </summary>
public class CGuild : LSingleton<CGuild>
{
    #region 网络回调

    /// <summary>
    /// Call this once before guild traffic starts, since messages that arrive before their id is
    /// registered reach no handler here. Each response id maps to exactly one handler below.
    /// </summary>
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_DATA_RSP, OnGuildData);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_INFO_RSP, OnGuildInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_ROLE_RSP, OnRoleData);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_ROLE_INFO_RSP, OnRoleInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_MEM_DATA_RSP, OnMemData);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_MEM_INFO_RSP, OnMemInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_PAGE_DATA_RSP, OnGuildPageData);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_PAGE_INFO_RSP, OnGuildPageInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_ERROR_RSP, OnGuildError);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_RECORD_DATA_RSP, OnGuildRecordData);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_BUILD_DATA_RSP, OnGuildBuildData);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_BUILD_INFO_RSP, OnGuildBuildInfo);

        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_BUFF_ADD_RSP, OnAddBuff);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_BUFF_DEL_RSP, OnDelBuff);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_BUFF_CD_RSP, OnCDBuff);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_BUILD_OP_RSP, OnBuildOP);

        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GUILD_RENAME, OnReName);
    }

    //公会改名
    public void OnReName(byte[] msg)
    {
        // A rename is written into three places: the player's guild record, the war self info, and
        // the matching world guild list entry. Every view that reads any of them then shows the
        // new name.
        SoulProtocol.Guild_ReName tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_ReName>(msg);

        EGuild tData = LSingleton<MGuild>.Instance.GetGuildData();
        tData.guild_name = tRsp.name;
        LSingleton<MGuild>.Instance.WarSelfInfo.GuildName = tRsp.name;
        // This has to run after guild_name is assigned, because UpdateGuildName only acts when the
        // actor's cached name differs from guild_name.
        UpdateGuildName();

        //世界公会数据修改
        EWorldGuild tWorldGuildData = LSingleton<MGuild>.Instance.GetGuild(tData.guild_id);
        // The world list may not contain this guild id, for example before any list page has
        // loaded. A missing entry is simply skipped.
        if (tWorldGuildData != null)
        {
            tWorldGuildData.guild_name = tRsp.name;
        }

        // The confirmation message and the window changes happen only while the rename tip window
        // is open. A rename received while it is closed only updates the data.
        if (!CYDATO.TipsSingleton<UIGuildReName>.Instance.IsDestory())
        {
            CYDATO.TipsSingleton<UIGuildReName>.Instance.DestoryUI();
            string tList = LSingleton<MCsv>.Instance.Str("guild_reName_ok");
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(tList, false, 1.5f);

            // CreateUI is called only when the manage window has not been destroyed, so a closed
            // manage window stays closed.
            if (!CYDATO.UISingleton<UIGuildManage>.Instance.IsDestory())
            {
                CYDATO.UISingleton<UIGuildManage>.Instance.CreateUI();
            }
        }
    }

    /// <summary>
    /// 公会数据
    /// </summary>
    /// <param name="msg"></param>
    public void OnGuildData(byte[] msg)
    {
        // Full snapshot of the player's guild. The record is cleared and then refilled field by
        // field. guild_mem_cur is not set here; OnMemData sets it from the member dictionary, and
        // the member count bit in OnGuildInfo can also set it.
        SoulProtocol.Guild_Data_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_Data_rsp>(msg);

        EGuild tData = LSingleton<MGuild>.Instance.GetGuildData();
        tData.clear();
        tData.guild_id = tRsp.guild_id;
        tData.guild_name = tRsp.guild_name;
        tData.guild_president_id = tRsp.guild_president_id;
        tData.guild_president_name = tRsp.guild_president_name;
        tData.guild_auto_join = tRsp.guild_auto_join;
        tData.guild_develop = tRsp.guild_develop;
        tData.guild_mem_max = tRsp.guild_mem_max;
        tData.guild_public_notice = tRsp.guild_public_notice;

        tData.guild_rank_point = tRsp.guild_rank_point;
        tData.guild_rank_place = tRsp.guild_rank_place;
        // The message field is guild_grade, but the record stores it as guild_rank_grade.
        tData.guild_rank_grade = tRsp.guild_grade;
        tData.guild_money = tRsp.guild_money;
        tData.guild_impeach_role = tRsp.guild_impeach_role;
        tData.guild_impeach_time = tRsp.guild_impeach_time;

        tData.guild_present_max = tRsp.guild_present_max;


        // OnRoleInfo sets m_Autojoin when the role's guild id becomes non-zero, and at that point
        // only the id is known. The join notice is formatted here, where the guild name is
        // available. The flag is then reset, so the notice appears once per join.
        if (LSingleton<MGuild>.Instance.m_Autojoin == true)
        {

            System.Text.StringBuilder tMsg = new System.Text.StringBuilder();
            // The CSV text is used as a format string, and its single argument is the guild name.
            tMsg.AppendFormat(LSingleton<MCsv>.Instance.Str("Guild_join_Succed"), tData.guild_name);
            LSingleton<CMessageCenter>.Instance.ShowErrorBox(tMsg.ToString(), false);

            LSingleton<MGuild>.Instance.m_Autojoin = false;

        }
        UpdateGuildName();

        // The war info name is written after UpdateGuildName. UpdateGuildName reads only the
        // EGuild record, so the order between these two lines does not matter.
        LSingleton<MGuild>.Instance.WarSelfInfo.GuildName = tRsp.guild_name;
    }

    /// <summary>
    /// 公会信息
    /// </summary>
    /// <param name="msg"></param>
    public void OnGuildInfo(byte[] msg)
    {
        // Partial update. Bit i of type marks field i as changed, and integer values come from
        // param in the order of the set bits. For example, type 0x22 (bits 1 and 5) with param [7,
        // 30] gives bit 1 the value 7 and bit 5 the value 30.
        SoulProtocol.Guild_Info_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_Info_rsp>(msg);

        //改变类型  
        int changeType = tRsp.type;
        int idx = 0;
        int param = 0;

        EGuild tData = LSingleton<MGuild>.Instance.GetGuildData();

        // All 32 bits of the int mask are scanned from bit 0 upward, which fixes the order in
        // which param entries are consumed.
        for (int i = 0; i < 32; ++i)
        {
            if (((1 << i) & changeType) == 0)
                continue;

            // Bits 3 and 7 take no entry from param and do not advance idx. The next set bit
            // therefore reads the entry that bits 3 and 7 would otherwise have used.
            if (i != 3 && i != 7)
            {
                param = tRsp.param[idx];
                idx++;
            }

            switch ((Guild_Info_Type)i)
            {
                case Guild_Info_Type.GUILD_INFO_ID:
                    {
                        // A zero id means the player no longer has a guild. The id is zeroed and
                        // the manage window is closed, but the other fields are left as they were
                        // until the next snapshot.
                        if (param == 0)
                        {
                            tData.guild_id = 0;

                            CYDATO.UISingleton<UIGuildManage>.Instance.DestoryUI();
                        }
                        UpdateGuildName();
                    }
                    break;
                // No work is done for the name bit; the new name arrives through OnReName.
                case Guild_Info_Type.GUILD_INFO_NAME:
                    break;
                case Guild_Info_Type.GUILD_INFO_PRESIDENT_ID:
                    {
                        tData.guild_president_id = param;
                    }
                    break;
                case Guild_Info_Type.GUILD_INFO_PRESIDENT_NAME:
                    {
                        // Text values come from the single string field @params, not from the
                        // integer list.
                        tData.guild_president_name = tRsp.@params;
                    }
                    break;
                case Guild_Info_Type.GUILD_INFO_AUTO_JOIN:
                    {
                        tData.guild_auto_join = param;
                        // Any non-zero value counts as auto join on.
                        CYDATO.UISingleton<UIGuildManage>.Instance.SelectAutoJoin(param == 0 ? false : true);
                    }
                    break;
                case Guild_Info_Type.GUILD_INFO_MEM_CUR:
                    {
                        // The member count shows in both the manage window's base info and the
                        // castle panel of the function window, so both are refreshed.
                        tData.guild_mem_cur = param;
                        CYDATO.UISingleton<UIGuildManage>.Instance.RefreshBaseInfo();
                        CYDATO.UISingleton<UIGuildFunction>.Instance.RefreshInfo(GUILD_BUILD_TYPE.GUILD_BUILD_CASTLE);
                    }
                    break;
                case Guild_Info_Type.GUILD_INFO_MEM_MAX:
                    {
                        // The maximum feeds the same two views as the current count. OnMemData
                        // also uses guild_mem_max as its cap when it stores members.
                        tData.guild_mem_max = param;
                        CYDATO.UISingleton<UIGuildManage>.Instance.RefreshBaseInfo();
                        CYDATO.UISingleton<UIGuildFunction>.Instance.RefreshInfo(GUILD_BUILD_TYPE.GUILD_BUILD_CASTLE);
                    }
                    break;
                case Guild_Info_Type.GUILD_INFO_PUBLIC_NOTICE:
                    {
                        tData.guild_public_notice = tRsp.@params;
                        CYDATO.UISingleton<UIGuildManage>.Instance.RefreshBaseInfo();
                    }
                    break;
                case Guild_Info_Type.GUILD_INFO_RANK_POINT:
                    {
                        tData.guild_rank_point = param;
                    }
                    break;
                case Guild_Info_Type.GUILD_INFO_RANK_PLACE:
                    {
                        tData.guild_rank_place = param;
                    }
                    break;
                case Guild_Info_Type.GUILD_INFO_MONEY:
                    {
                        // Money appears in three windows, and each is refreshed on its own.
                        tData.guild_money = param;
                        CYDATO.UISingleton<UIGuildPresent>.Instance.RefreshInfo();
                        CYDATO.UISingleton<UIGuildFunction>.Instance.RefreshBaseInfo();
                        CYDATO.UISingleton<UIGuildManage>.Instance.RefreshBaseInfo();
                    }
                    break;
                case Guild_Info_Type.GUILD_INFO_DEVELOP:
                    {
                        tData.guild_develop = param;
                        //更新UI
                        CYDATO.UISingleton<UIGuildManage>.Instance.RefreshBaseInfo();
                        CYDATO.UISingleton<UIGuildFunction>.Instance.RefreshBaseInfo();
                    }
                    break;
                case Guild_Info_Type.GUILD_INFO_IMPEACH_ROLE:
                    {
                        tData.guild_impeach_role = param;
                    }
                    break;
                case Guild_Info_Type.GUILD_INFO_GUILD_IMPEACH_TIME:
                    {
                        // The integer list is signed, so the time is cast to the uint field.
                        tData.guild_impeach_time = (uint)param;
                    }
                    break;
            }

            // The loop stops as soon as every integer entry has been consumed. With type 0x3 and
            // param [9], bit 0 takes 9 and bit 1 is never examined. Each set bit that reads a
            // value therefore needs its own entry.
            if (idx >= tRsp.param.Count)
                break;
        }
    }

    /// <summary>
    /// 角色公会数据
    /// </summary>
    /// <param name="msg"></param>
    public void OnRoleData(byte[] msg)
    {
        // Full snapshot of the player's own guild membership. The record is cleared first, and
        // then the scalar fields, the request list and the skill levels are copied in.
        SoulProtocol.Guild_Role_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_Role_rsp>(msg);

        EGuildRole tData = LSingleton<MGuild>.Instance.GetRoleData();
        tData.clear();
        tData.role_id = tRsp.role_id;
        tData.guild_id = tRsp.guild_id;
        tData.pary_times = tRsp.pary_times;
        tData.fortune_value = tRsp.fortune_value;
        tData.present_money_day = tRsp.present_money_day;

        // request_join is used as a set: only the keys matter and every value is 0. Dictionary.Add
        // throws ArgumentException if the message repeats a key.
        for (int i = 0; i < tRsp.request_join.Count; ++i)
        {
            tData.request_join.Add(tRsp.request_join[i], 0);
        }
        for (int i = 0; i < tRsp.skill_data.Count; ++i)
        {
            // Each entry packs skill id and level as id * 100 + level, so a level must stay below
            // 100. For example, 1203 gives skill 12 at level 3. A repeated skill id would make Add
            // throw.
            tData.dict_skill.Add((int)(tRsp.skill_data[i] / 100), (int)(tRsp.skill_data[i] % 100));
        }

        UpdateGuildName();
    }

    /// <summary>
    /// 角色公会信息
    /// </summary>
    /// <param name="msg"></param>
    public void OnRoleInfo(byte[] msg)
    {
        // Uses the same bit mask and param scheme as OnGuildInfo, but here every set bit consumes
        // exactly one integer entry. The changes apply to the player's role record, and for the
        // guild id bit also to the guild record.
        SoulProtocol.Guild_Role_Info_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_Role_Info_rsp>(msg);

        int changeType = tRsp.type;
        int idx = 0;
        int param = 0;

        EGuildRole tRoleData = LSingleton<MGuild>.Instance.GetRoleData();
        EGuild tGuildData = LSingleton<MGuild>.Instance.GetGuildData();
        for (int i = 0; i < 32; ++i)
        {
            // 不是该位
            if (((1 << i) & changeType) == 0)
                continue;

            // 获取改变参数
            param = tRsp.param[idx];
            // The bit position is cast straight to Guild_Role_Info_Type, so the enum values must
            // match the bit numbers the server uses.
            switch ((Guild_Role_Info_Type)i)
            {
                case Guild_Role_Info_Type.GUILD_ROLE_GUILD_ID:
                    {
                        //被请出公会同步数据
                        if (param == 0)
                        {
                            // When the player leaves or is removed from the guild, the guild
                            // snapshot is cleared as well, so the old guild's data is not shown
                            // any more.
                            tGuildData.clear();

                        }
                        // The new id is stored before the branch below reads it back.
                        tRoleData.guild_id = param;

                        if (tRoleData.guild_id == 0)
                        {
                            //创建公会界面
                            CYDATO.UISingleton<UIGuildCreate>.Instance.CustomRefresh();

                            //关闭公会主页
                            CYDATO.UISingleton<UIGuildManage>.Instance.DestoryUI();
                        }
                        else
                        {
                            //自动显示公会名字
                            LSingleton<MGuild>.Instance.m_Autojoin = true;

                            // Joining a guild closes the create/join window. The name and the join
                            // notice follow when OnGuildData arrives and sees m_Autojoin.
                            CYDATO.UISingleton<UIGuildCreate>.Instance.DestoryUI();
                        }
                        // Called in both branches so the actor's displayed guild name follows the
                        // change of membership.
                        UpdateGuildName();
                    }
                    break;
                case Guild_Role_Info_Type.GUILD_ROLE_PARY_TIMES:
                    {
                        //膜拜次数
                        tRoleData.pary_times = param;
                        //更新UI
                        CYDATO.UISingleton<UIGuildBuild>.Instance.RefreshSelfBuff();
                    }
                    break;
                case Guild_Role_Info_Type.GUILD_ROLE_FORTUNE:
                    {
                        //福地界面 
                        tRoleData.fortune_value = param;
                        //更新UI
                        CYDATO.UISingleton<UIGuildManage>.Instance.RefreshBaseInfo();
                        //福地技能面板
                        CYDATO.UISingleton<UIGuildBuild>.Instance.RefreshSkillDetail();
                    }
                    break;
                case Guild_Role_Info_Type.GUILD_ROLE_MONEY_DAY:
                    {
                        //捐献界面
                    }
                    break;
                case Guild_Role_Info_Type.GUILD_ROLE_SKILL_LEVEL:
                    {
                        // Uses the same packing as the skill list in OnRoleData. For example, 507
                        // sets skill 5 to level 7. The indexer adds the key if it is new, and
                        // otherwise overwrites it.
                        int tKey = (int)(param / 100);
                        int tValue = (int)(param % 100);
                        tRoleData.dict_skill[tKey] = tValue;
                        //福地升级界面
                        CYDATO.UISingleton<UIGuildBuild>.Instance.UpSkillLv(tKey);
                        //技能面板
                        CYDATO.UISingleton<UIGuildBuild>.Instance.RefreshSkillDetail(tKey);
                    }
                    break;
                case Guild_Role_Info_Type.GUILD_PRESENT_MONEY_DAY:
                    {
                        //每日可捐次数
                        tRoleData.present_money_day = param;
                        CYDATO.UISingleton<UIGuildPresent>.Instance.RefreshInfo();
                    }
                    break;
                case Guild_Role_Info_Type.GUILD_ROLE_REQUEST_JOIN_ADD:
                    {
                        // Add throws if this key is already in the set, so the server must not
                        // repeat an add.
                        tRoleData.request_join.Add(param, 0);
                        //请求成功
                        LSingleton<CMessageCenter>.Instance.ShowErrorBox("Guild_Request_Succed", true);
                        // The row switches to NO after a request is added and back to YES after it
                        // is removed. The two cases mirror each other.
                        CYDATO.UISingleton<UIGuildCreate>.Instance.ChangeLine(param, JOIN_STATE_TYPE.JOIN_STATE_NO);
                    }
                    break;
                case Guild_Role_Info_Type.GUILD_ROLE_REQUEST_JOIN_DEL:
                    {
                        // Dictionary.Remove returns false for a missing key and does not throw, so
                        // a repeated delete is harmless.
                        tRoleData.request_join.Remove(param);
                        // 请求取消
                        LSingleton<CMessageCenter>.Instance.ShowErrorBox("Guild_Request_Canle", true);
                        CYDATO.UISingleton<UIGuildCreate>.Instance.ChangeLine(param, JOIN_STATE_TYPE.JOIN_STATE_YES);
                    }
                    break;
            }
            // Unlike OnGuildInfo, idx moves forward for every set bit, including bits with no
            // case.
            idx++;
            //超过长度停止
            if (idx >= tRsp.param.Count)
                break;
        }
    }

    /// <summary>
    /// 公会成员数据
    /// </summary>
    /// <param name="msg"></param>
    public void OnMemData(byte[] msg)
    {
        // data_type chooses the target: the member list or the join request list, either as a
        // batch or as one added entry. type tells whether a batch is the first one. A first batch
        // empties the lists before appending.
        EGuild tData = LSingleton<MGuild>.Instance.GetGuildData();

        SoulProtocol.Guild_Mem_Data_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_Mem_Data_rsp>(msg);
        //第一次为 GUILD_MEM_DATA
        GUILD_MEM_DATA_TYPE DataType = (GUILD_MEM_DATA_TYPE)tRsp.data_type;
        //表示使第一次还是加数据
        GUILD_MEM_DATA_TYPE RspType = (GUILD_MEM_DATA_TYPE)tRsp.type;

        switch (DataType)
        {
            case GUILD_MEM_DATA_TYPE.GUILD_MEM_DATA:
                {
                    // Only the first batch resets the dictionary, the list and the count. Later
                    // batches append to what is already there.
                    if (RspType == GUILD_MEM_DATA_TYPE.GUILD_MEM_DATA)
                    {
                        //初始化成员数据
                        tData.dict_mem.Clear();
                        tData.list_mem.Clear();
                        tData.guild_mem_cur = 0;
                    }
                    EGuildMemData tMemData = null;
                    for (int i = 0; i < tRsp.mem.Count; ++i)
                    {
                        //添加新玩家
                        tMemData = new EGuildMemData();
                        tMemData.role_id = tRsp.mem[i].role_id;
                        tMemData.role_name = tRsp.mem[i].role_name;
                        tMemData.join_time = tRsp.mem[i].join_time;
                        tMemData.jobs = (GUILD_JOB_TYPE)tRsp.mem[i].jobs;
                        tMemData.fortune = tRsp.mem[i].fortune;
                        tMemData.off_line_time = tRsp.mem[i].off_line_time;
                        tMemData.level = tRsp.mem[i].level;
                        tMemData.career = tRsp.mem[i].career;
                        tMemData.battle_power = tRsp.mem[i].battle_power;
                        // Duplicate role ids are ignored, and members beyond guild_mem_max are
                        // dropped. guild_mem_max must therefore be set by an earlier snapshot.
                        // With a max of 0, nothing is stored.
                        if (!tData.dict_mem.ContainsKey(tMemData.role_id))
                        {
                            if (tData.dict_mem.Count < tData.guild_mem_max)
                            {
                                tData.dict_mem.Add(tMemData.role_id, tMemData);
                                tData.list_mem.Add(tMemData);
                            }
                        }
                    }
                    // The count is taken from the dictionary, so it matches what was actually
                    // stored rather than what was sent.
                    tData.guild_mem_cur = tData.dict_mem.Count;
                    //请求数据只刷一页
                    if (RspType == GUILD_MEM_DATA_TYPE.GUILD_REQUES_DATA && tData.list_mem.Count > 0)
                    {
                        // Sorting and the page refresh happen only when type is GUILD_REQUES_DATA
                        // and the list is non-empty. Batches with any other type leave list_mem in
                        // arrival order.
                        tData.list_mem.Sort(EGuild.MemSortFun);

                        //当前页刷新
                        CYDATO.UISingleton<UIGuildManage>.Instance.RefreshSelectPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER);
                    }
                }
                break;
            case GUILD_MEM_DATA_TYPE.GUILD_MEM_DATA_ADD:
                {
                    //添加新玩家
                    EGuildMemData tMemData = new EGuildMemData();
                    tMemData = new EGuildMemData();
                    // A single-entry add reads only mem[0], so the message must carry at least one
                    // member.
                    tMemData.role_id = tRsp.mem[0].role_id;
                    tMemData.role_name = tRsp.mem[0].role_name;
                    tMemData.join_time = tRsp.mem[0].join_time;
                    tMemData.jobs = (GUILD_JOB_TYPE)tRsp.mem[0].jobs;
                    tMemData.fortune = tRsp.mem[0].fortune;
                    tMemData.off_line_time = tRsp.mem[0].off_line_time;
                    tMemData.level = tRsp.mem[0].level;
                    tMemData.battle_power = tRsp.mem[0].battle_power;
                    //如果存在未处理的这条数据继续
                    if (!tData.dict_mem.ContainsKey(tMemData.role_id))
                    {
                        //清理请求数据
                        if (tData.dict_mem.Count < tData.guild_mem_max)
                        {
                            tData.dict_mem.Add(tMemData.role_id, tMemData);
                            tData.list_mem.Add(tMemData);
                        }
                    }

                    // The add goes through the same duplicate check and cap as a batch, and then
                    // the list is re-sorted and the views are refreshed.
                    tData.guild_mem_cur = tData.dict_mem.Count;
                    //排序
                    tData.list_mem.Sort(EGuild.MemSortFun);
                    //基础信息刷新
                    CYDATO.UISingleton<UIGuildManage>.Instance.RefreshBaseInfo();
                    //当前页刷新
                    CYDATO.UISingleton<UIGuildManage>.Instance.RefreshSelectPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER);
                }
                break;
            case GUILD_MEM_DATA_TYPE.GUILD_REQUES_DATA:
                {
                    if (RspType == GUILD_MEM_DATA_TYPE.GUILD_MEM_DATA)
                    {
                        //初始化成员数据
                        tData.dict_req_mem.Clear();
                        tData.list_req_mem.Clear();
                        // Request batches follow the same reset rule, but the request list has no
                        // size cap.
                        tData.guild_request_cur = 0;
                    }

                    EGuildMemData tMemData = null;
                    for (int i = 0; i < tRsp.mem.Count; ++i)
                    {
                        //添加新玩家
                        tMemData = new EGuildMemData();
                        tMemData.role_id = tRsp.mem[i].role_id;
                        tMemData.role_name = tRsp.mem[i].role_name;
                        tMemData.join_time = tRsp.mem[i].join_time;
                        tMemData.jobs = (GUILD_JOB_TYPE)tRsp.mem[i].jobs;
                        tMemData.fortune = tRsp.mem[i].fortune;
                        tMemData.off_line_time = tRsp.mem[i].off_line_time;
                        tMemData.level = tRsp.mem[i].level;
                        tMemData.battle_power = tRsp.mem[i].battle_power;
                        //已经请求进入列表里的玩家不重复添加
                        if (!tData.dict_req_mem.ContainsKey(tMemData.role_id))
                        {
                            tData.dict_req_mem.Add(tMemData.role_id, tMemData);
                            tData.list_req_mem.Add(tMemData);
                            // The count is updated inside the guard, so it only changes when a new
                            // request is stored.
                            tData.guild_request_cur = tData.dict_req_mem.Count;
                        }
                    }

                    //当前页刷新
                    if (RspType == GUILD_MEM_DATA_TYPE.GUILD_REQUES_DATA)
                    {
                        // The request page is redrawn only for batches whose type is
                        // GUILD_REQUES_DATA.
                        CYDATO.UISingleton<UIGuildManage>.Instance.RefreshSelectPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_REQUEST);
                    }
                }
                break;
            case GUILD_MEM_DATA_TYPE.GUILD_REQUES_DATA_ADD:
                {
                    //添加新玩家
                    EGuildMemData tMemData = new EGuildMemData();
                    tMemData = new EGuildMemData();
                    tMemData.role_id = tRsp.mem[0].role_id;
                    tMemData.role_name = tRsp.mem[0].role_name;
                    tMemData.join_time = tRsp.mem[0].join_time;
                    tMemData.jobs = (GUILD_JOB_TYPE)tRsp.mem[0].jobs;
                    tMemData.fortune = tRsp.mem[0].fortune;
                    tMemData.off_line_time = tRsp.mem[0].off_line_time;
                    tMemData.level = tRsp.mem[0].level;
                    tMemData.battle_power = tRsp.mem[0].battle_power;
                    //如果存在未处理的这条数据继续
                    if (!tData.dict_req_mem.ContainsKey(tMemData.role_id))
                    {
                        // The request tip is raised only for a request that was not already
                        // listed. OnMemInfo clears the tip when the last request is removed.
                        tData.dict_req_mem.Add(tMemData.role_id, tMemData);
                        tData.list_req_mem.Add(tMemData);
                        tData.guild_request_cur = tData.dict_req_mem.Count;

                        //提示音
                        LSingleton<CTip>.Instance.ToSetTip(EN_TIP_TYPE.guild_request,true);
                    }



                    //当前页刷新
                    CYDATO.UISingleton<UIGuildManage>.Instance.RefreshSelectPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_REQUEST);
                }
                break;
        }
    }

    /// <summary>
    /// 公会成员信息
    /// </summary>
    /// <param name="msg"></param>
    public void OnMemInfo(byte[] msg)
    {
        // Applies changes to the single member named by role_id. It uses the same bit mask and
        // param scheme, and every set bit consumes one entry.
        EGuild tData = LSingleton<MGuild>.Instance.GetGuildData();

        SoulProtocol.Guild_Mem_Info_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_Mem_Info_rsp>(msg);

        //角色编号
        uint roleid = tRsp.role_id;

        //改变类型 
        int changeType = tRsp.type;
        int idx = 0;
        int param = 0;

        for (int i = 0; i < 32; ++i)
        {
            if (((1 << i) & changeType) == 0)
                continue;

            // Every case below is a no-op for a role id that is not in the relevant dictionary.
            param = tRsp.param[idx];

            switch ((Guild_Mem_Info_Type)i)
            {
                case Guild_Mem_Info_Type.GUILD_MEM_INFO_DEL:
                    {
                        EGuildMemData mem;
                        // The member is removed from both the list and the dictionary so the two
                        // stay in step. The list is then re-sorted and the page redrawn.
                        if (tData.dict_mem.TryGetValue(roleid, out mem))
                        {
                            tData.list_mem.Remove(mem);
                            tData.dict_mem.Remove(roleid);
                            tData.list_mem.Sort(EGuild.MemSortFun);
                            CYDATO.UISingleton<UIGuildManage>.Instance.RefreshSelectPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER);
                        }
                    }
                    break;
                case Guild_Mem_Info_Type.GUILD_MEM_INFO_LEVEL:
                    {
                        EGuildMemData mem;
                        // The level is stored but the list is not re-sorted, and no page is
                        // refreshed.
                        if (tData.dict_mem.TryGetValue(roleid, out mem))
                        {
                            mem.level = (uint)param;
                        }
                    }
                    break;
                case Guild_Mem_Info_Type.GUILD_MEM_INFO_OFF_TIME:
                    {
                        EGuildMemData mem;
                        if (tData.dict_mem.TryGetValue(roleid, out mem))
                        {
                            mem.off_line_time = (uint)param;
                        }
                    }
                    break;
                case Guild_Mem_Info_Type.GUILD_MEM_INFO_JOB:
                    {
                        EGuildMemData mem;
                        if (tData.dict_mem.TryGetValue(roleid, out mem))
                        {
                            //角色自己的职位变化
                            if (roleid == LSingleton<MRole>.Instance.eRole.id)
                            {
                                // The job page changes only when the player's own job crosses the
                                // boundary at 1. For example, going from job 2 to job 1 switches
                                // to the member page, and going from job 1 to job 3 switches to
                                // the request page.
                                if ((int)mem.jobs > 1 &&
                                   param <= 1)
                                {
                                    CYDATO.UISingleton<UIGuildManage>.Instance.SetJobPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER);
                                }
                                else if ((int)mem.jobs <= 1 &&
                                  param > 1)
                                {
                                    CYDATO.UISingleton<UIGuildManage>.Instance.SetJobPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_REQUEST);
                                }
                            }

                            // This assignment must come after the comparison above, which needs
                            // the old job value.
                            mem.jobs = (GUILD_JOB_TYPE)param;
                            tData.list_mem.Sort(EGuild.MemSortFun);
                            CYDATO.UISingleton<UIGuildManage>.Instance.RefreshSelectPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER);
                        }
                    }
                    break;
                case Guild_Mem_Info_Type.GUILD_MEM_INFO_FORTUNE:
                    {
                        EGuildMemData mem;
                        if (tData.dict_mem.TryGetValue(roleid, out mem))
                        {
                            mem.fortune = (uint)param;
                            tData.list_mem.Sort(EGuild.MemSortFun);
                            CYDATO.UISingleton<UIGuildManage>.Instance.RefreshSelectPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER);
                        }
                    }
                    break;
                case Guild_Mem_Info_Type.GUILD_MEM_INFO_ALL_FORTUNE:
                    {
                        // A guild-wide fortune change is added to the player's own fortune_value
                        // and to every member in the dictionary.
                        EGuildRole roleData = LSingleton<MGuild>.Instance.GetRoleData();
                        roleData.fortune_value += param;

                        foreach (var tMem in tData.dict_mem.Values)
                        {
                            tMem.fortune += (uint)param;
                        }

                        CYDATO.UISingleton<UIGuildManage>.Instance.RefreshBaseInfo();
                        CYDATO.UISingleton<UIGuildManage>.Instance.RefreshSelectPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER);
                    }
                    break;
                case Guild_Mem_Info_Type.GUILD_REQUEST_MEM_DEL:
                    {
                        EGuildMemData mem;
                        // Removes a join request from both request collections, keeping them in
                        // step.
                        if (tData.dict_req_mem.TryGetValue(roleid, out mem))
                        {
                            tData.list_req_mem.Remove(mem);
                            tData.dict_req_mem.Remove(roleid);
                            // When the last request is gone, the tip raised in OnMemData is
                            // cleared.
                            if (tData.dict_req_mem.Count == 0)
                            {
                                //提示音取消
                                LSingleton<CTip>.Instance.ToSetTip(EN_TIP_TYPE.guild_request,false);
                            }

                            CYDATO.UISingleton<UIGuildManage>.Instance.RefreshSelectPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_REQUEST);
                        }
                    }
                    break;
            }
            // idx advances for every set bit, and the loop stops once the list is used up.
            idx++;
            if (idx >= tRsp.param.Count)
                break;
        }
    }

    /// <summary>
    /// 公会昶表数据
    /// </summary>
    /// <param name="msg"></param>
    public void OnGuildPageData(byte[] msg)
    {
        // Fills the world guild list. A page message stores the paging state and appends its
        // guilds. An add message does not insert locally; it asks the server for the list again.
        SoulProtocol.Guild_Page_Data_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_Page_Data_rsp>(msg);
        GUILD_WORLD_DATA_TYPE pageType = (GUILD_WORLD_DATA_TYPE)tRsp.page_type;
        if (pageType == GUILD_WORLD_DATA_TYPE.GUILD_WORLD_TYPE_PAGE)
        {
            LSingleton<MGuild>.Instance.curPage = tRsp.cur_page;
            LSingleton<MGuild>.Instance.maxPage = tRsp.max_page;
            EWorldGuild tGuildData = null;
            // Page 0 starts a fresh listing. The stored guilds and the guilds shown in both
            // windows are cleared before the new entries are appended.
            if (LSingleton<MGuild>.Instance.curPage == 0)
            {
                LSingleton<MGuild>.Instance.clearGuild();
                //清掉输入面板数据
                CYDATO.UISingleton<UIGuildCreate>.Instance.ClearShowGuild();

                CYDATO.UISingleton<UIGuildManage>.Instance.ClearShowGuild();
            }
            for (int i = 0; i < tRsp.page_data.Count; ++i)
            {
                tGuildData = new EWorldGuild();
                tGuildData.guild_id = tRsp.page_data[i].guild_id;
                tGuildData.guild_name = tRsp.page_data[i].guild_name;
                tGuildData.president_id = tRsp.page_data[i].guild_president_id;
                tGuildData.president_name = tRsp.page_data[i].guild_president_name;
                tGuildData.guild_level = tRsp.page_data[i].guild_level;
                tGuildData.mem_max = tRsp.page_data[i].mem_max;
                tGuildData.mem_cur = tRsp.page_data[i].mem_cur;

                tGuildData.guild_rank_place = tRsp.page_data[i].guild_rank_place;
                tGuildData.guild_rank_point = tRsp.page_data[i].guild_rank_point;
                tGuildData.guild_rank_grade = tRsp.page_data[i].guild_rank_grade;


                tGuildData.guild_camp_level = tRsp.page_data[i].guild_camp_lv;
                tGuildData.guild_palace_level = tRsp.page_data[i].guild_palace_lv;
                tGuildData.guild_altar_level = tRsp.page_data[i].guild_altar_lv;

                // Later pages append to what earlier pages stored.
                LSingleton<MGuild>.Instance.addGuild(tGuildData);
            }

            // The whole stored list is re-sorted after each page, so the order covers every page
            // received so far.
            LSingleton<MGuild>.Instance.SortGuild();

            CYDATO.UISingleton<UIGuildCreate>.Instance.CustomRefresh();
            CYDATO.UISingleton<UIGuildManage>.Instance.RefreshSelectPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_WORLD_GUILD);
        }
        else if (pageType == GUILD_WORLD_DATA_TYPE.GUILD_WORLD_TYPE_ADD)
        {
            EWorldGuild tGuildData = new EWorldGuild();
            tGuildData = new EWorldGuild();
            tGuildData.guild_id = tRsp.page_data[0].guild_id;
            tGuildData.guild_name = tRsp.page_data[0].guild_name;
            tGuildData.president_id = tRsp.page_data[0].guild_president_id;
            tGuildData.president_name = tRsp.page_data[0].guild_president_name;
            tGuildData.guild_level = tRsp.page_data[0].guild_level;
            tGuildData.mem_max = tRsp.page_data[0].mem_max;
            tGuildData.mem_cur = tRsp.page_data[0].mem_cur;
            tGuildData.guild_rank_grade = tRsp.page_data[0].guild_rank_grade;

            tGuildData.guild_camp_level = tRsp.page_data[0].guild_camp_lv;
            tGuildData.guild_palace_level = tRsp.page_data[0].guild_palace_lv;
            tGuildData.guild_altar_level = tRsp.page_data[0].guild_altar_lv;

            // The add case refreshes the list by requesting the page operation from the server.
            CGuild.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_PAGE);
        }
    }

    /// <summary>
    /// 公会昶表数据信息
    /// </summary>
    /// <param name="msg"></param>
    public void OnGuildPageInfo(byte[] msg)
    {
        // Only the delete bit has any effect, and it re-requests the world list page. idx counts
        // set bits only to stop the loop; the integer values are never read.
        SoulProtocol.Guild_Page_Info_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_Page_Info_rsp>(msg);

        int changeType = tRsp.type;
        int idx = 0;

        for (int i = 0; i < 32; ++i)
        {
            if (((1 << i) & changeType) == 0)
                continue;

            GUILD_WORLD_INFO_TYPE type = (GUILD_WORLD_INFO_TYPE)i;
            switch (type)
            {
                case GUILD_WORLD_INFO_TYPE.GUILD_WORLD_INFO_DEL:
                    {
                        CGuild.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_PAGE);
                    }
                    break;
            }
            ++idx;
            if (idx >= tRsp.param.Count)
                break;
        }
    }

    /// <summary>
    /// 公会建筑信息
    /// </summary>
    /// <param name="msg"></param>
    public void OnGuildBuildData(byte[] msg)
    {
        // Full snapshot of the guild buildings. The levels are copied, and the task, buff, skill
        // and alloc data are replaced.
        SoulProtocol.Guild_Build_Data_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_Build_Data_rsp>(msg);
        EGuild tData = LSingleton<MGuild>.Instance.GetGuildData();

        tData.guild_castle_lv = tRsp.castle_lv;    //公会领地等级
        tData.guild_camp_lv = tRsp.camp_lv;     //公会大厅等级
        tData.guild_altar_lv = tRsp.altar_lv;   //膜拜坛等级
        tData.guild_palace_lv = tRsp.palace_lv;  //福地等级
        tData.guild_pary_max = tRsp.pary_max;      //膜拜坛膜拜次膜
        tData.guild_task_data.Clear();
        tData.exchange = tRsp.exchange;        ///兑换加成点
        for (int i = 0; i < tRsp.task_data.Count; ++i)
        {
            guild_task_data task_data = new guild_task_data();
            task_data.task_id = tRsp.task_data[i].task_id;         //膜拜任务数据
            task_data.bGet = tRsp.task_data[i].bGet;            //是否领取 0未领取 1已领取
            task_data.target_num = tRsp.task_data[i].target_num;  //当前完成量
            // Tasks are keyed by task_id, and Add throws if an id repeats. OnGuildBuildInfo looks
            // tasks up by this key.
            tData.guild_task_data.Add(task_data.task_id, task_data);
        }
        tData.guild_buff_data.Clear();                              //膜拜BUFF数据
        for (int i = 0; i < tRsp.buff_data.Count; ++i)
        {
            // guild_buff_data is used as a set keyed by buff id, with every value 0.
            tData.guild_buff_data.Add(tRsp.buff_data[i], 0);
        }

        tData.guild_skill_data = tRsp.skill_data;   //福地技能界面W
        tData.alloc_item = tRsp.alloc_item;      //福地物品奖励
        tData.alloc_record = tRsp.alloc_record;       //福地

        // Records are ordered oldest first by time. Records added later in OnGuildBuildInfo take
        // the current local time and are appended at the end.
        tData.alloc_record.Sort((x, y) => x.time.CompareTo(y.time));
    }
    /// <summary>
    /// 公会建筑信息
    /// </summary>
    /// <param name="msg"></param>
    public void OnGuildBuildInfo(byte[] msg)
    {
        // Partial building update. data (nKey) names the task, buff or item that a change refers
        // to, and arg carries text for alloc records. Every set bit consumes one entry of param.
        SoulProtocol.Guild_Build_Info_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_Build_Info_rsp>(msg);

        EGuild tData = LSingleton<MGuild>.Instance.GetGuildData();

        int nKey = tRsp.data;
        int changeType = tRsp.type;
        int idx = 0;
        int param = 0;
        string arg = tRsp.arg;
        for (int i = 0; i < 32; ++i)
        {
            // 不是该位
            if (((1 << i) & changeType) == 0)
                continue;

            // 获取改变参数
            param = tRsp.param[idx];
            switch ((Guild_Build_Info_Type)i)
            {
                // A building level change closes the function window, plays the upgrade effect at
                // that building's fixed world position, and then updates the building's displayed
                // name.
                case Guild_Build_Info_Type.BUILD_INFO_CASTLE_LV:
                    {
                        //刷新等级
                        tData.guild_castle_lv = param;
                        //关闭升级界面
                        CYDATO.UISingleton<UIGuildFunction>.Instance.DestoryUI();
                        //播放特效
                        PlayUpgradeFx(GUILD_BUILD_TYPE.GUILD_BUILD_CASTLE, new Vector3(8.19f, 0f, -1.29f));
                        //刷新建筑显示
                        CYDATO.UISingleton<UIGuildFunction>.Instance.UpdateBuildName(GUILD_BUILD_TYPE.GUILD_BUILD_CASTLE);
                    }
                    break;
                case Guild_Build_Info_Type.BUILD_INFO_CAMP_LV:
                    {
                        //刷新等级
                        tData.guild_camp_lv = param;
                        CYDATO.UISingleton<UIGuildFunction>.Instance.DestoryUI();
                        PlayUpgradeFx(GUILD_BUILD_TYPE.GUILD_BUILD_CAMP, new Vector3(6.33f, 0f, -0.46f));
                        CYDATO.UISingleton<UIGuildFunction>.Instance.UpdateBuildName(GUILD_BUILD_TYPE.GUILD_BUILD_CAMP);
                    }
                    break;
                case Guild_Build_Info_Type.BUILD_INFO_ALTAR_LV:
                    {
                        //刷新等级
                        tData.guild_altar_lv = param;
                        //刷新buff列表
                        tData.guild_buff_data.Clear();
                        // An altar upgrade also empties the buff set before the window closes and
                        // the effect plays.
                        CYDATO.UISingleton<UIGuildFunction>.Instance.DestoryUI();
                        PlayUpgradeFx(GUILD_BUILD_TYPE.GUILD_BUILD_ALTAR, new Vector3(2.65f, 0f, 2.08f));
                        CYDATO.UISingleton<UIGuildFunction>.Instance.UpdateBuildName(GUILD_BUILD_TYPE.GUILD_BUILD_ALTAR);
                    }
                    break;
                case Guild_Build_Info_Type.BUILD_INFO_PALACE_LV:
                    {
                        //刷新等级
                        tData.guild_palace_lv = param;
                        CYDATO.UISingleton<UIGuildFunction>.Instance.DestoryUI();
                        PlayUpgradeFx(GUILD_BUILD_TYPE.GUILD_BUILD_PALACE, new Vector3(-5.85f, 0f, -3.1f));
                        CYDATO.UISingleton<UIGuildFunction>.Instance.UpdateBuildName(GUILD_BUILD_TYPE.GUILD_BUILD_PALACE);
                    }
                    break;
                case Guild_Build_Info_Type.BUILD_INFO_TASK_NUM:
                    {
                        // Task changes for an id that is not in the snapshot are ignored.
                        if (tData.guild_task_data.ContainsKey(nKey))
                        {
                            var task_data = tData.guild_task_data[nKey];
                            task_data.target_num = param;
                            //刷新任务
                            CYDATO.UISingleton<UIGuildBuild>.Instance.RefreshTask(task_data.task_id);
                        }
                    }
                    break;
                case Guild_Build_Info_Type.BUILD_INFO_TASK_GET:
                    {
                        if (tData.guild_task_data.ContainsKey(nKey))
                        {
                            var task_data = tData.guild_task_data[nKey];
                            // bGet holds the claimed flag: 0 means not claimed and 1 means
                            // claimed.
                            task_data.bGet = param;
                            //刷新任务
                            CYDATO.UISingleton<UIGuildBuild>.Instance.RefreshTask(task_data.task_id);
                        }
                    }
                    break;
                case Guild_Build_Info_Type.BUILD_INFO_SKILL:
                    {
                        //刷新等级
                        tData.guild_skill_data = param;
                        //刷新总福地等级
                        CYDATO.UISingleton<UIGuildBuild>.Instance.UpSkillMax();
                    }
                    break;
                case Guild_Build_Info_Type.BUILD_INFO_BUFF:
                    {
                        // The indexer adds the buff id to the set if it is new.
                        tData.guild_buff_data[(uint)nKey] = 0;
                        //更新自己的BUFF
                        CYDATO.UISingleton<UIGuildBuild>.Instance.RefreshSelfBuff();
                    }
                    break;
                case Guild_Build_Info_Type.BUILD_INFO_EXCHANGE:
                    {
                        tData.exchange = (uint)param;
                        //刷新增加点
                        CYDATO.UISingleton<UIGuildBuild>.Instance.RefreshExchangePoint();
                    }
                    break;
                case Guild_Build_Info_Type.BUILD_INFO_ALLOC:
                    {
                        // IsFind stays true until an item with id nKey is found. Here true means
                        // no match, so a new entry must be added.
                        bool IsFind = true;
                        SoulProtocol.guild_alloc_item del_item = null;
                        foreach (var i1 in tData.alloc_item)
                        {
                            if ((int)i1.itemid == nKey)
                            {
                                i1.amount = (uint)param;
                                IsFind = false;

                                // An amount of 0 marks the item for removal, but it is only
                                // removed after the loop.
                                if (i1.amount == 0)
                                    del_item = i1;

                                break;
                            }
                        }
                        // An unmatched id is appended with the sent amount.
                        if (IsFind)
                        {
                            SoulProtocol.guild_alloc_item item = new SoulProtocol.guild_alloc_item();
                            item.itemid = (uint)nKey;
                            item.amount = (uint)param;
                            tData.alloc_item.Add(item);
                        }
                        // Removal waits until the foreach has ended, because changing the
                        // collection while it is being enumerated would invalidate the enumerator.
                        if (null != del_item)
                        {
                            tData.alloc_item.Remove(del_item);
                        }

                        //刷新物品
                        CYDATO.UISingleton<UIGuildBuild>.Instance.RefreshAlloc();
                    }
                    break;
                case Guild_Build_Info_Type.BUILD_INFO_ALLOC_RECORD:
                    {
                        SoulProtocol.guild_alloc_record record = new SoulProtocol.guild_alloc_record();
                        // The time comes from the client's local clock, not from the server.
                        record.time = (uint)LUtil.GetLocalTimestamp();

                        string[] names = arg.Split('&');
                        // arg must hold exactly two names separated by '&'. For example, "A&B"
                        // gives alcnick "A" and memnick "B". Any other count leaves both names
                        // unset.
                        if (null != names && 2 == names.Length)
                        {
                            record.alcnick = names[0];
                            record.memnick = names[1];
                        }
                        record.amount = (uint)param;
                        record.itemid = (uint)nKey;
                        tData.alloc_record.Add(record);

                        //刷新记录
                        CYDATO.UISingleton<UIGuildBuild>.Instance.AddAllocRecord(record);
                    }
                    break;
            }
            // idx moves forward for every set bit, and the loop stops once param is used up.
            idx++;
            //超过长度停止
            if (idx >= tRsp.param.Count)
                break;
        }
    }
	AssetHandler m_UpgradeFx;
	/// <summary>
	/// Finds the scene object for the building by a fixed name and plays an effect parented to it.
	/// It returns early if the object is missing or the building type has no mapping. Only one
	/// upgrade effect is live at a time: the previous one is despawned first.
	/// </summary>
	public void PlayUpgradeFx(GUILD_BUILD_TYPE build,Vector3 pos)
	{
		GameObject obj = null;
		if(build == GUILD_BUILD_TYPE.GUILD_BUILD_CASTLE)
		{
			obj = GameObject.Find("Alliance_GuildCastle001");
		}
		else if(build == GUILD_BUILD_TYPE.GUILD_BUILD_CAMP)
		{
			obj = GameObject.Find("Alliance_GuildCamp001");
		}
		else if(build == GUILD_BUILD_TYPE.GUILD_BUILD_PALACE)
		{
			obj = GameObject.Find("Alliance_GuildPalace001");
		}
		else if(build == GUILD_BUILD_TYPE.GUILD_BUILD_ALTAR)
		{
			obj = GameObject.Find("Alliance_GuildAltar001");
		}

		if(obj == null)
			return;
		
		// m_UpgradeFx is non-null only while an effect is live, because OnDestroyFx resets it.
		if (null != m_UpgradeFx)
		{
			AssetManager<FxManager>.Instance.ReqDespawn(m_UpgradeFx);
		}
        
		Transform parent = null;
		if (null != obj)
		{
			parent = obj.transform;
		}
		// pos is passed together with the building's transform as the parent. The success callback
		// resizes the effect, and the destroy callback clears the stored handle.
		m_UpgradeFx = AssetManager<FxManager>.Instance.ReqEasySpawn(34, pos, Vector3.zero, parent, OnUpgradeFxCallBack, null, OnDestroyFx);
	}
	void OnUpgradeFxCallBack(AssetHandler handler)
	{
		// The size is applied only when the load succeeded.
		if (handler.IsSucc())
		{
			AssetManager<FxManager>.Instance.SetSize(handler.Xform, 20);
		}
	}

	public void OnDestroyFx(AssetHandler handler)
	{
		// Clearing the handle stops a later PlayUpgradeFx from despawning an effect that has
		// already been freed.
		m_UpgradeFx = null;
	}

    /// <summary>
    /// 错误信息
    /// </summary>
    /// <param name="msg"></param>
    public void OnGuildError(byte[] msg)
    {
        // Turns guild error codes into messages. The code treats two values specially and handles
        // every other value generically.
        SoulProtocol.Guild_Error_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_Error_rsp>(msg);

		// For type 22, the code shows the Guild_Create_Succed message formatted with the stored
		// guild name, and opens the manage window instead of showing an error.
		if (tRsp.type == 22) {
			//打开公会主界面
			EGuild data = LSingleton<MGuild> .Instance.GetGuildData ();
			if (data != null) {
				string txt = string.Format (LSingleton<MCsv> .Instance.Str ("Guild_Create_Succed"), data.guild_name);
				LSingleton<UIErrorTips> .Instance.CreateMessageWindow (txt, false, 1.5f);
			}
			CYDATO.UISingleton<UIGuildManage>.Instance.CreateUI ();
		}
     	else
        {
			// For type 37, the role detail window and its tips are closed before the error is
			// shown.
			if (tRsp.type == 37)
			{
				//公会满员删除详情界面
				CYDATO.UISingleton<UIRoleDetail>.Instance.DestoryUI();
				CYDATO.TipsSingleton<UIRoleDetailTips>.Instance.DestoryUI();
			}

            // The message key is built from the code. For example, type 5 looks up
            // "Guild_Error_5".
            LSingleton<CMessageCenter>.Instance.ShowErrorBox("Guild_Error_" + tRsp.type, true);
		}
    }

    /// <summary>
    /// 公会全部记录
    /// </summary>
    public void OnGuildRecordData(byte[] msg)
    {
        // Appends records to two capped lists: present records and building records.
        EGuild tData = LSingleton<MGuild>.Instance.GetGuildData();

        SoulProtocol.Guild_Record_Data_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Guild_Record_Data_rsp>(msg);

        for (int i = 0; i < tRsp.record_data.Count; ++i)
        {
            guild_record_data record = new guild_record_data();
            record.type_id = (GUILD_RECORD_DATA)tRsp.record_data[i].type_id;
            record.data_type = tRsp.record_data[i].data_type;
            record.data_value = tRsp.record_data[i].data_value;
            record.role_id = (uint)tRsp.record_data[i].role_id;
            record.role_name = tRsp.record_data[i].role_name;
            record.time = tRsp.record_data[i].time;

            if (record.type_id == GUILD_RECORD_DATA.RECORD_TYPE_PRESENT)
            {
                // When a list reaches 40 entries, its oldest 20 are dropped before the new one is
                // added. So 40 entries become 20, then 21. The window redraws from scratch only
                // when this trim happens.
                if (tData.present_record_data.Count >= 40)
                {
                    tData.present_record_data.RemoveRange(0, 20);
                    //刷新界面
                    CYDATO.UISingleton<UIGuildPresent>.Instance.RefreshRecord();
                }
                tData.present_record_data.Add(record);
                //添加记录
                CYDATO.UISingleton<UIGuildPresent>.Instance.AddRecord(record);
            }
            else
            {
                // Building records use the same 40 and 20 rule and have their own window.
                if (tData.building_record_data.Count >= 40)
                {
                    tData.building_record_data.RemoveRange(0, 20);
                    //刷新界面
                    CYDATO.UISingleton<UIGuildBuild>.Instance.RefreshParyRecord();
                }
                tData.building_record_data.Add(record);
                //添加记录
                CYDATO.UISingleton<UIGuildBuild>.Instance.AddParyRecord(record);
            }
        }
    }

    // 公会祈祷增加时buff通知 
    public void OnAddBuff(byte[] msg)
    {
        // Stores the player's active guild buff and marks the buff state as InBuff.
        SoulProtocol.Buff_Add_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Buff_Add_rsp>(msg);

        EGuildRole tRoleData = LSingleton<MGuild>.Instance.GetRoleData();
        tRoleData.tBuffData.buff_id = tRsp.buff_id;
        tRoleData.tBuffData.buff_start_time = tRsp.buff_start_time;
        tRoleData.tBuffData.buff_dur_time = tRsp.buff_dur_time;
        tRoleData.tBuffState = GuildBuffState.InBuff;
        CYDATO.UISingleton<UIGuildBuild>.Instance.RefreshSelfBuff(tRoleData.tBuffData.buff_id);
    }

    public void OnDelBuff(byte[] msg)
    {
        SoulProtocol.Buff_Del_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Buff_Del_rsp>(msg);
        EGuildRole tRoleData = LSingleton<MGuild>.Instance.GetRoleData();
        // Only the buff currently held is cleared, which moves the state to InCD. A delete for any
        // other id only logs.
        if (tRoleData.tBuffData.buff_id == tRsp.buff_id)
        {
            tRoleData.tBuffData.buff_id = 0;
            tRoleData.tBuffData.buff_start_time = 0;
            tRoleData.tBuffData.buff_dur_time = 0;
            tRoleData.tBuffState = GuildBuffState.InCD;
            CYDATO.UISingleton<UIGuildBuild>.Instance.RefreshSelfBuff();
        }
        LUtil.Log("--------------联盟buff取消-----------------" + tRsp.buff_id);
    }

    public void OnCDBuff(byte[] msg)
    {
        SoulProtocol.Buff_CD_rsp tRsp = ProtobufNet.Deserialize<SoulProtocol.Buff_CD_rsp>(msg);
        EGuildRole tRoleData = LSingleton<MGuild>.Instance.GetRoleData();
        // begin true starts the cooldown (InCD), and begin false ends it (Idle). Either way, the
        // timing fields below are stored.
        if (tRsp.begin == true)
        {
            tRoleData.tBuffState = GuildBuffState.InCD;
            LUtil.Log("-------------------公会祈祷开启冷却时间-----------------" + tRsp.start_time.ToString() + "持续时间" + tRsp.last_time.ToString());
        }
        else
        {
            tRoleData.tBuffState = GuildBuffState.Idle;
            LUtil.Log("-------------------公户祈祷冷却时间结束----------------");
        }
        tRoleData.tBuffCD.begin = tRsp.begin;
        tRoleData.tBuffCD.statr_time = tRsp.start_time;
        tRoleData.tBuffCD.last_time = tRsp.last_time;
        CYDATO.UISingleton<UIGuildBuild>.Instance.RefreshSelfBuff();
    }

  //  公会建筑操作返回
   public void OnBuildOP(byte[] msg)
   {

   }

    #endregion

    #region 操作
    /// <summary>
    /// 公会操作
    /// </summary>
    /// <param name="nParam">项目波</param>
    /// <param name="sParams">字符串项目</param>
    public void SendGuildOp(OP_GUILD_TYPE nType, int nParam = 0, string sParams = "")
    {
        // Sends a generic guild operation. The integer and string arguments default to 0 and ""
        // for operations that need no value.
        SoulProtocol.Guild_Operator_req tReq = new SoulProtocol.Guild_Operator_req();
        tReq.type = (int)nType;
        tReq.param = nParam;
        tReq.@params = sParams;
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.Guild_Operator_req>(tReq, SMsgDefine.MSG_GUILD_OPERATOR);
    }

    /// <summary>
    /// 公会成员操作
    /// </summary>
    /// <param name="nMemId">成员编号</param>
    public void SendMemOp(OP_GUILD_MEM_TYPE nType, int nMemId = 0, int nParam = 0)
    {
        // Sends an operation on one member, identified by nMemId.
        SoulProtocol.Guild_Mem_Operator_req tReq = new SoulProtocol.Guild_Mem_Operator_req();
        tReq.type = (int)nType;
        tReq.mem_id = nMemId;
        tReq.param = nParam;
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.Guild_Mem_Operator_req>(tReq, SMsgDefine.MSG_GUILD_MEM_OPERATOR);
    }

    /// <summary>
    /// 公会建筑操作
    /// </summary>
    public void SendBuildOp(SoulProtocol.OP_GUILD_BUILD_TYPE nType, int nParam = 0, int nData = 0, string arg = "")
    {
        // Sends a building operation with two integers and a text argument, matching the data and
        // arg fields that OnGuildBuildInfo reads back.
        SoulProtocol.Guild_Build_Operator_req tReq = new SoulProtocol.Guild_Build_Operator_req();
        tReq.type = (int)nType;
        tReq.param = nParam;
        tReq.data = nData;
        tReq.arg = arg;
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.Guild_Build_Operator_req>(tReq, SMsgDefine.MSG_GUILD_BUILD_OPERATOR);
    }

    #endregion
    #region 场景

    // 初始化场景
    public void InitGuildScene()
    {
        // Labels the guild buildings in the scene. Each model object found by name gets a fresh
        // UINpcShow whose title shows the building name and level.
        GameObject GuildBuildObj = null;
        EGuild tData = LSingleton<MGuild>.Instance.GetGuildData();
        string[] buildName = LSingleton<MCsv>.Instance.Str("Guild_Build_Name").Split('/');
        string[] modelName = LSingleton<MCsv>.Instance.Str("Guild_Build_Model_Name").Split('/');
        // The order here (castle, camp, altar, palace) must match the order of names in both
        // '/'-separated CSV strings.
        int[] buildLv = new int[] { tData.guild_castle_lv, tData.guild_camp_lv, tData.guild_altar_lv, tData.guild_palace_lv };
        Vector3[] tTitlePosition = new Vector3[4] { new Vector3(12.42f, 3.70f, -19f), new Vector3(19.47f, 7.70f, -19f), new Vector3(2.8f, 6.97f, -19f), new Vector3(8.74f, 5.9f, -19f) };
        Vector3[] tTitleScale = new Vector3[4] { new Vector3(6f, 6f, 1f), new Vector3(6f, 6f, 1f), new Vector3(5.5f, 5.5f, 1f), new Vector3(4f, 4f, -19f) };
        // modelName drives the loop. It may have at most four entries, and buildName must have at
        // least as many.
        for (int i = 0; i < modelName.Length; i++)
        {
			GuildBuildObj = GameObject.Find(modelName[i]);
            // GameObject.Find returns null when no object has that name, and the GetComponent call
            // would then throw. Every model must be present in the scene.
            UINpcShow tNpcShow = GuildBuildObj.GetComponent<UINpcShow>();
            if (tNpcShow != null)
            {
                // DestroyImmediate removes the old component at once, so only the fresh component
                // remains on the object.
                GameObject.DestroyImmediate(tNpcShow);
            }
            UINpcShow tScript = GuildBuildObj.AddComponent<UINpcShow>();
            tScript.ObjName = buildName[i] + string.Format(LSingleton<MCsv>.Instance.Str("Guild_Build_Name_Format"), buildLv[i].ToString());
            System.Text.StringBuilder tName = new System.Text.StringBuilder();
            tName.Append(buildName[i]);
            tName.AppendFormat(LSingleton<MCsv>.Instance.Str("Guild_Build_Name_Format"), buildLv[i].ToString());
            tScript.ObjName = tName.ToString();
            // When the new component has no title, the placement is skipped and taskId is not set.
            if (tScript.title != null)
            {
                tScript.title.transform.localPosition = tTitlePosition[i];
                tScript.title.transform.localScale = tTitleScale[i];
                // taskId is the building's position in the arrays above.
                tScript.taskId = i;
            }
        }
    }
    #endregion

    #region 条件

    /// <summary>
    /// 创建公会等级
    /// </summary>
    /// <returns></returns>
    public bool CreateGuild_Level()
    {
        // Creating a guild requires role level 18 or above.
        if (LSingleton<MRole>.Instance.eRole.level < 18)
            return false;

        return true;
    }

    /// <summary>
    /// 创建公会符石
    /// </summary>
    /// <returns></returns>
    public bool CreateGuild_Gold()
    {
        // Creating a guild requires at least 5000 gold.
        if (LSingleton<MRole>.Instance.eEconomy.gold < 5000)
            return false;

        return true;
    }

    #endregion
    #region

    /// <summary>
    /// Pushes EGuild's guild_name onto the player's actor. It returns at once when the actor's
    /// cached name already matches.
    /// </summary>
    public void UpdateGuildName()
    {
        EGuild tGuildData = LSingleton<MGuild>.Instance.GetGuildData();
        if (LSingleton<MRole>.Instance.eActor.guildName != tGuildData.guild_name)
        {
            LSingleton<MRole>.Instance.eActor.guildName = tGuildData.guild_name;
            // The HP bar is rebuilt only in the City scene; in other scenes only the cached name
            // changes.
            if (LSingleton<MScene>.Instance.SceneType == ESceneType.City)
            {
                //修改角色姓名
                if (LSingleton<MRole>.Instance.eActor.obj != null)
                {
                    UIHPBar bar = LSingleton<MRole>.Instance.eActor.obj.GetComponent<UIHPBar>();
                    if (bar != null)
                    {
                        // The old bar is destroyed and a new one is added, so the new component is
                        // created after the name change.
                        GameObject.Destroy(bar);
                    }
                    LSingleton<MRole>.Instance.eActor.obj.AddComponent<UIHPBar>();
                }
            }
        }
    }

    #endregion
}
