/*
 * Reports a tap. A press followed by a release within clickArea pixels raycasts and fires the
 * callbacks; a release farther away resets without one.
 */
using UnityEngine;
public class FingerSingleTap : FingerEvent
{
    public float clickDelay = 0.06f;
    protected int clickArea = 100;
    public static bool IsSingleUp = false;
    public override void Reset()
    {
        base.Reset();
        IsSingleUp = false;
    }
    public override void OnUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            isStart = true;
            startPos = Input.mousePosition;
        }

        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            // IsSingleUp is static, so while it is set, the next release on any instance fires
            // regardless of distance or of a recorded press, and then clears the flag.
            if(IsSingleUp)
            {
				raycaster.Raycast(Input.mousePosition, out hit);
                CallBack();
                IsSingleUp = false;
            }
            else
                if (isStart)
                {
                    // The box spans 2*clickArea around the press, so with clickArea 100 a release
                    // up to 100 px off on each axis still counts as a tap.
                    Rect rect = new Rect(startPos.x - clickArea, startPos.y - clickArea,
                        2 * clickArea, 2 * clickArea);

                    if (!rect.Contains(Input.mousePosition))
                    {
                        Reset();
                    }
                    else
                    {
						raycaster.Raycast(Input.mousePosition, out hit);
                        CallBack();
                    }
                }
        }
    }
}
