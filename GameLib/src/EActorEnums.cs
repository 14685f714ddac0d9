/// <summary>
/// Kind of an actor (PActorInfo.actor_type from the server, EActor.type).
/// </summary>
public enum ActorType
{
	Role = 0,			//自己
	Player = 1,			//其他玩家
	Hero = 2,			//英雄
	Monster = 3,		//怪物
	Npc = 4,			//npc
	Pet = 5,			//宠物
	Call = 6,			//召唤物
	Partner = 7,		//侍魂(伙伴)
	SpecialPlayer = 8,	//当作怪物的玩家
	MovieNpc = 9,		//剧情npc
	UI = 10,			//界面模型
}

/// <summary>
/// Rarity of an actor (Actor table rank: 1 normal, 2 elite, 3 boss).
/// </summary>
public enum ActorRank
{
	None = 0,
	Normal = 1,		//普通
	Elite = 2,		//精英
	Boss = 3,		//boss
}

/// <summary>
/// Career of a role; the numbers are SCommon.Career's (1 paladin, 2 magicsword, 4 warrior) and
/// are used as bit masks too.
/// </summary>
public enum CareerType
{
	Knight = 1,
	Runner = 2,
	Warrior = 4,
}

/// <summary>
/// Sex of a role (InitRole table sex).
/// </summary>
public enum Sex
{
	male = 1,
	female = 2,
}

/// <summary>
/// Bind points of a model. The names Upper..R_Wing are also the names of the pendant model's
/// child transforms (ItemManager looks them up by ToString()); Max sizes the bind array.
/// </summary>
public enum Bind
{
	None = 0,
	Origin,
	Hips,
	Chest,
	Spine,
	Head,
	RUpperArm,
	LUpperArm,
	RLowerArm,
	LLowerArm,
	RLowerLeg,
	LLowerLeg,
	RWeapon,
	LWeapon,
	Jaw,
	Root,
	Upper,
	R_Wing,
	Max,
}

/// <summary>
/// Way of moving; tables write it 1-based (moveType 1 = Walk).
/// </summary>
public enum IMove
{
	Walk = 0,
	Run = 1,
}

/// <summary>
/// Acts of the show state (AnimData.Act while showing).
/// </summary>
public enum UShow
{
	Appear = 0,
	Greet = 1,
}
