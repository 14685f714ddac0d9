/*
 * Detects two presses in a row. A press and release that stay within clickArea pixels of each
 * other arm the detector. A second press within clickDelay seconds of that release then raycasts
 * and fires the callbacks.
 */
using UnityEngine;
public class FingerDoubleTap : FingerEvent
{
    public float clickDelay = 0.06f;
    protected int clickArea = 15;

    public override void OnUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            if (!isDelay)
            {
                isStart = true;
                startPos = Input.mousePosition;
            }
            else
            {
				raycaster.Raycast(Input.mousePosition, out hit);
                CallBack();
                Reset();

            }
        }
        if (isDelay)
        {
            passTime += Time.deltaTime;
            if (passTime > clickDelay)
            {
                Reset();
            }
        }

        // The box is 2*clickArea wide and centred on the first press, so with clickArea 15 a
        // release up to 15 px off on each axis still arms the detector. Only the first tap is
        // checked this way.
        if (Input.GetKeyUp(KeyCode.Mouse0) && isStart)
        {
            Rect rect = new Rect(startPos.x - clickArea, startPos.y - clickArea,
                                                2 * clickArea, 2 * clickArea);
            if (!rect.Contains(Input.mousePosition))
            {
                Reset();
            }
            else
                isDelay = true;
        }
    }
}
