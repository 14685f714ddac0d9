/*
 * Relay components turn Unity and UI messages into calls to one stored FEventHandle. Each subclass
 * listens for a single message and, for most UI messages, sets IsUiEvent. It then invokes OnEvent
 * with the shared receiver and arguments plus a message-specific value, and reports that value
 * through AfterEventCallBack. The timed relays (long click, long-and-click, long press, update)
 * keep their own deadlines against Time.time and check them in Update or LateUpdate. IFOnCoroutine
 * instead runs an FEventCoroutine on the component.
 */
using UnityEngine;
using CYDATO;

/// <summary>
/// Base of the IFOn* relays that FUITool.AddEvent puts on an object: each one receives its engine
/// message and calls OnEvent(ReceiveObj, Arguments, value).
/// </summary>
public class IFOnEvent : MonoBehaviour
{
    /// <summary>
    /// Set by every UI event this frame; the finger gestures skip the frame while it is set and
    /// clear it.
    /// </summary>
    public static bool IsUiEvent = false;

    /// <summary>
    /// The handler and its two fixed inputs. The relays call nothing while OnEvent is null, but
    /// most UI relays still set IsUiEvent before that check.
    /// </summary>
    public FEventHandle OnEvent;
    public object ReceiveObj;
    public object Arguments;

    protected void BeginEventCallBack()
    {
        IsUiEvent = true;
    }

    /// <summary>
    /// Tells the game's side (click sounds and the like) which event ran, named after the relay
    /// class: IFOnPress is OnPress.
    /// </summary>
    protected void AfterEventCallBack(object backArg)
    {
        if (FUITool.cydaToBase == null)
            return;
        FEventType type;
        // A class name that doesn't parse is skipped silently, so a relay only reports if it is
        // named IF plus an FEventType member; IFOnLongAndClick, for example, gives OnLongAndClick.
        if (System.Enum.TryParse(GetType().Name.Substring(2), out type))
            FUITool.cydaToBase.FEventCallBack(type, backArg);
    }
}

public class IFOnPress : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnPress; }
    }

    /// <summary>
    /// The handler receives both the press (true) and the release (false) as backArg.
    /// </summary>
    void OnPress(bool isPress)
    {
        BeginEventCallBack();
        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, isPress);
            AfterEventCallBack (isPress);
        }
    }
}

public class IFOnClick : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnClick; }
    }

    void OnClick()
    {
        BeginEventCallBack();

        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, null);
            AfterEventCallBack (null);
        }
    }
}

public class IFOnDoubleClick : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnDoubleClick; }
    }
    void OnDoubleClick()
    {
        BeginEventCallBack();

        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, null);
            AfterEventCallBack (null);
        }
    }
}

public class IFOnLongClick : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnLongClick; }
    }
    /// <summary>
    /// Seconds the press must be held before the second callback, the one with false.
    /// </summary>
    public float gap = 0.8f;

    private bool isStart = false;
    /// <summary>
    /// Pressing fires true at once and arms the timer. Releasing before the deadline only disarms
    /// it, so a short click yields just the true call.
    /// </summary>
    void OnPress(bool isPress)
    {
        BeginEventCallBack();

        if (isPress == true)
        {
            isStart = true;
            // Example: a press at Time.time 10 with gap 0.8 sets the deadline to 10.8.
            startTime = Time.time + gap;

            if (OnEvent != null)
            {
                OnEvent(ReceiveObj, Arguments, true);
                AfterEventCallBack(true);
            }
        }
        else
        {
            isStart = false;
        }      
    }

    float startTime;

    void Update()
    {
        // Fires false once when the deadline is reached while still held. isStart is cleared here
        // only inside the handler branch.
        if (isStart == true)
        {
            if (startTime <= Time.time)
            {
                if (OnEvent != null)
                {
                    OnEvent (ReceiveObj, Arguments, false);
                    AfterEventCallBack (false);

                    isStart = false;
                }
            }
        }
    }
}

/// <summary>
/// Value that IFOnLongAndClick passes as backArg: Down on press, Up on release, TimeOut once the
/// hold outlasts gap.
/// </summary>
public enum LongAndClickType
{
    Down,
    Up,
    TimeOut,
}

