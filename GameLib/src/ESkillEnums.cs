/// <summary>
/// Kind of a skill (Skill table "type"; also sent as RoleSkillUpgradeReq.skill_type).
/// All is only a query value (MCsv.GetSkill_ByJobType).
/// </summary>
public enum SkillType
{
	Normal = 1,		//普攻
	Skill = 2,		//技能
	Ex = 3,			//无双/绝技
	Passive = 4,	//被动
	All = 100,
}

/// <summary>
/// How a skill is aimed (Skill table castType, 使用方式).
/// </summary>
public enum SkillCastType
{
	None = 0,
	Dir = 1,	//方向
	Pos = 2,	//位置
}

/// <summary>
/// Start and end kind of a skill stage (SkillStage castStart/castEnd).
/// </summary>
public enum SkillCastKind
{
	None = 0,
	Target,
	Dot,
	Rand,
	SmartDir,
	Call,
	Deform,
}

/// <summary>
/// Collision kind of a skill stage (SkillStage castAi, 碰撞类型).
/// </summary>
public enum SkillCastAi
{
	None = 0,
	Bind,
	Blink,
	Track,
	Parabola,
	RayIn,
	RayOut,
	RayBack,
	Rotate,
	RotateAround,
	RotateTrack,
}

/// <summary>
/// Range shape of a skill stage (SkillStage rType).
/// </summary>
public enum SkillRange
{
	None = 0,
	Cycl,	//圆形
	Cone,	//扇形
	Rect,	//矩形
}

/// <summary>
/// Control mode on hit (SkillStage hitKind).
/// </summary>
public enum SkillHitKind
{
	None = 0,
	Push,	//击退
	Drag,	//拉拽
}

/// <summary>
/// Bit flags of SkillStage castSet (启动控制).
/// </summary>
public enum SkillCastSet
{
	Next = 1,
	Over = 2,
}

/// <summary>
/// Bit flags of SkillStage hitSet (范围控制).
/// </summary>
public enum SkillHitSet
{
	Crit = 1,
	Dodge = 2,
}

/// <summary>
/// Bit flags of SkillStage actSet (控制目标).
/// </summary>
public enum SkillActSet
{
	Cross = 1,
	FreeMove = 2,
	Impunity = 4,
	UnBreak = 8,
}

/// <summary>
/// How the AI casts a skill (SkillLv aiCastType).
/// </summary>
public enum SkillAiCastType
{
	Enemy = 0,
	Friend = 1,
	Heal = 2,
}

/// <summary>
/// BuffLv table "type" column; no value is named by the code.
/// </summary>
public enum BuffType
{
	None = 0,
}

/// <summary>
/// BuffLv stackSet: what a second copy of a buff does.
/// </summary>
public enum BuffStackSet
{
	None = 0,
	Cover,	//覆盖
	Stack,	//叠加
}

/// <summary>
/// BuffLv checkSet: when a buff is checked.
/// </summary>
public enum BuffCheckSet
{
	None = 0,
	Time,
	PreAttack,
	PostAttack,
	PreHit,
	PostHit,
}

/// <summary>
/// BuffLv affect: what a buff does.
/// </summary>
public enum BuffAffect
{
	State = 0,
	Buff,
	Shield,
	Dispel,
	Incur,
	Influence,
	FeedBack,
	Rebound,
	Refine,
	LessCd,
}

/// <summary>
/// Extra effect of a buff check result.
/// </summary>
public enum BuffEffect
{
	None = 0,
	DispelSkill,
}
