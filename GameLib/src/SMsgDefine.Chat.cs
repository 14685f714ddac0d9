public partial class SMsgDefine
{
    /// <summary>
    /// Chat requests are 200xx. Chat replies are the 5005x block in SMsgDefine.cs.
    /// </summary>
    public static ushort MSG_COMMAND = 20000;
    public static ushort MSG_EXIT = 60002;
    public static ushort MSG_BOSSCOIN = 50022;

    //聊天请求
    public static ushort MSG_CHAT_WORLD = 20001;
    public static ushort MSG_CHAT_PRIVATE = 20002;
    public static ushort MSG_CHAT_SEARCH = 20003;
    public static ushort MSG_CHAT_GUILD = 20006;
    public static ushort MSG_CHAT_TEAM = 20007;
    public static ushort MSG_SPEAK_ID = 20011;
    public static ushort MSG_SPEAK_VOICE_ID = 20012;
    public static ushort MSG_CHAT_FLY = 20013;
}
