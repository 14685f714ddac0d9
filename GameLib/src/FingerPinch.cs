/*
 * Reports two-finger pinches from the touch snapshot Finger caches. It runs from its own Update
 * instead of the shared dispatch, so UI events do not block it.
 */
using UnityEngine;
public class FingerPinch : FingerEvent
{
	public float delta;
	public float distance;
	private float distanceRecord;
	public bool IsStart
	{
		get
		{
			return isStart;
		}
	}
	void Update()
	{
		if (finger.touchCnt != 2) return;
		Touch t1 = finger.touchs[0];
		Touch t2 = finger.touchs[1];

		if (!isStart)
		{
			distanceRecord = Vector2.Distance(t1.position, t2.position);
			isStart = true;
		}
		if (isStart)
		{
			distance = Vector2.Distance(t1.position, t2.position);
			// delta is the change since the previous frame and is 0 on the first frame; fingers
			// 200 px apart and then 230 px apart give delta 30. When either touch ends, one more
			// callback runs with IsStart false.
			delta = distance - distanceRecord;
		    distanceRecord = distance;
		    CallBack();
		}
		if (t1.phase == TouchPhase.Ended || t2.phase == TouchPhase.Ended)
		{
			isStart = false;
			LUtil.Log("t1.phase == TouchPhase.Ended || t2.phase == TouchPhase.Ended");
            CallBack();
		}
	}
}
