public partial class SMsgDefine
{
    public static ushort PDynamicActLogin = 50620;   // 战令玩家数据
    public static ushort PDynamicActRef = 50621; // 战令玩家数据更新

    // 动态活动状态
    public static ushort PDynActStateReq = 10616;
    /// <summary>
    /// This pairs by name with PDynActStateReq, but 10616 plus 40000 is 50616, which is
    /// RSP_ACTIVITY_TIMESTATE.
    /// </summary>
    public static ushort PDynActStateRef = 50622;
}
