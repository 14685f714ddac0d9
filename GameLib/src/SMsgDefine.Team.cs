public partial class SMsgDefine
{
    //组队请求
    public static ushort PTeamReqInit = 12021;
    /// <summary>
    /// Team requests run 12021–12029 and skip 12023. The Huntdevil requests (12041–12043) and
    /// purgatory requests (12051–12052) follow.
    /// </summary>
    public static ushort PReqNearbyPlayers = 12022;
    public static ushort PReqEnterTeam = 12024;
    public static ushort PReqRemoveMember = 12025;
    public static ushort PReqExitTeam = 12026;
    public static ushort PReqEnterStage = 12027;
    public static ushort PReqInviteMember = 12028;
    public static ushort PReqClose = 12029;
    public static ushort PHuntdevilInit = 12041;
    public static ushort PHuntdevilClose = 12042;
    public static ushort PHuntdevilOpenCard = 12043;
    public static ushort PPurgatoryInit = 12051;
    public static ushort PPurgatoryEnter = 12052;

    //组队返回
    public static ushort PMakeTeamOnInit = 52021;
    /// <summary>
    /// Only the init and nearby-player pairs differ by exactly 40000 (12021 to 52021, 12022 to
    /// 52022). 52024 is the invite reply, while 12024 is the enter request and the invite request
    /// is 12028.
    /// </summary>
    public static ushort PMakeTeamOnNearbyPlayers = 52022;
    public static ushort PMakeTeamOnRefTeam = 52023;
    public static ushort PMakeTeamOnIviteMember = 52024;
    public static ushort PMakeTeamOnState = 52025;
    public static ushort POnTeamFighterIn = 52026;
    public static ushort POnTeamWaitTime = 52027;
    public static ushort POnTeamStart = 52028;
    public static ushort POnTeamFighterLevel = 52029;
    /// <summary>
    /// The Huntdevil and purgatory init replies again equal their request plus 40000 (12041 to
    /// 52041, 12051 to 52051).
    /// </summary>
    public static ushort PHuntdevilOnInit = 52041;
    public static ushort PHuntdevilOnCards = 52042;
    public static ushort PHuntdevilOnRefresh = 52043;
    public static ushort PHuntdevilOnState = 52044;
    public static ushort PPurgatoryOnInit = 52051;
    public static ushort PPurgatoryOnState = 52052;
}
