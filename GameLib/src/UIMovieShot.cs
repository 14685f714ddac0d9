/*
 * Runs scripted cutscene shots. Each shot type, named by the "act" key of a JSON parameter block,
 * maps to a start method and a run method. The start method reads its arguments and sets up
 * per-shot state; LateUpdate then polls the run method every frame until it returns true. Init
 * fills the static effectFuns table with those start/run pairs, plus reverse-shot builders for
 * four camera types, and the static Make*Shot helpers read that table to package a start delegate
 * with its JSON for UIMoviePlayer. Only one shot is active at a time, since all shots share one
 * active type, one callback slot and fields such as curNpc and the camera factors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 电影Shot实施.
/// </summary>
public class UIMovieShot : MonoBehaviour
{
	/// <summary>
	/// Actor id that the startInActor and endInActor arguments use to mean the player's own role.
	/// Any other value is treated as a movie NPC id and translated through npcID2ObjID.
	/// </summary>
	private const int ROLE_ACTOR_ID = 88888888;
	/// <summary>
	/// When a VFX shot's time equals exactly this value, DoVfx stops timing and finishes as soon as
	/// the effect has spawned. It does not despawn the effect.
	/// </summary>
	private const float MAX_VFX_TIME = 100000000.0f;
	/// <summary>
	/// Distance under which an interpolated position, scale, look-at point or alpha value counts as
	/// arrived. The rotate shots also use it as their angle tolerance.
	/// </summary>
	private const float ArrivedDist = 0.05f;
	/// <summary>
	/// Seconds NPC_TALK waits for the story to end before pushing it on with NextStory; the wait
	/// then restarts.
	/// </summary>
	private const float storyTimeOut = 6.0f;
	/// <summary>
	/// Speed used by the generated camera shots and by SET_CAMERA_STATE when no speed is given. It
	/// reaches DoCameraMove and DoCameraLookAt through InitCameraFactor.
	/// </summary>
	private const float DefaultSpeed = 0.28f;
	/// <summary>
	/// Static so the static reverse-shot makers can read its last position and look-at point. It is
	/// set by Init, so those makers depend on Init having run.
	/// </summary>
	private static UIRoleCamera roleCamera = null;
	
	/// <summary>
	/// Registers each shot type's start and run delegates in the static table, bound to this
	/// instance. MakeShot and the other static makers read that table, so Init must run before any
	/// shot is built. Calling Init on a second instance rebinds every entry to that instance.
	/// </summary>
	public void Init()
	{
		roleCamera = MRole.Instance.camera;

        effectFuns[(int)ECsvMovie.ShotType.SHAKE] = new EffectContext(Shake, DoShake);
        effectFuns[(int)ECsvMovie.ShotType.FLASH] = new EffectContext(Flash, DoFlash);
        effectFuns[(int)ECsvMovie.ShotType.VORTEX] = new EffectContext(Vortex, DoVortex);
        effectFuns[(int)ECsvMovie.ShotType.CONTENT] = new EffectContext(Content, DoContent);
        effectFuns[(int)ECsvMovie.ShotType.PAUSE] = new EffectContext(Pause, DoPause);
        effectFuns[(int)ECsvMovie.ShotType.VFX] = new EffectContext(Vfx, DoVfx);
        effectFuns[(int)ECsvMovie.ShotType.VFX_MOVE] = new EffectContext(VfxMove, DoVfxMove);
        effectFuns[(int)ECsvMovie.ShotType.VFX_DEL] = new EffectContext(VfxDel, DoVfxDel);

        effectFuns[(int)ECsvMovie.ShotType.NPC_CREATE] = new EffectContext(NpcCreate, DoNpcCreate);
        effectFuns[(int)ECsvMovie.ShotType.NPC_APPEAR] = new EffectContext(NpcAppear, DoNpcAppear);
        effectFuns[(int)ECsvMovie.ShotType.NPC_MOVE] = new EffectContext(NpcMove, DoNpcMove);
        effectFuns[(int)ECsvMovie.ShotType.NPC_TALK] = new EffectContext(NpcTalk, DoNpcTalk);
        effectFuns[(int)ECsvMovie.ShotType.NPC_LEAVE] = new EffectContext(NpcLeave, DoNpcLeave);
        effectFuns[(int)ECsvMovie.ShotType.NPC_SCALE] = new EffectContext(NpcScale, DoNpcScale);
        effectFuns[(int)ECsvMovie.ShotType.NPC_ROTATE] = new EffectContext(NpcRotate, DoNpcRotate);
        effectFuns[(int)ECsvMovie.ShotType.NPC_STOP_AI] = new EffectContext(NpcStopAI, DoNpcStopAI);
        effectFuns[(int)ECsvMovie.ShotType.NPC_JOIN_TEAM] = new EffectContext(NpcJoinTeam, DoNpcJoinTeam);
        effectFuns[(int)ECsvMovie.ShotType.NPC_ACT] = new EffectContext(NpcAct, DoNpcAct);
        effectFuns[(int)ECsvMovie.ShotType.NPC_ALPHA] = new EffectContext(NpcAlpha, DoNpcAlpha);
        effectFuns[(int)ECsvMovie.ShotType.NPC_FOLLOW_ROLE] = new EffectContext(NpcFollowRole, DoNpcFollowRole);
        effectFuns[(int)ECsvMovie.ShotType.NPC_HIDE] = new EffectContext(NpcHide, DoNpcHide);
        effectFuns[(int)ECsvMovie.ShotType.NPC_UNSET_FOLLOW_ID] = new EffectContext(NpcUnsetFollowId, DoNpcUnsetFollowId);
        effectFuns[(int)ECsvMovie.ShotType.NPC_FORCE_IDLE] = new EffectContext(NpcForceIdle, DoNpcForceIdle);
        effectFuns[(int)ECsvMovie.ShotType.NPC_DIE] = new EffectContext(NpcDie, DoNpcDie);
        effectFuns[(int)ECsvMovie.ShotType.NPC_FACE_TO] = new EffectContext(NpcFaceTo, DoNpcFaceTo);
        effectFuns[(int)ECsvMovie.ShotType.NPC_CAST_SKILL] = new EffectContext(NpcCastSkill, DoNpcCastSkill);

        effectFuns[(int)ECsvMovie.ShotType.CAMERA_OPEN] = new EffectContext(CameraOpen, DoCameraOpen);
        effectFuns[(int)ECsvMovie.ShotType.CAMERA_SET_UPDATE] = new EffectContext(CameraSetUpdate, DoCameraSetUpdate);

        // SET_CAMERA_STATE, CAMERA_LOOK_AT_NPC and CAMERA_CLOSE_UP_NPC build a camera-move
        // parameter block, hand it to CameraMove, and reuse DoCameraMove as their run step.
        effectFuns[(int)ECsvMovie.ShotType.SET_CAMERA_STATE] = new EffectContext(SetCameraState, DoCameraMove);
        effectFuns[(int)ECsvMovie.ShotType.MONTAGE] = new EffectContext(Montage, DoMontage);

        // Only these four camera types register a reverse-shot maker, so MakeInvertShot has a
        // builder to call only for them. Each builder returns a shot that heads back to the
        // camera's last recorded state or turns the opposite way.
        effectFuns[(int)ECsvMovie.ShotType.CAMERA_MOVE] = new EffectContext(CameraMove, DoCameraMove, MakeCameraInvertMoveShot);
        effectFuns[(int)ECsvMovie.ShotType.CAMERA_LOOK_AT] = new EffectContext(CameraLookAt, DoCameraLookAt, MakeCameraInvertLookAtShot);
        effectFuns[(int)ECsvMovie.ShotType.CAMERA_ROTATE] = new EffectContext(CameraRotate, DoCameraRotate, MakeCameraInvertRotateShot);
        effectFuns[(int)ECsvMovie.ShotType.CAMERA_AROUD] = new EffectContext(CameraAroud, DoCameraAroud, MakeCameraInvertAroudShot);
        effectFuns[(int)ECsvMovie.ShotType.CAMERA_SET_BLUR] = new EffectContext(CameraSetBlur, DoCameraSetBlur);
        effectFuns[(int)ECsvMovie.ShotType.CAMERA_ZOOM] = new EffectContext(CameraZoom, DoCameraZoom);

        effectFuns[(int)ECsvMovie.ShotType.CAMERA_LOOK_AT_NPC] = new EffectContext(CameraLookAtNpc, DoCameraMove);
        effectFuns[(int)ECsvMovie.ShotType.CAMERA_CLOSE_UP_NPC] = new EffectContext(CameraCloseUpNpc, DoCameraMove);

        // CAMERA_SET_DEPTH is registered with neither a start nor a run delegate.
        effectFuns[(int)ECsvMovie.ShotType.CAMERA_SET_DEPTH] = new EffectContext(null, null);

        effectFuns[(int)ECsvMovie.ShotType.PLAY_CAMERA_MOVIE] = new EffectContext(PlayCameraMovie, DoPlayCameraMovie);
        effectFuns[(int)ECsvMovie.ShotType.SET_NPC_MOVIE] = new EffectContext(SetNpcMovie, DoSetNpcMovie);

        effectFuns[(int)ECsvMovie.ShotType.RIPPLE] = new EffectContext(ScreenRipple, DoScreenRipple);
        effectFuns[(int)ECsvMovie.ShotType.SHOW_OBJECT] = new EffectContext(ShowObject, DoShowObject);

        effectFuns[(int)ECsvMovie.ShotType.ROLE_AUTO_ATTACK] = new EffectContext(RoleAutoAttack, DoRoleAutoAttack);
        effectFuns[(int)ECsvMovie.ShotType.ROLE_APPEAR] = new EffectContext(RoleAppear, DoRoleAppear);
        effectFuns[(int)ECsvMovie.ShotType.ROLE_MOVE] = new EffectContext(RoleMove, DoRoleMove);
        effectFuns[(int)ECsvMovie.ShotType.ROLE_ACT] = new EffectContext(RoleAct, DoRoleAct);
        effectFuns[(int)ECsvMovie.ShotType.ROLE_CHANGE_WEAR] = new EffectContext(RoleChangeWear, DoRoleChangeWear);
        effectFuns[(int)ECsvMovie.ShotType.ROLE_FACE_TO] = new EffectContext(RoleFaceTo, DoRoleFaceTo);
        effectFuns[(int)ECsvMovie.ShotType.ROLE_ROLL] = new EffectContext(RoleRoll, DoRoleRoll);
        effectFuns[(int)ECsvMovie.ShotType.ROLE_CAST_SKILL] = new EffectContext(RoleCastSkill, DoRoleCastSkill);
        effectFuns[(int)ECsvMovie.ShotType.SET_ROLE_ROLL_CD] = new EffectContext(SetRoleRollCD, DoSetRoleRollCD);

        effectFuns[(int)ECsvMovie.ShotType.FRAME_ADD] = new EffectContext(FrameAdd, DoFrameAdd);
        effectFuns[(int)ECsvMovie.ShotType.FRAME_DEL] = new EffectContext(FrameDel, DoFrameDel);
        effectFuns[(int)ECsvMovie.ShotType.PAUSE_AI] = new EffectContext(PauseAI, DoPauseAI);
        effectFuns[(int)ECsvMovie.ShotType.ADD_BUFF] = new EffectContext(AddBuff, DoAddBuff);
        effectFuns[(int)ECsvMovie.ShotType.CLEAR_FX] = new EffectContext(ClearFx, DoClearFx);

		effectFuns[(int)ECsvMovie.ShotType.MOVIE_AUTO_HIDE_BATTLE_UI] = new EffectContext(MovieAutoHideBattleUi, DoMovieAutoHideBattleUi);
		effectFuns[(int)ECsvMovie.ShotType.MOVIE_AUTO_RESTORE_BATTLE_UI] = new EffectContext(MovieAutoRestoreBattleUi, DoMovieAutoRestoreBattleUi);
		effectFuns[(int)ECsvMovie.ShotType.MOVIE_AUTO_RESTORE_AI] = new EffectContext(MovieAutoRestoreAi, DoMovieAutoResoreAi);
		effectFuns[(int)ECsvMovie.ShotType.MOVIE_AUTO_RESTORE_HP] = new EffectContext(MovieAutoRestoreHp, DoMovieAutoRestoreHp);
		effectFuns[(int)ECsvMovie.ShotType.MOVIE_AUTO_DISABLE_INPUT] = new EffectContext(MovieAutoDisableInput, DoMovieAutoDisableInput);
		
		// 作为插入剧情的特殊对话
		effectFuns[(int)ECsvMovie.ShotType.SHOW_SCENE_TIPS] = new EffectContext(ShowSceneTips, DoShowSceneTips);
		effectFuns[(int)ECsvMovie.ShotType.DESTROY_SCENE_TIPS] = new EffectContext(DestroySceneTips, DoDestroySceneTips);

		// 生成怪物
		effectFuns[(int)ECsvMovie.ShotType.SPAWN_MONSTER] = new EffectContext(SpawnMonster, DoSpawnMonster);

		effectFuns[(int)ECsvMovie.ShotType.PLAY_AUDIO] = new EffectContext(PlayAudio, DoPlayAudio);
		
		// 雨声开关
		effectFuns[(int)ECsvMovie.ShotType.HIDE_RAIN] = new EffectContext(HideRain, DoHideRain);
		
		// 设置伸手技能是否可以立即停止动画
		effectFuns[(int)ECsvMovie.ShotType.SET_SKILL_DELAY] = new EffectContext(SetSkillDelay, DoSetSkillDelay);
		
		// 显示深部的箭头
		effectFuns[(int)ECsvMovie.ShotType.SHOW_BATTLE_ARROW] = new EffectContext(ShowBattleArrow, DoShowBattleArrow);
		
		// 玩法的设置时间滚动
		effectFuns[(int)ECsvMovie.ShotType.SET_MAIN_PAUSE] = new EffectContext(SetMainPause, DoSetMainPause);

        // ADD_SKIP is also the top index of effectFuns, whose length is ADD_SKIP + 1.
        effectFuns[(int)ECsvMovie.ShotType.ADD_SKIP] = new EffectContext(AddSkip, DoAddSkip);
	}

    /// <summary>
    /// Resets per-movie state: it forgets spawned effect handles and NPC id mappings, and disables
    /// any camera or NPC Animator. It also drops the active shot without running its callback and
    /// sets updatePause, so LateUpdate stops polling. Start is the only method here that clears
    /// updatePause again.
    /// </summary>
    public void Clear()
    {
        vfxTbl.Clear();
        npcID2ObjID.Clear();
        ClearCameraAnim();
		ClearNpcMovie();
        effectType = ECsvMovie.ShotType.END;
        updatePause = true;
    }

    /// <summary>
    /// Loads the shot row by id from the CSV table, turns its act string into a shot type, and
    /// packages that type's start delegate with the row's parameters. The act value alone chooses
    /// the handler, so the row's other keys must match what that start method reads.
    /// </summary>
    public static UIMoviePlayer.MovieShot MakeShot(int id)
    {
        ECsvMovieShot shotIns = MCsv.Instance.Get<ECsvMovieShot>((uint)id, true);
        ECsvMovie.ShotType actType = ECsvMovie.GetShotType(shotIns.param["act"].ToString());

        return new UIMoviePlayer.MovieShot(effectFuns[(int)actType].shotStart, shotIns.param, actType);
    }

    /// <summary>
    /// Reads the act name from the original shot's parameters and asks that type's reverse-shot
    /// maker to build the opposite shot from the same parameters.
    /// </summary>
    public static UIMoviePlayer.MovieShot MakeInvertShot(UIMoviePlayer.MovieShot shot)
    {
        ECsvMovie.ShotType actType = ECsvMovie.GetShotType(shot.shotParam["act"].ToString());

        return effectFuns[(int)actType].invertShotMaker(shot.shotParam);
    }
    
    /// <summary>
    /// Records where to report completion and which run step LateUpdate should poll. Start methods
    /// that call this last skip it on their early error returns, so such a shot never runs and its
    /// callback never fires. Start methods that call it first still complete when LateUpdate next
    /// polls them, even when their target is missing.
    /// </summary>
    private void InitContext(UIMoviePlayer.MovieCallback callback, object callbackArg, ECsvMovie.ShotType type)
    {
        shotCallback    = callback;
        shotCallbackArg = callbackArg;
        effectType      = type;
    }

    /// <summary>
    /// The callback is optional; with none registered, a finished shot only clears the active type.
    /// </summary>
    private void RunCallback()
    {
        if (shotCallback != null)
            shotCallback(shotCallbackArg);
    }

    // Use this for initialization
    public void Start()
    {
        // Polling begins only after Unity calls Start. Until then, and after Clear, LateUpdate
        // ignores the active shot.
        updatePause = false;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Drives the active shot once per frame with Time.deltaTime. Because this runs in
        // LateUpdate, the camera and transform writes of a shot come after the frame's ordinary
        // Update work.
        if (updatePause)
            return;

        if (effectType == ECsvMovie.ShotType.END)
            return;

        if (effectFuns[(int)effectType].shotRun(Time.deltaTime))
        {
            // The active type is cleared before the callback runs. If the callback starts another
            // shot, the type that InitContext gives that shot survives instead of being ended
            // here.
            effectType = ECsvMovie.ShotType.END;

            RunCallback();
        }
    }

	// 地震
	public void Shake(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
        InitContext(callback, callbackArg, ECsvMovie.ShotType.SHAKE);

        MRole.Instance.camera.StartShake((uint)args["id"].ToInt32());
    }

    /// <summary>
    /// Finishes on the first polled frame in which UIRoleCamera.isShake reads true.
    /// </summary>
    private bool DoShake(float deltaTime)
    {
        return (UIRoleCamera.isShake);
    }

    // 清除资源缓存
    public void ClearFx(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.CLEAR_FX);

        // Empties the effect pool with PoolSpawner.ClearCache.No. The garbage collection follows
        // in the run step on the next polled frame, after which the shot ends.
        AssetManager<FxManager>.Instance.Clear(PoolSpawner.ClearCache.No);
    }
    
    private bool DoClearFx(float deltaTime)
    {
        System.GC.Collect();
        return (true);
    }

    // 屏幕闪烁 <--- 这里实际接口与名称有不一致
	public void Flash(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
        InitContext(callback, callbackArg, ECsvMovie.ShotType.FLASH);

		// Shows the DarkIcon overlay with the given id; the shot lasts until the overlay reports
		// showOver.
		UISceneDarkOrWhite.Instance.Show(UISceneDarkOrWhite.ShowType.DarkIcon, args["id"].ToInt32());
    }
    
    private bool DoFlash(float deltaTime)
    {
		return (UISceneDarkOrWhite.Instance.showOver);
    }

    // 漩涡状态
    public void Vortex(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.VORTEX);

        vortexTimePass = 0.0f;
        vortexTimeDura = args["dura"].ToFloat();

        // The VortexEffect component on Main is looked up only when none is cached. DoVortex drops
        // the cache on finish, so each vortex shot fetches the component again.
        if (vortexEf == null)
            vortexEf = Main.Instance.GetComponent<VortexEffect>();

        vortexEf.Reset();
		// A clockwise value of 1 sets direction to false; any other value sets it to true.
		vortexEf.direction = !(args["clockwise"].ToInt32() == 1);

        vortexEf.enabled = true;
    }
    
    private bool DoVortex(float deltaTime)
    {
        // Times against Time.deltaTime, the same value LateUpdate passes in. Example: a dura of
        // 1.5 at a steady 0.02 s per frame ends on the 75th polled frame, when the effect is
        // disabled and its cache cleared.
        vortexTimePass += Time.deltaTime;
        if (vortexTimePass >= vortexTimeDura)
        {
            vortexEf.enabled = false;
            vortexEf = null;

            return (true);
        }
        else
            return (false);
    }
    
    // 对白，类世界头上冒出的对话框
	public void Content(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
        InitContext(callback, callbackArg, ECsvMovie.ShotType.CONTENT);

        UIScreenLabel.Instance.Show(args["content"]);
    }
    
    private bool DoContent(float deltaTime)
    {
        return (UIScreenLabel.Instance.showOver);
    }

    // 起爆波
    public void StartAirWave()
    {
        // Finds the scene object named AirWave once and caches it; if none exists, both air-wave
        // methods do nothing. Starting resets the step count and scale and moves the wave to the
        // role actor's position.
        if (airWave == null)
            airWave = GameObject.Find("AirWave");

        if (airWave == null)
            return;

        airWaveScaleCount = 0;
        airWave.transform.localScale = airWaveInitScale;
        airWave.transform.position = MRole.Instance.eActor.xform.position;
    }

    /// <summary>
    /// Each call grows the wave by airWaveScaleSpeed. After MaxAirWaveScaleCount calls it snaps
    /// back to the initial scale and parks at airWaveInitPos. With the defaults, 6 × 1.02^26 gives
    /// a peak scale of about 10.04 just before the reset. A missing or inactive wave is left alone.
    /// </summary>
    public void PlayAirWave()
    {
        if ((airWave == null) || (!airWave.activeSelf))
            return;

        float scaleOffset = airWaveScaleSpeed;
        airWave.transform.localScale *= scaleOffset;
        ++airWaveScaleCount;
        if (airWaveScaleCount < MaxAirWaveScaleCount)
            return;

        airWaveScaleCount = 0;

        airWave.transform.localScale = airWaveInitScale;
        airWave.transform.position = airWaveInitPos;
    }

    // 播放特效
	public void Vfx(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
        InitContext(callback, callbackArg, ECsvMovie.ShotType.VFX);

        // Resets timing, positions, alias and the creation flag, but not vfxMoveSpeed or vfxTrans.
        // A shot without a speed reuses the previous value, and vfxTrans keeps the last spawned
        // effect's transform until VfxCreateCallBack replaces it.
        vfxPlayTime = 0.0f;
        vfxNeedPlayTime = 0.0f;
        vfxStartPos = Vector3.zero;
        vfxEndPos = Vector3.zero;
        vfxCreateOk = false;
        vfxAlias = null;

		// 补偿脚底下往上面移动1
		if (args.Contains("start"))
			vfxStartPos = new Vector3(args["start"]["x"].ToFloat(), args["start"]["y"].ToFloat(), args["start"]["z"].ToFloat());

		// 补偿脚底下往上面移动2
		if (args.Contains("startInActor"))
		{
			// startInActor is read after start, so when both are given the actor position wins.
			// The 0.8 lift is added only in the actor case.
			var id = args["startInActor"].ToInt32();
			if (id == ROLE_ACTOR_ID)
			{
				vfxStartPos = MRole.Instance.eRole.xform.position;
			}
			else
			{
				// This branch looks up the NPC by the id read just above, like the "endInActor"
				// branch below.
				var objId = CurNpcObjId((uint)id);
				curNpc = MScene.Instance.Get(objId);
				vfxStartPos = curNpc.ctrl.transform.position;
			}

			vfxStartPos.y += 0.8f;
		}

		// 补偿脚底下往上面移动1
		if (args.Contains("end"))
			vfxEndPos = new Vector3(args["end"]["x"].ToFloat(), args["end"]["y"].ToFloat(), args["end"]["z"].ToFloat());

		// 补偿脚底下往上面移动2
		if (args.Contains("endInActor"))
		{
			var id = args["endInActor"].ToInt32();
			if (id == ROLE_ACTOR_ID)
			{
				vfxEndPos = MRole.Instance.eRole.xform.position;
			}
			else
			{
				var objId = CurNpcObjId((uint)id);
				curNpc = MScene.Instance.Get(objId);
				vfxEndPos = curNpc.ctrl.transform.position;
			}

			vfxEndPos.y += 0.8f;
		}

		if (args.Contains("speed"))
            vfxMoveSpeed = args["speed"].ToFloat();

		if (args.Contains("alias"))
			vfxAlias = args["alias"].ToString();

        if (args.Contains("time"))
            vfxNeedPlayTime = args["time"].ToFloat();

        // Spawns the effect at the start position with zero rotation and passes the alias as the
        // last argument. VfxCreateCallBack receives the handler when spawning finishes.
        AssetManager<FxManager>.Instance.ReqEasySpawn((uint)args["id"].ToInt32(), vfxStartPos, Vector3.zero, null, VfxCreateCallBack, vfxAlias);
    }
    
    /// <summary>
    /// Only a successful spawn sets vfxTrans and vfxCreateOk. On failure both keep their values, so
    /// a timed or flying shot waits on whatever vfxTrans already holds, and a MAX_VFX_TIME shot
    /// does not finish.
    /// </summary>
    private void VfxCreateCallBack(AssetHandler hanlder)
    {
        if (hanlder.IsSucc())
        {
            vfxTrans = hanlder.Xform;

			// 保存创建特效的句柄
			var keyStr = (string)hanlder.CreateParam;
			// Handles are stored under the handler's create parameter, when one is given. VfxMove
			// and VfxDel look them up by alias, and a repeated key replaces the older handle.
			if (keyStr != null)
				vfxTbl[keyStr] = hanlder;

            vfxCreateOk = true;
        }
    }

    /// <summary>
    /// The time argument selects one of three modes. Exactly MAX_VFX_TIME ends once spawning
    /// succeeds. Any other non-zero time ends once a transform exists and that many seconds have
    /// passed. Zero or absent flies the effect toward vfxEndPos.
    /// </summary>
    private bool DoVfx(float deltaTime)
    {
        if (vfxNeedPlayTime != 0.0f)
        {
            if (vfxNeedPlayTime == MAX_VFX_TIME)
                return (vfxCreateOk);

            // Example: a time of 2.0 at 0.5 s per frame ends on the fourth polled frame, when
            // vfxPlayTime reaches 2.0, provided vfxTrans is set by then.
            vfxPlayTime += deltaTime;
            if ((vfxTrans != null) && (vfxPlayTime >= vfxNeedPlayTime))
            {
                return (true);
            }
        }
        else
        {
            if (vfxTrans != null)
            {
                // Blends toward the end point by a fixed fraction per frame, independent of frame
                // time. With speed 0.28 and a 10-unit gap, the gap shrinks by ×0.72 per frame and
                // drops under 0.05 on the 17th frame. Speed 1 lands in one frame; speed 0 never
                // moves.
                vfxTrans.position = (vfxTrans.position * (1.0f - vfxMoveSpeed)) + (vfxEndPos * vfxMoveSpeed);

                if ((vfxTrans.position - vfxEndPos).magnitude < ArrivedDist)
                {
                    return (true);
                }
            }
        }

        return (false);
    }
	
	// 移动特效
	public void VfxMove(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
	    // alias and speed are required keys. When neither pos nor endInActor is given, the end
	    // point stays at the previous VFX_MOVE's value.
	    InitContext(callback, callbackArg, ECsvMovie.ShotType.VFX_MOVE);
	    
	    moveFxAlias = args["alias"].ToString();
	    moveFxSpeed = args["speed"].ToFloat();

		// 补偿脚底下往上面移动1，绝对坐标
		if (args.Contains("pos"))
        {
            moveFxEndPos = new Vector3(args["pos"]["x"].ToFloat(), args["pos"]["y"].ToFloat(), args["pos"]["z"].ToFloat());
        }

		// 补偿脚底下往上面移动2
		if (args.Contains("endInActor"))
		{
			// The actor's position is shifted 2.5 on x and z and 1 upward, so the effect stops
			// beside and above the actor's origin rather than on it.
			var id = args["endInActor"].ToInt32();
			if (id == ROLE_ACTOR_ID)
			{
				moveFxEndPos = MRole.Instance.eRole.xform.position;
			}
			else
			{
				var objId = CurNpcObjId((uint)id);
				curNpc = MScene.Instance.Get(objId);
				moveFxEndPos = curNpc.ctrl.transform.position;
			}

			moveFxEndPos.x += 2.5f;
			moveFxEndPos.z += 2.5f;
			moveFxEndPos.y += 1.0f;
		}
    }
    
    private bool DoVfxMove(float deltaTime)
    {
		// Moves the handle stored under the alias with the same per-frame blend as DoVfx. If the
		// alias was never stored, or its transform is gone, the shot keeps returning false and
		// does not end.
		if (vfxTbl.ContainsKey(moveFxAlias))
		{
			var xForm = vfxTbl[moveFxAlias].Xform;
			if (xForm != null)
			{
				xForm.position = (xForm.position * (1.0f - moveFxSpeed)) + (moveFxEndPos * moveFxSpeed);
				if ((xForm.position - moveFxEndPos).magnitude < ArrivedDist)
				{
					return (true);
				}
			}
		}
		
		return (false);
    }
	
	// 删除特效
	public void VfxDel(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
	    InitContext(callback, callbackArg, ECsvMovie.ShotType.VFX_DEL);
	    
	    // This local alias shadows the moveFxAlias field, so the target of an earlier VFX_MOVE is
	    // untouched. The despawned handle stays in vfxTbl until Clear runs or a later spawn under
	    // the same key overwrites it. An unknown alias does nothing.
	    var moveFxAlias = args["alias"].ToString();
		
		AssetHandler hanlder;
		if (vfxTbl.TryGetValue(moveFxAlias, out hanlder))
		{
	    	AssetManager<FxManager>.Instance.ReqDespawn(hanlder);
		}
    }
    
    private bool DoVfxDel(float deltaTime)
    {
		return (true);
    }

    // 角色出现
    public void RoleAppear(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // Reads from, to and speed before touching the role. InitContext comes last but still runs
        // when the role is missing; in that case DoRoleAppear logs and ends at once.
        roleAppearFromPos = new Vector3(args["from"]["x"].ToFloat(), args["from"]["y"].ToFloat(), args["from"]["z"].ToFloat());
        roleAppearToPos = new Vector3(args["to"]["x"].ToFloat(), args["to"]["y"].ToFloat(), args["to"]["z"].ToFloat());
        roleAppearSpeed = args["speed"].ToFloat();

		if ((MRole.Instance.eRole != null) && (MRole.Instance.eRole.xform != null))
		{
			if (args.Contains("rot"))
			{
				// rot is an extra yaw in degrees, added to the role's current facing.
				MRole.Instance.eRole.xform.Rotate(new Vector3(0.0f, args["rot"].ToFloat(), 0.0f));
			}

			// A speed of exactly 1 places the role at the destination immediately; any other speed
			// starts it at from and lets DoRoleAppear blend it in.
			if (roleAppearSpeed == 1.0f)
				MRole.Instance.eRole.xform.position = roleAppearToPos;
			else
				MRole.Instance.eRole.xform.position = roleAppearFromPos;

			MRole.Instance.eRole.curPos = MRole.Instance.eRole.xform.position;
		}
		else
		{
			LUtil.LogError("RoleAppear eRole is Null");
		}

        InitContext(callback, callbackArg, ECsvMovie.ShotType.ROLE_APPEAR);

    }
    
    private bool DoRoleAppear(float deltaTime)
    {
		if ((MRole.Instance.eRole == null) || (MRole.Instance.eRole.xform == null))
		{
			LUtil.LogError("DoRoleAppear eRole is Null");
			return (true);
		}

        // Same per-frame blend as the other approach shots, with curPos kept equal to the
        // transform. With speed 1 the role is already there, so the first poll ends the shot.
        MRole.Instance.eRole.xform.position = (MRole.Instance.eRole.xform.position * (1.0f - roleAppearSpeed)) + (roleAppearToPos * roleAppearSpeed);
        MRole.Instance.eRole.curPos = MRole.Instance.eRole.xform.position;

        if ((MRole.Instance.eRole.xform.position - roleAppearToPos).magnitude < ArrivedDist)
            return (true);
        else
            return (false);
    }

    // 角色移动
    public static UIMoviePlayer.MovieShot MakeRoleMoveShot(Vector3 to, IMove moveType)
    {
        // Builds a ROLE_MOVE shot in code rather than from the CSV table; its parameters come from
        // MakeRoleMoveParam.
        JsonData parm = MakeRoleMoveParam(to, moveType);

        return new UIMoviePlayer.MovieShot(effectFuns[(int)ECsvMovie.ShotType.ROLE_MOVE].shotStart, parm, ECsvMovie.ShotType.ROLE_MOVE);
    }

    /// <summary>
    /// Produces the argument block RoleMove reads: the act name, pos, and moveType stored as the
    /// IMove value plus 1. RoleMove subtracts the 1 again, so the two methods must change together.
    /// Example: an IMove value of 0 is written as 1.
    /// </summary>
    public static JsonData MakeRoleMoveParam(Vector3 to, IMove moveType)
    {
        JsonData parm = new JsonData();

        parm["act"] = Enum.GetName(typeof(ECsvMovie.ShotType), ECsvMovie.ShotType.ROLE_MOVE);

        parm["pos"] = new JsonData();
        parm["pos"]["x"] = to.x;
        parm["pos"]["y"] = to.y;
        parm["pos"]["z"] = to.z;

        parm["moveType"] = (int)moveType + 1;

        return parm;
    }
    
    public void RoleMove(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.ROLE_MOVE);

        IMove moveType = (IMove)(args["moveType"].ToInt32() - 1);

        roleMoveOver = false;

        var toPos = new Vector3(args["pos"]["x"].ToFloat(), args["pos"]["y"].ToFloat(), args["pos"]["z"].ToFloat());

		// The role is forced idle before the move starts. The shot ends when StartMoveTo reports a
		// stop, whatever values the two stop flags carry.
		MRole.Instance.eRole.ctrl.ForceIdle();

        MRole.Instance.StartMoveTo(toPos, moveType, OnRoleStopMove);
    }
    

    private void OnRoleStopMove(bool isStop, bool isFingerStop)
    {
        roleMoveOver = true;
    }


    private bool DoRoleMove(float deltaTime)
    {
        return (roleMoveOver);
    }

    // 角色动作，站立或死亡
    public void RoleAct(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // A state of die plays the death animation with URelive.Revive, live plays the revive, and
        // any other value only forces idle. The shot then simply waits for time seconds.
        var actState = args["state"].ToString();

        roleActTime = 0.0f;
        roleActNeedTime = args["time"].ToFloat();

		MRole.Instance.eRole.ctrl.ForceIdle();

		if (actState == "die")
		{
			MRole.Instance.eRole.ctrl.PlayDie(URelive.Revive);
		}
		
		if (actState == "live")
		{
			MRole.Instance.eRole.ctrl.PlayRelive();
		}

        InitContext(callback, callbackArg, ECsvMovie.ShotType.ROLE_ACT);
    }
    
    private bool DoRoleAct(float deltaTime)
    {
        // Elapsed time accumulates per polled frame. A needed time of 0 or less ends the shot on
        // its first poll; the other timed shots follow the same rule.
        roleActTime += deltaTime;
        if (roleActTime >= roleActNeedTime)
            return (true);
        else
            return (false);
    }

    // 角色换装
    public void RoleChangeWear(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {        
        int body      = 0;
        int leftHand  = 0;
        int rightHand = 0;

        JsonData modelArr = new JsonData();


        LUtil.Log("career: " + MRole.Instance.eRole.career);   //角色职业
        // Picks the model ids for the role's career. For a career other than these three, modelArr
        // stays the empty JsonData created above.
        switch (MRole.Instance.eRole.career)
        {
            case CareerType.Knight:
                modelArr = args["knight"];
                break;
            case CareerType.Runner:
                modelArr = args["runner"];
                break;
            case CareerType.Warrior:
                modelArr = args["warrior"];
                break;
        }

        LUtil.Log("args: " + args.ToJson());
        //示范json格式
        //"content_role_move_back_02": {
        //  "act": "role_change_wear",
        //  "knight":{ "body": 102, "lefthand": 103, "righthand": 104 },
        //  "runner":{ "body": 202, "lefthand": 0, "righthand": 203 },
        //  "warrior":{ "body": 302, "lefthand": 0, "righthand": 303 },
        //  "time": 2.1
        //},

        //获取Model id 
        body = modelArr["body"].ToInt32();
        leftHand = modelArr["lefthand"].ToInt32();
        rightHand = modelArr["righthand"].ToInt32();

        roleChangeWearTime = 0.0f;
        roleChangeWearNeedTime = args["time"].ToFloat();

        // Applies the body and both hand model ids together through CEquipment. A lefthand of 0,
        // as in the sample, is passed on unchanged.
        CEquipment.Instance.UpdateModel((uint)body, (uint)leftHand, (uint)rightHand);

        // 修改角色装备强化等级
        for (uint i = 1; i < 5; ++i)
        {
            // Avatar types with values 1 through 4 get level 3 and advance 6; the loop bound of 5
            // is exclusive.
            EAvatar.Type type = (EAvatar.Type)i;
            MRole.Instance.eRole.avatar.Get(type).level = 3;
            MRole.Instance.eRole.avatar.Get(type).advance = 6;
        }
    
        InitContext(callback, callbackArg, ECsvMovie.ShotType.ROLE_CHANGE_WEAR);
    }

    private bool DoRoleChangeWear(float deltaTime)
    {
        roleChangeWearTime += deltaTime;
        if (roleChangeWearTime >= roleChangeWearNeedTime)
            return (true);
        else
            return (false);
    }

    // 角色朝向NPC
    public void RoleFaceTo(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
		// Turns the role toward the NPC's position in one step. When the NPC is missing, the
		// method returns before InitContext.
		curNpcId = (uint)args["id"].ToInt32();
		var objId = CurNpcObjId(curNpcId);
		curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

        MRole.Instance.eRole.ctrl.SetLookAt(curNpc.xform.position);

        InitContext(callback, callbackArg, ECsvMovie.ShotType.ROLE_FACE_TO);
    }
    
    private bool DoRoleFaceTo(float deltaTime)
    {
        return (true);
    }

    // 角色翻滚
    public void RoleRoll(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.ROLE_ROLL);

        // Any to value other than right rolls the other way. The target lies 2 units off along x
        // and z with opposite signs, so for right the direction (2,0,-2) normalizes to about
        // (0.707,0,-0.707). The shot ends on its first poll without waiting for the roll.
        Vector3 toPos = Vector3.zero;
        var toDir = args["to"].ToString();
        var rollDist = 2.0f;
        if (toDir == "right")
        {
            toPos = new Vector3(MRole.Instance.eRole.xform.position.x + rollDist, MRole.Instance.eRole.xform.position.y, MRole.Instance.eRole.xform.position.z - rollDist);
        }
        else
        {
            toPos = new Vector3(MRole.Instance.eRole.xform.position.x - rollDist, MRole.Instance.eRole.xform.position.y, MRole.Instance.eRole.xform.position.z + rollDist);
        }

        Vector3 rollDir = toPos - MRole.Instance.eRole.xform.position;
		
		MRole.Instance.eRole.ctrl.ForceIdle();

        MRole.Instance.eRole.ctrl.Fire(MRole.Instance.eRole.eSkill.roll, MRole.Instance.eRole.xform.position, rollDir.normalized);
    }

    private bool DoRoleRoll(float deltaTime)
    {
        return (true);
    }

    // 翻滚是否需要CD
    public void SetRoleRollCD(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.SET_ROLE_ROLL_CD);

        // A need value of 1 turns the roll cooldown on; every other value turns it off.
        var need = args["need"].ToInt32();
        if (need == 1)
        {
            CSkill.Instance.rollNeedCd = true;
        }
        else
        {
            CSkill.Instance.rollNeedCd = false;
        }
    }

    private bool DoSetRoleRollCD(float deltaTime)
    {
        return (true);
    }

    // 创建NPC
    private uint CurNpcObjId(uint npcId)
    {
        // Translates a movie NPC id into the scene object id recorded by OnCreateMovieNpc. An id
        // never created, or already removed by NPC_LEAVE, yields 0.
        if (npcID2ObjID.ContainsKey(npcId))
            return (npcID2ObjID[npcId]);

        return (0);
    }
    
    /// <summary>
    /// Requests a summon of the single actor curNpcId on the given camp and trigger path; the scene
    /// object id arrives later through OnCreateMovieNpc. An actor on the role's camp is summoned
    /// with the role actor's id as the third argument, and others with 0.
    /// </summary>
    public void NpcCreate(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_CREATE);

        curNpcId = (uint)args["id"].ToInt32();
        var campId    = args["camp"].ToInt32();
        var pathId    = (uint)args["triggerId"].ToInt32();

        createRot = Vector3.zero;
        npcIsBoss = false;

		// A boss value of 1 marks the NPC for boss rank once it exists. rot is applied as Euler
		// angles in DoNpcCreate, and a rot of (0,0,0) keeps the spawned rotation.
		if (args.Contains("boss"))
			npcIsBoss = (args["boss"].ToInt32() == 1) ? true : false;

		if (args.Contains("rot"))
            createRot = new Vector3(args["rot"]["x"].ToFloat(), args["rot"]["y"].ToFloat(), args["rot"]["z"].ToFloat());

		uint[] actorIds = new uint[1];
        actorIds[0] = curNpcId;
    	if (campId == MRole.Instance.eRole.camp)
	        CTask.Instance.ReqSummonActor(actorIds, campId, MRole.Instance.eActor.id, pathId, 0.0f, 0.0f);
        else
            CTask.Instance.ReqSummonActor(actorIds, campId, 0, pathId, 0.0f, 0.0f);
    }

    /// <summary>
    /// Records the mapping under curNpcId. It therefore relies on no other NPC shot changing
    /// curNpcId between NpcCreate and this report. A repeated id overwrites the older mapping.
    /// </summary>
    public void OnCreateMovieNpc(uint objId)
    {
        npcID2ObjID[curNpcId] = objId;
    }

    /// <summary>
    /// Polls until the mapping exists and the scene actor has a controller. It then applies the
    /// rotation, makes a same-camp NPC the battle partner, and sets the boss rank. Until then it
    /// returns false every frame, so a summon that never reports keeps the shot open.
    /// </summary>
    private bool DoNpcCreate(float deltaTime)
    {
        var objId = CurNpcObjId(curNpcId);
        if (objId == 0)
            return (false);

        var thisNpc = MScene.Instance.Get(objId);
        if ((thisNpc != null) && (thisNpc.ctrl != null))
        {
            if (createRot != Vector3.zero)
                thisNpc.xform.rotation = Quaternion.Euler(createRot);

            if (thisNpc.camp == MRole.Instance.eRole.camp)
            {
                MBattle.Instance.ePartner = thisNpc;
            }
			
			if (npcIsBoss) thisNpc.rank = ActorRank.Boss;

            return (true);
        }
        else
            return (false);
    }
    
    // NPC出现
    public void NpcAppear(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
		// Unlike most NPC shots, this one checks the id mapping rather than the actor. An unmapped
		// id logs and returns before InitContext.
		curNpcId = (uint)args["id"].ToInt32();

		var objId = CurNpcObjId(curNpcId);
		if (objId == 0)
		{
			LUtil.LogError("fint not movie npc: " + curNpcId);
			return;
		}

        addFromPos = new Vector3(args["from"]["x"].ToFloat(), args["from"]["y"].ToFloat(), args["from"]["z"].ToFloat());
        addToPos = new Vector3(args["to"]["x"].ToFloat(), args["to"]["y"].ToFloat(), args["to"]["z"].ToFloat());
        addSpeed = args["speed"].ToFloat();

		// Teleports the NPC to from, sets both curPos and desPos there, and forces idle;
		// DoNpcAppear then blends it toward to.
		curNpc = MScene.Instance.Get(objId);
		curNpc.xform.position = addFromPos;
		curNpc.curPos = curNpc.desPos = addFromPos;
        curNpc.ctrl.ForceIdle();
		
        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_APPEAR);
    }
    
    private bool DoNpcAppear(float deltaTime)
    {
		// Looks the NPC up again every frame, so an NPC gone from the scene ends the shot with an
		// error log.
		var objId = CurNpcObjId(curNpcId);
		curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return (true);
        }

		curNpc.xform.position = (curNpc.xform.position * (1.0f - addSpeed)) + (addToPos * addSpeed);
        curNpc.curPos = curNpc.desPos = curNpc.xform.position;

        Vector3 outMove = curNpc.xform.position - addToPos;
        if (outMove.magnitude < ArrivedDist)
        {
            curNpc = null;
            return (true);
        }
        else
            return (false);
    }

    // NPC移动
    public void NpcMove(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        curNpcId = (uint)args["id"].ToInt32();
        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

		// The NPC is forced idle before the new move is issued.
		curNpc.ctrl.ForceIdle();
		
        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_MOVE);

        IMove moveType = (IMove)(args["moveType"].ToInt32() - 1);

        npcMoveOver = false;

		Vector3 toPos = Vector3.zero;
		// pos is read first and to_role overrides it. to_role targets the role's position shifted
		// 2.5 on x and z at the role's height. With neither key, the NPC walks to the origin.
		if (args.Contains("pos"))
			toPos = new Vector3(args["pos"]["x"].ToFloat(), args["pos"]["y"].ToFloat(), args["pos"]["z"].ToFloat());
			
		if (args.Contains("to_role"))
		{
			toPos = MRole.Instance.eRole.xform.position;
			toPos.x += 2.5f;
			toPos.z += 2.5f;
		}
			
		// OnNpcStopMove is shared with NPC_FOLLOW_ROLE; both shots reset npcMoveOver before
		// starting and finish when it turns true.
		curNpc.ctrl.StartMoveTo(toPos, moveType, OnNpcStopMove);
    }
    
    private void OnNpcStopMove(bool isStop, bool isFingerStop)
    {
        npcMoveOver = true;
    }

    private bool DoNpcMove(float deltaTime)
    {
        return (npcMoveOver);
    }

    // NPC对话
	public void NpcTalk(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
        curNpcId = (uint)args["id"].ToInt32();
		var objId = CurNpcObjId(curNpcId);
		curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

        // Only resets the story flags here; the story itself starts in DoNpcTalk on the first
        // polled frame.
        storyWaitTime = 0.0f;
        storyStart = false;
        storyOver = false;
		storyId = args["storyId"].ToInt32();
        
        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_TALK);
    }
    
    private bool DoNpcTalk(float deltaTime)
    {
        if (!storyStart)
        {
            storyStart = true;
            CStory.Instance.StartStory(CStory.StoryType.StoryImmediately, storyId, OnStoryOver, null);
        }

        // While the story is unfinished, NextStory is called every storyTimeOut seconds and the
        // timer restarts. Example: a story that ends only after three NextStory calls finishes at
        // about 18 seconds if nothing else advances it.
        storyWaitTime += deltaTime;
        if (!storyOver)
        {
			if (storyWaitTime >= storyTimeOut)
			{
				CStory.Instance.NextStory();
				storyWaitTime = 0.0f;
			}
			
            return (false);
        }
        else
            return (true);
    }
    
    /// <summary>
    /// Completion callback handed to CStory; its storyId and arguments are ignored.
    /// </summary>
    private void OnStoryOver(int storyId, object arguments)
    {
        storyOver = true;
    }
        
    // NPC离开
    public void NpcLeave(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // InitContext comes first, so a missing NPC is detected in DoNpcLeave, which logs and ends
        // the shot.
        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_LEAVE);
        
		curNpcId = (uint)args["id"].ToInt32();

		leaveToPos = new Vector3(args["to"]["x"].ToFloat(), args["to"]["y"].ToFloat(), args["to"]["z"].ToFloat());
        leaveSpeed = args["speed"].ToFloat();
    }

    private bool DoNpcLeave(float deltaTime)
    {
		var objId = CurNpcObjId(curNpcId);
		curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return (true);
        }
        
        // On arrival the actor is despawned, deleted from the scene and removed from npcID2ObjID,
        // in that order. After that its id maps to 0, and later shots for it log errors until it
        // is created again.
        curNpc.xform.position = (curNpc.xform.position * (1.0f - leaveSpeed)) + (leaveToPos * leaveSpeed);
        
        if ((curNpc.xform.position - leaveToPos).magnitude < ArrivedDist)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(curNpc);

            MScene.Instance.Del(curNpc.id);
            
            npcID2ObjID.Remove(curNpcId);
            
            curNpc = null;
            
            return (true);
        }
        else
            return (false);
    }
    
    // NPC大小设置
    public void NpcScale(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_SCALE);

		curNpcId = (uint)args["id"].ToInt32();
		
		npcScaleTo = new Vector3(args["scale"]["x"].ToFloat(), args["scale"]["y"].ToFloat(), args["scale"]["z"].ToFloat());
		npcScaleSpeed = args["speed"].ToFloat();
    }

    // NPC大小设置
    private bool DoNpcScale(float deltaTime)
    {
		var objId = CurNpcObjId(curNpcId);
		curNpc = MScene.Instance.Get(objId);
		if (null == curNpc)
		{
		    LUtil.LogError("call movie npc error!");
		    return (true);
		}
        
        // Blends localScale toward the target scale with the same per-frame rule as positions.
        // Once within 0.05, the HP bar, if any, is asked to update its height position.
        curNpc.xform.localScale = (curNpc.xform.localScale * (1.0f - npcScaleSpeed)) + (npcScaleTo * npcScaleSpeed);
        if ((curNpc.xform.localScale - npcScaleTo).magnitude < ArrivedDist)
        {
            if (curNpc.hpBar != null)
                curNpc.hpBar.UpdateHeightPosition();

            return (true);
        }
        else
            return (false);
    }
    
    // NPC旋转
    public void NpcRotate(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        curNpcId = (uint)args["id"].ToInt32();
        Vector3 rot = new Vector3(args["rot"]["x"].ToFloat(), args["rot"]["y"].ToFloat(), args["rot"]["z"].ToFloat());

        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

        // The rotation is relative: rot is applied as Euler degrees in the NPC's local space in
        // one step, so repeating the shot keeps turning the NPC.
        curNpc.ctrl.xform.Rotate(rot);

        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_ROTATE);
    }
    
    private bool DoNpcRotate(float deltaTime)
    {
        return (true);
    }

    // 停止控制NPC的AI
    public void NpcStopAI(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
        // InitContext runs first, so the shot ends on its first poll even if the NPC is missing.
        // Only the NPC's own aiEnable flag is cleared.
        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_STOP_AI);

        curNpcId = (uint)args["id"].ToInt32();
        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

		curNpc.aiEnable = false;
    }
    
    private bool DoNpcStopAI(float deltaTime)
    {
        return (true);
    }

    // 加入队伍
    public void NpcJoinTeam(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_JOIN_TEAM);

        curNpcId = (uint)args["id"].ToInt32();
        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

        // Turns the NPC's AI back on, shows the npc_join label with the NPC's title, and unpauses
        // CAI as a whole.
        curNpc.aiEnable = true;

        UISceneLabel.Instance.Show("npc_join", new string[] { curNpc.title });

        // 第一次发现该npc，不会打开AI，需要打开
        CAI.Instance.Pause(false);
    }
	
    private bool DoNpcJoinTeam(float deltaTime)
    {
        return (true);
    }

    // NPC动作
    public void NpcAct(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        curNpcId  = (uint)args["id"].ToInt32();
        curNpcActArr = args["actArr"];
        // npcActOver is reset before the lookup, but a missing NPC returns before InitContext.
        // autoIdle defaults to on, and any value other than 1 switches it off.
        npcActOver = false;
        npcActAutoIdle = true;

        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

		if (args.Contains("autoIdle"))
			if (args["autoIdle"].ToInt32() != 1)
				npcActAutoIdle = false;

        // The JSON array of action names is copied into a string array for PlayForce.
        // OnNpcSkillEnd is called back when the sequence ends or is cut.
        string[] actArr = new string[curNpcActArr.Count];
        for (int i = 0; i < curNpcActArr.Count; ++i)
            actArr[i] = curNpcActArr[i].ToString();

        curNpc.ctrl.PlayForce(actArr, OnNpcSkillEnd);

        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_ACT);
    }
    
    /// <summary>
    /// Only an uncut end completes the shot; a cut sequence leaves npcActOver false. The idle
    /// animation is played on curNpc as it stands when the callback arrives.
    /// </summary>
    public void OnNpcSkillEnd(bool isCut)
    {
        if (!isCut)
        {
            npcActOver = true;
			
            if (npcActAutoIdle)
            {
                curNpc.ctrl.PlayIdle();
            }
        }
    }

    private bool DoNpcAct(float deltaTime)
    {
        return (npcActOver);
    }
    
    // NPC变成透明，为淡入(普通npc)， 目前用在第二幕的店小二和房客
    private void ChangeShader(EActor eactor, string shader)
	{
        // The body and head are always switched; each weapon is switched only when present.
        eactor.avatar.Body.ChangeShader(shader);
        eactor.avatar.Head.ChangeShader(shader);
        if (eactor.avatar.LWeapon != null)
            eactor.avatar.LWeapon.ChangeShader(shader);
        if (eactor.avatar.RWeapon != null)
            eactor.avatar.RWeapon.ChangeShader(shader);
    }

	/// <summary>
	/// Switches the avatar parts to alphaShader, then lets DoNpcAlpha move the _A material value
	/// toward alpha by speed per frame. A missing NPC returns before InitContext.
	/// </summary>
	public void NpcAlpha(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        curNpcId = (uint)args["id"].ToInt32();  // npc id
        npcAlphaSpeed = args["speed"].ToFloat(); // speed
        npcAlpha = args["alpha"].ToFloat();  // alpha -1.8f

        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

        // 改变shader
        ChangeShader(curNpc, alphaShader);

        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_ALPHA);
    }
    
    private bool DoNpcAlpha(float deltaTime)
    {
		// curNpc is looked up again only when it is null, so the actor chosen in NpcAlpha is kept
		// unless something cleared the field.
		if (null == curNpc)
		{
	        var objId = CurNpcObjId(curNpcId);
	        curNpc = MScene.Instance.Get(objId);
	        if (null == curNpc)
	        {
	            LUtil.LogError("call movie npc error!");
	            return (true);
	        }
		}
    	
        // The next value is blended from the body's current _A and written to every part that is
        // present. Example: _A 1.0, alpha -1.8 and speed 0.1 give 1.0 × 0.9 + (-1.8) × 0.1 = 0.72
        // on the first frame. The shot ends when the body's _A is within 0.05 of the target.
        float outAlpha = (curNpc.avatar.Body.render.material.GetFloat("_A") * (1.0f - npcAlphaSpeed)) + (npcAlpha * npcAlphaSpeed);
		if ((curNpc.avatar.Body != null) && (curNpc.avatar.Body.render != null)) curNpc.avatar.Body.render.material.SetFloat("_A", outAlpha);
		if ((curNpc.avatar.Head != null) && (curNpc.avatar.Head.render != null)) curNpc.avatar.Head.render.material.SetFloat("_A", outAlpha);
		if ((curNpc.avatar.LWeapon != null) && (curNpc.avatar.LWeapon.render != null)) curNpc.avatar.LWeapon.render.material.SetFloat("_A", outAlpha);
		if ((curNpc.avatar.RWeapon != null) && (curNpc.avatar.RWeapon.render != null)) curNpc.avatar.RWeapon.render.material.SetFloat("_A", outAlpha);
        float dist = Mathf.Abs(curNpc.avatar.Body.render.material.GetFloat("_A") - npcAlpha);
        if (dist <= ArrivedDist)
        {
            return (true);
        }
        else
            return (false);
    }

    // NPC跟随在角色身边
    public void NpcFollowRole(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        curNpcId      = (uint)args["id"].ToInt32();
        IMove moveType = (IMove)(args["moveType"].ToInt32() - 1);

		// roleForceIdle defaults to 1, which also stops the role; any other value leaves the
		// role's current action alone.
		int roleForceIdle = 1;
		if (args.Contains("roleForceIdle"))
			roleForceIdle = args["roleForceIdle"].ToInt32();

        var objId     = CurNpcObjId(curNpcId);
        curNpc        = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

        LUtil.Log("------------------------- npc follow role, force idle " + curNpcId);
        curNpc.ctrl.ForceIdle();
		if (roleForceIdle == 1)
        	MRole.Instance.eRole.ctrl.ForceIdle();

        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_FOLLOW_ROLE);

		// By default the NPC goes to a spot 1.6 units toward -x and +z from the role; a dir of 1
		// moves the spot to +2.5 on both axes. The destination is fixed from the role's position
		// at this moment and is not updated if the role moves.
		float followDistX = -1.6f;
		float followDistZ = 1.6f;
		
		if (args.Contains("dir"))
		{
			var flag = args["dir"].ToInt32();
			if (flag == 1)
			{
				followDistX = 2.5f;
				followDistZ = 2.5f;
			}
		}
		
		npcFollowRolePos = MRole.Instance.eRole.xform.position;
		npcFollowRolePos.x += followDistX;
		npcFollowRolePos.z += followDistZ;

        npcMoveOver = false;
        
        curNpc.ctrl.StartMoveTo(npcFollowRolePos, moveType, OnNpcStopMove);
    }
    
    /// <summary>
    /// After the walk ends, the NPC is turned toward where the role stands now, and curNpc is
    /// cleared.
    /// </summary>
    private bool DoNpcFollowRole(float deltaTime)
    {
        if (npcMoveOver)
        {
			if ((curNpc != null) && (curNpc.ctrl != null) && (MRole.Instance.eRole != null) && (MRole.Instance.eRole.xform != null))
			{
	            curNpc.ctrl.SetLookAt(MRole.Instance.eRole.xform.position);
			}
            
            curNpc = null;
            return (true);
        }
        else
            return (false);
    }

    // 隐藏或显示NPC
    public void NpcHide(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        curNpcId = (uint)args["id"].ToInt32();
        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }


        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_HIDE);

        curNpc.ctrl.ForceIdle();

        // The shift is relative and not tracked. A hide value of 1 lifts the NPC 20 units and any
        // other value lowers it 20, so two hides in a row leave it 40 units up. curPos follows the
        // transform.
        var flag = args["hide"].ToInt32();
        if (flag == 1)
        {
            //隐藏，y正方向移动
            curNpc.ctrl.xform.position = new Vector3(curNpc.ctrl.xform.position.x, curNpc.ctrl.xform.position.y + 20.0f, curNpc.ctrl.xform.position.z);
            curNpc.curPos = curNpc.ctrl.xform.position;
        }
        else
        {
            //显示，y负方向移动，对齐轴心
            curNpc.ctrl.xform.position = new Vector3(curNpc.ctrl.xform.position.x, curNpc.ctrl.xform.position.y - 20.0f, curNpc.ctrl.xform.position.z);
            curNpc.curPos = curNpc.ctrl.xform.position;
        }
    }

    private bool DoNpcHide(float deltaTime)
    {
        return (true);
    }

    // NPC终止跟随，让他跑到自己的路径上去
    public void NpcUnsetFollowId(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        curNpcId = (uint)args["id"].ToInt32();
        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

        // Clears the follow target by setting aiFollowId to 0 on the controller's actor.
        curNpc.ctrl.eActor.aiFollowId = 0;

        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_UNSET_FOLLOW_ID);
    }

    private bool DoNpcUnsetFollowId(float deltaTime)
    {
        return (true);
    }

    // 强制NPC站立
    public void NpcForceIdle(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
		curNpcId = (uint)args["id"].ToInt32();
		var objId = CurNpcObjId(curNpcId);
		curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }
		
		curNpc.ctrl.ForceIdle();

        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_FORCE_IDLE);
    }

    private bool DoNpcForceIdle(float deltaTime)
    {
        return (true);
    }

    // NPC/怪物死亡
    public void NpcDie(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        curNpcId = (uint)args["id"].ToInt32();
        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

		// Plays the death animation with URelive.Revive and waits dura seconds. A missing NPC
		// returns before InitContext.
		npcDieTime = 0.0f;
		npcDieNeedTime = args["dura"].ToFloat();
		
        curNpc.ctrl.PlayDie(URelive.Revive);

        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_DIE);
    }
    
    private bool DoNpcDie(float deltaTime)
    {
		npcDieTime += deltaTime;
        return (npcDieTime >= npcDieNeedTime);
    }

    // NPC朝向角色
    public void NpcFaceTo(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        curNpcId = (uint)args["id"].ToInt32();
        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

        curNpc.ctrl.ForceIdle();

        // Transform.LookAt aims the NPC's forward axis at the role's transform, height difference
        // included, after forcing the NPC idle.
        curNpc.ctrl.xform.LookAt(MRole.Instance.eRole.ctrl.xform);

        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_FACE_TO);
    }

    private bool DoNpcFaceTo(float deltaTime)
    {
        return (true);
    }

    // 暂停
    public void Pause(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // dura takes precedence over stop_frame. With neither key, or with both at 0, the shot
        // ends on its first poll.
        pausePass = 0.0f;
        pauseDura = 0.0f;

        pauseFrame = 0;
        pauseFramePass = 0;

        if (args.Contains("dura"))
        {
            pauseDura = args["dura"].ToFloat();
        }

        if (args.Contains("stop_frame"))
        {
            pauseFrame = args["stop_frame"].ToUInt32();
        }

        InitContext(callback, callbackArg, ECsvMovie.ShotType.PAUSE);
    }
    
    private bool DoPause(float deltaTime)
    {

        if (pauseDura > 0.0f)
        {
            pausePass += deltaTime;
            if (pausePass >= pauseDura)
                return (true);
            else
                return (false);
        }
        else if (pauseFrame != 0)
        {
            // Frame mode counts polled frames. Example: a stop_frame of 3 returns false on the
            // first two polls and true on the third.
            pauseFramePass++;
            if (pauseFramePass >= pauseFrame)
                return (true);
            else
                return (false);
        }
        else
            return (true);
        
    }

    // 镜头打开关闭
    private void InitCameraFactor(float speed)
    {
        // Resets the factors that LUtil.RefreshCameraFactor advances each frame and stores the
        // shot speed. Every interpolating camera shot calls this, and they all share these fields.
        deltaFactor = 0.0f;
        moveFactor = 0.0f;
        cameraSpeed = speed;
    }

    public void CameraOpen(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // An is_open value of 1 enables the main camera; anything else disables it.
        int isOpen = args["is_open"].ToInt32();
        if (isOpen == 1)
            Camera.main.enabled = true;
        else
            Camera.main.enabled = false;

        InitContext(callback, callbackArg, ECsvMovie.ShotType.CAMERA_OPEN);
    }

    private bool DoCameraOpen(float deltaTime)
    {
        return (true);
    }

    // 镜头手动更新开关
    public void CameraSetUpdate(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // An autoUpdate value of 1 turns the role camera's automatic update on; anything else
        // turns it off.
        int autoUpdate = args["autoUpdate"].ToInt32();
        if (autoUpdate == 1)
            roleCamera.autoUpdate = true;
        else
            roleCamera.autoUpdate = false;

        InitContext(callback, callbackArg, ECsvMovie.ShotType.CAMERA_SET_UPDATE);
    }

    private bool DoCameraSetUpdate(float deltaTime)
    {
        return (true);
    }

    // 镜头移动
    public static JsonData MakeCameraMoveParam(Vector3 to, Vector3 lookAt, float speed, UIRoleCamera.CameraState cameraState)
    {
        // Writes the keys CameraMove reads: speed, look, to, and endState as the integer state.
        // Leaving out rot, constSpeed and blur gives an eased move with no blur.
        JsonData parm = new JsonData();

        parm["act"] = Enum.GetName(typeof(ECsvMovie.ShotType), ECsvMovie.ShotType.CAMERA_MOVE);
        parm["speed"] = speed;

        parm["look"] = new JsonData();
        parm["look"]["x"] = lookAt.x;
        parm["look"]["y"] = lookAt.y;
        parm["look"]["z"] = lookAt.z;

        parm["to"] = new JsonData();
        parm["to"]["x"] = to.x;
        parm["to"]["y"] = to.y;
        parm["to"]["z"] = to.z;

        parm["endState"] = (int)cameraState;

        return (parm);
    }

    public static UIMoviePlayer.MovieShot MakeCameraMoveShot(Vector3 to, Vector3 lookAt, float speed = DefaultSpeed, UIRoleCamera.CameraState cameraState = UIRoleCamera.CameraState.MANUAL)
    {
        JsonData parm = MakeCameraMoveParam(to, lookAt, speed, cameraState);

        return new UIMoviePlayer.MovieShot(effectFuns[(int)ECsvMovie.ShotType.CAMERA_MOVE].shotStart, parm, ECsvMovie.ShotType.CAMERA_MOVE);
    }

    private static UIMoviePlayer.MovieShot MakeCameraInvertMoveShot(JsonData args)
    {
        // Heads back to the camera's last recorded position and look-at point as they are when
        // this is called, at the original shot's speed, ending in MANUAL.
        return MakeCameraMoveShot(roleCamera.lastCameraPos, roleCamera.lastCameraLookAt, args["speed"].ToFloat(), UIRoleCamera.CameraState.MANUAL);
    }

    /// <summary>
    /// Private, yet reachable as the CAMERA_MOVE start delegate and called directly by
    /// SET_CAMERA_STATE and the two NPC camera shots. A rot value turns the camera at once, before
    /// any movement.
    /// </summary>
    private void CameraMove(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        moveToLookAtPos = Vector3.zero;
        moveToRotPos = Vector3.zero;
        moveToPos = new Vector3(args["to"]["x"].ToFloat(), args["to"]["y"].ToFloat(), args["to"]["z"].ToFloat());
        // A look of (0,0,0) and an absent look behave the same: moveToLookAtPos stays zero and
        // DoCameraMove skips the look-at blend.
        if (args.Contains("look"))
            moveToLookAtPos = new Vector3(args["look"]["x"].ToFloat(), args["look"]["y"].ToFloat(), args["look"]["z"].ToFloat());

        if (args.Contains("rot")){
            moveToRotPos = new Vector3(args["rot"]["x"].ToFloat(), args["rot"]["y"].ToFloat(), args["rot"]["z"].ToFloat());
            roleCamera.xform.Rotate(moveToRotPos);
        }

        // 镜头匀速移动
        cameraConstSpeedMove = false;
        int constSpeed = 0;
        if (args.Contains("constSpeed"))
            constSpeed = args["constSpeed"].ToInt32();
        if (constSpeed == 1)
            cameraConstSpeedMove = true;

        // 镜头景深
        cameraMotionBlur = 0;
        if (args.Contains("blur"))
            cameraMotionBlur = (uint)args["blur"].ToInt32();

        // 镜头停止以后转换的状态
        if (args.Contains("endState"))
            cameraStateToSet = (UIRoleCamera.CameraState)args["endState"].ToInt32();
        else
            cameraStateToSet = UIRoleCamera.CameraState.MANUAL;

        InitContext(callback, callbackArg, ECsvMovie.ShotType.CAMERA_MOVE);
        InitCameraFactor(args["speed"].ToFloat());

        // Blur opened here is closed by DoCameraMove on arrival.
        if (cameraMotionBlur != 0)
            roleCamera.OpenBlur();
    }
    
    private bool DoCameraMove(float deltaTime)
    {
		// Makes no progress while Main is paused. Constant mode moves speed units per second, so a
		// speed of 5 covers 10 units in 2 seconds. Eased mode blends by the factor that
		// RefreshCameraFactor returns.
		if (Main.Instance.IsPause) return (false);

        if (cameraConstSpeedMove) {
            // The new position is written both to localPosition and to lastCameraPos, which the
            // reverse-move maker later reads.
            roleCamera.xform.localPosition = roleCamera.lastCameraPos = Vector3.MoveTowards(roleCamera.xform.position, moveToPos, cameraSpeed * deltaTime);
        }
        else{
            moveFactor = LUtil.RefreshCameraFactor(deltaTime, ref deltaFactor, cameraSpeed);
            roleCamera.xform.localPosition = roleCamera.lastCameraPos = (roleCamera.xform.position * (1.0f - moveFactor)) + (moveToPos * moveFactor);
        }

		if (moveToLookAtPos != Vector3.zero)
		{
			// The look-at point is slerped by twice the move factor, and the camera is re-aimed
			// every frame.
			roleCamera.lastCameraLookAt = Vector3.Slerp(roleCamera.lastCameraLookAt, moveToLookAtPos, moveFactor * 2.0f);

			roleCamera.xform.LookAt(roleCamera.lastCameraLookAt);
		}

        Vector3 outDist = roleCamera.xform.position - moveToPos;
        // On arrival, blur opened by this shot is closed and the camera switches to endState,
        // which is MANUAL by default.
        if (outDist.magnitude < ArrivedDist)
        {
            if (cameraMotionBlur != 0)
                roleCamera.CloseBlur();

            MRole.Instance.camera.SetCameraState(cameraStateToSet);

            return (true);
        }
        else
            return (false);
    }

    // 镜头朝向
    public static UIMoviePlayer.MovieShot MakeCameraLookAtShot(Vector3 lookAt, float speed = DefaultSpeed)
    {
        // Builds a CAMERA_LOOK_AT shot in code; only speed and look are written, which is all
        // CameraLookAt reads.
        JsonData parm = new JsonData();

        parm["act"] = Enum.GetName(typeof(ECsvMovie.ShotType), ECsvMovie.ShotType.CAMERA_LOOK_AT);
        parm["speed"] = speed;

        parm["look"] = new JsonData();
        parm["look"]["x"] = lookAt.x;
        parm["look"]["y"] = lookAt.y;
        parm["look"]["z"] = lookAt.z;

        return new UIMoviePlayer.MovieShot(effectFuns[(int)ECsvMovie.ShotType.CAMERA_LOOK_AT].shotStart, parm, ECsvMovie.ShotType.CAMERA_LOOK_AT);
    }

    public static UIMoviePlayer.MovieShot MakeCameraInvertLookAtShot(JsonData args)
    {
        // Turns back to the camera's last recorded look-at point at the original speed.
        return MakeCameraLookAtShot(roleCamera.lastCameraLookAt, args["speed"].ToFloat());
    }

    public void CameraLookAt(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        lookAtTo = new Vector3(args["look"]["x"].ToFloat(), args["look"]["y"].ToFloat(), args["look"]["z"].ToFloat());
        
        InitContext(callback, callbackArg, ECsvMovie.ShotType.CAMERA_LOOK_AT);
        InitCameraFactor(args["speed"].ToFloat());
    }

    private bool DoCameraLookAt(float deltaTime)
    {
        
        // Only lastCameraLookAt is blended here; this method does not turn the transform itself.
        // The shot ends within 0.05 of the target.
        moveFactor = LUtil.RefreshCameraFactor(deltaTime, ref deltaFactor, cameraSpeed);
        roleCamera.lastCameraLookAt = Vector3.Slerp(roleCamera.lastCameraLookAt, lookAtTo, moveFactor * 2.0f);

        if ((roleCamera.lastCameraLookAt - lookAtTo).magnitude < ArrivedDist)
            return (true);
        else
            return (false);
    }

    // 镜头旋转
    public static UIMoviePlayer.MovieShot MakeCameraRotateShot(float angle, float speed)
    {
        // Writes only angle and speed into the parameter block.
        JsonData parm = new JsonData();

        parm["act"] = Enum.GetName(typeof(ECsvMovie.ShotType), ECsvMovie.ShotType.CAMERA_ROTATE);
        parm["angle"] = angle;
        parm["speed"] = speed;

        return new UIMoviePlayer.MovieShot(effectFuns[(int)ECsvMovie.ShotType.CAMERA_ROTATE].shotStart, parm, ECsvMovie.ShotType.CAMERA_ROTATE);
    }

    private static UIMoviePlayer.MovieShot MakeCameraInvertRotateShot(JsonData args)
    {
        // Same speed, negated angle: a 30-degree turn is undone by a -30-degree one.
        return MakeCameraRotateShot(-args["angle"].ToFloat(), args["speed"].ToFloat());
    }

    public void CameraRotate(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        totalAngle = 0.0f;
        rotateAngle = args["angle"].ToFloat();
        // An axis value of 1 rotates about x, 2 about y, and any other value about z.
        cameraRotateAxis = args["axis"].ToInt32();

		// 就算角度很小也继续执行(导演要的效果)
        InitContext(callback, callbackArg, ECsvMovie.ShotType.CAMERA_ROTATE);
        InitCameraFactor(args["speed"].ToFloat());

		// 镜头匀速移动
		cameraConstSpeedMove = false;
		int constSpeed = 0;
		if (args.Contains("constSpeed"))
			constSpeed = args["constSpeed"].ToInt32();
		if (constSpeed == 1)
			cameraConstSpeedMove = true;
    }
    
    private bool DoCameraRotate(float deltaTime)
    {
        float dist = 0.0f;

		if (cameraConstSpeedMove)
		{
	        moveFactor = LUtil.RefreshCameraFactor(deltaTime, ref deltaFactor, cameraSpeed);
	        // Each frame applies an increment, not a target. SmoothStep(0, angle, t) equals angle
	        // × (3t² − 2t³) with t clamped to 0..1, so for an angle of 90 and a t of 0.5 the frame
	        // adds 45 degrees. The increments add up in totalAngle.
	        dist = Mathf.SmoothStep(0, rotateAngle, moveFactor);
		}
		else
		{
	        moveFactor = LUtil.RefreshCameraFactor(deltaTime, ref deltaFactor, cameraSpeed);
	        dist = Mathf.SmoothStep(0, rotateAngle, moveFactor);
		}
		

        if (cameraRotateAxis == 1)
            roleCamera.xform.Rotate(dist, 0, 0);
        else if (cameraRotateAxis == 2)
            roleCamera.xform.Rotate(0, dist, 0);
        else
            roleCamera.xform.Rotate(0, 0, dist);

        totalAngle += dist;
        
        // Ends within 0.05 of the angle, or once totalAngle passes it in the angle's direction, so
        // the last step can overshoot. A negative angle is checked with <=.
        double offsetAngle = Math.Abs(totalAngle - rotateAngle);

        // 浮点数不能直接判等，所以限制在允许值
        if (offsetAngle <= ArrivedDist)
            return (true);
        if ((rotateAngle >= 0) && (totalAngle >= rotateAngle))
            return (true);
        if ((rotateAngle < 0) && (totalAngle <= rotateAngle))
            return (true);

        return (false);
    }

    // 围着一个点转的镜头旋转
    public static UIMoviePlayer.MovieShot MakeCameraAroudShot(float angle, Vector3 aroudPos, float speed)
    {
        // Writes angle, speed and the orbit centre under look.
        JsonData parm = new JsonData();

        parm["act"] = Enum.GetName(typeof(ECsvMovie.ShotType), ECsvMovie.ShotType.CAMERA_AROUD);
        parm["angle"] = angle;
        parm["speed"] = speed;

        parm["look"] = new JsonData();
        parm["look"]["x"] = aroudPos.x;
        parm["look"]["y"] = aroudPos.y;
        parm["look"]["z"] = aroudPos.z;

        return new UIMoviePlayer.MovieShot(effectFuns[(int)ECsvMovie.ShotType.CAMERA_AROUD].shotStart, parm, ECsvMovie.ShotType.CAMERA_AROUD);
    }

    private static UIMoviePlayer.MovieShot MakeCameraInvertAroudShot(JsonData args)
    {
        Vector3 aroudPos = new Vector3(args["look"]["x"].ToFloat(), args["look"]["y"].ToFloat(), args["look"]["z"].ToFloat());

        // Same centre and speed with the angle negated.
        return MakeCameraAroudShot(-args["angle"].ToFloat(), aroudPos, args["speed"].ToFloat());
    }

    public void CameraAroud(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {

        // The orbit centre is stored in moveToLookAtPos, the same field that camera moves use for
        // their look target.
        Vector3 aroudPos = new Vector3(args["look"]["x"].ToFloat(), args["look"]["y"].ToFloat(), args["look"]["z"].ToFloat());
        float angle = args["angle"].ToFloat();
        float speed = args["speed"].ToFloat();

        totalAngle = 0.0f;
        rotateAngle = angle;
        moveToLookAtPos = aroudPos;

        InitContext(callback, callbackArg, ECsvMovie.ShotType.CAMERA_AROUD);
        InitCameraFactor(speed);
    }
    
    private bool DoCameraAroud(float deltaTime)
    {
        moveFactor = LUtil.RefreshCameraFactor(deltaTime, ref deltaFactor, cameraSpeed);
        // The step uses deltaTime × speed as t, not moveFactor. Example: angle 180, speed 1 and
        // 0.02 s frames give t = 0.02 and about 180 × 0.001184 ≈ 0.21 degrees per frame. The
        // camera orbits around world up through the centre and is re-aimed at it.
        float dist = Mathf.SmoothStep(0, rotateAngle, deltaTime * cameraSpeed);

        roleCamera.xform.RotateAround(moveToLookAtPos, Vector3.up, dist);
        roleCamera.xform.LookAt(moveToLookAtPos);

        totalAngle += dist;

        double offsetAngle = Math.Abs(totalAngle - rotateAngle);

        // 浮点数不能直接判等，所以限制在允许值
        if (offsetAngle <= ArrivedDist)
            return (true);
        if ((rotateAngle >= 0) && (totalAngle >= rotateAngle))
            return (true);
        if ((rotateAngle < 0) && (totalAngle <= rotateAngle))
            return (true);

        return (false);
    }

    // 设置模糊开关
    public void CameraSetBlur(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // A blur value of 0 closes the blur; any other value opens it.
        var blur = args["blur"].ToInt32();
        if (blur == 0)
            MRole.Instance.camera.CloseBlur();
        else
            MRole.Instance.camera.OpenBlur();

        InitContext(callback, callbackArg, ECsvMovie.ShotType.CAMERA_SET_BLUR);
    }

    private bool DoCameraSetBlur(float deltaTime)
    {
        return (true);
    }

    // 镜头距离
    public void CameraZoom(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        float dist = args["dist"].ToFloat();

        // Sets both distance and battleDistance to dist at once; the shot ends on its first poll.
        MRole.Instance.camera.distance = MRole.Instance.camera.battleDistance = dist;

        InitContext(callback, callbackArg, ECsvMovie.ShotType.CAMERA_ZOOM);
    }

    private bool DoCameraZoom(float deltaTime)
    {
        return (true);
    }

    // 镜头动画播放
    public void PlayCameraMovie(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // Hands the main camera to its Animator: the role camera script is disabled and the named
        // state is played. The shot ends only after CameraMovieOver is called.
        cameraMoviePlayOver = false;
        cameraMovieBlur = false;

        cameraAnimName = args["anim"].ToString();

        // The Animator is fetched by type name once and cached; ClearCameraAnim drops the cache.
        if (cameraAnim == null)
            cameraAnim = Camera.main.gameObject.GetComponent("Animator") as Animator;

        if (args.Contains("blur"))
            cameraMovieBlur = (args["blur"].ToInt32() == 1) ? true : false;

        if (cameraMovieBlur)
            roleCamera.OpenBlur();

        roleCamera.enabled = false;
        cameraAnim.enabled = true;
        cameraAnim.Play(cameraAnimName);

        InitContext(callback, callbackArg, ECsvMovie.ShotType.PLAY_CAMERA_MOVIE);
    }

    private void ClearCameraAnim()
    {
        if (cameraAnim != null)
        {
            cameraAnim.enabled = false;
            cameraAnim = null;
        }
    }

    /// <summary>
    /// Disables the Animator, gives control back to the role camera, and puts it in place with
    /// SetRightPos. It also closes the blur if this shot opened it, then forces a garbage
    /// collection.
    /// </summary>
    public void CameraMovieOver()
    {
        ClearCameraAnim();
        cameraMoviePlayOver = true;
        roleCamera.enabled = true;
        roleCamera.SetRightPos();

        if (cameraMovieBlur)
            roleCamera.CloseBlur();

        System.GC.Collect();
    }

    private bool DoPlayCameraMovie(float deltaTime)
    {
        if (cameraMoviePlayOver)
        {
            return (true);
        }
        else
            return (false);
    }
    
    // 播放NPC动画
    public void SetNpcMovie(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // npcMovieOver is set to true before the lookup and to false once the NPC is attached. A
        // missing NPC returns before InitContext.
        npcMovieOver = true;

        curNpcId = (uint)args["id"].ToInt32();
        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

        if (npcMovieObj == null)
        {
            // The scene object named NpcMovie is found once and reused. Parenting the NPC under it
            // makes the NPC follow that object's animated transform.
            npcMovieObj = GameObject.Find("NpcMovie");
        }

        curNpc.ctrl.transform.parent = npcMovieObj.transform;

        npcMovieOver = false;

        npcAnim = npcMovieObj.GetComponent<Animator>() as Animator;
        npcAnim.enabled = true;

        var animName = args["anim"].ToString();
        npcAnim.Play(animName);

        InitContext(callback, callbackArg, ECsvMovie.ShotType.SET_NPC_MOVIE);
    }

    private void ClearNpcMovie()
    {
        if (npcAnim != null)
        {
            npcAnim.enabled = false;
            npcAnim = null;
        }
    }

    /// <summary>
    /// Un-parents the NPC found from curNpcId, so curNpcId must still hold the movie's NPC when
    /// this is called.
    /// </summary>
    public void NpcMovieOver()
    {
        ClearNpcMovie();

        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        curNpc.ctrl.transform.parent = null;

        npcMovieOver = true;
    }

    private bool DoSetNpcMovie(float deltaTime)
    {
        return (npcMovieOver);
    }

    // 屏幕水波
    public void ScreenRipple(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // Only startInActor produces a ripple. ROLE_ACTOR_ID uses the role's position; any other
        // id uses curNpcId as left by an earlier NPC shot. A missing target leaves the screen
        // point at (0,0), and only x and y are passed on.
        InitContext(callback, callbackArg, ECsvMovie.ShotType.RIPPLE);

        Vector3 xyz = Vector3.zero;

        // 临时获取RoleId
        if ((args != null) && (args.Contains("startInActor")))
        {
            var id = args["startInActor"].ToInt32();
            if (id == ROLE_ACTOR_ID)
            {
                if ((MRole.Instance.eRole != null) && (MRole.Instance.eRole.xform != null))
                {
                    xyz = Camera.main.WorldToScreenPoint(MRole.Instance.eRole.xform.position);
                }
            }
            else
            {
                var objId = CurNpcObjId(curNpcId);
                curNpc = MScene.Instance.Get(objId);
                if ((curNpc != null) && (curNpc.xform != null))
                {
                    xyz = Camera.main.WorldToScreenPoint(curNpc.xform.position);
                }
            }

            Ripple.Play(new Vector2(xyz.x, xyz.y), 1.0f, 0.06f, null);
        }
    }

    private bool DoScreenRipple(float deltaTime)
    {
        return (true);
    }

    // 设置物体显示或隐藏
    public void ShowObject(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
        // Hidden objects are kept in hideObjs by name because GameObject.Find does not return
        // inactive objects. A show value of 1 therefore reactivates only objects hidden through
        // this shot.
        var name = args["name"].ToString();
        int showFlag = args["show"].ToInt32();

        GameObject showObj;
        if (showFlag == 1)
        {
            if (hideObjs.ContainsKey(name))
            {
                showObj = hideObjs[name];
                showObj.SetActive(true);
                hideObjs.Remove(name);
            }           
        }
        else
        {
            showObj = GameObject.Find(name);
            // A name that is not found returns before InitContext; showing an unknown name still
            // completes.
            if (showObj == null)
                return;
            hideObjs[name] = showObj;
            showObj.SetActive(false);
        }

        InitContext(callback, callbackArg, ECsvMovie.ShotType.SHOW_OBJECT);
    }

    private bool DoShowObject(float deltaTime)
    {
        return (true);
    }

    // 角色镜头状态转换
    public static JsonData MakeSetCameraStateParam(UIRoleCamera.CameraState cameraState)
    {
        // Produces the parameter block SetCameraState reads, holding the target state as an
        // integer.
        JsonData parm = new JsonData();

        parm["act"] = Enum.GetName(typeof(ECsvMovie.ShotType), ECsvMovie.ShotType.SET_CAMERA_STATE);
        parm["state"] = (int)cameraState;

        return (parm);
    }

    public static UIMoviePlayer.MovieShot MakeSetCameraStateShot(UIRoleCamera.CameraState cameraState)
    {
        JsonData parm = MakeSetCameraStateParam(cameraState);

        return new UIMoviePlayer.MovieShot(effectFuns[(int)ECsvMovie.ShotType.SET_CAMERA_STATE].shotStart, parm, ECsvMovie.ShotType.SET_CAMERA_STATE);
    }

    public void SetCameraState(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // Asks the role camera where the state places it and what it looks at, then runs a
        // CAMERA_MOVE there whose endState is that state, so the switch happens on arrival.
        // CameraMove calls InitContext, so the active type is CAMERA_MOVE.
        UIRoleCamera.CameraState cameraState = (UIRoleCamera.CameraState)args["state"].ToInt32();

        float speed = DefaultSpeed;
        if (args.Contains("speed"))
            speed = args["speed"].ToFloat();

        Vector3 to = Vector3.zero;
        Vector3 lookAt = Vector3.zero;
        MRole.Instance.camera.GetCameraNextPos(cameraState, out to, out lookAt);
        JsonData shotParm = MakeCameraMoveParam(to, lookAt, speed, cameraState);
        CameraMove(shotParm, callback, callbackArg);
    }

    // review 镜头切换
    public void Montage(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // pos turns on the camera jump, and look and rot refine it. follow_role replaces pos and
        // look with the follow view from the role camera.
        needSetCamera = false;
        montageCameraLook = Vector3.zero;
        montageCameraRot = Vector3.zero;

        if (args.Contains("pos"))
        {
            montageCameraPos = new Vector3(args["pos"]["x"].ToFloat(), args["pos"]["y"].ToFloat(), args["pos"]["z"].ToFloat());
            needSetCamera = true;
        }

        if (args.Contains("look"))
        {
            montageCameraLook = new Vector3(args["look"]["x"].ToFloat(), args["look"]["y"].ToFloat(), args["look"]["z"].ToFloat());
        }

        if (args.Contains("rot"))
        {
            montageCameraRot = new Vector3(args["rot"]["x"].ToFloat(), args["rot"]["y"].ToFloat(), args["rot"]["z"].ToFloat());
        }

        // 必须是使用镜头跟随方案
        if (args.Contains("follow_role"))
        {
            MRole.Instance.camera.GetOverLookFollowPos(out montageCameraPos, out montageCameraLook);
            needSetCamera = true;
        }

        montagePass = 0.0f;
        cameraMontageOk = false;
        InitContext(callback, callbackArg, ECsvMovie.ShotType.MONTAGE);

		// The dark overlay starts now; the camera jump waits for montageSetCameraTime.
		UISceneDarkOrWhite.Instance.Show(UISceneDarkOrWhite.ShowType.DarkIcon, args["id"].ToInt32());
	}
	
	private bool DoMontage(float deltaTime)
	{
	    // At montageSetCameraTime, a montage with no camera target ends at once. With a target,
	    // the camera is placed once and the shot then lasts until the overlay's showOver. showOver
	    // is returned on every frame, including those before that time, so an overlay that ends
	    // earlier ends the shot before the camera is placed.
	    montagePass += deltaTime;
	    if (!cameraMontageOk)
	    {
	        if (montagePass >= montageSetCameraTime)
	        {
	            if (needSetCamera)
	            {
	                if (montageCameraLook != Vector3.zero)
	                {
	                    // SetPos会清空位置三个，所以这里要做对调
	                    roleCamera.lastCameraPos = roleCamera.xform.position = montageCameraPos;
	                    roleCamera.lastCameraLookAt = montageCameraLook;
	                    roleCamera.SetPos(roleCamera.lastCameraPos, roleCamera.lastCameraLookAt);
	                }
	
	                // rot is applied after look, so when both are set, the Euler angles replace
	                // the orientation that SetPos gave.
	                if (montageCameraRot != Vector3.zero)
	                {
	                    roleCamera.xform.position = montageCameraPos;
	                    roleCamera.xform.eulerAngles = montageCameraRot;
	                }
	
	                cameraMontageOk = true;
	            }
	            else
	                return (true);
	        }
	    }
	
	    return UISceneDarkOrWhite.Instance.showOver;
	}

    public void CameraLookAtNpc(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        curNpcId = (uint)args["id"].ToInt32();
        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }

        // Puts the camera 6 units ahead of the NPC along its forward axis and 2.6 up, looking at a
        // point 2.6 above the NPC. Example: an NPC at (10,0,10) facing +z gives to (10,2.6,16) and
        // look (10,2.6,10).
        Vector3 xyz = curNpc.ctrl.xform.position;
        xyz.y += 2.6f;
        float speed = DefaultSpeed;
        UIRoleCamera.CameraState cameraState = UIRoleCamera.CameraState.MANUAL;
        Vector3 to = curNpc.ctrl.xform.position + curNpc.ctrl.xform.forward * 6;
        to.y += 2.6f;
        JsonData shotParm = MakeCameraMoveParam(to, xyz, speed, cameraState);
        CameraMove(shotParm, callback, callbackArg);

        // Calling InitContext again after CameraMove switches the active type to this shot's type,
        // whose run step in Init is also DoCameraMove.
        InitContext(callback, callbackArg, ECsvMovie.ShotType.CAMERA_LOOK_AT_NPC);
    }

    private bool DoCameraLookAtNpc(float deltaTime)
    {
        return (true);
    }

	/// <summary>
	/// The camera position and look target come from GetCameraCloseUpPos for the NPC's transform.
	/// The move uses the speed from args and ends in MANUAL.
	/// </summary>
	public void CameraCloseUpNpc(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
        curNpcId = (uint)args["id"].ToInt32();
        var objId = CurNpcObjId(curNpcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call movie npc error!");
            return;
        }
	    
        float speed = args["speed"].ToFloat();

	    Vector3 to = Vector3.zero, lookAt = Vector3.zero;
        MRole.Instance.camera.GetCameraCloseUpPos(curNpc.xform, out  to, out lookAt);

        UIRoleCamera.CameraState cameraState = UIRoleCamera.CameraState.MANUAL;
        JsonData shotParm = MakeCameraMoveParam(to, lookAt, speed, cameraState);
        CameraMove(shotParm, callback, callbackArg);

        InitContext(callback, callbackArg, ECsvMovie.ShotType.CAMERA_CLOSE_UP_NPC);
    }

    // 角色自动攻击
    public void RoleAutoAttack(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
		// An auto value of 0 turns auto attack off; any other value turns it on.
		int isAuto = args["auto"].ToInt32();
		MRole.Instance.eRole.ctrl.IsAutoAttack = (isAuto == 0) ? false : true;

        InitContext(callback, callbackArg, ECsvMovie.ShotType.ROLE_AUTO_ATTACK);
	}

	private bool DoRoleAutoAttack(float deltaTime)
    {
		return (true);
	}

    // 剧情框出现
    private bool frame_add_over = false;
    /// <summary>
    /// Shows the top and bottom black edges; the shot ends when the tween callback sets
    /// frame_add_over.
    /// </summary>
    public void FrameAdd(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.FRAME_ADD);

        frame_add_over = false;
        UIBlackEdge.Instance.Show(UIBlackEdge.BlackEdgeSide.TopBottom, 21, OnFrameAddOver);
    }

    private void OnFrameAddOver(UITweener tween, object arg)
    {
        frame_add_over = true;
    }

    private bool DoFrameAdd(float deltaTime)
    {
        return (frame_add_over);
    }

    // 剧情框消失
    private bool frame_del_over = false;
    /// <summary>
    /// Hides the black edges; the shot ends when the tween callback sets frame_del_over.
    /// </summary>
    public void FrameDel(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.FRAME_DEL);

        frame_del_over = false;
        UIBlackEdge.Instance.Hide(22, OnFrameDelOver);
    }

    private void OnFrameDelOver(UITweener tween, object arg)
    {
        frame_del_over = true;
    }

    private bool DoFrameDel(float deltaTime)
    {
        return (frame_del_over);
    }

    // 暂停所有AI
    public void PauseAI(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.PAUSE_AI);

        // A flag of 0 pauses every AI and clears the role's action cache; any other value resumes
        // them.
        var pause = args["flag"].ToInt32();
        if (pause == 0)
        {
            // 停止
            CAI.Instance.PauseAll(true);
            MRole.Instance.eRole.ctrl.ClearActionCache();
        }
        else
        {
            // 恢复
            CAI.Instance.PauseAll(false);
        }
    }

    private bool DoPauseAI(float deltaTime)
    {
        return (true);
    }

    // 加buff
    public void AddBuff(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.ADD_BUFF);

        // ids is a JSON array of buff ids, sent for the role in one request; an empty array sends
        // an empty list.
        var buffIds = args["ids"];

        List<uint> ids = new List<uint>();
        for (int i = 0, endi = buffIds.Count; i < endi; ++i)
        {
            uint id = (uint)buffIds[i].ToInt32();
            ids.Add(id);
        }

        CFight.Instance.ReqAddBuff(MRole.Instance.eRole, ids);
    }

    private bool DoAddBuff(float deltaTime)
    {
        return (true);
    }

	// 电影自动移除战斗界面
	public void MovieAutoHideBattleUi(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
		// An auto value of 1 enables the flag and anything else disables it; the value is stored
		// on the current movie player. The next four shots follow the same pattern for their own
		// flags.
		InitContext(callback, callbackArg, ECsvMovie.ShotType.MOVIE_AUTO_HIDE_BATTLE_UI);

		var auto = args["auto"].ToInt32();
		if (auto == 1)
			CMovie.Instance.GetPlayer().SetAutoHideBattleUI(true);
		else
			CMovie.Instance.GetPlayer().SetAutoHideBattleUI(false);
    }

    private bool DoMovieAutoHideBattleUi(float deltaTime)
    {
        return (true);
    }

	// 电影自动恢复战斗页面
	public void MovieAutoRestoreBattleUi(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
		InitContext(callback, callbackArg, ECsvMovie.ShotType.MOVIE_AUTO_RESTORE_BATTLE_UI);

		var auto = args["auto"].ToInt32();
		if (auto == 1)
			CMovie.Instance.GetPlayer().SetAutoRestoreBattleUI(true);
		else
			CMovie.Instance.GetPlayer().SetAutoRestoreBattleUI(false);
    }

    private bool DoMovieAutoRestoreBattleUi(float deltaTime)
    {
        return (true);
    }

	// 电影自动恢复AI
	public void MovieAutoRestoreAi(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
		InitContext(callback, callbackArg, ECsvMovie.ShotType.MOVIE_AUTO_RESTORE_AI);

		var auto = args["auto"].ToInt32();
		if (auto == 1)
			CMovie.Instance.GetPlayer().SetAutoRestoreAi(true);
		else
			CMovie.Instance.GetPlayer().SetAutoRestoreAi(false);
    }

    private bool DoMovieAutoResoreAi(float deltaTime)
    {
        return (true);
    }

	// 电影自动恢复Hp
	public void MovieAutoRestoreHp(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
		InitContext(callback, callbackArg, ECsvMovie.ShotType.MOVIE_AUTO_RESTORE_HP);

		var auto = args["auto"].ToInt32();
		if (auto == 1)
			CMovie.Instance.GetPlayer().SetAutoRestoreHp(true);
		else
			CMovie.Instance.GetPlayer().SetAutoRestoreHp(false);
    }

    private bool DoMovieAutoRestoreHp(float deltaTime)
    {
        return (true);
    }

	// 电影自动屏蔽用户输入
	public void MovieAutoDisableInput(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
		InitContext(callback, callbackArg, ECsvMovie.ShotType.MOVIE_AUTO_DISABLE_INPUT);

		var auto = args["auto"].ToInt32();
		
		if (auto == 1)
			CMovie.Instance.GetPlayer().SetAutoDisableInput(true);
		else
			CMovie.Instance.GetPlayer().SetAutoDisableInput(false);
    }

    private bool DoMovieAutoDisableInput(float deltaTime)
    {
        return (true);
    }

    // 场景里的对话，但是是临时插入的
    public void ShowSceneTips(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
		InitContext(callback, callbackArg, ECsvMovie.ShotType.SHOW_SCENE_TIPS);

		var id = args["id"].ToInt32();
		// Looks up the text by integer id in the string table and shows it as a scene tip.
		var con = MCsv.Instance.StrByIntId(id, null);
		UIMain.Instance.ShowSceneTips(con);
    }

    private bool DoShowSceneTips(float deltaTime)
    {
        return (true);
    }

    // 摧毁场景对话
    public void DestroySceneTips(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.DESTROY_SCENE_TIPS);

        UIMain.Instance.DestorySceneTips();
    }

    private bool DoDestroySceneTips(float deltaTime)
    {
        return (true);
    }

    // 临时生成怪物
    public void SpawnMonster(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.SPAWN_MONSTER);

        // Requests monster spawning with true and ends on the first poll; args are not read.
        CFight.Instance.ReqSpawnMonster(true);
    }
    
    private bool DoSpawnMonster(float deltaTime)
    {
        return (true);
    }

    // npc施放技能
    public void NpcCastSkill(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // Reads npc_id rather than id and leaves curNpcId unchanged. InitContext runs first, so a
        // missing NPC still waits delay seconds before the shot ends.
        InitContext(callback, callbackArg, ECsvMovie.ShotType.NPC_CAST_SKILL);

        var skillId = args["skill_id"].ToUInt32();
        var npcId = args["npc_id"].ToUInt32();
        castSkillTime = 0.0f;
        castSkillNeedTime = args["delay"].ToFloat();

        var objId = CurNpcObjId(npcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call CastSkill npc error!");
            return;
        }

        curNpc.ctrl.ForceIdle();
        MRole.Instance.eRole.ctrl.ForceIdle();

        curNpc.xform.LookAt(MRole.Instance.eRole.xform.position);
        // Both actors are forced idle, the NPC is turned toward the role, and the skill is fired
        // along the unnormalized vector from the NPC to the role.
        var targetDir = MRole.Instance.eRole.xform.position - curNpc.xform.position;

        curNpc.ctrl.Fire(skillId, curNpc.ctrl.xform.position, targetDir);
    }
    
    private bool DoNpcCastSkill(float deltaTime)
    {
        castSkillTime += deltaTime;
        if (castSkillTime >= castSkillNeedTime)
            return (true);

        return (false);
    }

    // 角色施放技能
    public void RoleCastSkill(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // A missing NPC returns before InitContext. The skill id comes from skill.knight,
        // skill.runner or skill.warrior by career, and stays 0 for any other career.
        var npcId = args["npc_id"].ToUInt32();
        var objId = CurNpcObjId(npcId);
        curNpc = MScene.Instance.Get(objId);
        if (null == curNpc)
        {
            LUtil.LogError("call CastSkill npc error!");
            return;
        }

        InitContext(callback, callbackArg, ECsvMovie.ShotType.ROLE_CAST_SKILL);

        roleCastSkillTime = 0.0f;
        roleCastSkillNeedTime = args["delay"].ToFloat();

        uint skillId = 0;
        switch (MRole.Instance.eRole.career)
        {
            case CareerType.Knight:
                skillId = (uint)args["skill"]["knight"].ToInt32();
                break;
            case CareerType.Runner:
                skillId = (uint)args["skill"]["runner"].ToInt32();
                break;
            case CareerType.Warrior:
                skillId = (uint)args["skill"]["warrior"].ToInt32();
                break;
        }

        curNpc.ctrl.ForceIdle();
        MRole.Instance.eRole.ctrl.ForceIdle();

        MRole.Instance.eRole.xform.LookAt(curNpc.xform.position);
        var targetDir = curNpc.xform.position - MRole.Instance.eRole.xform.position;


        // 游戏设置AI会控制技能的中断
        MRole.Instance.input.StopSkillAssist();

        MRole.Instance.eRole.ctrl.Fire(skillId, MRole.Instance.eRole.xform.position, targetDir);
    }

    private bool DoRoleCastSkill(float deltaTime)
    {
        roleCastSkillTime += deltaTime;
        if (roleCastSkillTime >= roleCastSkillNeedTime)
            return (true);

        return (false);
    }

    // 播放音效
    public void PlayAudio(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
		InitContext(callback, callbackArg, ECsvMovie.ShotType.PLAY_AUDIO);
		// Plays the voice with the given id and ends on the first poll without waiting for
		// playback.
		var audioId = args["id"].ToUInt32();
		CAudio.Instance.PlayVoice(audioId);
    }

    private bool DoPlayAudio(float deltaTime)
    {
        return (true);
    }
    
    // 雨声开关
    public void HideRain(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.HIDE_RAIN);
        var hide = args["hide"].ToUInt32();
		
        bool hideRain = (hide == 1) ? true : false;
		
		// Only the scene whose id equals SCommon.OPEN_SCENE_ID is affected; elsewhere the shot
		// just completes. A hide value of 1 hides the rain; other values show it.
		if ((long)MScene.Instance.SceneId == SCommon.OPEN_SCENE_ID)
		{
	        if (hideRain)
	            SceneLoader.OpenSceneHideRain();
	        else
	            SceneLoader.OpenSceneShowRain();
		}
    }

    private bool DoHideRain(float deltaTime)
    {
        return (true);
    }
    
    // skill是否立马就能停止
    public void SetSkillDelay(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
	{
		InitContext(callback, callbackArg, ECsvMovie.ShotType.SET_SKILL_DELAY);
		
		// A delay value of 1 passes true to SetSkillAssistDelayStop; any other value passes false.
		var delay = args["delay"].ToUInt32();
        bool skill = (delay == 1) ? true : false;

        MRole.Instance.input.SetSkillAssistDelayStop(skill);
    }

    private bool DoSetSkillDelay(float deltaTime)
    {
        return (true);
    }

    // 显示箭头
    public void ShowBattleArrow(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.SHOW_BATTLE_ARROW);
        // A show value of 1 shows the battle door arrows; any other value hides them.
        var show = args["show"].ToUInt32();
        if (show == 1)
            UIBattleDoorCtrl.Instance.ShowArrows();
        else
            UIBattleDoorCtrl.Instance.HideArrows();
    }

    private bool DoShowBattleArrow(float deltaTime)
    {
        return (true);
    }

    // 暂停游戏时间, 一般会在加特效时的屏幕闪恢复的时候会使用
    public void SetMainPause(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        InitContext(callback, callbackArg, ECsvMovie.ShotType.SET_MAIN_PAUSE);
        // A pause value of 1 sets the time speed to speed, which is 0 when absent; any other value
        // restores 1.0.
        var pause = args["pause"].ToUInt32();
        float speed = 0.0f;
        if (args.Contains("speed"))
        {
            speed = args["speed"].ToFloat();
        }
        if (pause == 1)
        {
            LUtil.TimeSpeed(speed);
        }
        else
        {
            LUtil.TimeSpeed(1.0f);
        }
    }

    private bool DoSetMainPause(float deltaTime)
    {
        return (true);
    }

    // 将日志如本地增加skip
    public void AddSkip(JsonData args, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        // SetSkipFirstMovie is called from the run step, on the first polled frame after the
        // start.
        InitContext(callback, callbackArg, ECsvMovie.ShotType.ADD_SKIP);
    }

    private bool DoAddSkip(float deltaTime)
    {
        CScene.Instance.SetSkipFirstMovie();
        return (true);
    }
	
    /// <summary>
    /// Type of the active shot; END means no shot is active, and LateUpdate polls nothing.
    /// </summary>
    private ECsvMovie.ShotType effectType = ECsvMovie.ShotType.END;
    /// <summary>
    /// Static and indexed by shot type, so any type whose value is above ADD_SKIP has no slot.
    /// </summary>
    private static EffectContext[] effectFuns = new EffectContext[(int)ECsvMovie.ShotType.ADD_SKIP + 1];
    private UIMoviePlayer.MovieCallback shotCallback = null;
    private object shotCallbackArg = null;
    /// <summary>
    /// Starts true; Start clears it and Clear sets it again.
    /// </summary>
    private bool updatePause = true;

    // 镜头漩涡
    private float vortexTimeDura = 0.0f;
    private float vortexTimePass = 0.0f;
    private VortexEffect vortexEf = null;

    // screen空气波
    private GameObject airWave = null;
    /// <summary>
    /// Public fields are serialized by Unity, so values set in the inspector override these
    /// initializers.
    /// </summary>
    public Vector3 airWaveInitScale = new Vector3(6.0f, 6.0f, 6.0f);
    public Vector3 airWaveInitPos = new Vector3(666.0f, 666.0f, 666.0f);
    public float airWaveScaleSpeed = 1.02f;         // 每帧扩大1.02倍
    public int MaxAirWaveScaleCount = 26;
    private int airWaveScaleCount = 0;


    // 播放一个特效
    private float vfxPlayTime = 0.0f;
    private float vfxNeedPlayTime = 0.0f;
    private float vfxMoveSpeed = 0.0f;
    private Vector3 vfxStartPos = Vector3.zero;
    private Vector3 vfxEndPos = Vector3.zero;
    private bool vfxCreateOk = false;
	private string vfxAlias;
    private Transform vfxTrans = null;

	// 保存创建的魔法句柄
	private Dictionary<string, AssetHandler> vfxTbl = new Dictionary<string, AssetHandler>();

    private string moveFxAlias;
    private Vector3 moveFxEndPos = Vector3.zero;
    private float moveFxSpeed = 0.0f;
    /// <summary>
    /// Read by DoNpcCreate; zero means the spawned rotation is kept.
    /// </summary>
    private Vector3 createRot;

    // 角色出现
    private Vector3 roleAppearFromPos = Vector3.zero;
    private Vector3 roleAppearToPos = Vector3.zero;
    private float roleAppearSpeed = 0.0f;

    // 角色移动
    private bool roleMoveOver = false;
    private Vector3 addToPos;
    private Vector3 addFromPos;

    // 角色动作
    private float roleActTime = 0.0f;
    private float roleActNeedTime = 0.0f;

    // 角色换装
    private float roleChangeWearTime = 0.0f;
    private float roleChangeWearNeedTime = 0.0f;

    // 创建NPC
    private uint curNpcId = 0;
    private bool npcIsBoss = false;
    /// <summary>
    /// Maps a movie NPC id to a scene object id. It is written by OnCreateMovieNpc, an entry is
    /// removed by NPC_LEAVE, and Clear empties it.
    /// </summary>
    private Dictionary<uint, uint> npcID2ObjID = new Dictionary<uint, uint>();
    /// <summary>
    /// Working reference shared by all NPC shots and by the actor lookups in the VFX shots; any
    /// shot may overwrite it.
    /// </summary>
    private EActor curNpc;

    // NPC出现
    private float addSpeed = 0.0f;

    // NPC移动
    private bool npcMoveOver = false;

    // NPC对话
    private int storyId = 0;
    private bool storyStart = false;
    private bool storyOver = false;
    private float storyWaitTime = 0.0f;
    
    // NPC离开
    private Vector3 leaveToPos;
    private float leaveSpeed = 0.0f;

    // NPC旋转
    private JsonData storyCameraInvertArgs;

    //NPC大小设置
    private Vector3 npcScaleTo;
    private Vector3 npcScaleFrom;
    private float npcScaleSpeed = 0.0f;

    // NPC动作
    private JsonData curNpcActArr = null;
    private bool npcActOver = false;
    private bool npcActAutoIdle = true;

    // NPC透明(第二幕用)
    private float npcAlphaSpeed = 0.0f;
    private float npcAlpha = -1.8f;
    /// <summary>
    /// Shader name applied to every avatar part by NPC_ALPHA before _A is blended.
    /// </summary>
    private string alphaShader = "DrasaLia/Role/NormalShade";  // NPC透明用NormalShade后缀

    // NPC跟随角色
    private Vector3 npcFollowRolePos = Vector3.zero;

    // NPC死亡
    private float npcDieTime = 0.0f;
    private float npcDieNeedTime = 0.0f;
    
    /// <summary>
    /// Shared by every camera shot that calls InitCameraFactor; the next such shot resets them.
    /// </summary>
    private float deltaFactor = 0.0f;
    private float moveFactor = 0.0f;
    private float cameraSpeed = 0.0f;

    // 镜头移动
    private Vector3 moveToPos;
    private Vector3 moveToLookAtPos;
    private Vector3 moveToRotPos;
    private UIRoleCamera.CameraState cameraStateToSet = UIRoleCamera.CameraState.MANUAL;

    // 镜头朝向
    private Vector3 lookAtFrom;
    private Vector3 lookAtTo;

    // 镜头旋转
    private float rotateAngle = 0.0f;

    // 镜头景深
    private uint cameraMotionBlur = 0;
    // 镜头匀速度运动
    private bool cameraConstSpeedMove = false;
    private int cameraRotateAxis = 0;
    private float totalAngle = 0.0f;

    // 镜头动画播放
    private Animator cameraAnim = null;
    private string cameraAnimName;
    private bool cameraMoviePlayOver = false;
	private bool cameraMovieBlur = false;

	//NPC动画播放
    private string npcAnimName;
	private Animator npcAnim = null;
	private GameObject npcMovieObj = null;
    private bool npcMovieOver = false;

    //任意物体显示隐藏, 保存被隐藏的对象
    private Dictionary<string, GameObject> hideObjs = new Dictionary<string, GameObject>();

    // 暂停
    private float pauseDura = 0.0f;
    private float pausePass = 0.0f;

    private uint pauseFrame = 0;
    private uint pauseFramePass = 0;

    //review镜头切换
    private Vector3 montageCameraPos;
    private Vector3 montageCameraLook;
    private Vector3 montageCameraRot;
    /// <summary>
    /// Seconds after a montage starts before the camera is placed.
    /// </summary>
    private float montageSetCameraTime = 0.86f;
    private float montagePass = 0.0f;
    private bool cameraMontageOk = false;
    private bool needSetCamera = false;

    // NPC施放技能
    private float castSkillNeedTime = 0.0f;
    private float castSkillTime = 0.0f;

    private float roleCastSkillNeedTime = 0.0f;
    private float roleCastSkillTime = 0.0f;

    // 特效生效的上下文
    private class EffectContext
    {
        /// <summary>
        /// One table entry: the start delegate that reads the JSON args, the per-frame run delegate
        /// that returns true when the shot is done, and an optional builder for the reverse shot.
        /// </summary>
        public UIMoviePlayer.ShotStart shotStart = null;
        public UIMoviePlayer.ShotRun shotRun = null;
        public InvertShotMaker invertShotMaker = null;

        public EffectContext(UIMoviePlayer.ShotStart start, UIMoviePlayer.ShotRun run, InvertShotMaker maker = null)
        {
            shotStart = start;
            shotRun = run;
            invertShotMaker = maker;
        }
    };
    
    /// <summary>
    /// Builds a shot from an original shot's args. The static makers registered for it read
    /// roleCamera at build time.
    /// </summary>
    private delegate UIMoviePlayer.MovieShot InvertShotMaker(JsonData args);
}
