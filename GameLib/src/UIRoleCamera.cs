/*
 * Keeps the main scene camera following one actor, and adds shake, pinch zoom, smooth distance
 * changes, bullet time, fading of objects that block the view, and a pulsing red screen-edge
 * effect. Awake reads the actor's instance ID from the GameObject name and builds a table that
 * maps each CameraState to a delegate computing a camera position and look-at point. Start calls
 * Init, which binds the main camera and snaps it into place. Each Update asks the current state's
 * delegate for lastCameraPos and lastCameraLookAt, then writes them to the transform. LateUpdate
 * eases the distance and, at most every 0.2 seconds, fades occluders. A switch actor, when set,
 * replaces the original actor as the followed target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/*
 * 使用根据游戏类型划分
 * 1, 广场、回城      AUTO_OVERLOOK_FOLLOW = 0,           //俯视跟随
 * 2, 副本          AUTO_FRONTLOOK_FOLLOW = 1,          //地下城正看跟随
 * 3, 副本（镜头切换）  AUTO_BACKLOOK_FOLLOW = 2,           //跟随式背看
 * 4, 活动          AUTO_BACK_OVERLOOK_FOLLOW = 4,      //活动场景镜头
 * 5, 对话、切磋、赏月   MANUAL = 3,                       //手工模式（特殊表现  镜头不会随人物移动）
 * 
 * --------------------------------------
 * UIRoleCamera 是给主角用的镜头控制器
 */

public class UIRoleCamera : MonoBehaviour
{
    //镜头模式，做模式控制
    public enum CameraState
    {
        AUTO_OVERLOOK_FOLLOW = 0,           //俯视跟随
        AUTO_FRONTLOOK_FOLLOW = 1,          //地下城正看跟随 
        AUTO_BACKLOOK_FOLLOW = 2,           //跟随式背看
        MANUAL = 3,                         //手工模式（特殊表现  镜头不会随人物移动）
        AUTO_BACK_OVERLOOK_FOLLOW = 4,      //活动场景镜头
        /// <summary>
        /// END_COUNT is 5, the length of the table built in Awake, and no position maker is
        /// registered for it.
        /// </summary>
        END_COUNT,
    }

    /// <summary>
    /// Resolved once in Awake. Whenever switchActor is non-null, getActor and getTarget use it
    /// instead.
    /// </summary>
    private EActor eActor = null;
    private EActor switchActor = null;
    public bool LookAtRole = true;
    public bool autoUpdate = true;

    private EActor getActor()
    {
        if (switchActor != null)
            return switchActor;
        return eActor;
    }

    /// <summary>
    /// Prefers the switch actor only while both it and its xform exist, so a switch actor without a
    /// transform falls back to eActor's transform.
    /// </summary>
    private Transform getTarget()
    {
        if (switchActor != null &&
            switchActor.xform != null)
            return switchActor.xform;
        return eActor.xform;
    }

    /// <summary>
    /// Pairs a state with the delegate that computes that state's camera position and look-at
    /// point. GetCameraNextPos looks these pairs up by the state's integer value.
    /// </summary>
    class CameraStateInfo
    {
        public CameraState cameraState;
        public CameraPosMaker cameraPosMaker;

        public CameraStateInfo(CameraState state, CameraPosMaker maker)
        {
            cameraState = state;
            cameraPosMaker = maker;
        }
    }

    private CameraStateInfo[] cameraStateInfos = null;

    void Awake()
    {
        // The index of each slot is the integer value of a CameraState, so states 0 to 4 each get
        // exactly one entry below.
        cameraStateInfos = new CameraStateInfo[5];

        // Convert.ToUInt32 throws if the object's name is not a decimal number that fits in a
        // uint.
        uint uInstID = Convert.ToUInt32(gameObject.name);
        eActor = LSingleton<MScene>.Instance.Get(uInstID);

        LSingleton<CMovie>.Instance.Init();

        cameraStateInfos[(int)CameraState.AUTO_OVERLOOK_FOLLOW] = new CameraStateInfo(CameraState.AUTO_OVERLOOK_FOLLOW,
                                                                                        new CameraPosMaker(GetOverLookFollowPos));
        cameraStateInfos[(int)CameraState.AUTO_BACK_OVERLOOK_FOLLOW] = new CameraStateInfo(CameraState.AUTO_BACK_OVERLOOK_FOLLOW,
                                                                                        new CameraPosMaker(GetBackOverLookFollowPos));
        cameraStateInfos[(int)CameraState.AUTO_FRONTLOOK_FOLLOW] = new CameraStateInfo(CameraState.AUTO_FRONTLOOK_FOLLOW,
                                                                                        new CameraPosMaker(GetFrontLookFollowPos));
        cameraStateInfos[(int)CameraState.AUTO_BACKLOOK_FOLLOW] = new CameraStateInfo(CameraState.AUTO_BACKLOOK_FOLLOW,
                                                                                        new CameraPosMaker(GetBackLookFollowPos));
        cameraStateInfos[(int)CameraState.MANUAL] = new CameraStateInfo(CameraState.MANUAL,
                                                                                        new CameraPosMaker(GetManulPos));

    }

