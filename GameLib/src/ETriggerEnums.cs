/// <summary>
/// Trigger events (keys of the Trigger table's trigger column, parsed by name).
/// </summary>
public enum ETriggerType
{
	None = 0,
	EnterScene,
	EnterZone,
	TaskAccept,
	TaskFinish,
	TaskDone,
	StoryDone,
	MovieDone,
	NewbieGuideDone,
	EventDone,
	FuncOpen,
	LevelChange,
	OpenUi,
	CloseUi,
	NpcDie,
	NpcHurt,
	NpcHpLT,
	RoleHurt,
	BossBlood,
	EliteMonsterBlood,
	MonsterSkill,
	BattleOver,
	BattleRoundStart,
	BattleRoundOver,
	CutBossBegin,
	CutBossEnd,
	DropItem,
	EPNotEnough,
	OnSoulBack,
	ShowNextZoneArrow,
	SkillInfoArrive,
	UseSkillDeform,
	VipCanTest,
	VipTest,
}

/// <summary>
/// Trigger conditions (keys of the Trigger table's condition column, parsed by name).
/// </summary>
public enum EConditionType
{
	None = 0,
	InScene,
	InZone,
	LevelAt,
	LevelLess,
	LevelMore,
	CurTask,
	CurTaskCanAccept,
	CurTaskFinish,
	CurTaskLevelLimit,
	TaskHaveDone,
	MainTaskHasDone,
	CurGuide,
	PreGuideDone,
	GuideNotDone,
	CurMovie,
	FuncHasOpen,
	FuncNotOpen,
	SkillHasStudy,
	SkillId,
	HpPercent,
	NpcHpPercent,
	BloodAt,
	BloodLess,
	BloodMore,
	BattleStartRound,
	CurBattleRound,
}

/// <summary>
/// Things a Todo row does (keys of the Todo table's todo column, parsed by name).
/// </summary>
public enum ETodoType
{
	None = 0,
	AcceptTask,
	AcceptableTask,
	Story,
	PlayMovie,
	EnterScene,
	OpenUI,
	OpenFunc,
	SetFuncFalse,
	DoNewbieGuide,
	DoneNewbieGuide,
	SpawnMonster,
	SetAi,
	ShowTips,
	ShowSceneTips,
	DestroySceneTips,
	ScreenLabel,
	ShowBattleDone,
	AddUseItemCollider,
	ThinkVipTest,
}
