// Stand-in for the game server's exp exchange: a role at the level cap (the ExpLvl.csv level whose
// role_exp is 0) keeps the exp it gains and may trade it for gold, ten exp a gold piece. The
// stand-in option --role-exp N starts new roles with N exp, their level following from ExpLvl.csv.
using System;
using System.Collections.Generic;
using SoulProtocol;

partial class StandInRole
{
	public StandInRole()
	{
		int n;
		if (int.TryParse(ServerMain.ArgAfter("--role-exp"), out n))
		{
			exp = n;
			while ((n = Tables.Int(Tables.Row("ExpLvl", level), "role_exp")) > 0 && exp >= n)
			{
				exp -= n;
				level++;
			}
		}
	}

	// at the level cap: ExpLvl.csv has the level with no exp to the next
	public bool AtLevelCap
	{
		get
		{
			Dictionary<string, string> row = Tables.Row("ExpLvl", level);
			return row != null && Tables.Int(row, "role_exp") == 0;
		}
	}
}

partial class GateSession
{
	// exp a gold piece costs
	const int ExpPerGold = 10;

	void RegisterHeroExp()
	{
		handlers[SMsgDefine.MSG_EXP_EXCHANGE] = body => ExchangeExp();
		// the exchange is offered to a role at the cap; click 0 marks exp waiting to be traded
		onEnterWorld.Add(() =>
		{
			SendRoleExp();
			if (role.AtLevelCap)
			{
				Send(SMsgDefine.RSP_EXPEXCHANGE_NOTIFY, new ExpExchangeNotifyMsg { click = role.exp >= ExpPerGold ? 0u : 1u });
			}
		});
	}

	// the role's exp and level (EnterGameMsg carries no exp); the other attributes stay as they are
	void SendRoleExp()
	{
		PActorAttr a = new PActorAttr();
		a.crit = a.darkatk = a.darkdef = a.dodge = a.hit = a.holyatk = a.holydef = a.hp = a.hpmax = -1;
		a.matk = a.mdef = a.mp = a.mpmax = a.natureatk = a.naturedef = a.parry = a.patk = a.pdef = -1;
		a.sp = a.speed = a.spmax = a.weakatk = a.weakdef = -1;
		lock (StandInState.Lock)
		{
			a.exp = role.exp;
			a.level = (int)role.level;
		}
		Send(SMsgDefine.RSP_ATTRS_UPDATE, a);
	}

	// all whole tens of the exp become gold; the rest stays
	void ExchangeExp()
	{
		ExpExchangeMsg msg = new ExpExchangeMsg();
		lock (StandInState.Lock)
		{
			if (!role.AtLevelCap || role.exp < ExpPerGold)
			{
				SendError(RSP_ERROR_CODE, role.AtLevelCap ? ERR_HERO_BAD : ERR_HERO_LEVEL, "exp " + role.exp + " level " + role.level);
				return;
			}
			msg.gold = role.exp / ExpPerGold;
			role.gold += msg.gold;
			role.exp -= msg.gold * ExpPerGold;
			msg.exp = (uint)role.exp;
		}
		SendEconomy();
		Send(SMsgDefine.RSP_EXPEXCHANGE_DO, msg);
	}
}
