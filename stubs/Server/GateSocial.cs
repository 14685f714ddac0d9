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
	// the role's mailbox; t (the send time) is each mail's id
	public List<Mail> mails = new List<Mail>();
	public bool newRoleMailsSent;
}

// voice messages kept for their listeners, by speaker and number
static class VoiceStore
{
	public static readonly List<VoiceMsg> All = new List<VoiceMsg>();
}

// duel challenges not answered yet: the asker ids by the id of the role asked
static class Challenges
{
	public static readonly Dictionary<int, HashSet<int>> ByTarget = new Dictionary<int, HashSet<int>>();
}

// the roles that have entered the world while the stand-in runs, by id: the ones a search, a
// friend list or a ranking can name
static class KnownRoles
{
	public static readonly Dictionary<int, StandInRole> ById = new Dictionary<int, StandInRole>();
	// the roles in the order they first entered the world
	static readonly List<StandInRole> met = new List<StandInRole>();

	// a role entering the world
	public static void Meet(StandInRole r)
	{
		lock (StandInState.Lock)
		{
			if (!ById.ContainsKey(r.id))
			{
				met.Add(r);
			}
			ById[r.id] = r;
		}
	}

	public static StandInRole Find(int id)
	{
		lock (StandInState.Lock)
		{
			StandInRole r;
			ById.TryGetValue(id, out r);
			return r;
		}
	}

	// the roles of these ids the stand-in knows
	public static List<StandInRole> Of(IEnumerable<int> ids)
	{
		return new List<int>(ids).ConvertAll(id => Find(id)).FindAll(r => r != null);
	}

	public static List<StandInRole> All()
	{
		lock (StandInState.Lock)
		{
			return new List<StandInRole>(met);
		}
	}

	// the power of a role: its combat, as the role sheet shows it
	public static int Power(StandInRole r)
	{
		return GateSession.RoleCombat(r);
	}
}

partial class GateSession
{
	// errors of the social side, shown from ErrorStr.csv
	public const int ERR_CHAT_LEVEL = -14001;		// below the level chat needs
	public const int ERR_TARGET_OFFLINE = -14002;	// the other role is not in the world
	public const int ERR_NO_DIAMOND = -14003;		// too few diamonds for the horn
	public const int ERR_BAD_COMMAND = -14004;		// a GM command the server does not know
	public const int ERR_NO_VOICE = -14005;			// no such voice message
	public const int ERR_NO_MAIL = -14006;			// no such mail

	// the level below which the server refuses chat lines (the client's MChat.LIMIT_LV), and the
	// highest level the GM command sets
	const int ChatLevel = 10;
	const int MaxLevel = 100;
	// Cost.csv row of the horn's price in diamonds
	const int HornCost = 10021;
	// the level both roles of a duel need
	const int DuelLevel = 15;
	// the answers a duel challenge gets (String.csv Challenge_Ret<n>): 0 none to show, refused,
	// the other is offline, accepted, no such challenge, the asker's level, oneself, the other's level
	const int DUEL_SHOWN = 0, DUEL_REFUSED = 1, DUEL_OFFLINE = 2, DUEL_ACCEPTED = 3, DUEL_GONE = 4, DUEL_MY_LEVEL = 5, DUEL_SELF = 7, DUEL_HIS_LEVEL = 8;
	// how many friends a role can have, and nearby roles a page
	const int FriendMax = 50;
	const int NearbyPage = 12;

