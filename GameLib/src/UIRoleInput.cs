/*
 * Routes touch gestures from the Finger singleton to the actor whose id is this GameObject's name.
 * Outside battle, taps move the actor, act on the tapped object or play a voice, and long presses
 * steer movement. In battle, taps move the actor and pick an attack target, and swipes fire the
 * roll skill. StratSkillAssist replaces these handlers with a single press handler and shows
 * aiming sprites on the actor. A release fires the chosen skill through StopSkillAssist, which
 * hides the sprites and restores the normal handlers; a delayed coroutine can also close the
 * assist by itself.
 */
using UnityEngine;

using System;
using System.Collections;

using static SCommon;

public class UIRoleInput : MonoBehaviour
{
    /// <summary>
    /// Guards against adding the handlers twice and tells the skill-assist code whether the normal
    /// gestures are currently attached.
    /// </summary>
    private bool isRegisteEvent = false;

	private EActor eActor = null;
    /// <summary>
    /// Shared scratch field that every handler overwrites with its latest raycast result; no value
    /// survives between gestures in a meaningful way.
    /// </summary>
    private RaycastHit hit;
	
	private Vector3 trailStart;
    private Vector3 trailEnd;

    /// <summary>
    /// Nonzero while an assist is open: SkillAssist exposes it, and DelayStopSkillAssist only
    /// closes the assist when it is still nonzero.
    /// </summary>
    private uint castSkillId = 0;//用于固定辅助施放技能
    /// <summary>
    /// Remembered so StopSkillAssist knows which sprites to hide and OnPress knows whether to
    /// rotate the direction sprite.
    /// </summary>
    private SkillCastType castType = SkillCastType.None;//用于固定辅助类型
    private Transform skillDirXform = null;
    private CYDATO.FUISprite skillDirUI = null;
    private CYDATO.FUISprite skillRangeUI = null;

    private bool isDelayStop = true;//在施放技能策略生效的时候 是否让辅助在发完技能后延时关闭

    private uint castSkillTimes = 0;//防止辅助未关闭 且连续两次调用发固定辅助技能

	void Awake()
	{
        // 分离玩家及各种怪物的输入事件处理
        uint playerId = Convert.ToUInt32(gameObject.name);
        // Convert.ToUInt32 throws if the object's name is not a plain unsigned number, so the name
        // must be the actor id; a failed lookup leaves eActor null, and every handler then returns
        // early.
        eActor = LSingleton<MScene>.Instance.Get(playerId);
	}

    void RegisteEvent()
    {
        if (Finger.Instance != null)
        {
            if (!isRegisteEvent)
            {
                isRegisteEvent = true;

                // OnDirection is attached here along with the tap and long-press handlers, while
                // the press handler is only attached during a skill assist.
                Finger.Instance.RegisteEvent(FINGER_EVENT.FingerSingleTap, OnSingleTap);
                Finger.Instance.RegisteEvent(FINGER_EVENT.FingerLongPress, OnLongPress);

                Finger.Instance.RegisteEvent(FINGER_EVENT.FingerDirection, OnDirection);
            }
        }
    }

    void UnRegisteEvent()
    {
        if (Finger.Instance != null)
        {
            if (isRegisteEvent)
            {
                isRegisteEvent = false;

                Finger.Instance.UnRegisteEvent(FINGER_EVENT.FingerSingleTap, OnSingleTap);
                Finger.Instance.UnRegisteEvent(FINGER_EVENT.FingerLongPress, OnLongPress);

                Finger.Instance.UnRegisteEvent(FINGER_EVENT.FingerDirection, OnDirection);
            }
        }
    }

    void OnEnable()
    {
        // Register and unregister are paired with enable/disable so a disabled or destroyed
        // component leaves no handler behind on the Finger singleton; the flag makes the repeated
        // call from OnDestroy harmless.
        RegisteEvent();
    }

    void OnDisable()
    {
        UnRegisteEvent();
    }

    void OnDestroy()
    {
        UnRegisteEvent();
    }

