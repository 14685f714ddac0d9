/*
 * Arena reply ids, held as static ushort fields on the shared SMsgDefine partial class. Because
 * they are fields and not const, code can compare an id with them but cannot use them as switch
 * case labels.
 */
using UnityEngine;

public partial class SMsgDefine
{
    public static ushort RSP_QUALIFY_CHALLENGE = 50180;    //点击竞技场中挑战返回信息
    public static ushort RSP_QUALIFY_REET_CD = 50181;      //竞技场中挑战进入冷却CD
    public static ushort RSP_QUALIFY_EXCHANGE_INFO = 50182;//竞技场兑换列表信息
    public static ushort RSP_QUALIFY_EXCHANGE = 50183;    //兑换奖励
    public static ushort RSP_QUALIFY_INFO = 50184;//点击竞技场显示界面
    public static ushort RSP_QUALIFY_UPDATE_CHALLENGE = 50185;//更新16个挑战对手
    public static ushort RSP_QUALIFY_FIGHT_LOG = 50186;    //战斗日志
    public static ushort RSP_QUALIFY_CHARTS_INFO = 50187;  //获取增加竞技场排行榜数据
    public static ushort RSP_QUALIFY_BUYCOUNT = 50188;    //购买次数成功返回消息
    public static ushort RSP_QUALIFY_LOG_UPDATE = 50189;  //更新记录
    /// <summary>
    /// 50235 and 50236 sit between the VIP ids 50234 and 50237 in SMsgDefine.SystemReplies.cs, away
    /// from the 50180–50189 run.
    /// </summary>
    public static ushort RSP_QUALIFY_CREDIT_FETCH = 50235; //领取竞技场积分返回
    public static ushort RSP_QUALIFY_CREDIT_UPDATE = 50236;//竞技场获取到的积分

    public static ushort RSP_QUALTFY_POINT_INFO = 50173;     //竞技场每周积分排行榜信息返回
    public static ushort RSP_QUALTFY_POINT_MAIN = 50174; //点击竞技场周冠军每周积分排行按钮
}
