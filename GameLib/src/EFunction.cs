/// <summary>
/// Game functions (features). The value is the row id of the Function table (ECsvFunction), which
/// the server also uses in its function-open lists; None (0) is no function, max ends the list.
/// </summary>
public enum EFunction
{
	None = 0,
	Battle = 1,				//战斗
	Task = 2,				//任务
	TaskSection = 3,		//章节
	Section = 4,			//章节奖励
	Package = 5,			//背包
	Equipment = 6,			//装备强化
	EquipmentDuanZao = 7,	//装备锻造
	EquipmentJingLian = 8,	//装备精炼
	EquipmentJinJie = 9,	//装备进阶
	EquipmentXiangQian = 10,	//装备镶嵌
	Skill = 11,				//技能
	SkillWuShuang = 12,		//无双技能
	UniqueSkill = 13,		//绝技
	Heroine = 14,			//魂侍
	Partner = 15,			//侍魂
	PartnerPeiXun = 16,		//侍魂培训
	PartnerRongHe = 17,		//侍魂融合
	PartnerJinHua = 18,		//侍魂进化
	Wing = 19,				//翅膀
	Shop = 20,				//商城
	Friend = 21,			//好友
	mail = 22,				//邮件
	System = 23,			//设置
	Activity = 24,			//活动
	RechargeBack = 25,		//充值返利
	ActivityEnter = 26,		//活动入口
	Signin = 27,			//签到
	Daily = 28,				//每日必做
	StarsoulTask = 29,		//星魂任务
	VenusLove = 30,			//女神之爱
	FameHall = 31,			//名人堂
	Union = 32,				//公会
	Guildwar = 33,			//预约顶峰对决
	Qualifying = 34,		//净界祈福
	PurgatoryMap = 35,		//晶火之路
	Hunter = 36,			//猎天备战
	Team = 37,				//竞技团队
	MakeTeam = 38,			//组队
	Pata = 39,				//星链迷阵
	HeroSoulRaid = 40,		//英灵战场
	WarFame = 41,			//名声竞技
	HerosoulStage = 42,		//魂将演武
	Explore = 43,			//探险
	UpAblity = 44,			//我要变强
	VipTest = 45,			//VIP体验
	AutoFight = 46,			//自动战斗
	PkModel = 47,			//PK模式
	max,
}

/// <summary>
/// How a function's open times repeat (Function table open_type).
/// </summary>
public enum EFunctionOpenType
{
	None = 0,
	Day = 1,
	Week = 2,
	Month = 3,
}

/// <summary>
/// Windows a Todo row can open (CCommon.OpenUI); the Todo table gives the number.
/// </summary>
public enum EUIName
{
	None = 0,
	UITask = 1,
	UIHerosoul = 2,
	UIPartner = 3,
	UIPurgatory = 4,
	UIPartner_Train = 5,
	UIHeroSoul_Reel = 6,
	UIHeroSoul_Merge = 7,
	UIGuildBuild = 8,
	UIRoleSkill = 9,
	UIQualifying = 10,
	UIHuntdevil_team = 11,
	UIHunter = 12,
	UIQulifying_Credit = 13,
	UIEquipment_StarUp = 14,
	UIEquipment_Forge = 15,
	UIEquipment_Inlay = 16,
	UIEquipment_Inlay_Equipment = 17,
	UIEquipment_Inlay_Item = 18,
	UIEquipment_Inlay_Stone = 19,
	UIEquipment_Refine = 20,
	UIEquipment_Advance = 21,
	UIBaseSystem_Role = 22,
	UIBaseSystem_Package = 23,
	UIBaseSystem_Ward = 24,
	UIExplore = 25,
	UIGuild_Main = 26,
	UIActivity_recharge = 27,
}
