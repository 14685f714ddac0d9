using UnityEngine;

/// <summary>
/// Revive countdown of the dead partner in a battle (30 seconds, as the role's death countdown).
/// pause() stops or restarts the countdown with the battle's pause message.
/// </summary>
public class MPartnerReliveInfo : LSingleton<MPartnerReliveInfo>
{
	private const float ReliveSeconds = 30f;

	private bool mActive = false;
	private bool mPaused = false;
	private float mStartTime = 0f;		// Time.time when the countdown (re)started
	private float mElapsed = 0f;		// seconds counted before the last pause

	public void SetReliveInfo()
	{
		mActive = true;
		mPaused = false;
		mElapsed = 0f;
		mStartTime = Time.time;
	}

	public void ClearReliveInfo()
	{
		mActive = false;
		mPaused = false;
		mElapsed = 0f;
	}

	/// <summary>
	/// Pauses a running countdown, or resumes a paused one.
	/// </summary>
	public void pause()
	{
		if (!mActive)
			return;
		if (mPaused)
		{
			mStartTime = Time.time;
		}
		else
		{
			mElapsed += Time.time - mStartTime;
		}
		mPaused = !mPaused;
	}

	private float LeftSeconds()
	{
		if (!mActive)
			return 0f;
		float elapsed = mElapsed + (mPaused ? 0f : Time.time - mStartTime);
		return Mathf.Max(0f, ReliveSeconds - elapsed);
	}

	/// <summary>
	/// Share of the countdown still to run (1 just after death, 0 when done): the cover's fill.
	/// </summary>
	public float GetRatio()
	{
		return LeftSeconds() / ReliveSeconds;
	}

	/// <summary>
	/// Whole seconds left as text; empty when no countdown runs.
	/// </summary>
	public string GetLeftTime()
	{
		if (!mActive)
			return "";
		return Mathf.CeilToInt(LeftSeconds()).ToString();
	}
}
