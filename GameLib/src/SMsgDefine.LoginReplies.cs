public partial class SMsgDefine
{
    public static ushort RSP_CHARTS_ROLE = 50500;

    //登录返回
    public static ushort RSP_AUTH_ID = 1;
    /// <summary>
    /// Login ids 1–4 are single digits, unlike RSP_ENTER_GAME and RSP_SUCCESS in the 500xx run.
    /// </summary>
    public static ushort RSP_UPDATE_KEY = 2;
    public static ushort RSP_CREATE_NAME = 3;
    public static ushort RSP_LOGIN_ERROR = 4;
    public static ushort RSP_ENTER_GAME = 50001;
    public static ushort RSP_SUCCESS = 50012;
}