public class IFOnLongAndClick: IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnLongAndClick; }
    }
    public float gap = 0.8f;
    /// <summary>
    /// When set, its local position is sampled on press. A move of more than 8 units on x or y by
    /// release or timeout drops that Up or TimeOut call.
    /// </summary>
    public Transform changePosAnchor = null;
    //timeout之后再抬起是否仍回调Up
    public bool timeOutStillCallDown = true;

    private bool isStart = false;
    /// <summary>
    /// Down is sent on every press; Up on release depends on the timeout state and on anchor
    /// movement.
    /// </summary>
    void OnPress(bool isPress)
    {
        BeginEventCallBack();

        if (isPress == true)
        {
            isStart = true;
            startTime = Time.time + gap;
            if (changePosAnchor != null)
            {
                changePos = changePosAnchor.localPosition;
            }

            if (OnEvent != null)
            {
                OnEvent(ReceiveObj, Arguments, LongAndClickType.Down);
                AfterEventCallBack(LongAndClickType.Down);
            }
        }
        else
        {
            // isStart is already false here after a TimeOut, and then the Up call depends on
            // timeOutStillCallDown.
            if (isStart == false)
            {
                if (timeOutStillCallDown == false)
                    return;
            }

            isStart = false;

            if (changePosAnchor != null)
            {
                Vector3 delta = changePosAnchor.localPosition - changePos;
                // Example: pressed with the anchor at (0,0) and released at (5,9); |9| > 8, so no
                // Up is sent.
                if (Mathf.Abs(delta.x) > 8 || Mathf.Abs(delta.y) > 8)
                    return;
            }

            if (OnEvent != null)
            {
                OnEvent(ReceiveObj, Arguments, LongAndClickType.Up);
                AfterEventCallBack(LongAndClickType.Up);
            }
        }
    }

    float startTime;
    Vector3 changePos = Vector3.zero;

    void Update()
    {
        if (isStart == true)
        {
            if (startTime <= Time.time)
            {
                // Cleared before the movement check, so a hold that moved past 8 units gets no
                // TimeOut at all. The later release is then handled as coming after a timeout.
                isStart = false;

                if (OnEvent != null)
                {
                    if (changePosAnchor != null)
                    {
                        Vector3 delta = changePosAnchor.localPosition - changePos;
                        if (Mathf.Abs(delta.x) > 8 || Mathf.Abs(delta.y) > 8)
                            return;
                    }

                    OnEvent (ReceiveObj, Arguments, LongAndClickType.TimeOut);
                    AfterEventCallBack (LongAndClickType.TimeOut);
                }
            }
        }
    }
}



public class IFOnLongPress : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnLongPress; }
    }

    public float delay = 0.8f;
    public float gap = 0.5f;
    
    /// <summary>
    /// Start means waiting for delay, Hold means repeating, End means idle. OnPress sets it and
    /// LateUpdate advances it.
    /// </summary>
    [HideInInspector]
	public State state = State.End;
    public enum State
    {
        Start,
        Hold,
        End,
    }
    
    /// <summary>
    /// Pressing only arms the delay; the true callbacks come from LateUpdate. False is sent on
    /// release only when state is Hold, meaning at least one true has been sent, so a short tap
    /// produces nothing.
    /// </summary>
    void OnPress(bool isPress)
    {
        BeginEventCallBack();

        if (isPress == true)
        {
            startTime = Time.time + delay;
            state = State.Start;
        }
        else
        {
            if (state == State.Hold)
            {
                if (OnEvent != null)
                {
                    OnEvent (ReceiveObj, Arguments, false);
                    AfterEventCallBack (false);
                }
            }
            

            state = State.End;
        }
    }

    /// <summary>
    /// Start waits for delay, then fires true and moves to Hold, which repeats true every gap
    /// seconds until release. Example: with delay 0.8, gap 0.5 and a press at t=0, true fires on
    /// the first frames after 0.8, 1.3, 1.8 and so on. The comparisons are strict and each repeat
    /// is timed from the frame that fired, so slow frames push later repeats back.
    /// </summary>
    void LateUpdate()
    {
        switch (state)
        {
            case State.Start:

                if (Time.time > startTime)
                {
                    if (OnEvent != null)
                    {
                        OnEvent (ReceiveObj, Arguments, true);
                        AfterEventCallBack (true);
                    }
                    // State advances even when OnEvent is null, so the timing continues without a
                    // handler.
                    gapTime = Time.time + gap;
                    state = State.Hold;
                }

                break;

            case State.Hold:

                if (Time.time > gapTime)
                {
                    gapTime = Time.time + gap;
                    if (OnEvent != null)
                    {
                        OnEvent (ReceiveObj, Arguments, true);
                        AfterEventCallBack (true);
                    }
                }

                break;

            case State.End:

                break;

        }
    }

    private float startTime;
    private float gapTime;
}

public class IFOnScroll : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnScroll; }
    }
    void OnScroll(float delta)
    {
        BeginEventCallBack();
        if (OnEvent != null)
        {
            OnEvent(ReceiveObj, Arguments, delta);
            AfterEventCallBack(delta);
        }
    }

}

