/*
 * Drives the client's actor life cycle from server messages: actors entering and leaving sight,
 * avatar, partner and badge updates, player exit, movement, battle entry and summoned monsters. It
 * also caches nearby players and player detail and sets the fixed camera poses of the login
 * screens. The MScene singleton is the shared registry: actors are added before ActorManager
 * spawns them and despawned before they are deleted. Nearby pages and detail replies fill
 * MScene.allNearby and allPlayers. The static flare fields are created by the server-select pose
 * and only toggled by the others.
 */
using System.Collections.Generic;
using UnityEngine;
using SoulProtocol;
using static SCommon;
using System;
//对actor的管理
public partial class CScene : LSingleton<CScene>
{
	//玩家进入视野
	public void OnEnterSight(byte[] msgByte)
	{
		SoulProtocol.EnterSightMsg msg = ProtobufNet.Deserialize<SoulProtocol.EnterSightMsg>(msgByte);
        if (msg == null)
            return;

		// A duplicate id is logged and ignored, so the existing actor keeps its state and model.
		if(LSingleton<MScene>.Instance.ContainsKey(msg.id))
		{
			LUtil.Log("OnEnterSight error!player id:"+msg.id+" has exist!");
			return ;
		}

		// When the sight limit is reached the player is dropped without being added, so a later
		// OutSight for this id finds nothing and returns.
		if(LSingleton<MScene>.Instance.CheckSightPlayerMax())
		{
			return ;
		}
		
		// Server positions are 2D: x maps to world x and y to world z, with height taken from the
		// terrain; dir is flattened the same way with y set to 0.
		Vector3 curPos = LSingleton<MScene>.Instance.GetTerrainPos(msg.curPos.x, msg.curPos.y, 0f);
		Vector3 desPos = LSingleton<MScene>.Instance.GetTerrainPos(msg.desPos.x, msg.desPos.y, 0f);
		Vector3 dir = new Vector3(msg.dir.x, 0f, msg.dir.y);
		EActor eActor = new EActor(msg.tid, false);
		eActor.id = msg.id;
		eActor.nick = msg.nick;
		eActor.BaseAttr.speed = msg.speed;
		eActor.curPos = curPos;
		eActor.desPos = desPos;
		eActor.dir = dir;
		eActor.type = ActorType.Player;
		eActor.honorId = msg.honor;
        eActor.vipbadgeLv = msg.vipbadgelv;

		eActor.guildName = msg.guild_name;
		
		// The avatar is applied before Add and spawn so the first model built is already dressed.
		LSingleton<CActor>.Instance.UpdateAvatar(eActor, msg.avatar);
		// A partner id of 0 means no partner. Otherwise a Hero EActor is attached to the owner,
		// but it is not added to MScene here.
		if (msg.partner != 0)
		{
			eActor.ePartnerInCity = new EActor(msg.partner, false);
			eActor.ePartnerInCity.type = ActorType.Hero;
		}
		// Added before GeneralSpawn, so the actor is already in MScene when spawning starts.
		LSingleton<MScene>.Instance.Add(eActor);

		AssetManager<ActorManager>.Instance.GeneralSpawn(eActor);
	}
	
	//玩家离开视野
	public void OnOutSight(byte[] msgByte)
	{
		SoulProtocol.OutSightMsg msg = ProtobufNet.Deserialize<SoulProtocol.OutSightMsg>(msgByte);
		
		// The local role's id is refused, so this message can never remove the player's own actor.
		if(LSingleton<MRole>.Instance.IsRole(msg.obj_id))
		{
			LUtil.Log("OnOutSight error!player id:"+msg.obj_id+" equal role id!");
			return ;
		}

		EActor eActor = LSingleton<MScene>.Instance.Get(msg.obj_id);
		if(eActor == null)
		{
			return ;
		}
		
		AssetManager<ActorManager>.Instance.ReqDespawn(eActor);
        // The city partner has its own model and is despawned separately from its owner.
        if (eActor.ePartnerInCity != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(eActor.ePartnerInCity);
        }

		// Deleted after both despawn requests, so the actor is still reachable while they are
		// issued.
		LSingleton<MScene>.Instance.Del(msg.obj_id);
	}