    // 控制玩家player移动 or 普通攻击
    void OnSingleTap(FingerEvent e)
    {
        // 设定玩家逻辑（玩家，宠物）
        if (eActor == null || eActor.ctrl == null)
            return;
        
        // 判断玩家生命
        if (eActor.ctrl.IsDie)
        {
            return;
        }

        FingerSingleTap fingerSingleTap = e as FingerSingleTap;

        // 逻辑判断
        if (fingerSingleTap.IsHit())
        {
            // The distance is measured to the actor's destination rather than its position, so a
            // tap within 0.2 units of where it is already heading issues no new move.
            hit = fingerSingleTap.hit;
            float distance = (hit.point - eActor.desPos).magnitude;
            if (!LSingleton<MScene>.Instance.IsBattleField)
            {
                if (fingerSingleTap.hit.collider.gameObject.layer == 8)
                {
                    // Objects on this layer carry a numeric id as their name; uint.Parse throws if
                    // the name is anything else.
                    string id = fingerSingleTap.hit.collider.gameObject.name;
                    
                    // 如果仅在世界地图界面, 则直接移动。
                    if (LSingleton<MScene>.Instance.SceneType == ESceneType.World)
                    {
                        LSingleton<CScene>.Instance.OnPressWorldMap(uint.Parse(id));
                    }
                    else
                    {
                        LSingleton<CNpc>.Instance.OnPressNpc(uint.Parse(id));
                    }
                }
                else if (fingerSingleTap.hit.collider.gameObject.layer == 20 && AssetManager<ActorManager>.Instance.IsShow)
                {
                    // Only objects tagged Player on this layer open a detail view, using their
                    // name as the player id and the current scene id.
                    if (fingerSingleTap.hit.collider.gameObject.tag == "Player")
                    {
                        uint playerId = Convert.ToUInt32(fingerSingleTap.hit.collider.gameObject.name);
                        
                        LSingleton<CScene>.Instance.PlayerDetail(playerId, (int)LSingleton<MScene>.Instance.SceneId, RoleDetailFrom.scene);
                    }
                }
                else if (fingerSingleTap.hit.collider.gameObject.layer == 19)
                {
                    // 角色语音
                    
                    uint roleVoice = 400201;
					switch (LSingleton<MRole>.Instance.eRole.career)
                    {
                        case CareerType.Warrior:
                            roleVoice = 400301;
                            break;
                        case CareerType.Runner:
                            roleVoice = 400101;
                            break;
                    }
                    
                    // Odd whole seconds pick the next voice id, so a Warrior tapped at Time.time
                    // 7.4 plays 400301 + 1 = 400302. Careers other than the two listed keep the
                    // default.
                    if ((int)Time.time % 2 == 1)
                    {
                        roleVoice += 1;
                    }
                    // 停止当前语音播放
                    LSingleton<CAudio>.Instance.StopVoice();

                    LSingleton<CAudio>.Instance.PlayVoice(roleVoice);
                }
                else if (distance > 0.2f)
                {
                    // 开始移动
                    eActor.ctrl.StartMoveTo(hit.point, IMove.Run);
                }
            }
            else
            {
                // In battle every tap beyond 0.2 units moves the actor, without the layer checks
                // used outside battle.
                if (distance > 0.2f)
                {
                    // 手动点到地面后停止自动攻击
                    if (LSingleton<MRole>.Instance.IsAutoFight)
                    {
                        // Auto-fight is turned off before the move, and StopMoveCallBack later
                        // turns it back on unless the stop came from a finger.
                        eActor.ctrl.PlayerCtrl(true);
                    }

                    // 开始移动
                    eActor.ctrl.StartMoveTo(hit.point, IMove.Run, StopMoveCallBack);

                    // 重置上次攻击目标
                    eActor.ctrl.lastTarget = null;

                    // 攻击方向
                    eActor.ctrl.FindAttackTarget(eActor.dir);
                }
            }
        }
    }

    /// <summary>
    /// Passed as the move callback from OnSingleTap, so auto-fight is re-enabled only for stops not
    /// flagged as finger-initiated.
    /// </summary>
    public void StopMoveCallBack(bool isStop, bool isFromFingerToStop = false)
    {
        if (!isFromFingerToStop)
        {
            // 走到目的地, 开启自动战斗。
            eActor.ctrl.PlayerCtrl(false);
        }
    }
    void OnDoubleTap(FingerEvent e)
    {
        if (eActor == null || eActor.ctrl == null)
            return;

        if (eActor.ctrl.IsDie)
        {
            return;
        }

        if (!LSingleton<MScene>.Instance.IsBattleField)
            return;

        FingerDoubleTap fingerDoubleTap = e as FingerDoubleTap;

        // 逻辑判断
        if (fingerDoubleTap.IsHit())
        {
            hit = fingerDoubleTap.hit;

            eActor.ctrl.SetLookAt(hit.point);
            eActor.ctrl.Fire(eActor.eSkill.roll, hit.point, eActor.dir);
        }
    }

