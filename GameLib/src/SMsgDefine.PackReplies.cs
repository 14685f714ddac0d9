public partial class SMsgDefine
{
    //背包
    public static ushort RSP_PACK_INFO = 50030;
    public static ushort RSP_PACK_ADD = 50031;
    public static ushort RSP_PACK_DEL = 50032;
    public static ushort RSP_PACK_UPDATE = 50033;
    public static ushort RSP_PACK_SIZE = 50034;
    public static ushort RSP_PACK_REWARD = 50035;
    public static ushort RSP_PACK_SELL_ITEM = 50036;
    public static ushort RSP_PACK_USE_ITEM = 50037;
    public static ushort RSP_PACK_CLICK_ITEM = 50038;
    /// <summary>
    /// 50039, between CLICK_ITEM and USE_BOX, belongs to PTrackItemMsg in SMsgDefine.TrackItem.cs,
    /// so a new pack reply given that id would collide with it.
    /// </summary>
    public static ushort RSP_PACK_USE_BOX = 50040;
}
