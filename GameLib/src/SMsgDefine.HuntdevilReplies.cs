public partial class SMsgDefine
{

    //服务器返回协议
    public static ushort RSP_HUNTDEVIL_TEAM_INFO = 50070;    //队伍信息
    /// <summary>
    /// 50070–50076 fill the gap in the team reply run in SMsgDefine.cs, which stops at 50069 and
    /// resumes at 50077.
    /// </summary>
    public static ushort RSP_HUNTDEVIL_TEAM_CARD_INFOS = 50071;    //队伍卡牌信息
    public static ushort RSP_HUNTDEVIL_TEAM_OPEN_CARD = 50072;  //玩家翻牌返回
    public static ushort RSP_HUNTDEVIL_TEAM_CARD_INFO = 50073;  //翻牌后的一种
    public static ushort RSP_HUNTDEVIL_TEAM_TEAM_LIST = 50074;  //队伍列表
    public static ushort RSP_HUNTDEVIL_TEAM_SYN_TEAM_INFO = 50075;  //队伍东西
    public static ushort RSP_HUNTDEVIL_TEAM_KEPP_INTEAM = 50076;  //添加服务器状态
}