	//通知角色更新
	public void NotifyUpdate(byte[] bytes)
	{
		SoulProtocol.NotifyUpdateMsg msg = ProtobufNet.Deserialize<SoulProtocol.NotifyUpdateMsg>(bytes);
		
		EActor eActor = LSingleton<MScene>.Instance.Get(msg.role_id);
		if(eActor == null)
		{
			return;
		}
		
		// Each args value selects one update, and values other than 1 to 5 do nothing. For 1 the
		// avatar data is always updated, but the model is rebuilt only if it already exists.
		if(msg.args == 1)
		{
			LSingleton<CActor>.Instance.UpdateAvatar(eActor, msg.avatar);

			if(eActor.obj != null)
				AssetManager<ActorManager>.Instance.UpdateAvatar(eActor);
		}
		// The old partner is despawned, replaced by a new EActor built from partner_model, and
		// InitPartner requests its spawn; OnPartnerCallback then attaches it to the owner.
		if(msg.args == 2)
		{
			if(eActor.ePartnerInCity != null)
				AssetManager<ActorManager>.Instance.ReqDespawn(eActor.ePartnerInCity);
			
			eActor.ePartnerInCity = new EActor((uint)msg.partner_model, false);
			eActor.ePartnerInCity.type = ActorType.Hero;
			InitPartner(eActor);
		}
        if (msg.args == 3)
        {
            // Rebuilds only when the badge level actually changes; the new UIHPBar picks up the
            // value.
            if (eActor.vipbadgeLv != (uint)msg.vipbadgelv)
            {
                eActor.vipbadgeLv = (uint)msg.vipbadgelv;
                if (eActor.obj != null)
                {
                    UIHPBar temp = eActor.obj.GetComponent<UIHPBar>();
                    if (temp != null)
                    {
                        // Destroy is deferred to the end of the frame, so the old and new UIHPBar
                        // coexist for that frame.
                        GameObject.Destroy(temp);
                    }
                    eActor.obj.AddComponent<UIHPBar>();
                }
            }
        }
		if(msg.args == 4)
		{
			// Unlike cases 3 and 5, the honor list is replaced and the bar rebuilt without
			// checking for a change.
			eActor.honorId.Clear();
			foreach(uint item in msg.honor)
			{
				eActor.honorId.Add(item);
			}
			if (eActor.obj != null)
			{
				UIHPBar temp = eActor.obj.GetComponent<UIHPBar>();
				if (temp != null)
				{
					GameObject.Destroy(temp);
				}
				eActor.obj.AddComponent<UIHPBar>();
			}
		}
		if(msg.args == 5)
		{
			// The guild name is compared first, so resending the same name leaves the bar alone.
			if(eActor.guildName != msg.guild_name)
			{
				eActor.guildName = msg.guild_name;
				if (eActor.obj != null)
				{
					UIHPBar temp = eActor.obj.GetComponent<UIHPBar>();
					if (temp != null)
					{
						GameObject.Destroy(temp);
					}
					eActor.obj.AddComponent<UIHPBar>();
				}
			}
		}
	}

	//初始化宠物
	public void InitPartner(EActor actor)
	{
		if(actor.ePartnerInCity != null)
		{
			AssetManager<ActorManager>.Instance.ReqDespawn(actor.ePartnerInCity);
			// Spawning is asynchronous: the owner is passed as args and comes back in
			// OnPartnerCallback.
			AssetManager<ActorManager>.Instance.ReqSpawn(actor.ePartnerInCity, OnPartnerCallback, actor);
		}
	}

	public void OnPartnerCallback(EActor eActor, object args)
	{
		// args must be the owner EActor passed by InitPartner; anything else makes owner null.
		EActor owner = args as EActor;
		// Re-stores the spawned actor on its owner and attaches follow behaviour. Partners of the
		// local role are never hidden along with other actors.
		owner.ePartnerInCity = eActor;
		UIPartnerFollow follow = eActor.obj.AddComponent<UIPartnerFollow>();
		follow.Init(eActor, owner);
		LUtil.SetLayer(eActor.xform, 20);
		//隐藏NPC的时候不隐藏宠物
        if (owner.type != ActorType.Role)   //怪物隐藏的时候同时隐藏灵魂
            LSingleton<MScene>.Instance.SetShowActor(eActor);
	}
	
