/// <summary>
/// Kinds of money and points shown in the item tips queue.
/// </summary>
public enum ASSET_TYPE
{
	GOLD = 0,			//金币
	DIAMOND = 1,		//钻石
	EXP = 2,			//经验
	EP = 3,				//体力
	CREDIT = 4,			//积分
	STARSOUL = 5,		//星魂
	COMMONTICKET = 6,	//强化石
	MINDTICKET = 7,		//元治
}

/// <summary>
/// Tabs of the role window, in tab-bar order (the wing tab exists only once wings are open);
/// Any keeps the current tab.
/// </summary>
public enum BaseSystemTabType
{
	BSRoleTab = 0,
	BSPackTab = 1,
	WardrobeTab = 2,
	WingTab = 3,
	Any = 4,
}

/// <summary>
/// Gesture kinds; each name is the full class name of its FingerEvent component. Main adds all
/// seven, and Finger.SetActiveEvent walks them from FingerSingleTap (0) up to 6.
/// </summary>
public enum FINGER_EVENT
{
	FingerSingleTap = 0,
	FingerDoubleTap = 1,
	FingerLongPress = 2,
	FingerPress = 3,
	FingerSlip = 4,
	FingerPinch = 5,
	FingerDirection = 6,
}

/// <summary>
/// Gesture sets switched on per kind of scene.
/// </summary>
public enum FINGER_SETTING_TYPE
{
	CITY = 0,
	BATTLE = 1,
	PURGATORY = 2,
}

/// <summary>
/// "Don't show again today" tips; each value is a bit position in MSettingData (below 31).
/// </summary>
public enum NoMoreTipType
{
	Default = 0,
	BuyGold = 1,
	ChatFly = 2,
	Explore_One = 3,
	Explore_More = 4,
	Explore_Most = 5,
	Herosoul_Reel = 6,
	Herosoul_Marge = 7,
	Practice_Cost_Diamond = 8,
	Train_Double = 9,
	Wing = 10,
	GWAlloc = 11,
	GWExchange = 12,
	GODDESS_GIFT = 13,
	GODDESS_10_GIFT = 14,
	GODDESS_GOODMEM = 15,
	GODDESS_WISH = 16,
}

/// <summary>
/// Why the login-notify window is shown.
/// </summary>
public enum NotifyType
{
	None = 0,
	CenterReturn,
	GateReturn,
	LoginError,
	HttpError,
	LoadSceneEnd,
}

/// <summary>
/// Pages of the tower window; SIZE is the page count.
/// </summary>
public enum PATA_PAGE
{
	CHALLENGE = 0,
	RANK = 1,
	RANK_REWARD = 2,
	TARGET_REWARD = 3,
	SIZE = 4,
}

/// <summary>
/// Arena rank change of a log line (0 no change, 1 up, 2 down).
/// </summary>
public enum RankDir
{
	Stable = 0,
	Up = 1,
	Down = 2,
}

/// <summary>
/// Card-open answers of the team hunt board (PHuntdevilOnState.state).
/// </summary>
public enum ECardOpState
{
	AlreadyOpen = 1,	//已被翻开
	OnlyLootOnce = 2,	//只能翻一次
	FeiQiChaoXue = 3,	//非骑士巢穴
	HasNoCount = 4,		//次数不足
	NotOpen = 5,		//未开启
}

/// <summary>
/// Tournament tips (PWarFameTipsRsp.state); 1..13 match the war_fame_tip strings.
/// </summary>
public enum EWarFameTips
{
	None = 0,
	GuessNumNotEnough = 1,
	GuessHasGuessTheTeam = 2,
	GuessIsFighting = 3,
	GuessHasFightWin = 4,
	GuessHasFightFail = 5,
	GuessNotGuessMain = 6,
	GuessSucced = 7,
	GuessFail = 8,
	GuessGodNotEnough = 9,
	RewardHasGet = 10,
	RewardHasNo = 11,
	RewardGetSucced = 12,
	BattleRoleLost = 13,
	HasToFight = 14,
	NeedRefResh = 15,
}

