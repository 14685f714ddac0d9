/*
 * Runs a timed boss-slicing minigame in which finger swipes drag an invisible trigger cube through
 * the boss, and each qualifying contact counts a hit. Init builds the cube, the four-digit
 * countdown, the tip box, a blue screen filter and one sword effect. Afterwards OnFingerSlip moves
 * the cube, and OnTriggerStay turns contacts into hits, coins and slash effects. Update redraws
 * the remaining time and the seconds since the last hit, which OnTriggerStay uses to space hits
 * out. OnDestroy unregisters the swipe handler and tears down every object and effect that Init
 * and the hits created.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDATO;

public class UICutBoss : MonoBehaviour
{
    EActor eActor;

    /// <summary>
    /// Screen point of the swipe sampled about every gapTime_pos seconds, so it trails `now`; zero
    /// means no swipe is active.
    /// </summary>
    private Vector3 current_pos = Vector3.zero;

    /// <summary>
    /// Invisible trigger "blade" that follows the finger; it is active only between a swipe's Start
    /// and End.
    /// </summary>
    GameObject cube = null;

    /// <summary>
    /// Empty UI anchors that orient slash effects; OnTriggerStay clears them when more than three
    /// exist.
    /// </summary>
    List<GameObject> anchorDic = new List<GameObject>();

    /// <summary>
    /// Every spawned sword effect handler, including the one from Init, despawned together by
    /// ClearAnchor or OnDestroy.
    /// </summary>
    List<AssetHandler> fxs = new List<AssetHandler>();

    /// <summary>
    /// Real-time start of the countdown and its length in seconds, read from CCutBoss in Init.
    /// </summary>
    float beginTime = 0;
    float time = 0;

    GameObject timeAchor = null;
    FUIPanel[] timePanel = new FUIPanel[4];

    /// <summary>
    /// Base icon id of the digit sprites: digit d is drawn with icon beginIndex + d.
    /// </summary>
    int beginIndex = 1000048;

    Vector3 start;
    Vector3 now;
    Vector3 hitPos;

    /// <summary>
    /// Vector from the boss's upper body to the camera; its length is the depth used to project
    /// screen points, and its direction orients the cube.
    /// </summary>
    Vector3 dir;
    Camera mainCamera;

    int state = (int)enum_Touch_State.Start;

    /// <summary>
    /// Minimum seconds between two counted hits.
    /// </summary>
    float gapTime = 0.13f;

    /// <summary>
    /// Real time of the last counted hit, and the seconds since then as refreshed each frame by
    /// Update.
    /// </summary>
    float recordTime = 0;
    float recordLastTime = 0;


    /// <summary>
    /// Interval in seconds for resampling current_pos during a swipe.
    /// </summary>
    float gapTime_pos = 0.06f;

    float recordTime_pos = 0;
    float recordLastTime_pos = 0;

    GameObject TipsObj = null;
    FUISprite TopTipsBox_Static = null;
    FUILabel TopTipslabel_Static = null;

    AssetHandler screenBlueFx = null;
    float screenRedFxScale_X = 1f;
    float screenRedFxScale_Z = 1f;

    /// <summary>
    /// Shader saved by Store before the blue filter overrides it; only one shader is kept.
    /// </summary>
    Shader m_shader = null;

    public void ClearAnchor()
    {
        foreach (GameObject item in anchorDic)
            GameObject.Destroy(item);
        anchorDic.Clear();

        // Effects are despawned with a 0.2 second delay, while OnDestroy uses 0.
        AssetManager<FxManager>.Instance.ReqDespawnArray(fxs.ToArray(), 0.2f);
        fxs.Clear();
    }

    /// <summary>
    /// Must run before any swipe, because OnFingerSlip and OnTriggerStay use the camera, dir and
    /// cube that are set here.
    /// </summary>
    public void Init(EActor eActor)
    {
        this.eActor = eActor;

        mainCamera = Main.Instance.camera;

        // Aims at 60% of the scaled capsule height above the actor's pivot, roughly the upper
        // body.
        float halfHeight = eActor.obj.GetComponent<CapsuleCollider>().height * eActor.obj.transform.localScale.y * 0.6f;
        Vector3 pos = new Vector3(eActor.xform.transform.position.x,
                                  eActor.xform.transform.position.y + halfHeight,
                                  eActor.xform.transform.position.z);

        dir = (mainCamera.transform.position - pos) * 1;

        cube = GameObject.CreatePrimitive(PrimitiveType.Cube);

        Rigidbody triggerRig = cube.AddComponent<Rigidbody>();
        triggerRig.useGravity = false;

        BoxCollider box = cube.GetComponent<BoxCollider>();
        box.isTrigger = true;
        // The renderer is hidden so the cube acts only as a trigger; the Rigidbody is needed for
        // trigger callbacks, and gravity is off so it stays where it is placed.
        cube.renderer.enabled = false;

        LUtil.SetLayer(cube.transform, 22);
        cube.name = "cut_boss_cube";
        // Thin on x and y and long on z; the Move step points z along dir, so the blade spans the
        // depth toward the camera.
        cube.transform.localScale = new Vector3(cube.transform.localScale.x * 0.3f, cube.transform.localScale.y * 0.2f, cube.transform.localScale.z * 2f);

        ShowBlueMask(true);

        // Uses real time so the countdown is unaffected by Time.timeScale.
        time = LSingleton<CCutBoss>.Instance.Time_Static;
        beginTime = Time.realtimeSinceStartup;

        timeAchor = FUITool.AddEmptyObject(FUITool.CacheBase, "time_achor");
        timeAchor.transform.localPosition = new Vector3(515, 320);
        Vector3 timePanelPos = new Vector3(-85, 0);
        Vector3 timePos1 = new Vector3(50, 0);
        Vector3 timePos2 = new Vector3(70, 0);
        // Lays out mm:ss-style digits at x = -85, -35, 35, 85; the larger 70-unit step after the
        // second digit leaves a gap between seconds and hundredths.
        for (int i = 0; i < 4; ++i)
        {
            timePanel[i] = new FUIPanel(timeAchor, "time_0", beginIndex);
            timePanel[i].LocalPosition = timePanelPos;
            timePanel[i].Sprite.IconId = beginIndex + 1;
            if (i == 1)
                timePanelPos += timePos2;
            else
                timePanelPos += timePos1;
        }
        FUIPanel label = new FUIPanel(timeAchor, "label", 1058);

        {
            createTipBox();
            ShowBattleTips_Static(LSingleton<MCsv>.Instance.Str("cut_boss_tip"));
        }

        CreateSwordFx();
    }

    /// <summary>
    /// 创建切怪提示框
    /// </summary>
    private void createTipBox()
    {
        // Builds the box only once and leaves it hidden until ShowBattleTips_Static.
        if (TipsObj == null)
        {
            TipsObj = FUITool.AddEmptyObject(FUITool.CacheBase, "cutboss_static_tip_box");
            TipsObj.transform.localPosition += new Vector3(0, 360);
            TopTipsBox_Static = FUI.SpriteWithId(TipsObj, (int)EFrontSprite.PowerBox,
                                                UIWidget.Pivot.TopRight, null);

            TopTipslabel_Static = FUI.Label(TipsObj, "-", 12111714,
                                            UIWidget.Pivot.TopLeft, null);

            // Box is the label's scale plus 30 by 20 of padding, and the label sits half the box
            // height down.
            TopTipsBox_Static.LocalScal = TopTipslabel_Static.LocalScal + new Vector3(30f, 20f);
            TopTipslabel_Static.LocalPosition = new Vector3(0, -TopTipsBox_Static.LocalScal.y / 2, 0);
            TipsObj.SetActive(false);
        }
    }

    // 销毁切怪提示框
    private void destroyTipBox()
    {
        if (TipsObj != null)
        {
            GameObject.Destroy(TipsObj);
            TipsObj = null;
        }
    }

    /// <summary>
    /// 显示切怪提示
    /// </summary>
    /// <param name="tips"></param>
    public void ShowBattleTips_Static(string tips)
    {
        if (TipsObj != null && TopTipslabel_Static != null)
        {
            TopTipslabel_Static.text = tips;
            // Width grows 30 units per character, so an 8-character tip gives a width of 240.
            TopTipsBox_Static.LocalScal = new Vector3(tips.Length * 30, TopTipsBox_Static.LocalScal.y);
            TipsObj.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭切怪提示
    /// </summary>
    public void CloseBattleTips_Static()
    {
        if (TipsObj != null)
        {
            TipsObj.SetActive(false);
        }
    }

    void SetTime(float time)
    {
        // At zero or below the digits are not updated, so the display keeps its last value.
        if (time <= 0) return;

        // Example: 12.5 gives seconds 1 and 2 and hundredths 5 and 0, so the icons are
        // beginIndex+1, +2, +5, +0.
        int sTime = (int)time;
        int sT = sTime / 10;
        int sS = sTime - sT * 10;
        timePanel[0].Sprite.IconId = beginIndex + sT;
        timePanel[1].Sprite.IconId = beginIndex + sS;

        int msTime = (int)((time - sTime) * 100);
        int msT = msTime / 10;
        int msS = msTime - msT * 10;
        timePanel[2].Sprite.IconId = beginIndex + msT;
        timePanel[3].Sprite.IconId = beginIndex + msS;
    }

    /// <summary>
    /// 创建切杀特效
    /// </summary>
    void CreateSwordFx(Transform root = null)
    {
        AssetHandler fxHandler = AssetManager<FxManager>.Instance.ReqEasySpawn((uint)EventId_Fx.Fx_KillWind,
                                                           root,
                                                           CreateSwordFxCallBack,
                                                           eActor);
        // The handler is stored right away, before the asynchronous callback, so a later clear can
        // despawn it even if loading has not finished.
        fxs.Add(fxHandler);
    }

    public void CreateSwordFxCallBack(AssetHandler hanlder)
    {
        if (hanlder.IsSucc())
        {
            ParticleSystem[] particles = hanlder.Xform.GetComponentsInChildren<ParticleSystem>(true);

            foreach (var particle in particles)
            {
                // Plays the particles 50 times faster, so the slash shows almost instantly.
                particle.playbackSpeed = 50f;
            }

            hanlder.Xform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            LUtil.SetLayer(hanlder.Xform, 31);
        }
    }

    void Awake()
    {
        // Registered in Awake so the handler exists before Init; OnDestroy removes it.
        Finger.Instance.RegisteEvent(FINGER_EVENT.FingerSlip, OnFingerSlip);
    }

    void OnDestroy()
    {
        if (Finger.Instance != null)
        {
            Finger.Instance.UnRegisteEvent(FINGER_EVENT.FingerSlip, OnFingerSlip);
        }

        AssetManager<FxManager>.Instance.ReqDespawnArray(fxs.ToArray(), 0f);

        GameObject.Destroy(cube);
        GameObject.Destroy(timeAchor);

        ShowBlueMask(false);

        destroyTipBox();
    }

    void Update()
    {
        float reTime = Time.realtimeSinceStartup - beginTime;
        float total = time - reTime;
        SetTime(total);

        // Grows each frame until OnTriggerStay resets recordTime; with recordTime at 0 the first
        // hit is allowed at once.
        recordLastTime = Time.realtimeSinceStartup - recordTime;
    }

    private void OnFingerSlip(FingerEvent e)
    {
        FingerSlip fingerSlip = e as FingerSlip;

        switch (fingerSlip.state)
        {
            case FingerSlip.State.Start:

                state = (int)enum_Touch_State.Start;

                CloseBattleTips_Static();

                now = fingerSlip.startPos;

                /// start坐标真实世界坐标
                start = mainCamera.ScreenToWorldPoint(new Vector3(now.x, now.y, dir.magnitude));
                current_pos = now;
                cube.transform.position = start;

                cube.SetActive(true);

                recordTime_pos = Time.realtimeSinceStartup;

                break;

            case FingerSlip.State.Move:

                state = (int)enum_Touch_State.Move;

                recordLastTime_pos = Time.realtimeSinceStartup - recordTime_pos;

                // Every 0.06 seconds the previous point becomes current_pos, which gives a short
                // recent stroke segment for the hit checks and the slash direction.
                if (now != Vector3.zero && recordLastTime_pos > gapTime_pos)
                {
                    recordTime_pos = Time.realtimeSinceStartup;
                    current_pos = now;
                }

                now = Input.mousePosition;

                hitPos = mainCamera.ScreenToWorldPoint(new Vector3(now.x, now.y, dir.magnitude));

                float timeScale = 0.01f;

                // Time.timeScale is clamped to at least 0.01 so the division cannot be by zero.
                if (Time.timeScale >= 0.01)
                {
                    timeScale = Time.timeScale;
                }

                // Dividing the scaled deltaTime by timeScale gives about 15 world units per real
                // second, so the blade keeps up during slow motion.
                cube.transform.position = Vector3.MoveTowards(cube.transform.position, hitPos, 15f * Time.deltaTime * (1f / timeScale));
                cube.transform.forward = dir.normalized;

                break;
            case FingerSlip.State.End:

                // State returns to Start and both points go to zero, so OnTriggerStay ignores
                // contacts until the next Move.
                state = (int)enum_Touch_State.Start;

                current_pos = Vector3.zero;
                now = Vector3.zero;

                cube.SetActive(false);

                break;
        }
    }

    void OnTriggerStay(Collider collider)
    {
        // Layer 22 is the layer Init gives the cube; hits also require CCutBoss's IsCutBoss flag.
        if (collider.gameObject.layer == 22 && LSingleton<CCutBoss>.Instance.IsCutBoss)
        {
            // A hit needs an active swipe, at least 3 pixels between the sampled and current
            // points, and 0.13 seconds since the last hit.
            if (state != (int)enum_Touch_State.Move || Vector3.Distance(current_pos, now) < 3f || recordLastTime < (gapTime))
                return;

            recordTime = Time.realtimeSinceStartup;
            recordLastTime = 0;

            // With four anchors, all are cleared before the new one is added, so at most four
            // slash effects stay on screen.
            if (anchorDic.Count > 3)
            {
                ClearAnchor();
            }

            LSingleton<CCutBoss>.Instance.TimeHit++;
            LSingleton<CAudio>.Instance.PlayVoice((uint)enum_AudioId_Voice.CutBoss);

            iTween.ShakePosition(Main.Instance.camera.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.005f);

            LSingleton<UICutBossTips>.Instance.showCombo_Static(LSingleton<CCutBoss>.Instance.TimeHit.ToString());

            int num = GetCoinNum(LSingleton<CCutBoss>.Instance.TimeHit);
            if (num > 0)
            {
                LSingleton<UICutBossTips>.Instance.showCoin_Static(num.ToString());
            }

            float n = UnityEngine.Random.value;

            uint Fx = 48;

            // About half of the hits spawn a flake effect, nudged 0.3 units toward the camera.
            if (n < 0.5f)
            {
                Fx = (uint)EventId_Fx.Fx_Flake;
                AssetManager<FxManager>.Instance.BeCutBossHit(Fx,
                                                              collider.transform.position + dir.normalized * 0.3f,
                                                              collider.transform.forward,
                                                              eActor);
            }

            GameObject achor = FUITool.AddEmptyObject(FUITool.CacheBase, "achor");
            Vector3 pos = FUITool.Camera.ScreenToWorldPoint(new Vector3(now.x, now.y, now.z));
            Vector3 preP = FUITool.Camera.ScreenToWorldPoint(new Vector3(current_pos.x, current_pos.y, current_pos.z));

            Vector3 cutDir = pos - preP;

            achor.transform.position = pos;
            // The anchor's right axis follows the stroke from current_pos to now, so the sword
            // effect parented to it lines up with the cut.
            achor.transform.right = cutDir.normalized;

            anchorDic.Add(achor);

            CreateSwordFx(achor.transform);
        }
    }

    /// <summary>
    /// 得到此次切割能产生的铜钱数量
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private int GetCoinNum(int time)
    {
        if (time <= 0)
        {
            return 0;
        }

        // Example: cut_coin 5 and cut_max 10 at hit 12 gives 5 * 10 = 50; the hit count is capped,
        // not the total.
        ECsvActor eCsvActor = LSingleton<MCsv>.Instance.Get<ECsvActor>(eActor.actorId, true);

        int onceNum = eCsvActor.cut_coin;

        int maxTime = eCsvActor.cut_max;

        if (time > maxTime)
        {
            time = maxTime;
        }

        int coinNum = onceNum * time;

        return coinNum;
    }

    /// <summary>
    /// 显示和关闭蓝色滤镜
    /// </summary>
    /// <param name="show"></param>
    public void ShowBlueMask(bool show)
    {
        if (show)
        {
            Camera ui = FUITool.Camera;

            // The null check means repeated calls spawn the filter only once.
            if (screenBlueFx == null)
            {
                screenBlueFx = AssetManager<FxManager>.Instance.ReqEasySpawn((uint)EventId_Fx.Fx_SCREEN_BLUE,
                                                                              ui.transform.position,
                                                                              Vector3.zero,
                                                                              null,
                                                                              ShowScreenBlueFxCallBack,
                                                                              null,
                                                                              null,
                                                                              null,
                                                                              true);
            }
        }
        else
        {
            if (screenBlueFx != null)
            {
                if (screenBlueFx.Xform != null)
                {
                    screenBlueFx.Xform.localScale = new Vector3(1f, 1f, 1f);
                }
                // The shader is restored before despawning, so the pooled effect goes back with
                // its own shader.
                Restore();

                AssetManager<FxManager>.Instance.ReqDespawn(screenBlueFx, 0f);
                screenBlueFx = null;
            }
        }
    }


    private void ShowScreenBlueFxCallBack(AssetHandler hanlder)
    {
        // Runs before the success check, so the red filter is switched off even when loading
        // fails.
        LSingleton<MRole>.Instance.camera.ShowScreenRedFx(false, 1f); // 红色滤镜不能和蓝色同存 所以先关闭

        if (hanlder.IsSucc())
        {
            LUtil.SetLayer(hanlder.Xform, 31);

            Camera ui = FUITool.Camera;

            // Sizes the plane to the orthographic UI view: with size 1 and aspect 16:9, height 2
            // and width 3.56, so a 10 by 10 mesh scales to 0.356 by 0.2.
            float height = (float)(ui.orthographicSize * 2.0);
            float width = height * ui.aspect;

            float plane_x = 0f;
            float plane_z = 0f;

            Transform planeTr = hanlder.Xform.FindChild("Plane");
            if (planeTr != null)
            {
                MeshFilter plane = planeTr.GetComponent<MeshFilter>();
                plane_x = plane.mesh.bounds.size.x;
                plane_z = plane.mesh.bounds.size.z;

                screenRedFxScale_X = width / plane_x;
                screenRedFxScale_Z = height / plane_z;
            }

            hanlder.Xform.localScale = new Vector3(1f, 1f, 1f);
            if (planeTr != null)
                planeTr.localScale = new Vector3(screenRedFxScale_X, 1f, screenRedFxScale_Z);

            Animation[] animations = hanlder.Xform.GetComponentsInChildren<Animation>();
            foreach (var item in animations)
            {
                // Animations are stopped so they cannot override the scale just set.
                item.Stop();
            }

            MeshRenderer[] meshRenders = hanlder.Xform.GetComponentsInChildren<MeshRenderer>();

            foreach (var item in meshRenders)
            {
                // Each renderer overwrites the stored shader, so only the last one is kept.
                Store(item.material.shader);
                item.material.shader = Shader.Find("Custom/ScreenColor");
                item.material.SetVector("_MainColor", new Vector4(Color.blue.r, Color.blue.g, Color.blue.b, 1f));
                item.material.SetFloat("_Alpha", 1.2f);
            }
        }
    }

    /// <summary>
    /// 记录容物着色器
    /// </summary>
    /// <param name="shader"></param>
    void Store(Shader shader)
    {
        m_shader = shader;
    }

    /// <summary>
    /// 恢复容物着色器
    /// </summary>
    void Restore()
    {
        if (screenBlueFx != null && screenBlueFx.Xform != null)
        {
            MeshRenderer[] meshRenders = screenBlueFx.Xform.GetComponentsInChildren<MeshRenderer>();

            foreach (var item in meshRenders)
            {
                if (m_shader != null)
                {
                    // Applies the single stored shader to every renderer; a null store leaves them
                    // unchanged.
                    item.material.shader = m_shader;
                }
            }
        }
    }
}