    void OnDirection(FingerEvent e)
    {
        // 设定玩家逻辑（玩家，宠物）
        if (!LSingleton<MScene>.Instance.IsBattleField)
            return;

        if (eActor == null || eActor.ctrl == null || eActor.xform == null)
            return;

        if (eActor.ctrl.IsDie)
        {
            return;
        }

        FingerDirection fingerDirection = e as FingerDirection;

        // 逻辑判断
        if (fingerDirection.dir != Vector3.zero)
        {
            #region 伤害辅助

            // The swipe's start and end screen positions are both raycast into the world, so the
            // fire direction follows the swipe as projected onto the ground rather than its
            // screen-space angle.
            fingerDirection.raycaster.Raycast(fingerDirection.startPos, out hit);
            trailStart = hit.point;
            
            fingerDirection.raycaster.Raycast(fingerDirection.endPos, out hit);
            trailEnd = hit.point;

            Vector3 trail = trailEnd - trailStart;

            // The roll fires from the actor's own position regardless of where the swipe started.
            eActor.ctrl.Fire(eActor.eSkill.roll, eActor.xform.position, trail.normalized);
            // 检查topcanvas上的特效是否需要释放。
            LSingleton<UINewbieGuide>.Instance.DoDirection();
            #endregion
        }
    }

    void OnLongPress(FingerEvent e)
    {
        // 设定玩家逻辑（玩家，宠物）
        if (eActor == null || eActor.ctrl == null)
            return;

        if (eActor.ctrl.IsDie)
        {
            return;
        }

        FingerLongPress fingerLongPress = e as FingerLongPress;

        if (!LSingleton<MScene>.Instance.IsBattleField)
        {
            // 移动

            if (fingerLongPress.state == FingerLongPress.State.Hold)
            {
            	fingerLongPress.raycaster.Raycast(Input.mousePosition, out hit);
				
				eActor.ctrl.StartMoveTo(hit.point, IMove.Run);
            }
        }
    }

    public uint SkillAssist { get { return castSkillId; } }

    /// <summary> 开始固定技能辅助 </summary>
    public void StratSkillAssist(SkillCastType castType, float range, uint castSkillId)
    {
        if (Finger.Instance != null)
        {
            // Normal gestures are swapped for the press handler only if they were attached. If
            // they were not, OnPress is not added here, but the sprites and delay timer below
            // still apply.
            if (isRegisteEvent)
            {
                UnRegisteEvent();
                Finger.Instance.RegisteEvent(FINGER_EVENT.FingerPress, OnPress);
            }

            this.castType = castType;
            this.castSkillId = castSkillId;

            // Range is clamped to at least 2 units. With range 4, the direction sprite is centred
            // 2 units ahead, 4 long and 1 wide, and the range circle is 8 across, its scale being
            // a diameter.
            range = range > 2f ? range : 2f;
            switch (castType)
            {
                case SkillCastType.Dir:
                    if (skillDirUI == null)
                    {

                        // The direction panel and sprites are built once on the first assist and
                        // then only resized and shown, so repeated assists reuse the same objects.
                        GameObject dirObj = CYDATO.FUITool.GetAPanel(eActor.obj, "skillDirection").gameObject;
                        skillDirXform = dirObj.transform;
                        skillDirUI = CYDATO.FUI.SpriteWithId(dirObj, 2010, UIWidget.Pivot.Center, new CYDATO.FVector4(1.0f, 1.0f, 0, 0));
                        skillDirUI.transform.localRotation = Quaternion.Euler(new Vector3(90, 90, 0));
                    }

                    skillDirUI.transform.localPosition = new Vector3(0, 0.2f, range * 0.5f);
                    skillDirUI.transform.localScale = new Vector3(range, range * 0.25f, 1);
                    // The direction indicator starts pointing where the actor faces until a press
                    // rotates it.
                    skillDirXform.forward = eActor.xform.forward;
                    skillDirUI.Active = true;

                    if (skillRangeUI == null)
                    {
                        skillRangeUI = CYDATO.FUI.SpriteWithId(eActor.obj, 2011, UIWidget.Pivot.Center, new CYDATO.FVector4(1.0f, 1.0f, 0, 0));
                        skillRangeUI.transform.localPosition = new Vector3(0, 0.2f, 0);
                        skillRangeUI.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
                    }
                    skillRangeUI.transform.localScale = new Vector3(range * 2, range * 2, 1);
                    skillRangeUI.Active = true;


                    break;
                case SkillCastType.Pos:

                    if (skillRangeUI == null)
                    {
                        skillRangeUI = CYDATO.FUI.SpriteWithId(eActor.obj, 2011, UIWidget.Pivot.Center, new CYDATO.FVector4(1.0f, 1.0f, 0, 0));
                        skillRangeUI.transform.localPosition = new Vector3(0, 0.2f, 0);
                        skillRangeUI.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
                    }
                    skillRangeUI.transform.localScale = new Vector3(range * 2, range * 2, 1);
                    skillRangeUI.Active = true;
                    break;
            }
            // Stopping by name before restarting means each call resets the 1.25 second timer
            // instead of running two timers at once.
            StopCoroutine("DelayStopSkillAssist");
            if (isDelayStop)
            {
                StartCoroutine("DelayStopSkillAssist");
            }
        }
    }

