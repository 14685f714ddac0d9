public partial class SMsgDefine
{
    //邪神之穴的奇遇
    public static ushort REQ_SOULSTAGE_INFO = 12070;   //奇遇信息
    public static ushort REQ_SOULSTAGE_PUTON = 12071;    //重新上阵
    public static ushort REQ_SOULSTAGE_TAKEDOWN = 12072;  //取下卡牌
    public static ushort REQ_SOULSTAGE_RESET = 12073; //重置邪神之穴
    public static ushort REQ_SOULSTAGE_FIGHT = 12074;   //继续挑战
    public static ushort REQ_SOULSTAGE_FIGHTNEXT = 12075;    //直接挑战下一关
    public static ushort REQ_SOULSTAGE_EXCHANGE = 12076; //兑换物品

    /// <summary>
    /// The first four replies are their request plus 40010 (12070 to 52080). There is no reply
    /// named for REQ_SOULSTAGE_FIGHT, so FIGHTNEXT and EXCHANGE are their request plus 40009 (12075
    /// to 52084).
    /// </summary>
    public static ushort MSG_SOULSTAGE_INFO = 52080;   //奇遇信息
    public static ushort MSG_SOULSTAGE_PUTON = 52081;    //重新上阵
    public static ushort MSG_SOULSTAGE_TAKEDOWN = 52082;  //取下卡牌
    public static ushort MSG_SOULSTAGE_RESET = 52083; //重置邪神之穴
    public static ushort MSG_SOULSTAGE_FIGHTNEXT = 52084;   //直接挑战下一关
    public static ushort MSG_SOULSTAGE_EXCHANGE = 52085; //兑换英魂
}