    /// <summary>
    /// A new delegate is built for the same method and instance. C# delegate equality compares
    /// target and method, so it can match the one registered in Init.
    /// </summary>
    void OnDestroy()
    {
        if (Finger.Instance != null)
        {
            Finger.Instance.UnRegisteEvent(FINGER_EVENT.FingerPinch, new FingerEventCallBack(OnPinch));
        }

        lastHideObjctDic.Clear();
        curHideObjctDic.Clear();
    }

    void Start()
    {
        Init();
    }

    /// <summary>
    /// mainCamera and xform must be bound first, because SetLayerCullDistance, SetRightPos and
    /// UpdateCamera all write through them. LookAtRole is reset to true, which turns per-frame
    /// positioning back on.
    /// </summary>
    public void Init()
    {
        LookAtRole = true;
        mainCamera = Main.Instance.camera;
        xform = mainCamera.transform;

        mainCamera.fieldOfView = cameraFieldView;
        mainCamera.farClipPlane = 500;
        Finger.Instance.RegisteEvent(FINGER_EVENT.FingerPinch, new FingerEventCallBack(OnPinch));

        // Occluders found by SetMask get this shader swapped in, and RecoverObject later puts
        // their saved shaders back.
        alphaShader = LShaderUtil.MakeShader("DrasaLia/Transparent/OcclusionAlpha",LShaderUtil.EN_BACKSHADER.TRANSPARENT);

        SetLayerCullDistance();

        LSingleton<CMovie>.Instance.Init();

        // SetRightPos also sets deltaPos, so the battlefield smoothing in UpdateCameraPosition
        // starts from this snapped position rather than from a stale one.
        SetRightPos();
        UpdateCamera();
    }

    /// <summary>
    /// Passing null goes back to following the actor resolved in Awake.
    /// </summary>
    public void SetSwitchTarget(EActor newActor)
    {
        switchActor = newActor;
    }

    void Update()
    {
        // Bullet time counts down first, so the camera and the red pulse update in the same frame
        // the time scale is restored.
        BulletTime();

        if (autoUpdate)
            UpdateCamera();

        //红色渐变闪烁
        PlayRedScreenAnimation();
    }

    void LateUpdate()
    {
        if (getTarget() == null)
            return;

        DoSetDistanceSmooth();
         
        if (getActor() != null)
            SetMask();
    }

    /// <summary>
    /// In MANUAL the maker returns the stored values, so the camera holds whatever ResetPos or
    /// earlier frames left there.
    /// </summary>
    public void UpdateCamera()
    {
        //计算下一次应该使用的位置(位置与看的地方)
        GetCameraNextPos(cameraState, out lastCameraPos, out lastCameraLookAt);

        UpdateCameraPosition();
    }

    /// <summary>
    /// Both distance setters jump straight to the new value, with no clamping to minDist/maxDist
    /// and no smoothing.
    /// </summary>
    public void SetWorldDistance()
    {
        distance = worldDistance;
    }

    public void SetBattleDistance()
    {
        distance = battleDistance;
    }

    /// <summary>
    /// Euler angles in degrees, fed to CalculatePosition through rotateX/rotateY by the overlook
    /// makers.
    /// </summary>
    private const float DEFAULT_ROTATEX = 0f;
    private const float DEFAULT_ROTATEY = 45f;
    private const float BACK_ROTATEY = -120f;

    /// <summary>
    /// Radius from the raised target point. Only OnPinch clamps it to minDist..maxDist;
    /// DoSetDistanceSmooth and the setters write it directly.
    /// </summary>
    public float distance = 9f;
    public float backDistance = 6f;
    public float maxDist = 9f;
    public float battleDistance = 10;
    public float worldDistance = 30;
    public float minDist = 6f;
    public float rotateX = 0f;
    public float rotateY = DEFAULT_ROTATEY;
    public float cameraHeightOffset = 0f;
    public float cameraRotateX = 1f;		//镜头注视点的偏移的Y值。
    private float heightOffset_afterCal = 0f;			//真正会起作用的 高度补偿
    public bool isSwing = false;
    /// <summary>
    /// Divisor for the swing height curve. At distance 9 the height is 9*9/30 = 2.7 plus
    /// cameraHeightOffset, while without swing it would be 9.
    /// </summary>
    private float heightScale = 30f;

    const float cameraFieldView = 40f;

    private float oldDistance = 0f;

    //使用根据游戏类型划分的镜头模式
    public CameraState cameraState = CameraState.AUTO_OVERLOOK_FOLLOW;

    //镜头切换表现的时候需要缓存目的位置和看的位置
    public bool cacheMove = false;
    public Vector3 cachePos = new Vector3(0, 0, 0);
    public Vector3 cacheLookAt = new Vector3(0, 0, 0);

    public Camera mainCamera;
    public Transform xform;
    public Vector3 lastCameraPos;
    public Vector3 lastCameraLookAt;

    public Vector3 deltaPos = Vector3.zero;

    //新的相机移动方式
    const float DefaultSpeed = 0.36f;
    float lastDis = 0f;

    float fixedDeltaTime;

