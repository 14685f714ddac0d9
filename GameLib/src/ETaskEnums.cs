/// <summary>
/// Task table "type" column (ECsvTask): 0 guide, 1 main line, 2 side line, 6 daily (table comment);
/// Target has no number in the code and takes 3.
/// </summary>
public enum ETaskType
{
	Main = 1,		//主线
	Side = 2,		//支线
	Target = 3,		//目标
	Today = 6,		//日常
}

/// <summary>
/// Task table "kinds" column: what the player has to do. ToEnum reads the name or the number.
/// </summary>
public enum ETaskKinds
{
	None = 0,
	HitMonster = 1,			//打怪
	Collect = 2,			//采集
	Pick = 3,				//拾取
	UseItem = 4,			//使用物品
	PassBattle = 5,			//过关斩将
	GuardNpc = 6,			//护送NPC
	GuardItem = 7,			//护送物件
	SendNpc = 8,			//送货NPC
	SendItem = 9,			//送货物品
	Pass_battle_star = 10,	//过关斩将星数
	Story = 11,				//对话
	Partner_level = 12,		//伙伴等级
	Soul_level = 13,		//魂侍等级
	Soul_star_num = 14,		//魂侍星数
	Hunter_devil_num = 15,	//魔化者试炼
	Hunter_num = 16,		//骑士试炼
	Purgateory_num = 17,	//魔王地界
	Hunter_devil_win_num = 18,
	Hunter_win_num = 19,
	Purgateory_win_num = 20,
	Soul_reel_num = 21,		//魂侍点击卡牌奖励次数
	Skill_upgrade = 22,		//技能一键升级
	Stone_merge = 23,		//进入宝石合成
	SKill_upgrade_num = 24,	//魂侍技能升级n次
	Qualifying_num = 25,	//竞技场挑战次数
	Qualifying_rank = 26,	//竞技场排名
	Qualifying_getcredit = 27,	//竞技场挑战并胜利获得积分
	Qualifying_exchange = 28,	//竞技场积分兑换道具
	Fashion = 29,			//时装
	Guild_present = 30,		//公会异火赠送
	Explore = 31,			//探险
	Equip_forge = 32,		//打造装备
	Equip_starup = 33,		//装备强化
	Equip_starup_sum = 34,	//累计装备强化
	Equip_refine_sum = 35,	//累计装备洗练
	Equip_advance_sum = 36,	//累计装备进阶
	Join_guild = 37,		//加入公会
	Role_stagereward = 38,	//章节奖励
	Suit = 39,				//套装
}

/// <summary>
/// Kind of a task progress change sent by the server (field t of the task progress message).
/// </summary>
public enum ETaskNumType
{
	None = 0,
	Monster = 1,
	GetItem = 2,
	PassScene = 3,
	SkillUpgradeNum = 4,
	Qualifying_num = 5,
	Qualifying_getcredit = 6,
	Qualifying_exchange = 7,
	GuildPresent = 8,
	Explore = 9,
	Soul_reel_num = 10,
	Equip_forge = 11,
	Equip_starup = 12,
	Equip_starup_sum = 13,
	Equip_refine_sum = 14,
	Equip_advance_sum = 15,
}

/// <summary>
/// State of one task; the server sends it as a number (PTask.state). 0 = none.
/// </summary>
public enum ETaskState
{
	None = 0,
	Lock = 1,			//未解锁
	Accept = 2,			//等待接受
	Progress = 3,		//进行中
	Finish = 4,			//完成,可交
	Done = 5,			//已交
	Fail = 6,			//失败
	Level_limit = 7,	//等级限制
	Story = 8,			//对话
}

/// <summary>
/// Kind of object in a story line (json "type" of a story row).
/// </summary>
public enum EStoryType
{
	None = 0,
	Role = 1,
	Npc = 2,
	Monster = 3,
	Partner = 4,
}

/// <summary>
/// Sprite of a task button (json "sprite").
/// </summary>
public enum TaskButtonType
{
	None = 0,
	HandsUp = 1,
	Shovel = 2,
}
