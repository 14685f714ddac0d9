public partial class SMsgDefine
{
    //女神请求
    public static ushort MSG_GODDESS_INFO = 10920;
    public static ushort MSG_GODDESS_GIFT = 10921;
    public static ushort MSG_GODDESS_GOODMEN = 10922;
    public static ushort MSG_GODDESS_SUREGIFT = 10923;
    public static ushort MSG_GODDESS_10FULL = 10924;
    public static ushort MSG_GODDESS_ML = 10925;
    public static ushort MSG_GODDESS_WISH = 10926;

    //女神返回
    public static ushort MSG_GODDESS_ON_INFO = 50920;
    public static ushort MSG_GODDESS_ON_GIFT = 50921;
    /// <summary>
    /// Only the Info, Gift and SureGift replies equal their request plus 40000. ON_ML is 50922
    /// while MSG_GODDESS_ML is 10925, and ON_WISH is 50924 for request 10926.
    /// </summary>
    public static ushort MSG_GODDESS_ON_ML = 50922;
    public static ushort MSG_GODDESS_ON_SUREGIFT = 50923;
    public static ushort MSG_GODDESS_ON_WISH = 50924;
}
