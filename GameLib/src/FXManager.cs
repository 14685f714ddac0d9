/*
 * Manages pooled visual effects. It looks up each effect id in a CSV table and loads the asset for
 * its path once, queuing every request for that path that arrives while loading. When the load
 * finishes it builds a template, registers it as a pool prefab and spawns each queued handler. For
 * each spawned instance it records the scale, particle start sizes and animations, so SetSize can
 * rescale the effect and RestartFx can replay it when a pooled instance is reused. Helpers place
 * hit effects on actor bind points, spawn one or two copies for avatars, preload skill effects,
 * and turn effects into pickable dropped items tracked in the battle singleton's items and
 * itemInfos maps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FxManager : AssetManager<FxManager>
{
	#region fx key code
	/// <summary>
	/// Passed as the destroy time when no duration is taken from the table, either because timed
	/// destruction is off or the table row is missing.
	/// </summary>
	public const float UnlimitedTime = -1.0f;
	//水库界面 选中
	public const uint RunAble = 1;
	//水库界面 未选中
	public const uint UnRunAble = 2;
	//滑动特效
	public const uint FingerTrail = 3;
	//召唤英雄 集结号
	public const uint Levelup = 4;
	//斩杀BOSS会心一击
	public const uint CutBossHit1 = 5;
	//斩杀BOSS狂斩
	public const uint CutBossHit2 = 48;
	//斩杀BOSS获得领悟
	public const uint SectionReward = 74;
	//系统功能开启
	public const uint FuncOpen = 85;
	//死亡碎裂
	public const uint DieSpatter = 100;
	//官位变更
	public const uint OfficerChange = 1400;
	// boss打到90%血显示 震屏头像摇晃的特效
	public const uint ComboReady = 3016;
	#endregion

	/// <summary>
	/// Returns true only when the pool already holds a prefab for the handler's ID. Otherwise the
	/// handler waits in m_LoadingList under the asset path and false is returned. A missing table
	/// row also returns false, and then the handler is neither queued nor loaded.
	/// </summary>
	protected override bool CheckPrefab(AssetHandler hanlder)
	{
		if ( !pool.ContainsKey( hanlder.ID ) )
		{
			ECsvFx fx = LSingleton<MCsv>.Instance.Get<ECsvFx>(hanlder.ID);
			if( fx == null ) return false;
			string path = fx.asset;
			
			if( !m_LoadingList.ContainsKey( path ) ) m_LoadingList[ path ] = new List<AssetHandler>();
			m_LoadingList[ path ].Add( hanlder );
			
			// A count of exactly one means this handler is the first one waiting on the path. Only
			// that request starts the load and the timeout check, so later requests for the same
			// path share that one load.
			if( m_LoadingList[ path ].Count == 1 )
			{
                Main.AssetLoader.LoadEffect(new[] { path }, PrefabCallback, false);
                OpenTimeOutCheck(path);
			}
			
			return false;
		}
		return true;
	}

	/// <summary>
	/// For each loaded path, every waiting handler gets a prefab built for its ID if the pool still
	/// lacks one, and is then passed to DoSpawn. DoSpawn runs even when the asset came back null.
	/// The path is removed afterwards, so a later request for it starts a new load.
	/// </summary>
	protected override void PrefabCallback( Dictionary<string, Object> objs )
    {
        foreach( var kvp in objs )
		{
			List<AssetHandler> handlers;
			if( !m_LoadingList.TryGetValue( kvp.Key, out handlers ) ) continue;
			
			foreach( var handler in handlers )
			{
				if(!pool.ContainsKey( handler.ID ) )
				{
					if (kvp.Value != null)
					{
						// The template is placed at (-100,-100,-100) and is used only as the
						// pool's source object.
						GameObject go = (GameObject)GameObject.Instantiate(kvp.Value, Vector3.one * -100.0f, Quaternion.identity);
						go.name = kvp.Value.name;
						
						LUtil.FixShader(go.transform);
						// Mesh colliders are stripped from the template, so pooled copies made
						// from it do not carry them.
						MeshCollider[] meshC = go.GetComponentsInChildren<MeshCollider>();
						
						foreach( var mc in meshC )
						{
							GameObject.Destroy( mc );
						}
						
						var poolPrefab = pool.CreatePoolPrefab( handler.ID, go.transform );
						poolPrefab.OnSpawned = OnPrefabSpawned;
						poolPrefab.OnDespawned = OnPrefabDespawned;
						pool.AddPoolPrefab( poolPrefab );
						
					}
					else
					{
						LUtil.LogError("Fx PrefabCallback Error:" + kvp.Key);
					}
				}
				DoSpawn( handler );
			}
			
			m_LoadingList.Remove( kvp.Key );
		}
    }
	
	/// <summary>
	/// Runs for the handler currently in m_Hanlder. The root transform is skipped, and each child
	/// ParticleSystem has its startSize multiplied by the table scale once, here. The scaled value
	/// is kept as the base for SetSize. For example, startSize 2 with scale 1.5 is stored as 3, and
	/// a later SetSize(…, 2) sets 6.
	/// </summary>
	protected override void Add_Xform2Infos( int instanceID, Transform xform )
	{
        if (xform != null && m_Hanlder != null)
        {
			ECsvFx fx = LSingleton<MCsv>.Instance.Get<ECsvFx>(m_Hanlder.ID);
			List<float> fxSizes = new List<float>();
			List<ParticleSystem> fxs = new List<ParticleSystem>();
            List<Animation> anims = new List<Animation>();
            Transform[] trans = xform.GetComponentsInChildren<Transform>();
            foreach (Transform tran in trans)
            {
                if (tran == xform) continue;
                var ps = tran.GetComponent<ParticleSystem>();
                if (ps != null)
                {
                    ps.startSize *= fx.scale;
                    fxSizes.Add(ps.startSize);
                    fxs.Add(ps);
                }

                var a = tran.GetComponent<Animation>();
                if (a != null)
                {
                    anims.Add(a);
                }
            }

            FxAssetInfo info = new FxAssetInfo(xform.localScale, fxSizes, fxs, anims);
            m_Xform2Infos[instanceID] = info;
        }
		
	}
	
	/// <summary>
	/// Runs when a pooled instance is reused. It replays the instance only if an info record was
	/// stored for it.
	/// </summary>
	protected override void Reset_Xform2Infos( int instanceID )
	{
		AssetInfo info;
		if ( m_Xform2Infos.TryGetValue( instanceID, out info ) )
		{
			FxAssetInfo fxInfo = (FxAssetInfo)info;
			RestartFx( fxInfo );
		}
	}

    /// <summary>
    /// Clear drops the particles still alive, and Stop followed by Play restarts each animation
    /// from its start. Entries that have since been destroyed are skipped.
    /// </summary>
    private void RestartFx(FxAssetInfo info)
    {
        if (info == null)
        {
            return;
        }
		
		foreach ( var fx in info.Fxs )
		{
			if( fx != null ) fx.Clear();
		}
		
		foreach ( var anim in info.Anims )
		{
			if (anim != null)
            {
                anim.Stop();
                anim.Play();
            }
		}
    }

    public override void InitPool()
    {
        // Every other pool call in this class depends on this having run first.
        pool = PoolManager.Create(PoolType.Fx);
        pool.MatchLayer = true;
    }
	
	/// <summary>
	/// With destoryByTime set, the lifetime is the table's dura. Otherwise, or when the row is
	/// missing, the lifetime is UnlimitedTime. The handler is returned at once, and the effect
	/// itself may arrive later through the create callback after its asset loads.
	/// </summary>
	public AssetHandler ReqEasySpawn( uint id, Vector3 pos, Vector3 dir, Transform root = null, AssetHandler.AssetHandlerCallBack create = null, object cParam = null, AssetHandler.AssetHandlerCallBack destroy = null, object dParam = null, bool destoryByTime = true)
	{
		float f_time = UnlimitedTime;
		
		if ( destoryByTime )
		{
			ECsvFx effect = LSingleton<MCsv>.Instance.Get<ECsvFx>(id);
			if(effect != null)
			{
				f_time = effect.dura;
			}
		}
		
		AssetHandler handler = AssetHandler.Create(id, pos, dir, root, create, cParam, destroy, dParam, f_time);
		ReqSpawn( handler );
		
		return handler;
	}
	
	/// <summary>
	/// Uses zero position and zero direction, which apply relative to root when a root is given.
	/// </summary>
	public AssetHandler ReqEasySpawn( uint id, Transform root = null, AssetHandler.AssetHandlerCallBack create = null, object cParam = null, AssetHandler.AssetHandlerCallBack destroy = null, object dParam = null, bool destoryByTime = true)
    {
        return ReqEasySpawn(id, Vector3.zero, Vector3.zero, root, create, cParam, destroy, dParam, destoryByTime);
    }
	
	/// <summary>
	/// When the pool is ready, the handler is found by the transform's instance ID, and transforms
	/// that are not registered are ignored. Without a pool, the GameObject is destroyed outright.
	/// </summary>
	public void Despawn( Transform xform ) 
	{
		if( xform == null ) return;
		
		if( CheckPool() )
		{
			AssetHandler handler;
			if ( m_Xform2Hanlders.TryGetValue( xform.GetInstanceID(), out handler ) )
			{
				ReqDespawn( handler );
			}
		}
		else
		{
			if (xform != null) GameObject.Destroy(xform.gameObject);
		}
	}

    /// <summary>
    /// The table duration is added to the caller's delay, so a delay of 0.5 with dura 2 despawns
    /// after 2.5 seconds. The effect is reparented to the pool group, so it stops moving with its
    /// former parent during that wait.
    /// </summary>
    public void ReqSkillDespawn(AssetHandler hanlder, float delay)
    {
		ECsvFx fx = LSingleton<MCsv>.Instance.Get<ECsvFx>(hanlder.ID);
		if(fx != null)
		{
			delay += fx.dura;
		}
			
		if (hanlder.Xform != null)
        {
			hanlder.Xform.parent = pool.Group;
		}
        ReqDespawn( hanlder, delay );
    }
	
	public delegate void TimeOutCallBack( object inst );
	
	public void DoAfterSeconds( object inst , float seconds, TimeOutCallBack cb )
	{		
		// The coroutine runs on the pool object, so the callback fires only while that object
		// keeps running coroutines.
		pool.StartCoroutine( OnDoAfterSeconds( inst, seconds, cb ) );
	}
	
	private IEnumerator OnDoAfterSeconds( object instance, float seconds, TimeOutCallBack cb )
	{	
		yield return new WaitForSeconds( seconds );
		cb( instance );
	}

    //播放速度,自定义
    public void SetSize(Transform inst, float size, float playbackSpeed = -1.0f)
    {
        // A null transform is logged and ignored. Nothing changes for transforms that have no
        // recorded info.
        if (inst == null)
        {
            LUtil.LogError("Fx SetSize Null");
            return;
        }
        int id = inst.GetInstanceID();
        AssetInfo info;
        if (m_Xform2Infos.TryGetValue(id, out info))
        {
            FxAssetInfo fxInfo = info as FxAssetInfo;

            // The stored original scale is multiplied only when both local and lossy scale are
            // exactly one. Any other scale resets localScale to one. For example, with stored Size
            // (1,1,1) and size 2 the result is (2,2,2), and a second call then sees a non-one
            // scale and sets it back to (1,1,1).
            if (inst.localScale == Vector3.one && inst.lossyScale == Vector3.one)
            {
                inst.localScale = fxInfo.Size * size;
            }
            else
            {
                inst.localScale = Vector3.one;
            }
            
            // Start sizes are always recomputed from the stored base sizes, so repeated calls do
            // not compound. Playback speed is changed only when it is positive, so the default of
            // -1 leaves it as it is.
            if (playbackSpeed > 0.0f)
            {
                for (int i = 0; i < fxInfo.Fxs.Count; i++)
                {
                    fxInfo.Fxs[i].startSize = fxInfo.FxSizes[i] * size;
                    fxInfo.Fxs[i].playbackSpeed = playbackSpeed;
                }
            }
            else
            {
                for (int i = 0; i < fxInfo.Fxs.Count; i++)
                {
                    fxInfo.Fxs[i].startSize = fxInfo.FxSizes[i] * size;
                }
            }
            RestartFx(fxInfo);
        }
    }
	
	/// <summary>
	/// 传入的正常形象或者大版本boss形象都一样
	/// </summary>
    public void BeHit(uint id, Vector3 form, EActor eActor)
    {
		// Id 0 is ignored. mHitFx holds the hit effect ids currently shown on this avatar, so the
		// same id is not stacked. The id is added after the request and removed again in
		// BeHitDestoryCallBack.
		if(id == 0) 
			return;
		if (eActor.avatar.mHitFx.Contains(id))
		{
			return;
		}
       // Any exception is logged rather than thrown. In that case mHitFx is not updated.
       try
       {
			ECsvFx fx = LSingleton<MCsv>.Instance.Get<ECsvFx>(id);
			if( fx == null )
            {
                LUtil.LogError("FxCsv Missing Id " + id);
                return;
            }
			
			Transform follow = null;
			Vector3 offset;
			// A following effect is parented to bind1 and uses offset1 as a local offset.
			// Otherwise it is placed in world space at the bind's position plus offset1. The
			// direction points from the actor toward form.
			if(fx.follow)
			{
				follow = eActor.avatar.GetBind( fx.bind1 );
				offset = fx.offset1;
			}
			else
			{
				offset = eActor.avatar.GetBind( fx.bind1 ).position + fx.offset1;
			}
			
			Vector3 direction = (form - eActor.xform.position).normalized;
			ReqEasySpawn( id, offset, direction, follow, BeHitCreateCallBack, eActor, BeHitDestoryCallBack);
			eActor.avatar.mHitFx.Add(id);
       }
       catch (System.Exception ex)
       {
           LUtil.LogError(ex.ToString());
       }
    }

    /// <summary>
    /// Scales the effect to the avatar's size times scale. Once the actor has been cut, the
    /// particles also play at 50 times speed.
    /// </summary>
    public void BeHitCreateCallBack( AssetHandler hanlder )
    {
        if (hanlder.IsSucc())
        {
            EActor eActor = hanlder.CreateParam as EActor;
            if (eActor.HasBeenCut)
            {
                SetSize( hanlder.Xform, eActor.avatar.size * eActor.avatar.scale, 50.0f );
            }
            else
            {
                SetSize(hanlder.Xform, eActor.avatar.size * eActor.avatar.scale);
            }
        }
    }
	
	/// <summary>
	/// The actor is read from CreateParam because BeHit passes it only as the create parameter.
	/// Removing the id lets the next BeHit with that id spawn again.
	/// </summary>
	public void BeHitDestoryCallBack( AssetHandler hanlder )
    {
		EActor eActor = hanlder.CreateParam as EActor;
		if(eActor == null)
			return;
        eActor.avatar.mHitFx.Remove(hanlder.ID);
    }
	
	/// <summary>
	/// Unlike BeHit, this spawns with no destroy callback and without mHitFx tracking, so repeated
	/// calls can stack effects.
	/// </summary>
	public void BeCutBossHit(uint id, Vector3 pos, Vector3 dir,EActor eActor)
    {
		ReqEasySpawn( id, pos, dir, null, BeCutBossHitCreateCallBack, eActor );
    }

    public void BeCutBossHitCreateCallBack(AssetHandler hanlder)
    {
        if (hanlder.IsSucc())
        {
            EActor eActor = hanlder.CreateParam as EActor;
            if (eActor.HasBeenCut)
            {
                SetSize(hanlder.Xform, eActor.avatar.size * eActor.avatar.scale, 50.0f);
            }
            else
            {
                SetSize(hanlder.Xform, eActor.avatar.size * eActor.avatar.scale);
            }
        }
    }

    /// <summary>
    /// Index 2 selects bind2 and offset2, and any other index selects bind1 and offset1. A
    /// following effect keeps the offset as local to the bind. Otherwise the offset is rotated by
    /// the bind, added to its world position, and the bind's euler angles become the direction.
    /// When there is no bind, the raw offset is used with zero direction. On an exception the error
    /// is logged and null is returned.
    /// </summary>
    private AssetHandler ReqSpawn(uint id, EAvatar avatar, ECsvFx csvFx, int index, bool destoryByTime)
    {
        try
        {
			Transform follow = null;
			Vector3 offset;
			Vector3 direction = Vector3.zero;
			float fDestoryTime = UnlimitedTime;
			
			Transform bind = (index == 2 ? avatar.GetBind( csvFx.bind2 ) : avatar.GetBind( csvFx.bind1 ));
			offset = index == 2 ? csvFx.offset2 : csvFx.offset1;	
			
			if (bind != null)
            {
                if (csvFx.follow)
                {
                    follow = bind;
                }
                else
                {
                    offset = bind.position + bind.TransformDirection(offset);
                    direction = bind.eulerAngles;
                }
            }
			
			if (destoryByTime)
			{
				fDestoryTime = csvFx.dura;
			}
			
			AssetHandler handler = AssetHandler.Create(id, offset, direction, follow, OnAvatarFxCallBack, avatar, null, null, fDestoryTime);
			ReqSpawn( handler );
			return handler;
        }
        catch (System.Exception ex)
        {
            LUtil.LogError(ex.ToString());
        }
        return null;
    }

    /// <summary>
    /// Returns one handler, or two when bind2 is set. The default of destoryByTime false gives each
    /// copy an unlimited lifetime. An entry may be null if its spawn threw.
    /// </summary>
    public AssetHandler[] ReqSpawnArray(uint id, EAvatar avatar, bool destoryByTime = false)
    {
        if (id == 0)
            return null;

        ECsvFx csvFx = LSingleton<MCsv>.Instance.Get<ECsvFx>(id);
        if( csvFx == null )
        {
            LUtil.LogError("FxCsv Missing Id " + id);
            return null;
        }
		
		AssetHandler hanlder1 = ReqSpawn(id, avatar, csvFx, 1, destoryByTime);

		if( csvFx.bind2 == Bind.None ) return new AssetHandler[]{ hanlder1 };
		else
		{
			AssetHandler hanlder2 = ReqSpawn(id, avatar, csvFx, 2, destoryByTime);
			return new AssetHandler[]{ hanlder1, hanlder2 };
		}

    }

    /// <summary>
    /// Sizes the effect to the avatar and deactivates it while the avatar is hidden.
    /// </summary>
    public void OnAvatarFxCallBack(AssetHandler hanlder)
    {
        if (!hanlder.IsSucc())
        {
            return;
        }
        EAvatar avatar = hanlder.CreateParam as EAvatar;

        SetSize(hanlder.Xform, avatar.size * avatar.scale);

        if (!avatar.isShow)
        {
            hanlder.GO.SetActive(false);
        }
    }

    /// <summary>
    /// With a positive delay, each handler is first reparented to the pool group so it stays in
    /// place while waiting. Null entries are still passed to ReqDespawn. With a zero or negative
    /// delay, every handler is despawned at once without reparenting.
    /// </summary>
    public void ReqDespawnArray(AssetHandler[] hanlders, float delay = 0.0f)
    {
        if (hanlders == null)
        {
            return;
        }

        if(delay > 0.0f)
        {
            foreach (var hanlder in hanlders)
            {
				if (hanlder != null)
				{
				   if (hanlder.Xform != null)
					{
						hanlder.Xform.parent = pool.Group;
					}
				}
                ReqDespawn( hanlder, delay);
            }
        }
        else
        {
            foreach (var hanlder in hanlders)
            {
               ReqDespawn( hanlder );
            }
        }
    }
	
	/// <summary>
	/// Returns false when the pool is unavailable. It is true only once a prefab is registered, so
	/// an id whose asset is still loading returns false.
	/// </summary>
	public bool ContainsKey( uint id )
	{
		if( !CheckPool() ) return false;
		
		return pool.ContainsKey( id );
	}
	
	/// <summary>
	/// Requests a spawn and at once a despawn of the same handler, so the asset load and prefab
	/// creation start ahead of real use. Id 0 is skipped.
	/// </summary>
	public void PreLoad( uint id )
	{
		if( id == 0 ) return;
		
		AssetHandler handler = AssetHandler.Create( id );
		ReqSpawn( handler );
		ReqDespawn( handler );
	}

    public void PreLoadSkill(ESkill eSkill)
    {
        // For every active skill, each stage's nonzero attack and hit effect ids are preloaded if
        // the pool lacks them. An id still loading can be preloaded again, and CheckPrefab then
        // only queues it.
        foreach (var skillID in eSkill.active.Keys)
        {
            var info = LSingleton<MCsv>.Instance.GetState(eSkill, skillID);
            if (info == null)
                continue;

            foreach (var stage in info.stages)
            {
                if (stage.atkFx != 0 && !ContainsKey(stage.atkFx))
                {
                    PreLoad(stage.atkFx);
                }

                if (stage.hitFx != 0 && !ContainsKey(stage.hitFx))
                {
                    PreLoad(stage.hitFx);
                }
            }
        }
    }
	
	public void PreLoadFx()
	{
		PreLoad( DieSpatter );
	}

	public void PreLoadCutBoss()
	{
		uint[] fxKeyCode = new uint[]{ FingerTrail, CutBossHit1, CutBossHit2};
		for (int i = 0; i < fxKeyCode.Length; i++)
		{
			PreLoad( fxKeyCode[i] );
		}

	}

    public void ClickEffcet(Vector3 pos, bool flag)
    {
        // A true flag picks id 1 (RunAble) and false picks id 2 (UnRunAble). The effect is sized
        // to the local role's avatar in the callback.
        uint fxid = (uint)(flag ? 1 : 2);
        AssetHandler hancle = AssetHandler.Create(fxid, pos, Vector3.zero, null, ClickEffcetCreateCallBack, LSingleton<MRole>.Instance.eActor.avatar);
        AssetManager<FxManager>.Instance.ReqSingleSpawn(hancle);
    }
    public void ClickEffcetCreateCallBack(AssetHandler hanlder)
    {
        if (hanlder.IsSucc())
        {
            EAvatar avatar = hanlder.CreateParam as EAvatar;
            AssetManager<FxManager>.Instance.SetSize(hanlder.Xform, avatar.size * avatar.scale);
        }
    }

	public void Drop( uint id, Vector3 pos, SoulProtocol.PItem item )
	{
		// Items whose item_id divided by 10000 is even are added to wards. For example, 20005
		// gives 2 and is counted, while 10005 gives 1 and is not.
		if((item.item_id / 10000) % 2 == 0)
		{
			if(LSingleton<MBattle>.Instance.wards.ContainsKey(item.item_id))
				LSingleton<MBattle>.Instance.wards[item.item_id] += item.num;
			else
				LSingleton<MBattle>.Instance.wards[item.item_id] = item.num;
		}
		
		// Recording the item before spawning lets DropItemCallBack tell whether the item was
		// cleared while its effect was still loading.
		LSingleton<MBattle>.Instance.itemInfos[item.id] = item;
		
		AssetManager<FxManager>.Instance.ReqEasySpawn( id, pos, Vector3.zero, null, DropItemCallBack, item, null, null, true);
        // The drop trigger fires right away and does not wait for the effect to appear.
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.DropItem, 0, item.item_id);
	}
	
	public void DropItemCallBack( AssetHandler hanlder )
	{
		// When ClearDrop removed the item before the effect arrived, the new instance is despawned
		// at once. Otherwise the effect is put on layer 8, tagged "Item", named by the item's id
		// and stored in items.
		if(!hanlder.IsSucc())
			return;
		SoulProtocol.PItem item = hanlder.CreateParam as SoulProtocol.PItem;
		if( !LSingleton<MBattle>.Instance.itemInfos.ContainsKey( item.id ) )
		{
			AssetManager<FxManager>.Instance.ReqDespawn( hanlder, 0.0f );
			return;
		}
		
		LUtil.SetLayer( hanlder.Xform, 8 );
		hanlder.GO.tag = "Item";
		hanlder.GO.name = item.id.ToString();
		SphereCollider sphere;
		// A trigger sphere of radius 1.2 is added only when there is no collider, so a reused
		// pooled instance keeps the collider it already has.
		if( hanlder.Xform.collider == null )
		{
			sphere = (SphereCollider)hanlder.GO.AddComponent(typeof(SphereCollider));
			sphere.radius = 1.2f;
			sphere.isTrigger = true;
		}
		else
		{
			sphere = hanlder.Xform.GetComponent<SphereCollider>();
		}
		
		// The collider stays off for 1.1 seconds, so a fresh drop cannot be picked up at once.
		// DelayItemTrigger turns it back on.
		hanlder.Xform.collider.enabled = false;
		AssetManager<FxManager>.Instance.DoAfterSeconds( hanlder.Xform, 1.1f, DelayItemTrigger );
		LSingleton<MBattle>.Instance.items[ item.id ] = hanlder;
	}
	
	public void DelayItemTrigger( object obj )
	{
		// Does nothing if the object is not a Transform or has been destroyed.
		Transform xform = obj as Transform;
		if( xform != null ) xform.collider.enabled = true;
	}
	
	public void ClearDrop( uint id = 0)
	{
		// A nonzero id removes one item. If the item's table row has a pickFx, a pick effect flies
		// toward the role at speed 7.5 and carries pickOverFx as its over id. The id is removed
		// from itemInfos even when no spawned handler exists yet, so a late create callback
		// despawns it.
		if( id > 0 )
		{
			SoulProtocol.PItem item = LSingleton<MBattle>.Instance.itemInfos[id];
			
			AssetHandler handler = null;
			if( LSingleton<MBattle>.Instance.items.TryGetValue( id, out handler ) )
			{
				ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(item.item_id);
				uint pickEffectId = csvItem.pickFx;
                if (pickEffectId != 0)
                {
                    UITrackTarget.Info info = new UITrackTarget.Info();
                    info.overId = csvItem.pickOverFx;
                    info.speed = 7.5f;
                    info.target = LSingleton<MRole>.Instance.eRole.xform;
                    // The pick effect starts one unit above the dropped item.
                    AssetManager<FxManager>.Instance.ReqEasySpawn(pickEffectId, handler.Xform.position + Vector3.up, Vector3.zero, null, UITrackTarget.CreateCallBack, info);
                }
				ReqDespawn( handler, 0.0f );
				LSingleton<MBattle>.Instance.items.Remove( id );
			}
			LSingleton<MBattle>.Instance.itemInfos.Remove( id );
		}
		else
		{
			// Id 0 despawns every tracked item without pick effects and empties both maps.
			foreach( var kvp in LSingleton<MBattle>.Instance.items )
			{
				AssetHandler handler = kvp.Value;
				ReqDespawn( handler, 0.0f );
				
			}
			LSingleton<MBattle>.Instance.items.Clear();
			LSingleton<MBattle>.Instance.itemInfos.Clear();
		}
	}
	
	/// <summary>
	/// Holds the record for one instance: its base localScale as Size, each particle system at the
	/// same index as its scaled start size, and its animations. The constructor stores the passed
	/// lists themselves in place of the initial empty ones.
	/// </summary>
	public class FxAssetInfo : AssetInfo
	{
		private List<float> m_FxSizes = new List<float>();
		private List<ParticleSystem> m_Fxs = new List<ParticleSystem>();
		private List<Animation> m_Anims = new List<Animation>();
        
        public FxAssetInfo(Vector3 size, List<float> fxSizes, List<ParticleSystem> fxs, List<Animation> anims)
            : base(size)
        {
            m_Fxs = fxs;
            m_FxSizes = fxSizes;
            m_Anims = anims;
        }
		
		public List<float> FxSizes
		{
			get { return m_FxSizes; }
		}

        public List<ParticleSystem> Fxs
		{
			get { return m_Fxs; }
		}
        
		public List<Animation> Anims
		{
			get { return m_Anims; }
		}
	}
}
