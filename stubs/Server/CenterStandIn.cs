// Stand-in for the center server: answers the acts the client posts, from the request and a small in-memory state.
// Replies use the client's envelope (LNHttpEnvelope): {"handler":"CCenterServer.OnXxx","param":{...}}.
using System;
using System.Collections.Generic;
using LitJson;

class CenterStandIn
{
	int httpPort;

	public CenterStandIn(int httpPort)
	{
		this.httpPort = httpPort;
	}

	public string Handle(string act, Dictionary<string, string> form)
	{
		JsonData param = new JsonData();
		param["retCode"] = 0;
		string handler = null;
		switch (act)
		{
		case "getCenterUrl":
			param["urlResource"] = "http://127.0.0.1:" + httpPort + "/cdn/";
			param["urlGameLog"] = "http://127.0.0.1:" + httpPort + "/gamelog";
			break;
		case "getRecommendServer":
		case "getRecommendServerReview":
			handler = "CCenterServer.OnGetRecommendServer";
			{
				StandInAccount acc = StandInState.ByUser(Get(form, "user_id"));
				int id = acc != null && acc.lastServer > 0 ? acc.lastServer : 1;
				param["recommendServer"] = Server(id, acc);
			}
			break;
		case "login":
		case "codeLogin":
			handler = "CCenterServer.OnLogin";
			{
				string userId = Get(form, "user_id");
				if (string.IsNullOrEmpty(userId))
				{
					userId = Get(form, "userid");
				}
				if (string.IsNullOrEmpty(userId))
				{
					userId = Get(form, "account");
				}
				if (string.IsNullOrEmpty(userId))
				{
					param["retCode"] = 1;
					param["retMsg"] = "no user";
					break;
				}
				StandInAccount acc = StandInState.Login(userId);
				param["token"] = acc.token;
				param["user_id"] = acc.userId;
			}
			break;
		case "getServerStatus":
			handler = "CCenterServer.OnGetServerStatus";
			{
				int id = ToInt(Get(form, "server_id"), 1);
				param["server_id"] = id;
				param["status"] = Status(id);
			}
			break;
		case "getServerList":
		case "getServerListReview":
			handler = "CCenterServer.OnGetServerList";
			{
				StandInAccount acc = StandInState.ByUser(Get(form, "user_id"));
				int maxPage = (StandInState.ServerCount + StandInState.ServerPageSize - 1) / StandInState.ServerPageSize;
				int page = Math.Min(Math.Max(ToInt(Get(form, "page"), 1), 1), maxPage);
				JsonData list = new JsonData();
				list.SetJsonType(JsonType.Array);
				for (int i = (page - 1) * StandInState.ServerPageSize + 1; i <= Math.Min(page * StandInState.ServerPageSize, StandInState.ServerCount); i++)
				{
					list.Add(Server(i, acc));
				}
				param["serverList"] = list;
				param["lastServer"] = Server(acc != null && acc.lastServer > 0 ? acc.lastServer : 1, acc);
				param["maxPage"] = maxPage;
			}
			break;
		case "updateUserLastServer":
			{
				StandInAccount acc = StandInState.ByToken(Get(form, "token"));
				if (acc != null)
				{
					acc.lastServer = ToInt(Get(form, "server_id"), 1);
				}
			}
			break;
		case "updateUserRoleServer":
			{
				StandInAccount acc = StandInState.ByToken(Get(form, "token"));
				if (acc != null)
				{
					lock (StandInState.Lock)
					{
						int id = ToInt(Get(form, "server_id"), 1);
						if (Get(form, "mark") == "1")
						{
							acc.roleServers.Add(id);
						}
						else
						{
							acc.roleServers.Remove(id);
						}
					}
				}
			}
			break;
		case "payment":
		case "getOutOrderNo":
		case "getOrderInfo":
			// payment stays unpaid
			param["retCode"] = 1;
			param["retMsg"] = "unpaid";
			break;
		}
		return LNHttpEnvelope.Wrap(handler, param);
	}

	// one server entry; every server is the gate stand-in on 127.0.0.1
	static JsonData Server(int id, StandInAccount acc)
	{
		JsonData s = new JsonData();
		s["server_id"] = id;
		s["merge_id"] = id;
		s["server_title"] = "S" + id;
		s["server_ip"] = "127.0.0.1";
		s["server_port"] = ServerMain.GatePort;
		s["hadrole"] = acc != null && acc.roleServers.Contains(id) ? 1 : 0;
		s["status"] = Status(id);
		s["maintain_note"] = "";
		return s;
	}

	// 1 fluent, 2 recommend, 3 hot, 4 crowded (5 = maintain is not used)
	static int Status(int id)
	{
		return id == 1 ? 2 : 1 + (id % 4);
	}

	static string Get(Dictionary<string, string> form, string key)
	{
		string v;
		return form.TryGetValue(key, out v) ? v : null;
	}

	static int ToInt(string s, int def)
	{
		int v;
		return int.TryParse(s, out v) ? v : def;
	}
}