public class IFOnHover : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnHover; }
    }
    void OnHover(bool isHover)
    {
        BeginEventCallBack();

        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, isHover);
            AfterEventCallBack (null);
        }
    }

}

public class IFOnDrag : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnDrag; }
    }
    void OnDrag(Vector2 delta)
    {
        BeginEventCallBack();

        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, delta);
            AfterEventCallBack (delta);
        }
    }


}

public class IFOnDrop : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnDrop; }
    }
    void OnDrop(GameObject pressed)
    {
        BeginEventCallBack();

        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, pressed);
            AfterEventCallBack (pressed);
        }
    }

}

public class IFOnInput : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnInput; }
    }
    void OnInput(string text)
    {
        BeginEventCallBack();

        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, text);
            AfterEventCallBack (text);
        }
    }
}

public class IFOnSelect : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnSelect; }
    }
    void OnSelect(bool selected)
    {
        BeginEventCallBack();

        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, selected);
            AfterEventCallBack (selected);
        }
    }

}

public class IFOnKey : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnKey; }
    }
    void OnKey(KeyCode key)
    {
        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, key);
            AfterEventCallBack (key);
        }
    }

}

public class IFOnTooltip : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnTooltip; }
    }
    void OnTooltip(bool val)
    {
        BeginEventCallBack();

        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, val);
            AfterEventCallBack (val);
        }
    }

}

//--------------------native event-------------

public class IFOnStart : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnStart; }
    }
    /// <summary>
    /// Runs once, in Unity's Start, so a handler assigned after Start has run never receives this
    /// call.
    /// </summary>
    void Start()
    {
        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, null);
            AfterEventCallBack (null);
        }
    }
}

public class IFOnUpdate : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnUpdate; }
    }
    /// <summary>
    /// Interval in seconds. Zero or below fires every LateUpdate; otherwise it fires once per
    /// interval. Example: Times 1 with Start at t=5 first fires on the first frame after t=6, then
    /// re-arms from that frame's time.
    /// </summary>
    public float Times = 1.0f;
    private float times = .0f;

    void Start()
    {
        times = Time.time + Times;
    }

    void LateUpdate()
    {
        if (Times <= 0.0f)
        {
            if (OnEvent != null)
            {
                OnEvent (ReceiveObj, Arguments, null);
                AfterEventCallBack (null);
            }
        }
        else
        {
            if (Time.time > times)
            {
                times = Time.time + Times;
                if (OnEvent != null)
                {
                    OnEvent (ReceiveObj, Arguments, null);
                    AfterEventCallBack (null);
                }
            }
        }
    }
}

public class IFOnEnable : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnEnable; }
    }
    /// <summary>
    /// Unity also calls OnEnable during AddComponent on an active object, so a handler set after
    /// adding the component misses that first call.
    /// </summary>
    void OnEnable()
    {
        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, null);
            AfterEventCallBack (null);
        }
            
    }
}

public class IFOnDisable : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnDisable; }
    }
    void OnDisable()
    {
        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, null);
            AfterEventCallBack (null);
        }
            
    }
}

public class IFOnDestroy : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnDestroy; }
    }
    /// <summary>
    /// The handler runs as the component or its object is destroyed, including when its scene
    /// unloads.
    /// </summary>
    void OnDestroy()
    {
        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, null);
            AfterEventCallBack (null);
        }
            
    }
}

public class IFOnGUI : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnGUI; }
    }
    /// <summary>
    /// Unity may call OnGUI several times per frame, once per GUI event, so the handler can run
    /// more than once in a frame.
    /// </summary>
    void OnGUI()
    {
        if (OnEvent != null)
        {
            OnEvent (ReceiveObj, Arguments, null);
            AfterEventCallBack (null);
        }
            
    }

}

//-----------------IFOnCoroutine-----------------
public class IFOnCoroutine : IFOnEvent
{
    public FEventType EventType
    {
        get { return FEventType.OnCoroutine; }
    }

    /// <summary>
    /// Holds only the most recently started coroutine, so OnStop stops just that one and earlier
    /// ones keep running.
    /// </summary>
    private Coroutine coro = null;

    /// <summary>
    /// Calls the delegate with ReceiveObj, Arguments and null to get the enumerator, then runs it
    /// on this component. It ends if this object is deactivated or destroyed.
    /// </summary>
    public void OnStart(FEventCoroutine coroutine)
    {
        coro = StartCoroutine(coroutine(ReceiveObj, Arguments, null));
    }

    public void OnStop()
    {
        if (coro != null)
            StopCoroutine(coro);
    }
}
