// Stand-in for the gate server's login stage: auth, random name, create/delete/rename role, enter game,
// enter/transfer scene, heartbeat. Message ids as in the client's SMsgDefine.
using System;
using System.Collections.Generic;
using SoulProtocol;

// a role of a merged server keeps its old server's prefix until it is renamed
partial class StandInRole
{
	public bool renamed;
}

partial class GateSession
{
	// the stand-in behaves as a server merged from others (--merged): each role is listed as
	// "S<server id>.<name>" until it is renamed
	public static bool Merged = false;

	// client -> server
	const ushort MSG_AUTH_ID = 1;
	const ushort MSG_CREATE_ROLE_ID = 2;
	const ushort MSG_DELETE_ROLE_ID = 3;
	const ushort MSG_CREATE_NAME_ID = 4;
	const ushort MSG_RECONNECT = 5;
	const ushort MSG_CANCEL_DEL_ROLE_ID = 6;
	const ushort MSG_RENAME = 7;
	const ushort MSG_ENTERGAME_ID = 10000;
	const ushort MSG_ENTERSCENE_ID = 10001;
	const ushort MSG_TRANSFERSCENE_ID = 10004;
	const ushort MSG_FirstEnter_ID = 10008;
	const ushort REQ_HeartBeat = 10009;
	// server -> client
	const ushort RSP_AUTH_ID = 1;
	const ushort RSP_UPDATE_KEY = 2;
	const ushort RSP_CREATE_NAME = 3;
	const ushort RSP_LOGIN_ERROR = 4;
	const ushort RSP_ERROR_CODE = 50000;
	const ushort RSP_ENTER_GAME = 50001;
	const ushort RSP_SCENE_TRANSFER = 50002;
	const ushort MSG_HeartBeat = 50004;
	const ushort RSP_RECONNECT = 50242;

	// errors shown from the ErrorStr table
	public const int ERR_TOKEN = -10001;		// relogin
	public const int ERR_NAME_EMPTY = -10003;	// the client's own code for an empty name
	public const int ERR_NAME_TAKEN = -10004;	// name already used
	public const int ERR_NO_ROLE = -10005;		// no such role

	static readonly string[] NameHead = { "Ar", "Bel", "Cor", "Dan", "El", "Fen", "Gal", "Hal", "Ith", "Kel", "Lor", "Mor", "Nor", "Or", "Per", "Ras", "Sel", "Tor", "Val", "Zan" };
	static readonly string[] NameTail = { "an", "ric", "wen", "dor", "ia", "mir", "eth", "ius", "ra", "gar", "lin", "os" };
	static readonly Random rnd = new Random();

	StandInAccount account;
	int serverId;
	StandInRole role;

