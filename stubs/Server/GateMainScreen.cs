// Stand-in for the game server's answers to the main screen's jobs: where an item comes from
// (item-source tracking), computed from TrackItem.csv, Purgatory.csv and the role's stages.
using System;
using System.Collections.Generic;
using System.Globalization;
using SoulProtocol;

partial class GateSession
{
	partial void RegisterMainScreen()
	{
		handlers[SMsgDefine.PTrackItemReq] = body => TrackItemSources(Parse<PTrackItemReq>(body));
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
