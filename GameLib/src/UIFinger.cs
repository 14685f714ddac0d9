/*
 * Builds small looping hint animations of a finger pressing, pinching and dragging. Each one goes
 * under a new child object of the given parent, placed at pos and rotated by the Euler angles in
 * rot. Create picks a builder from FingerType and returns the new root, or null for None and
 * unknown values. Some effects run purely on tweens in PingPong or Loop style. Others register an
 * OnUpdate event that receives the sprite array as its arg and switches which sprites are active
 * each time it fires. These handlers keep no state of their own: they read the current phase back
 * from which sprite is active.
 */
using UnityEngine;
using CYDATO;

public class UIFinger
{
    public enum FingerType : int
    {
        None = 0,
        FingerPress = 1,    // 手指按压
        Press = 2,
        ToBig = 3,
        ToSmall = 4,
        DragLeft = 5,
        DragRight = 6,
    }

    /// <summary>
    /// pressTime, toBigTime and toSmallTime are assigned to the OnUpdate events' Times. The other
    /// values are tween durations.
    /// </summary>
    const float pressTime = 0.25f;      //手指按压图片交替时间
    const float pressFingerTweenTime = 0.6f;    //手指按压上下走动时间
    const float toBigTime = 0.5f;   //扩大动效变化时间
    const float toBigFxTime = 0.4f; //扩大动效切换时间
    const float toSmallTime = 0.5f; //缩小动效变化时间
    const float toSmallFxTime = 0.4f;   //缩小动效切换时间
    const float dragLeftTime = 0.8f;    //拖拽0效变化时间
    const float dragRightTime = 0.8f;   //拖拽0效变化时间

    /// <summary>
    /// Icon ids for the effect sprites. pressIcon also serves as the moving finger in both drag
    /// effects.
    /// </summary>
    const int pressIcon = 1060;
    const int toBigIcon = 1061;
    //缩小
    const int toSmallIcon = 1062;
    //往回走的背
    const int dragBack = 1063;
    //按压fx
    const int pressFx1 = 1064;
    const int pressFx2 = 1065;
    const int pressFx3 = 1066;
    /// <summary>
    /// 创建一个手指操作特效
    /// </summary>
    /// <param name="type">手指类型</param>
    /// <returns></returns>
    public GameObject Create(GameObject parent, FingerType type, Vector3 pos, Vector3 rot)
    {
        // Press and FingerPress share one builder. FingerPress adds a ring and a moving finger,
        // while Press shows only the three cycling press frames.
        switch (type)
        {
            case FingerType.Press:
                return CreateFingerPress(parent, pos, rot, false);
            case FingerType.FingerPress:
                return CreateFingerPress(parent, pos, rot, true);
            case FingerType.ToBig:
                return CreateToBig(parent, pos, rot);
            case FingerType.ToSmall:
                return CreateToSmall(parent, pos, rot);
            case FingerType.DragLeft:
                return CreateDragLeft(parent, pos, rot);
            case FingerType.DragRight:
                return CreateDragRight(parent, pos, rot);
            default:
                return null;

        }
    }

