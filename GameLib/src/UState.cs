/// <summary>
/// Animation state of an actor (AnimData.State), played by UMecAnimCtrl.
/// </summary>
public enum UState
{
	Idle = 0,		//待机
	Move,			//移动 (也包括战斗中的 Seek)
	Attack,			//普攻
	Skill,			//技能
	Hit,			//受击
	Die,			//死亡
	Relive,			//起身/复活
	Restore,		//技能后摇
	Show,			//展示
}

/// <summary>
/// Acts of the idle state; AnimData.Hash.Fight is the Fight one.
/// </summary>
public enum UIdle
{
	Idle = 0,		//普通待机
	Fight = 1,		//战斗待机
	Appear = 2,		//出场后待机
}

/// <summary>
/// Acts of the move state out of battle; the values are IMove's.
/// </summary>
public enum UMove
{
	Walk = 0,
	Run = 1,
}

/// <summary>
/// Acts of the move state in battle (seeking a target); the values are IMove's.
/// </summary>
public enum USeek
{
	Walk = 0,
	Run = 1,
}

/// <summary>
/// Acts of the hit state. Hits after Hit2 knock the actor down: Act - Hit2 is the URelive it
/// gets up with (Knock - Hit2 = Rise).
/// </summary>
public enum UHit
{
	Hit1 = 0,		//轻受击
	Hit2 = 1,		//重受击
	Knock = 2,		//击倒
	KnockH = 3,		//击飞
}

/// <summary>
/// Acts of the relive (get up) and die states.
/// </summary>
public enum URelive
{
	Revive = 0,		//原地复活
	Rise = 1,		//击倒后起身
	Rise2 = 2,		//击飞后起身
}