    float deltaFactor = 0;
    float moveFactor = 0;
    /// <summary>
    /// Passed to LUtil.RefreshCameraFactor together with deltaFactor by reference; the result
    /// weights each step of the distance blend.
    /// </summary>
    float cameraSpeed = 1.8f;
    float toSetDist = 0f;
    bool isSettingDist = false;
    bool isBlur = false;

    MotionBlur blurEffect = null;

    #region 层级遮挡剔除距离
    //单独设置层级的剔除层
    public int MoveLayerCullDistance = 400;
    public int BigLayerCullDistance = 400;
    public int MiddleLayerCullDistance = 400;
    public int SmallLayerCullDistance = 400;
    public int TerrainLayerCullDistance = 400;
    #endregion

    /// <summary>
    /// Unity takes 32 per-layer cull distances, one per layer. Entries left at 0 fall back to the
    /// camera's farClipPlane (500 here).
    /// </summary>
    void SetLayerCullDistance()
    {
        float[] distances = new float[32];
        //20  角色层
        distances[20] = MoveLayerCullDistance;
        //8	  主角和NPC层
        distances[8] = MoveLayerCullDistance;
        //9	  大型场景
        distances[9] = BigLayerCullDistance;
        //10  中型场景
        distances[10] = MiddleLayerCullDistance;
        //11  小型场景
        distances[11] = SmallLayerCullDistance;
        //12  地形
        distances[12] = TerrainLayerCullDistance;

        mainCamera.layerCullDistances = distances;
    }

    /// <summary>
    /// Clears the layer's bit in the culling mask; layer must be 0 to 31 for the shift to address a
    /// real layer.
    /// </summary>
    public void CloseLayer(int layer)
    {
        mainCamera.cullingMask &= (~(1 << layer));
    }

    public void OpenLayer(int layer)
    {
        mainCamera.cullingMask |= (1 << layer);
    }

    /// <summary>
    /// Offset reported by the shake callback and added after every placement, so it never builds up
    /// in lastCameraPos.
    /// </summary>
    Vector3 vtShake;
    //震动
    public static float Camera_Change_Gap = 0.4f;
    public static float Camera_Change_Speed = 5f;
    public static float Camera_Area_Size = 0.4f;
    /// <summary>
    /// An id of 0 means no shake. For a missing CSV row, only a warning is logged and isShake stays
    /// unchanged.
    /// </summary>
    public void StartShake(uint id)
    {
        if (id == 0)
            return;
        // mShake is static, so every instance shares the shake row most recently loaded.
        mShake = LSingleton<MCsv>.Instance.Get<ECsvCamera>(id, true);
        if (mShake == null)
            LUtil.LogWarning("can not find shake info : " + gameObject.name, false);
        else
        {
            CameraCtrl.Inst.ShakeCameraPosition(
                    new Vector3(mShake.xVal, mShake.yVal, mShake.zVal),
                     new Vector3(mShake.xGap, mShake.yGap, mShake.zGap),
                        mShake.dura, mShake.delay,
                         new CameraCtrl.OnCameraShakePosition(OnShake), null);

            // A non-zero mDura also vibrates the phone for that duration.
            if (mShake.mDura != 0)
                LPhoneUtil.Shake(mShake.mDura);

            isShake = true;
        }
    }

    void OnShake(Vector3 offset)
    {
        vtShake = offset;
    }

    //震动完毕
    void OnShakeFinish()
    {
        vtShake = Vector3.zero;
        isShake = false;
    }

    /// <summary>
    /// Counts down using Time.deltaTime, which Unity scales by Time.timeScale. StartBulletTime
    /// stores the duration pre-scaled to match.
    /// </summary>
    void BulletTime()
    {
        if (isBulletTimeDura)
        {
            bulletTimeDura -= Time.deltaTime;
            if (bulletTimeDura <= 0)
            {
                StopBulletTime();
            }
        }
    }

    private float bulletTimeDura = 0f;                  //子弹时间的持续时间
    private bool isBulletTimeDura = false;              //是否使用子弹时间
    /*子弹时间*/
    public void StartBulletTime(float _second, float _scale = 0.1f)
    {
        // With _second 2 and _scale 0.1 the stored duration is 0.2. If the game runs at that
        // scale, the scaled countdown reaches it after about 2 real seconds.
        bulletTimeDura = _second * _scale;
        isBulletTimeDura = true;
        LUtil.TimeSpeed(_scale);
    }

    /*停止子弹时间*/
    public void StopBulletTime()
    {
        LUtil.TimeSpeed(1f);
        isBulletTimeDura = false;
        LSingleton<CCutBoss>.Instance.StopCutBoss();
    }

    public static bool isShake = false;

    /// <summary>
    /// One shared helper object for all instances. It is created lazily, reactivated on reuse and
    /// deactivated by callers when they are done.
    /// </summary>
    static GameObject anchor = null;

    static ECsvCamera mShake = new ECsvCamera();

