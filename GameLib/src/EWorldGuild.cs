/*
 * Holds one guild entry in a world guild listing, with ranking, member count and building-level
 * fields. WorldGuildSortFun compares two entries, and BubbleSort uses it to reorder a list in
 * place.
 */
using System;
using System.Collections.Generic;
using SoulProtocol;

/// <summary>
/// 公会实体类
/// </summary>
public class EWorldGuild
{
    /// <summary>
    /// 公会名称
    /// </summary>
    public String guild_name = "";
    /// <summary>
    /// 公会ID
    /// </summary>
    public int guild_id = 0;
    /// <summary>
    /// 会长ID
    /// </summary>
    public int president_id = 0;
    /// <summary>
    /// 会长名称
    /// </summary>
    public String president_name = "";
    /// <summary>
    /// 公会等级
    /// </summary>
    public int guild_level = 0;
    /// <summary>
    /// 最大人数
    /// </summary>
    public int mem_max = 0;
    /// <summary>
    /// 当前人数
    /// </summary>
    public int mem_cur = 0;
    /// <summary>
    /// 公会排名
    /// </summary>
    public int guild_rank_place = 0;
    /// <summary>
    /// 公会积分
    /// </summary>
    public int guild_rank_point = 0;
    /// <summary>
    /// 公会父段位
    /// </summary>
    public int guild_rank_grade = 0;
    /// <summary>
    /// 工会发展度
    /// </summary>
    public int guild_dev = 0;
    /// <summary>
    /// 公会胜利值
    /// </summary>
    public int win_value = 0;
    /// <summary>
    /// 公会的阵营等级
    /// </summary>
    public int guild_camp_level = 0;
    /// <summary>
    /// 公会的神殿等级
    /// </summary>
    public int guild_palace_level = 0;
    /// <summary>
    /// 公会的祭坛等级
    /// </summary>
    public int guild_altar_level = 0;

    /// <summary>
    /// Compares rank grade, then rank point, then guild level, and returns -1 when guild_one is
    /// higher and 1 when it is lower. A full tie also gives -1. Example: grades equal at 3, points
    /// 500 vs 800, returns 1.
    /// </summary>
    public static int WorldGuildSortFun(EWorldGuild guild_one, EWorldGuild guild_two)
    {
        int ret = -1;
        int r = 1;
        if (guild_one.guild_rank_grade > guild_two.guild_rank_grade)
        {
            return ret;
        }
        else if (guild_one.guild_rank_grade < guild_two.guild_rank_grade)
        {
            return r;
        }
        else if (guild_one.guild_rank_point > guild_two.guild_rank_point)
        {
            return ret;
        }
        else if (guild_one.guild_rank_point < guild_two.guild_rank_point)
        {
            return r;
        }
        else if (guild_one.guild_level > guild_two.guild_level)
        {
            return ret;
        }
        else if (guild_one.guild_level < guild_two.guild_level)
        {
            return r;
        }

        return ret;
    }

    public static void BubbleSort(List<EWorldGuild> list)
    {
        EWorldGuild data = null;
        for (int i = list.Count; i > 0; i--)
        {
            for (int j = 0; j < (i - 1); j++)
            {
                // A swap happens whenever the comparator returns -1, that is, when the left guild
                // is higher or tied. Higher guilds move toward the end: grades [5, 2] become [2,
                // 5], giving ascending grade, then point, then level. Because ties also return -1,
                // equal guilds are swapped on each comparison and their order is not kept.
                if (WorldGuildSortFun(list[j], list[j + 1]) == -1)
                {
                    data = list[j];
                    list[j] = list[j + 1];
                    list[j + 1] = data;
                }
            }
        }
    }
}
