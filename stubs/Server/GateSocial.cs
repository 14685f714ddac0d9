// Stand-in for the game server's social side: chat (world, private, horn, GM command, voice),
// friends, nearby roles, blacklist, the player card, duel challenges, mail and rankings. What one
// role does reaches the other roles through the open sessions (GateSession.All).
using System;
using System.Collections.Generic;
using SoulProtocol;

// what the social side keeps of a role
partial class StandInRole
{
	public HashSet<int> friends = new HashSet<int>();
	public HashSet<int> blacks = new HashSet<int>();
}

// voice messages kept for their listeners, by speaker and number
static class VoiceStore
{
	public static readonly List<VoiceMsg> All = new List<VoiceMsg>();
}

partial class GateSession
{
	// errors of the social side, shown from ErrorStr.csv
	public const int ERR_CHAT_LEVEL = -14001;		// below the level chat needs
	public const int ERR_TARGET_OFFLINE = -14002;	// the other role is not in the world
	public const int ERR_NO_DIAMOND = -14003;		// too few diamonds for the horn
	public const int ERR_BAD_COMMAND = -14004;		// a GM command the server does not know
	public const int ERR_NO_VOICE = -14005;			// no such voice message

	// the level below which the server refuses chat lines (the client's MChat.LIMIT_LV)
	const int ChatLevel = 10;
	// Cost.csv row of the horn's price in diamonds
	const int HornCost = 10021;

	partial void RegisterSocial()
	{
		handlers[SMsgDefine.MSG_CHAT_WORLD] = body => ChatToAll(SMsgDefine.RSP_CHAT_WORLD, Parse<WorldMsg>(body).txt, 0);
		handlers[SMsgDefine.MSG_CHAT_FLY] = body => ChatToAll(SMsgDefine.RSP_CHAT_FLY, Parse<WorldMsg>(body).txt, Tables.Int(Tables.Row("Cost", HornCost), "value"));
		handlers[SMsgDefine.MSG_CHAT_PRIVATE] = body => ChatPrivate(Parse<TalkSingleMsg>(body));
		handlers[SMsgDefine.MSG_COMMAND] = body => Command(Parse<WorldMsg>(body).txt);
		handlers[SMsgDefine.MSG_SPEAK_VOICE_ID] = body => KeepVoice(Parse<VoiceMsg>(body));
		handlers[SMsgDefine.MSG_SPEAK_ID] = body => SendVoice(Parse<VoiceMsg>(body));
	}

	// the sessions whose role is in the world now
	static List<GateSession> InWorld()
	{
		lock (All)
		{
			return All.FindAll(s => s.role != null && s.inWorld);
		}
	}

	static GateSession Online(int roleId)
	{
		return InWorld().Find(s => s.role.id == roleId);
	}

	// a line every role in the world sees, the sender too; price diamonds are taken first
	void ChatToAll(ushort id, string txt, int price)
	{
		if (role == null || string.IsNullOrEmpty(txt))
		{
			return;
		}
		if (role.level < ChatLevel)
		{
			SendError(RSP_ERROR_CODE, ERR_CHAT_LEVEL, "level " + role.level);
			return;
		}
		if (price > 0)
		{
			lock (StandInState.Lock)
			{
				if (role.diamond < price)
				{
					SendError(RSP_ERROR_CODE, ERR_NO_DIAMOND, "diamond " + role.diamond);
					return;
				}
				role.diamond -= price;
			}
			SendEconomy();
		}
		WorldMsg msg = new WorldMsg();
		msg.id = (uint)role.id;
		msg.nick = role.nick;
		msg.t = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		msg.txt = txt;
		foreach (GateSession s in InWorld())
		{
			if (!s.role.blacks.Contains(role.id))
			{
				s.Send(id, msg);
			}
		}
	}

	// a line only its target gets; the sender's client keeps its own copy
	void ChatPrivate(TalkSingleMsg req)
	{
		if (role == null || string.IsNullOrEmpty(req.txt))
		{
			return;
		}
		if (role.level < ChatLevel)
		{
			SendError(RSP_ERROR_CODE, ERR_CHAT_LEVEL, "level " + role.level);
			return;
		}
		GateSession to = Online((int)req.toid);
		if (to == null)
		{
			SendError(RSP_ERROR_CODE, ERR_TARGET_OFFLINE, "role " + req.toid + " is not online");
			return;
		}
		if (to.role.blacks.Contains(role.id))
		{
			return;
		}
		TalkSingleMsg msg = new TalkSingleMsg();
		msg.id = (uint)role.id;
		msg.nick = role.nick;
		msg.t = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		msg.toid = req.toid;
		msg.tovipbadgelv = req.tovipbadgelv;
		msg.txt = req.txt;
		to.Send(SMsgDefine.RSP_CHAT_PRIVATE, msg);
	}

	// GM commands typed after '@': "level N" sets the role's level
	void Command(string cmd)
	{
		string[] words = (cmd ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int n;
		if (role != null && words.Length == 2 && words[0] == "level" && int.TryParse(words[1], out n) && n >= 1 && n <= Tables.Rows("ExpLvl").Count)
		{
			RoleLevelUpMsg msg = new RoleLevelUpMsg();
			lock (StandInState.Lock)
			{
				msg.preLvl = (int)role.level;
				role.level = (uint)n;
				msg.curLvl = n;
			}
			Send(SMsgDefine.RSP_ROLE_LEVELUP, msg);
			return;
		}
		SendError(RSP_ERROR_CODE, ERR_BAD_COMMAND, "unknown command " + cmd);
	}

	// a recorded voice message (id = its listener): kept, and its number told to the speaker
	void KeepVoice(VoiceMsg req)
	{
		if (role == null || req.voice == null || req.voice.Length == 0)
		{
			return;
		}
		if (role.level < ChatLevel)
		{
			SendError(RSP_ERROR_CODE, ERR_CHAT_LEVEL, "level " + role.level);
			return;
		}
		VoiceMsg kept = new VoiceMsg();
		kept.id = (uint)role.id;
		kept.seconds = req.seconds;
		kept.voice = req.voice;
		lock (VoiceStore.All)
		{
			kept.index = VoiceStore.All.Count;
			VoiceStore.All.Add(kept);
		}
		VoiceMsg reply = new VoiceMsg();
		reply.id = kept.id;
		reply.index = kept.index;
		Send(SMsgDefine.RSP_CHAT_VOICE, reply);
	}

	// a listener asks for a voice message by speaker and number
	void SendVoice(VoiceMsg req)
	{
		VoiceMsg kept = null;
		lock (VoiceStore.All)
		{
			if (req.index >= 0 && req.index < VoiceStore.All.Count && VoiceStore.All[req.index].id == req.id)
			{
				kept = VoiceStore.All[req.index];
			}
		}
		if (kept == null)
		{
			SendError(RSP_ERROR_CODE, ERR_NO_VOICE, "no voice " + req.id + "/" + req.index);
			return;
		}
		Send(SMsgDefine.RSP_CHAT_SPEAK, kept);
	}
}
