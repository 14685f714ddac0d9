public partial class SMsgDefine
{
    /// <summary>
    /// Hunter-boss requests are 1032x. Replies are 50320 to 50327.
    /// </summary>
    public static ushort PHunterBossOpenReq = 10320; // 请求设置  试猎场副本信息
    public static ushort PHunterBossCloseReq = 10321; // 请求关闭试猎场界面
    public static ushort PHunterHitReq = 10323;   //打boss
    public static ushort PHunterBossStartAtLine = 10326; // 切换线路开始


    public static ushort PHunterBossInitMsg = 50320;  // 进入场景
    public static ushort PHunterBossStartMsg = 50321; // 开始
    public static ushort PHunterBossEndMsg = 50322;   // 结束
    public static ushort PHunterBossTenMsg = 50323;   // 排名前十
    public static ushort PHunterBossOtherMsg = 50324; // 排名前十之后的
    public static ushort PHunterBossHasHit = 50325;   // 打 cd 时间
    public static ushort PHunterBossContHit = 50326;  // 打 cd 的情况下 显示 boss 的鲜血
    public static ushort OnToCreateHunterRankUI = 50327;
}
