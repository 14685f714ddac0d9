public partial class SMsgDefine
{

    public static ushort PWarFameDayReq = 10331;              // 请求战祈
    public static ushort PWarFameNotWaitReq = 10332;          // 请求战祈出
    /// <summary>
    /// PWarFameReqortReq 10333 and PWarFameReportRsq 50335 share the report topic but are 40002
    /// apart.
    /// </summary>
    public static ushort PWarFameReqortReq = 10333;           // 请求战祈报告
    public static ushort PWarFameRewardListReq = 10334;       // 战祈奖励列表
    public static ushort PWarFameRewardReq = 10335;           // 战祈奖励
    public static ushort PWarFameGuessInfoReq = 10336;        // 战祈竞猜信息
    public static ushort PWarFameGuessReq = 10337;            // 战祈竞猜
    public static ushort PWarFameBeforeReq = 10338;              // 战祈开始之前
    public static ushort PWarFameEnterReq = 10339;            //进入战祈战场
    public static ushort PWarFameCourseReq = 10340;             //战祈流程

    /// <summary>
    /// Only the first pair differs by exactly 40000 (10331 to 50331). The rest do not align by
    /// digit: the guess-info reply is 50332 for request 10336, and the course reply is 50338 for
    /// request 10340.
    /// </summary>
    public static ushort PWarFameDayRsp = 50331;              // 战祈 boss 血量
    public static ushort PWarFameGuessInfoRsp = 50332;        // 战祈竞猜信息返回
    public static ushort PWarFameRewardListRsq = 50333;       //战祈奖励列表信息返回
    /// <summary>
    /// WaitRsp 50334, TipsRsp 50336, TopThreeRsp 50339, FightDoneRsp 50341 and CountDownRsp 50342
    /// have no request field of the same name here.
    /// </summary>
    public static ushort PWarFameWaitRsp = 50334;             // 战祈准备
    public static ushort PWarFameReportRsq = 50335;           // 战祈战报返回
    public static ushort PWarFameTipsRsp = 50336;             //战祈提示
    public static ushort PWarFameBeforeRsp = 50337;              // 战祈开始之前
    public static ushort PWarFameCourseRsp = 50338;             //战祈流程
    public static ushort PWarFameTopThreeRsp = 50339;         // 战祈前3名定妆
    public static ushort PWarFameToEnterRsp = 50340;           // 战祈战斗开始
    public static ushort PWarFameFightDoneRsp = 50341;        // 战祈战斗结束
    public static ushort PWarFameCountDownRsp = 50342;          //战祈结束倒计时
}