/// <summary>
/// Containers of a package id: id / PACK_MASK * PACK_MASK (MPackage.PACK_MASK = 1000).
/// </summary>
public enum PackageType
{
	PT_pack = 1000,			//背包
	PT_equipment = 3000,	//身上装备
}

/// <summary>
/// Pay channel number of an SDK pay result; SdkFunc sends its name (MOtherCache.payType).
/// </summary>
public enum PayType
{
	None = 0,
}

/// <summary>
/// Login platform of the Tencent channel buttons.
/// </summary>
public enum TxPlatformType
{
	QQ = 1,
	WX = 2,
}

/// <summary>
/// Device queries of IosInfo.
/// </summary>
public enum bundleinfo
{
	DisplayName,
	ShortVersion,
	Version,
}

public enum DeviceInfoType
{
	systemversion,
}

public enum RouteInfoType
{
	BSSID,
}

public enum UidType
{
	IDFA,
	UDID,
	OPENUDID,
	MacAddress,
}

/// <summary>
/// Messages of the explore draws: requests 10640/10641, replies 50640-50643 (SMsgDefine MSG_Explore*/
/// RSP_Explore_*).
/// </summary>
public enum EPExplore : ushort
{
	PExploreReqInit = 10640,
	PExploreReqExplore = 10641,
	PExploreOnInit = 50640,
	PExploreReward = 50641,
	PExploreCDDone = 50642,
	PExploreMessage = 50643,
}

/// <summary>
/// Replies of the fame hall (SMsgDefine RSP_FAMEHALL_*).
/// </summary>
public enum EPFameHall : ushort
{
	GetFameHallperson = 61201,		//个人荣耀信息
	PushFameHallPerson = 61202,		//明细
	WorshipFameHallResp = 61303,	//膜拜
	PFameHallNotifyResp = 61304,	//广播
}

/// <summary>
/// Request ids of the fame hall (SMsgDefine REQ_FAMEHALL_*).
/// </summary>
public static class GfxMarket
{
	public enum MPID : ushort
	{
		GET_FAMEHALL_PERSON = 10701,	//明细
		WORSHIP_FAMEHALL = 10702,		//膜拜
		GET_FAMEHALL_SELF = 10704,		//个人荣耀信息
		SAVE_FAMEHALL_SELF = 10705,		//记下荣耀形象
	}
}

/// <summary>
/// State of the world boss.
/// </summary>
public enum HunterBossState
{
	None = 0,
	Progress = 1,
}

/// <summary>
/// Windows' ids passed to OpenUi/CloseUi triggers (Trigger table index).
/// </summary>
public enum EN_OpenUIType
{
	Equip = 3,
}

public static class UI_INDEX
{
	public const int taskChain = 1;
}

/// <summary>
/// Kinds of the read-me window.
/// </summary>
public enum readme_type
{
	normal = 0,
}

/// <summary>
/// Touch phases of the cut-boss swipe.
/// </summary>
public enum enum_Touch_State
{
	Start = 0,
	Move = 1,
}

/// <summary>
/// Channels (SConfig.sdktype) that SdkCallBack's login switch names; each is a channel id with no
/// other case in that switch, matched by what the case does (e.g. the Tencent ones parse the session).
/// </summary>
public enum SdkType
{
	SD逆战OL_IOS前后台分离 = 203,
	SD逆战OL_IOSYQKHD = 204,
	YDKJ_ASDK = 212,
	逆战BJ_NMKYB = 217,
	SD逆战OL_IOSHDSX = 219,
	SD逆战OL_CDYYB = 220,
	SD逆战OL_腾讯应用宝 = 230,
	CSGZ = 231,
	sd逆战OL_越狱串钢局 = 233,
	PC端 = 602,
}
