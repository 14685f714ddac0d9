/*
 * Holds the client's copy of one guild. Scalar fields cover identity, ranking, funds and building
 * levels. Members and applicants are each kept in a uint-keyed dictionary and a list, next to
 * record and allocation lists. clear puts the guild data back to its starting values, and static
 * helpers format a gift record and sort member lists in place.
 */
using System;
using System.Collections.Generic;
using SoulProtocol;

/// <summary>
/// 公会实体类
/// </summary>
public class EGuild
{
    //-----公会相关信息
    public int guild_id = 0;                                //公会角色ID
    public String guild_name = "";                          //公会名称
    public int guild_president_id = 0;                      //会长ID
    public String guild_president_name = "";                //会长名称
    public int guild_auto_join = 0;                         //公会自动加入标志
    public int guild_mem_cur = 0;                           //公会人数
    public int guild_mem_max = 15;                          //最大公会人数
    public String guild_public_notice = "";                 //公会宣言
    public int guild_rank_point = 0;                        //公会积分
    public int guild_rank_place = 0;                        //公会当前排名
    public int guild_rank_grade = 0;                        //公会父段位
    public int guild_money = 0;                             //工会资金
    public int guild_develop = 0;                           //工会发展度
    public int guild_impeach_role = 0;
    public uint guild_impeach_time = 0;
    public int guild_official_num = 0;                      //公会职位数
    public int guild_request_cur = 0;                       //公会申请数
    public int guild_present_max = 0;                       //公会当前的赠送次数
    //-----st的一些相关变量
    public int guild_castle_lv = 1;                         //公会神殿等级
    public int guild_camp_lv = 1;                           //公会阵营等级
    public Dictionary<int, guild_task_data> guild_task_data = new Dictionary<int, guild_task_data>();   //任务ID   任务进度
    public int guild_altar_lv = 1;                          //公会祭坛的等级
    public int guild_pary_max = 1;                          //可以参加Party的人数
    public int guild_pary_times = 0;                        //Party的次数
    public Dictionary<uint, uint> guild_buff_data = new Dictionary<uint, uint>();   //Buff数据
    public int guild_palace_lv = 1;                         //工会宫殿的等级
    public int guild_skill_data = 1;                        //技能数据

    public int guild_data_dirty = 0;					// 数据刷新标识
	//////////////  数据了  ///////////////////
	public Dictionary<uint, EGuildMemData> dict_mem = new Dictionary<uint, EGuildMemData>();                //公会所有的成员
    /// <summary>
    /// Kept next to dict_mem; clear empties both. The static BubbleSort and ResBubbleSort helpers
    /// reorder lists of this type.
    /// </summary>
    public List<EGuildMemData> list_mem = new List<EGuildMemData>();
    public Dictionary<uint, EGuildMemData> dict_req_mem = new Dictionary<uint, EGuildMemData>();            //申请列表
    public List<EGuildMemData> list_req_mem = new List<EGuildMemData>();

    public List<guild_record_data> present_record_data = new List<guild_record_data>();     //赠送记录
    public List<guild_record_data> building_record_data = new List<guild_record_data>();    //建设记录

    public List<guild_alloc_item> alloc_item = new List<guild_alloc_item>();
    public List<guild_alloc_record> alloc_record = new List<guild_alloc_record>();

    /// <summary>
    /// Sets each guild scalar back to its field-initializer value, including guild_mem_max to 15
    /// and the level fields to 1. Empties the member, applicant, task, buff and record collections;
    /// alloc_item, alloc_record and exchange are not changed.
    /// </summary>
    public void clear()
    {
        guild_id = 0;
        guild_name = "";
        guild_president_id = 0;                         //会长ID
        guild_president_name = "";
        guild_auto_join = 0;
        guild_mem_cur = 0;
        guild_mem_max = 15;
        guild_public_notice = "";                            //公会宣言
        guild_rank_point = 0;
        guild_rank_place = 0;
        guild_rank_grade = 0;
        guild_money = 0;
        guild_develop = 0;

        guild_impeach_role = 0;
        guild_impeach_time = 0;

        guild_official_num = 0;
        guild_request_cur = 0;
        guild_present_max = 0;
        guild_data_dirty = 0;
        dict_mem.Clear();
        list_mem.Clear();
        dict_req_mem.Clear();
        list_req_mem.Clear();

        guild_castle_lv = 1;
        guild_camp_lv = 1;
        guild_task_data.Clear();

        guild_altar_lv = 1;
        guild_pary_max = 1;
        guild_pary_times = 0;
        guild_buff_data.Clear();

        guild_palace_lv = 1;
        guild_skill_data = 1;
        present_record_data.Clear();
        building_record_data.Clear();
    }

