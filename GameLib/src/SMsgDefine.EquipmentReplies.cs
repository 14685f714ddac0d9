public partial class SMsgDefine
{
    //装备
    public static ushort RSP_EQUIPMENT_STARUP = 50140;
    public static ushort RSP_EQUIPMENT_INLAY = 50141;
    public static ushort RSP_EQUIPMENT_ERASE = 50142;
    public static ushort RSP_EQUIPMENT_FORGE = 50143;
    public static ushort RSP_EQUIPMENT_REFINE = 50144;
    public static ushort RSP_EQUIPMENT_PRODUCT = 50145;
    public static ushort RSP_EQUIPMENT_ADVANCE = 50146;
    public static ushort RSP_EQUIPMENT_STONE_UPGRADE = 50147;
    public static ushort RSP_EQUIPMENT_UPDATE_SUIT = 50148;
    public static ushort RSP_EQUIPMENT_UPDATE_MODEL = 50149;
    /// <summary>
    /// Equipment replies run 50140–50150 without a gap, and fashion continues at 50151, so a new
    /// equipment reply given 50151 would clash with RSP_FASHION_INFO.
    /// </summary>
    public static ushort RSP_EQUIPMENT_SUITPUTON = 50150;

    //时装
    public static ushort RSP_FASHION_INFO = 50151;
    public static ushort RSP_FASHION_PUTON = 50152;
    public static ushort RSP_FASHION_Buy = 50153;
    public static ushort RSP_FASHION_RESET = 50154;
    public static ushort RSP_DRESS_INFO = 50155;
    /// <summary>
    /// After 50157 the ids shown resume at 50160, where the friend replies in
    /// SMsgDefine.FriendReplies.cs begin.
    /// </summary>
    public static ushort RSP_CHIPCHOOSE_INFO = 50156;
    public static ushort RSP_FASHION_Rotate = 50157;
}
