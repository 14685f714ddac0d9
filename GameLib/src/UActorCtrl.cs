/*
 * Drives one actor's behaviour in the scene: Init binds the component to an EActor and sets up
 * combat mode, collision, terrain height and animation events, and then Update advances movement
 * and battle timers each frame, with the branch chosen by the current animation state. Movement
 * runs from StartMoveTo through CalcPath into the stepPath queue; SetMove and SetDest take one
 * waypoint at a time, and GoMove dequeues the next one on arrival. Skills run from StartFire or
 * NormalAttack into Fire, which starts DelayGoSkill; that coroutine walks the skill's stages and
 * repeats and spawns triggers through DelayCreateTrigger and CreateTrigger. A request that arrives
 * while the actor is busy goes into a one-slot action cache and is replayed when the fight idle
 * animation begins. Scratch fields such as dist, angle, rotation and deltaPos are shared by these
 * methods and overwritten by whichever runs last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The component stays disabled until Init runs, because _AwakeEvent switches it off; Update also
/// checks isInit as a second guard.
/// </summary>
public class UActorCtrl : UMecAnimCtrl
{
	/// <summary>
	/// Set only through DieSpatter. While it is true the avatar's renderers are hidden, and SetHit
	/// ignores further hits in the Die state.
	/// </summary>
	[HideInInspector]
	public bool isDieSpatter = false;
	/// <summary>
	/// Distance in world units below which GoMove, GoSkillMove and GoShift snap onto their target
	/// instead of taking another step.
	/// </summary>
	private const float ArrivedDist = 0.05f;
	/// <summary>
	/// Waypoints still to visit. CalcPath fills the queue by ref, SetMove is given its first entry,
	/// and each arrival in GoMove or GoSkillMove dequeues the next. Entering idle clears it.
	/// </summary>
	protected Queue<Vector3> stepPath = new Queue<Vector3>();

	public EActor eActor;
	[HideInInspector]
	public Transform xform;

	/// <summary>
	/// Compared with a skill's priority in Fire while the Hit animation plays: only a skill with a
	/// higher priority may interrupt. Reset to 0 when the hit animation finishes.
	/// </summary>
	public uint hitPriority = 0;
	private bool isInit = false;
	private bool isRealTimeFight = false;

	//Temp Buff
	private int mIMove;
	/// <summary>
	/// Extra root-motion scale in the Hit state. The animation's displacement is multiplied by 1 +
	/// hitEx, so 0.5 makes a knockback 1.5 times as long as the clip's own.
	/// </summary>
	private float hitEx;
	/// <summary>
	/// Remaining turn in degrees toward rotation. SetDest and SetMove set it, and SmoothRotate
	/// stops turning once it is exactly zero.
	/// </summary>
	private float angle;
	private Vector3 dist;
	private Vector3 deltaPos;
	/// <summary>
	/// Movement sync hook. Init assigns it only for the player's own role, or for actors that
	/// refresh battle UI in a real-time fight. When it is null, SetDest, StopMove and DelayGoSkill
	/// send nothing.
	/// </summary>
	private ReqMove mReqMove;
	/// <summary>
	/// Frame time captured at the top of Update, so every per-frame step in the same frame uses the
	/// same value.
	/// </summary>
	private float deltaTime;
	/// <summary>
	/// Target facing for the current waypoint; GoMove and GoSkillMove snap to it on arrival.
	/// </summary>
	private Quaternion rotation;

	/// <summary>
	/// Destination for GoShift; written only by SetShift.
	/// </summary>
	private Vector3 shiftDest;

	private delegate void ReqMove(EActor eActor, Vector3 dest);

	private enum CacheActionType
	{
		None,
		Move,
		Skill,
	}

	//缓存下一个动作
	private CacheActionType cacheActionType = CacheActionType.None;
	/// <summary>
	/// For Move entries this holds the IMove kind cast to uint; for Skill entries it holds the
	/// skill id.
	/// </summary>
	private uint cacheActionID;
	private Vector3 cacheActionPos;
	private Vector3 cacheActionDir;

	//无响应延迟
	private float tAttack;
	/// <summary>
	/// Time.time at which DelayDisappear may despawn the actor. Zero means no despawn is pending,
	/// and DelayRelive only revives while it is zero.
	/// </summary>
	private float timeDisapper = 0;
	/// <summary>
	/// Time.time at which the hit highlight ends. Zero means no HighLight coroutine is running.
	/// </summary>
	private float timeHightLight = 0;

	//共用硬直
	private float tCombo;

	//auto attack
	private int iAtkLast = 0;
	/// <summary>
	/// Most recent target picked by FindAttackTarget or FindSkillTarget. Root motion stops short of
	/// it, and GoShift turns to face it.
	/// </summary>
	public EActor lastTarget;
	public bool openAutoAttack = true;
	// 玩家控制与触摸屏触发时的间隔
	private static float controlTime = 0.08f;
	/// <summary>
	/// Lateral limit for RectDetect, compared squared against the perpendicular distance;
	/// detectAngle is the turn in degrees beyond which a role's move pauses auto attack.
	/// </summary>
	private static float rectWidth = 1.4f;
	private static float detectAngle = 25f;
	/// <summary>
	/// Ids of monsters to summon on a Call stage. If the list is still empty when the trigger
	/// fires, callPos remembers the cast point instead.
	/// </summary>
	public List<uint> callIds = new List<uint>();
	public Vector3 callPos;

	/// <summary>
	/// Steps run in a fixed order. The actor link and combat mode are set first, then collision,
	/// tag, layer and terrain height, and only then is the component enabled. A destination left
	/// over from a reconnect restarts walking, combat mode starts AutoAttack for the player's role,
	/// and the animation callbacks are registered last.
	/// </summary>
	public void Init(EActor eActor, bool isCombat, float hight = 0.0f)
	{
		Init();

		this.eActor = eActor;
		xform = eActor.xform;

		//basic
		SwitchCombat(isCombat);

		eActor.ctrl = this;
		eActor.isInit = true;

		LSingleton<CBuff>.Instance.Figure(eActor, true);

		//碰撞
		eActor.xform.collider.enabled = true;
		eActor.xform.tag = STag.ActorTypeToTag(eActor.type);
		STag.SetLayer(eActor.xform, eActor.type, eActor.camp);

		//地形
		LSingleton<MScene>.Instance.SetTerrainPos(eActor, hight);

		//启用
		isInit = true;
		enabled = true;

		//Temp Buff
		DieSpatter(false);
		SetPendentAnimator(eActor.avatar.Pendant.xform);
		SetMountAnimator(eActor.mount.xform, eActor.mount.kind, eActor.mount.offset);
		//朝向
		if (eActor.dir != Vector3.zero)
		{
			xform.forward = -eActor.dir;
		}
		//服务器断线重连检测移动
		if (eActor.desPos != Vector3.zero && eActor.desPos != eActor.curPos)
		{
			// Clears leftover waypoints before the reconnect destination is pathed, so the actor
			// walks only the new route.
			stepPath.Clear();
			StartMoveTo(eActor.desPos, IMove.Run);
		}

		//auto
		if (isCombat)
		{
			// Only the player's own role runs the endless AutoAttack polling coroutine.
			if (LSingleton<MRole>.Instance.IsRole(eActor.id))
			{
				StartCoroutine(AutoAttack());
			}

			isRealTimeFight = LSingleton<MBattle>.Instance.IsRealTime;
			if (isRealTimeFight && LSingleton<MBattle>.Instance.NeedRefreshUI(eActor.id))
			{
				mReqMove = LSingleton<CFight>.Instance.ReqMove;
			}
		}
		else
		{
			if (LSingleton<MRole>.Instance.IsRole(eActor.id))
			{
				mReqMove = LSingleton<CScene>.Instance.ReqMove;
			}
		}

		//Anim Event
		RegisterAnimEvent(UState.Idle, true, _OnIdleBegin);
		// Idle is hooked at its beginning and the other states at their end; each end handler
		// returns early until NormalizedTime reaches 1.
		RegisterAnimEvent(UState.Hit, false, _OnHitEnd);
		RegisterAnimEvent(UState.Die, false, _OnDieEnd);
		RegisterAnimEvent(UState.Relive, false, _OnReliveEnd);
		RegisterAnimEvent(UState.Restore, false, _OnRestoreEnd);
		RegisterAnimEvent(UState.Show, false, _OnShowEnd);
	}

	protected override void _AwakeEvent()
	{
		base._AwakeEvent();
		// Keeps Update and OnAnimatorMove idle until Init has linked an EActor.
		enabled = false;
	}

	void OnDestroy()
	{
	}

	#region MoveDest

	/// <summary>
	/// Called on arrival. It steers to the next queued waypoint and sends its sync message; with
	/// nothing queued it completes the stop callback with (true, false) and stops without a sync
	/// message.
	/// </summary>
	private void RefreshMove()
	{
		if (stepPath.Count > 0)
		{
			SetDest(stepPath.Dequeue(), true);
		}
		else
		{
			OnStopMoveCallBack();
			StopMove(false);
		}
	}

	/// <summary>
	/// Per-frame walk toward eActor.desPos at Speed(mIMove). For example, a speed of 4 and a
	/// deltaTime of 0.02 move 0.08 units per frame. The height is resampled from the terrain after
	/// every step, and within ArrivedDist the actor snaps and takes the next waypoint.
	/// </summary>
	protected virtual void GoMove()
	{
		dist = eActor.desPos - xform.position;

		//Peak determine remider.
		if (dist.magnitude < ArrivedDist)
		{
			xform.position = eActor.desPos;
			if (transform.rotation != rotation)
			{
				transform.rotation = rotation;
			}
			RefreshMove();
		}
		else
		{
			//Peak Move
			deltaPos = Vector3.MoveTowards(xform.position, eActor.desPos, eActor.FinalAttr.Speed(mIMove) * deltaTime);
			// MoveTowards works in 3D, so the y value is replaced by the ground height to keep the
			// actor on uneven terrain.
			deltaPos.y = LSingleton<MScene>.Instance.GetTerrainHeight(deltaPos);
			xform.position = deltaPos;

			SmoothRotate();

			if (eActor.type == ActorType.Role)
			{
				// Only the role reports its position to the minimap.
				LSingleton<UIMinMap>.Instance.OnRoleMove(deltaPos);
			}
		}
	}

	/// <summary>
	/// Turns toward the current waypoint. It does nothing once angle has been zeroed, snaps when
	/// within 5 degrees, and otherwise lerps by turnspeed * deltaTime.
	/// </summary>
	private void SmoothRotate()
	{
		// SetDest makes angle nonzero again, which restarts the turning for each new waypoint.
		if (angle.Equals(0)) return;

		rotation = Quaternion.LookRotation(dist);
		angle = Quaternion.Angle(transform.rotation, rotation);
		if (angle < 5)
		{
			angle = 0;
			transform.rotation = rotation;
		}
		else
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, rotation, eActor.FinalAttr.turnspeed * deltaTime);
		}
	}

	/// <summary>
	/// Walks from start toward dest in steps of one unit and returns the last walkable point. For a
	/// distance of 3.4 it tests points at 1, 2 and 3, then the remaining 0.4; the first blocked
	/// test returns the point before it.
	/// </summary>
	static private Vector3 MapRaycastHit(Vector3 start, Vector3 dest)
	{
		//射线扫描
		Vector3 tpos;
		Vector3 hpos = start;
		Vector3 offset = dest - start;
		float distance = offset.magnitude;
		offset = offset.normalized;
		while (distance > 1.0f)
		{
			distance--;

			tpos = hpos + offset;
			if (!LSingleton<CScene>.Instance.CanMove(tpos))
			{
				return hpos;
			}
			else
			{
				hpos = tpos;
			}
		}
		tpos = hpos + offset * distance;
		if (LSingleton<CScene>.Instance.CanMove(tpos))
		{
			return tpos;
		}
		else
		{
			return hpos;
		}
	}

	/// <summary>
	/// Movement during a FreeMove skill stage. It matches GoMove but uses runspeed, does not update
	/// the minimap, and on an empty path simply stays at the destination instead of ending the
	/// move.
	/// </summary>
	protected void GoSkillMove()
	{
		dist = eActor.desPos - xform.position;

		//Peak determine remider.
		if (dist.magnitude < ArrivedDist)
		{
			xform.position = eActor.desPos;
			if (transform.rotation != rotation)
			{
				transform.rotation = rotation;
			}
			if (stepPath.Count > 0)
			{
				SetDest(stepPath.Dequeue(), true);
			}
		}
		else
		{
			//Peak Move
			deltaPos = Vector3.MoveTowards(xform.position, eActor.desPos, eActor.FinalAttr.runspeed * deltaTime);
			deltaPos.y = LSingleton<MScene>.Instance.GetTerrainHeight(deltaPos);
			xform.position = deltaPos;

			SmoothRotate();
		}
	}

	/// <summary>
	/// Backs away toward shiftDest while facing lastTarget. The animator is played in reverse with
	/// speed -1, and normal playback and idle are restored on arrival, when no target remains, or
	/// when the next step is blocked.
	/// </summary>
	protected virtual void GoShift()
	{
		// The vector runs from shiftDest to the actor; only its length is used here.
		dist = xform.position - shiftDest;
		if (dist.magnitude < ArrivedDist)
		{
			xform.position = shiftDest;

			PlayIdle();
			animator.speed = 1;
		}
		else
		{
			animator.speed = -1;
			if (lastTarget != null && lastTarget.xform != null)
			{
				xform.LookAt(lastTarget.xform.position);
			}
			else
			{
				animator.speed = 1;
				PlayIdle();
			}

			// Steps at walkspeed, and each step is checked with CanMove before it is applied.
			deltaPos = Vector3.MoveTowards(xform.position, shiftDest, eActor.FinalAttr.walkspeed * deltaTime);

			if (LSingleton<CScene>.Instance.CanMove(deltaPos))
			{
				deltaPos.y = LSingleton<MScene>.Instance.GetTerrainHeight(deltaPos);
				xform.position = deltaPos;
			}
			else
			{
				PlayIdle();
				animator.speed = 1;
			}
		}
	}

	#endregion

	#region Anim

	private void _OnIdleBegin(AnimData animData)
	{
		// A cached move or skill is replayed only when the idle being entered is the fight idle.
		if (mAnimData.Act == (int)UIdle.Fight)
		{
			DoActionCache();
		}
		// Runs after the replay, so waypoints are dropped but a replayed SetMove still holds its
		// own destination in eActor.desPos.
		stepPath.Clear();
	}

	private void _OnIdleEnd(AnimData animData)
	{
		if (animData.NormalizedTime < 1.0f)
		{

		}
	}

	private void _OnHitBegin(AnimData animData)
	{

	}

	/// <summary>
	/// Hit acts up to Hit2 are plain flinches. Higher acts are knockdowns, and their offset above
	/// Hit2 chooses the matching die or relive variant.
	/// </summary>
	private void _OnHitEnd(AnimData animData)
	{
		if (animData.NormalizedTime < 1.0f)
		{
			return;
		}

		hitPriority = 0;
		if (mIsDie)
		{
			if ((UHit)animData.Act <= UHit.Hit2)
			{
				PlayDie(URelive.Revive);
			}
			else
			{
				//Die3
				int iDie = animData.Act - (int)UHit.Hit2;
				animData.Set(UState.Die, iDie, HitHashs[iDie]);
			}
		}
		else
		{
			if ((UHit)animData.Act <= UHit.Hit2)
			{
				PlayIdle(UIdle.Fight);
			}
			else
			{
				// A living actor gets up with the relive variant at the same offset as the
				// knockdown.
				PlayRelive((URelive)(animData.Act - (int)UHit.Hit2));
			}
		}
	}

	private void _OnDieBegin(AnimData animData)
	{
	}

	private void _OnDieEnd(AnimData animData)
	{
		if (animData.NormalizedTime < 1.0f)
		{
			return;
		}
	}

	private void _OnSkillBegin(AnimData animData)
	{

	}

	private void _OnSkillEnd(AnimData animData)
	{
		if (animData.NormalizedTime < 1.0f)
		{

		}
	}

	private void _OnAttackBegin(AnimData animData)
	{

	}

	private void _OnAttackEnd(AnimData animData)
	{
		if (animData.NormalizedTime < 1.0f)
		{

		}
	}

	private void _OnShowBegin(AnimData animData)
	{

	}

	private void _OnShowEnd(AnimData animData)
	{
		if (animData.NormalizedTime < 1.0f)
		{
			return;
		}
		// Greet returns to normal idle and Appear to the Appear idle; any other act is only
		// logged.
		switch ((UShow)animData.Act)
		{
			case UShow.Greet: PlayIdle(UIdle.Idle); break;
			case UShow.Appear: PlayIdle(UIdle.Appear); break;
			default: LUtil.LogError("UShow error type" + ((UShow)animData.Act).ToString()); break;
		}
	}

	private void _OnReliveBegin(AnimData animData)
	{

	}

	private void _OnReliveEnd(AnimData animData)
	{
		if (animData.NormalizedTime < 1.0f)
		{
			return;
		}

		PlayIdle(UIdle.Fight);
	}

	private void _OnRestoreEnd(AnimData animData)
	{
		if (animData.NormalizedTime < 1.0f)
		{
			return;
		}
		PlayIdle(UIdle.Fight);
	}

	#endregion

	#region Action cache

	/// <summary>
	/// The cache holds one slot, so only the latest deferred request survives.
	/// </summary>
	private void SetActionCache(CacheActionType t, uint id, Vector3 pos, Vector3 dir)
	{
		cacheActionType = t;
		cacheActionID = id;
		cacheActionPos = pos;
		cacheActionDir = dir;
	}

	public void ClearActionCache()
	{
		cacheActionType = CacheActionType.None;
	}

	private void DoActionCache()
	{
		// A cached move pauses auto attack for controlTime so the coroutine does not fire over the
		// move. A cached skill fires with the sync message enabled.
		switch (cacheActionType)
		{
			case CacheActionType.None:
				break;
			case CacheActionType.Move:
				PauseAutoAttack();
				SetMove(cacheActionPos, (IMove)cacheActionID);
				break;
			case CacheActionType.Skill:
				Fire(cacheActionID, cacheActionPos, cacheActionDir, true);
				break;
		}
		// Clearing after the replay also drops anything that SetMove or Fire put back into the
		// cache while running.
		ClearActionCache();
	}

	#endregion

	#region Callback

	private void OnTriggerEnter(Collider collider)
	{
		// Only the role picks up items, by touching layer-8 objects tagged Item.
		if (eActor.type == ActorType.Role)
		{
			var o = collider.gameObject;
			if (o.layer == 8)
			{
				if (o.CompareTag("Item"))
				{
					List<uint> uids = new List<uint>();
					// The object's name is read as the item uid; Convert.ToUInt32 throws on a name
					// that is not numeric.
					uids.Add(Convert.ToUInt32(o.name));
					LSingleton<CFight>.Instance.ReqPickItem(uids);
				}
			}
		}
	}

	#endregion

	#region Action method

	/// <summary>
	/// Applies the animator's root motion by hand in the Attack, Skill and Hit states. FreeMove
	/// skill stages are skipped because GoSkillMove moves them. Attacks and most skills stop 1.5
	/// units plus both radii short of lastTarget. The motion is then walked in one-unit CanMove
	/// steps like MapRaycastHit, with y taken from the terrain.
	/// </summary>
	private void OnAnimatorMove()
	{
		bool needDelta = false;
		ECsvSkillStage info;
		switch (mAnimData.State)
		{
			case UState.Attack:
				if (animator.deltaPosition != Vector3.zero)
				{
					info = eActor.eSkill.TheSkillStage;

					//actVel 0 skill close swap
					if (isRealTimeFight)
					{
						// In real-time fights, a stage whose actVel is zero or negative gets no
						// displacement.
						if (info == null || info.actVel <= 0)
						{
							return;
						}
					}

					if (lastTarget != null && lastTarget.xform != null)
					{
						// For example, radii of 0.5 and 0.8 stop the advance once the actors are
						// closer than 2.8 units.
						if (Vector3.Distance(xform.position, lastTarget.xform.position) < eActor.avatar.radius + lastTarget.avatar.radius + 1.5f)
						{
							return;
						}
					}

					needDelta = true;
					deltaPos = animator.deltaPosition;
				}
				break;
			case UState.Skill:
				if (animator.deltaPosition != Vector3.zero)
				{
					info = eActor.eSkill.TheSkillStage;
					if (info == null || info.ActSet(SkillActSet.FreeMove))
					{
						return;
					}

					//actVel 0 skill close swap
					if (isRealTimeFight)
					{
						if (info.actVel <= 0)
						{
							return;
						}
					}

					// Cross and Push skills may carry the actor through or into the target, so
					// they skip the stop distance.
					if (!info.ActSet(SkillActSet.Cross) && info.hitKind != SkillHitKind.Push)
					{
						if (lastTarget != null && lastTarget.xform != null)
						{
							if (Vector3.Distance(xform.position, lastTarget.xform.position) < eActor.avatar.radius + lastTarget.avatar.radius + 1.5f)
							{
								return;
							}
						}
					}

					needDelta = true;
					deltaPos = animator.deltaPosition;

					// playEx lengthens the clip's motion; 0.5 scales it by 1.5.
					if (info.playEx != 0)
					{
						deltaPos *= (1 + info.playEx);
					}
				}
				break;
			case UState.Hit:
				// The Hit-state displacement is skipped entirely while the boss-cut state is
				// active.
				if (LSingleton<CCutBoss>.Instance.IsCutBossState)
				{
					return;
				}

				if (animator.deltaPosition != Vector3.zero)
				{
					needDelta = true;
					deltaPos = animator.deltaPosition;
					deltaPos *= (1 + hitEx);
				}
				break;
		}
		if (needDelta)
		{
			float distance = deltaPos.magnitude;
			Vector3 tpos = xform.position;
			// A displacement of 2.3 makes two full steps and leaves 0.3 as the remainder. A
			// blocked step sets distance to 0, so tpos keeps the blocked point and the final
			// CanMove check rejects it.
			while (distance > 1.0f)
			{
				distance--;

				tpos = xform.position + deltaPos.normalized;
				if (LSingleton<CScene>.Instance.CanMove(tpos))
				{
					xform.position = tpos;
				}
				else
				{
					distance = 0;
					break;
				}
			}
			if (distance > 0)
			{
				tpos = xform.position + deltaPos.normalized * distance;
			}

			if (LSingleton<CScene>.Instance.CanMove(tpos))
			{
				//不能因为射线扫描有细微差距导致y高度位移.
				tpos.y = LSingleton<MScene>.Instance.GetTerrainHeight(tpos);
				xform.position = tpos;
			}

			// Rotation is taken from the animator only when a displacement was applied this frame.
			transform.rotation = animator.rootRotation;
		}
	}

	private void Update()
	{
        if (eActor == null)
            return;

		// Nothing advances before Init, while the actor is not initialised, or while the game is
		// paused.
		if (!isInit || !eActor.isInit || null == Main.Instance || Main.Instance.IsPause)
		{
			return;
		}
		deltaTime = UnityEngine.Time.deltaTime;
		switch (mAnimData.State)
		{
			case UState.Move:
				GoMove();
				break;
			case UState.Skill:
				// In the Skill state the actor moves only during FreeMove stages.
				if (eActor.eSkill.TheSkillStage != null && eActor.eSkill.TheSkillStage.ActSet(SkillActSet.FreeMove))
				{
					GoSkillMove();
				}
				break;
		}

		ResetState();
		KeepStand();
	}

	private void KeepStand()
	{
		// Zeroing the quaternion's x and z components keeps the actor upright after LookAt or root
		// rotation. The origin transform then follows the actor's position.
		Quaternion rot = xform.localRotation;
		if (rot.x != 0 || rot.z != 0)
		{
			rot.x = 0;
			rot.z = 0;
			xform.localRotation = rot;
		}

		eActor.origin.position = eActor.xform.position;
	}

	/// <summary>
	/// Runs only on the battlefield. The tCombo countdown clears eActor.combo when it expires, and
	/// the tAttack countdown resets the normal-attack chain when it expires. Invincibility, timed
	/// buffs and skill state are also advanced here.
	/// </summary>
	protected virtual void ResetState()
	{
		if (isBattleField)
		{
			if (tCombo > 0)
			{
				tCombo -= deltaTime;
				if (tCombo <= 0)
				{
					eActor.combo = 0;
					tCombo = 0;
				}
			}

			// tAttack is set in Fire to the attack's actTime + 0.5; a next attack inside that
			// window continues the chain.
			if (tAttack > 0)
			{
				tAttack -= deltaTime;
				if (tAttack <= 0)
				{
					ResetCombo(false);
				}
			}

			if (eActor.invincibility > 0)
			{
				eActor.invincibility -= deltaTime;
			}

			LSingleton<CBuff>.Instance.TriggerCheck(BuffCheckSet.Time, eActor, null, null, 0);
			LSingleton<CBuff>.Instance.TimeOutCheck(eActor);
			LSingleton<CSkill>.Instance.Refresh(eActor.eSkill, deltaTime);
		}
	}

	public void ForceMove(Vector3 dest, float vel, float overTime)
	{
		StartCoroutine(IEForceMove(dest, vel, overTime));
	}

	/// <summary>
	/// Moves toward dest at vel units per second, in ticks of LUtil.InvokeGap, for overTime
	/// seconds. For example, a vel of 10, a gap of 0.1 and an overTime of 0.5 give up to five steps
	/// of 1 unit. A blocked tick still uses up its time.
	/// </summary>
	public IEnumerator IEForceMove(Vector3 dest, float vel, float overTime)
	{
		while (overTime > 0)
		{
			deltaPos = Vector3.MoveTowards(xform.position, dest, vel * LUtil.InvokeGap);
			if (LSingleton<CScene>.Instance.CanMove(deltaPos))
			{
				deltaPos.y = LSingleton<MScene>.Instance.GetTerrainHeight(deltaPos);
				// A boss held in the cut state keeps its position while the timer runs down.
				if (!eActor.HasBeenCut)
				{
					xform.position = deltaPos;
				}
			}
			overTime -= LUtil.InvokeGap;
			yield return new WaitForSeconds(LUtil.InvokeGap);
		}
	}

	/// <summary>
	/// 移动
	/// </summary>
	public bool SetMove(Vector3 dest, IMove iMove = IMove.Run)
	{
		// SetMove returns true only when a move starts or is redirected. A dead actor just makes
		// sure the die animation plays. Hit, Restore, Skill, Attack and uncontrollable-buff states
		// cache the request; a FreeMove skill stage is also steered at once.
		if (mIsDie)
		{
			if (mAnimData.State != UState.Die)
			{
				PlayDie(URelive.Revive);
			}
			return false;
		}

		ClearActionCache();

		switch (mAnimData.State)
		{
			case UState.Move:
				SetDest(dest, true);
				// The move animation is replayed only when the move kind changes, crossfading over
				// 0.2 seconds.
				if (mIMove != (int)iMove)
				{
					mIMove = (int)iMove;
					if (isBattleField)
					{
						PlaySeek((USeek)iMove, 0.2f);
					}
					else
					{
						PlayMove((UMove)iMove, 0.2f);
					}
				}
				return true;
			case UState.Die:
				LUtil.Log(eActor.id + " " + eActor.nick + " IsDie");
				return false;
			case UState.Hit:
			case UState.Restore:
				if (!mIsDie)
				{
					SetActionCache(CacheActionType.Move, (uint)iMove, dest, Vector3.zero);
				}
				return false;
			case UState.Idle:
				break;
			case UState.Skill:
			case UState.Attack:
				SetActionCache(CacheActionType.Move, (uint)iMove, dest, Vector3.zero);
				// During a FreeMove stage the cached move still waits, but the actor steers toward
				// the new point immediately.
				if (eActor.eSkill.TheSkillStage != null && eActor.eSkill.TheSkillStage.ActSet(SkillActSet.FreeMove))
				{
					SetDest(dest, true);
					SetLookAt(dest);
				}
				return false;
		}

		// A non-none key names the buff that blocks control; the move waits in the cache until
		// fight idle.
		CsvKey key = eActor.IsUnctrlState();
		if (key != CsvKey.none)
		{
			LUtil.Log(eActor.id + " " + eActor.title + " In Buff:" + key);
			SetActionCache(CacheActionType.Move, (uint)iMove, dest, Vector3.zero);
			return false;
		}

		mIMove = (int)iMove;
		SetDest(dest, true);
		if (isBattleField)
		{
			PlaySeek((USeek)iMove, 0.1f);
			//自动计算攻击距离并朝向
			angle = Vector3.Angle(xform.forward, eActor.dir);
			// Vector3.Angle here compares the current facing with the new direction that SetDest
			// stored. For example, a 90-degree turn is above detectAngle, so a role pauses auto
			// attack for controlTime.
			if (eActor.type == ActorType.Role && angle > detectAngle)
			{
				PauseAutoAttack();
			}
		}
		else
		{
			PlayMove((UMove)iMove, 0.1f);
		}
		return true;
	}

	/// <summary>
	/// 移动伤害表现
	/// </summary>
	public float HitEx { set { hitEx = value; } }

	/// <summary>
	/// 伤害表现
	/// </summary>
	public bool SetHit(int iHit, float hitEx, bool isDie)
	{
		// iHit is 1-based and 0 means no hit. A hit interrupts moves and skills, resets the full
		// combo, and drops any cached action. On death, a non-boss monster may burst: 20 in 100
		// when alive and 2 in 100 when already dead.
		if (iHit == 0)
		{
			return false;
		}

		switch (mAnimData.State)
		{
			case UState.Die:
				if (isDieSpatter)
				{
					return false;
				}
				break;
			case UState.Move:
				StopMove(false);
				break;
			case UState.Skill:
			case UState.Attack:
				CancelSkill();
				break;
		}

		ResetCombo(true);

		ClearActionCache();

		if (eActor.type == ActorType.Role)
		{
			// A role hit gets one second of invincibility and loses the player-control flag, which
			// in auto fight also turns auto attack off.
			eActor.invincibility = 1.0f;
			PlayerCtrl(false);
		}

		int p = 20;
		if (mIsDie)
		{
			p = 2;
			// A corpse hit again pushes a pending despawn another 4 seconds into the future.
			if (!timeDisapper.Equals(0.0f))
			{
				SetTimeDisapper();
			}
		}

		this.hitEx = hitEx;
		// iHit 1 maps to the first UHit value.
		PlayHit((UHit)(iHit - 1));

		if (isDie)
		{
			if (eActor.rank != ActorRank.Boss)
			{
				if (eActor.type == ActorType.Monster)
				{
					// Random.Range with integer bounds returns 0 to 99, so p counts values out of
					// 100.
					if (UnityEngine.Random.Range(0, 100) < p)
					{
						DieSpatter(true);
						AssetManager<FxManager>.Instance.ReqSpawnArray(100, eActor.avatar, true);
						LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.Bomb);
						if (eActor.shadow != null && eActor.shadow.transform != null)
							eActor.shadow.SetActive(false);
					}
				}
			}
			else if (eActor.rank == ActorRank.Boss && eActor.HasBeenCut)
			{
				// A boss held in the cut state is flagged to explode instead.
				eActor.BeiginExplode = true;
			}

			if (eActor.hpBar != null)
			{
				// The bar is hidden 0.3 seconds later only if hp is still 0 then.
				iTimer.Delay(0.3f, OnDisappearHpBar);
				if (!mIsDie)
				{
					eActor.hpBar.DeadTalk();
				}
			}
			if (eActor.diecv != 0) LSingleton<CAudio>.Instance.PlayVoice((uint)eActor.diecv);
			// Assigned only when isDie is true, so a hit never clears the dead flag.
			mIsDie = isDie;
		}

		return true;
	}

	/// <summary>
	/// Only records the destination; Move, Hit, Die and Attack ignore the request, as does an
	/// uncontrollable buff. Idle and the states not listed accept it.
	/// </summary>
	public void SetShift(Vector3 dest)
	{
		switch (mAnimData.State)
		{
			case UState.Idle:
				break;
			case UState.Move:
			case UState.Hit:
			case UState.Die:
			case UState.Attack:
				return;
		}

		CsvKey key = eActor.IsUnctrlState();
		if (key != CsvKey.none)
		{
			LUtil.Log(eActor.id + " " + eActor.title + " In Buff:" + key);
			return;
		}

		shiftDest = dest;
	}

	public void SetShow(UShow e)
	{
		StopMove(true);
		PlayShow(e);
	}

	/// <summary>
	/// hp is checked when the timer fires, so an actor revived in the meantime keeps its bar.
	/// </summary>
	private void OnDisappearHpBar(object arg)
	{
		if (eActor.hpBar == null || eActor.hpBar.transform == null)
			return;
		if (eActor.FinalAttr.hp == 0)
		{
			eActor.hpBar.enabled = false;
		}
	}

	/// <summary>
	/// Dead actors never return to idle through this method. Leaving Move crossfades over 0.15
	/// seconds, and the fight or normal idle follows isBattleField.
	/// </summary>
	public override void PlayIdle()
	{
		if (mIsDie)
		{
			return;
		}

		if (isBattleField)
		{
			if (mAnimData.State == UState.Move)
			{
				PlayIdle(UIdle.Fight, 0.15f);
			}
			else
			{
				PlayIdle(UIdle.Fight);
			}
		}
		else
		{
			if (mAnimData.State == UState.Move)
			{
				PlayIdle(UIdle.Idle, 0.15f);
			}
			else
			{
				PlayIdle(UIdle.Idle);
			}
		}
	}

	/// <summary>
	/// Clears death and shows the renderers, then picks a get-up animation from the current hit or
	/// die act. Actor types other than monsters and players go straight to idle.
	/// </summary>
	public override void PlayRelive()
	{
		mIsDie = false;
		DieSpatter(false);
		switch (mAnimData.State)
		{
			case UState.Hit:
				switch ((UHit)mAnimData.Act)
				{
					case UHit.Knock: PlayRelive(URelive.Rise); break;
					case UHit.KnockH: PlayRelive(URelive.Rise2); break;
					default:
						if (eActor.type == ActorType.Monster || eActor.type == ActorType.Player)
						{
							PlayRelive(URelive.Revive);
						}
						else
						{
							PlayIdle();
						}
						break;
				}
				break;
			case UState.Die:
				if (eActor.type == ActorType.Monster || eActor.type == ActorType.Player)
				{
					// The die act is reused as a URelive value, so die and relive variants must
					// share their numbering.
					PlayRelive((URelive)mAnimData.Act);
				}
				else
				{
					PlayIdle();
				}
				break;
			default:
				LUtil.LogWarning("Error PlayRelive State " + mAnimData.State);
				PlayIdle();
				break;
		}
	}

	public void DieSpatter(bool b)
	{
		isDieSpatter = b;

		foreach (var render in eActor.avatar.renders)
		{
			render.enabled = !isDieSpatter;
		}
	}
	#endregion

	/// <summary>
	/// Skills end through CancelSkill, which plays idle when the current skill is cancelled, and
	/// moves end through StopMove, which also sends the stop position. Other states play idle
	/// directly.
	/// </summary>
	public void ForceIdle()
	{
		ClearActionCache();
		switch (mAnimData.State)
		{
			case UState.Skill:
			case UState.Attack:
				CancelSkill();
				break;
			case UState.Move:
				StopMove(true);
				break;
			default:
				if (isBattleField)
				{
					PlayIdle(UIdle.Fight);
				}
				else
				{
					PlayIdle(UIdle.Idle);
				}
				break;
		}
	}

	/// <summary>
	/// Clears isActive; DelayRelive requires it, so an actor marked this way is not revived
	/// automatically.
	/// </summary>
	public void SetDie()
	{
		eActor.isActive = false;
	}

	public void SetRelive()
	{
		ClearActionCache();

		if (eActor.type == ActorType.Role)
		{
			// Incur unpacks 10000 as skill 100 at level 1.
			Incur(10000);
			LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.BUFF);
		}
		else if (eActor.type == ActorType.Hero)
		{
			Incur(10000);
			LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.BUFF);
		}

		eActor.isActive = true;
		PlayRelive();

		if (eActor.hpBar != null) eActor.hpBar.enabled = true;

	}

	public void SetPos(Vector3 pos)
	{
		pos.y = LSingleton<MScene>.Instance.GetTerrainHeight(pos);
		xform.position = pos;
	}

	/// <summary>
	/// The sync message carries dest before its height is replaced by the terrain height. If dest
	/// equals the current position, dir becomes zero and rotation and angle keep their old values.
	/// </summary>
	public void SetDest(Vector3 dest, bool sendMsg = true)
	{
		if (sendMsg && mReqMove != null)
		{
			mReqMove(eActor, dest);
		}

		dest.y = LSingleton<MScene>.Instance.GetTerrainHeight(dest);
		eActor.desPos = dest;
		// Stored direction from the current position; SetMove's angle test and the auto attack
		// search both read it.
		eActor.dir = (dest - xform.position).normalized;

		if (eActor.dir != Vector3.zero)
		{
			rotation = Quaternion.LookRotation(eActor.dir);
			angle = Quaternion.Angle(transform.rotation, rotation);
		}
	}

	public void SetLookAt(Vector3 pos)
	{
		xform.LookAt(pos);
		eActor.dir = xform.forward;
	}

	/// <summary>
	/// Acts only while moving. Any pending stop callback is told (false, false), meaning cancelled,
	/// before it is cleared, and the current position is then synced.
	/// </summary>
	public void StopMove(bool isSendMsg = true)
	{
		if (IsMoving)
		{
			PlayIdle();
			SetStopMoveCallBack(null);
			if (isSendMsg && mReqMove != null)
			{
				mReqMove(eActor, eActor.xform.position);
			}
		}
	}

	public void PlayerCtrl(bool on)
	{
		eActor.isPlayerCtrl = on;
		if (LSingleton<MRole>.Instance.IsAutoFight)
		{
			// In auto fight, auto attack follows the player-control flag, so a hit or a cast turns
			// it off.
			IsAutoAttack = eActor.isPlayerCtrl;
		}
	}

	public void ResetCombo(bool all)
	{
		tAttack = 0;
		iAtkLast = 0;
		if (all)
		{
			eActor.combo = 0;
			tCombo = 0;
		}
	}

	private void SetTimeDisapper()
	{
		// The despawn is due 4 seconds from now; DelayDisappear waits on this value.
		timeDisapper = UnityEngine.Time.time + 4.0f;
	}

	public IEnumerator DelayDisappear()
	{
		SetTimeDisapper();
		yield return new WaitForSeconds(4.0f);
		// SetHit may push the deadline later, so the loop keeps waiting until it has passed.
		while (timeDisapper > UnityEngine.Time.time)
		{
			yield return new WaitForSeconds(timeDisapper - UnityEngine.Time.time);
		}
		timeDisapper = 0.0f;
		AssetManager<ActorManager>.Instance.ReqDespawn(eActor);
	}

	public IEnumerator DelayRelive()
	{
		yield return new WaitForSeconds(3.0f);
		// Revives after 3 seconds only if no despawn is pending, the actor is still active and it
		// still lies in the Die state. hp is raised to at least 1.
		if (timeDisapper.Equals(0.0f) && eActor.isActive && mAnimData.State == UState.Die)
		{
			if (eActor.FinalAttr.hp == 0)
			{
				eActor.FinalAttr.hp = 1;
			}
			SetRelive();
			foreach (var render in eActor.avatar.renders)
			{
				render.enabled = true;
			}
		}
	}

	/// <summary>
	/// Chooses the weapon's attach slot from two flags: the battlefield adds 1 and the left hand
	/// adds 2. For example, a left weapon in battle uses index 3 and a right weapon outside battle
	/// uses index 0. The model's bind, pos and dir arrays are indexed with it.
	/// </summary>
	private void SwitchWeapon(EAvatar.Type type, bool isBattleField)
	{
		EAvatar.Part part = eActor.avatar.Get(type);
		if (part.xform != null)
		{
			ECsvItemModel rw = LSingleton<MCsv>.Instance.Get<ECsvItemModel>(part.id);
			Transform rwxform = part.xform;
			int index = 0;
			if (isBattleField)
			{
				index += 1;
			}
			if (type == EAvatar.Type.LWeapon)
			{
				index += 2;
			}
			rwxform.parent = eActor.avatar.GetBind(rw.bind[index]);
			rwxform.localPosition = rw.pos[index];
			rwxform.localRotation = Quaternion.Euler(rw.dir[index]);
		}
	}

	/// <summary>
	/// Combat
	/// </summary>
	public void SwitchCombat(bool b)
    {
        // isBattleField is set before the weapons move, and any exception is logged instead of
        // being thrown.
        try
		{
			isBattleField = b;
			SwitchWeapon(EAvatar.Type.RWeapon, isBattleField);
			SwitchWeapon(EAvatar.Type.LWeapon, isBattleField);
		}
		catch (Exception e)
		{
			LUtil.LogError(e.ToString());
		}
	}

	/// <summary>
	/// Replaces the queue with the single end point. The actor is moved to start only when it is
	/// more than 0.35 units away from it.
	/// </summary>
	void AppendStep(Vector3 start, Vector3 end)
	{
		if (stepPath.Count != 0)
		{
			stepPath.Clear();
		}
		stepPath.Enqueue(end);

		if ((xform.position - start).magnitude > 0.35f)
		{
			//Peak Check error.
			xform.position = start;
		}
	}

	/// <summary>
	/// 目标追加
	/// </summary>
	public void SetStep(Vector3 end)
	{
		// Retargets only the last queued waypoint; an empty queue is left unchanged.
		if (stepPath.Count != 0)
		{
			Vector3[] raw = stepPath.ToArray();
			raw[raw.Length - 1] = end;
			stepPath = new Queue<Vector3>(raw);
		}
	}

	protected virtual bool CalcPath(Vector3 pos, bool needFx = false)
	{
		if (LSingleton<CScene>.Instance == null)
		{
			return false;
		}
		if (eActor.xform == null)
		{
			LUtil.LogError(eActor.id + " name:" + eActor.nick + " frame:" + Time.frameCount);
			return false;
		}
		// Fills stepPath through ref. With needFx set, the click effect also shows whether a path
		// was found.
		bool isCanMove = LSingleton<CScene>.Instance.CalcPath(eActor.xform.position, pos, ref stepPath);
		if (needFx)
		{
			AssetManager<FxManager>.Instance.ClickEffcet(pos, isCanMove);
		}
		return isCanMove;
	}

	protected void OnStopMoveCallBack()
	{
		//Work Around
		if (eActor.stopMoveCallBack != null)
		{
			// Reports (true, false), meaning completed, and clears the callback so it fires only
			// once.
			eActor.stopMoveCallBack(true, false);
			eActor.stopMoveCallBack = null;
		}
	}

	protected void SetStopMoveCallBack(EActor.StopMoveCallBack callBack = null, bool isFromFinger = false)
	{
		if (eActor.stopMoveCallBack != null)
		{
			// A callback that is being replaced is told (false, isFromFinger) first, so every
			// callback hears exactly one outcome.
			eActor.stopMoveCallBack(false,isFromFinger);
		}
		eActor.stopMoveCallBack = callBack;
	}

	public void ClearMoveCall()
	{
		eActor.stopMoveCallBack = null;
	}

	/// <summary>
	/// The new callback is registered before pathing, which cancels any older one. The first
	/// waypoint goes to SetMove. If no path is found but the actor stands on unwalkable ground, it
	/// walks straight toward end; otherwise the callback completes and false is returned.
	/// </summary>
	public bool StartMoveTo(Vector3 end, IMove iMove, EActor.StopMoveCallBack callBack = null, bool needFx = false)
	{
		//刷新OnStopFire
		SetStopMoveCallBack(callBack, needFx);

		//Setup Path
		CalcPath(end, needFx);
		if (stepPath.Count > 0)
		{
			return SetMove(stepPath.Dequeue(), iMove);
		}
		else
		{
			//解决点到线另外同的走路卡顿
			if (!LSingleton<CScene>.Instance.CanMove(eActor.xform.position))
			{
				return SetMove(end, iMove);
			}

			OnStopMoveCallBack();
			return false;
		}
	}

	public bool CheckEscape()
	{
		if (eActor == null || eActor.xform == null)
		{
			LUtil.LogError("Actor is null");
			return false;
		}
		if (!LSingleton<CScene>.Instance.CanMove(eActor.xform.position))
		{
			// An actor stuck on unwalkable ground jumps to a random point within 6 units, and its
			// pending callback is cancelled. True is returned only in this case.
			eActor.xform.position = LSingleton<MScene>.Instance.RandPos(eActor.xform.position, 6f);
			SetStopMoveCallBack();
		}
		else
		{
			OnStopMoveCallBack();
			return false;
		}
		return true;
	}

	#region Common Method

	private System.Collections.IEnumerator HighLight()
	{
		// After a 0.1-second delay the highlight turns on, and the loop keeps waiting while
		// StartHighLight extends the end time.
		yield return new WaitForSeconds(0.1f);
		if (timeHightLight > 0)
		{
			eActor.avatar.SetHighLight(true);
		}
		while (timeHightLight > UnityEngine.Time.time)
		{
			yield return new WaitForSeconds(timeHightLight - UnityEngine.Time.time);
		}
		timeHightLight = 0.0f;
		eActor.avatar.SetHighLight(false);
	}

	public void StartHighLight()
	{
		if (eActor.rank == ActorRank.Boss)
		{
			return;
		}

		// When a highlight is already running, the end time is extended and the highlight toggled
		// off and on instead of starting a second coroutine.
		if (timeHightLight > 0)
		{
			timeHightLight = UnityEngine.Time.time + 0.3f;
			eActor.avatar.SetHighLight(false);
			eActor.avatar.SetHighLight(true);
		}
		else
		{
			timeHightLight = UnityEngine.Time.time + 0.3f;
			StartCoroutine(HighLight());
		}
	}

	public void StopHighLight()
	{
		// Setting zero makes a running HighLight loop exit on its next wake.
		timeHightLight = 0;
		eActor.avatar.SetHighLight(false);
		eActor.avatar.SetEmission(false, 0);
	}

	public void BeginBeenCut()
	{
		LSingleton<CCutBoss>.Instance.MoveCameraToBoss();
	}

	public void StopBeenCut()
	{
		LSingleton<CCutBoss>.Instance.RestoreCameraFromBoss();
	}

	#endregion

	#region AutoAttack
	public bool IsAutoAttack
	{
		get { return openAutoAttack; }
		set
		{
			openAutoAttack = value;
			if(!openAutoAttack)
			{
				// Turning auto attack off also cancels a pending re-enable from PauseAutoAttack.
				CancelInvoke("OpenAutoAttack");
			}
		}
	}

	public void PauseAutoAttack()
	{
		if (openAutoAttack )
		{
			openAutoAttack = false;
			// Auto attack comes back controlTime (0.08 seconds) later.
			Invoke("OpenAutoAttack", controlTime );
		}
	}

	public void OpenAutoAttack()
	{
		IsAutoAttack = true;
	}

	public int iAtkNext
	{
		get
		{
			// 1-based and cyclic. With three normal attacks and a last index of 3, the next is 1;
			// a last index of 0 starts at 1.
			int next = iAtkLast + 1;
			if (next > eActor.eSkill.normal.Length)
			{
				next = 1;
			}
			return next;
		}
	}

	/// <summary>
	/// 矩形检测
	/// 图像坐标系朝向为Z,向上为Y,向右为X
	/// </summary>
	/// <returns></returns>
	private bool RectDetect(Vector3 source, Vector3 sourceDir, Vector3 target, float rectWidth, float rectHeight, float radius)
	{
		// True when target lies in front of source inside a strip. Along sourceDir the strip
		// reaches rectHeight plus radius, and sideways the limit is rectWidth after subtracting
		// radius squared. Example with a unit sourceDir: a target 3 ahead and 1 aside, with radius
		// 0.5, gives v = 3 and v2 = 10 - 9 - 0.25 = 0.75, which is below 1.4² = 1.96, so the
		// result is true when rectHeight is at least 2.5.
		Vector3 v1 = target - source;
		float dot = Vector3.Dot(sourceDir, v1.normalized);
		if (dot <= 0)
		{
			return false;
		}
		float v = dot * v1.magnitude;
		if (v - radius > rectHeight)
		{
			return false;
		}
		float v2 = v1.sqrMagnitude - v * v - radius * radius;
		if (v2 < rectWidth * rectWidth)
		{
			return true;
		}
		return false;	
	}

	public IEnumerator AutoAttack()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.1f);

			// CanSkill comes from the base controller; the loop polls every 0.1 seconds for the
			// component's lifetime.
			if (CanSkill)
			{
				if (FindAttackTarget(eActor.dir))
				{
					NormalAttack(lastTarget.xform.position);
				}
			}
		}
	}

	public bool FindAttackTarget(Vector3 forward)
	{
		if (!openAutoAttack || eActor == null || eActor.eSkill.normal.Length == 0 || eActor.xform == null)
		{
			return false;
		}
		uint exid = 0;
		// The strip length is the aiCastDist of the attack that would fire next.
		uint eid = eActor.eSkill.normal[iAtkNext - 1];
		ECsvSkillLv eState = GetSkillInfo(eid).skillLv;
		// A living lastTarget still in the strip is kept. Otherwise it is excluded from the scan
		// below, so a different enemy is chosen.
		if (lastTarget != null && lastTarget.FinalAttr.hp > 0 && lastTarget.xform != null)
		{
			exid = lastTarget.id;
			if (RectDetect(eActor.xform.position, forward, lastTarget.xform.position, rectWidth, eState.aiCastDist, eActor.avatar.radius))
			{
				return true;
			}
		}

		foreach (KeyValuePair<uint, EActor> kv in LSingleton<MScene>.Instance.GetAll())
		{
			// Skips allies, actors without a transform, the dead and the excluded id; the first
			// hit in dictionary order becomes lastTarget.
			if (eActor.camp == kv.Value.camp || kv.Value.xform == null || kv.Value.FinalAttr.hp <= 0 || kv.Key == exid)
			{
				continue;
			}
			if (RectDetect(eActor.xform.position, forward, kv.Value.xform.position, rectWidth, eState.aiCastDist, eActor.avatar.radius))
			{
				lastTarget = kv.Value;
				return true;
			}
		}

		return false;
	}
	#endregion AutoAttack

	#region  serch skill target
	/// <summary>
	/// 查找技能目标
	/// </summary>
	/// <param name="pos">技能开始点</param>
	/// <param name="forward">技能前方</param>
	/// <param name="camp">某个阵营</param>
	/// <param name="dot">与前方夹角角度，如果不检测则给-1</param>
	/// <param name="rankFactor">目标类型权值,如果为0则不考虑类型</param>
	/// <returns></returns>
	public EActor FindSkillTarget(Vector3 pos, Vector3 forward, int camp, float range, float dot = -1, float rankFactor = 0)
	{
		// The lowest score wins: 2 times the distance, minus 10 times the dot, minus the rank
		// times rankFactor. For example, a target 4 ahead scores 8 - 10 = -2, which beats one 2
		// behind at 4 + 10 = 14. A dot of -1 accepts every direction.
		EActor target = null;
		if (eActor.xform == null)
		{
			return target;
		}
		float dist = 100000000.0f;
		foreach (KeyValuePair<uint, EActor> kv in LSingleton<MScene>.Instance.GetAll())
		{
			if (kv.Value.FinalAttr.hp <= 0 || kv.Value.xform == null || !STag.DamageEffive(eActor, kv.Value, camp))
			{
				continue;
			}

			Vector3 p = kv.Value.xform.position - pos;
			float d = Vector3.Dot(forward, p.normalized);
			if (d < dot || p.magnitude > range)
			{
				continue;
			}

			float f = p.magnitude * 2 - 10 * d - (int)kv.Value.rank * rankFactor;

			if (f < dist)
			{
				dist = f;
				target = kv.Value;
				// lastTarget is updated with every new best, so it ends as the winner.
				lastTarget = kv.Value;
			}
		}

		return target;
	}

	public void AddTrigger(uint id, int instId, UISkillTrigger trigger)
	{
		ESkill.SkillInfo info;
		// Only skills already in the info cache get the trigger.
		if (eActor.eSkill.infos.TryGetValue(id, out info))
		{
			info.triggers[instId] = trigger;
		}
	}

	public void DelTrigger(uint id, int instId)
	{
		ESkill.SkillInfo info;
		if (eActor.eSkill.infos.TryGetValue(id, out info))
		{
			info.triggers.Remove(instId);
		}
	}

	public ESkill.SkillInfo GetSkillInfo(uint id)
	{
		ESkill.SkillInfo info;
		if (!eActor.eSkill.infos.TryGetValue(id, out info))
		{
			// Loads from the CSV data on the first request and caches the result, so later
			// requests share the same info object.
			info = LSingleton<MCsv>.Instance.GetState(eActor.eSkill, id);
			eActor.eSkill.infos[id] = info;
		}
		return info;
	}

	private ESkill.SkillInfo GetSkillInfo(uint id, uint lv)
	{
		ESkill.SkillInfo info;
		if (!eActor.eSkill.infos.TryGetValue(id, out info))
		{
			info = LSingleton<MCsv>.Instance.GetState(eActor.eSkill, id, lv);
			eActor.eSkill.infos[id] = info;
		}
		return info;
	}
	#endregion  serch skill target

	#region fire

	public void StartFire(uint index)
	{
		// Maps a skill-button slot to the equipped skill id.
		uint id = 0;
		if (!eActor.eSkill.equipActive.TryGetValue(index, out id) || id == 0)
		{
			//触发按钮时能找到该技能的ID才放技能，否则Log出来
			LUtil.LogError(eActor.title + " Cann't Find equipActive: " + index);
			return;
		}

		// An aiming assist in progress is stopped first; pressing the same skill again only
		// cancels the aim.
		uint oldId = LSingleton<MRole>.Instance.input.SkillAssist;
		if (oldId != 0)
		{
			LSingleton<MRole>.Instance.input.StopSkillAssist(true);
			//lock all
			if (oldId == id)
			{
				return;
			}
		}

		// Undirected skills fire at once. Dir and Pos skills fire at once in smart mode, using the
		// first stage's castRange for Pos skills; otherwise aiming starts.
		ESkill.SkillInfo info = GetSkillInfo(id);
		switch (info.skill.castType)
		{
			case SkillCastType.None:
				Fire(id, xform.position, xform.forward, true);
				break;
			case SkillCastType.Dir:
				if (LSingleton<MRole>.Instance.isSmartFire)
				{
					Fire(id, xform.position, xform.forward, true);
				}
				else
				{
					LSingleton<MRole>.Instance.input.StratSkillAssist(info.skill.castType, info.stages[0].castRange, id);
				}
				break;
			case SkillCastType.Pos:
				if (LSingleton<MRole>.Instance.isSmartFire)
				{
					Fire(id, xform.position + xform.forward * info.stages[0].castRange, xform.forward, true);
				}
				else
				{
					LSingleton<MRole>.Instance.input.StratSkillAssist(info.skill.castType, info.stages[0].castRange, id);
				}
				break;
		}
	}

	public void SmartFire(uint id)
	{
		if (!eActor.eSkill.active.ContainsKey(id))
		{
			//触发按钮时能找到该技能的ID才放技能，否则Log出来
			LUtil.LogError(eActor.title + " Cann't Find Skill: " + id);
			return;	
		}
		ESkill.SkillInfo info = GetSkillInfo(id);
		if (info.skill.castType == SkillCastType.Pos)
		{
			Fire(id, xform.position + xform.forward * info.stages[0].castRange, xform.forward, true);
		}
		else
		{
			Fire(id, xform.position, xform.forward, true);
		}
	}

	public bool NormalAttack(Vector3 _pos)
	{
		// The actor turns to the point first, so the attack fires along the new forward.
		eActor.ctrl.SetLookAt(_pos);
		return NormalAttack();
	}

	public bool NormalAttack()
	{
		return Fire(eActor.eSkill.normal[iAtkNext - 1], xform.position, xform.forward);
	}

	/// <summary>
	/// The checks run in this order: death, a missing transform, an uncontrollable buff (cached),
	/// invalid stage data, and silence, which exempts normal attacks. Then PayNeed is called with
	/// true, and a false result rejects the cast. The state checks follow, and PayNeed is called
	/// again with false only after them.
	/// </summary>
	public bool Fire(uint id, Vector3 pos, Vector3 dir, bool needSendMsg = true)
	{
		if (mIsDie)
		{
			if (mAnimData.State != UState.Die)
			{
				PlayDie(URelive.Revive);
			}
			return false;
		}

		if (xform == null)
		{
			LUtil.LogError(eActor.title + " xform null");
			return false;
		}

		ClearActionCache();

		CsvKey key = eActor.IsUnctrlState();
		if (key != CsvKey.none)
		{
			LUtil.Log(eActor.id + " " + eActor.title + " In Buff:" + key);
			SetActionCache(CacheActionType.Skill, id, pos, dir);
			return false;
		}

		ESkill.SkillInfo info = GetSkillInfo(id);

		if (info == null || info.stages == null || info.stages.Count == 0)
		{
			LUtil.Log(eActor.id + " " + eActor.title + " Actor:" + eActor.actorId + " Skill:" + id + " SkillStage Error!!!!!");
			return false;
		}

		if (eActor.IsBuffState(CsvKey.Silence) && info.skill.type != SkillType.Normal)
		{
			LUtil.Log(eActor.id + " " + eActor.title + " In Buff: CsvKey.Silence");
			return false;
		}

		ECsvSkillStage stageInfo = info.stages[0];
		if (!LSingleton<CSkill>.Instance.PayNeed(info.skillLv, eActor, true))
		{
			return false;
		}

		switch (mAnimData.State)
		{
			case UState.Die:
				LUtil.Log(eActor.id + " " + eActor.nick + " IsDie");
				return false;
			case UState.Move:
				StopMove(false);
				break;
			case UState.Hit:
				// In the Hit state only a skill with a higher priority interrupts; others wait in
				// the cache.
				if (info.skill.priority <= hitPriority)
				{
					SetActionCache(CacheActionType.Skill, id, pos, dir);
					return false;
				}
				break;
			case UState.Attack:
				CancelSkill();
				break;
			case UState.Skill:
				// A skill requested during another skill waits until fight idle begins.
				SetActionCache(CacheActionType.Skill, id, pos, dir);
				return false;
		}

		LSingleton<CSkill>.Instance.PayNeed(info.skillLv, eActor, false);


		if (eActor.type == ActorType.Role)
		{
			PlayerCtrl(false);
		}

		eActor.aiSkillTime = UnityEngine.Time.time;
		if (xform.forward != dir)
		{
			xform.forward = dir;
		}

		// Flattens the cast point to the actor's own height and the direction to the horizontal
		// plane, so the range clamp below and the path search compare only horizontal distance.
		pos.y = xform.position.y;
		dir.y = 0;
		dir.Normalize();
		// Pos skills are clamped to castRange along the new forward. For example, a range of 5 and
		// a point 8 away give a point 5 ahead.
		if (info.skill.castType == SkillCastType.Pos && (xform.position - pos).magnitude > stageInfo.castRange)
		{
			pos = xform.position + xform.forward * stageInfo.castRange;
		}
		// Queues a path toward the cast point for GoSkillMove during FreeMove stages.
		CalcPath(pos);
		tCombo = 0.5f;

		// Every cast restarts at stage 1, repeat 1, and becomes the actor's current skill.
		info.pos = pos;
		info.start = UnityEngine.Time.time;
		info.enable = true;
		info.stage = 1;
		info.repeat = 1;
		info.skillStage = stageInfo;
		eActor.eSkill.TheSkillInfo = info;

		#region SyncMsg
		if (needSendMsg && LSingleton<MBattle>.Instance.NeedSendMsg(eActor))
		{
			if (eActor.type == ActorType.Monster)
			{
				// Monsters sync only skills of kind 1 or 2, and kind 2 also raises the deform
				// trigger for the current zone.
				if (info.skill.kind == 2)
				{
					LSingleton<CTrigger>.Instance.Trigger(ETriggerType.UseSkillDeform, (int)LSingleton<UIBattleDoorCtrl>.Instance.CurrentZoneId);
					LSingleton<CFight>.Instance.ReqUseSkill(id, eActor, pos, dir);
				}
				else if (info.skill.kind == 1)
				{
					LSingleton<CFight>.Instance.ReqUseSkill(id, eActor, pos, dir);
				}
			}
			else
			{
				LSingleton<CFight>.Instance.ReqUseSkill(id, eActor, pos, dir);
			}
		}
		#endregion

		if (info.skill.type == SkillType.Normal)
		{
			// A normal attack advances the chain and opens a window of actTime + 0.5 for the next
			// one.
			iAtkLast = iAtkNext;
			tAttack = stageInfo.actTime + 0.5f;
			PlayAttack(stageInfo.atkAnim, iAtkLast);
		}
		else
		{
			if (stageInfo.atkAnim != 0)
            {
                PlaySkill(stageInfo.atkAnim, stageInfo.id);
            }
            else
            {
                LUtil.Log(stageInfo.id + " Skill Without Anim Start");
            }
		}
		//temp
		StartCoroutine(DelayGoSkill(info));
		// DelayGoSkill has been started above and now drives the stages.
		return true;
	}

	public void Incur(uint id)
	{
		// The id packs the skill and its level: the last two digits give the level minus 1. For
		// example, 12345 means skill 123 at level 46.
		uint lv = id % 100 + 1;
		id /= 100;

		ESkill.SkillInfo info = GetSkillInfo(id, lv);
		// Incurred skills are never set as the current skill and play no animation, and
		// CancelSkill() skips them.
		info.isIncur = true;
		info.pos = xform.position + xform.forward * info.stages[0].castRange;
		info.start = UnityEngine.Time.time;
		info.enable = true;
		info.skillStage = info.stages[0];
		StartCoroutine(DelayGoSkill(info));
	}

	public void CancelSkill()
	{
		try
		{
			// Works on copies of the collections so that cancelling may change them; any exception
			// is logged.
			List<ESkill.SkillInfo> skills = new List<ESkill.SkillInfo>(eActor.eSkill.infos.Values);
			List<UISkillTrigger> uc;
			foreach (ESkill.SkillInfo info in skills)
			{
				if (info == null || info.isIncur || !info.enable)
				{
					continue;
				}
				uc = new List<UISkillTrigger>(info.triggers.Values);
				foreach (UISkillTrigger c in uc)
				{
					c.Over(true);
				}
				CancelSkill(info, true);
			}
		}
		catch (Exception e)
		{
			LUtil.LogError(e.ToString());
		}
	}

	void CancelSkill(ESkill.SkillInfo info, bool force = true)
	{
		info.start = 0;
		info.enable = false;
		// Only cancelling the current skill clears it, releases its camera stage and, when forced,
		// plays idle.
		if (eActor.eSkill.TheSkillInfo != null && eActor.eSkill.TheSkillInfo.skill.id == info.skill.id)
		{
			eActor.eSkill.TheSkillInfo = null;
			LSingleton<MBattle>.Instance.CancalCameraStage(eActor);

			if (force)
			{
				PlayIdle();
			}
		}
		if (info.fx != null)
		{
			AssetManager<FxManager>.Instance.ReqDespawnArray(info.fx);
			info.fx = null;
		}
		// Clearing the triggers lets a later cast of the same skill start with none.
		info.triggers.Clear();
	}

	IEnumerator DelayCreateTrigger(ESkill.SkillInfo info, ECsvSkillStage skillStage, Vector3 pos, Quaternion rot)
	{
		Vector3 castPos;
		Vector3 castDir;
		int i = 0;
		// Loops while the skill is enabled. castStart chooses the origin and castEnd the target
		// point, and castGap chooses between a single burst and timed repeats.
		while (info.enable)
		{
			//Find Cast Start Pos
			switch (skillStage.castStart)
			{
				case SkillCastKind.None:
				case SkillCastKind.Rand:
				case SkillCastKind.Call:
				case SkillCastKind.Deform:
					castPos = xform.position;
					break;
				case SkillCastKind.Target:
					{
						// Falls back to the cast point when no target is within 12 units.
						EActor target = FindSkillTarget(xform.position, xform.forward, skillStage.targetCamp, 12f, -1, 0);
						if (target != null)
						{
							castPos = target.xform.position;
						}
						else
						{
							castPos = pos;
						}
					}
					break;
				case SkillCastKind.Dot:
					castPos = pos;
					break;
				case SkillCastKind.SmartDir:
					{
						castPos = xform.position;
						// Ex skills search a full circle up to 25 units and favour higher ranks;
						// other skills accept a dot of -0.5 or more within 15 units.
						float dot = -0.5f;
						float range = 15;
						float rankFactor = 0.0f;
						if (info.skill.type == SkillType.Ex)
						{
							dot = -1f;
							range = 25;
							rankFactor = 20f;
						}
						EActor target = FindSkillTarget(xform.position, xform.forward, skillStage.targetCamp, range, dot, rankFactor);
						if (target != null)
						{
							// The actor turns toward the chosen target and rot is updated, so the
							// trigger spawns with the new facing.
							xform.forward = (target.xform.position - xform.position).normalized;
							rot = xform.rotation;
						}
					}
					break;
				default:
					castPos = xform.position;
					LUtil.LogError(eActor.actorId + " DelayCreateTrigger Error castStart:" + skillStage.castStart);
					break;
			}

			//Find Cast End
			switch (skillStage.castEnd)
			{
				case SkillCastKind.None:
				case SkillCastKind.Rand:
					castDir = pos;
					break;
				case SkillCastKind.Target:
					{
						EActor target = FindSkillTarget(xform.position, xform.forward, skillStage.targetCamp, 12f, -1, 0);
						if (target != null)
						{
							castDir = target.xform.position;
						}
						else
						{
							castDir = pos;
						}
					}
					break;
				case SkillCastKind.Dot:
					castDir = pos;
					break;
				case SkillCastKind.SmartDir:
					// castDir stays the cast point, but the facing may still turn toward the best
					// target.
					castDir = pos;
					{
						float dot = -0.5f;
						float range = 15;
						float rankFactor = 0.0f;
						if (info.skill.type == SkillType.Ex)
						{
							dot = -1f;
							range = 25;
							rankFactor = 20f;
						}
						EActor target = FindSkillTarget(xform.position, xform.forward, skillStage.targetCamp, range, dot, rankFactor);
						if (target != null)
						{
							xform.forward = (target.xform.position - xform.position).normalized;
							rot = xform.rotation;
						}
					}
					break;
				default:
					castDir = pos;
					LUtil.LogError(eActor.actorId + " DelayCreateTrigger Error castStart:" + skillStage.castStart);
					break;
			}

			//多次施法
			if (skillStage.castGap.Equals(0.0f))
			{
				//Just Do
				CreateTrigger(skillStage, castPos, rot, castDir);
				// With no gap, CreateTrigger spawns all castMax copies at once, and i jumps to
				// castMax so the loop ends after the buffs.
				i = (int)skillStage.castMax;
			}
			else
			{
				//Loop
				CreateTrigger(skillStage, castPos, rot, castDir, i);
				// With a gap, each pass spawns one copy indexed by i. For example, a gap of 0.2
				// and castMax 3 spawn at 0, 0.2 and 0.4 seconds.
				i++;
			}

			if (skillStage.atkCamera != 0)
			{
				LSingleton<MBattle>.Instance.SetCamera(eActor, skillStage.atkCamera);
				// Camera shake is limited to the player's role and bosses.
				if (LSingleton<MBattle>.Instance.IsRole(eActor.id) || eActor.rank == ActorRank.Boss)
				{
					LSingleton<MRole>.Instance.camera.StartShake(skillStage.atkCamera);
				}
			}

			yield return new WaitForSeconds(skillStage.castGap);

			// The stage's self-buffs are applied after each wait, once per pass.
			for (int j = 0; j < skillStage.atkBuffs.Count; j++)
			{
				LSingleton<CBuff>.Instance.Add(skillStage.atkBuffs[j], eActor, eActor);
			}

			if (i >= skillStage.castMax)
			{
				break;
			}
		}
	}

	public void CreateTrigger(ECsvSkillStage skillStage, Vector3 pos, Quaternion rot, Vector3 dest, int times = 0)
	{
		if(SkillCastKind.Call == skillStage.castStart)
		{
			// When summon ids are already known, the monsters enter at pos and the list is
			// cleared; otherwise pos is kept in callPos.
			if (callIds.Count > 0)
			{
				if (LSingleton<MBattle>.Instance.NeedSendMsg(eActor))
				{
					LSingleton<CFight>.Instance.ReqCallMonsterEnter(eActor.id, callIds);
				}
                LSingleton<CScene>.Instance.InitCallMonster(skillStage.callId, callIds, pos, eActor);
				callPos = Vector3.zero;
				callIds.Clear();
			}
			else
			{
				callPos = pos;
			}
		}
		else if(SkillCastKind.Deform == skillStage.castStart)
		{
			if (LSingleton<MBattle>.Instance.NeedSendMsg(eActor))
			{
				LSingleton<CFight>.Instance.ReqUseSkillDeform(eActor.id);
			}
		}
		// A multi-cast stage with no gap spawns every copy now, each with its own index.
		if (skillStage.castGap.Equals(0.0f) && skillStage.castMax > 1)
		{
			for (int i = 0; i < skillStage.castMax; i++)
			{
				LSingleton<SkillManager>.Instance.Spawn(pos, rot, skillStage, eActor, dest, i);
			}
		}
		else
		{
			LSingleton<SkillManager>.Instance.Spawn(pos, rot, skillStage, eActor, dest,times);
		}
		if (skillStage.atkSound != 0) LSingleton<CAudio>.Instance.PlayVoice(skillStage.atkSound);
		if (skillStage.atkCv != 0) LSingleton<CAudio>.Instance.PlayVoice(skillStage.atkCv);

	}
	IEnumerator DelayFx(ESkill.SkillInfo info, ECsvSkillStage stage)
	{
		yield return new WaitForSeconds(stage.ownDelay);

		// The owner effect appears only if the skill is still enabled after ownDelay.
		if (info.enable)
		{
			info.fx = AssetManager<FxManager>.Instance.ReqSpawnArray(stage.ownFx, eActor.avatar);
		}
	}

	IEnumerator DelayGoSkill(ESkill.SkillInfo info)
	{
		while (true)
		{
			//temp free move
			bool isFreeMove = info.skillStage.ActSet(SkillActSet.FreeMove);
			// A FreeMove stage with no destination steers toward the cast point.
			if (isFreeMove && eActor.desPos == Vector3.zero)
			{
				SetDest(info.pos);
			}
			
			// Each pass starts the stage's triggers and effect, extends tCombo by actTime and
			// waits actTime before deciding what follows.
			StartCoroutine(DelayCreateTrigger(info, info.skillStage, info.pos, xform.rotation));
			if (info.skillStage.ownFx != 0)
			{
				StartCoroutine(DelayFx(info, info.skillStage));
			}

			tCombo += info.skillStage.actTime;
			yield return new WaitForSeconds(info.skillStage.actTime);
			//如果技能中间断了,那么结束技特效
			if (info.fx != null)
			{
				// Effects still attached after the stage time are handed back with a delay of
				// ownDelay - actTime.
				AssetHandler[] fx = info.fx;
                int length = fx.Length;
                int i = 0;
				while(i < length)
				{
					AssetHandler handler = fx[i];
					AssetManager<FxManager>.Instance.ReqSkillDespawn(handler,info.skillStage.ownDelay - info.skillStage.actTime);
                    i++;
				}
				info.fx = null;
			}

			// A skill cancelled during the wait ends the coroutine here.
			if (!info.enable)
			{
				break;
			}

			// Replays the same stage until its repeat count is reached, then moves to the next
			// stage.
			if (info.repeat < info.skillStage.repeat)
			{
				info.repeat++;
				if (info.skillStage.atkAnim != 0)
				{
					PlaySkill(info.skillStage.atkAnim, info.skillStage.id);
				}
			}
			else
			{
				LSingleton<MBattle>.Instance.UpdateCameraStage(eActor);

				//多阶跳过, 跳到最后一段 或者到一个非Next段为止
				while (info.stage < info.stages.Count && info.skillStage.CastSet(SkillCastSet.Next))
				{
					// The skip trace for three stages, where stage 1 is flagged Next and stage 2
					// is not: this loop moves to stage 2, the increment below reaches 3, and stage
					// 3 plays.
					info.stage++;
					info.skillStage = info.stages[info.stage - 1];
				}

				info.stage++;
				if (info.stage <= info.stages.Count)
				{
					info.repeat = 1;
					info.skillStage = info.stages[info.stage - 1];
					if (info.skillStage.atkAnim != 0)
					{
						PlaySkill(info.skillStage.atkAnim, info.skillStage.id);
					}

					//判断下一个又不是有freemove
					if (mReqMove != null && isFreeMove && !info.skillStage.ActSet(SkillActSet.FreeMove))
					{
						// Leaving a FreeMove stage for a stage without it syncs the current
						// position as the stop point.
						mReqMove(eActor, eActor.xform.position);
					}
				}
				else
				{
					if (mReqMove != null && isFreeMove)
					{
						mReqMove(eActor, eActor.xform.position);
					}
					// After the last stage the combo window grows by 3.5 seconds, and the skill is
					// cancelled without forcing idle.
					tCombo += 3.5f;
					CancelSkill(info, false);
					if (info.skill.type == SkillType.Normal)
					{
						if (cacheActionType == CacheActionType.None && LSingleton<MScene>.Instance.IsExitActorType(ActorType.Monster))
						{
							// Marks fight idle without playing it. The chained NormalAttack or
							// StartMoveTo below then sees Idle instead of the finished Attack or
							// Skill state, which would otherwise cancel or cache it.
							mAnimData.Set(UState.Idle, 1, AnimData.Hash.Fight);
							if (FindAttackTarget(eActor.dir))
							{
								if (!NormalAttack(lastTarget.xform.position))
								{
									//Try escape
									if (!StartMoveTo(xform.position + eActor.dir * 5, IMove.Run))
									{
										PlayIdle();
									}
								}
							}
							else
							{
								//Try escape
								if (!StartMoveTo(xform.position + eActor.dir * 5, IMove.Run))
								{
									PlayIdle();
								}
							}
						}
						else
						{
							// With a cached action or no monsters in the scene, a normal attack
							// simply ends in idle.
							PlayIdle();
						}
					}
					else
					{
						// Other skills end in idle, or in the atkPost restore animation when one
						// is set.
						if (info.skillStage.atkPost == 0)
						{
							PlayIdle();
						}
						else
						{
							PlayRestore(info.skillStage.atkPost);
						}
					}
					break;
				}
			}
		}
	}

	public IEnumerator BulletDelayGoSkill(ECsvSkillStage skillStage, Vector3 pos, Quaternion rot)
	{
		// A do-while, so the trigger is created at least once even when repeat is 0, with actTime
		// seconds between casts at a fixed pos and rot.
		int j = 0;
		do
		{
			j++;
			CreateTrigger(skillStage, pos, rot, Vector3.zero);
			yield return new WaitForSeconds(skillStage.actTime);
		}
		while (j < skillStage.repeat);
	}
	#endregion
}
