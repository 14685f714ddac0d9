/*
 * Detects a quick swipe with the left mouse button. A press starts the timer, and if the pointer
 * travels more than minDistance pixels within clickDelay seconds, the dominant axis picks the
 * direction, the callbacks run and the state resets.
 */
using UnityEngine;
public class FingerDirection : FingerEvent
{
    public float clickDelay = 0.4f;
    [HideInInspector]
    public DIRECTION direction;
    protected float minDistance = 60;

    [HideInInspector]
    public Vector3 endPos;
    [HideInInspector]
    public Vector3 dir;

    public override void Reset()
    {
        base.Reset();
        direction = DIRECTION.NONE;
        dir = Vector3.zero;
        isStart = false;
    }

    /// <summary>
    /// When both axes move the same amount, the vertical branch wins. Example: a press at (100,100)
    /// and the pointer at (180,130) 0.2 s later give dir (80,30) and a distance of about 85, which
    /// is over 60; since |80| &gt; |30|, the direction is RIGHT.
    /// </summary>
    public override void OnUpdate()
    {
        if (isStart)
        {
            passTime += Time.deltaTime;
            if (passTime > clickDelay)
            {
                Reset();
            }
            else
            {
                float dis = Vector2.Distance(Input.mousePosition, startPos);
                if (dis > minDistance)
                {
                    endPos = Input.mousePosition;
                    dir = endPos - startPos;
                    // handle x axis
                    if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
                    {
                        if (dir.x > 0) direction = DIRECTION.RIGHT;
                        else direction = DIRECTION.LEFT;
                    }
                    else
                    {
                        // handle y axis
                        if (dir.y > 0) direction = DIRECTION.UP;
                        else direction = DIRECTION.DOWN;
                    }
                    // direction and dir are only meaningful inside the callbacks, because Reset
                    // clears them right after.
                    CallBack();
                    Reset();
                }
                else if (FingerEvent.IsMouseUp)
                {
                    // Releasing before the distance threshold cancels the swipe without a
                    // callback.
                    Reset();
                }
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                isStart = true;
                startPos = Input.mousePosition;
				raycaster.Raycast(startPos, out hit);
            }
        }
    }

    public enum DIRECTION
    {
        NONE,
        UP,
        DOWN,
        RIGHT,
        LEFT
    }
}
