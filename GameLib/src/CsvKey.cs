/// <summary>
/// Names the tables use for attributes, derived values, buff terms and control states; read by
/// name with Enum.Parse (exact case). EAttr keeps attribute k in slot (int)k - 1, which fixes
/// hpmax = 1 up to sp = 23; none = 0 is the value of an empty cell.
/// </summary>
public enum CsvKey
{
	none = 0,

	// 属性 (EAttr slots)
	hpmax = 1,
	mpmax = 2,
	patk = 3,
	pdef = 4,
	matk = 5,
	mdef = 6,
	crit = 7,
	parry = 8,
	weakdef = 9,
	weakatk = 10,
	natureatk = 11,
	naturedef = 12,
	holyatk = 13,
	holydef = 14,
	darkatk = 15,
	darkdef = 16,
	speed = 17,
	hit = 18,
	dodge = 19,
	spmax = 20,
	hp = 21,
	mp = 22,
	sp = 23,

	// Loop ends: CBuff walks hpmax..spdef (the maximum values) and hp..fdefele (the current pools).
	spdef = spmax,
	fdefele = sp,

	// 派生值 / AI
	dhp = 24,
	dmp,
	dsp,
	dist,
	range,
	hurt,
	per,

	// Buff 条件
	every,
	skill,
	id,
	type,
	buff,

	// 控制状态
	Stun,
	Taunt,
	Escape,
	Silence,
	Stand,
	SuperArmor,
	GodArmor,
	BreakArmor,
}
