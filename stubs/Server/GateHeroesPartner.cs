// Stand-in for the game server's partner (侍魂): born with the role's first summoned soul, its level
// and exp (ExpLvl.csv aide_exp, never above the role's level), the souls worn in its four slots, its
// training over time (the VIP row's privilege15) and tokens, and its looks (Item.csv partnermodel).
using System;
using System.Collections.Generic;
using SoulProtocol;

partial class StandInRole
{
	public bool partnerBorn;
	public int partnerLevel = 1;
	public int partnerExp;
	// soul package position worn in slots 1..4 (index 0..3); 0 = none
	public int[] partnerSlots = new int[4];
	// training runs from this time; a fetch or a token starts a new window
	public DateTime trainStart;
	public int trainCount;
	public int trainTokens = GateSession.StartTrainTokens;
	public uint partnerModel;
	public List<uint> partnerModelItems = new List<uint>();
}

partial class GateSession
{
	// the client's CPartner.DEFAULT_ACTOR
	const uint PartnerActor = 6000;
	// the partner's own look: the first of the five the client's UIPartnerModelView shows (109..113)
	const uint PartnerLook = 109;
	// a new partner's training tokens
	public const int StartTrainTokens = 3;
	// the partner level each soul slot opens at (the client's texts say 5, 15 and 30)
	static readonly int[] SlotLevels = { 1, 5, 15, 30 };

	void RegisterHeroPartner()
	{
		handlers[SMsgDefine.MSG_PARTNER_INFO] = body => SendPartnerInfo();
		handlers[SMsgDefine.MSG_SOUL_PUTON] = body => PutOnSoul(Parse<PutOnSoulReq>(body));
		handlers[SMsgDefine.MSG_SOUL_TAKEDOWN] = body => TakeDownSoul(Parse<TakeDownSoulReq>(body).pos);
		handlers[SMsgDefine.MSG_PATNER_TRAININFO] = body => SendTrainInfo();
		handlers[SMsgDefine.MSG_PATNER_TRAINEXP] = body => FetchTrainExp(Parse<TrainExpReq>(body).@double);
		handlers[SMsgDefine.MSG_PATNER_ITEM2EXP] = body => SpendTrainToken();
		handlers[SMsgDefine.MSG_PARTNER_MODELCHANGE] = body => ChangePartnerModel(Parse<PartnerModelChangeReq>(body).id);
		onEnterWorld.Add(() =>
		{
			if (role.partnerBorn)
			{
				SendPartnerInfo();
			}
		});
	}

	// the first summon gives the role its partner, with the free looks of Item.csv (price 0)
	partial void SoulsSummoned()
	{
		lock (StandInState.Lock)
		{
			if (role.partnerBorn)
			{
				return;
			}
			role.partnerBorn = true;
			role.trainStart = DateTime.Now;
			role.partnerModel = PartnerLook;
			foreach (Dictionary<string, string> row in Tables.Rows("Item"))
			{
				if (Tables.Int(row, "partnermodel") > 0 && Tables.Int(row, "price") == 0)
				{
					role.partnerModelItems.Add((uint)Tables.Int(row, "id"));
				}
			}
		}
		SendPartnerInfo();
	}

	bool SoulWorn(int pos)
	{
		return Array.IndexOf(role.partnerSlots, pos) >= 0;
	}

	// the partner's looks: the default, the one chosen and the model items it has
	PartnerModelInfoMsg PartnerModels()
	{
		PartnerModelInfoMsg m = new PartnerModelInfoMsg();
		m.theDefault = PartnerLook;
		m.select = role.partnerModel;
		m.package.AddRange(role.partnerModelItems);
		return m;
	}