	//玩家离开      可能为副本玩家退出
	public void OnPlayerExit(byte[] msgByte)
	{
		SoulProtocol.PlayerExitMsg msg = ProtobufNet.Deserialize<SoulProtocol.PlayerExitMsg>(msgByte);
		// Checked against MBattle's role, while OnOutSight checks MRole.
		if (LSingleton<MBattle>.Instance.IsRole((uint)msg.obj_id))
		{
			LUtil.Log("OnPlayerExit error!player id:" + msg.obj_id + " equal role id!");
			return;
		}

		if(!LSingleton<MScene>.Instance.ContainsKey((uint)msg.obj_id))
		{
			LUtil.Log("OnPlayerExit error!player objId:"+msg.obj_id+" hasn't exist!");
			return;
		}

		// In a guild war, the exiting member is also removed from the war member lists.
		if (LSingleton<MScene>.Instance.SceneType == ESceneType.GuildWar)
		{
            // The id is looked up in the own side first, then the enemy side, and at most one
            // entry is removed.
            SoulProtocol.GWStageMemInfo mWar = LSingleton<MGuild>.Instance.WarSelfInfo.mems.Find(x => x.id == msg.obj_id);
            if (mWar != null)
            {
                LSingleton<MGuild>.Instance.WarSelfInfo.mems.Remove(mWar);
            }
            else
            {
                mWar = LSingleton<MGuild>.Instance.WarEnimyInfo.mems.Find(x => x.id == msg.obj_id);
                if (mWar != null)
                {
                    LSingleton<MGuild>.Instance.WarEnimyInfo.mems.Remove(mWar);
                }
            }
		}

		// The actor is not removed from MScene here; it only starts its fall-and-vanish coroutine,
		// started by name, so the name must match the coroutine method on ctrl.
		EActor eActor = LSingleton<MScene>.Instance.Get((uint)msg.obj_id);
		if (eActor == null || eActor.ctrl == null) return;

		// The skill is cancelled and buffs cleared before the disappear coroutine starts.
		eActor.ctrl.CancelSkill();
		eActor.eBuff.Clear();

		//执行倒地消失
		eActor.ctrl.StartCoroutine("DelayDisappear");
		
		// The partner is found by the owner's id through MScene.GetPartner and vanishes the same
		// way.
		EActor partner = LSingleton<MScene>.Instance.GetPartner(eActor.id);
		if (partner != null && partner.ctrl != null)
			partner.ctrl.StartCoroutine("DelayDisappear");
	}
	