    /// <summary>
    /// Builds a MANUAL movie shot that moves from 4.5 units behind the target and hight+3 up to 2
    /// units behind and hight up. Both points are offset along the camera's current forward, so the
    /// view direction is kept. The 0.7f goes to MakeCameraMoveShot together with the two points.
    /// </summary>
    public void LookAtTransform(Transform xformLookAt, float hight)
    {
        GetCameraAnchor();
        anchor.SetActive(false);
        Vector3 pos = xformLookAt.position - xform.forward * 2;
        pos.y += hight;

        Vector3 pos2 = xformLookAt.position - xform.forward * 4.5f;
        pos2.y += (hight + 3);

        UIMoviePlayer.MovieShot shot = UIMovieShot.MakeCameraMoveShot(pos2, pos, 0.7f, CameraState.MANUAL);
        // The shot is wrapped in the player's Start/Push/End sequence so that it is queued and
        // played as a batch of one.
        LSingleton<CMovie>.Instance.GetPlayer().StartPushShot();
        LSingleton<CMovie>.Instance.GetPlayer().PushShot(shot);
        LSingleton<CMovie>.Instance.GetPlayer().EndPushShot(null, null);
    }

    /// <summary>
    /// Reactivates the existing anchor instead of creating another. Callers such as
    /// GetCameraCloseUpPos deactivate it again when done.
    /// </summary>
    public GameObject GetCameraAnchor()
    {
        if (anchor == null)
        {
            anchor = new GameObject();
            anchor.name = "camera_anchor";
        }
        else
            anchor.SetActive(true);

        return anchor;
    }

    /// <summary>
    /// Looks at a point 1 unit in front of the target and 1 up. It builds two candidate positions,
    /// each 4.5 units out along the target's yaw turned 68 degrees left and right, and 2.8 up. It
    /// returns the candidate whose direction from the look point is at the smaller angle to the
    /// current camera's direction, which keeps the camera swing short.
    /// </summary>
    public void GetCameraCloseUpPos( Transform targetTrans,out Vector3 pos, out Vector3 look)
    {
        look = targetTrans.position + targetTrans.forward * 1;
        look.y += 1f;

        Vector3 leftPos = Vector3.zero;
        Vector3 rightPos = Vector3.zero;
        GameObject anchor = GetCameraAnchor();
        anchor.transform.position = targetTrans.position;

        anchor.transform.localEulerAngles = new Vector3(targetTrans.localEulerAngles.x, targetTrans.localEulerAngles.y - 68, targetTrans.localEulerAngles.z);
        leftPos = anchor.transform.position + anchor.transform.forward * 4.5f;
        leftPos.y += 2.8f;

        anchor.transform.position = targetTrans.position;
        anchor.transform.localEulerAngles = new Vector3(targetTrans.localEulerAngles.x, targetTrans.localEulerAngles.y + 68, targetTrans.localEulerAngles.z);
        rightPos = anchor.transform.position + anchor.transform.forward * 4.5f;
        rightPos.y += 2.8f;

        Vector3 curcameraPos = Main.Instance.transform.position;
        Vector3 nor1 = curcameraPos - look;
        Vector3 nor2 = leftPos - look;
        Vector3 nor3 = rightPos - look;

        float angle1 = Vector3.Angle(nor1, nor2);
        float angle2 = Vector3.Angle(nor1, nor3);

        // On equal angles the right-hand candidate is chosen.
        if (angle1 < angle2)
            pos = leftPos;
        else
            pos = rightPos;

        anchor.SetActive(false);
    }

    /// <summary>
    /// Snaps with no smoothing, and also resets deltaPos so the battlefield slide does not resume
    /// from an older position.
    /// </summary>
    public void SetRightPos()
    {
        GetCameraNextPos(cameraState, out lastCameraPos, out lastCameraLookAt);

        xform.position = lastCameraPos;
        deltaPos = lastCameraPos;
        xform.LookAt(lastCameraLookAt);
        xform.position += vtShake;
    }

    /// <summary>
    /// In MANUAL these stored values are returned by GetManulPos every frame, so the camera stays
    /// here. No shake offset is applied on this call.
    /// </summary>
    public void ResetPos(Vector3 pos,Vector3 lookAt)
    {
        this.lastCameraPos = pos;
        this.lastCameraLookAt = lookAt;
        xform.position = lastCameraPos;
        xform.LookAt(lastCameraLookAt);
        deltaPos = lastCameraPos;
    }

    void UpdateCameraPosition()
    {
        // With LookAtRole false the transform is left wherever other code put it, while
        // lastCameraPos keeps being recomputed.
        if (!LookAtRole)
            return;

        // Only on a battlefield in overlook mode does the camera slide. deltaPos chases
        // lastCameraPos at 15 units per real second, and every other case snaps.
        if (LSingleton<MScene>.Instance.IsBattleField && cameraState == CameraState.AUTO_OVERLOOK_FOLLOW)
        {
            Vector3 start = deltaPos;
            Vector3 end = lastCameraPos;
            float dis = Vector3.Distance(start, end);

            float speed = 15f; //每秒移动的量

            // Within 0.03 units it snaps and turns to the look point; while sliding, the rotation
            // is left as it was last set.
            if (dis < 0.03f)
            {
                xform.position = lastCameraPos;
                xform.LookAt(lastCameraLookAt);
                xform.position += vtShake;
                deltaPos = lastCameraPos;
                //设置为最后一次距离
                lastDis = dis;
            }
            else
            {
                // Dividing by the time scale makes the slide speed independent of slow motion. At
                // scale 0.1 with deltaTime 0.0017 the step is 15*0.0017*10, about 0.25. The 0.01
                // floor keeps the divisor above zero.
                float timeScale = 0.01f;
                if (Time.timeScale >= 0.01)
                {
                    timeScale = Time.timeScale;
                }

                // lastDis is only refreshed when the remaining gap has changed by 0.2 or more
                // since it was last recorded.
                if (Mathf.Abs(dis - lastDis) < 0.2)
                {
                    deltaPos = Vector3.MoveTowards(start, end, speed * Time.deltaTime * (1 / timeScale));
                }
                else
                {
                    deltaPos = Vector3.MoveTowards(start, end, speed * Time.deltaTime * (1 / timeScale));
                    lastDis = dis;
                }
                xform.position = deltaPos;
                xform.position += vtShake;
            }
        }
        else
        {
            xform.position = lastCameraPos;
            xform.LookAt(lastCameraLookAt);
            xform.position += vtShake;
            deltaPos = lastCameraPos;
        }
    }

