/*
 * Runs a horizontal carousel of stage icons. CreateIcon builds one clipped button per stage under
 * a draggable base object and registers drag, press and per-frame update handlers on the base and
 * on each icon. OnDarg collects drag movement, and on release OnPress chooses between a fling, a
 * tap that selects an icon, or a snap to the nearest icon. OnLateUpdate moves every icon each
 * frame in one of three phases (dragging, fling, snap back), scaling, fading and moving each icon
 * in depth by its distance from the centre. Current_no is the 1-based stage number of the centred
 * icon and indexes buttons as Current_no - 1, and once motion settles DoRef reports that icon's
 * scene id to UIBattleChoose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBattleIconChoose : LSingleton<UIBattleIconChoose> {
    private const float ScrollMaxWidth = 1100f;
    private const float ScrollMaxHight = 250f;
    /// <summary>
    /// Distance between neighbouring icon centres; each such step away from the centre also lowers
    /// an icon's scale and alpha by scalY.
    /// </summary>
    private const float space = 130f;
    private const float scalY = 0.15f;
    /// <summary>
    /// Largest shift applied to the row in one frame while dragging or flinging.
    /// </summary>
    private const float maxMoveDelta = 30f;
    /// <summary>
    /// Snap-back thresholds: a remaining distance of at least useMaxSpcae moves 30 per frame, at
    /// least useMiddleSpace moves 15, and anything smaller moves minBackDelta.
    /// </summary>
    private const float useMaxSpcae = 200f;
    private const float useMiddleSpace = 100f;
    private const float middleMoveDelta = 15f;
    private const float minBackDelta = 5f;

    private const int levelNameFontID = 11161510;
    private const int RedARG = 10101315;
    private const int PurpleARG = 10101215;
    private const int GreenARG = 10101015;
    /// <summary>
    /// Handles for one stage icon returned to the caller so it can fill in the three star sprites,
    /// which CreateIcon places 40 units apart.
    /// </summary>
    public class OneItem {
        public CYDATO.FUIButton button = null;
        public CYDATO.FUISprite star1 = null;
        public CYDATO.FUISprite star2 = null;
        public CYDATO.FUISprite star3 = null;
        public OneItem(CYDATO.FUIButton b, CYDATO.FUISprite s1, CYDATO.FUISprite s2, CYDATO.FUISprite s3) {
            button = b;
            star1 = s1;
            star2 = s2;
            star3 = s3;
        }
    }

    Vector3 fontOffset = new Vector3(90, -80, -0.6f);
    Vector3 starOffset = new Vector3(-150, 90, -0.5f);
    GameObject baseObj = null;
    /// <summary>
    /// 1-based stage number of the centred icon; stays 0 until CreateIcon meets initSceneId.
    /// </summary>
    uint Current_no = 0;
    CYDATO.FUIButton[] buttons;

    uint createNum = 0;
    /// <summary>
    /// Scale factor for an icon at offset posX: 1 at the centre, falling by 0.15 per 130 units,
    /// e.g. 130 gives 0.85 and 650 gives 0.25.
    /// </summary>
    float GetScalY(float posX) {
        float d = Mathf.Abs(posX);
        float maxd = ScrollMaxWidth / 2;
        if (d > maxd + space)
            return scalY + 0.05f;
        return 1 - d / space * scalY;
    }
    /// <summary>
    /// Resting x of the icon with stage number no, e.g. with Current_no 3, no 1 sits at -260 and no
    /// 5 at 260; the int and uint operands widen to long, so left positions come out negative.
    /// </summary>
    float GetPosX(int no) {
        return space * (no - Current_no);
    }

    /// <summary>
    /// The distance factor becomes the x/y scale and the alpha of every widget under the icon, and
    /// the icon's panel moves to z = -100 times the factor, so icons near the centre get the more
    /// negative depth. Icons more than 680 units out are left as they were.
    /// </summary>
    void SetScalAlphaZ(CYDATO.FUIButton go, float posX) {
        float posy = Mathf.Abs(posX);
        float maxy = ScrollMaxWidth / 2;
        if (posy > maxy + space)
            return;
        Vector3 scal = go.transform.localScale;
        scal.x = scal.y = GetScalY(posX);

        float z = -scal.y * useMiddleSpace;
        go.transform.localScale = scal;
        go.Parent.transform.localPosition = new Vector3(0, 0, z);
        UIWidget[] ws = go.GameObj.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget w in ws) {
            w.alpha = scal.y;
        }
    }

    /// <summary>
    /// Moves every icon by xDelta clamped to a per-frame step and returns the part not applied, so
    /// callers can carry it into later frames. Without isLoop the step is at most 30; with isLoop
    /// it is 30 from 200 up, 15 from 100 up, else 5. Example: isLoop with -250 moves -30 and
    /// returns -220; isLoop with 80 moves 5 and returns 75.
    /// </summary>
    float SetPosScalAlphaZ(float xDelta, bool isLoop = false) {
        float retDelta = 0;

        if (isLoop) {
            float d = Mathf.Abs(xDelta);
            if (d >= useMaxSpcae) {
                if (xDelta < -maxMoveDelta) {
                    retDelta = xDelta + maxMoveDelta;
                    xDelta = -maxMoveDelta;
                }
                else if (xDelta > maxMoveDelta) {
                    retDelta = xDelta - maxMoveDelta;
                    xDelta = maxMoveDelta;
                }
            }
            else if (d >= useMiddleSpace) {
                if (xDelta < -middleMoveDelta) {
                    retDelta = xDelta + middleMoveDelta;
                    xDelta = -middleMoveDelta;
                }
                else if (xDelta > middleMoveDelta) {
                    retDelta = xDelta - middleMoveDelta;
                    xDelta = middleMoveDelta;
                }
            }
            else {
                if (xDelta < -minBackDelta) {
                    retDelta = xDelta + minBackDelta;
                    xDelta = -minBackDelta;
                }
                else if (xDelta > minBackDelta) {
                    retDelta = xDelta - minBackDelta;
                    xDelta = minBackDelta;
                }
            }
        }
        else {
            if (xDelta < -maxMoveDelta) {
                retDelta = xDelta + maxMoveDelta;
                xDelta = -maxMoveDelta;
            }
            else if (xDelta > maxMoveDelta) {
                retDelta = xDelta - maxMoveDelta;
                xDelta = maxMoveDelta;
            }
        }

        // Icons shift from their current positions, so movement accumulates until InitMove lays
        // them out again.
        for (int i = 0; i < createNum; i++) {
            CYDATO.FUIButton go = buttons[i];
            Vector3 post = go.transform.localPosition;
            post.x += xDelta;
            go.transform.localPosition = post;
            SetScalAlphaZ(go, post.x);
        }

        return retDelta;
    }

    /// <summary>
    /// Lays every icon at its resting place around Current_no and plays animation 23 on the centred
    /// one; Current_no must lie in 1..createNum because it is used as Current_no - 1.
    /// </summary>
    private void InitMove() {
        for (int i = 0; i < createNum; i++) {
            CYDATO.FUIButton go = buttons[i];
            // buttons[i] holds stage number i + 1, matching the buttons[no - 1] store in
            // CreateIcon.
            float post = GetPosX(i + 1);

            go.transform.localPosition = new Vector3(post, 0, 0);

            SetScalAlphaZ(go, post);
        }

        CYDATO.FUITool.UIAnimation(buttons[Current_no - 1].transform, 23);
    }

    /// <summary>
    /// Chooses the stage the row settles on after a drag. 65 is half the icon spacing, so the band
    /// -65..65 is one icon wide. If the first icon is at or right of -65, the row is dragged past
    /// its left end and stage 1 wins; if the last icon is at or left of 65, the last stage wins;
    /// otherwise the first icon inside the band wins, and 0 comes back when none is.
    /// </summary>
    private uint GetMoveDoneNo() {
        float rect = 65;

        float x = buttons[0].transform.localPosition.x;
        if (x >= -rect)// 如果第一个点击框的位置，在倒数 材质矩形的范围 -》 1			value
            return 1;

        x = buttons[createNum - 1].transform.localPosition.x;
        if (x <= rect)// 如果第最后一个点击框的位置，在倒数 材质矩形的范围 -》 lastone			value
            return createNum;


        for (uint i = 0; i < createNum; i++) {
            CYDATO.FUIButton go = buttons[i];
            float post = go.transform.localPosition.x;
            if (post <= rect && post >= -rect) {
                return i + 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Resets every phase flag and accumulator and drops the icon references; the drag ring gets a
    /// fresh zeroed array.
    /// </summary>
    public void OnDestory() {
        isStart = false;
        isLoop = false;
        isBack = false;
        baseObj = null;
        Current_no = 0;
        buttons = null;
        createNum = 0;
        dargPosX = 0;
        pressAllDelta = 0;
        lastLoopDeltas = new float[loopDeltaCount];
        lastLoopDeltasIndex = 0;
    }
    /// <summary>
    /// Each icon's Name holds its scene id as text (set in CreateIcon), so the centred icon's scene
    /// is recovered by parsing it.
    /// </summary>
    public void DoRef() {
        if (baseObj == null)
            return;

        uint sceneid = UInt32.Parse(buttons[Current_no - 1].Name);
        CYDATO.UISingleton<UIBattleChoose>.Instance.DoRefIconInfo(sceneid);
    }

    /// <summary>
    /// Slides the whole carousel up 250 units; OnTweenToTopDone then refreshes it and brings it
    /// back in from below.
    /// </summary>
    public void OnHardChange() {
        if (baseObj == null)
            return;

        UITweener.BeginTweenPosition(
            baseObj,
            Vector3.zero,
            new Vector3(0, ScrollMaxHight, 0),
            false,
            OnTweenToTopDone
            );
    }

    /// <summary>
    /// Jumps the base to 250 below rest, refreshes the stage info while it is out of view, then
    /// tweens it back to zero.
    /// </summary>
    void OnTweenToTopDone(UITweener tween, object arg) {
        if (baseObj == null)
            return;

        baseObj.transform.localPosition = new Vector3(0, -ScrollMaxHight, 0);

        DoRef();

        UITweener.BeginTweenPosition(
        baseObj,
        new Vector3(0, -ScrollMaxHight, 0),
        Vector3.zero,
        false
        );
    }

    /// <summary>
    /// Rebuilds the carousel from scenesMap and returns icon handles keyed by scene id, destroying
    /// any earlier base first. Each stage_no must be unique and lie in 1..scenesMap.Count, since it
    /// is both the slot in buttons and the icon's place on screen; a repeated stage_no overwrites
    /// the earlier button and a repeated scene id overwrites its result entry.
    /// </summary>
    public Dictionary<uint, OneItem> CreateIcon(GameObject parent, List<MCsv.NoToScene> scenesMap, uint initSceneId) {
        Dictionary<uint, OneItem> res = new Dictionary<uint, OneItem>();

        isStart = false;
        buttons = null;
        if (baseObj != null)
            UnityEngine.Object.Destroy(baseObj);
        baseObj = CYDATO.FUITool.AddEmptyObject(parent, "base objs");
        BoxCollider collider = CYDATO.FUITool.AddCollider(baseObj);
        Vector3 scal = collider.size;
        scal.x = ScrollMaxWidth;
        scal.y = ScrollMaxHight;
        collider.size = scal;

        // The base collider spans the 1100 by 250 strip, so drags and presses anywhere in it reach
        // the same handlers; its press passes 0 as stage number, which OnPress never takes as a
        // tap on an icon.
        CYDATO.FUITool.AddEvent(baseObj, CYDATO.FEventType.OnDrag, OnDarg);
        IFOnUpdate updater = (IFOnUpdate)CYDATO.FUITool.AddEvent(baseObj, CYDATO.FEventType.OnUpdate, OnLateUpdate);
        CYDATO.FUITool.AddEvent(baseObj, CYDATO.FEventType.OnPress, OnPress, (uint)0);
        updater.Times = -1;

        createNum = (uint)scenesMap.Count;
        buttons = new CYDATO.FUIButton[createNum];

        foreach (MCsv.NoToScene item in scenesMap) {
            uint sceneid = item.Id;
            ECsvScene scene = LSingleton<MCsv>.Instance.Get<ECsvScene>(sceneid);
            if (sceneid == initSceneId) {
                Current_no = scene.stage_no;
            }
            const int backid = 4002;
            int iconid = scene.icon;
            const int frontid = 4005;

            string levelName = scene.name;
            // Name colour: Hard stages use PurpleARG, Elite stages RedARG, any other colour
            // GreenARG.
            int levelNameARG = GreenARG;
            switch (scene.stage_color) {
                case EStageColor.Hard: levelNameARG = PurpleARG; break;
                case EStageColor.Elite: levelNameARG = RedARG; break;
                default:
                    break;
            }


            uint no = scene.stage_no;
            string panelName = no.ToString() + " panel";
            // Each icon gets its own panel clipped to the strip with 40 units of horizontal
            // softness, so icons fade at the left and right edges; this panel's z is what
            // SetScalAlphaZ changes.
            UIPanel panel = CYDATO.FUITool.GetAPanel(baseObj, panelName);
            GameObject panelgo = panel.gameObject;

            panel.clipping = UIDrawCall.Clipping.SoftClip;
            panel.clipRange = new Vector4(0, 0, ScrollMaxWidth, ScrollMaxHight);
            panel.clipSoftness = new Vector2(40, 0);
            CYDATO.FUIButton button = CYDATO.FUI.ThreeSpriteButtonWidthId(panelgo, iconid, backid, frontid);

            // The sprite layers go to z -0.1, -0.2 and -0.3 to keep back, middle and front in that
            // depth order.
            if (button.BackSprite != null)
                button.BackSprite.transform.localPosition = new Vector3(0, 0, -0.1f);
            if (button.MiddleSprite != null)
                button.MiddleSprite.transform.localPosition = new Vector3(0, 0, -0.2f);
            if (button.FrontSprite != null)
                button.FrontSprite.transform.localPosition = new Vector3(0, 0, -0.3f);

            button.Name = sceneid.ToString();
            CYDATO.FUI.AddLabelToButton(button, levelName, levelNameARG).transform.localPosition = fontOffset;
            CYDATO.FUI.AddLabelToButton(button, " ", levelNameFontID).transform.localPosition = new Vector3(0, 60, -0.6f);

            CYDATO.FUISprite star1 = CYDATO.FUI.SpriteWithId(button.GameObj, 3069, UIWidget.Pivot.Center);
            star1.transform.localPosition = starOffset;

            CYDATO.FUISprite star2 = CYDATO.FUI.SpriteWithId(button.GameObj, 3069, UIWidget.Pivot.Center);
            star2.transform.localPosition = new Vector3(starOffset.x + 40, starOffset.y, starOffset.z);

            CYDATO.FUISprite star3 = CYDATO.FUI.SpriteWithId(button.GameObj, 3069, UIWidget.Pivot.Center);
            star3.transform.localPosition = new Vector3(starOffset.x + 80, starOffset.y, starOffset.z);

            // The press handler receives stage_no so a tap can select this icon directly.
            button.AddEvent(CYDATO.FEventType.OnPress, OnPress, no);
            button.AddEvent(CYDATO.FEventType.OnDrag, OnDarg);

            buttons[no - 1] = button;
            res[sceneid] = new OneItem(button, star1, star2, star3);
        }

        if (Current_no == 0) {
            Debug.LogError("init scene id error!!! " + initSceneId);
        }
        InitMove();

        return res;
    }

    /// <summary>
    /// Steps the selection one stage left or right within 1..createNum; the row then glides there
    /// in the snap-back phase.
    /// </summary>
    public void LeftRef() {
        if (Current_no > 1) {
            Current_no--;
            isBack = true;
        }
    }

    public void RightRef() {
        if (Current_no < createNum) {
            Current_no++;
            isBack = true;
        }
    }

    private const int loopDeltaCount = 10;

    /// <summary>
    /// Press down clears the totals and the ring of recent deltas and enters dragging. On release
    /// the last up to 10 deltas are summed and doubled; above 5 units this becomes a fling distance
    /// with the same sign, clamped to 130..600, e.g. a sum of 40 gives 80, raised to 130, and 400
    /// gives 800, cut to 600. Otherwise a release on an icon after under 5 units of total movement
    /// selects it, and anything else snaps to GetMoveDoneNo.
    /// </summary>
    void OnPress(object obj, object arg, object isPress) {
        if ((bool)isPress) {
            pressAllDelta = 0;
            dargPosX = 0;
            isStart = true;
            isLoop = false;
            isBack = false;
            lastLoopDeltasIndex = 0;
            for (int i = 0; i < loopDeltaCount; i++) {
                lastLoopDeltas[i] = 0;
            }
        }
        else {
            isStart = false;
            float v = 0;
            for (int i = 0; i < loopDeltaCount; i++) {
                v += lastLoopDeltas[i];
            }
            v *= 2;

            float allLoopDelta = Mathf.Abs(v);
            if (allLoopDelta > minBackDelta) {
                if (allLoopDelta > loopMaxDelta) {
                    // allLoopDelta / v is +1 or -1, so only the fling's direction is kept.
                    dargPosX = (allLoopDelta / v) * loopMaxDelta;
                }
                else if (allLoopDelta < space) {
                    dargPosX = (allLoopDelta / v) * space;
                }
                else {
                    dargPosX = v;
                }
                isLoop = true;
                return;
            }

            uint no = (uint)arg;
            if (no > 0 && pressAllDelta < minBackDelta) {
                Current_no = no;
                isBack = true;
                return;
            }

            Current_no = GetMoveDoneNo();
            isBack = true;
        }

    }

    private const float pressMinDelta = 5;
    private const float loopMinDelta = 5;
    private const float loopMustDelta = 130;
    private const float loopMaxDelta = 600;

    /// <summary>
    /// Feeds three accumulators: the absolute total, which tells a tap from a drag; the signed
    /// amount not yet applied, consumed by OnLateUpdate; and a ring of the last 10 deltas whose
    /// index wraps from 9 back to 0.
    /// </summary>
    void OnDarg(object obj, object arg, object d) {
        Vector2 delta = (Vector2)d;
        pressAllDelta += Mathf.Abs(delta.x);
        dargPosX += delta.x;
        lastLoopDeltas[lastLoopDeltasIndex] = delta.x;
        if (lastLoopDeltasIndex == loopDeltaCount - 1) {
            lastLoopDeltasIndex = 0;
        }
        else {
            lastLoopDeltasIndex++;
        }
    }

    /// <summary>
    /// Runs one phase per frame, checked in order dragging, fling, snap back. While dragging,
    /// movement since the last frame is applied up to 30 units and the rest is discarded. During a
    /// fling the remaining distance shrinks by up to 30 per frame until it is exactly zero, then
    /// the nearest icon is chosen.
    /// </summary>
    void OnLateUpdate(object obj, object arg, object n) {
        if (isStart) {
            float m = dargPosX;
            dargPosX = 0;
            SetPosScalAlphaZ(m);
            return;
        }
        else if (isLoop) {
            if (Mathf.Abs(dargPosX) <= 0) {
                isLoop = false;
                Current_no = GetMoveDoneNo();
                isBack = true;
                return;
            }
            dargPosX = SetPosScalAlphaZ(dargPosX);

            return;
        }
        else if (isBack) {
            float delta = buttons[Current_no - 1].transform.localPosition.x;
            if (Mathf.Abs(delta) <= minBackDelta) {
                isBack = false;
                InitMove();
                DoRef();
                return;
            }
            dargPosX = -delta;
            SetPosScalAlphaZ(dargPosX, true);
        }
    }

    /// <summary>
    /// isStart while the pointer is down, isLoop during a fling, isBack while gliding to
    /// Current_no.
    /// </summary>
    private bool isStart = false;
    private bool isLoop = false;
    private bool isBack = false;

    /// <summary>
    /// Drag movement awaiting OnLateUpdate, or the remaining fling distance while isLoop is set.
    /// </summary>
    private float dargPosX = 0;
    private float pressAllDelta = 0;

    private float[] lastLoopDeltas = new float[loopDeltaCount];
    private int lastLoopDeltasIndex = 0;
}