	void SendPartnerInfo()
	{
		PartnerInfoMsg msg = new PartnerInfoMsg();
		lock (StandInState.Lock)
		{
			if (!role.partnerBorn)
			{
				msg.born = 0;
				Send(SMsgDefine.RSP_PARTNER_INFO, msg);
				return;
			}
			StandInSoul main;
			msg.born = 1;
			msg.id = (uint)role.id;
			msg.actorid = role.souls.TryGetValue(role.partnerSlots[0], out main) ? (uint)(main.id / 100) : PartnerActor;
			msg.name = role.nick;
			msg.level = (uint)role.partnerLevel;
			msg.exp = (uint)role.partnerExp;
			msg.career = 1;
			msg.speed = 5000;
			msg.train_count = role.trainCount;
			msg.attr = PartnerAttr();
			msg.combat = (uint)(msg.attr.hpmax / 5 + msg.attr.patk + msg.attr.pdef + msg.attr.matk + msg.attr.mdef);
			for (int i = 0; i < role.partnerSlots.Length; i++)
			{
				bool locked = role.partnerLevel < SlotLevels[i];
				msg.souls.Add(new PartnerInfoMsg.Soul { pos = (uint)(i + 1), islock = locked ? 1u : 0u, index = locked ? 0 : role.partnerSlots[i] });
			}
			msg.model = PartnerModels();
		}
		Send(SMsgDefine.RSP_PARTNER_INFO, msg);
	}

	// RoleAttr.csv 600000: base + step * level
	PActorAttr PartnerAttr()
	{
		Dictionary<string, string> row = Tables.Row("RoleAttr", 600000);
		PActorAttr a = new PActorAttr();
		int lv = role.partnerLevel;
		a.level = lv;
		a.exp = role.partnerExp;
		a.hpmax = a.hp = Tables.Int(row, "hpmax") + Tables.Int(row, "hpmax_step") * lv;
		a.patk = Tables.Int(row, "patk") + Tables.Int(row, "patk_step") * lv;
		a.pdef = Tables.Int(row, "pdef") + Tables.Int(row, "pdef_step") * lv;
		a.matk = Tables.Int(row, "matk") + Tables.Int(row, "matk_step") * lv;
		a.mdef = Tables.Int(row, "mdef") + Tables.Int(row, "mdef_step") * lv;
		a.speed = 5000;
		return a;
	}

	// a soul of the package into an open slot; the one the slot held comes off
	void PutOnSoul(PutOnSoulReq req)
	{
		uint takeDown = 0;
		lock (StandInState.Lock)
		{
			int slot = req.to - 1;
			if (!role.partnerBorn || slot < 0 || slot >= role.partnerSlots.Length || !role.souls.ContainsKey(req.from) || SoulWorn(req.from))
			{
				SendError(RSP_ERROR_CODE, ERR_HERO_BAD, "put soul " + req.from + " on slot " + req.to);
				return;
			}
			if (role.partnerLevel < SlotLevels[slot])
			{
				SendError(RSP_ERROR_CODE, ERR_HERO_LEVEL, "slot " + req.to + " opens at " + SlotLevels[slot]);
				return;
			}
			takeDown = role.partnerSlots[slot] != 0 ? 1u : 0u;
			role.partnerSlots[slot] = req.from;
		}
		Send(SMsgDefine.RSP_PARTNER_PUTONSOUL, new PutOnSoulMsg { from = (uint)req.from, to = (uint)req.to, take_down = takeDown });
	}

	void TakeDownSoul(int pos)
	{
		lock (StandInState.Lock)
		{
			if (!role.partnerBorn || pos < 1 || pos > role.partnerSlots.Length || role.partnerSlots[pos - 1] == 0)
			{
				SendError(RSP_ERROR_CODE, ERR_HERO_BAD, "no soul on slot " + pos);
				return;
			}
			role.partnerSlots[pos - 1] = 0;
		}
		Send(SMsgDefine.RSP_PARTNER_TAKEOFFSOUL, new TakeDownSoulMsg { pos = (uint)pos });
	}

	// the training window in seconds and the exp it gives when full: the VIP row's privilege15 in
	// thousandths of an hour, as the client counts it
	int TrainCap()
	{
		return Tables.Int(Tables.Row("Vip", role.vipLevel), "privilege15");
	}

	int TrainSeconds()
	{
		int window = TrainCap() / 1000 * 3600;
		return Math.Min(window, (int)(DateTime.Now - role.trainStart).TotalSeconds);
	}

	void SendTrainInfo()
	{
		TrainInfoMsg msg = new TrainInfoMsg();
		lock (StandInState.Lock)
		{
			msg.remain = (uint)(TrainCap() / 1000 * 3600 - TrainSeconds());
			msg.token = role.trainTokens;
		}
		Send(SMsgDefine.RSP_PARTNER_TRAIN_INFO, msg);
	}

