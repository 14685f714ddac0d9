// Stand-in for the game server's hero side: the role's skills, hero souls, partner, exp exchange
// and VIP. Each part keeps its state in StandInRole and answers in its own GateHeroes<Part>.cs.
using System;
using System.Collections.Generic;
using SoulProtocol;

partial class GateSession
{
	// errors of the hero side, shown from ErrorStr.csv
	public const int ERR_HERO_LEVEL = -12501;		// the role's level is below what the row needs
	public const int ERR_HERO_MONEY = -12502;		// too little of the money the row costs
	public const int ERR_HERO_ITEM = -12503;		// too few of the items the row costs
	public const int ERR_HERO_MAX = -12504;			// already at the highest level or stage
	public const int ERR_HERO_BAD = -12505;			// no such skill, soul, slot or row for the role
	public const int ERR_HERO_PRE = -12506;			// a skill or stage the row needs first is missing

	partial void RegisterHeroes()
	{
		RegisterHeroSkills();
		RegisterHeroSouls();
		RegisterHeroPartner();
		RegisterHeroExp();
		RegisterHeroVip();
	}
}
