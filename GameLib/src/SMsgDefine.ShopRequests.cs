using UnityEngine;

public partial class SMsgDefine
{
	/// <summary>
	/// Shop requests use 120xx. The replies in SMsgDefine.ShopReplies.cs add 40000, so 12000 becomes
	/// 52000.
	/// </summary>
	public static ushort REQ_Shop_Get = 12000;             // 获取商店相关信息
    public static ushort REQ_Shop_Buy = 12001;             // 购买商品
    public static ushort REQ_Shop_GetOrderId = 12002;  // 获取充值订单id
    public static ushort REQ_Wing_Get = 12011; // 获取雷神豹相关信息
    public static ushort REQ_Wing_UpLevel = 12012; // 雷神豹升级
    public static ushort REQ_Wing_UpStage = 12013; // 雷神豹进阶
    public static ushort REQ_Wing_Buy = 12014;
    public static ushort REQ_Wing_Select = 12015;

    //购买金币    start
    public static ushort REQ_Get_BuyGold = 12004;       // 获取购买金币活动信息
    public static ushort REQ_BuyGold     = 12005;       // 购买金币
    //购买金币    end
}