	void Handle(ushort id, byte[] body)
	{
		switch (id)
		{
		case MSG_AUTH_ID:
			{
				AuthReq req = Parse<AuthReq>(body);
				account = StandInState.ByToken(req.token);
				if (account == null)
				{
					SendError(RSP_LOGIN_ERROR, ERR_TOKEN, "bad token");
					return;
				}
				serverId = req.serverId;
				if (!string.IsNullOrEmpty(SendKey))
				{
					KeyMsg key = new KeyMsg();
					key.key = SendKey;
					key.msgOrder = 1;
					Send(RSP_UPDATE_KEY, key);
					box = Encrypt.create_box(SendKey);
				}
				SendRoles(0);
			}
			break;
		case MSG_RECONNECT:
			{
				ReConnectReq req = Parse<ReConnectReq>(body);
				account = StandInState.ByToken(req.token);
				if (account == null)
				{
					SendError(RSP_LOGIN_ERROR, ERR_TOKEN, "bad token");
					return;
				}
				role = FindRole((int)req.roleId);
				if (role != null)
				{
					serverId = role.serverId;
				}
				Send(RSP_RECONNECT, (byte[])null);
			}
			break;
		case MSG_CREATE_NAME_ID:
			{
				CreateNameMsg msg = new CreateNameMsg();
				msg.name = RandomName();
				Send(RSP_CREATE_NAME, msg);
			}
			break;
		case MSG_CREATE_ROLE_ID:
			{
				if (account == null)
				{
					return;
				}
				CreateRoleReq req = Parse<CreateRoleReq>(body);
				string nick = req.name == null ? "" : req.name.Trim();
				if (nick.Length == 0)
				{
					SendRoles(ERR_NAME_EMPTY);
					return;
				}
				lock (StandInState.Lock)
				{
					if (StandInState.NameTaken(nick))
					{
						SendRoles(ERR_NAME_TAKEN);
						return;
					}
					StandInRole r = new StandInRole();
					r.id = StandInState.NewRoleId();
					r.nick = nick;
					r.career = req.career;
					r.serverId = serverId;
					r.sceneId = StandInState.FirstSceneId;
					account.roles.Add(r);
					account.roleServers.Add(serverId);
				}
				SendRoles(0);
			}
			break;
		case MSG_DELETE_ROLE_ID:
		case MSG_CANCEL_DEL_ROLE_ID:
			{
				DeleteRoleReq req = Parse<DeleteRoleReq>(body);
				StandInRole r = FindRole((int)req.id);
				if (r == null)
				{
					SendRoles(ERR_NO_ROLE);
					return;
				}
				r.deleteAt = id == MSG_DELETE_ROLE_ID ? DateTime.Now.AddSeconds(StandInState.DeleteDelay) : DateTime.MinValue;
				SendRoles(0);
			}
			break;
		case MSG_RENAME:
			{
				ReNameReq req = Parse<ReNameReq>(body);
				StandInRole r = FindRole((int)req.id);
				string nick = req.name == null ? "" : req.name.Trim();
				if (r == null)
				{
					SendRoles(ERR_NO_ROLE);
					return;
				}
				if (nick.Length == 0)
				{
					SendRoles(ERR_NAME_EMPTY);
					return;
				}
				lock (StandInState.Lock)
				{
					if (nick != r.nick && StandInState.NameTaken(nick))
					{
						SendRoles(ERR_NAME_TAKEN);
						return;
					}
					r.nick = nick;
					r.renamed = true;
				}
				SendRoles(0);
			}
			break;
		case MSG_ENTERGAME_ID:
			{
				EnterGameReq req = Parse<EnterGameReq>(body);
				role = FindRole((int)req.roleId);
				if (role == null)
				{
					SendError(RSP_ERROR_CODE, ERR_NO_ROLE, "no role " + req.roleId);
					return;
				}
				inWorld = false;
				EnterGameMsg msg = new EnterGameMsg();
				msg.objId = (uint)role.id;
				msg.nick = role.nick;
				msg.level = role.level;
				msg.speed = 5000;
				msg.curPos = Pos(role.sceneId);
				msg.avatar = DefaultAvatar();
				msg.ep = (uint)role.ep;
				msg.epmax = (uint)role.epmax;
				msg.epcount = 0;
				msg.epcountmax = 5;
				msg.eptotal = 100;
				msg.viplevel = 0;
				msg.vipreallevel = 0;
				msg.vipbadge_lv = 0;
				msg.timeStamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset;
				msg.sceneId = role.sceneId;
				Send(RSP_ENTER_GAME, msg);
			}
			break;
		case MSG_ENTERSCENE_ID:
			{
				EnterSceneReq req = Parse<EnterSceneReq>(body);
				if (role != null)
				{
					role.sceneId = req.scene_id;
					EnterWorld();
				}
			}
			break;
		case MSG_FirstEnter_ID:
			if (role != null)
			{
				role.firstEnterDone = true;
			}
			break;
		case MSG_TRANSFERSCENE_ID:
			{
				TransferSceneReq req = Parse<TransferSceneReq>(body);
				TransferSceneMsg msg = new TransferSceneMsg();
				msg.pos = Pos(req.scene_id);
				msg.scene_id = req.scene_id;
				if (role != null)
				{
					role.sceneId = req.scene_id;
				}
				Send(RSP_SCENE_TRANSFER, msg);
			}
			break;
		case REQ_HeartBeat:
			Send(MSG_HeartBeat, new HeartBeatMsg());
			break;
		default:
			Action<byte[]> handler;
			if (handlers.TryGetValue(id, out handler))
			{
				handler(body);
			}
			else
			{
				Console.WriteLine("[gate] " + name + " no handler for " + id);
			}
			break;
		}
	}

	static PVector2 Pos(uint sceneId)
	{
		float[] p = SceneTable.Born(sceneId);
		PVector2 v = new PVector2();
		v.x = p[0];
		v.y = p[1];
		return v;
	}

	StandInRole FindRole(int id)
	{
		if (account == null)
		{
			return null;
		}
		lock (StandInState.Lock)
		{
			foreach (StandInRole r in account.roles)
			{
				if (r.id == id)
				{
					return r;
				}
			}
		}
		return null;
	}

	// the account's roles on this server; roles past their delete time are dropped
	void SendRoles(int errorNo)
	{
		AuthMsg msg = new AuthMsg();
		msg.errorNo = errorNo;
		lock (StandInState.Lock)
		{
			account.roles.RemoveAll(r => r.deleteAt != DateTime.MinValue && r.deleteAt <= DateTime.Now);
			foreach (StandInRole r in account.roles)
			{
				if (r.serverId != serverId)
				{
					continue;
				}
				AuthMsg.RoleList item = new AuthMsg.RoleList();
				item.id = r.id;
				item.nick = Merged && !r.renamed ? "S" + r.serverId + "." + r.nick : r.nick;
				item.level = (int)r.level;
				item.career = (int)r.career;
				item.del_remain_time = r.deleteAt == DateTime.MinValue ? 0u : (uint)Math.Max(1, (r.deleteAt - DateTime.Now).TotalSeconds);
				item.avatar = DefaultAvatar();
				msg.roleList.Add(item);
			}
		}
		Send(RSP_AUTH_ID, msg);
	}

	void SendError(ushort id, int errorNo, string text)
	{
		ErrorMsg msg = new ErrorMsg();
		msg.errorNo = errorNo;
		msg.errorStr = text;
		Send(id, msg);
	}

	// every part "unchanged" (the career's default look), no mount
	static PAvatar DefaultAvatar()
	{
		PAvatar a = new PAvatar();
		a.head = -1;
		a.body = -1;
		a.body_level = -1;
		a.body_advance = -1;
		a.right_hand = -1;
		a.right_hand_level = -1;
		a.right_hand_advance = -1;
		a.left_hand = -1;
		a.pendant = -1;
		a.mount = 0;
		return a;
	}

	static string RandomName()
	{
		lock (rnd)
		{
			for (int i = 0; i < 50; i++)
			{
				string n = NameHead[rnd.Next(NameHead.Length)] + NameTail[rnd.Next(NameTail.Length)];
				if (i > 10)
				{
					n += rnd.Next(100);
				}
				if (!StandInState.NameTaken(n))
				{
					return n;
				}
			}
			return "Hero" + rnd.Next(100000);
		}
	}
}