	//请求移动
	public void ReqMove(EActor eActor, Vector3 dest)
	{
		// World x and z become the message's x and y, and height is dropped. For example, position
		// (10, 2, 30) is sent as (10, 30).
		PVector2 startPos = new PVector2();
		startPos.x = eActor.xform.position.x;
		startPos.y = eActor.xform.position.z;
		PVector2 targetPos = new PVector2();
		targetPos.x = dest.x;
		targetPos.y = dest.z;
		
		
		SoulProtocol.MoveReq req = new SoulProtocol.MoveReq();
		req.id = eActor.id;
		req.startPos = startPos;
		req.endPos = targetPos;
		LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.MSG_MOVE_ID);
	}

	//移动
	public void OnMove(byte[] msgByte)
	{
		// Both ends are lifted to the terrain height before use.
		SoulProtocol.MoveMsg msg = ProtobufNet.Deserialize<SoulProtocol.MoveMsg>(msgByte);
		
		EActor eActor = LSingleton<MScene>.Instance.Get(msg.id);
		if(eActor == null)
		{
			return;
		}

		Vector3 startPos = new Vector3(msg.startPos.x, 0f, msg.startPos.y);
		startPos.y = LSingleton<MScene>.Instance.GetTerrainHeight(startPos,0);

		Vector3 targetPos = new Vector3(msg.endPos.x, 0f, msg.endPos.y);
		targetPos.y = LSingleton<MScene>.Instance.GetTerrainHeight(targetPos, 0);
		
		// An actor without a controller only has desPos stored.
		if(eActor.ctrl == null)
		{
			eActor.desPos = targetPos;
		}
		else if(!LSingleton<MRole>.Instance.IsRole(eActor.id))
		{
			// Other actors snap to the start when more than 2.5 units off before walking; the
			// local role only snaps past 5 units and is not moved toward the target here.
			if((eActor.xform.position - startPos).magnitude > 2.5f)
			{
				//magn怪物超出隔空移动
				eActor.xform.position = startPos;
			}
			// Walks from its current or snapped position to the target using IMove.Run.
			eActor.ctrl.StartMoveTo(targetPos, IMove.Run,null,false);
		}
		else
		{
			if((eActor.xform.position - startPos).magnitude > 5f)
			{
				//magn玩家超出隔空移动
				eActor.xform.position = startPos;
			}
		}
	}

	
	//战斗初始化进入
	public void OnInitEnter(byte[] msgByte)
	{
		// firstBorn is set before any actor is initialised, and every actor goes through
		// MBattle.InitEnter first.
		SoulProtocol.InitEnterMsg msg = ProtobufNet.Deserialize<SoulProtocol.InitEnterMsg>(msgByte);
		// Actor type 7 also gets a movie NPC. Ids are gathered so the HeroSoul UI can set up
		// fighters after every actor has been added.
		LSingleton<MBattle>.Instance.firstBorn = true;
        List<uint> ids = new List<uint>();
		foreach(var pactor in msg.actors)
		{
			LSingleton<MBattle>.Instance.InitEnter(pactor);
            if (pactor.actor_type == 7)
                LSingleton<CMovie>.Instance.OnCreateMovieNpc(pactor.id);
            ids.Add(pactor.id);
		}
        // The round-start trigger and AI start run once, after all actors have entered.
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.BattleRoundStart, (int)LSingleton<UIBattleDoorCtrl>.Instance.CurrentZoneId);
		LSingleton<CAI>.Instance.Start();
        // Soul stage buffs and fighters are set up only while the HeroSoul raid battle UI is
        // active.
        if (CYDATO.MainSingleton<UIHeroSoulRaidBattle>.Instance.IsActive)
        {
            foreach(uint id in ids)
            {
                LSingleton<CFight>.Instance.ReqAddSoulstageBuff(LSingleton<MScene>.Instance.Get(id));
                CYDATO.MainSingleton<UIHeroSoulRaidBattle>.Instance.CreateFighter(LSingleton<MScene>.Instance.Get(id));
            }
        }
    }

    //获取指控制怪物监听
	public void InitCallMonster(uint id, List<uint> objIds, Vector3 pos, EActor owner)
	{
		// Each object id becomes one call actor from the same template id. All share the owner's
		// camp, follow the owner and start at the same terrain position.
		foreach(uint t in objIds)
		{
			EActor call = new EActor(id, true);
			Vector3 curPos = LSingleton<MScene>.Instance.GetTerrainPos(pos.x, pos.z, 0f);
			
			call.nick = owner.nick + "'s " + call.title;

			call.id = t;
			call.camp = owner.camp;
			call.type = ActorType.Call;
			call.curPos = curPos;
			call.aiFollowId = owner.id;
			call.aiBorn = curPos;
			call.aiEnable = true;
			
			// Added inactive and then spawned; the arise banner is shown once per actor.
			call.isActive = false;
			LSingleton<MScene>.Instance.Add(call);
			AssetManager<ActorManager>.Instance.GeneralSpawn(call);

			LSingleton<UIMonsterArise>.Instance.Show(call.rank);
		}
		// The AI starts once after the loop, even when objIds is empty.
		LSingleton<CAI>.Instance.Start();
	}

	//附近玩家
	public void NearbyList()
	{
		SoulProtocol.NearbyListReq req = new SoulProtocol.NearbyListReq();
		LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.MSG_NEARBY_LIST);
	}


	//附近玩家
	public void OnNearbyList(byte[] bytes)
	{
		// Page index 1 clears both caches, and each page is stored under key index - 1. For
		// pageNum 3, pages go to keys 0, 1 and 2 and the UI refreshes on page 3. If page 1 is
		// missed, older entries stay.
		SoulProtocol.NearbyListMsg msg = ProtobufNet.Deserialize<SoulProtocol.NearbyListMsg>(bytes);
		int index = (int)msg.index;
		int pageCount = (int)msg.pageNum;
		if (index == 1)
		{
			LSingleton<MScene>.Instance.allPlayers.Clear();
			LSingleton<MScene>.Instance.allNearby.Clear();
		}

		List<EPlayer> pageList = new List<EPlayer>();
		
		foreach (SoulProtocol.NearbyListMsg.Role role in msg.roles)
		{
			EPlayer player = new EPlayer();
			player.id = role.id;
			player.actorId = role.tid;
			player.nick = role.name;
			player.level = (uint) role.level;
			player.scene = role.scene;
			player.relative = (Relative)role.relative;

			// allPlayers is keyed by id, so a player on a later page overwrites an earlier entry.
			LSingleton<MScene>.Instance.allPlayers[player.id] = player;
			
			pageList.Add(player);
		}

		// Stored 0-based, so page 1 is key 0. GetNearbyWithPage expects that key.
		LSingleton<MScene>.Instance.allNearby[index - 1] = pageList;
		// The refresh runs only on the page whose index equals pageNum, whatever pages arrived
		// before it.
		if (index == pageCount)
		{
			CYDATO.UISingleton<UIInteraction>.Instance.RefreshNearby();
		}
	}

	public List<EPlayer> GetNearbyWithPage(int page)
	{
		//从字典当中找出玩家数组
		List<EPlayer> result = null;
		// page is the 0-based key, so GetNearbyWithPage(0) returns server page 1, and a page not
		// yet received gives null.
		if (!LSingleton<MScene>.Instance.allNearby.TryGetValue(page, out result))
		{
			return null;
		}
		return result;
	}
	
	public int GetNearbyTotalNum()
	{
		// Counts the pages received, not the players.
		return LSingleton<MScene>.Instance.allNearby.Count;
	}

	//玩家详情
	public void PlayerDetail(uint player, int scene, RoleDetailFrom where)
	{
		RoleInfoReq msg = new RoleInfoReq();
		msg.id = player;
		msg.scene = scene;
		msg.where = (int)where;
		LSingleton<CGateServer>.Instance.RequestT(msg,  SMsgDefine.MSG_NEARBY_DETAIL);
	}
	
	/// <summary>
	/// Offline players only show a tip. Online ones are merged into allPlayers, reusing the cached
	/// EPlayer so other references see the update.
	/// </summary>
	public void OnPlayerDetail(byte[] bytes)
	{
		RoleInfoMsg msg = ProtobufNet.Deserialize<RoleInfoMsg>(bytes);

		// An offline player only gets a tip; allPlayers is not touched.
		if (msg.online == 0)
		{
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("roleOffline"), true, 1.5f);
		}
		else
		{
			int pid = msg.id;
			EPlayer user = null;
			// An existing EPlayer is reused, or a new one is added to allPlayers before its fields
			// are filled.
			if (!LSingleton<MScene>.Instance.allPlayers.TryGetValue((uint)pid, out user))
			{
				user = new EPlayer();
				LSingleton<MScene>.Instance.allPlayers[(uint)pid] = user;
			}

			user.id = (uint)msg.id;
			user.actorId = (uint)msg.tid;
			user.level = (uint)msg.level;
			user.nick = msg.name;
			user.force = msg.force;
			user.online = 1;
			user.relative = (Relative)msg.relative;
			// Equipments are cleared so items no longer worn do not linger on a reused EPlayer.
			user.equipments.Clear();

			user.guildName = msg.guildname;

			foreach (RoleInfoMsg.Item equ in msg.equipment)
			{
				int pos = equ.pos;

				EItem eItem = new EItem();
				eItem.packageId = equ.pos;
				eItem.typeId = equ.item;
				eItem.amount = equ.amount;
				eItem.level = equ.level;

				foreach (RoleInfoMsg.Item.Hole hole in equ.holes)
				{
					// Gem holes are indexed by the server's index, and equipment by its slot.
					eItem.holes[hole.index] = hole.id;
				}

				user.equipments[pos] = eItem;
				// Each item's combat value is recalculated as soon as it is built.
				LSingleton<CEquipment>.Instance.ReCalcEquipmentCombat(eItem);
			}

			// Without a partner in the message, a reused EPlayer keeps whatever partner it already
			// had.
			if (msg.partner != null)
			{
				user.partner = new EPartner((uint)msg.partner.actor_id, false);
				user.partner.nick = msg.partner.name;
				user.partner.level = (uint)msg.partner.level;
				user.partner.combat = (uint)msg.partner.force;
				foreach (RoleInfoMsg.Partner.Equipment equ in msg.partner.equipment)
				{
					int item = equ.id;
					int pos = equ.pos;
					int level = equ.level;

					// Partner weapon slots arrive 1-based and are stored 0-based, so slot 1 is
					// index 0.
					user.partner.weapons[pos-1] = new EItem();
					user.partner.weapons[pos-1].typeId = item;
					user.partner.weapons[pos-1].level = level;

					LSingleton<CEquipment>.Instance.ReCalcEquipmentCombat(user.partner.weapons[pos-1]);
				}
				// index counts the souls stored so far and also limits the loop below.
				int index = 0;

				LUtil.Log("-----------------soul num --------------" + msg.partner.souls.Count);
				LUtil.Log("-----------------soul info --------------" + msg.partner.souls);

				// At most four souls are kept; leftover slots are filled with id -1 and pos -1 to
				// mark them empty.
				foreach (RoleInfoMsg.Partner.Souls equ in msg.partner.souls)
				{
					int exp = equ.exp;
					int id = equ.id;
					int pos = equ.pos;
					int level = equ.level;


                    user.partner.mSouls[index] = new Soul();
                    user.partner.mSouls[index].exp = exp;
                    user.partner.mSouls[index].id = id;
                    user.partner.mSouls[index].pos = pos;
                    user.partner.mSouls[index].level = level;

                    // An id or pos of 0 keeps the raw values but skips the table lookups and
                    // combat calculation.
                    if (id != 0 && pos != 0)
					{
                        ECsvRoleAttr roleAttCsv = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)user.partner.mSouls[index].id);
                        if(roleAttCsv != null)
                        {
                            user.partner.mSouls[index].star = roleAttCsv.star;
                            user.partner.mSouls[index].skill = roleAttCsv.skill;
                            if(user.partner.mSouls[index].skill != 0)
                            {
                                // The skill value divided by 100 is the skill table key, so 120301
                                // looks up 1203.
                                ECsvSkill skillCsv = LSingleton<MCsv>.Instance.Get<ECsvSkill>((uint)user.partner.mSouls[index].skill / 100);
                                if(skillCsv != null)
                                {
                                    user.partner.mSouls[index].skillIcon = skillCsv.ico;
                                }
                            }
                            user.partner.mSouls[index].skillex = roleAttCsv.skill1;
                            user.partner.mSouls[index].name = roleAttCsv.name;
                        }

                        ECsvActor actorCsv = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)user.partner.mSouls[index].GetSoulType());
                        if(actorCsv != null)
                        {
                            user.partner.mSouls[index].icon = actorCsv.ico;
                        }
                        // GetCombat is called even when the role attribute row was not found, with
                        // a null row.
                        user.partner.mSouls[index].combat = CHerosoul.GetCombat(user.partner.mSouls[index], roleAttCsv);
                    }
                    index++;

					if (index >= 4)
					{
						break;
					}
				}
				// Pads the empty slots. For example, two souls fill slots 0 and 1, and slots 2 and
				// 3 get id -1.
				for (; index < 4; index++)
				{
                    user.partner.mSouls[index] = new Soul();
                    user.partner.mSouls[index].exp = 0;
                    user.partner.mSouls[index].id = -1;
                    user.partner.mSouls[index].pos = -1;
                    user.partner.mSouls[index].level = 0;
				}
			}

			// The table avatar is applied first, then the message avatar, so the message values
			// take precedence.
			ECsvActor actorCsv1 = LSingleton<MCsv>.Instance.Get<ECsvActor>(user.actorId);
			LSingleton<CActor>.Instance.CsvToEActorAvatar(user, actorCsv1);
			LSingleton<CActor>.Instance.UpdateAvatar(user, msg.avatar);
            // Rewards are cleared and rebuilt, with each key converted to the STAGE_REWARD enum.
            user.stageReward.Clear();
            foreach (var reward in msg.stage_reward)
            {
                user.stageReward[ECsvBase.ToEnum<SCommon.STAGE_REWARD>(reward.key)] = reward.value;
            }

            user.vipbadgeLv = msg.vipbadgelv;
			// Rank views open the full detail window; every other source opens the tip.
			if (msg.where == (int)RoleDetailFrom.RDF_Rank)
			{
				CYDATO.UISingleton<UIRoleDetail>.Instance.mPlayer = user;
				CYDATO.UISingleton<UIRoleDetail>.Instance.CreateUI();
			}
			else
			{
				CYDATO.TipsSingleton<UIRoleDetailTips>.Instance.mPlayer = user;
				CYDATO.TipsSingleton<UIRoleDetailTips>.Instance.CreateUI();
			}
		}
	}

	/// <summary>
	/// Cached across calls so the flare object and its layer component are found or added only
	/// once.
	/// </summary>
	static GameObject objFlare = null;
	static Behaviour cFlareLayer = null;

	//切换到选服场景
	public static void Change2SelectServerScene()
	{
		Camera selectServerSceneCamera = Main.Instance.camera;
        // Any running iTween is removed first so it cannot keep moving the camera after the fixed
        // pose is set.
        iTween tween = selectServerSceneCamera.GetComponent<iTween>();
        if (tween != null)
            Component.DestroyImmediate(tween);
        // Fixed login pose; the flare below is found or created here and only hidden by the other
        // pose methods.
        selectServerSceneCamera.transform.localPosition = new Vector3(8, 3.445312f, 17.34515f);
        selectServerSceneCamera.transform.localRotation = Quaternion.Euler(new Vector3(343.456f, 90, 0));
        
        selectServerSceneCamera.fieldOfView = 60f;
        selectServerSceneCamera.nearClipPlane = 0.3f;
        selectServerSceneCamera.farClipPlane = 100;
        // Color takes 0 to 1 components, so these values clamp to white when used.
        selectServerSceneCamera.backgroundColor = new Color(133f, 177f, 174f, 5f);
        // Loops Main's object between its start and this point every 20 seconds, making the login
        // view slowly pan.
        iTween.MoveTo(Main.Instance.gameObject, iTween.Hash("position", new Vector3(94.8f, 3.445312f, 17.34515f), "Time", 20, "easeType", "linear", "loopType", "loop"));

		// The component is added by type name on the first call only; later calls just re-enable
		// it.
		if (cFlareLayer == null)
			cFlareLayer = (selectServerSceneCamera.gameObject.AddComponent("FlareLayer") as Behaviour);
		
		if (cFlareLayer != null && cFlareLayer.enabled == false)
			cFlareLayer.enabled = true;

		// GameObject.Find only finds active objects, so keeping the reference lets this method
		// re-show the flare after the other poses deactivate it.
		if (objFlare == null)
			objFlare = GameObject.Find("Par_LensFlare_ZP002");
		
		if (objFlare != null)
		{
			objFlare.SetActive(true);
            // Parented to the camera so it follows the camera.
            objFlare.transform.parent = selectServerSceneCamera.transform;
            objFlare.transform.localPosition = new Vector3(0, -5.3f, 20);
        }
	}
	
	//切换到选角场景
	public static void Change2SelectRoleScene()
	{
		// Same fixed-pose steps as the server-select pose, without the pan and flare; the flare is
		// hidden if it was ever found.
		Camera selectRoleSceneCamera = Main.Instance.camera;
        iTween tween = selectRoleSceneCamera.GetComponent<iTween>();
        if(tween != null)
            Component.DestroyImmediate(tween);
        
        selectRoleSceneCamera.transform.localPosition = new Vector3(119.041f, 10.75f, 144);
        selectRoleSceneCamera.transform.localRotation = Quaternion.Euler(new Vector3(0, 270f, 0));

        selectRoleSceneCamera.fieldOfView = 60f;
        selectRoleSceneCamera.nearClipPlane = 0.3f;
        selectRoleSceneCamera.farClipPlane = 100;
        selectRoleSceneCamera.backgroundColor = new Color(47f, 77f, 121f, 5f);

		if (objFlare != null)
		{
			objFlare.SetActive(false);
		}
	}

	//切换到创角场景
	public static void Change2CreateRoleScene()
	{
		Camera createRoleSceneCamera = Main.Instance.camera;
        iTween tween = createRoleSceneCamera.GetComponent<iTween>();
        if (tween != null)
            Component.DestroyImmediate(tween);

        // The same position and rotation as the Knight case in MoveCreateRoleCameraTo.
        createRoleSceneCamera.transform.localPosition = new Vector3(152f, 9.5f, 144.05f);
        createRoleSceneCamera.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));


        createRoleSceneCamera.fieldOfView = 60f;
        createRoleSceneCamera.nearClipPlane = 0.3f;
        createRoleSceneCamera.farClipPlane = 100;
        createRoleSceneCamera.backgroundColor = new Color(47f, 77f, 121f, 5f);
		if (objFlare != null)
		{
			objFlare.SetActive(false);
		}
	}

	//镜头推进远处
	public static void Set2Door()
	{
		Camera camera = Main.Instance.camera;
		
		camera.transform.localPosition = new Vector3(109.1126f, 13.50926f, 144.0795f);
		camera.transform.localRotation = Quaternion.Euler(0f, 270f, 0f);
		iTween tween = camera.GetComponent<iTween>();
		// Unlike the other poses, the tween here is removed with deferred Destroy, so it can still
		// move the camera once this frame.
		if (tween != null)
			GameObject.Destroy(tween);
		
		// If the door object or its Animation is missing, no animation or sound plays, but the
		// delayed OnOpenDoor still runs.
		GameObject obj = GameObject.Find("Login_Walls_Door");
		if (obj != null)
		{
			Animation anim = obj.GetComponent<Animation>();
			if (anim != null)
			{
				anim.enabled = true;
				anim.Play();
				LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.OP_DOOR);
			}
		}
		
		// After 1.5 seconds OnOpenDoor hands control to CRole.OnGate.
		iTimer.Delay(1.5f, OnOpenDoor);
	}
	
	static void OnOpenDoor(object arg)
	{
		// The timer argument is ignored.
		LSingleton<CRole>.Instance.OnGate();
	}

	//随机职业移动镜头
	public static void MoveCreateRoleCameraTo(CareerType career, iTimer.OnDelay on = null)
	{
		Camera camera = Main.Instance.camera;

		Vector3 pos = new Vector3();
		Quaternion rotation = new Quaternion ();
		// A career not handled below leaves pos at the origin and rotation at its
		// default-constructed value.
		switch (career)
		{
			//玛吉
			case CareerType.Runner:
				pos = new Vector3(152f, 9.5f, 136f);
				rotation = Quaternion.Euler(new Vector3(0, 90f, 0));
				break;
			//凯特
			case CareerType.Knight:
				pos = new Vector3(152f, 9.5f, 144.05f);
				rotation = Quaternion.Euler(new Vector3(0, 90f, 0));
				break;
			//泰坦
			case CareerType.Warrior:
				pos = new Vector3(152f, 9.5f, 152f);
				rotation = Quaternion.Euler(new Vector3(0, 90f, 0));
				break;
		}

        // The rotation is applied at once, while the position tweens over 0.5 seconds with
        // easeOutQuad.
        camera.transform.localRotation = rotation;
        iTween.MoveTo(camera.gameObject, iTween.Hash("position", pos, "ease", "easeOutQuad", "Time", 0.5f));

		//玩家回调1
		if (on != null)
			on (null);
	}
    
    public void SwitchSoul_Scene(bool dir)        // dir true 进入
    {
        // true enters the soul view at a fixed pose and stops the camera following the role; false
        // restores it with Init.
        Main.Instance.SceneLoader.SwitchLightMap(dir);
        if (dir)
        {
            LSingleton<MRole>.Instance.camera.LookAtRole = false;
            Camera soulCamera = Main.Instance.camera;
            soulCamera.transform.localPosition = new Vector3(363.8769f, -1.074341f, 146.606f);
            soulCamera.transform.localRotation = Quaternion.Euler(new Vector3(357.6f, 270f, 0));
            soulCamera.fieldOfView = 60f;
            soulCamera.nearClipPlane = 0.3f;
            soulCamera.farClipPlane = 100;
        }
        else
            LSingleton<MRole>.Instance.camera.Init();
            
    }

    #region 画质优化

    public static int LayerOptimizeToInVisibleWhenGraphicIsNotHigh
    {
        // The same layer index is toggled in OnChangeGraphicQuality; 1 << 14 is 16384.
        get { return 14; }
    }

    void OnChangeGraphicQuality(object sender, SConfig.GraphicQuality gq)
    {
        // Uses Camera.main, not Main.Instance.camera. Below High quality, the &= ~ clears only
        // that layer's bit; High sets it again.
        if (gq != SConfig.GraphicQuality.High)
        {
            //去掉流星岛的雨
            Camera.main.cullingMask &= ~(1 << LayerOptimizeToInVisibleWhenGraphicIsNotHigh);
        }
        else
        {
            Camera.main.cullingMask |= (1 << LayerOptimizeToInVisibleWhenGraphicIsNotHigh);
        }
    }

    #endregion
}
