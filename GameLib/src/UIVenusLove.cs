/// <summary>
/// Runs a timed heart-dragging interaction in a window. Show picks one of three modes from
/// mRemainTime, the current hour and the mFirst/mSecond flags, then calls CreateUI. OnCreateUI lays
/// out the panel according to mType. In Waiting mode a label counts mRemainTime down through
/// OnUpdate and calls CDaily.VenusLoveInfo when it reaches zero. In Running mode OnDarg moves the
/// heart sprite vertically. OnHeartPress then either locks the heart inside a target band, setting
/// mFinished, calling CDaily.VenusLove and playing a voice, or sends it back to the bottom.
/// </summary>
public class UIVenusLove : CYDATO.UISingleton<UIVenusLove>
{
    public enum Type
    {
        Waiting,
        Running,
        Finish,
    }

    public CYDATO.FUIPanel mMainPanel = null;

    public Type mType = Type.Waiting;
    public int mRemainTime = 0;
    public uint mFirst = 0;
    public uint mSecond = 0;
    public bool mFinished = false;
    /// <summary>
    /// Hides an inherited member of the same name; when true, OnCreateUI spawns an effect on the
    /// main panel.
    /// </summary>
    public new bool mResult = false;

    public void Show(bool result = false)
    {
        mFinished = false;
        // With no time left the heart interaction is offered; any other value, which Show itself
        // never changes, gives the countdown.
        if (mRemainTime == 0)
        {
            mType = Type.Running;
            System.DateTime now = LUtil.UnixTime2DateTime((uint)LUtil.GetTime());
            // mFirst and mSecond mark the 12:00–14:00 and 20:00–22:00 windows as done. At 13:00
            // with mFirst == 1 the mode is Finish; at 15:00 it stays Running whatever the flags
            // hold.
            if (now.Hour >= 12 && now.Hour < 14)
            {
                if (mFirst == 1)
                    mType = Type.Finish;
            }
            if (now.Hour >= 20 && now.Hour < 22)
            {
                if (mSecond == 1)
                    mType = Type.Finish;
            }
        }
        else
        {
            mType = Type.Waiting;
        }
        mResult = result;
        CreateUI();
    }

    protected override void OnCreateUI()
    {
        mMainPanel = new global::CYDATO.FUIPanel(WindowParent, "main", 5009);
        mMainPanel.LocalPosition = new UnityEngine.Vector3(0f, 0f);
        mMainPanel.LocalScal = new UnityEngine.Vector3(935f, 600f);

        CYDATO.FUIButton reqClose = new global::CYDATO.FUIButton(mMainPanel.GameObj, 3222, "", -1);
        reqClose.LocalPosition = new UnityEngine.Vector3(435f, 260f);
        reqClose.AddEvent(CYDATO.FEventType.OnPress, OnClose);

        new global::CYDATO.FUILabel(mMainPanel.GameObj, LSingleton<MCsv>.Instance.Str("VenusHead"), 12102314, new global::CYDATO.FVector2(0f, 263f));

        CYDATO.FUIPanel mBack = new global::CYDATO.FUIPanel(mMainPanel.GameObj, "back", 5004);
        mBack.LocalPosition = new UnityEngine.Vector3(0f, -20f, 0f);
        mBack.LocalScal = new UnityEngine.Vector3(845f, 475f);

        CYDATO.FUISprite line = global::CYDATO.FUISprite.Create(mBack.GameObj, 5006, new global::CYDATO.FVector2(0f, 240f));
        line.LocalScal = new UnityEngine.Vector3(900f, 15f);

        new global::CYDATO.FUILabel(mBack.GameObj, LSingleton<MCsv>.Instance.Str("VenusText1"), 10101510, new global::CYDATO.FVector2(-345f, 203f));
        new global::CYDATO.FUILabel(mBack.GameObj, LSingleton<MCsv>.Instance.Str("VenusText2"), 10101810, new global::CYDATO.FVector2(-285f, 203f), CYDATO.FUI.Pivot.Left);

        new global::CYDATO.FUILabel(mBack.GameObj, LSingleton<MCsv>.Instance.Str("VenusText3"), 10101510, new global::CYDATO.FVector2(-345f, 165f));
        new global::CYDATO.FUILabel(mBack.GameObj, LSingleton<MCsv>.Instance.Str("VenusText4"), 10101810, new global::CYDATO.FVector2(-285f, 165f), CYDATO.FUI.Pivot.Left);

        if (SConfig.IsOfficial)
            global::CYDATO.FUISprite.Create(mBack.GameObj, 15001, new global::CYDATO.FVector2(0f, -14f));

        if (mType == Type.Waiting)
        {
            new global::CYDATO.FUILabel(mBack.GameObj, LSingleton<MCsv>.Instance.Str("VenusText5"), 10101510, new global::CYDATO.FVector2(-17f, -205f));
            // Only this label drives the countdown, since its update event is what calls OnUpdate.
            new global::CYDATO.FUILabel(mBack.GameObj, SCommon.FormatTime(mRemainTime), 10111010, new global::CYDATO.FVector2(63f, -205f), CYDATO.FUI.Pivot.Left).AddEvent(CYDATO.FEventType.OnUpdate, OnUpdate);
        }
        else if (mType == Type.Running)
        {
            global::CYDATO.FUISprite.Create(mBack.GameObj, 15002, new global::CYDATO.FVector2(0f, -55f));

            // Starts at y = -155, the floor OnDarg enforces and the spot OnHeartPress returns it
            // to on a miss.
            CYDATO.FUISprite heart = global::CYDATO.FUISprite.Create(mBack.GameObj, 15003, new global::CYDATO.FVector2(0, -155));
            heart.AddCollider();
            heart.AddEvent(global::CYDATO.FEventType.OnDrag, OnDarg);
            heart.AddEvent(global::CYDATO.FEventType.OnPress, OnHeartPress);

            new global::CYDATO.FUILabel(mBack.GameObj, LSingleton<MCsv>.Instance.Str("VenusText6"), 10102010, new global::CYDATO.FVector2(0f, -205f));
        }
        else
        {
            global::CYDATO.FUISprite.Create(mBack.GameObj, 15002, new global::CYDATO.FVector2(0f, -55f));
            // Placed at -64, the same spot a successful press snaps the heart to, and given no
            // collider, so it cannot be dragged.
            global::CYDATO.FUISprite.Create(mBack.GameObj, 15003, new global::CYDATO.FVector2(0f, -64));
            new global::CYDATO.FUILabel(mBack.GameObj, LSingleton<MCsv>.Instance.Str("VenusText6"), 10102010, new global::CYDATO.FVector2(0f, -205f));
        }

        if (mResult)
            AssetManager<FxManager>.Instance.ReqEasySpawn(98, new UnityEngine.Vector3(0f, -90f, -20f), UnityEngine.Vector3.zero, mMainPanel.GameObj.transform);
    }