    delegate void CameraPosMaker(out Vector3 pos, out Vector3 look);
    /// <summary>
    /// Before Awake has built the table, it returns zero vectors. Afterwards the state's integer
    /// value indexes the table directly.
    /// </summary>
    public void GetCameraNextPos(CameraState state, out Vector3 pos, out Vector3 look)
    {
        if (cameraStateInfos != null)
        {
            cameraStateInfos[(int)state].cameraPosMaker(out pos, out look);
        }
        else
        {
            pos = new Vector3(0, 0, 0);
            look = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// lastCameraPos is not changed, so the next UpdateCamera overwrites this unless autoUpdate or
    /// LookAtRole is off.
    /// </summary>
    public void SetPos(Vector3 pos, Vector3 look)
    {
        xform.position = pos;
        xform.LookAt(look);
    }

    /// <summary>
    /// Writes local values, relative to the camera's parent if it has one.
    /// </summary>
    public void SetPosAndRot(Vector3 pos, Vector3 rot)
    {
        xform.localPosition = pos;
        xform.localRotation = Quaternion.Euler(rot);
    }

    /// <summary>
    /// Resets the blend state and starts easing distance toward dist in LateUpdate, with motion
    /// blur left off for this transition.
    /// </summary>
    public void SetDistanceSmooth(float dist = 6f, bool blur = true)
    {
        deltaFactor = 0.0f;
        moveFactor = 0.0f;
        toSetDist = dist;
        isSettingDist = true;
        isBlur = false;
    }

    /// <summary>
    /// The MotionBlur component on Main.Instance is looked up on first use and cached for both
    /// OpenBlur and CloseBlur.
    /// </summary>
    public void OpenBlur()
    {
        if (blurEffect == null)
            blurEffect = Main.Instance.GetComponent<MotionBlur>();
        blurEffect.enabled = true;
    }

    public void CloseBlur()
    {
        if (blurEffect == null)
            blurEffect = Main.Instance.GetComponent<MotionBlur>();
        blurEffect.enabled = false;
    }

    /// <summary>
    /// Each frame blends distance toward toSetDist by moveFactor. For example, distance 9, target 6
    /// and factor 0.2 give 9*0.8 + 6*0.2 = 8.4. Once within 0.05 it stops and turns blur off,
    /// whether or not blur was on.
    /// </summary>
    void DoSetDistanceSmooth()
    {
        if (isSettingDist)
        {
            if (isBlur)
                OpenBlur();
            moveFactor = LUtil.RefreshCameraFactor(Time.deltaTime, ref deltaFactor, cameraSpeed);
            distance = distance * (1 - moveFactor) + toSetDist * moveFactor;
            float toDetailed = Mathf.Abs(distance - toSetDist);
            if (toDetailed <= 0.05f)
            {
                isSettingDist = false;
                CloseBlur();
            }
        }
    }

    /// <summary>
    /// Eases back to maxDist with motion blur on during the move.
    /// </summary>
    public void RestoreDistance()
    {
        deltaFactor = 0.0f;
        moveFactor = 0.0f;
        toSetDist = maxDist;
        isSettingDist = true;
        isBlur = true;
    }

    public void SetCameraState(CameraState state)
    {
        this.cameraState = state;
    }
    
    /// <summary>
    /// Rotates (0,0,-distance) by Euler(x, y, 0) and adds it to the target position raised by the
    /// height. With x 0, y 45 and distance 9 the horizontal offset is about (-6.36, 0, -6.36).
    /// Returns Vector3.zero when there is no target.
    /// </summary>
    private Vector3 CalculatePosition(float rotationX, float rotationY, float distance, float cameraHeightOffset)
    {
        Vector3 position;

        Transform target = getTarget();

        if (target == null)
        {
            return Vector3.zero;
        }
       
        Vector3 vDistance = new Vector3(0.0f, 0.0f, -distance);
        Vector3 offsetFromWall = new Vector3(target.position.x, target.position.y + cameraHeightOffset, target.position.z);

        Quaternion rot = Quaternion.Euler(rotationX, rotationY, 0);

        position = offsetFromWall + rot * vDistance;

        return position;
    }

    float CalCameraHeightOffset(bool isSwing)
    {
        float cameraheight = 0f;

        if (isSwing)
            cameraheight = distance * distance * (1f / heightScale) + cameraHeightOffset;
        else
            cameraheight = distance + cameraHeightOffset;
        return cameraheight;
    }

    /// <summary>
    /// Works only in City scenes. The pinch delta is negated and scaled by frame time, so a
    /// positive delta shortens the distance. For example, distance 8, delta 60 and deltaTime 0.02
    /// give 6.8, which is then clamped to minDist..maxDist.
    /// </summary>
    void OnPinch(FingerEvent e)
    {
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.City)
            return;

        FingerPinch pinch = e as FingerPinch;
        float delta = -pinch.delta * Time.deltaTime;
        float newDistance = distance + delta;
        if (newDistance > maxDist)
            newDistance = maxDist;
        else if (newDistance < minDist)
            newDistance = minDist;

        if (distance != newDistance)
        {
            oldDistance = distance;
            distance = newDistance;
        }

        // The guide is told the zoom direction only after at least one change has been recorded
        // and not on the frame the gesture starts.
        if (oldDistance > 0f && !pinch.IsStart)
        {
            if (distance > oldDistance)
                LSingleton<UINewbieGuide>.Instance.DoPinch(false);
            else if (distance < oldDistance)
                LSingleton<UINewbieGuide>.Instance.DoPinch(true);
        }
    }

    /// <summary>
    /// In World scenes both angles are forced to 0, overriding whatever the caller set. ySub lowers
    /// only the position, not the look point, so a positive value tilts the view upward.
    /// </summary>
    void GetNewPos(out Vector3 pos, out Vector3 look, float ySub = 0)
    {
        heightOffset_afterCal = CalCameraHeightOffset(isSwing);

        if (LSingleton<MScene>.Instance.SceneType == ESceneType.World)
            rotateX = rotateY = 0;

        pos = CalculatePosition(rotateX, rotateY, distance, heightOffset_afterCal);
        pos.y -= ySub;

        Transform target = getTarget();
        look = target != null ? target.position : Vector3.zero;

        look.y += cameraRotateX;
    }

    /// <summary>
    /// The angles are rewritten on every call, so outside edits to rotateX/rotateY have no effect
    /// in this mode.
    /// </summary>
    public void GetOverLookFollowPos(out Vector3 pos, out Vector3 look)
    {
        rotateX = DEFAULT_ROTATEX;
        rotateY = DEFAULT_ROTATEY;
        GetNewPos(out pos, out look);
    }

    public void GetBackOverLookFollowPos(out Vector3 pos, out Vector3 look)
    {
        rotateX = DEFAULT_ROTATEX;
        rotateY = BACK_ROTATEY;
        GetNewPos(out pos, out look);
    }

    /// <summary>
    /// Uses whatever rotateX/rotateY currently hold, such as values left by an earlier overlook
    /// mode, and drops the camera by 5.
    /// </summary>
    public void GetFrontLookFollowPos(out Vector3 pos, out Vector3 look)
    {
        GetNewPos(out pos, out look, 5f);
    }

    /// <summary>
    /// Sits backDistance behind the target along its own facing at a fixed 2.6 above it,
    /// independent of distance and the rotate fields.
    /// </summary>
    public void GetBackLookFollowPos(out Vector3 pos, out Vector3 look)
    {
        Transform target = getTarget();

        pos = target.position + target.forward * backDistance * -1;
        pos.y = target.position.y + 2.6f;
        look = target.position;

        look.y += cameraRotateX;
    }

    public void GetManulPos(out Vector3 pos, out Vector3 look)
    {
        pos = lastCameraPos;
        look = lastCameraLookAt;
    }

    #region Mask
    /// <summary>
    /// Stores one material's original shader and colour so that RecoverObject can restore them.
    /// </summary>
    class MSCData
    {
        public Material material;
        public Color color = Color.white;
        public Shader shader = null;
    }

    /// <summary>
    /// index records the SetMask pass in which the object was last found blocking the view.
    /// RecoverObject restores only entries whose index is out of date.
    /// </summary>
    private class HideObjectData
    {
        public int instanceId = 0;
        public MSCData[] data = null;
        public int index = 0;
    }

    //对象池避免GC
    Dictionary<int, HideObjectData> lastHideObjctDic = new Dictionary<int, HideObjectData>();
    Dictionary<int, HideObjectData> curHideObjctDic = new Dictionary<int, HideObjectData>();
    /// <summary>
    /// Walks children first, then handles this object if it has a renderer. An entry already
    /// recorded this pass is skipped. One carried over from the last pass is moved forward with a
    /// new index and keeps its saved originals. Otherwise the originals are saved and the shader is
    /// replaced. Every path returns false.
    /// </summary>
    private bool SetAlphaTree(GameObject obj)
    {
        if (obj == null)
            return false;

        foreach (Transform it in obj.transform)
        {
            SetAlphaTree(it.gameObject);
        }

        if (obj.renderer == null)
            return false;

        if (curHideObjctDic.ContainsKey(obj.GetInstanceID()))
            return false;

        HideObjectData data = null;
        if (lastHideObjctDic.TryGetValue(obj.GetInstanceID(), out data))
        {
            data.index = hideIndex;
            curHideObjctDic.Add(obj.GetInstanceID(), data);
            return false;
        }
        
        var color = Color.white;

        data = new HideObjectData();
        data.index = hideIndex;

        // Unity's Renderer.materials gives the renderer its own material instances, so the edits
        // below affect only this object.
        var mtls = obj.renderer.materials;//可能会GC一次
        int mtlCount = mtls.Length;

        if (mtlCount > 0)
        {
            data.data = new MSCData[mtlCount];

            for (int i = 0; i < mtlCount; ++i)
            {
                data.data[i] = new MSCData();

                data.data[i].shader = obj.renderer.materials[i].shader;
                data.data[i].material = obj.renderer.materials[i];

                obj.renderer.materials[i].shader = alphaShader;
                bool hasProperty = obj.renderer.materials[i].HasProperty("_Color");
                if (hasProperty)
                {
                    //保存该材质的颜色状态
                    data.data[i].color = obj.renderer.materials[i].GetColor("_Color");
                    // The starting alpha is capped at 0.4 and then lerped toward 0.1 by
                    // 2*deltaTime. At deltaTime 0.02 that is 0.4 - 0.3*0.04 = 0.388. RGB becomes
                    // white, and the original colour is saved above for restoring.
                    lastApha = obj.renderer.materials[i].GetColor("_Color").a;
                    if (lastApha > initAlpha)
                        lastApha = initAlpha;
                    color.a = Mathf.Lerp(lastApha, minAlpha, 2 * Time.deltaTime);
                    obj.renderer.materials[i].SetColor("_Color", color);
                }
            }
        }

        // Objects with no materials are still recorded, with data null, and RecoverObject skips
        // those.
        curHideObjctDic.Add(obj.GetInstanceID(), data);

        return false;
    }

    float initAlpha = 0.4f;
    float minAlpha = 0.1f;
    float lastApha = 0.4f;
    public Shader alphaShader;

    private int hideIndex = 0;
    /// <summary>
    /// Static, so all instances share one 0.2-second throttle for SetMask.
    /// </summary>
    static float lastTime = Time.time;
    /// <summary>
    /// hideIndex is incremented on each pass that passes the throttle. Only the first collider hit
    /// on the line from the camera to the target is examined, and only character or building layers
    /// are faded. Recovery runs on both branches, so anything no longer blocking gets restored.
    /// </summary>
    private void SetMask()
    {
        if (Time.time - lastTime < 0.2)
            return; lastTime = Time.time;

        RaycastHit hitInfo;
        Vector3 rolePos = getTarget().position;
        hideIndex++;
        if (Physics.Linecast(xform.position, rolePos, out hitInfo))
        {
            GameObject go = hitInfo.collider.gameObject;

            if (go == null)
                return;

            if (go.layer == (int)ELayerMask.character || 
                go.layer == (int)ELayerMask.building)
            {
                SetAlphaTree(go);
            }
            
            RecoverObject();
        }
        else
            RecoverObject();
    }

    private void RecoverObject()
    {
        // Entries re-marked this pass also sit in curHideObjctDic with the new index, so only
        // objects that stopped blocking the view get their shader and colour back.
        foreach (HideObjectData data in lastHideObjctDic.Values)
        {
            if (data.index == hideIndex)
                continue;

            if (data.data == null)
                continue;

            foreach (var m in data.data)
            {
                m.material.shader = m.shader;
                if (m.material.HasProperty("_Color"))
                {
                    m.material.SetColor("_Color", m.color);
                }
            }
        }
        lastHideObjctDic.Clear();

        // After the swap, this pass's occluders become the previous set, and the cleared
        // dictionary collects the next pass.
        var tempDict = lastHideObjctDic;
        lastHideObjctDic = curHideObjctDic;
        curHideObjctDic = tempDict;
    }
    #endregion

    //设置屏幕边缘红色特效
    AssetHandler screenRedFx = null;
    /// <summary>
    /// Set when a spawn has been requested, so repeated show calls do not spawn a second effect.
    /// Cleared on hide.
    /// </summary>
    bool screenRedSwpan = false;
    bool screenRedDisplay = false;
    float screenRedFxScale_X = 1f;
    float screenRedFxScale_Z = 1f;

    /// <summary>
    /// The pulse alpha moves between A (0.4) and B (0.8) at Speed per second. ShowScreenRedFx sets
    /// Speed to the scale times SpeedT.
    /// </summary>
    float currentRedAlpha = 0f;
    float currentRedAlphaRatio = 1f;
    float currentRedAlpha_Speed = 0.4f;
    float currentRedAlpha_A = 0.4f;
    float currentRedAlpha_B = 0.8f;
    float currentRedAlpha_SpeedT = 1f;
    bool currentRedAlphaAdd = true;

    /// <summary>
    /// Returns early only while a boss cut is active and the camera is either off the battlefield
    /// or following an actor that MBattle does not report as the role. alphaScale scales both the
    /// pulse speed and the final alpha; 0.5 gives 0.5 per second and written alpha between 0.2 and
    /// 0.4.
    /// </summary>
    public void ShowScreenRedFx(bool show, float alphaScale = 1f)
    {
        if ((!LSingleton<MScene>.Instance.IsBattleField || LSingleton<MBattle>.Instance.IsRole(getActor().id) == false) &&
            LSingleton<CCutBoss>.Instance.IsCutBossState == true )
            return;

        screenRedDisplay = show;
        currentRedAlphaRatio = alphaScale;
        currentRedAlpha_Speed = currentRedAlphaRatio * currentRedAlpha_SpeedT;
        if (show)
        {
            if (!screenRedSwpan)
            {
                screenRedSwpan = true;
                Camera fuiCamera = CYDATO.FUITool.Camera;
                screenRedFx = AssetManager<FxManager>.Instance.ReqEasySpawn(47, fuiCamera.transform.position,
                                                                       Vector3.zero, null,
                                                                       ShowScreenRedFxCallBack, alphaScale,
                                                                       null, null, true);
            }
        }
        else
        {
            screenRedSwpan = false;
            if (screenRedFx != null)
            {
                if (screenRedFx.Xform != null)
                {
                    // The scale is reset before the handle goes back to FxManager.
                    screenRedFx.Xform.localScale = new Vector3(1, 1, 1);
                }
                AssetManager<FxManager>.Instance.ReqDespawn(screenRedFx);
                screenRedFx = null;
            }
        }
    }

    /// <summary>
    /// Moves the effect to the CUTSCREEN layer and stretches its "Plane" child to fill the
    /// orthographic UI camera. With orthographicSize 1, aspect 16/9 and a 10x10 mesh, the view is
    /// 3.56 by 2, so the scale is about (0.356, 1, 0.2). Animations are stopped, leaving
    /// PlayRedScreenAnimation to drive the alpha.
    /// </summary>
    void ShowScreenRedFxCallBack(AssetHandler hanlder)
    {
        if (hanlder.IsSucc())
        {
            LUtil.SetLayer(hanlder.Xform, (int)ELayerMask.CUTSCREEN);

            Camera fuiCamera = CYDATO.FUITool.Camera;
            float camera_height = fuiCamera.orthographicSize * 2;
            float camera_width = camera_height * fuiCamera.aspect;

            float fx_width = 0f;
            float fx_height = 0f;
            Transform fx_plan = hanlder.Xform.FindChild("Plane");
            if (fx_plan != null)
            {
                MeshFilter mesh = fx_plan.gameObject.GetComponent<MeshFilter>();
                fx_width = mesh.mesh.bounds.size.x;
                fx_height = mesh.mesh.bounds.size.z;

                screenRedFxScale_X = camera_width / fx_width;
                screenRedFxScale_Z = camera_height / fx_height;
            }

            hanlder.Xform.localScale = new Vector3(1, 1f, 1);
            if (fx_plan != null)
                fx_plan.localScale = new Vector3(screenRedFxScale_X, 1, screenRedFxScale_Z);

            Animation[] anims = hanlder.Xform.GetComponentsInChildren<Animation>();
            foreach (Animation anim in anims)
            {
                anim.Stop();
            }

            MeshRenderer[] meshRender = hanlder.Xform.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer render in meshRender)
            {
                render.material.shader = Shader.Find("Particles/Alpha Blended");
                Vector4 oldTintColor = render.material.GetVector("_TintColor");
                render.material.SetVector("_TintColor", new Vector4(Color.red.r, Color.red.g, Color.red.b, currentRedAlpha));
            }
        }
    }

