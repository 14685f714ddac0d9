/*
 * Reports a held press continuously: a callback with state Start on press, with state Hold every
 * clickGap seconds while held, and with state End on release. Each callback comes after a raycast
 * from the current pointer position, so hit follows the pointer.
 */
using UnityEngine;
public class FingerPress : FingerEvent
{
    public enum State
    {
        Start,
        Hold,
        End
    }
    [HideInInspector]
    public State state = State.End;
    public float clickGap = 0.1f;
    public override void Reset()
    {
        base.Reset();
        state = State.End;
    }

    public override void OnUpdate()
    {
        switch (state)
        {
            case State.Hold:
                if (FingerEvent.IsMouseUp)
                {
                    state = State.End;
					raycaster.Raycast(Input.mousePosition, out hit);
                    CallBack();
                    Reset();
                    break;
                }
                passTime += Time.deltaTime;
                if (passTime > clickGap)
                {
                    passTime = 0;
					raycaster.Raycast(Input.mousePosition, out hit);
                    CallBack();
                }
                break;
            case State.End:
                if (!FingerEvent.IsMouseUp)
                {
                    state = State.Start;
					raycaster.Raycast(Input.mousePosition, out hit);
                    // Start lasts only for this call. The state moves to Hold straight after, so
                    // the next frame is already in the repeat branch.
                    CallBack();
                    state = State.Hold;
                }
                break;
            default:
                break;
        }
    }
}