    /// <summary>
    /// When set false, later assists stay open until a release or an explicit StopSkillAssist call.
    /// </summary>
    public void SetSkillAssistDelayStop(bool isDelay)
    {
        isDelayStop = isDelay;
    }

    public IEnumerator DelayStopSkillAssist()
    {
        // The counter is snapshotted before waiting. A press started during the wait bumps it, so
        // the assist is then left open and the release in OnPress casts instead.
        uint thisTimes = castSkillTimes;
        yield return new WaitForSeconds(1.25f);//需大于技能释放延时时间

        if (thisTimes == castSkillTimes && castSkillId != 0)
            StopSkillAssist(true);
    }

    /// <summary> 停止固定技能辅助 </summary>
    public void StopSkillAssist(bool fire = false)
    {
        // The skill fires along the actor's current forward, so callers that aim must turn the
        // actor before calling. If the actor is missing, the method returns before any cleanup.
        if (fire)
        {
            if (eActor == null || eActor.ctrl == null) return;
            
            eActor.ctrl.Fire(castSkillId, eActor.xform.position, eActor.xform.forward);
        }

        if (Finger.Instance != null)
        {
            // Restores the normal handlers and removes the press handler only when the assist had
            // swapped them, mirroring the check in StratSkillAssist.
            if (!isRegisteEvent)
            {
                RegisteEvent();
                Finger.Instance.UnRegisteEvent(FINGER_EVENT.FingerPress, OnPress);
            }

            // Clearing the id makes SkillAssist report 0 and stops a pending DelayStopSkillAssist
            // from firing again.
            castSkillId = 0;
            switch (castType)
            {
                case SkillCastType.Dir:
                    if (skillDirUI != null)
                    {
                        skillDirUI.Active = false;
                    }
                    if (skillRangeUI != null)
                    {
                        skillRangeUI.Active = false;
                    }
                    break;
                case SkillCastType.Pos:
                    if (skillRangeUI != null)
                    {
                        skillRangeUI.Active = false;
                    }
                    break;
            }
        }
    }

    void OnPress(FingerEvent e)
    {
        // 设定玩家逻辑（玩家，宠物）
        if (eActor == null || eActor.ctrl == null || (castType == SkillCastType.Dir && skillDirXform == null) || eActor.ctrl.IsDie)
        {
            // Any invalid state, such as a dead actor or a missing direction sprite, closes the
            // assist without firing and puts the normal gestures back.
            StopSkillAssist(false);
            return;
        }

        FingerPress fingerPress = e as FingerPress;

        hit = fingerPress.hit;

        if (fingerPress.state == FingerPress.State.Start)
        {
            // Counting press starts lets the pending delay coroutine see that the player took over
            // aiming and leave the assist open.
            castSkillTimes++;
            if (castType == SkillCastType.Dir)
            {
                skillDirXform.LookAt(hit.point + Vector3.up * 0.1f);
            }
        }
        else if (fingerPress.state == FingerPress.State.Hold)
        {
            if (castType == SkillCastType.Dir)
            {
                skillDirXform.LookAt(hit.point + Vector3.up * 0.1f);
            }
        }
        else
        {
            if (eActor == null || eActor.ctrl == null) return;
            
            // The actor is turned toward the release point first, because StopSkillAssist fires
            // along the actor's forward; the small upward offset matches the one used while
            // aiming.
            eActor.ctrl.SetLookAt(hit.point + Vector3.up * 0.1f);
            StopSkillAssist(true);
        }
    }
}