	// the exp of the whole minutes trained goes to the partner, for as much gold (or one diamond each
	// 100, free the first time, for twice the exp); levels follow ExpLvl aide_exp up to the role's level
	void FetchTrainExp(int doubled)
	{
		TrainExpMsg msg = new TrainExpMsg();
		PartnerExpUpdate up = new PartnerExpUpdate();
		lock (StandInState.Lock)
		{
			int maxH = TrainCap() / 1000;
			int t = TrainSeconds() / 60 * 60;
			int exp = maxH == 0 ? 0 : (int)((float)TrainCap() * t / (maxH * 3600));
			int error = 0;
			if (!role.partnerBorn || exp <= 0)
			{
				error = ERR_HERO_BAD;
			}
			else if (role.partnerLevel >= role.level)
			{
				error = ERR_HERO_LEVEL;
			}
			else if (doubled == 0 && role.gold < exp)
			{
				error = ERR_HERO_MONEY;
			}
			else if (doubled != 0 && role.diamond < (role.trainCount == 0 ? 0 : (exp + 99) / 100))
			{
				error = ERR_HERO_MONEY;
			}
			if (error != 0)
			{
				SendError(RSP_ERROR_CODE, error, "train exp " + exp);
				return;
			}
			if (doubled == 0)
			{
				role.gold -= exp;
				msg.gold = exp;
			}
			else
			{
				msg.diamond = role.trainCount == 0 ? 0 : (exp + 99) / 100;
				role.diamond -= msg.diamond;
				exp *= 2;
			}
			msg.exp = exp;
			role.partnerExp += exp;
			int need;
			while (role.partnerLevel < role.level && (need = Tables.Int(Tables.Row("ExpLvl", role.partnerLevel), "aide_exp")) > 0 && role.partnerExp >= need)
			{
				role.partnerExp -= need;
				role.partnerLevel++;
			}
			role.trainCount++;
			role.trainStart = DateTime.Now;
			msg.train_count = role.trainCount;
			msg.remain = (uint)(maxH * 3600);
			up.cur_level = (uint)role.partnerLevel;
			up.exp = role.partnerExp;
		}
		SendEconomy();
		Send(SMsgDefine.RSP_PARTNER_EXP_UPDATE, up);
		Send(SMsgDefine.RSP_PARTNER_TRAIN_EXP, msg);
		SendPartnerInfo();
	}

	// a token fills the training window at once
	void SpendTrainToken()
	{
		lock (StandInState.Lock)
		{
			if (!role.partnerBorn || role.trainTokens <= 0)
			{
				SendError(RSP_ERROR_CODE, ERR_HERO_ITEM, "no token");
				return;
			}
			if (role.partnerLevel >= role.level)
			{
				SendError(RSP_ERROR_CODE, ERR_HERO_LEVEL, "partner at the role's level");
				return;
			}
			role.trainTokens--;
			role.trainStart = DateTime.Now.AddHours(-(TrainCap() / 1000));
		}
		Send(SMsgDefine.RSP_PARTNER_TOKEN_UPDATE, new PartnerTokenUpdate { token = (uint)role.trainTokens });
		Send(SMsgDefine.RSP_PARTNER_TO_EXP, new ItemToExpMsg { remain = 0 });
	}

	// 0 = back to the default look, else a model item the partner has
	void ChangePartnerModel(uint item)
	{
		PartnerModelChangeMsg msg = new PartnerModelChangeMsg();
		lock (StandInState.Lock)
		{
			if (!role.partnerBorn || (item != 0 && !role.partnerModelItems.Contains(item)))
			{
				SendError(RSP_ERROR_CODE, ERR_HERO_BAD, "model item " + item);
				return;
			}
			role.partnerModel = item == 0 ? PartnerLook : (uint)Tables.Int(Tables.Row("Item", item), "partnermodel");
			msg.theDefault = PartnerLook;
			msg.select = role.partnerModel;
			msg.package.AddRange(role.partnerModelItems);
		}
		Send(SMsgDefine.RSP_PARTNER_MODELCHANGE, msg);
	}
}
