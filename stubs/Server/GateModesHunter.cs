// Stand-in for the game server's world boss (猎天备战): the bosses of Hunter.csv while the mode is
// open, each fought in its boss scene (a Hunter scene), and each boss's ranking of the roles that
// beat it, the earliest first, kept for the whole server.
using System;
using System.Collections.Generic;
using SoulProtocol;

partial class StandInRole
{
	// the boss the role went to fight last (Hunter.csv id; 0 none)
	public uint hunterHit;
}

// a role that beat a boss, and when
class HunterRecord
{
	public int roleId;
	public string nick;
	public uint level;
	public uint time;
}

partial class GateSession
{
	// HunterBossMsg.state (HunterBossState)
	const int HunterNone = 0, HunterProgress = 1;
	// refusals, shown from ErrorStr.csv
	public const int ERR_HUNTER_SHUT = -15001;		// the world boss is not on now
	public const int ERR_HUNTER_NO_BOSS = -15002;	// no such boss

	// each boss's ranking (Hunter.csv id -> the roles that beat it, in the order they did)
	static readonly Dictionary<uint, List<HunterRecord>> hunterRanks = new Dictionary<uint, List<HunterRecord>>();

	void RegisterHunter()
	{
		handlers[SMsgDefine.PHunterBossOpenReq] = body => HunterOpen();
		handlers[SMsgDefine.PHunterBossCloseReq] = body => { };
		handlers[SMsgDefine.PHunterHitReq] = body => HunterHit(Parse<HunterHitReq>(body).id);
	}

	// the board: the mode's state and time to its next change, the bosses with how often each was
	// beaten and its ranking, the role's boss and its place there
	void HunterOpen()
	{
		HunterBossMsg msg = new HunterBossMsg();
		bool open = ModeOpen(FuncHunter);
		msg.state = open ? HunterProgress : HunterNone;
		msg.next_time = ModeSecondsToChange(FuncHunter);
		lock (StandInState.Lock)
		{
			msg.my_hit = role.hunterHit;
			foreach (Dictionary<string, string> row in Tables.Rows("Hunter"))
			{
				HunterBossInfo boss = new HunterBossInfo();
				boss.id = (uint)Tables.Int(row, "id");
				List<HunterRecord> rank;
				if (hunterRanks.TryGetValue(boss.id, out rank))
				{
					boss.num = (uint)rank.Count;
					for (int i = 0; i < rank.Count; i++)
					{
						HunterActorInfo actor = new HunterActorInfo();
						actor.rank = (uint)i + 1;
						actor.id = (uint)rank[i].roleId;
						actor.nick = rank[i].nick;
						actor.level = rank[i].level;
						actor.hunter_time = rank[i].time;
						boss.actors.Add(actor);
						if (boss.id == role.hunterHit && rank[i].roleId == role.id)
						{
							msg.my_rank = actor.rank;
						}
					}
				}
				msg.bosses.Add(boss);
			}
		}
		Send(SMsgDefine.PHunterBossInitMsg, msg);
	}

	// going to fight a boss: while the mode is on and the role has the boss's level, in its scene
	// (stage scene * 10, first zone scene * 100, as the client counts a Hunter scene)
	void HunterHit(uint id)
	{
		Dictionary<string, string> row = Tables.Row("Hunter", id);
		uint scene = (uint)Tables.Int(row, "boss_scene");
		lock (StandInState.Lock)
		{
			if (!ModeOpen(FuncHunter))
			{
				SendError(RSP_ERROR_CODE, ERR_HUNTER_SHUT, "world boss shut");
				return;
			}
			if (row == null || scene == 0)
			{
				SendError(RSP_ERROR_CODE, ERR_HUNTER_NO_BOSS, "no boss " + id);
				return;
			}
			if (role.level < Tables.Int(row, "lv"))
			{
				SendError(RSP_ERROR_CODE, ERR_LEVEL, "level " + role.level + " < " + Tables.Int(row, "lv"));
				return;
			}
			role.hunterHit = id;
		}
		ModeFight(scene, scene * 10, scene * 100);
	}

	// a boss beaten: the role enters its ranking once, at the time it first beat it
	void HunterWon(FightBattle b)
	{
		foreach (Dictionary<string, string> row in Tables.Rows("Hunter"))
		{
			if (Tables.Int(row, "boss_scene") != b.sceneId)
			{
				continue;
			}
			uint id = (uint)Tables.Int(row, "id");
			lock (StandInState.Lock)
			{
				List<HunterRecord> rank;
				if (!hunterRanks.TryGetValue(id, out rank))
				{
					rank = new List<HunterRecord>();
					hunterRanks[id] = rank;
				}
				if (!rank.Exists(r => r.roleId == role.id))
				{
					HunterRecord r = new HunterRecord();
					r.roleId = role.id;
					r.nick = role.nick;
					r.level = role.level;
					r.time = (uint)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset);
					rank.Add(r);
				}
			}
		}
	}
}
