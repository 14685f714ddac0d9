/// <summary>
/// Kind of a scene (Scene table "type" column, read by name or number).
/// </summary>
public enum ESceneType
{
	None = 0,
	UNKNOWN = 1,
	Init = 2,			//启动
	Login = 3,			//登录
	SelectServer = 4,	//选服
	Main = 5,
	City = 6,			//主城
	World = 7,			//野外
	Story = 8,			//剧情
	PVE = 9,			//普通副本
	Team = 10,			//竞技团队
	Purgatory = 11,		//晶火之路
	Hunter = 12,		//猎天备战
	Qualifying = 13,	//净界祈福
	Pata = 14,			//星链迷阵
	Guild = 15,			//公会
	GuildWar = 16,		//公会战
	GVE = 17,
	HeroSoulRaid = 18,	//英灵战场
	HeroSoulStage = 19,	//魂将演武
	RealTime = 20,		//实时战斗
	Expedition = 21,	//远征
}

/// <summary>
/// Difficulty of a stage: the last digit of a stage id (stage = scene * 10 + degree);
/// Common &lt; Hard &lt; Elite.
/// </summary>
public enum EStageDegree
{
	None = 0,
	Common = 1,		//普通
	Hard = 2,		//困难
	Elite = 3,		//精英
}

/// <summary>
/// Colour style of a stage door (Scene table stage_color).
/// </summary>
public enum EStageColor
{
	None = 0,
	Hard = 1,
	Elite = 2,
}

public enum EStageState
{
	None = 0,
	Running = 1,
}

/// <summary>
/// State of a stage (PStageInfo.state from the server).
/// </summary>
public enum ELevelState
{
	Close = 0,		//未开启
	Open = 1,		//可挑战
	Pass = 2,		//已通关
	LvlLimit = 3,	//等级不足
}

/// <summary>
/// Kind of an npc (Npc table "type" column).
/// </summary>
public enum ENpcType
{
	None = 0,
	Npc = 1,			//普通npc
	GoLevel = 2,		//关卡入口
	GoWord = 3,			//传送点
	WorldBuilding = 4,	//世界建筑
}

/// <summary>
/// Result of a battle (ResultMsg.ret; 1 is a win). Default is the client's "no result yet".
/// </summary>
public enum FailReason
{
	Default = 0,
	Success = 1,
	Fail = 2,
	Dead = 3,
	Exit = 4,
	TimeOut = 5,
	Join = 6,
}