    /// <summary>
    /// Only RECORD_TYPE_PRESENT produces text, with data_value inserted into the
    /// "Guild_Present_Format" template from MCsv. RECORD_TYPE_PARY and any other type return null,
    /// so callers must handle null.
    /// </summary>
    public static string OrganizeStr(guild_record_data data)
    {
        if (data.type_id == GUILD_RECORD_DATA.RECORD_TYPE_PRESENT)
        {
            return string.Format(LSingleton<MCsv>.Instance.Str("Guild_Present_Format"), data.data_value);
        }
        else if (data.type_id == GUILD_RECORD_DATA.RECORD_TYPE_PARY)
        {

        }
        return null;
    }

    /// <summary>
    /// Orders members by jobs ascending, then level descending, then fortune descending, then
    /// join_time ascending. It returns -1 when mem_one goes first and 1 when it goes second, and
    /// never returns 0; a full tie gives -1. Example: equal jobs with levels 30 vs 25 gives -1.
    /// </summary>
    public static int MemSortFun(EGuildMemData mem_one, EGuildMemData mem_two)
    {
        int ret = -1;
        int r = 1;

        if (mem_one.jobs < mem_two.jobs)
        {
            return ret;
        }
        else if (mem_one.jobs > mem_two.jobs)
        {
            return r;
        }
        else if (mem_one.level > mem_two.level)
        {
            return ret;
        }
        else if (mem_one.level < mem_two.level)
        {
            return r;
        }
        else if (mem_one.fortune > mem_two.fortune)
        {
            return ret;
        }
        else if (mem_one.fortune < mem_two.fortune)
        {
            return r;
        }
        else if (mem_one.join_time < mem_two.join_time)
        {
            return ret;
        }
        else if (mem_one.join_time > mem_two.join_time)
        {
            return r;
        }


        return ret;
    }

    /// <summary>
    /// Sorts in place, swapping neighbours only when MemSortFun returns 1. Members that tie get -1
    /// and are never swapped, so they keep their order. After each outer pass the last unsorted
    /// element is in place, and a list of zero or one element is left unchanged.
    /// </summary>
    public static void BubbleSort(List<EGuildMemData> list)
    {
        EGuildMemData data = null;
        for (int i = list.Count; i > 0; i--)
        {
            for (int j = 0; j < (i - 1); j++)
            {
                if (MemSortFun(list[j], list[j + 1]) == 1)
                {
                    data = list[j];
                    list[j] = list[j + 1];
                    list[j + 1] = data;
                }
            }
        }
    }

    /// <summary>
    /// Orders by level descending, then battle_power descending, and returns -1 on a full tie as
    /// MemSortFun does.
    /// </summary>
    public static int ResMemSortFun(EGuildMemData mem_one, EGuildMemData mem_two)
    {
        int ret = -1;
        int r = 1;

        if (mem_one.level > mem_two.level)
        {
            return ret;
        }
        else if (mem_one.level < mem_two.level)
        {
            return r;
        }
        else if (mem_one.battle_power > mem_two.battle_power)
        {
            return ret;
        }
        else if (mem_one.battle_power < mem_two.battle_power)
        {
            return r;
        }

        return ret;
    }

    /// <summary>
    /// Same in-place pass structure as BubbleSort, but driven by ResMemSortFun, so the result is
    /// level then battle power, both descending.
    /// </summary>
    public static void ResBubbleSort(List<EGuildMemData> list)
    {
        EGuildMemData data = null;
        for (int i = list.Count; i > 0; i--)
        {
            for (int j = 0; j < (i - 1); j++)
            {
                if (ResMemSortFun(list[j], list[j + 1]) == 1)
                {
                    data = list[j];
                    list[j] = list[j + 1];
                    list[j + 1] = data;
                }
            }
        }
    }

	public uint exchange;                                       //兑换次数
}
