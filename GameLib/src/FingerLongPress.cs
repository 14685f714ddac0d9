/*
 * Detects a held press. After the pointer stays within clickArea pixels for clickDelay seconds,
 * the callbacks fire with state Start. They fire again every clickGap seconds with state Hold, and
 * once with state End on release or when the component is disabled.
 */
using UnityEngine;
public class FingerLongPress : FingerEvent
{
    public enum State
    {
        Start,
        Hold,
        End
    }
    [HideInInspector]
    public State state = State.End;
    [HideInInspector]
    public float pressTime = 0f;
    public float clickDelay = 0.5f;
    public float clickGap = 1f;
    protected int clickArea = 15;

    public override void Reset()
    {
        base.Reset();
        state = State.End;
        pressTime = 0;

    }

    protected override void Disable()
    {
        base.Disable();
        state = State.End;
        // Listeners get End here even if the press never reached Start, because state is set
        // before the call in every case.
        CallBack();
    }

    public override void OnUpdate()
    {
        switch (state)
        {
            case State.Start:
                if (FingerEvent.IsMouseUp)
                {
                    Reset();
                }
                // Moving more than 15 px on either axis before the delay ends cancels the press.
                if (Mathf.Abs(Input.mousePosition.x - startPos.x) > clickArea ||
                    Mathf.Abs(Input.mousePosition.y - startPos.y) > clickArea)
                {
                    Reset();
                }
                pressTime += Time.deltaTime;
                if (pressTime > clickDelay)
                {
                    // Callbacks see state Start because the switch to Hold comes after the call.
                    // Example with clickDelay 0.5 and clickGap 1: holding for 2.6 s gives Start at
                    // about 0.5 s, then Hold at about 1.5 s and 2.5 s.
                    CallBack();
                    state = State.Hold;
                }
                break;
            case State.Hold:
                if (FingerEvent.IsMouseUp)
                {
                    state = State.End;
                    CallBack();
                    Reset();
                }
                pressTime += Time.deltaTime;
                passTime += Time.deltaTime;

                if (passTime > clickGap)
                {
                    passTime = 0;
                    CallBack();
                }
                break;
            case State.End:
                if (!FingerEvent.IsMouseUp)
                {
                    state = State.Start;
                    startPos = Input.mousePosition;
                }
                break;
            default:
                break;
        }
    }
}
