/*
 * Keeps the client's copy of the player's partner in step with the game server and sends the
 * partner requests the player makes. Register hooks each server response to a handler here, and
 * the Req/Put/Take/Fetch/Change methods send matching requests through the gate server. The
 * handlers deserialize protobuf replies and write into the shared MRole.ePartner, the hero soul
 * package in MHerosoul and the economy token, then refresh the partner UI. OnPartnerInfo must run
 * first: it creates ePartner, and most other handlers dereference it without checking for null.
 */
using System.Collections.Generic;
using System.Linq;

using ProtoBuf;
using SoulProtocol;


public class CPartner : LSingleton<CPartner>
{
	public bool mInit = false;

	private const int PARTNER_ID = 6000;
	public static uint DEFAULT_ACTOR = 6000;

	/// <summary>
	/// Must be called before any partner reply arrives, or those replies have no handler here. Each
	/// message id maps to exactly one handler.
	/// </summary>
	public void Register()
	{
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PARTNER_INFO, OnPartnerInfo);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PARTNER_ATTRS, OnAttrs);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PARTNER_PUTONSOUL, OnPutOnSoul);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PARTNER_TAKEOFFSOUL, OnTakeDownSoul);
		//train
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PARTNER_TRAIN_INFO, OnTrainInfo);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PARTNER_TRAIN_EXP, OnFetchTrainExp);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PARTNER_EXP_UPDATE, OnExpUpdate);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PARTNER_TO_EXP, OnItemToExp);
		//Equip
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PARTNER_WEAPON_UPDATE, OnWeaponUpdate);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PARTNER_TOKEN_UPDATE, OnTokenUpdate);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PARTNER_MODELCHANGE, OnChangeModel);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PARTNER_MODELINFO, OnModelInfo);
	}

	/// <summary>
	/// Rebuilds ePartner.model2item, the reverse of item2model, from the whole item table rather
	/// than from owned items. It needs ePartner to exist, so it is called from OnPartnerInfo.
	/// </summary>
	public void Init()
	{
		LSingleton<MRole>.Instance.ePartner.model2item.Clear();
		foreach (KeyValuePair<uint, ECsvBase> pair in LSingleton<MCsv>.Instance.GetDict<ECsvItem>())
		{
			// Keys are split by integer division. For example, key 1308100123 gives type 13, then
			// (1308100123 - 1300000000) / 100000 = 81, so it is kept.
			var type = pair.Key / 100000000u;
			if (type != 13u)
				continue;

			var cook = (pair.Key - type * 100000000u) / 100000u;
			if (cook != 81u)
				continue;

			// When several items share a partnermodel, the item that comes last in enumeration
			// order wins.
			LSingleton<MRole>.Instance.ePartner.model2item[((ECsvItem)pair.Value).partnermodel] = pair.Key;
		}

	}

	public void ReqPartnerInfo()
	{
		PartnerInfoReq req = new PartnerInfoReq();
		LSingleton<CGateServer>.Instance.RequestT<PartnerInfoReq>(req, SMsgDefine.MSG_PARTNER_INFO);
	}

	public void OnPartnerInfo(byte[] bytes)
	{
		// Set before the born check, so the partner counts as initialized even when the server
		// reports no partner and ePartner stays untouched.
		mInit = true;

		SoulProtocol.PartnerInfoMsg msg = ProtobufNet.Deserialize<SoulProtocol.PartnerInfoMsg>(bytes);

		if (msg.born == 0)
			return;

		// Created only once; later info messages overwrite fields on the same object, so anything
		// holding a reference to it keeps seeing current data.
		if (LSingleton<MRole>.Instance.ePartner == null) 
			LSingleton<MRole>.Instance.ePartner = new EPartner(msg.actorid, false);

		LSingleton<MRole>.Instance.ePartner.id = msg.id;
		LSingleton<MRole>.Instance.ePartner.actorId = msg.actorid;
		LSingleton<MRole>.Instance.ePartner.level = msg.level;
		LSingleton<MRole>.Instance.ePartner.exp = msg.exp;
		LSingleton<MRole>.Instance.ePartner.nick = msg.name;
		LSingleton<MRole>.Instance.ePartner.combat = msg.combat;
		LSingleton<MRole>.Instance.ePartner.career = (CareerType)(int)msg.career;
		LSingleton<MRole>.Instance.ePartner.BaseAttr.speed = msg.speed;
		LSingleton<MRole>.Instance.ePartner.trainCount = msg.train_count;

		
		foreach (var v in msg.weapons)
		{
			int id = (int)v.id;
			int pos = (int)v.pos;
			int level = (int)v.level;

			// Weapon positions from the server are 1-based; pos 1 goes to weapons[0]. Each listed
			// weapon replaces its slot with a fresh EItem. Slots missing from the message are left
			// as they were.
			LSingleton<MRole>.Instance.ePartner.weapons[pos-1] = new EItem();

			LSingleton<MRole>.Instance.ePartner.weapons[pos-1].typeId = id;
			LSingleton<MRole>.Instance.ePartner.weapons[pos-1].level = level;
			LSingleton<MRole>.Instance.ePartner.weapons[pos-1].packageId = pos;

			LSingleton<CEquipment>.Instance.ReCalcEquipmentCombat(LSingleton<MRole>.Instance.ePartner.weapons[pos-1]);
		}
		
		// souls[] holds one entry per slot: -1 for a locked slot, 0 for an unlocked but empty
		// slot, otherwise the soul's key in mSoulPackage.
		foreach (var v in msg.souls)
		{
			uint islock = v.islock;
			uint pos = v.pos;

			if (islock == 0)			///解锁
			{
				int index = v.index;			///对应背包id

				LSingleton<MRole>.Instance.ePartner.souls[pos -1] = index;

				if (index != 0)///穿戴主将魂不为0
				{
					Soul soul;
					if (LSingleton<MHerosoul>.Instance.mSoulPackage.TryGetValue(index, out soul))
					{
						soul.isPutOn = true;
						// Slot 1 (index 0) holds the main soul; every other slot is secondary.
						// OnPutOnSoul uses the same rule.
						if (pos-1 == 0)
							soul.state = Soul.STATE.MAIN;
						else
							soul.state = Soul.STATE.SENCOND;
					}
					else
					{
						LUtil.LogError("mSoulPackage error:" + index, false);
					}
				}
			}
			else
				LSingleton<MRole>.Instance.ePartner.souls[pos - 1] = -1;
		}
		LSingleton<CActor>.Instance.Update(LSingleton<MRole>.Instance.ePartner, msg.attr);

		LSingleton<MRole>.Instance.ePartner.defaultModel = msg.model.theDefault;
		LSingleton<MRole>.Instance.ePartner.selectModel = msg.model.select;
		// item2model is cleared and refilled from the owned package. Init then rebuilds model2item
		// from the item table, so this order leaves both maps current.
		LSingleton<MRole>.Instance.ePartner.item2model.Clear();
		foreach (uint item in msg.model.package)
		{
			ECsvItem csvModel = LSingleton<MCsv>.Instance.Get<ECsvItem>(item);
			LSingleton<MRole>.Instance.ePartner.item2model[item] = csvModel.partnermodel;
		}

		Init();

		ECsvExpLvl csv = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(LSingleton<MRole>.Instance.ePartner.level);

		// The in-city partner actor is built only the first time, using the selected model. Later
		// info messages do not rebuild it or change its model.
		if(LSingleton<MRole>.Instance.eRole.ePartnerInCity == null)
		{
			LSingleton<MRole>.Instance.eRole.ePartnerInCity = new EActor(LSingleton<MRole>.Instance.ePartner.selectModel, false);
			LSingleton<MRole>.Instance.eRole.ePartnerInCity.type = ActorType.Hero;
			LSingleton<CScene>.Instance.InitPartner(LSingleton<MRole>.Instance.eRole);
		}


	}

	/// <summary>
	/// SMsgDefine.RSP_PARTNER_ATTRS
	/// </summary>
	public void OnAttrs(byte[] msg)
	{
		// Attributes are always applied. The avatar is updated only when the message carries one.
		PActorInfo message = ProtobufNet.Deserialize<PActorInfo>(msg);

		LSingleton<CActor>.Instance.Update(LSingleton<MRole>.Instance.ePartner, message.attr);
		//更新美术资源 

		if (message.avatar != null)
		{
			LSingleton<CActor>.Instance.UpdateAvatar(LSingleton<MRole>.Instance.ePartner, message.avatar);
 
		}
	}

	public void TakeDownSoul(int index)
	{
		SoulProtocol.TakeDownSoulReq req = new SoulProtocol.TakeDownSoulReq();
		req.pos = index;
		LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.TakeDownSoulReq>(req,SMsgDefine.MSG_SOUL_TAKEDOWN);
	}

	/// <summary>
	/// Reads the soul key from the slot before clearing it to 0, because the tips UI refresh below
	/// needs that key. Taking off slot 1 reverts the partner's actor and career to DEFAULT_ACTOR.
	/// </summary>
	public void OnTakeDownSoul(byte[] bytes)
	{
		SoulProtocol.TakeDownSoulMsg msg = ProtobufNet.Deserialize<SoulProtocol.TakeDownSoulMsg>(bytes);

		int pos = (int)msg.pos;

		int index = LSingleton<MRole>.Instance.ePartner.souls[pos -1];

		// Indexes the package directly, so a slot holding 0 or -1 fails here instead of being
		// skipped as in OnPartnerInfo.
		Soul soul = LSingleton<MHerosoul>.Instance.mSoulPackage[index];

		soul.isPutOn = false;

		soul.state = Soul.STATE.NORMAL;

		LSingleton<MRole>.Instance.ePartner.souls[pos -1] = 0;

		if (pos == 1)
		{
			ECsvActor csvActor = LSingleton<MCsv>.Instance.Get<ECsvActor>(DEFAULT_ACTOR);
			LSingleton<MRole>.Instance.ePartner.actorId = DEFAULT_ACTOR;
			LSingleton<MRole>.Instance.ePartner.career = csvActor.job;
		}

		CYDATO.UISingleton<UIPartner>.Instance.WeaponRefresh();

		CYDATO.TipsSingleton<UIPartnerHerosoulTips>.Instance.RefreshUI(false,index);
	}

	public void PutOnSoul(int soulPos,int soulIndex)
	{
		PutOnSoulReq req = new PutOnSoulReq();
		req.from = soulPos;
		req.to = soulIndex;
		LSingleton<CGateServer>.Instance.RequestT<PutOnSoulReq>(req, SMsgDefine.MSG_SOUL_PUTON);
	}

	/// <summary>
	/// msg.from is read as the soul's package key and msg.to as the 1-based slot. take_down == 1
	/// means the slot was occupied, so the old soul is reset to NORMAL before the new one is
	/// written over it.
	/// </summary>
	public void OnPutOnSoul(byte[] bytes)
	{
		SoulProtocol.PutOnSoulMsg msg = ProtobufNet.Deserialize<SoulProtocol.PutOnSoulMsg>(bytes);
		int index = (int)msg.from;
		int pos = (int)msg.to - 1;
		int takeDown = (int)msg.take_down;

		if (takeDown == 1)
		{
			int toReplace = LSingleton<MRole>.Instance.ePartner.souls[pos];
			Soul toReplaceSoul = LSingleton<MHerosoul>.Instance.mSoulPackage[toReplace];

			toReplaceSoul.isPutOn = false;
			toReplaceSoul.state = Soul.STATE.NORMAL;
		}

		Soul soul = LSingleton<MHerosoul>.Instance.mSoulPackage[index];


		soul.isPutOn = true;
		if (pos == 0)
			soul.state = Soul.STATE.MAIN;
		else
			soul.state = Soul.STATE.SENCOND;

		LSingleton<MRole>.Instance.ePartner.souls[pos] = index;

		if (pos == 0)
		{
			// Integer division drops the soul id's last two digits to give the actor id. For
			// example, soul id 600123 gives actor 6001. Only the main slot changes the partner's
			// actor and career.
			uint actorId = (uint)soul.id / (uint)100;
			ECsvActor csvActor = LSingleton<MCsv>.Instance.Get<ECsvActor>(actorId);
			LSingleton<MRole>.Instance.ePartner.actorId = actorId;
			LSingleton<MRole>.Instance.ePartner.career = csvActor.job;
		}

		LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format("{0}" + LSingleton<MCsv>.Instance.Str("PartnerHerosoul13"), soul.name), false, 1.5f);
		
		CYDATO.UISingleton<UIPartner>.Instance.WeaponRefresh();

		CYDATO.TipsSingleton<UIPartnerHerosoulTips>.Instance.RefreshUI(true, index);
	}

	public void TrainInfo()
	{
		SoulProtocol.TrainInfoReq req = new SoulProtocol.TrainInfoReq();
		LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.TrainInfoReq>(req, SMsgDefine.MSG_PATNER_TRAININFO);
	}

	public void OnTrainInfo(byte[] bytes)
	{
		SoulProtocol.TrainInfoMsg msg = ProtobufNet.Deserialize<SoulProtocol.TrainInfoMsg>(bytes);

		// The train handlers stamp startTime with the local time together with the server's
		// remaining seconds, so the UI can count the remaining time down locally.
		LSingleton<MRole>.Instance.ePartner.startTime = LUtil.GetTime();

		LSingleton<MRole>.Instance.ePartner.trainRemainTime = (int)msg.remain;

		LSingleton<MRole>.Instance.eEconomy.token = (uint)msg.token;

		//加载界面
		CYDATO.UISingleton<UIPartner>.Instance.TrainRefresh();
	}

	public void FetchTrainExp(int index)
	{
		// Training experience is refused on the client once the partner's level has reached the
		// player's actor level; no request is sent.
		if(LSingleton<MRole>.Instance.ePartner.level >= LSingleton<MRole>.Instance.eActor.level)
		{
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("PartnerTrainExpError"), true, 1.5f);
			return;
		}

		SoulProtocol.TrainExpReq req = new SoulProtocol.TrainExpReq();
		// The argument is passed through unchanged into the request's double field.
		req.@double = index;
		LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.TrainExpReq>(req, SMsgDefine.MSG_PATNER_TRAINEXP);
	}

	public void OnFetchTrainExp(byte[] bytes)
	{
		SoulProtocol.TrainExpMsg msg = ProtobufNet.Deserialize<SoulProtocol.TrainExpMsg>(bytes);

		LSingleton<MRole>.Instance.ePartner.startTime = LUtil.GetTime();

		LSingleton<MRole>.Instance.ePartner.trainRemainTime = (int)msg.remain;

		LSingleton<MRole>.Instance.ePartner.trainCount = msg.train_count;



		CYDATO.UISingleton<UIPartner>.Instance.TrainRefresh(msg.gold,msg.diamond,msg.exp);
	}

	public void OnExpUpdate(byte[] bytes)
	{
		SoulProtocol.PartnerExpUpdate msg = ProtobufNet.Deserialize<SoulProtocol.PartnerExpUpdate>(bytes);
		LSingleton<MRole>.Instance.ePartner.exp = (uint)msg.exp;

		// Compares the old level with the new one before assigning it, so the level-up voice plays
		// only when the level actually changed.
		if (LSingleton<MRole>.Instance.ePartner.level != msg.cur_level)
			LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.UPGRADE_SKILL_PRN);
		LSingleton<MRole>.Instance.ePartner.level = (uint)msg.cur_level;
	}

	/// <summary>
	/// Checks the level table's aide_exp for the partner's current level first; a value of 0 blocks
	/// the request with the same message as the level cap check.
	/// </summary>
	public void AccelerateTrainExp()
	{
		ECsvExpLvl csv = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(LSingleton<MRole>.Instance.ePartner.level);
		uint aideExp = csv.aide_exp;

		if(aideExp == 0)
		{
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("PartnerTrainExpError"), true, 1.5f);
			return;
		}

		if(LSingleton<MRole>.Instance.ePartner.level >= LSingleton<MRole>.Instance.eActor.level)
		{
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("PartnerTrainExpError"), true, 1.5f);
			return;
		}
		SoulProtocol.ItemToExpReq req = new SoulProtocol.ItemToExpReq();
		LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.ItemToExpReq>(req, SMsgDefine.MSG_PATNER_ITEM2EXP);
	}

	public void OnItemToExp(byte[] bytes)
	{
		SoulProtocol.ItemToExpMsg msg = ProtobufNet.Deserialize<SoulProtocol.ItemToExpMsg>(bytes);

		LSingleton<MRole>.Instance.ePartner.startTime = LUtil.GetTime();

		LSingleton<MRole>.Instance.ePartner.trainRemainTime = (int)msg.remain;

		CYDATO.UISingleton<UIPartner>.Instance.TrainRefresh();
	}

	public void OnTokenUpdate(byte[] bytes)
	{
		SoulProtocol.PartnerTokenUpdate msg = ProtobufNet.Deserialize<SoulProtocol.PartnerTokenUpdate>(bytes);

		LSingleton<MRole>.Instance.eEconomy.token = msg.token;
	}

	/// <summary>
	/// Unlike OnPartnerInfo, this ignores updates that arrive before ePartner exists. It reads a
	/// 1-based slot field instead of pos.
	/// </summary>
	public void OnWeaponUpdate(byte[] bytes)
	{
		if (LSingleton<MRole>.Instance.ePartner == null) return;

		SoulProtocol.WeaponUpdate msg = ProtobufNet.Deserialize<SoulProtocol.WeaponUpdate>(bytes);

		foreach (var v in msg.weapons)
		{
			int slot = v.slot;
			int id = v.id;
			int level = v.level;

			LSingleton<MRole>.Instance.ePartner.weapons[slot - 1] = new EItem();

			LSingleton<MRole>.Instance.ePartner.weapons[slot - 1].typeId = id;
			LSingleton<MRole>.Instance.ePartner.weapons[slot - 1].level = level;
			LSingleton<MRole>.Instance.ePartner.weapons[slot - 1].packageId = slot;

			LSingleton<CEquipment>.Instance.ReCalcEquipmentCombat(LSingleton<MRole>.Instance.ePartner.weapons[slot - 1]);
		}
	}

	/// <summary>
	/// Matches id against each of the first four weapon slots. A weapon also counts for the lower
	/// ids in its decade. For example, typeId 5023 gives slotId 3 and base 5020, so ids 5023, 5021
	/// and 5022 all return true, but 5020 does not.
	/// </summary>
	public bool IsPutOn(int id)
	{
		for (int i = 0; i < 4; i++)
		{
			EItem equip = LSingleton<MRole>.Instance.ePartner.weapons[i];

			if (equip != null)
			{
				if (equip.typeId == id)
					return true;
				int slotId = equip.typeId - ((int)(equip.typeId / 10)*10);
				int typeId = equip.typeId - slotId;
				if (slotId >= 2)
				{
					for (int j = 1; j < slotId; j++)
					{
						if (typeId + j == id)
							return true;
					}
				}
			}
		}
		return false;
	}

	public void DespawnModel()
	{
		if (LSingleton<MRole>.Instance.eActor.ePartnerInCity == null)
			return;

		if (LSingleton<MRole>.Instance.eActor.ePartnerInCity.xform != null)
		{
			AssetManager<ActorManager>.Instance.ReqDespawn(LSingleton<MRole>.Instance.eActor.ePartnerInCity);
		}
	}

	public static int GetParnterIcon()
	{
		return LSingleton<MCsv>.Instance.Get<ECsvActor>(LSingleton<MRole>.Instance.ePartner.actorId).ico;
	}

	public static int GetCombat()
	{
		float[] attrs = new float[10];
		// Each key's numeric value minus one is its index in attrs. The loop runs from hpmax while
		// the key's value is at most 10, and the results go to CalcCombat in that order.
		for (CsvKey i = CsvKey.hpmax; (int)i <= 10; i++)
		{
			attrs[(int)i - 1] = (float)LSingleton<MRole>.Instance.ePartner.BaseAttr.Get(i);
		}
		return SCommon.CalcCombat(SCommon.Career.partner, attrs);
	} 

	public EItem FindFirstWeapon()
	{
		if (LSingleton<MRole>.Instance.ePartner.weapons[0] != null)
			return LSingleton<MRole>.Instance.ePartner.weapons[0];
		return null;
	}

	#region 时装功能
	/// <summary>
	/// A nonzero argument is a model id and is turned into its item id through model2item before
	/// sending. 0 is sent as is.
	/// </summary>
	public void ChangeModel(uint id)
	{
		if(id != 0)
		{
			id = LSingleton<MRole>.Instance.ePartner.model2item[id];
		}
		SoulProtocol.PartnerModelChangeReq req = new SoulProtocol.PartnerModelChangeReq();
		req.id = id;
		LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.PartnerModelChangeReq>(req, SMsgDefine.MSG_PARTNER_MODELCHANGE);
	}

	/// <summary>
	/// Handled the same way as OnModelInfo: the model selection and item2model are replaced with
	/// the server's lists, then the suit menu is told the selected model.
	/// </summary>
	public void OnChangeModel(byte[] bytes)
	{
		SoulProtocol.PartnerModelChangeMsg msg = ProtobufNet.Deserialize<SoulProtocol.PartnerModelChangeMsg>(bytes);

		LSingleton<MRole>.Instance.ePartner.defaultModel = msg.theDefault;
		LSingleton<MRole>.Instance.ePartner.selectModel = msg.select;
		LSingleton<MRole>.Instance.ePartner.item2model.Clear();
		foreach (uint item in msg.package)
		{
			ECsvItem csvModel = LSingleton<MCsv>.Instance.Get<ECsvItem>(item);
			LSingleton<MRole>.Instance.ePartner.item2model[item] = csvModel.partnermodel;
		}
		LSingleton<UISuit>.Instance.MenuChange(UISuitProperty.CHANGE_T.Partner,LSingleton<MRole>.Instance.ePartner.selectModel);
	}

	public void OnModelInfo(byte[] bytes)
	{
		SoulProtocol.PartnerModelInfoMsg msg = ProtobufNet.Deserialize<SoulProtocol.PartnerModelInfoMsg>(bytes);

		LSingleton<MRole>.Instance.ePartner.defaultModel = msg.theDefault;
		LSingleton<MRole>.Instance.ePartner.selectModel = msg.select;
		LSingleton<MRole>.Instance.ePartner.item2model.Clear();
		foreach (uint item in msg.package)
		{
			ECsvItem csvModel = LSingleton<MCsv>.Instance.Get<ECsvItem>(item);
			LSingleton<MRole>.Instance.ePartner.item2model[item] = csvModel.partnermodel;
		}
		LSingleton<UISuit>.Instance.MenuChange(UISuitProperty.CHANGE_T.Partner, LSingleton<MRole>.Instance.ePartner.selectModel);
	}

	#endregion
}
