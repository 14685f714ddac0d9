// Stand-in for the center server: answers the acts the client posts, from the request and a small in-memory state.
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
		switch (act)
		{
		case "getCenterUrl":
			param["urlResource"] = "http://127.0.0.1:" + httpPort + "/cdn/";
			param["urlGameLog"] = "http://127.0.0.1:" + httpPort + "/gamelog";
			break;
		}
		JsonData reply = new JsonData();
		reply["param"] = param;
		return reply.ToJson();
	}
}
