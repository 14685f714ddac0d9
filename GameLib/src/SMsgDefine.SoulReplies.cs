/*
 * Reply ids for the hero-soul inventory, bead game, fate, combine and exchange features
 * (50110–50123) and for the sacred-item partner features (50124–50139, plus 50210 and 50211). All
 * are static ushort fields on the shared SMsgDefine partial class. Because they are fields and not
 * const, a receiver can compare an id with them but cannot use them as switch case labels.
 */
using UnityEngine;

public partial class SMsgDefine
{
    //英魂
    public static ushort RSP_SOUL_INFO = 50110;          //英魂背包数据
    public static ushort RSP_SOUL_REEL = 50111;          //英魂转珠的数据
    public static ushort RSP_SOUL_ADD = 50112;           //更新英魂数据（已有的英魂碎片数量）
    public static ushort RSP_SOUL_DEL = 50113;           //移除英魂
    public static ushort RSP_SOUL_UPDATE = 50114;        //英魂背包数据
    public static ushort RSP_SOUL_TICKET_UPDATE = 50115; //转珠游戏券更新
    public static ushort RSP_SOUL_RECORD = 50116;        //英魂命格
    public static ushort RSP_SOUL_RECORD_ADD = 50117;    //改变命格
    public static ushort RSP_SOUL_COMBINE = 50118;       //英魂合成信息
    public static ushort RSP_SOUL_ADVANCE = 50119;       //英魂进阶
    public static ushort RSP_SOUL_MERGE = 50120;         //英魂归灵
    public static ushort RSP_SOUL_COMBINE_UPDATE = 50121; //合成信息
    public static ushort RSP_SOUL_MARKET_EXCHANGE = 50122; //兑换
    public static ushort RSP_SOUL_MARKET_INFO = 50123;   //兑换返回

    //圣器
    public static ushort RSP_PARTNER_INFO = 50124;          //圣器背包
    public static ushort RSP_PARTNER_ATTRS = 50125;         //圣器属性
    public static ushort RSP_PARTNER_PUTONSOUL = 50126;     //圣器装备英魂
    public static ushort RSP_PARTNER_TAKEOFFSOUL = 50127;   //圣器卸下英魂
    public static ushort RSP_PARTNER_TRAIN_INFO = 50128;    //圣器培养信息
    public static ushort RSP_PARTNER_TRAIN_EXP = 50129;     //培养经验
    public static ushort RSP_PARTNER_EXP_UPDATE = 50130;    //圣器经验更新
    public static ushort RSP_PARTNER_TO_EXP = 50131;        //装备转化经验
    public static ushort RSP_PARTNER_WEAPON_UPDATE = 50132; //圣器技能更新
    public static ushort RSP_PARTNER_LEVELUP = 50133;       //圣器升级
    /// <summary>
    /// RSP_SOUL_SCORE_UPDATE lies inside the partner run despite its SOUL prefix, so a prefix does
    /// not tell which run an id belongs to.
    /// </summary>
    public static ushort RSP_SOUL_SCORE_UPDATE = 50134;     //积分更新
    public static ushort RSP_PARTNER_TOKEN_UPDATE = 50135;  //验证码更新
    public static ushort RSP_RUNE_LIST = 50136;             // 符文列表
    public static ushort RSP_REEL_MASK = 50137;             //转珠屏蔽生效
    /// <summary>
    /// The partner run ends at 50139, next to the equipment replies in
    /// SMsgDefine.EquipmentReplies.cs, which start at 50140.
    /// </summary>
    public static ushort RSP_SOUL_CHAPTERSOUL_INFO = 50138;  //章节英魂信息
    public static ushort RSP_SOUL_CHAPTERSOUL_EXCHANGE = 50139; //章节英魂兑换
    /// <summary>
    /// The model ids jump to 50210 and 50211. They sit between the daily replies 50200–50205 in
    /// SMsgDefine.cs and the purgatory replies that start at 50212.
    /// </summary>
    public static ushort RSP_PARTNER_MODELINFO = 50210; // 圣器模型信息
    public static ushort RSP_PARTNER_MODELCHANGE = 50211; // 圣器换装返回
}
