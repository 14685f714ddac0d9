using UnityEngine;

public partial class SMsgDefine
{
    /// <summary>
    /// Shop replies are the request plus 40000 (12001 becomes 52001). This does not hold for the
    /// gold codes.
    /// </summary>
    public static ushort MSG_Shop_Get = 52000;             // 获取商店相关信息
    public static ushort MSG_Shop_Buy = 52001;             // 购买商品
    public static ushort MSG_Shop_GetOrderId = 52002;       // 获取充值订单id
    

    //购买金币    start
    public static ushort MSG_Get_BuyGold = 52003;       // 获取购买金币活动信息
    public static ushort MSG_BuyGold = 52004;       // 购买金币
    //购买金币     end

    public static ushort MSG_Wing_Get    = 52011;    // 雷神豹数据
    public static ushort MSG_Wing_UpLevel = 52012;    // 雷神豹升级
    public static ushort MSG_Wing_UpStage = 52013;    // 雷神豹进阶
}
