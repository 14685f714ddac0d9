// Stand-in for the game server's answers to the main screen's jobs: where an item comes from
// (item-source tracking), computed from TrackItem.csv, Purgatory.csv and the role's stages; and
// the arena's credit exchange a tracking row leads to (ExchangeTable.csv, the role's credit).
using System;
using System.Collections.Generic;
using System.Globalization;
using SoulProtocol;

partial class StandInRole
{
	// the credit exchange's rows bought (ExchangeTable.csv id) and when each was last bought
	public Dictionary<uint, int> creditBought = new Dictionary<uint, int>();
	public Dictionary<uint, DateTime> creditBoughtOn = new Dictionary<uint, DateTime>();
}

partial class GateSession
{
	public const int ERR_CREDIT_SHORT = -16001;	// too little arena credit
	// ExchangeTable.csv rule (SCommon.ExchangeRule) and Conditions1 (SCommon.ExchangeCondition)
	const int ExchangeDay = 1, ExchangeWeek = 2;
	const int ExchangeRank = 2, ExchangeLevel = 3;

	partial void RegisterMainScreen()
	{
		handlers[SMsgDefine.PTrackItemReq] = body => TrackItemSources(Parse<PTrackItemReq>(body));
		handlers[SMsgDefine.MSG_QUALIFYING_EXCHANGE] = body => CreditExchange(Parse<ExchangeReq>(body).id);
	}

	// a credit shop row (ids 2000-2999) bought: its price taken from the role's credit, its item
	// (the male or female one, by the role's InitRole.csv sex) put in the bag; refused when the
	// day's or week's limit is used up, the rank's segment or the level is short of the row's
	// condition, the credit is short or the bag is full
	void CreditExchange(uint id)
	{
		ExchangeMsg msg = new ExchangeMsg();
		lock (StandInState.Lock)
		{
			Dictionary<string, string> row = Tables.Row("ExchangeTable", id);
			int rule = Tables.Int(row, "rule");
			int count;
			DateTime on;
			role.creditBought.TryGetValue(id, out count);
			if (role.creditBoughtOn.TryGetValue(id, out on) && (rule == ExchangeDay && on.Date != Now().Date
				|| rule == ExchangeWeek && on.Date.AddDays(-(((int)on.DayOfWeek + 6) % 7)) != Now().Date.AddDays(-(((int)Now().DayOfWeek + 6) % 7))))
			{
				count = 0;
			}
			int condition = Tables.Int(row, "Conditions1");
			int need = Tables.Int(row, "ConditionsLv1");
			int cost = Tables.Int(row, "use_num");
			int item = Tables.Int(row, Tables.Int(Tables.Row("InitRole", role.career), "sex") == 2 ? "item2" : "item1");
			if (row == null || id / 1000 != 2)
			{
				SendError(RSP_ERROR_CODE, ERR_SHOP_NO_GOODS, "no credit goods " + id);
				return;
			}
			if ((rule == ExchangeDay || rule == ExchangeWeek) && count >= Tables.Int(row, "limit"))
			{
				SendError(RSP_ERROR_CODE, ERR_SHOP_LIMIT, "bought " + count);
				return;
			}
			if (condition == ExchangeRank && need != 0 && need < Tables.Int(ArenaRankRow(ArenaRank(role)), "Dan")
				|| condition == ExchangeLevel && need > role.level)
			{
				SendError(RSP_ERROR_CODE, ERR_LEVEL, "condition " + condition + " " + need);
				return;
			}
			if (role.arenaCredit < cost)
			{
				SendError(RSP_ERROR_CODE, ERR_CREDIT_SHORT, "credit " + role.arenaCredit + " < " + cost);
				return;
			}
			if (!GiveItem(item, Math.Max(1, Tables.Int(row, "itemnumber"))))
			{
				SendError(RSP_ERROR_CODE, ERR_BAG_FULL, "bag full");
				return;
			}
			role.arenaCredit -= cost;
			role.creditBought[id] = count + 1;
			role.creditBoughtOn[id] = Now();
			msg.id = id;
			msg.num = (uint)(count + 1);
		}
		SendArenaPurse();
		Send(SMsgDefine.RSP_QUALIFY_EXCHANGE, msg);
	}

	// the item's sources the role has open: the purgatory floors whose scene the role has reached,
	// and its stages the role can enter, each with the goals met (stars) and today's runs
	void TrackItemSources(PTrackItemReq req)
	{
		PTrackItemMsg msg = new PTrackItemMsg();
		Dictionary<string, string> row = Tables.Row("TrackItem", req.item);
		lock (StandInState.Lock)
		{
			uint reached = 0;
			foreach (KeyValuePair<uint, FightStageState> stage in role.fightStages)
			{
				if (stage.Value.passed)
				{
					reached = Math.Max(reached, stage.Key / 10);
				}
			}
			foreach (uint floor in TrackIds(row, "purgatory"))
			{
				if (Tables.Int(Tables.Row("Purgatory", floor), "limit_scene") <= reached)
				{
					msg.pur_indexs.Add(floor);
				}
			}
			foreach (uint stageId in TrackIds(row, "instance"))
			{
				if (FightStageOpen(stageId) != 0)
				{
					FightStageState st = FightStage(stageId);
					PTrackInsStar ins = new PTrackInsStar();
					ins.id = stageId;
					ins.star = (uint)st.target.Count;
					ins.count = (uint)st.count;
					msg.ins_indexs.Add(ins);
				}
			}
		}
		Send(SMsgDefine.PTrackItemMsg, msg);
	}

	// the ids of a cell written as a list, "[1,2]"
	static List<uint> TrackIds(Dictionary<string, string> row, string column)
	{
		List<uint> ids = new List<uint>();
		string cell;
		if (row == null || !row.TryGetValue(column, out cell))
		{
			return ids;
		}
		foreach (string part in cell.Trim('[', ']', ' ').Split(','))
		{
			uint id;
			if (uint.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
			{
				ids.Add(id);
			}
		}
		return ids;
	}
}