    private GameObject CreateFingerPress(GameObject parent, Vector3 pos, Vector3 rot, bool isWidthFinger)
    {
        GameObject baseObj = FUITool.AddEmptyObject(parent, "press fx base");
        // Only the press effect is drawn at 0.8 scale; the other builders keep the default scale.
        baseObj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        Transform tran = baseObj.transform;
        tran.localPosition = pos;
        tran.localRotation = Quaternion.Euler(rot);
        if (isWidthFinger)
        {
            FUISprite backFx = FUI.SpriteWithId(baseObj, pressFx1, UIWidget.Pivot.TopLeft, new FVector4(58, 58, 0, 0));
            FUISprite fingerIcon = FUI.SpriteWithId(baseObj, pressIcon, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 22, -42));

            // PingPong makes the ring scale toward 80 and back while the finger moves toward (42,
            // -62) and back, both over pressFingerTweenTime. z is copied from the finger's current
            // local position, so only x and y move.
            backFx.TweenScale(new Vector3(80, 80, 1), pressFingerTweenTime, 0.0f, null, null, UITweener.Style.PingPong);
            fingerIcon.TweenPosition(new Vector3(42, -62, fingerIcon.transform.localPosition.z), pressFingerTweenTime, 0.0f, null, null, UITweener.Style.PingPong);
        }
        else
        {
            FUISprite[] spList = new FUISprite[3];
            spList[0] = FUI.SpriteWithId(baseObj, pressFx1, UIWidget.Pivot.TopLeft, null);
            spList[1] = FUI.SpriteWithId(baseObj, pressFx2, UIWidget.Pivot.TopLeft, null);
            spList[2] = FUI.SpriteWithId(baseObj, pressFx3, UIWidget.Pivot.TopLeft, null);
            // Only frame 0 starts visible. fingerPressUpdate depends on exactly one frame being
            // active to decide which frame comes next.
            spList[1].Active = false;
            spList[2].Active = false;
            // The sprite array becomes the event arg, which is how fingerPressUpdate reaches the
            // frames.
            IFOnUpdate updateEvent = FUITool.AddEvent(baseObj, FEventType.OnUpdate, fingerPressUpdate, spList) as IFOnUpdate;
            updateEvent.Times = pressTime;
        }
        return baseObj;
    }

    /// <summary>
    /// Advances the press frames 0 → 1 → 2 → 0 each time the event fires. If no frame is active, no
    /// branch matches and all three stay hidden.
    /// </summary>
    void fingerPressUpdate(object obj, object arg, object n)
    {
        FUISprite[] spList = arg as FUISprite[];
        if (spList[0].Active)
        {
            spList[0].Active = false;
            spList[1].Active = true;
            spList[2].Active = false;
        }
        else if (spList[1].Active)
        {
            spList[0].Active = false;
            spList[1].Active = false;
            spList[2].Active = true;
        }
        else if (spList[2].Active)
        {
            spList[0].Active = true;
            spList[1].Active = false;
            spList[2].Active = false;
        }
    }

    private GameObject CreateToBig(GameObject parent, Vector3 pos, Vector3 rot)
    {
        GameObject baseObj = FUITool.AddEmptyObject(parent, "toBig fx base");
        Transform tran = baseObj.transform;
        tran.localPosition = pos;
        tran.localRotation = Quaternion.Euler(rot);
        FUISprite[] fxlist = new FUISprite[4];
        // Slots 2 and 3 are two copies of the same bar; slot 3 is turned 180 degrees so the two
        // point opposite ways. Slots 0 and 1 are the two hand icons, and only slot 0 is visible at
        // first.
        fxlist[2] = FUI.SpriteWithId(baseObj, dragBack, UIWidget.Pivot.Center, new FVector4(70, 22, 0, 35));
        fxlist[3] = FUI.SpriteWithId(baseObj, dragBack, UIWidget.Pivot.Center, new FVector4(70, 22, 0, 35));
        fxlist[0] = FUI.SpriteWithId(baseObj, toSmallIcon, UIWidget.Pivot.TopLeft, null);
        fxlist[1] = FUI.SpriteWithId(baseObj, toBigIcon, UIWidget.Pivot.TopLeft, null);


        fxlist[0].transform.localRotation = Quaternion.Euler(0, 0, 300);
        fxlist[1].transform.localRotation = Quaternion.Euler(0, 0, 300);
        fxlist[3].transform.localRotation = Quaternion.Euler(0, 0, 180);

        fxlist[1].Active = false;
        // Both bars start at x 0; toBigUpdate later spreads them to 61 and -61.
        fxlist[2].TweenPosition(new Vector3(0, 35, fxlist[2].transform.localPosition.z), toBigFxTime, 0.0f, null, null, UITweener.Style.Once);
        fxlist[3].TweenPosition(new Vector3(0, 35, fxlist[3].transform.localPosition.z), toBigFxTime, 0.0f, null, null, UITweener.Style.Once);

        IFOnUpdate updateEvent = FUITool.AddEvent(baseObj, FEventType.OnUpdate, toBigUpdate, fxlist) as IFOnUpdate;
        updateEvent.Times = toBigTime;
        return baseObj;
    }

    /// <summary>
    /// Toggles between two phases by reading fxlist[0].Active. While the shrink icon shows, it
    /// switches to the enlarge icon and moves the bars apart to x 61 and -61. Otherwise it switches
    /// back and draws both bars to x 0. Each move is a one-shot tween lasting toBigFxTime, and z is
    /// kept from the current position.
    /// </summary>
    void toBigUpdate(object obj, object arg, object n)
    {
        FUISprite[] fxlist = arg as FUISprite[];
        if (fxlist[0].Active)   //表示要变为扩大
        {
            fxlist[0].Active = false;
            fxlist[1].Active = true;
            fxlist[2].TweenPosition(new Vector3(61, 35, fxlist[2].transform.localPosition.z), toBigFxTime, 0.0f, null, null, UITweener.Style.Once);
            fxlist[3].TweenPosition(new Vector3(-61, 35, fxlist[3].transform.localPosition.z), toBigFxTime, 0.0f, null, null, UITweener.Style.Once);
        }
        else    //表示变为缩小
        {
            fxlist[0].Active = true;
            fxlist[1].Active = false;
            fxlist[2].TweenPosition(new Vector3(0, 35, fxlist[2].transform.localPosition.z), toBigFxTime, 0.0f, null, null, UITweener.Style.Once);
            fxlist[3].TweenPosition(new Vector3(0, 35, fxlist[3].transform.localPosition.z), toBigFxTime, 0.0f, null, null, UITweener.Style.Once);
        }
    }

    /// <summary>
    /// Mirror of CreateToBig. The icons are swapped so the enlarge icon shows first, the bars use a
    /// Right pivot, and the bars start spread at -61 and 61.
    /// </summary>
    private GameObject CreateToSmall(GameObject parent, Vector3 pos, Vector3 rot)
    {
        GameObject baseObj = FUITool.AddEmptyObject(parent, "toSmall fx base");
        Transform tran = baseObj.transform;
        tran.localPosition = pos;
        tran.localRotation = Quaternion.Euler(rot);
        FUISprite[] fxlist = new FUISprite[4];
        fxlist[2] = FUI.SpriteWithId(baseObj, dragBack, UIWidget.Pivot.Right, new FVector4(70, 22, 0, 35));
        fxlist[3] = FUI.SpriteWithId(baseObj, dragBack, UIWidget.Pivot.Right, new FVector4(70, 22, 0, 35));
        fxlist[0] = FUI.SpriteWithId(baseObj, toBigIcon, UIWidget.Pivot.TopLeft, null);
        fxlist[1] = FUI.SpriteWithId(baseObj, toSmallIcon, UIWidget.Pivot.TopLeft, null);


        fxlist[0].transform.localRotation = Quaternion.Euler(0, 0, 300);
        fxlist[1].transform.localRotation = Quaternion.Euler(0, 0, 300);
        fxlist[3].transform.localRotation = Quaternion.Euler(0, 0, 180);

        fxlist[1].Active = false;
        fxlist[2].TweenPosition(new Vector3(-61, 35, fxlist[2].transform.localPosition.z), toSmallFxTime, 0.0f, null, null, UITweener.Style.Once);
        fxlist[3].TweenPosition(new Vector3(61, 35, fxlist[3].transform.localPosition.z), toSmallFxTime, 0.0f, null, null, UITweener.Style.Once);

        IFOnUpdate updateEvent = FUITool.AddEvent(baseObj, FEventType.OnUpdate, toSmallUpdate, fxlist) as IFOnUpdate;
        updateEvent.Times = toSmallTime;
        return baseObj;
    }

    /// <summary>
    /// The same two-phase toggle as toBigUpdate, with directions reversed. While the enlarge icon
    /// shows, it switches to the shrink icon and draws the bars to x 0. Otherwise it restores the
    /// enlarge icon and spreads the bars to -61 and 61.
    /// </summary>
    void toSmallUpdate(object obj, object arg, object n)
    {
        FUISprite[] fxlist = arg as FUISprite[];
        if (fxlist[0].Active)   //表示要变为缩小
        {
            fxlist[0].Active = false;
            fxlist[1].Active = true;
            fxlist[2].TweenPosition(new Vector3(0, 35, fxlist[2].transform.localPosition.z), toSmallFxTime, 0.0f, null, null, UITweener.Style.Once);
            fxlist[3].TweenPosition(new Vector3(0, 35, fxlist[3].transform.localPosition.z), toSmallFxTime, 0.0f, null, null, UITweener.Style.Once);
        }
        else    //表示变为扩大
        {
            fxlist[0].Active = true;
            fxlist[1].Active = false;
            fxlist[2].TweenPosition(new Vector3(-61, 35, fxlist[2].transform.localPosition.z), toSmallFxTime, 0.0f, null, null, UITweener.Style.Once);
            fxlist[3].TweenPosition(new Vector3(61, 35, fxlist[3].transform.localPosition.z), toSmallFxTime, 0.0f, null, null, UITweener.Style.Once);
        }
    }

    private GameObject CreateDragLeft(GameObject parent, Vector3 pos, Vector3 rot)
    {
        GameObject baseObj = FUITool.AddEmptyObject(parent, "dragLeft fx base");
        Transform tran = baseObj.transform;
        tran.localPosition = pos;
        tran.localRotation = Quaternion.Euler(rot);
        // The bar is flipped 180 degrees to serve as the track. The finger moves toward x -120 and
        // restarts from its start point each cycle because of Loop style.
        FUISprite backFx = FUI.SpriteWithId(baseObj, dragBack, UIWidget.Pivot.Center, new FVector4(160, 22, 0, 40));
        backFx.transform.localRotation = Quaternion.Euler(0, 0, 180);

        FUISprite fingerIcon = FUI.SpriteWithId(baseObj, pressIcon, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 10, 0));
        fingerIcon.TweenPosition(new Vector3(-120, 0, fingerIcon.transform.localPosition.z), dragLeftTime, 0.0f, null, null, UITweener.Style.Loop);
        return baseObj;
    }

    private GameObject CreateDragRight(GameObject parent, Vector3 pos, Vector3 rot)
    {
        GameObject baseObj = FUITool.AddEmptyObject(parent, "dragRight fx base");
        Transform tran = baseObj.transform;
        tran.localPosition = pos;
        tran.localRotation = Quaternion.Euler(rot);
        // Unlike in the left drag, this track is not rotated, and the finger loops toward x 166
        // instead.
        FUI.SpriteWithId(baseObj, dragBack, UIWidget.Pivot.Center, new FVector4(160, 22, 0, 40));

        FUISprite fingerIcon = FUI.SpriteWithId(baseObj, pressIcon, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 30, 0));
        fingerIcon.TweenPosition(new Vector3(166, 0, fingerIcon.transform.localPosition.z), dragRightTime, 0.0f, null, null, UITweener.Style.Loop);
        return baseObj;
    }
}
