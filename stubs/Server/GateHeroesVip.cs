// Stand-in for the game server's VIP: the role's VIP level from the money it has paid (Vip.csv exp;
// the stand-in takes no payment, so a new role stays at 0), the VIP trial it is offered once, and
// its VIP badges (VipBadge.csv c2 diamonds each).
using System;
using System.Collections.Generic;
using SoulProtocol;

partial class StandInRole
{
	// money paid, as Vip.csv exp counts it
	public int vipPaid;
	public bool vipTrialOffered;
	public DateTime vipTrialEnd = DateTime.MinValue;
	public int vipBadge;

	// the VIP level the paid money reaches: Vip.csv row L's exp is what level L + 1 needs
	public int VipRealLevel
	{
		get
		{
			int lv = 0;
			Dictionary<string, string> row;
			while ((row = Tables.Row("Vip", lv)) != null && Tables.Int(row, "exp") > 0 && vipPaid >= Tables.Int(row, "exp") && Tables.Row("Vip", lv + 1) != null)
			{
				lv++;
			}
			return lv;
		}
	}

	public bool VipTrialOn
	{
		get { return vipTrialEnd > DateTime.Now; }
	}

	// the level in effect: the trial's while it runs and is higher
	public int vipLevel
	{
		get { return VipTrialOn ? Math.Max(VipRealLevel, GateSession.VipTrialLevel) : VipRealLevel; }
	}
}

partial class GateSession
{
	// the VIP level and seconds of the trial
	public const int VipTrialLevel = 4;
	const int VipTrialSeconds = 1800;
	// Function.csv VipTest
	const int FuncVipTest = 45;
	// Todo.csv row that offers the trial (ThinkVipTest)
	const int TodoThinkVipTest = 4502;

	void RegisterHeroVip()
	{
		handlers[SMsgDefine.MSG_VIP_INFO] = body => VipInfo();
		handlers[SMsgDefine.MSG_VIP_TASTE] = body => StartVipTrial();
		handlers[SMsgDefine.MSG_VIP_TASTE_OPEN] = body => Send(SMsgDefine.RSP_VIP_TASTE_OPEN, new OpenTasteVipMsg { show = 0 });
		handlers[SMsgDefine.MSG_VIPBADGE_INFO] = body => SendVipBadges();
		handlers[SMsgDefine.MSG_VIPBADGE_ACTIVE] = body => ActivateVipBadge(Parse<VipBadgeActiveReq>(body).lv);
		onEnterWorld.Add(() =>
		{
			SendVip(0);
			if (role.VipTrialOn)
			{
				Send(SMsgDefine.RSP_VIP_TASTE_UPDATE, new TasteVipUpdate { time = VipTrialLeft(), show = 1 });
			}
		});
	}

	uint VipTrialLeft()
	{
		return (uint)Math.Max(0, (role.vipTrialEnd - DateTime.Now).TotalSeconds);
	}

	// the VIP screen; a role that never paid and was never offered the trial is offered it first
	void VipInfo()
	{
		bool offer = false;
		lock (StandInState.Lock)
		{
			if (!role.vipTrialOffered && role.VipRealLevel == 0)
			{
				role.vipTrialOffered = true;
				offer = true;
			}
		}
		if (offer)
		{
			Send(SMsgDefine.RSP_EVENT, new EventRsp { id = TodoThinkVipTest });
		}
		SendVip(1);
	}

	void SendVip(int refreshUi)
	{
		VipUpdateMsg msg = new VipUpdateMsg();
		lock (StandInState.Lock)
		{
			msg.level = (uint)role.vipLevel;
			msg.real_level = (uint)role.VipRealLevel;
			msg.exp = (uint)role.vipPaid;
			msg.total = (uint)role.vipPaid;
			msg.refresh_ui = refreshUi;
			msg.reward_index = -1;
		}
		Send(SMsgDefine.RSP_VIP_UPDATE, msg);
	}

	// once per role: the trial level for VipTrialSeconds, and the VipTest function open
	void StartVipTrial()
	{
		lock (StandInState.Lock)
		{
			if (role.vipTrialEnd != DateTime.MinValue || role.VipRealLevel > 0)
			{
				SendError(RSP_ERROR_CODE, ERR_HERO_BAD, "trial already taken");
				return;
			}
			role.vipTrialEnd = DateTime.Now.AddSeconds(VipTrialSeconds);
			role.funcs.Add(FuncVipTest);
		}
		Send(SMsgDefine.RSP_VIP_TASTE, new TasteVipMsg { time = VipTrialLeft(), show = 1 });
		SendVip(0);
		// the trial's level brings badge 1
		SendAttrs();
	}

	// badge 1 comes with VIP level 1; the badges after it are activated one by one, each once the
	// VIP level reaches it
	static uint VipBadgeLevel(StandInRole role)
	{
		return (uint)Math.Max(role.vipBadge, role.vipLevel >= 1 && Tables.Row("VipBadge", 1) != null ? 1 : 0);
	}

	void SendVipBadges()
	{
		VipBadgeInfoMsg msg = new VipBadgeInfoMsg();
		lock (StandInState.Lock)
		{
			msg.activelv = VipBadgeLevel(role);
			msg.viplv = (uint)role.vipLevel;
			foreach (Dictionary<string, string> row in Tables.Rows("VipBadge"))
			{
				int lv = Tables.Int(row, "id");
				msg.badge.Add(new VipBadgeInfoMsg.VipBadge { lv = lv, active = lv <= msg.activelv ? 1 : 0 });
			}
		}
		Send(SMsgDefine.RSP_VIPBADGE_INFO, msg);
	}

	void ActivateVipBadge(uint lv)
	{
		Dictionary<string, string> row = Tables.Row("VipBadge", lv);
		int error = 0;
		lock (StandInState.Lock)
		{
			if (row == null || lv != VipBadgeLevel(role) + 1)
			{
				error = ERR_HERO_BAD;
			}
			else if (role.vipLevel < lv)
			{
				error = ERR_HERO_LEVEL;
			}
			else if (role.diamond < Tables.Int(row, "c2"))
			{
				error = ERR_HERO_MONEY;
			}
			else
			{
				role.diamond -= Tables.Int(row, "c2");
				role.vipBadge = (int)lv;
			}
		}
		if (error != 0)
		{
			SendError(RSP_ERROR_CODE, error, "badge " + lv);
			return;
		}
		SendEconomy();
		SendAttrs();
		Send(SMsgDefine.RSP_VIPBADGE_ACTIVE, new VipBadgeActiveMsg { lv = lv, viplv = (uint)role.vipLevel });
	}
}