    protected override void OnDestoryUI()
    {

    }

    public void OnClose(object obj, object args, object backargs)
    {
        // Acts only when backargs is false.
        if ((bool)backargs) return;
        DestoryUI();
    }

    public void OnUpdate(object obj, object args, object backargs)
    {
        // Decrements once per update event the label raises; when it hits exactly zero,
        // CDaily.VenusLoveInfo is called.
        --mRemainTime;

        CYDATO.FUILabel label = (CYDATO.FUILabel)obj;
        label.text = SCommon.FormatTime(mRemainTime);

        if (mRemainTime == 0)
            LSingleton<CDaily>.Instance.VenusLoveInfo();
    }

    private void OnDarg(object obj, object args, object back)
    {
        if (mFinished) return;

        UnityEngine.Vector2 vec = (UnityEngine.Vector2)back;

        CYDATO.FUISprite target = (CYDATO.FUISprite)obj;

        // Only the vertical drag position is used, and x is pinned to 0.
        target.LocalPosition = new UnityEngine.Vector3(0f, vec.y, 0f);

        // Below -155 the heart is held at -155; there is no upper limit.
        if (target.LocalPosition.y < -155)
            target.transform.localPosition = new UnityEngine.Vector3(target.LocalPosition.x, -155, target.LocalPosition.z);
    }

    public void OnHeartPress(object obj, object args, object backargs)
    {
        if ((bool)backargs) return;
        if (mFinished) return;
        
        CYDATO.FUISprite heart = (CYDATO.FUISprite)obj;

        // The success band runs from -85 to -40 inclusive. A heart at -60 locks at -64 and
        // completes, while one at -30 or -100 falls back to -155.
        if (heart.LocalPosition.y <= -40 && heart.LocalPosition.y >= -85)
        {
            heart.transform.localPosition = new UnityEngine.Vector3(heart.LocalPosition.x, -64, heart.LocalPosition.z);
            
            // Set before the calls below, so any further drags and presses are ignored.
            mFinished = true;

            LSingleton<CDaily>.Instance.VenusLove();
            LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.VENUS_LOVE);
        }
        else
        {
            heart.transform.localPosition = new UnityEngine.Vector3(heart.LocalPosition.x, -155, heart.LocalPosition.z);
        }
    }
}
