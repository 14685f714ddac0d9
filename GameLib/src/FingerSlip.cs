/*
 * Reports drags: a Start callback once a press begins, Move callbacks while the button is held,
 * and an End callback on release. Timers are divided by the time scale, so slow motion does not
 * stretch them.
 */
using UnityEngine;
public class FingerSlip : FingerEvent
{
    public enum State
    {
        Start,
        Move,
        End
    }
    [HideInInspector]
    public State state = State.End;
    [HideInInspector]
    public float pressTime = 0;
    public float clickDelay = 5;
    public float clickGap = 0.0002f;
    protected int clickArea = 0;

    public override void Reset()
    {
        base.Reset();
        state = State.End;
        pressTime = 0;

    }
    public override void OnUpdate()
    {
        // A Time.timeScale below 0.01 is treated as 0.01 to keep the division finite. For example,
        // timeScale 0.5 and deltaTime 0.02 add 0.04 to the timers.
        float T_timeScale = 0.01f;
        if (Time.timeScale >= 0.01)
        {
            T_timeScale = Time.timeScale;
        }
        switch (state)
        {
            case State.Start:
                if (FingerEvent.IsMouseUp)
                {
                    Reset();
                }
                // With clickArea 0 and >=, this test is true on the first frame in Start, so the
                // Start callback fires at once and the state becomes Move.
                if (Mathf.Abs(Input.mousePosition.x - startPos.x) >= clickArea ||
                    Mathf.Abs(Input.mousePosition.y - startPos.y) >= clickArea)
                {
                    CallBack();
                    state = State.Move;
                }
                pressTime += Time.deltaTime * (1 / T_timeScale);
                if (pressTime > clickDelay)
                {

                    Reset();
                }
                break;
            case State.Move:
                if (FingerEvent.IsMouseUp)
                {
                    state = State.End;
                    CallBack();
                    Reset();
                    break;
                }
                pressTime += Time.deltaTime * (1 / T_timeScale);
                passTime += Time.deltaTime * (1 / T_timeScale);

                // clickGap is 0.0002, so nearly every frame with a nonzero compensated delta fires
                // a Move callback.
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
