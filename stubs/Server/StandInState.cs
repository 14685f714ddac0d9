// Stand-in for the servers' data store: accounts, their roles per server, kept in memory only.
using System;
using System.Collections.Generic;

// each job group keeps what it needs of the role in its own part of this class
partial class StandInRole
{
	public int id;
	public string nick;
	public uint level = 1;
	public uint career;
	public int serverId;
	public DateTime deleteAt = DateTime.MinValue;	// MinValue = not being deleted
	public uint sceneId;
	public bool firstEnterDone;
	// money as UpEconomyMsg carries it, a new role's purse to start
	public int gold = StandInState.StartGold;
	public int diamond = StandInState.StartDiamond;
	public int ep = 100;
	public int epmax = 100;
	public int epTimes;		// stamina bought today
	public int starsoul = GateSession.StartStarsoul;
	public int commonTicket = GateSession.StartCommonTicket;	// the purse's common: ordinary summon tickets
	public int mindTicket;	// the purse's mind: advanced summon tickets
	public int cowwool = 10;	// the dress lottery's cotton, and its golden one
	public int goldcowwool;
	public int exp;
	// bag items by package id (PT_pack 1000 + slot); worn gear 3001..3006
	public List<SoulProtocol.Item> bag = new List<SoulProtocol.Item>();
	public List<SoulProtocol.Item> worn = new List<SoulProtocol.Item>();
	// the functions the role has open (Function.csv ids)
	public HashSet<int> funcs = new HashSet<int>();
}

class StandInAccount
{
	public string userId;
	public string token;
	public int lastServer;
	public HashSet<int> roleServers = new HashSet<int>();
	public List<StandInRole> roles = new List<StandInRole>();
}

static class StandInState
{
	public static readonly object Lock = new object();
	// seconds a deleted role can still be restored
	public const int DeleteDelay = 24 * 3600;
	// first scene of a new role: the opening (SCommon.OPEN_SCENE_ID), whose skip button or result
	// leads to the main city (scene 1000)
	public const uint FirstSceneId = 1501;
	public const int ServerCount = 8;
	public const int StartGold = 10000;
	public const int StartDiamond = 100;
	public const int BagSize = 60;
	public const int ServerPageSize = 6;

	static Dictionary<string, StandInAccount> byToken = new Dictionary<string, StandInAccount>();
	static Dictionary<string, StandInAccount> byUser = new Dictionary<string, StandInAccount>();
	static int nextRoleId = 10001;

	// the center's login: one account per user id, the token is derived from it
	public static StandInAccount Login(string userId)
	{
		lock (Lock)
		{
			StandInAccount acc;
			if (!byUser.TryGetValue(userId, out acc))
			{
				acc = new StandInAccount();
				acc.userId = userId;
				acc.token = "token_" + userId;
				byUser[userId] = acc;
				byToken[acc.token] = acc;
			}
			return acc;
		}
	}

	public static StandInAccount ByToken(string token)
	{
		lock (Lock)
		{
			StandInAccount acc;
			byToken.TryGetValue(token ?? "", out acc);
			return acc;
		}
	}

	public static StandInAccount ByUser(string userId)
	{
		lock (Lock)
		{
			StandInAccount acc;
			byUser.TryGetValue(userId ?? "", out acc);
			return acc;
		}
	}

	public static bool NameTaken(string nick)
	{
		lock (Lock)
		{
			foreach (StandInAccount acc in byUser.Values)
			{
				foreach (StandInRole r in acc.roles)
				{
					if (r.nick == nick)
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	public static int NewRoleId()
	{
		lock (Lock)
		{
			return nextRoleId++;
		}
	}
}
