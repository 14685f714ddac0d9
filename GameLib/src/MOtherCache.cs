/// <summary>
/// Values kept for the platform SDKs and the pay report: the device and account ids, the last
/// order (static) and the SDK account's uid, token and ad-user flag.
/// </summary>
public class MOtherCache : LSingleton<MOtherCache>
{
	public static string deviceId = "";		/// 设备id
	public static string openId = "";		/// 平台账号id
	// 最近一次充值订单
	public static string orderId = "";
	public static string price = "";
	public static string diomand = "";
	public static string goodsName = "";
	public static string goodsNum = "";
	public static string payType = "";

	public string uid = "";					/// SDK账号id
	public string accessToken = "";			/// SDK登录令牌
	public bool isAdUser = false;			/// 广告渠道用户
}
