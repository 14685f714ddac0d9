/*
 * Runs the boss cutting sequence. It freezes the boss and the AI, flies the camera to the boss,
 * and slows time while a UICutBoss component is attached. It then kills the boss, reports hits for
 * coins and restores the camera. The expected order is BeginCutBoss, then MoveCameraToBoss, whose
 * shot ends in OnMoveCameraToBoss. StopCutBoss follows at battle end, then RestoreCameraFromBoss,
 * whose pop ends in OnRestoreCamera. IsCutBoss covers only the cutting phase and is cleared in
 * StopCutBoss, while IsCutBossState stays true until the camera is restored. BossActor is held
 * across the whole sequence and is released only in OnRestoreCamera. Register must run for coin
 * replies to reach OnResponeAddCoin.
 */
using System;
using UnityEngine;

public class CCutBoss : LSingleton<CCutBoss>
{
    public delegate void CutBossCallback();

    public bool IsCutBossState = false;
    public bool IsCutBoss = false;
    public bool IsMoveCamera = false;
    public EActor BossActor = null;
    public GameObject BossObj = null;
    /// <summary>
    /// A single slot shared by MoveCameraToBoss and RestoreCameraFromBoss. Each call replaces it,
    /// and it runs when that step's camera shot finishes.
    /// </summary>
    private CutBossCallback cutBossCallback = null;
    public float TimeScale = 1.0f;
    /// <summary>
    /// TimeScale_Static and Time_Static are passed to StartBulletTime during cutting. TimeScale
    /// mirrors the current rate and is set back to 1.0 when cutting stops.
    /// </summary>
    public float TimeScale_Static = 0.02f;
    public float Time_Static = 5.0f;
    public Vector3 BossPos = Vector3.zero;
    public uint coinNum = 0;
    /// <summary>
    /// Hit count for the current cut, reset to 0 in BeginCutBoss and after each report. As a byte
    /// it holds 0–255.
    /// </summary>
    private byte timeHit;
    public byte TimeHit
    {
        get { return timeHit; }
        set { timeHit = value; }
    }

    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_BOSSCOIN, OnResponeAddCoin);
    }

    public void ClearCutBossState()
    {
        IsCutBoss = false;
        IsCutBossState = false;
    }

    /// <summary>
    /// Hides the given HP object while cutting and shows it otherwise, returning true only when it
    /// hid it. A null obj is left alone and yields false.
    /// </summary>
    public bool DecideHpObj(GameObject obj)
    {
        if (obj != null)
        {
            if (IsCutBoss)
            {
                obj.SetActive(false);
                return true;
            }
            else
            {
                obj.SetActive(true);
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Switches off AI, cancels any skill in progress and forces idle, so the boss stands still
    /// during the sequence.
    /// </summary>
    public void SetBossState(EActor actor)
    {
        actor.aiEnable = false;
        actor.ctrl.CancelSkill();
        actor.ctrl.ForceIdle();
    }

    /// <summary>
    /// Only a boss flagged HasBeenCut is killed. It plays the death, starts the DelayDisappear
    /// coroutine on its controller and begins exploding.
    /// </summary>
    public void SetBossDie()
    {
        if (BossActor.HasBeenCut)
        {
            BossActor.ctrl.SetDie();
            BossActor.ctrl.PlayDie(URelive.Revive, 0);
            BossActor.ctrl.StartCoroutine("DelayDisappear");
            BossActor.BeiginExplode = true;
        }
    }

    /// <summary>
    /// A null actor does nothing. Otherwise this pauses all AI, hides every other actor, resets the
    /// hit and coin counters and raises both cut flags. IsMoveCamera is reset here, and
    /// OnRestoreCamera calls the door trigger only if something has set it since.
    /// </summary>
    public void BeginCutBoss(EActor actor)
    {
        if (actor != null)
        {
            SetBossState(actor);
            LSingleton<CAI>.Instance.PauseAll(true);
            BossActor = actor;
            BossActor.HasBeenCut = true;
            LSingleton<MScene>.Instance.ShowOtherAcotor(false, BossActor);
            TimeHit = 0;
            coinNum = 0;


            IsCutBossState = true;
            IsCutBoss = true;
            IsMoveCamera = false;

            // BossObj is captured only when the actor has a game object, and BeginBeenCut runs on
            // the controller 0.5 seconds later. Without an object, BossObj keeps its previous
            // value, which MoveCameraToBoss tests.
            if (BossActor.obj != null)
            {
                BossObj = BossActor.obj;
                BossActor.ctrl.Invoke("BeginBeenCut", 0.5f);
            }
            LSingleton<CTrigger>.Instance.Trigger(ETriggerType.CutBossBegin, (int)BossActor.actorId, null);
        }
    }

    public void MoveCameraToBoss(GameObject boss = null, CutBossCallback callback = null)
    {
        // Returns early when no BossObj is held, leaving the stored callback untouched.
        if (BossObj == null)
            return;

        cutBossCallback = callback;

        Transform _transform = BossObj.transform;
        // Saved so that OnMoveCameraToBoss can put the boss back where it stood when the shot
        // began.
        BossPos = _transform.position;
        Vector3 cameraLookAt = _transform.position + _transform.forward * 1.0f;
        // The capsule height is scaled by the boss's y scale, and the camera aims at 60% of that
        // one unit in front of the boss. For example, height 2 at scale 1.5 gives 3, so the
        // look-at point sits 1.8 above the boss origin. BossObj is expected to carry a
        // CapsuleCollider.
        float _height = BossObj.GetComponent<CapsuleCollider>().height * BossObj.transform.localScale.y;
        cameraLookAt.y = cameraLookAt.y + _height * 0.6f;

        // The anchor copies the boss's position, scale and local rotation, and its forward axis
        // places the camera 4.7 units ahead at 85% of the height (2.55 in the example). The anchor
        // is then deactivated.
        GameObject cameraAnchor = LSingleton<MRole>.Instance.camera.GetCameraAnchor();
        cameraAnchor.transform.position = _transform.position;
        cameraAnchor.transform.localScale = _transform.localScale;
        cameraAnchor.transform.localEulerAngles = _transform.localEulerAngles;

        Vector3 cameraPosition = cameraAnchor.transform.position + cameraAnchor.transform.forward * 4.7f;
        cameraPosition.y = cameraPosition.y + _height * 0.85f;
        cameraAnchor.SetActive(false);

        // The move shot is pushed between StartPushShot and EndPushShot, which is handed
        // OnMoveCameraToBoss as its completion callback. RestoreCameraFromBoss later pops this
        // shot.
        UIMoviePlayer.MovieShot _shot = UIMovieShot.MakeCameraMoveShot(cameraPosition, cameraLookAt, 0.7f, UIRoleCamera.CameraState.MANUAL);
        LSingleton<CMovie>.Instance.GetPlayer().StartPushShot();
        LSingleton<CMovie>.Instance.GetPlayer().PushShot(_shot);
        LSingleton<CMovie>.Instance.GetPlayer().EndPushShot(OnMoveCameraToBoss);
    }

    /// <summary>
    /// Runs the caller's callback first. It then moves the boss back to BossPos, turns off role
    /// finger input, starts bullet time and attaches UICutBoss, which StopCutBoss later destroys.
    /// </summary>
    public void OnMoveCameraToBoss(object arg = null)
    {
        if (cutBossCallback != null) cutBossCallback();

        BossActor.xform.position = BossPos;
        Main.Instance.SetRoleFingerActive(false);
       LSingleton<MRole>.Instance.camera.StartBulletTime(Time_Static, TimeScale_Static);
       TimeScale = TimeScale_Static;
        // 将UICutBoss作为boss的组件添加到boss身上


        UICutBoss _uiCutBoss = BossObj.AddComponent<UICutBoss>();
        _uiCutBoss.Init(BossActor);

        // Controller speed is raised to 10 for the cut and set back to 1 in StopCutBoss.
        BossActor.ctrl.SetSpeed(10.0f);
    }

    /**
     * StopCutBoss 是战斗结束后调用的
     * 战斗结束检测是否此次为boss战，
     * 如果是boss战设置boss死亡
     */
    public void StopCutBoss()
    {
        // Does nothing unless cutting is active, so a repeated call has no effect.
        if (IsCutBoss)
        {
            Main.Instance.SetRoleFingerActive(true);
            BossActor.ctrl.SetSpeed(1.0f);
            SetBossDie();
            BossActor.ctrl.Invoke("StopBeenCut", 0.7f);
            // The hit report reads BossActor.id, so it must run before OnRestoreCamera releases
            // BossActor.
            RequestAddCoin();
            IsCutBoss = false;
            TimeScale = 1.0f;

            UICutBoss _uiCutBoss = BossObj.GetComponent<UICutBoss>();
            if (_uiCutBoss != null)
            {
                UnityEngine.Object.Destroy(_uiCutBoss);
            }
        }
    }

    public void RestoreCameraFromBoss(CutBossCallback callback = null)
    {
        cutBossCallback = callback;

        LSingleton<MScene>.Instance.ShowActor(true);
        LSingleton<CMovie>.Instance.GetPlayer().PopShot(OnRestoreCamera);
    }

    public void OnRestoreCamera(object arg = null)
    {
        // Resumes AI and hides the battle UI if no PVE monsters remain. It runs the callback and
        // fires CutBossEnd while BossActor is still set, and only then releases the boss
        // references.
        IsCutBossState = false;
        LSingleton<CAI>.Instance.PauseAll(false);

        if (!LSingleton<MScene>.Instance.IsExitActorType(ActorType.Monster, ESceneType.PVE))
        {
            CYDATO.MainSingleton<UIBattle>.Instance.Active = false;
        }
        CYDATO.MainSingleton<UIBattle>.Instance.RefreshBossBlood(0, false);

        if (IsMoveCamera)
        {
            LSingleton<UIBattleDoorCtrl>.Instance.FinishedOpenDoorTigger();
            IsMoveCamera = false;
        }

        if (cutBossCallback != null) cutBossCallback();
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.CutBossEnd, (int)BossActor.actorId, null);

        //关camare时候如果鸡蛋boss还没死就删除

        if (LSingleton<MScene>.Instance.ContainsKey(BossActor.id))
        {
            LSingleton<MScene>.Instance.Del(BossActor.id);
        }

        BossActor = null;
        BossObj = null;
        BossPos = Vector3.zero;

        // Finally advances CFight's exEventQueue by one entry.
        LSingleton<CFight>.Instance.exEventQueue.DeQueue();
    }

    public void RequestAddCoin()
    {
        // Sends nothing when no hits were counted. Resetting TimeHit afterwards keeps the same
        // hits from being sent twice.
        if (TimeHit != 0)
        {
            SoulProtocol.HitTimeReq msg = new SoulProtocol.HitTimeReq();
            msg.id = BossActor.id;
            msg.times = TimeHit;
            LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.HitTimeReq>(msg, SMsgDefine.MSG_CUTBOSS_ADDCOIN);
            TimeHit = 0;
        }
    }

    /// <summary>
    /// A zero coin value leaves coinNum unchanged, while a non-zero value replaces it rather than
    /// adding to it.
    /// </summary>
    public void OnResponeAddCoin(byte[] msg)
    {
        SoulProtocol.HitTimeMsg response = (SoulProtocol.HitTimeMsg)ProtobufNet.Deserialize<SoulProtocol.HitTimeMsg>(msg);
        if (response != null)
        {
            if (response.coin != 0)
            {
                LUtil.Log("切boss金币增加了" + response.coin);
                coinNum = response.coin;
            }
        }
    }
}