    /// <summary>
    /// Runs every Update while the effect is shown and spawned, stepping currentRedAlpha and
    /// writing it, times the scale, to each renderer's _TintColor.
    /// </summary>
    private void PlayRedScreenAnimation()
    {
        if (screenRedDisplay && screenRedFx != null && screenRedFx.Xform != null)
        {
            MeshRenderer[] meshRender = screenRedFx.Xform.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer render in meshRender)
            {
                float tempAlpha = currentRedAlpha;
                if (currentRedAlphaAdd)
                {
                    tempAlpha = currentRedAlpha + Time.deltaTime * currentRedAlpha_Speed;
                }
                else
                {
                    tempAlpha = currentRedAlpha - Time.deltaTime * currentRedAlpha_Speed;
                }

                // Crossing a bound clamps the alpha to that bound and reverses direction, so the
                // alpha bounces between A and B.
                if (tempAlpha > currentRedAlpha_B)
                {
                    currentRedAlphaAdd = false;
                    currentRedAlpha = currentRedAlpha_B;
                }
                else if (tempAlpha < currentRedAlpha_A)
                {
                    currentRedAlphaAdd = true;
                    currentRedAlpha = currentRedAlpha_A;
                }
                else
                {
                    currentRedAlpha = tempAlpha;
                }

                Vector4 oldTintColor = render.material.GetVector("_TintColor");
                // Keeps the tint's RGB set at spawn and replaces only its alpha.
                render.material.SetVector("_TintColor", new Vector4(oldTintColor.x, oldTintColor.y, oldTintColor.z, currentRedAlpha * currentRedAlphaRatio));
            }
        }
    }

}
