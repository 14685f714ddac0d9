/*
 * Polled timer based on Time.time: SetTimer or ReStart marks a start point, and IsOverTime reports
 * once the delay has passed, then restarts or stops itself.
 */
using UnityEngine;

public class LTimer
{
    private float mTimer;
    private float mLastTime;
    private bool mIsRuning;
    public LTimer(float delaySecond)
    {
        SetTimer(delaySecond);
    }

    public void SetTimer(float delaySecond)
    {
        mTimer = delaySecond;
        mLastTime = Time.time;
        mIsRuning = true;
    }
    public void ReStart()
    {
        mLastTime = Time.time;
        mIsRuning = true;
    }

	public bool IsRuning
	{
		get{
			return mIsRuning;
		}
		set{
			mIsRuning = value;
		}
	}

    public float GetDelay()
    {
		return mTimer;
    }
    /// <summary>
    /// Returns seconds elapsed since the last start, not the time left.
    /// </summary>
    public float GetTimeRemain()
    {
		return Time.time - mLastTime;
    }

    public bool IsOverTime(bool isRepeat)
    {
        if (!mIsRuning) return false;
        // A delay of -1 never expires. Example: a delay of 2 started at 10 first returns true on a
        // poll after 12; with repeat, the new start is that poll's time.
        if (mTimer == -1) return false;
        if (Time.time - mLastTime > mTimer)
        {
            if (isRepeat)
            {
                mLastTime = Time.time;
            }
            else
            {
                mIsRuning = false;
            }
            return true;
        }
        return false;
    }
}
