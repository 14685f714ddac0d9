public partial class SMsgDefine
{
    //炼狱神塔返回
    public static ushort RSP_PURGATORY_INFO = 50215;
    public static ushort RSP_PURGATORY_TEAMLIST = 50216;
    /// <summary>
    /// The declarations are not in numeric order. The run is 50212–50216, with ERROR lowest and
    /// TEAMLIST highest.
    /// </summary>
    public static ushort RSP_PURGATORY_ERROR = 50212;
    public static ushort RSP_PURGATORY_CREATETEAM = 50213;
    public static ushort RSP_PURGATORY_SYN = 50214;
}
