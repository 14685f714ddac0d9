/*
 * Declares the kinds of main-screen notification markers, a record of where each marker sits on a
 * button, and the MTip singleton. The singleton maps each kind to an on/off flag and to the
 * buttons that carry it.
 */
using System.Collections.Generic;
using CYDATO;

/// <summary>
/// 对于的canvas界面在 UIMain， 对应的GameObejct下
/// </summary>

public enum EN_TIP_TYPE
{
    /// <summary>
    /// Values after None are implicit, so inserting a member shifts the number of every member
    /// after it. None and none are separate members.
    /// </summary>
    None = 0,
    mine,           //矿场tip
    mail,           //邮件
    quest,          //任务
    seven_day,      //七日活动
    starfurnace,    //星炉
    qualifying,     //竞技
    treasure,       //夺宝
    heroattack,     //天下第一
    partner,        //激活伙伴
    husong,         //护送
    transfiguration, //水晶
    level,           //角色升级
    zhuoqun_award,  //阬爹活动
    zhuoqun_free,   //阬爹活动免费
    zhuoqun_active, //开服活动
    zhuoqun_god,   //吾爹来了
    crystal_skill,  //高级水晶技能
    star_soul_skill, //战斗中使用星魂技能
    check_task,     //战斗中触发成就
    udinese_task,   //乌迪内斯
    starsoul_task,  //每日做任务，结束后提示
    buywolfdog,     //狼牙限购
    act_tmp_one,
    activity_1,
    activity_2,
    activity_3,
    activity_4,
    activity_5,
    activity_6,
    activity_7,
    activity_8,
    activity_9,
    activity_10,
    activity_11,
    activity_12,
    activity_13,
    activity_14,
    activity_15,
    activity_16,
    activity_17,
    activity_18,
    activity_19,
    activity_20,
    activity_21,
    activity_22,
    activity_23,
    activity_24,
    activity_25,
    activity_26,
    activity_27,
    activity_28,
    activity_29,
    activity_30,
    activity_100,
    compensation,
    daily,
    equip_1_1,
    equip_1_2,
    equip_1_3,
    equip_1_4,
    equip_1_5,
    equip_1_6,
    equip_6_1,
    equip_6_2,
    equip_6_3,
    equip_6_4,
    equip_6_5,
    equip_6_6,
    equip_7_1,
    equip_7_2,
    equip_7_3,
    equip_7_4,
    equip_7_5,
    equip_7_6,
    equip_8_1,
    equip_8_2,
    equip_8_3,
    equip_8_4,
    equip_8_5,
    equip_8_6,
    explore,
    exskill,
    guild_request,
    mooncake,
    national,
    none,
    partner_train,
    qualifying_credit,
    section,
    skill,
    venus,
    war_fame,
    activity_103,
    activity_106,
    activity_107,
}

/// <summary>
/// Placement data for one marker: the button it sits on, its offsets, and either a custom sprite or
/// an existing icon id.
/// </summary>
public class TipButton
{
    public FUIButton btn = null;
    public float xOffset = 0;
    public float yOffset = 0;
    public bool isMark = false;
    public FUISprite spr = null;   //特殊图片
    public int icon;    //已有的图片id
}
/// <summary>
/// 主界面通知队列
/// </summary>
public class MTip : LSingleton<MTip>
{
    /// <summary>
    /// Flag per tip kind; a kind with no entry has no flag set yet.
    /// </summary>
    public Dictionary<EN_TIP_TYPE, bool> Dict = new Dictionary<EN_TIP_TYPE, bool>();
    /// <summary>
    /// One tip kind can list several buttons.
    /// </summary>
    public Dictionary<EN_TIP_TYPE, List<TipButton>> tips = new Dictionary<EN_TIP_TYPE, List<TipButton>>();
    //•是盾	•是刀	•是枪	•是锤	•是伤害	•是治疗
    public enum EN_ICON_ID
    {
        /// <summary>
        /// Fixed icon id; the ids are not numbered from zero.
        /// </summary>
        SHIELD = 2001,
    }
}
