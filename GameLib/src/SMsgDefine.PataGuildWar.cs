public partial class SMsgDefine
{
    //爬塔请求
    public static ushort MSG_PATA_GETINFO = 10800;
    /// <summary>
    /// PATA requests run 10800–10808, and their replies at 50680–50687 do not line up by digit. By
    /// name, GETINFO 10800 pairs with ONINFO 50681, and CHALLENGE 10801 pairs with ONCHALLENGE
    /// 50680.
    /// </summary>
    public static ushort MSG_PATA_CHALLENGE = 10801;
    public static ushort MSG_PATA_GETLEVELINFO = 10802;
    public static ushort MSG_PATA_GETTARGETREWARDINFO = 10803;
    public static ushort MSG_PATA_GETTARGETREWARD = 10804;
    public static ushort MSG_PATA_GETRANKLIST = 10805;
    public static ushort MSG_PATA_GETRANKREWARD_INFO = 10806;
    public static ushort MSG_PATA_GETRANKREWARD = 10807;
    public static ushort MSG_PATA_GETYESTERDAYREWARD = 10808;

    //公会战请求
    public static ushort MSG_GW_GETINFO = 10900;
    public static ushort MSG_GW_CREATETEAM = 10901;
    public static ushort MSG_GW_GET_RANKLIST = 10902;
    public static ushort MSG_GW_GET_BESTGUILD = 10903;

    /// <summary>
    /// Sign-in 50660 and push 50665 are reply ids declared among these requests. They sit apart
    /// from both the PATA and the guild-war reply runs.
    /// </summary>
    public static ushort MSG_SIGNIN_INFO_RSP = 50660;
    public static ushort MSG_PUSH_INFO_RSP = 50665;

    //爬塔返回
    public static ushort MSG_PATA_ONCHALLENGE = 50680;
    public static ushort MSG_PATA_ONINFO = 50681;
    public static ushort MSG_PATA_ONUPDATE_LEVEL = 50682;
    public static ushort MSG_PATA_ONLEVELINFO = 50683;
    public static ushort MSG_PATA_ONTARGETREWARDINFO = 50684;
    public static ushort MSG_PATA_ONRANKLIST = 50685;
    public static ushort MSG_PATA_ONRANKREWARD_INFO = 50686;
    public static ushort MSG_PATA_ONARRIVE_TIP = 50687;

    //公会战返回
    public static ushort MSG_GW_ONGETINFO = 50900;
    /// <summary>
    /// Guild-war replies equal request plus 40000 only for GETINFO (10900 to 50900). ONRANKLIST is
    /// 50901 for GET_RANKLIST 10902, and ONBESTGUILD is 50904 for GET_BESTGUILD 10903.
    /// </summary>
    public static ushort MSG_GW_ONRANKLIST = 50901;
    public static ushort MSG_GW_ONNEXTTEAM = 50902;
    public static ushort MSG_GW_ONWIN = 50903;
    public static ushort MSG_GW_ONBESTGUILD = 50904;
    public static ushort MSG_GW_ONFIGHTERENTER = 50905;
    public static ushort MSG_GW_ONNEXT_TEAM_FIGHTER_ENTER = 50906;
}
