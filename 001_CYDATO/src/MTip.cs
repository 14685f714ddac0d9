using System.Collections.Generic;
using CYDATO;

/// <summary>
/// 对于的canvas界面在 UIMain， 对应的GameObejct下
/// </summary>

public enum EN_TIP_TYPE
{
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
    /// <summary>
    /// New values go at the end; inserting elsewhere shifts the numbers of every later entry.
    /// </summary>
    udinese_task,   //乌迪内斯
    starsoul_task,  //每日做任务，结束后提示
    buywolfdog,     //狼牙限购
}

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
    public Dictionary<EN_TIP_TYPE, bool> Dict = new Dictionary<EN_TIP_TYPE, bool>();
    public Dictionary<EN_TIP_TYPE, List<TipButton>> tips = new Dictionary<EN_TIP_TYPE, List<TipButton>>();
    //•是盾	•是刀	•是枪	•是锤	•是伤害	•是治疗
    public enum EN_ICON_ID
    {
        SHIELD = 2001,
    }
}
