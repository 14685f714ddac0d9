/*
 * Client-side controller for hero souls. It binds handlers for the soul server responses and sends
 * the matching requests. It keeps the results in the MHerosoul singleton: the soul package keyed
 * by position, combine groups per difficulty, record tables per star, market stock and chapter
 * lists. Ticket balances go into the MRole economy. Request methods check local rules such as
 * capacity, currency, levels and materials, show an error tip on failure, and send only when every
 * check passes. Summon results run a one-at-a-time actor display, driven by the queue
 * m_soulActorID through DisplaySoulReelScene, SoulCallBack and SoulMoveCallBack, until OnSoulBack
 * closes the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

/// <summary>
/// A singleton that holds only summon-scene and init flags itself; all soul data it reads and
/// writes lives on MHerosoul, MRole and the CSV tables.
/// </summary>
public class CHerosoul : LSingleton < CHerosoul >
{
    /// <summary>
    /// The values 7, 8 and 9 are the same leading digits that SoulRecordInit (actor id / 1000) and
    /// GetViewSoul (attribute id / 100000) accept when picking soul rows.
    /// </summary>
    public enum SoulMask
    {
        warrior = 7,
        bowman = 8,
        mage = 9,
    }
    public enum SoulSort
    {
        Star,
        Force,
        Level,
        Stage
    }

    #region 服务器通讯相关

    /// <summary>
    /// Start point handed to each summoned actor's static move; the actor itself is first placed at
    /// m_desPos.
    /// </summary>
    private Vector3 m_initPos = new Vector3(359f, -0.6F, 146.5F);
    /// <summary>
    /// End point of the static move, also where the summon effect is spawned.
    /// </summary>
    private Vector3 m_desPos = new Vector3(359f, -2.6f, 146.5F);

    /// <summary>
    /// Panel holding the back button, created when the summon scene opens and destroyed in
    /// OnSoulBack.
    /// </summary>
    private GameObject m_buttonBase = null;
    /// <summary>
    /// The last actor spawned by SoulCallBack; it is despawned when a new display chain starts or
    /// when the scene is closed.
    /// </summary>
    private EActor m_eActor = null;

    /// <summary>
    /// True while the summon scene is open; SoulMoveCallBack only spawns the next queued actor
    /// while it is set.
    /// </summary>
    private bool m_lastCall = false;
    /// <summary>
    /// True while a spawn-and-move chain is running, so new results are queued instead of starting
    /// a second chain.
    /// </summary>
    private bool m_soulMoving = false;

    /// <summary>
    /// Actor ids (soul id / 100) still waiting to be shown in the summon scene, consumed in FIFO
    /// order.
    /// </summary>
    public Queue<uint> m_soulActorID = new Queue<uint>();
    /// <summary>
    /// Set by the first OnSoulCombine; it stops SoulCombine from asking again and lets
    /// OnSoulCombineUpdate apply changes.
    /// </summary>
    private bool mCombineInit = false;

	/// <summary>
	/// Set by OnSoulInfo; once true, ReqSoulInfo sends nothing more, so the full soul list is
	/// requested only once.
	/// </summary>
	public bool mInit = false;

    //绑定服务器发来的消息
    public void Register()
    {
        // Every byte[] response handler in this class is bound here to its message id; the
        // handlers only run for messages received after this call.
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_INFO, OnSoulInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_REEL, OnSoulReel);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_ADD, OnSoulAdd);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_DEL, OnSoulDel);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_UPDATE, OnSoulUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_TICKET_UPDATE, OnReelTicketUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_RECORD, OnSoulRecord);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_RECORD_ADD, OnSoulRecordAdd);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_COMBINE, OnSoulCombine);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_ADVANCE, OnSoulAdvance);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_MERGE, OnSoulMerge);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_COMBINE_UPDATE, OnSoulCombineUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_MARKET_EXCHANGE, OnSoulMarketExchange);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_MARKET_INFO, OnSoulMarketInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_SCORE_UPDATE, OnScoreUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_RUNE_LIST, OnRuneList);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_REEL_MASK, OnReelMask);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_CHAPTERSOUL_INFO, OnChapterInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_SOUL_CHAPTERSOUL_EXCHANGE, OnChapterExchange);

    }

    //请求侍魂信息
	public void ReqSoulInfo()
	{
		// The full info snapshot is requested only until the first OnSoulInfo arrives.
		if(mInit) return;
		
		SoulProtocol.SoulInfoReq msg = new SoulProtocol.SoulInfoReq();
		LSingleton< CGateServer >.Instance.RequestT< SoulProtocol.SoulInfoReq >( msg, SMsgDefine.MSG_SOUL_INFO );
	}
    
    //请求章节侍魂信息
    public void ReqChapterInfo(){
        // Sent through the untyped Request with a null body and 0, unlike the RequestT calls
        // elsewhere in this class.
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_SOUL_CHAPTERSOUL_INFO, 0);
    }

    //接收玩家侍魂信息
    public void OnSoulInfo(byte[] bytes)
    {
		// The flag is set before the payload is parsed, so it is already true even if the parse
		// below throws.
		mInit = true;
		
		// The package is emptied first so the snapshot replaces the souls already held, rather
		// than adding positions that are already present.
		LSingleton< MHerosoul >.Instance.mSoulPackage.Clear();

        SoulProtocol.SoulInfoMsg msg = ProtobufNet.Deserialize<SoulProtocol.SoulInfoMsg>(bytes);

		// Ticket counts from the message are cast to the uint fields of the economy.
		LSingleton< MRole>.Instance.eEconomy.common = (uint)msg.common_ticket;
		LSingleton< MRole>.Instance.eEconomy.mind = (uint)msg.mind_ticket;
        LSingleton<MHerosoul>.Instance.ReelLevel = msg.level;
        LSingleton<MHerosoul>.Instance.ReelExp = msg.exp;
        LSingleton<MHerosoul>.Instance.mReelMask = msg.reel_mask;

        // Each entry is built the same way as InitSoul, except that isPutOn is explicitly set to
        // false here.
        foreach(SoulProtocol.SoulInfoMsg.Soul soul in msg.package)
        {
            Soul herosoul = new Soul();
            herosoul.id = soul.id;
            herosoul.level = soul.level;
            herosoul.exp = soul.exp;
            herosoul.pos = soul.pos;
            herosoul.isPutOn = false;
            herosoul.state = Soul.STATE.NORMAL;

            ECsvRoleAttr attr = LSingleton< MCsv>.Instance.Get< ECsvRoleAttr>((uint)soul.id);
            if (attr != null)
            {
                herosoul.star = attr.star;
				herosoul.skill = attr.skill;
                if (herosoul.skill != 0)
                {
                    // The skill table is keyed by skill / 100, so a skill value of 123405 reads
                    // row 1234.
                    ECsvSkill ecsvSkill = LSingleton<MCsv>.Instance.Get<ECsvSkill>((uint)herosoul.skill / 100);
                    if (ecsvSkill != null)
                    {
                        herosoul.skillIcon = ecsvSkill.ico;
                    }
                }
                herosoul.skillex = attr.skill1;
                herosoul.name = attr.name;
            }

            // The icon comes from the actor table, keyed by GetSoulType() rather than by the soul
            // id.
            ECsvActor actor = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)herosoul.GetSoulType());
            if (actor != null)
            {
                herosoul.icon = actor.ico;
            }
            // Passing attr avoids a second lookup; if attr is null, GetCombat tries the lookup
            // itself and gives 0 when the row is still missing.
            herosoul.combat = GetCombat(herosoul,attr);
            AddToPackage(herosoul.pos,herosoul);
        }
        //主动刷新界面
        CYDATO.UISingleton<UIHerosoulEx>.Instance.ShowReel();
    }

    /// <summary>
    /// Only the reel mask is replaced; level, exp and tickets are left alone.
    /// </summary>
    public void OnReelMask(byte[] bytes)
    {
        SoulProtocol.ReelMaskMsg msg = ProtobufNet.Deserialize<SoulProtocol.ReelMaskMsg>(bytes);
        LSingleton<MHerosoul>.Instance.mReelMask = msg.reel_mask;
    }

    /// <summary>
    /// Type 1 is checked against common tickets and type 2 against mind tickets; any other type,
    /// including 0, returns false. With a cost of 10 and 25 common tickets, type 1 passes.
    /// </summary>
    public bool ValidateTicket(int type)
    {
        int cost = LSingleton<MHerosoul>.Instance.GetCost((MHerosoul.ReelType)type);
        if (type == 1)
            return cost <= LSingleton<MRole>.Instance.eEconomy.common;
        else if (type == 2)
            return cost <= LSingleton<MRole>.Instance.eEconomy.mind;
        return false;
    }

    /// <summary>
    /// 请求召唤
    /// </summary>
    /// <param name="type">召唤类型：0=免费;1=初级召唤;2=高级召唤</param>
    /// <param name="count">召唤次数：1=单次召唤;10=连续召唤;</param>
    /// <returns>0=可以召唤:-1=侍魂栏满</returns>
    public int SoulReel(int type, int count = 1)
    {
        // Capacity is checked against the whole batch. With 95 souls held, count 10 and a limit of
        // 100, 105 > 100, so a tip is shown and -1 is returned without a request.
        if (LSingleton<MHerosoul>.Instance.mSoulPackage.Count + count > MHerosoul.mMaxSoulCount)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("SoulCountLimited"), true, 1.5f);
            return -1;
        }

        // Ticket balance is not checked here; only package capacity is checked before the request
        // goes out.
        SoulProtocol.SoulReelReq msg = new SoulProtocol.SoulReelReq();
        msg.type = type;
        msg.count = count;
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.SoulReelReq>(msg, SMsgDefine.MSG_SOUL_REEL);
        return 0;
    }

    //召唤侍魂
    public void OnSoulReel(byte[] bytes)
    {
        // The reel level and exp are refreshed from the result; this handler adds nothing to the
        // soul package.
        SoulProtocol.SoulReelMsg msg = ProtobufNet.Deserialize<SoulProtocol.SoulReelMsg>(bytes);

        LSingleton<MHerosoul>.Instance.ReelLevel = msg.level;
        LSingleton<MHerosoul>.Instance.ReelExp = msg.exp;



        // The UI gets the result list first, then the same list drives the 3D summon display.
        CYDATO.UISingleton<UIHerosoulEx>.Instance.ReelResult(msg.souls);
        DisplaySoulReelScene(msg.souls);


    }


    /// <summary>
    /// 返回最后一次
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="backargs"></param>
    private void OnSoulBack(object obj, object args, object backargs)
    {
        // Clearing m_lastCall first stops a pending SoulMoveCallBack from spawning the next queued
        // actor. The queue and m_soulMoving are only reset the next time the scene opens.
        m_lastCall = false;
		LSingleton<CScene>.Instance.SwitchSoul_Scene(false);
        Main.Instance.camera.enabled = true ;
        FUITool.PanelBase.SetActive(true);
        if(m_buttonBase != null)
        {
            GameObject.DestroyImmediate(m_buttonBase);
            m_buttonBase = null;
        }
        if(m_eActor != null)
        {
			// Releases the actor left on screen, which SoulMoveCallBack keeps when the queue runs
			// empty.
			AssetManager<ActorManager>.Instance.ReqDespawn(m_eActor);
			m_eActor = null;
        }

        //召唤侍魂返回引导
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.OnSoulBack, 0, null);

    }
    /// <summary>
    /// 显示侍魂召唤场景
    /// </summary>

    public void DisplaySoulReelScene(List<SoulProtocol.SoulReelMsg.Soul> souls)
    {
        LUtil.Log("侍魂召唤成功");
        // m_lastCall true means the summon scene is already open and actors are still being shown
        // one by one. New results are appended to the queue, and the running chain picks them up,
        // or a new chain starts if the previous one has finished.
        if ( m_lastCall == true )
        {
            // Each soul id is divided by 100 to get the actor id, so 1234501 becomes actor 12345.
            foreach (SoulProtocol.SoulReelMsg.Soul soul in souls)
            {
                m_soulActorID.Enqueue((uint)soul.id / 100);
            }
            // If a chain is still running, SoulMoveCallBack will pick up the new ids. Otherwise a
            // new chain starts here, after the actor left by the previous chain is despawned.
            if (!m_soulMoving && m_soulActorID.Count > 0)
            {
                if (m_eActor != null)
                {
                    AssetManager<ActorManager>.Instance.ReqDespawn(m_eActor);
                    m_eActor = null;
                }
                m_soulMoving = true;
                EActor actor = new EActor((uint)m_soulActorID.Dequeue());
                AssetManager<ActorManager>.Instance.ReqSpawn(actor, SoulCallBack, null);
            }
        }
        else
        {
            // First result since the scene was closed: the scene is switched on, the main panel
            // hidden and a back button wired to OnSoulBack.
            m_lastCall = true;
            m_soulMoving = false;
            LSingleton<CScene>.Instance.SwitchSoul_Scene(true);
            Main.Instance.camera.enabled = true;
            FUITool.PanelBase.SetActive(false);
            m_buttonBase = FUITool.GetAPanel(FUITool.Camera.gameObject, "button base").gameObject;
            FUIButton back = new FUIButton(m_buttonBase, 3072, LSingleton<MCsv>.Instance.Str("soul_button_back"), 11102315);
            back.LocalPosition = new Vector3(534f, -285f);
            back.AddEvent(FEventType.OnClick,OnSoulBack);

            // Ids left over from an earlier, interrupted display are dropped before the new batch
            // is queued.
            m_soulActorID.Clear();
            foreach (SoulProtocol.SoulReelMsg.Soul soul in souls)
            {
                m_soulActorID.Enqueue((uint)soul.id / 100);
            }
            // Only the first actor is spawned here; each later one is spawned by SoulMoveCallBack
            // when the previous move ends.
            if (m_soulActorID.Count > 0)
            {
				m_soulMoving = true;
				EActor actor = new EActor((uint)m_soulActorID.Dequeue());
				AssetManager<ActorManager>.Instance.ReqSpawn(actor,SoulCallBack,null);
				LUtil.Log("---------------侍魂召唤------------------" + actor.actorId);
            }
        }
    }

    /// <summary>
    /// 侍魂召唤回调
    /// </summary>
    /// <param name="eActor"></param>
    /// <param name="param"></param>
    public void SoulCallBack(EActor eActor, object param)
    {
        // Sets up the spawned actor for a static move from m_initPos to m_desPos over 1.5 seconds;
        // SoulMoveCallBack is invoked when the move ends.
        UISoulMove soulMove = eActor.obj.AddComponent<UISoulMove>();
        soulMove.Init(eActor);
        eActor.xform.localScale = new Vector3(1, 1, 1);
        eActor.xform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
        eActor.xform.localPosition = m_desPos;
        eActor.staticInitPos = m_initPos;
        eActor.staticDesPos = m_desPos;
        eActor.displayTime = 1.5f;
        eActor.staticMoveCallBack = SoulMoveCallBack;
        eActor.IsStaticMove = true;
        // Remembered so OnSoulBack or the next chain can despawn it.
        m_eActor = eActor;
        //侍魂召唤完成播放特效
        AssetManager<FxManager>.Instance.ReqEasySpawn(5001, m_desPos, Vector3.zero, null);

        // A short camera shake and the summon voice go with each actor's arrival, so they repeat
        // once per queued soul.
        iTween.ShakePosition(Main.Instance.camera.gameObject, new Vector3(0.3f, 0.6f, 0.0f), 0.3f);

        LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.CALL_SOUL);


    }
    public void SoulMoveCallBack(EActor eActor)
    {
        // The UISoulMove added in SoulCallBack is removed so that a reused object does not carry a
        // second one.
        UISoulMove soulMove = eActor.obj.GetComponent<UISoulMove>();
        if (soulMove != null)
        {
            GameObject.Destroy(soulMove);
        }

        // The actor is despawned only when another is queued, so the last soul of a batch stays
        // visible until the scene closes or a new chain starts.
        if (m_soulActorID.Count > 0)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(eActor);
        }
        eActor.IsStaticMove = false;

        // If the scene was closed while ids remain, the current actor is still despawned above,
        // but the chain stops and m_soulMoving is cleared.
        if (m_soulActorID.Count > 0 && m_lastCall == true) //还有魂要放出来
        {
            EActor actor = new EActor((uint)m_soulActorID.Dequeue());
            AssetManager<ActorManager>.Instance.ReqSpawn(actor, SoulCallBack, null);
            LUtil.Log("----------------侍魂召唤-----------------" + actor.actorId);
        }
        else
        {
            m_soulMoving = false;
        }
    }

    //添加魂
    public void OnSoulAdd(byte[]bytes)
    {
        // A single soul is built with InitSoul and placed at the position given by the server.
        SoulProtocol.SoulAdd msg = ProtobufNet.Deserialize<SoulProtocol.SoulAdd>(bytes);
        Soul soul = InitSoul(msg.id, msg.pos, msg.level, msg.exp);
        AddToPackage(soul.pos, soul);
    }

    /// <summary>
    /// Builds a Soul from raw values and fills star, skill, skill icon, extra skill, name, icon and
    /// combat from the tables. Missing rows leave those fields at their defaults, and combat
    /// becomes 0 if the attribute row is absent.
    /// </summary>
    public static Soul InitSoul(int id, int pos, int level, int exp)
    {
        Soul herosoul = new Soul();
        herosoul.id = id;
        herosoul.pos = pos;
        herosoul.level = level;
        herosoul.exp = exp;

        // The attribute table is keyed by the full soul id, while the actor table below is keyed
        // by GetSoulType().
        ECsvRoleAttr attr = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)herosoul.id);
        if (attr != null)
        {
            herosoul.star = attr.star;
            herosoul.skill = attr.skill;
            if (herosoul.skill != 0)
            {
                ECsvSkill ecsvSkill = LSingleton<MCsv>.Instance.Get<ECsvSkill>((uint)herosoul.skill / 100);
                if (ecsvSkill != null)
                {
                    herosoul.skillIcon = ecsvSkill.ico;
                }
            }
            herosoul.skillex = attr.skill1;
            herosoul.name = attr.name;
        }

        ECsvActor actor = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)herosoul.GetSoulType());
        if (actor != null)
        {
            herosoul.icon = actor.ico;
        }
        herosoul.combat = GetCombat(herosoul, attr);
        herosoul.state = Soul.STATE.NORMAL;
        return herosoul;
    }

    //删除魂
    public void OnSoulDel(byte[] bytes)
    {
        // Every position listed in the message is removed from the package.
        SoulProtocol.SoulDel msg = ProtobufNet.Deserialize<SoulProtocol.SoulDel>(bytes);
        foreach(int pos in msg.pos)
        {
            RemoveFromPackage(pos);
        }
    }

    //更新魂
    public void OnSoulUpdate(byte[] bytes)
    {
        // Only id, level and exp come from the message. The attribute row refreshes star, skill
        // and skillIcon; skillex, name and state keep their earlier values.
        SoulProtocol.SoulUpdate msg = ProtobufNet.Deserialize<SoulProtocol.SoulUpdate>(bytes);
        int pos = msg.pos;
        Soul herosoul = LSingleton<MHerosoul>.Instance.mSoulPackage[pos];
        herosoul.id = msg.id;
        herosoul.level = msg.level;
        herosoul.exp = msg.exp;

        ECsvRoleAttr attr = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)herosoul.id);
        if (attr != null)
        {
            herosoul.star = attr.star;
            herosoul.skill = attr.skill;
            if (herosoul.skill != 0)
            {
                ECsvSkill ecsvSkill = LSingleton<MCsv>.Instance.Get<ECsvSkill>((uint)herosoul.skill / 100);
                if (ecsvSkill != null)
                {
                    herosoul.skillIcon = ecsvSkill.ico;
                }
            }
        }

        ECsvActor actor = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)herosoul.GetSoulType());
        if (actor != null)
        {
            herosoul.icon = actor.ico;
        }
        // Combat is recomputed because both id and level may have changed.
        herosoul.combat = GetCombat(herosoul,attr);
    }

    //请求宿命
    public void SoulRecord()
    {
        SoulProtocol.SoulRecordReq msg = new SoulProtocol.SoulRecordReq();
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.SoulRecordReq>(msg, SMsgDefine.MSG_SOUL_RECORD);
    }

    //返回已知的宿命魂
    public void OnSoulRecord(byte[] bytes)
    {
        // Each id is marked as known through AddToRecord, which builds the record tables on first
        // use.
        SoulProtocol.SoulRecordMsg msg = ProtobufNet.Deserialize<SoulProtocol.SoulRecordMsg>(bytes);
        foreach (int id in msg.ids)
        {
            AddToRecord(id);
        }

    }

    //添加已知的宿命魂
    public void OnSoulRecordAdd(byte[] bytes)
    {
        SoulProtocol.SoulRecordAdd msg = ProtobufNet.Deserialize<SoulProtocol.SoulRecordAdd>(bytes);
        AddToRecord(msg.id);
    }

    //刷新召唤票据
    public void OnReelTicketUpdate(byte[] bytes)
    {
        // Ticket type 1 sets common and type 2 sets mind; other types are ignored.
        SoulProtocol.ReelTicketUpdate msg = ProtobufNet.Deserialize<SoulProtocol.ReelTicketUpdate>(bytes);
        int type = msg.ttype;
        if (type == 1)
        {
            LSingleton<MRole>.Instance.eEconomy.common = (uint)msg.value;
        }
        if (type == 2)
        {
            LSingleton<MRole>.Instance.eEconomy.mind = (uint)msg.value;
        }
    }


    //获取组合侍魂
    public void SoulCombine()
    {
        // After the first combine reply, later calls send nothing.
        if (mCombineInit) return;

        SoulProtocol.SoulCombineReq msg = new SoulProtocol.SoulCombineReq();
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.SoulCombineReq>(msg, SMsgDefine.MSG_SOUL_COMBINE);
    }

    //接收组合侍魂
    public void OnSoulCombine(byte[] bytes)
    {
        // The flag is set before parsing, and each group in the reply is appended through
        // CombineAdd.
        mCombineInit = true;
        SoulProtocol.SoulCombineMsg msg = ProtobufNet.Deserialize<SoulProtocol.SoulCombineMsg>(bytes);

        foreach(SoulProtocol.SoulCombineMsg.Combines c in msg.combines)
        {
            CombineAdd(c.id, c.ids);
        }
    }

    //修改已激活的侍魂组
    public void OnSoulCombineUpdate(byte[] bytes)
    {
        // Updates that arrive before the full combine list are dropped.
        if (!mCombineInit) return;

        SoulProtocol.SoulCombineUpdate msg = ProtobufNet.Deserialize<SoulProtocol.SoulCombineUpdate>(bytes);
        CombineUpdate(msg.id, msg.ids);
    }

    /// <summary>
    /// Builds mCombines from the soul-group table. Each group goes in slot difficulty - 1
    /// (difficulty 1 uses slot 0), with an empty list per group id. Slots and lists that already
    /// exist are kept.
    /// </summary>
    public void CombineInit()
    {
        Dictionary<uint, ECsvBase> combines = LSingleton<MCsv>.Instance.GetDict<ECsvSoulGroup>();
        // With no soul-group table loaded, nothing is created.
        if (combines == null) return;
        foreach (ECsvBase c in combines.Values)
        {
            int difficulty = (c as ECsvSoulGroup).difficulty;
            if (LSingleton<MHerosoul>.Instance.mCombines[difficulty - 1] == null)
                LSingleton<MHerosoul>.Instance.mCombines[difficulty - 1] = new Dictionary<int, List<int>>();

            if (!LSingleton<MHerosoul>.Instance.mCombines[difficulty - 1].ContainsKey((int)c.id))
                LSingleton<MHerosoul>.Instance.mCombines[difficulty - 1][(int)c.id] = new List<int>();
        }
    }

    /// <summary>
    /// 添加已激活侍魂组
    /// </summary>
    /// <param name="cmbId">侍魂组ID</param>
    /// <param name="ids">亲密度类ID</param>
    public void CombineAdd(int cmbId, IList<int> ids)
    {
        // The group's difficulty from the table picks the slot; cmbId must be a table id, since
        // CombineInit only creates entries for table rows.
        ECsvSoulGroup combine = LSingleton<MCsv>.Instance.Get<ECsvSoulGroup>((uint)cmbId);
        int difficulty = combine.difficulty;

        // CombineInit runs only if this group's slot is missing; it fills every slot at once.
        if (LSingleton<MHerosoul>.Instance.mCombines[difficulty - 1] == null)
            CombineInit();

        // Ids are appended to whatever the list already holds.
        foreach (int id in ids)
        {
            LSingleton<MHerosoul>.Instance.mCombines[difficulty - 1][cmbId].Add(id);
        }
    }

    /// <summary>
    /// 已更新的侍魂组
    /// </summary>
    /// <param name="cmbId">侍魂组 ID</param>
    /// <param name="ids">激活的亲密度ID</param>
    public void CombineUpdate(int cmbId, IList<int> ids)
    {
        // Replaces the active ids of one group. Unlike CombineAdd, it does not call CombineInit,
        // so the slot and entry must already exist.
        ECsvSoulGroup combine = LSingleton<MCsv>.Instance.Get<ECsvSoulGroup>((uint)cmbId);
        int difficulty = combine.difficulty;
        LSingleton<MHerosoul>.Instance.mCombines[difficulty - 1][cmbId].Clear();
        foreach (int id in ids)
        {
            LSingleton<MHerosoul>.Instance.mCombines[difficulty - 1][cmbId].Add(id);
        }
    }

    /// <summary>
    /// 获取侍魂组合
    /// </summary>
    /// <returns>Dictionary<int,List<int>> 侍魂组ID/已激活亲密度类ID</returns>
    public Dictionary<int, List<int>> GetCombine(int degree)
    {
        // degree is 1-based: degree 1 reads slot 0.
        if (LSingleton<MHerosoul>.Instance.mCombines[degree - 1] == null)
            CombineInit();
        return LSingleton<MHerosoul>.Instance.mCombines[degree - 1];
    }

    /// <summary>
    /// 获取已达成组合: 所有已经完成的组合亲密度ID
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, List<int>> GetDoneCombine()
    {
        // A group counts as done when its number of active ids equals the size of its Group list
        // in the table. For a three-member group, three active ids put its ids in the result.
        Dictionary<int, List<int>> retValue = new Dictionary<int,List<int>>();
        // Only slot 0 is checked before calling CombineInit, while the loop reads slots 0 to 3.
        if (LSingleton<MHerosoul>.Instance.mCombines[0] == null)
        {
            CombineInit();
        }

        for (int j = 0; j < 4; j++)
        {
            foreach (int cmbId in LSingleton<MHerosoul>.Instance.mCombines[j].Keys)
            {
                ECsvSoulGroup combine = LSingleton<MCsv>.Instance.Get<ECsvSoulGroup>((uint)cmbId);
                if (combine.Group.Count == LSingleton<MHerosoul>.Instance.mCombines[j][cmbId].Count)
                {
                    // Each group id appears once in the result, with its active ids.
                    if (!retValue.ContainsKey(cmbId))
                        retValue[cmbId] = new List<int>();
                    retValue[cmbId].AddRange(LSingleton<MHerosoul>.Instance.mCombines[j][cmbId]);
                }
            }
        }
        return retValue;
    }

    #region 交易相关
    //请求商城信息
    public void SoulMarketInfo()
    {
        // The cached stock is cleared right after the request; OnSoulMarketInfo refills it, and
        // items missing from the reply stay absent.
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_SOUL_MARKETINFO, 0);
        LSingleton<MHerosoul>.Instance.mMarketItems.Clear();
    }

    public void OnSoulMarketInfo(byte[] bytes)
    {
        SoulProtocol.SoulMarketInfoMsg msg = ProtobufNet.Deserialize<SoulProtocol.SoulMarketInfoMsg>(bytes);
        foreach (SoulProtocol.SoulMarketInfoMsg.Item i in msg.items)
        {
            // Each item's remaining count is keyed by its id, overwriting any earlier value.
            LSingleton<MHerosoul>.Instance.mMarketItems[i.id] = i.remain;
        }
    }

    //交易侍魂
    public void SoulMarketExchange(int mallId)
    {
        // Three checks run in order before the request: star-soul balance against use_num,
        // remaining stock, then one free bag slot. The first failure shows its tip and returns.
        ECsvExchangeTable ex = LSingleton<MCsv>.Instance.Get<ECsvExchangeTable>((uint)mallId);
        uint cost = ex.use_num;

        if (cost > LSingleton<MRole>.Instance.eEconomy.starsoul)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("error_score"), true, 1.5f);
            return;
        }
        int rest = 0;
        // An item with no cached stock entry passes this check; only a known count of 0 or less
        // blocks.
        if (LSingleton<MHerosoul>.Instance.mMarketItems.TryGetValue(mallId, out rest))
        {
            if (rest <= 0)
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("error_num"), true, 1.5f);
                return;
            }
        }

        if (!LSingleton<CPackage>.Instance.ValidateSpace(1))
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("ErrorPackSpace"), true, 1.5f);
            return;
        }

        SoulProtocol.SoulMarketExchangeReq msg = new SoulProtocol.SoulMarketExchangeReq();
        msg.id = mallId;
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.SoulMarketExchangeReq>(msg, SMsgDefine.MSG_SOUL_MARKETEXCHANGE);
    }

    public void OnSoulMarketExchange(byte[] bytes)
    {
        // The new remaining count is stored, and the item named in the tip depends on the role's
        // sex: item1 for male, item2 otherwise.
        SoulProtocol.SoulMarketExchangeMsg msg = ProtobufNet.Deserialize<SoulProtocol.SoulMarketExchangeMsg>(bytes);
        int id = msg.id;
        int num = msg.num;

        LSingleton<MHerosoul>.Instance.mMarketItems[id] = num;

        uint item_index = 0;
        if (LSingleton<MRole>.Instance.eActor.sex == Sex.male)
            item_index = LSingleton<MCsv>.Instance.Get<ECsvExchangeTable>((uint)id).item1;
        else
            item_index = LSingleton<MCsv>.Instance.Get<ECsvExchangeTable>((uint)id).item2;

        string name = LSingleton<MCsv>.Instance.Get<ECsvItem>(item_index).name;
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(String.Format(LSingleton<MCsv>.Instance.Str("exchange_text"), name), false, 1.5f);
    }

    #endregion

    #endregion





    #region 合魂相关

    /// <summary>
    /// 向MainPos上加sub1 sub2 ... subn时, 主侍魂是否可以添加这么多经验
    /// 一、主侍魂加满后,禁止添加
    /// 二、主侍魂添加符合主侍魂星级的经验时,禁止添加副侍魂
    /// </summary>
    /// <param name="mainPos">主魂pos</param>
    /// <param name="addedExp">准备增加的经验</param>
    /// <returns>0=可添加; -1=禁止添加</returns>
    public static int CheckSoulAddExp(int mainPos, int addedExp)
    {
        // Simulates leveling the main soul with the added exp. Example: level 10, max 20, exp 50
        // plus 200 gives 250. Row 10 needs 100, leaving 150 at level 11. Row 11 needs 120, leaving
        // 30 at level 12. Row 12 needs 130, so the loop stops and 0 is returned. Any exception is
        // logged and gives -1.
        try
        {
            Dictionary<uint, ECsvBase> actors = LSingleton<MCsv>.Instance.GetDict<ECsvRoleAttr>();

            Soul msoul = LSingleton<MHerosoul>.Instance.mSoulPackage[mainPos];

            int mLevel = (int)msoul.level;
            // The level cap comes from the main soul's attribute row; a soul already at or above
            // it is refused at once.
            int mMaxLvl = (actors[(uint)msoul.id] as ECsvRoleAttr).Lvl_limit;
            if (mLevel >= mMaxLvl)
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("herosoul_tips4"), true, 1.5f);
                return -1;
            }

            int exp = (int)(msoul.exp + addedExp);

            while (true)
            {
                ECsvExpLvl ecsvExp = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>((uint)mLevel);
                // The exp column is named from the star, so a 3-star soul reads "pet3_exp".
                int expNext = (int)ecsvExp["pet" + msoul.star.ToString() + "_exp"].ToInt();

                // A zero requirement ends the simulation, so leftover exp is not checked further.
                if (expNext == 0) break;
                if (exp < expNext) break;

                exp -= expNext;
                mLevel++;

                // Reaching exactly the cap is allowed; only going past it (cap + 1) is refused
                // with a tip.
                if (mLevel >= mMaxLvl + 1)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("herosoul_tips4"), true, 1.5f);
                    return -1;
                }
            }
            return 0;
        }
        catch (Exception ex)
        {
            LUtil.LogError(ex.ToString());
        }
        return -1;
    }

    /// <summary>
    /// 吸收: mainPos <- souls
    /// </summary>
    /// <param name="mainPos">主魂的pos号</param>
    /// <param name="souls">副魂的pos号集合</param>
    public int SoulMerge(int mainPos, IEnumerable<int> souls)
    {
        // For each sub soul, the exp given is its merge_exp plus half of its levels' exp and
        // current exp, truncated. Example: merge_exp 100, level 3 with rows 1 and 2 needing 50 and
        // 60, exp 20: (110 + 20) * 0.5 = 65, so 165. The total must pass CheckSoulAddExp before
        // the request is sent.
        try
        {
            Dictionary<uint, ECsvBase> actors = LSingleton<MCsv>.Instance.GetDict<ECsvRoleAttr>();

            Soul msoul = LSingleton<MHerosoul>.Instance.mSoulPackage[mainPos];

            int mLevel = (int)msoul.level;
            int mMaxLvl = (actors[(uint)msoul.id] as ECsvRoleAttr).Lvl_limit;

            int addexp = 0;
            foreach (int pos in souls)
            {
                Soul ssoul = LSingleton<MHerosoul>.Instance.mSoulPackage[pos];
                ECsvRoleAttr actor = actors[(uint)ssoul.id] as ECsvRoleAttr;

                int mergeExp = (int)actor.merge_exp;//被吸收神灵的基础吸收经验

                int levelExp = 0;
                // Rows 1 through level - 1 are summed, so a level 1 soul adds no level exp.
                for (uint i = 1; i <= ssoul.level - 1; i++)
                {
                    ECsvExpLvl expTable = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(i);
                    // A missing or zero column ends the sum early, so higher rows are skipped.
                    if (expTable["pet" + ssoul.star.ToString() + "_exp"] == null
                        || expTable["pet" + ssoul.star.ToString() + "_exp"].ToInt() == 0) break;
                    levelExp += (int)expTable["pet" + ssoul.star.ToString() + "_exp"].ToInt();
                }
                addexp += mergeExp + (int)((levelExp + ssoul.exp) * (0.5f));
            }

            // A refusal returns the same -1 that CheckSoulAddExp gave, and no request is sent.
            int check = CheckSoulAddExp(mainPos, addexp);
            if (check != 0)
                return check;

            SoulProtocol.SoulMergeReq msg = new SoulProtocol.SoulMergeReq();
            msg.to = mainPos;
            foreach (int pos in souls)
            {
                msg.from.Add(pos);
            }
            // The request carries the main position and the same sub positions, which are
            // enumerated a second time here.
            LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.SoulMergeReq>(msg, SMsgDefine.MSG_SOUL_MERGE);
            return 0;
        }
        catch (Exception ex)
        {
            LUtil.LogError(ex.ToString());
        }
        return -1;
    }

    public void OnSoulMerge(byte[] bytes)
    {
        // The reply only drives feedback: a tip with the main soul's name and gained exp, and
        // merge notices to two UIs.
        SoulProtocol.SoulMergeMsg msg = ProtobufNet.Deserialize<SoulProtocol.SoulMergeMsg>(bytes);
        Soul soul = LSingleton<MHerosoul>.Instance.mSoulPackage[msg.pos];
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow
            (String.Format(LSingleton<MCsv>.Instance.Str("herosoul_tips5"), soul.name, msg.exp.ToString()), false, 1.5f);

        CYDATO.UISingleton<UIHerosoulEx>.Instance.MergedOK(msg.pos);
        CYDATO.TipsSingleton<UIHeroSoulAltarAbsorb>.Instance.AbsorbOK(msg.pos);
    }

    #endregion




    #region 进阶相关
    //侍魂进阶
    public void SoulAdvance(int pos)
    {
        // The advance cost row is 60000 + star * 100 + stage, so a 3-star soul at stage 2 reads
        // row 60302. Checks run in order: row exists, enough gold, level at the cap, stage below
        // the partner-level limit, materials. Any failure returns before the request.
        Soul soul = LSingleton<MHerosoul>.Instance.mSoulPackage[pos];
        int star = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)soul.id).star;  //获取侍魂星级
        int csv_id = 60000 + star * 100 + soul.GetStage();

        ECsvMakingUse item = LSingleton<MCsv>.Instance.Get<ECsvMakingUse>((uint)csv_id);

        if (item == null)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("soul_advance_limited"), true, 1.5f);
            return;

        }

        int gold_cost = (int)item.res_value;
        if(!SCommon.MoneyCostEnough(SCommon.Money.gold, gold_cost))
        {
            return;
        }
        int level_limit = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)soul.id).Lvl_limit;
        // Advancing needs the soul at or above its attribute level cap.
        if(soul.level < level_limit)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("soul_stage35"), level_limit), true, 1.5f);
            return;
        }
        // When the partner-level limit is reached, the tip depends on whether the stage is at the
        // absolute maximum or a higher partner level would unlock the next stage.
        if (soul.GetStage() >= LSingleton<MHerosoul>.Instance.GetStageMax(LSingleton<MRole>.Instance.ePartner.level))
        {
            // 阶数超上限, 分两种情况
            if (soul.GetStage() >= LSingleton<MHerosoul>.Instance.mSoulStageMax)
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("soul_stage37"), new object[] { }), true, 1.5f);
            }
            else
            {
                uint maxStage = LSingleton<MHerosoul>.Instance.GetStageMax(LSingleton<MRole>.Instance.ePartner.level);
                uint nextStage = LSingleton<MHerosoul>.Instance.GetNextStage(maxStage);
                uint lvl = LSingleton<MHerosoul>.Instance.mSoulStageLv[nextStage];
                // The tip names the partner level needed for the stage after the current limit.
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("soul_stage36"), lvl), true, 1.5f);
            }
            return;
        }

        // Material columns are numbered from 1: with m_count 2, item m1 needs m_value1 and item m2
        // needs m_value2 in the bag.
        int count = item.m_count;
        for(int i = 0; i < count; i++)
        {
            int m_dex = item["m" + (i + 1).ToString()].ToInt();
            int m_value = item["m_value" + ( i + 1).ToString()].ToInt();
            if(LSingleton<CPackage>.Instance.GetItemNum(m_dex) < m_value)
            {
                
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("material_error"), true, 1.5f);
                
                return;
            }
        }


        SoulProtocol.SoulAdvanceReq msg = new SoulProtocol.SoulAdvanceReq();
        msg.pos = pos;
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.SoulAdvanceReq>(msg, SMsgDefine.MSG_SOUL_ADVANCE);
    }

    public void OnSoulAdvance(byte[] bytes)
    {
        SoulProtocol.SoulAdvanceMsg msg = ProtobufNet.Deserialize<SoulProtocol.SoulAdvanceMsg>(bytes);
        // The effect is spawned and the UI refreshes the advanced position; the package entry
        // itself is not changed here.
        CYDATO.UISingleton<UIHerosoulEx>.Instance.SpawnFx(new Vector3(), 44U,UIHerosoulEx.FxType.advance);
        CYDATO.UISingleton<UIHerosoulEx>.Instance.AdvanceRefresh(msg.pos);
    }
    #endregion

    #region 内部逻辑相关

    //添加侍魂
    public void AddToPackage(int pos, Soul soul)
    {
        // The position is the key, so the caller must not reuse a position already present.
        LSingleton<MHerosoul>.Instance.mSoulPackage.Add(pos, soul);

    }

    //删除侍魂
    public void RemoveFromPackage(int pos)
    {
        LSingleton<MHerosoul>.Instance.mSoulPackage.Remove(pos);
    }

    //添加已知的宿命侍魂
    public void AddToRecord(int id)
    {
        // The star is read from the row id * 100 + 1, so id 8123 reads row 812301 and fills slot
        // star - 1. The id is set true even if SoulRecordInit did not list it.
        int star = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)(id * 100 + 1)).star;
        if (LSingleton<MHerosoul>.Instance.mAllSoulRecord == null)
            SoulRecordInit();
        LSingleton<MHerosoul>.Instance.mAllSoulRecord[star - 1][id] = true;
    }

    /// <summary>
    /// 按照星级获取对应的宿命
    /// </summary>
    /// <param name="star">star星级从1-5:一星到五星(1..5)</param>
    /// <returns></returns>
    public Dictionary<int, bool> GetSoulRecord(int star)
    {
        if (LSingleton<MHerosoul>.Instance.mAllSoulRecord == null)
            SoulRecordInit();
        // The array is indexed with star-1, matching AddToRecord.
        return LSingleton<MHerosoul>.Instance.mAllSoulRecord[star - 1];
    }

    /// <summary>
    /// Builds five tables, one per star from 1 to 5, each listing actor ids marked false. Only
    /// actor ids whose thousands part is 7, 8 or 9 count, with the star read from row id * 100 + 1.
    /// Stars outside 1 to 5 are never listed.
    /// </summary>
    private void SoulRecordInit()
    {
        Dictionary<uint, ECsvBase> actors = LSingleton<MCsv>.Instance.GetDict<ECsvActor>();

        if (LSingleton<MHerosoul>.Instance.mAllSoulRecord == null)
        {
            LSingleton<MHerosoul>.Instance.mAllSoulRecord = new Dictionary<int, bool>[5];
            for (int i = 0; i < 5; i++)
            {
                LSingleton<MHerosoul>.Instance.mAllSoulRecord[i] = new Dictionary<int, bool>();
                foreach (ECsvActor actor in actors.Values)
                {
                    uint id = actor.id;
                    // For example, 8123 / 1000 = 8 is kept, while 12345 / 1000 = 12 is skipped.
                    switch(id/1000)
                    {
                        case 7:
                        case 8:
                        case 9: break;
                        default: continue;
                    }
                    ECsvRoleAttr attr = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>(id * 100 + 1);
                    if (attr != null && attr.star == i + 1)
                        LSingleton<MHerosoul>.Instance.mAllSoulRecord[i][(int)id] = false;
                }
            }
        }
    }

    /// <summary>
    /// Each stat is base + step * level, weighted 0.2 for hp, 1.0 for attack and defense, and 1.5
    /// for crit, parry and the weak stats; the sum is truncated. Example: hpmax 1000, step 50,
    /// level 2 adds 1100 * 0.2 = 220. It gives 0 when no attribute row exists.
    /// </summary>
    public static int GetCombat(Soul soul, ECsvRoleAttr attr = null)
    {
        int combat = 0;
        if (attr == null)
        {
            attr = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)soul.id);

        }
        if (attr != null)
        {

            combat = (int)((attr.hpmax + attr.hpmax_step * soul.level) * 0.2F +
                            (attr.patk + attr.patk_step * soul.level) * 1.0F +
                            (attr.pdef + attr.pdef_step * soul.level) * 1.0F +
                            (attr.matk + attr.matk_step * soul.level) * 1.0F +
                            (attr.mdef + attr.mdef_step * soul.level) * 1.0F +
                            (attr.crit + attr.crit_step * soul.level) * 1.5F +
                            (attr.parry + attr.parry_step * soul.level) * 1.5F +
                            (attr.weakatk + attr.weakatk_step * soul.level) * 1.5F +
                            (attr.weakdef + attr.weakdef_step * soul.level) * 1.5F
                            );
        }
        return combat;
    }

    /// <summary>
    /// 获取侍魂战斗力,UI排序使用
    /// </summary>
    /// <param name="id"></param>
    /// <param name="lv"></param>
    /// <returns></returns>
    public int GetCombat(int id, int lv = 1)
    {
        // A temporary Soul with only id and level is enough, since the formula reads no other
        // field.
        return GetCombat(new Soul() { id = id, level = lv });
    }

    /// <summary>
    /// 友情度变化
    /// </summary>
    /// <param name="bytes"></param>
    public void OnScoreUpdate(byte[] bytes)
    {


    }

    #endregion

    #region 召唤珠相关逻辑


    /// <summary>
    /// 请求已经镶嵌的召唤珠
    /// </summary>
    public void RuneList()
    {
        // The reply goes to OnRuneList, which hands the runes to CSkill.
        SoulProtocol.RuneListReq msg = new SoulProtocol.RuneListReq();
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.RuneListReq>(msg, SMsgDefine.MSG_SOUL_RUNE);
    }
    /// <summary>
    /// 接收已装备的召唤珠
    /// </summary>
    /// <param name="bytes"></param>
    public void OnRuneList(byte[] bytes)
    {
        SoulProtocol.RuneListMsg msg = ProtobufNet.Deserialize<SoulProtocol.RuneListMsg>(bytes);
        LSingleton<CSkill>.Instance.SetRuneList(msg.runes);
    }

    #endregion


    #region 召唤UI

    /// <summary>
    /// 根据钱数能召唤次数
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public uint GetReelMaxCount(MHerosoul.ReelType type)
    {
        // Integer division of held tickets by the cost: 25 common tickets at a cost of 10 give 2.
        // Every type other than Common uses mind tickets.
        int cost = LSingleton<MHerosoul>.Instance.GetCost(type);    //消耗

        uint count = 0; //持有

        if (type == MHerosoul.ReelType.Common)
            count = LSingleton<MRole>.Instance.eEconomy.common;
        else
            count = LSingleton<MRole>.Instance.eEconomy.mind;


        uint value = (uint)(count / cost);

        return value;
    }

    /// <summary>
    /// 使用召唤珠
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public uint GetReelMaxCountWithDiamond(MHerosoul.ReelType type, int discount)
    {
        // Diamonds are divided by discount with integer division; type is not used.
        uint diamond = LSingleton<MRole>.Instance.eEconomy.diamond / (uint)discount;
        return diamond;
    }
    #endregion

    #region 视需求界面相关
    //按星级分类获取侍魂列表
    public List<int> GetViewSoul(int index, int page, out int pageCount)
    {
        // Builds and caches pages of soul ids for star index + 1. Pages hold 5 ids, or 3 when
        // index > 2. mViewPage stores the last page index, not a count: 12 souls at 5 per page
        // give pages 0, 1 and 2, and pageCount 2.
        if (LSingleton<MHerosoul>.Instance.mViewSouls == null)
            LSingleton<MHerosoul>.Instance.mViewSouls = new Dictionary<int, Dictionary<int, List<int>>>();

        if (LSingleton<MHerosoul>.Instance.mViewPage == null)
            LSingleton<MHerosoul>.Instance.mViewPage = new Dictionary<int, int>();

        // Pages for an index are built only once; later calls read the cache.
        if (!LSingleton<MHerosoul>.Instance.mViewSouls.ContainsKey(index))
        {
            LSingleton<MHerosoul>.Instance.mViewSouls[index] = new Dictionary<int, List<int>>();
            Dictionary<uint, ECsvBase> roles = LSingleton<MCsv>.Instance.GetDict<ECsvRoleAttr>();

            //获取符合条件的魂列表
            List<int> souls = new List<int>();
            foreach (uint id in roles.Keys)
            {
                // Only attribute rows whose id / 100000 is 7, 8 or 9 count. Row 812301 gives 8,
                // and its soul id is 812301 / 100 = 8123, with duplicates dropped.
                int mask = (int)id / 100000;
                if (mask != 9 && mask != 7 && mask != 8) continue;

                ECsvRoleAttr attr = (ECsvRoleAttr)roles[id];
                if (attr.star == index + 1)
                {
                    int soulid = (int)id / 100;
                    if (!souls.Contains(soulid)) souls.Add(soulid);
                }
            }
            int newPage = 0;
            foreach (int soul in souls)
            {
                if (!LSingleton<MHerosoul>.Instance.mViewSouls[index].ContainsKey(newPage))
                    LSingleton<MHerosoul>.Instance.mViewSouls[index][newPage] = new List<int>();

                int pageMax = 5;
                //4星及以上侍魂3个/页
                if (index > 2)
                    pageMax = 3;
                // A new page starts only when the next soul would overflow the current one, so 10
                // souls at 5 per page give pages 0 and 1.
                if (LSingleton<MHerosoul>.Instance.mViewSouls[index][newPage].Count == pageMax)
                {
                    newPage++;
                    if (!LSingleton<MHerosoul>.Instance.mViewSouls[index].ContainsKey(newPage))
                        LSingleton<MHerosoul>.Instance.mViewSouls[index][newPage] = new List<int>();
                }
                LSingleton<MHerosoul>.Instance.mViewSouls[index][newPage].Add(soul);
            }
            LSingleton<MHerosoul>.Instance.mViewPage[index] = newPage;
        }
        pageCount = LSingleton<MHerosoul>.Instance.mViewPage[index];
        return LSingleton<MHerosoul>.Instance.mViewSouls[index][page];

    }
    #endregion

    #region 章节侍魂
    /// <summary>
    /// Orders chapter souls by their table index; if either row is missing, the pair counts as
    /// equal.
    /// </summary>
    private int CompareChapterSoul(uint csv1, uint csv2)
    {
        ECsvChapterSoul cs1 = null;
        if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvChapterSoul>(csv1, out cs1) || cs1 == null) return 0;
        ECsvChapterSoul cs2 = null;
        if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvChapterSoul>(csv2, out cs2) || cs2 == null) return 0;
        return cs1.index.CompareTo(cs2.index);
    }
    //章节涉魂：存储value时排序
    public void OnChapterInfo(byte[] bytes)
    {
        SoulProtocol.ChapterSoulRsp msg = ProtobufNet.Deserialize<SoulProtocol.ChapterSoulRsp>(bytes);
        // The received list is stored and then sorted in place by CompareChapterSoul.
        LSingleton<MHerosoul>.Instance.mChapterSoulShow = msg.show;

        //排序
        LSingleton<MHerosoul>.Instance.mChapterSoulShow.Sort(CompareChapterSoul);


        LSingleton<MHerosoul>.Instance.mChapterSoulBuy = msg.buy;
        LSingleton<MHerosoul>.Instance.mChapterSoulHaveBuy = msg.have_buy;

        //如果通讯的时候已经打开了UI,则刷新UI
        if (CYDATO.UISingleton<UIHerosoulEx>.Instance.IsActive &&
            CYDATO.UISingleton<UIHerosoulEx>.Instance.GetCurPage() == UIHerosoulEx.Page.REEL)
        {
            // The chapter view is refreshed only when the soul UI is open on its REEL page.
            CYDATO.UISingleton<UIHerosoulEx>.Instance.RefreshChapter(0);
        }
    }

    /// <summary>
    /// Id confirmed for exchange and awaiting its reply; 0 means none is pending.
    /// </summary>
    private uint iChapterExchangeID = 0;
    /// <summary>
    /// Checks in order: a nonzero id that is in the chapter table; the id listed in
    /// mChapterSoulBuy; enough star soul. On success, a confirmation window is shown when an actor
    /// row with the same id exists. Failures show a tip or do nothing.
    /// </summary>
    public void ChapterExchange(uint csvid)
    {
        if (csvid == 0) return;

        ECsvChapterSoul csv = null;
        if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvChapterSoul>(csvid, out csv)) return;

        //能否兑换
        bool hasbought = false;
        foreach (uint id in LSingleton<MHerosoul>.Instance.mChapterSoulBuy)
        {
            if (id == csvid)
            {
                hasbought = true;
                break;
            }
        }
        if (!hasbought)//章节未通关
        {
            ECsvScene scene = null;
            // The scene id is InstanceID_buy / 10; if that scene row is missing, no tip is shown.
            if (LSingleton<MCsv>.Instance.TryGetValue<ECsvScene>(csv.InstanceID_buy / 10, out scene) && scene != null)
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                    LSingleton<MCsv>.Instance.Str("cs_exchange_level_notpass", new string[] { csv.Chapter, scene.name }), true, 1.5f);
        }
        else if (csv.StarSoul > LSingleton<MRole>.Instance.eEconomy.starsoul)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                LSingleton<MCsv>.Instance.Str("cs_exchange_soul_notenough"), true, 1.5f);
        }
        else
        {
            ECsvActor actor = null;
            if (LSingleton<MCsv>.Instance.TryGetValue<ECsvActor>(csvid, out actor) && actor != null)
            {
                CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
                    LSingleton<MCsv>.Instance.Str("cs_exchange_sure_cost", new string[] { csv.StarSoul.ToString(), actor.title }),
                    new FEventHandle(OnChapterSureExchange), csvid);
            }
        }
    }

    private void OnChapterSureExchange(object obj, object arg, object isPress)
    {
        // The request is sent only when the third argument is false; the id comes in as the
        // window's argument.
        if ((bool)isPress) return;
        iChapterExchangeID = (uint)arg;

        SoulProtocol.ChapterExchangeReq msg = new SoulProtocol.ChapterExchangeReq();
        msg.id = iChapterExchangeID;
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.ChapterExchangeReq>(msg, SMsgDefine.MSG_SOUL_CHAPTERSOUL_EXCHANGE);

        // The exchange button stays disabled until the UI is told otherwise.
        CYDATO.UISingleton<UIHerosoulEx>.Instance.EnableExchangeButton(false);
    }


    public void OnChapterExchange(byte[] bytes)
    {
        // The payload is not read; the success tip always shows, and the pending id is moved to
        // the bought list only if one was set.
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("QualifyingExchageSuccess"),false,1.5f);
        if (iChapterExchangeID != 0)
        {
            LSingleton<MHerosoul>.Instance.mChapterSoulHaveBuy.Add(iChapterExchangeID);
            iChapterExchangeID = 0;
            CYDATO.UISingleton<UIHerosoulEx>.Instance.ChapterSoulBuySuccess();
        }
    }

    #endregion
}