	partial void RegisterSocial()
	{
		handlers[SMsgDefine.MSG_CHAT_WORLD] = body => ChatToAll(SMsgDefine.RSP_CHAT_WORLD, Parse<WorldMsg>(body).txt, 0);
		handlers[SMsgDefine.MSG_CHAT_FLY] = body => ChatToAll(SMsgDefine.RSP_CHAT_FLY, Parse<WorldMsg>(body).txt, Tables.Int(Tables.Row("Cost", HornCost), "value"));
		handlers[SMsgDefine.MSG_CHAT_PRIVATE] = body => ChatPrivate(Parse<TalkSingleMsg>(body));
		handlers[SMsgDefine.MSG_COMMAND] = body => Command(Parse<WorldMsg>(body).txt);
		handlers[SMsgDefine.MSG_SPEAK_VOICE_ID] = body => KeepVoice(Parse<VoiceMsg>(body));
		handlers[SMsgDefine.MSG_SPEAK_ID] = body => SendVoice(Parse<VoiceMsg>(body));

		onEnterWorld.Add(() =>
		{
			KnownRoles.Meet(role);
			FriendNotifyMsg notify = new FriendNotifyMsg();
			notify.num = (uint)role.friends.Count;
			notify.max = FriendMax;
			Send(SMsgDefine.RSP_FRIEND_INIT, notify);
		});
		handlers[SMsgDefine.MSG_FRIEND_LIST] = body => SendFriends();
		handlers[SMsgDefine.MSG_BLACK_LIST] = body => SendBlacks();
		handlers[SMsgDefine.MSG_ATTENTION_RATE] = body => SendAttentionRate();
		handlers[SMsgDefine.MSG_FRIEND_JOIN] = body => JoinFriend((int)Parse<JoinFriendReq>(body).id);
		handlers[SMsgDefine.MSG_FRIEND_REMOVE] = body => RemoveFriend((int)Parse<JoinFriendReq>(body).id);
		handlers[SMsgDefine.MSG_BLACK_JOIN] = body => JoinBlack((int)Parse<JoinBlacklistReq>(body).id);
		handlers[SMsgDefine.MSG_BLACK_REMOVE] = body => RemoveBlack((int)Parse<RemoveBlacklistReq>(body).id);
		handlers[SMsgDefine.MSG_SEARCH_ROLE] = body => SearchRole(Parse<SearchRoleReq>(body).name);
		handlers[SMsgDefine.MSG_NEARBY_LIST] = body => SendNearby();
		handlers[SMsgDefine.MSG_ROLE_DETAIL] = body => SendRoleDetail((int)Parse<RoleDetailReq>(body).id);
		handlers[SMsgDefine.MSG_NEARBY_DETAIL] = body => SendRoleInfo(Parse<RoleInfoReq>(body));

		onEnterWorld.Add(MailNewRoleRewards);
		handlers[SMsgDefine.MSG_GET_MAILLIST] = body => SendMails();
		handlers[SMsgDefine.MSG_GET_MAILINFO] = body => SendMailInfo(Parse<MailOpenReq>(body).t);
		handlers[SMsgDefine.MSG_OPEN_MAIL] = body => OpenMail(Parse<MailOpenReq>(body).t);
		handlers[SMsgDefine.MSG_GET_MAILITEM] = body => TakeMailItems(Parse<MailGetReq>(body).ts);
		handlers[SMsgDefine.MSG_DELETE_MAIL] = body => DeleteMails(Parse<MailDeleteReq>(body).ts);

		handlers[SMsgDefine.MSG_CHARTS_REQUEST_ID] = body => SendCharts();

		handlers[SMsgDefine.REQ_AskChallenge] = body => AskChallenge((int)Parse<AskChallengeReq>(body).id);
		handlers[SMsgDefine.REQ_AnswerChallenge] = body =>
		{
			AnswerChallengeReq req = Parse<AnswerChallengeReq>(body);
			AnswerChallenge((int)req.id, req.ret);
		};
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

	// the sessions in the world of these roles (read under the state's lock)
	static List<GateSession> Online(IEnumerable<int> roleIds)
	{
		List<int> ids;
		lock (StandInState.Lock)
		{
			ids = new List<int>(roleIds);
		}
		return ids.ConvertAll(id => Online(id)).FindAll(s => s != null);
	}

	// a chat line of the role's, sent now
	WorldMsg ChatLine(string txt)
	{
		WorldMsg msg = new WorldMsg();
		msg.id = (uint)role.id;
		msg.nick = role.nick;
		msg.t = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		msg.txt = txt;
		return msg;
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
		WorldMsg msg = ChatLine(txt);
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

	// GM commands typed after '@': "level N" sets the role's level, "day N" moves the stand-in's
	// clock N days on (the client takes it on entering the game again)
	void Command(string cmd)
	{
		string[] words = (cmd ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int n;
		if (role != null && words.Length == 2 && words[0] == "level" && int.TryParse(words[1], out n) && n >= 1 && n <= MaxLevel)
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
		if (words.Length == 2 && words[0] == "day" && int.TryParse(words[1], out n) && n >= 1)
		{
			System.Threading.Interlocked.Add(ref ClockOffset, n * 86400L);
			Console.WriteLine("[gate] the clock moves " + n + " days on: " + Now());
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

	// friend = 1, blacklist = 2, else 0, as this role sees the other
	int Relative(int other)
	{
		lock (StandInState.Lock)
		{
			return role.friends.Contains(other) ? 1 : role.blacks.Contains(other) ? 2 : 0;
		}
	}

	static int Scene(StandInRole r)
	{
		return (int)r.sceneId;
	}

	void SendFriends()
	{
		FriendListMsg msg = new FriendListMsg();
		msg.friend_max = FriendMax;
		lock (StandInState.Lock)
		{
			msg.friend_num = (uint)role.friends.Count;
		}
		foreach (StandInRole r in KnownRoles.Of(role.friends))
		{
			FriendListMsg.Friend f = new FriendListMsg.Friend();
			f.id = (uint)r.id;
			f.level = r.level;
			f.name = r.nick;
			f.online = Online(r.id) != null ? 1 : 0;
			f.scene = Scene(r);
			f.tid = r.career;
			msg.friends.Add(f);
		}
		Send(SMsgDefine.RSP_FRIEND_LIST, msg);
	}

	void SendBlacks()
	{
		BlackListMsg msg = new BlackListMsg();
		foreach (StandInRole r in KnownRoles.Of(role.blacks))
		{
			BlackListMsg.Black b = new BlackListMsg.Black();
			b.id = (uint)r.id;
			b.level = r.level;
			b.name = r.nick;
			b.online = Online(r.id) != null ? 1 : 0;
			b.scene = Scene(r);
			b.tid = r.career;
			msg.blacks.Add(b);
		}
		Send(SMsgDefine.RSP_BLACK_LIST, msg);
	}

	// how many roles have this one among their friends
	int AttentionRate(StandInRole r)
	{
		return KnownRoles.All().FindAll(o => o.friends.Contains(r.id)).Count;
	}

	void SendAttentionRate()
	{
		AttentionRateMsg msg = new AttentionRateMsg();
		msg.rate = AttentionRate(role);
		Send(SMsgDefine.RSP_ATTENTION_RATE, msg);
	}

	// result 0 (nothing changed) for oneself, an unknown role, one already a friend, or a full list
	void JoinFriend(int id)
	{
		StandInRole r = KnownRoles.Find(id);
		JoinFriendMsg msg = new JoinFriendMsg();
		msg.id = (uint)id;
		lock (StandInState.Lock)
		{
			if (r != null && r != role && !role.friends.Contains(id) && role.friends.Count < FriendMax)
			{
				role.friends.Add(id);
				msg.removeBlack = role.blacks.Remove(id) ? 1 : 0;
				msg.result = 1;
				msg.tid = r.career;
				msg.level = r.level;
				msg.name = r.nick;
				msg.scene = Scene(r);
			}
			msg.friend_num = (uint)role.friends.Count;
		}
		Send(SMsgDefine.RSP_FRIEND_JOIN, msg);
		GateSession to = msg.result == 1 ? Online(id) : null;
		if (to != null)
		{
			JoinMeMsg me = new JoinMeMsg();
			me.name = role.nick;
			me.rate = AttentionRate(r);
			to.Send(SMsgDefine.RSP_FRIEND_JOIN_ME, me);
		}
	}

	void RemoveFriend(int id)
	{
		RemoveFriendMsg msg = new RemoveFriendMsg();
		msg.id = (uint)id;
		lock (StandInState.Lock)
		{
			role.friends.Remove(id);
			msg.friend_num = (uint)role.friends.Count;
		}
		Send(SMsgDefine.RSP_FRIEND_REMOVE, msg);
	}

	// a blocked role leaves the friend list; its lines no longer reach this one
	void JoinBlack(int id)
	{
		StandInRole r = KnownRoles.Find(id);
		if (r == null || r == role)
		{
			return;
		}
		JoinBlacklistMsg msg = new JoinBlacklistMsg();
		lock (StandInState.Lock)
		{
			role.blacks.Add(id);
			msg.removeFriend = role.friends.Remove(id) ? id : -1;
		}
		msg.id = (uint)id;
		msg.tid = r.career;
		msg.level = r.level;
		msg.name = r.nick;
		msg.scene = Scene(r);
		Send(SMsgDefine.RSP_BLACK_JOIN, msg);
	}

	void RemoveBlack(int id)
	{
		lock (StandInState.Lock)
		{
			role.blacks.Remove(id);
		}
		RemoveBlacklistMsg msg = new RemoveBlacklistMsg();
		msg.id = (uint)id;
		Send(SMsgDefine.RSP_BLACK_REMOVE, msg);
	}

	// result 0 when no other role has that name
	void SearchRole(string name)
	{
		string want = (name ?? "").Trim();
		StandInRole r = KnownRoles.All().Find(o => o.nick == want && o != role);
		SearchRoleMsg msg = new SearchRoleMsg();
		if (r != null)
		{
			msg.result = 1;
			msg.id = (uint)r.id;
			msg.tid = r.career;
			msg.level = r.level;
			msg.name = r.nick;
			msg.scene = Scene(r);
			msg.relative = Relative(r.id);
		}
		Send(SMsgDefine.RSP_ROLE_SEARCH, msg);
	}

	// the other roles in the world in this role's scene, a page a message
	void SendNearby()
	{
		List<GateSession> near = InWorld().FindAll(s => s != this && s.role.sceneId == role.sceneId);
		int pages = Math.Max(1, (near.Count + NearbyPage - 1) / NearbyPage);
		for (int page = 1; page <= pages; page++)
		{
			NearbyListMsg msg = new NearbyListMsg();
			msg.index = (uint)page;
			msg.pageNum = (uint)pages;
			foreach (GateSession s in near.GetRange((page - 1) * NearbyPage, Math.Min(NearbyPage, near.Count - (page - 1) * NearbyPage)))
			{
				NearbyListMsg.Role r = new NearbyListMsg.Role();
				r.id = (uint)s.role.id;
				r.level = (int)s.role.level;
				r.name = s.role.nick;
				r.relative = Relative(s.role.id);
				r.scene = Scene(s.role);
				r.tid = s.role.career;
				msg.roles.Add(r);
			}
			Send(SMsgDefine.RSP_NEARBY_LIST, msg);
		}
	}

	// the player card of another role
	void SendRoleDetail(int id)
	{
		StandInRole r = KnownRoles.Find(id);
		if (r == null)
		{
			SendError(RSP_ERROR_CODE, ERR_NO_ROLE, "no role " + id);
			return;
		}
		RoleDetailMsg msg = new RoleDetailMsg();
		msg.id = (uint)r.id;
		msg.tid = r.career;
		msg.level = r.level;
		msg.name = r.nick;
		msg.force = KnownRoles.Power(r);
		msg.relative = Relative(r.id);
		msg.guildname = GuildName(r);
		msg.online = Online(r.id) != null ? 1 : 0;
		msg.avatar = DefaultAvatar();
		msg.equipment.AddRange(Worn(r));
		Send(SMsgDefine.RSP_ROLE_DETAIL, msg);
	}

	// the same card asked from the nearby list or a ranking
	void SendRoleInfo(RoleInfoReq req)
	{
		StandInRole r = KnownRoles.Find((int)req.id);
		RoleInfoMsg msg = new RoleInfoMsg();
		msg.id = (int)req.id;
		msg.where = req.where;
		if (r != null)
		{
			msg.tid = (int)r.career;
			msg.level = (int)r.level;
			msg.name = r.nick;
			msg.force = KnownRoles.Power(r);
			msg.relative = Relative(r.id);
			msg.guildname = GuildName(r);
			msg.online = Online(r.id) != null ? 1 : 0;
			msg.avatar = DefaultAvatar();
			msg.equipment.AddRange(Worn(r));
		}
		Send(SMsgDefine.RSP_ROLE_INFO, msg);
	}

	static List<RoleInfoMsg.Item> Worn(StandInRole r)
	{
		List<RoleInfoMsg.Item> list = new List<RoleInfoMsg.Item>();
		lock (StandInState.Lock)
		{
			foreach (Item i in r.worn)
			{
				RoleInfoMsg.Item w = new RoleInfoMsg.Item();
				w.pos = i.packageId;
				w.item = i.itemType;
				w.amount = i.amount;
				w.level = i.level;
				list.Add(w);
			}
		}
		return list;
	}

	// the last mail id given out; ids are send times in seconds, one a mail
	static uint lastMailT;

	// puts a mail from the system in the role's box and tells the client a mail came
	void SendMail(StandInRole to, string title, string content, int gold, int diamond, params int[] itemsAndAmounts)
	{
		Mail m = new Mail();
		lock (StandInState.Lock)
		{
			lastMailT = Math.Max(lastMailT + 1, (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			m.t = lastMailT;
		}
		m.title = title;
		m.content = content;
		m.sender = new MailPlayer();
		m.sender.nick = "[mail_sender_system]";
		m.receiver = new MailPlayer();
		m.receiver.id = (uint)to.id;
		m.receiver.nick = to.nick;
		m.money = new Mail.Money();
		m.money.gold = gold;
		m.money.diamond = diamond;
		for (int i = 0; i + 1 < itemsAndAmounts.Length; i += 2)
		{
			MailItem item = new MailItem();
			item.id = (uint)itemsAndAmounts[i];
			item.amount = itemsAndAmounts[i + 1];
			m.items.Add(item);
		}
		lock (StandInState.Lock)
		{
			to.mails.Add(m);
		}
		GateSession s = Online(to.id);
		if (s != null)
		{
			s.Send(SMsgDefine.RSP_MAIL_TIP, (byte[])null);
		}
	}

	// the rewards due to a new role, mailed when it first enters the world: a welcome gift of gold
	// and the first item of Item.csv, and a starter pack of diamonds and its second item
	void MailNewRoleRewards()
	{
		lock (StandInState.Lock)
		{
			if (role.newRoleMailsSent)
			{
				return;
			}
			role.newRoleMailsSent = true;
		}
		List<Dictionary<string, string>> items = Tables.Rows("Item");
		int first = items.Count > 0 ? Tables.Int(items[0], "id") : 0, second = items.Count > 1 ? Tables.Int(items[1], "id") : first;
		SendMail(role, "[mail_welcome_title]", "[mail_welcome_text]", 500, 0, first, 5);
		SendMail(role, "[mail_starter_title]", "[mail_starter_text]", 0, 20, second, 1);
	}

	Mail FindMail(uint t)
	{
		lock (StandInState.Lock)
		{
			return role.mails.Find(m => m.t == t);
		}
	}

	void SendMails()
	{
		MailGetListRsp msg = new MailGetListRsp();
		lock (StandInState.Lock)
		{
			msg.mails.AddRange(role.mails);
		}
		Send(SMsgDefine.RSP_MAIL_LIST, msg);
	}

	void SendMailInfo(uint t)
	{
		Mail m = FindMail(t);
		if (m == null)
		{
			SendError(RSP_ERROR_CODE, ERR_NO_MAIL, "no mail " + t);
			return;
		}
		MailInfoRsp msg = new MailInfoRsp();
		msg.info = m;
		Send(SMsgDefine.RSP_MAIL_GETINFO, msg);
	}

	void OpenMail(uint t)
	{
		Mail m = FindMail(t);
		if (m != null)
		{
			m.is_read = true;
		}
	}

	// each mail's money and items go to the role once; a mail whose items the bag has no room
	// for keeps them
	void TakeMailItems(List<uint> ts)
	{
		bool full = false;
		foreach (uint t in ts)
		{
			Mail m = FindMail(t);
			if (m == null || m.is_got)
			{
				continue;
			}
			bool fits = true;
			foreach (MailItem i in m.items)
			{
				fits = fits && GiveItem((int)i.id, i.amount);
			}
			if (!fits)
			{
				full = true;
				continue;
			}
			lock (StandInState.Lock)
			{
				role.gold += m.money == null ? 0 : m.money.gold;
				role.diamond += m.money == null ? 0 : m.money.diamond;
				m.is_got = true;
				m.is_read = true;
			}
		}
		SendEconomy();
		if (full)
		{
			SendError(RSP_ERROR_CODE, ERR_BAG_FULL, "bag full");
			return;
		}
		Send(SMsgDefine.RSP_MAIL_GET, (byte[])null);
	}

	void DeleteMails(List<uint> ts)
	{
		lock (StandInState.Lock)
		{
			role.mails.RemoveAll(m => ts.Contains(m.t));
		}
		Send(SMsgDefine.RSP_MAIL_DELETE, (byte[])null);
	}

	// the roles by level and by power, highest first (ties by id), and where this role stands in
	// each; no partner or soul rankings, as the stand-in's roles have neither
	void SendCharts()
	{
		List<StandInRole> roles = KnownRoles.All();
		List<StandInRole> byLevel = new List<StandInRole>(roles);
		byLevel.Sort((a, b) => a.level != b.level ? b.level.CompareTo(a.level) : a.id.CompareTo(b.id));
		List<StandInRole> byPower = new List<StandInRole>(roles);
		byPower.Sort((a, b) => KnownRoles.Power(a) != KnownRoles.Power(b) ? KnownRoles.Power(b).CompareTo(KnownRoles.Power(a)) : a.id.CompareTo(b.id));
		ChartsRoleMsg msg = new ChartsRoleMsg();
		foreach (StandInRole r in byLevel)
		{
			msg.level_list.Add(RankInfo(r, byLevel, byPower));
		}
		foreach (StandInRole r in byPower)
		{
			msg.force_list.Add(RankInfo(r, byLevel, byPower));
		}
		msg.level_rank = (uint)(byLevel.IndexOf(role) + 1);
		msg.force_rank = (uint)(byPower.IndexOf(role) + 1);
		Send(SMsgDefine.RSP_CHARTS_ROLE, msg);
	}

	static RoleRankInfo RankInfo(StandInRole r, List<StandInRole> byLevel, List<StandInRole> byPower)
	{
		RoleRankInfo i = new RoleRankInfo();
		i.id = (uint)r.id;
		i.nick = r.nick;
		i.career = r.career;
		i.level = (int)r.level;
		i.force = KnownRoles.Power(r);
		i.level_rank = (uint)(byLevel.IndexOf(r) + 1);
		i.force_rank = (uint)(byPower.IndexOf(r) + 1);
		i.guild = GuildName(r);
		i.camp = "";
		i.avatar = DefaultAvatar();
		return i;
	}

	void SendAnswer(GateSession to, int ret)
	{
		AnswerChallengeMsg msg = new AnswerChallengeMsg();
		msg.ret = ret;
		to.Send(SMsgDefine.MSG_AnswerChallenge, msg);
	}

	// a duel challenge goes to the other role when both are in the world and have the level for it
	void AskChallenge(int id)
	{
		if (role == null)
		{
			return;
		}
		GateSession to = Online(id);
		int refusal = id == role.id ? DUEL_SELF : to == null ? DUEL_OFFLINE : role.level < DuelLevel ? DUEL_MY_LEVEL : to.role.level < DuelLevel ? DUEL_HIS_LEVEL : DUEL_SHOWN;
		if (refusal != DUEL_SHOWN)
		{
			SendAnswer(this, refusal);
			return;
		}
		lock (Challenges.ByTarget)
		{
			if (!Challenges.ByTarget.ContainsKey(id))
			{
				Challenges.ByTarget[id] = new HashSet<int>();
			}
			Challenges.ByTarget[id].Add(role.id);
		}
		AskChallengeMsg msg = new AskChallengeMsg();
		msg.id = role.id;
		msg.level = (int)role.level;
		msg.combat = KnownRoles.Power(role);
		msg.nick = role.nick;
		to.Send(SMsgDefine.MSG_AskChallenge, msg);
	}

	// ret 0 accepts, 1 refuses; the asker is told which, the answerer's notice moves on
	void AnswerChallenge(int askerId, int ret)
	{
		bool asked;
		lock (Challenges.ByTarget)
		{
			HashSet<int> askers;
			asked = role != null && Challenges.ByTarget.TryGetValue(role.id, out askers) && askers.Remove(askerId);
		}
		GateSession asker = Online(askerId);
		if (!asked || asker == null)
		{
			SendAnswer(this, DUEL_GONE);
			return;
		}
		SendAnswer(asker, ret == 0 ? DUEL_ACCEPTED : DUEL_REFUSED);
		SendAnswer(this, DUEL_SHOWN);
	}
}
