/// <summary>
/// Server-run (dynamic) events. The value is the event id the server sends; ids are 100 and up
/// because UIActivity uses them as button ids above the table's own ids (100 = growth gift). The
/// ids UIActivity and UIMain name as numbers fix their types: 103 group buy, 106 daily discount,
/// 107 stone sale, 108 Virgo box, 116 pay soul.
/// </summary>
public enum EDynamicActType
{
	None = 0,
	Recharge_Gift = 100,		//成长礼包
	Recharge_Rank = 101,		//充值排行
	Recharge_Rebate2 = 102,		//充值返利
	Group_Buy = 103,			//团购
	Notice_Tip = 104,			//登录公告跳转
	Act_Tmp_One = 105,			//临时大轮盘
	Daily_Discount = 106,		//每日折扣
	Stone_Sale = 107,			//宝石特卖
	Virgo_Box = 108,			//处女座宝箱
	MOONCAKE = 109,				//月饼
	National_Activity = 110,	//国庆
	MindSoul_Reel = 111,		//魂侍抽卡折扣
	Explore_Discount = 112,		//探险折扣
	Gold_Buy = 113,				//买金币
	EP_Buy = 114,				//买体力
	Pay_Soul = 116,				//充值送魂
}

/// <summary>
/// State of a dynamic event (the number the server sends).
/// </summary>
public enum EDynamicActState
{
	None = 0,		//未开始或已结束
	Progress = 1,	//进行中
}

/// <summary>
/// Which panel an event belongs to (json panel_type, Activity table panelType).
/// </summary>
public enum EActivityPanelType
{
	Activity = 1,		//活动
	RechargeBack = 2,	//充值返利
}

/// <summary>
/// How an Activity table row is shown (showType column).
/// </summary>
public enum EActivityType
{
	Activity = 0,
	OneLine = 1,
	Gift = 2,
	FirstRecharge = 3,
	OldPlayerRecharge = 4,
	WingBuy = 5,
	SectionStar = 6,
	MonthCard = 7,
	FlashSale = 8,
	PartnerCharge = 9,
	UniqueKey = 10,
	Notice = 11,
}

/// <summary>
/// State of one reward tier (server state, json get_award).
/// </summary>
public enum EActivityShowState
{
	NotCont = 0,	//未达成
	CanAccept = 1,	//可领取
	HasAccept = 2,	//已领取
}

/// <summary>
/// Answer to a reward claim (OnActGetRewardMsg.state).
/// </summary>
public enum EActivityRewardState
{
	SUCCESS = 0,			//成功领取
	ERROR = 1,				//活动配置错误
	FAIL_CONT_REWARD = 2,	//后置条件未达成
	FAIL_HAS_REWARD = 3,	//已经领取
	FAIL_INPUT_ERROR = 4,	//兑换码不正确
	FAIL_INPUT_USE = 5,		//兑换码已使用
}
