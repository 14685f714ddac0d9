// Stand-in for the game server's tips side: a role's red-dot tips (CTip's EN_TIP_TYPE names) as the
// client sets them (MSG_SET_TIP_REQ), each answered with the tip as the role now has it (RSP_TIP),
// and the role's tips sent once it enters the world (RSP_TIP_LIST).
using System.Collections.Generic;
using SoulProtocol;

partial class StandInRole
{
	public readonly Dictionary<string, bool> tips = new Dictionary<string, bool>();
}

partial class GateSession
{
	partial void RegisterTips()
	{
		handlers[SMsgDefine.MSG_SET_TIP_REQ] = body => SetTip(Parse<ReqSetTip>(body));
		onEnterWorld.Add(SendTips);
	}

	void SetTip(ReqSetTip req)
	{
		TipRsp msg = new TipRsp();
		msg.tip = new TipRsp.Tip();
		lock (StandInState.Lock)
		{
			role.tips[req.str_type] = req.b_is;
			msg.tip.str_type = req.str_type;
			msg.tip.b_is = role.tips[req.str_type];
		}
		Send(SMsgDefine.RSP_TIP, msg);
	}

	void SendTips()
	{
		TipListRsp msg = new TipListRsp();
		lock (StandInState.Lock)
		{
			foreach (KeyValuePair<string, bool> tip in role.tips)
			{
				TipRsp.Tip t = new TipRsp.Tip();
				t.str_type = tip.Key;
				t.b_is = tip.Value;
				msg.tips.Add(t);
			}
		}
		Send(SMsgDefine.RSP_TIP_LIST, msg);
	}
}
