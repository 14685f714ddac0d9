// Stand-in for the NGUI tween base: after its delay a tween moves its factor from 0 to 1 over its
// duration, one step per frame in Update (by Time.deltaTime), samples its value through the method and
// the optional curve, and when done disables itself and calls onFinished(tween, arg).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
		EaseInExpo,
		BackIn,
	}

	/// <summary>
	/// Once and Loop both play one way and then finish; PingPong goes to and fro until it is
	/// disabled and never finishes.
	/// </summary>
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public delegate void OnFinished(UITweener tween, object arg);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	/// <summary>Maps the eased factor (0..1) to the value's share; none means a straight line.</summary>
	public AnimationCurve animationCurve;
	public float delay = 0f;
	public float duration = 1f;
	public OnFinished onFinished;
	public object arg;
	/// <summary>Alpha and colour tweens act on every widget below the object too.</summary>
	public bool includeChildren = false;
	public bool ignoreTimeScale = false;
	public int tweenGroup = 0;

	float mFactor = 0f;
	float mDirection = 1f;
	float mDelayLeft = 0f;
	bool mStarted = false;

	void Update()
	{
		float dt = Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
			mDelayLeft = 0f;
		}

		float step = duration > 0f ? dt / duration : 1f;
		mFactor += step * mDirection;

		if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = Mathf.Clamp01(2f - mFactor);
				mDirection = -1f;
			}
			else if (mFactor < 0f)
			{
				mFactor = Mathf.Clamp01(-mFactor);
				mDirection = 1f;
			}
			Sample(mFactor, false);
			return;
		}

		if (mFactor >= 1f)
		{
			mFactor = 1f;
			Sample(1f, true);
			enabled = false;
			if (onFinished != null) onFinished(this, arg);
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>Applies the value at this factor (0 = from, 1 = to).</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Ease(Mathf.Clamp01(factor), method);
		if (animationCurve != null && animationCurve.length > 0) val = animationCurve.Evaluate(val);
		OnUpdate(val, isFinished);
	}

	static float Ease(float t, Method m)
	{
		switch (m)
		{
			case Method.EaseIn:
				return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case Method.EaseOut:
				return Mathf.Sin(t * Mathf.PI * 0.5f);
			case Method.EaseInOut:
				return t * t * (3f - 2f * t);
			case Method.BounceIn:
				return 1f - Bounce(1f - t);
			case Method.BounceOut:
				return Bounce(t);
			case Method.EaseInExpo:
				return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case Method.BackIn:
				return t * t * (2.70158f * t - 1.70158f);
			default:
				return t;
		}
	}

	/// <summary>Falls to 1 and bounces three times, each bounce lower.</summary>
	static float Bounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>
	/// Gets (or adds) the tween T on go and starts it afresh with this duration; the caller then
	/// sets from, to, delay, style and the rest before the next frame.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.method = Method.Linear;
		comp.style = Style.Once;
		comp.animationCurve = null;
		comp.delay = 0f;
		comp.duration = duration;
		comp.onFinished = null;
		comp.arg = null;
		comp.includeChildren = false;
		comp.ignoreTimeScale = false;
		comp.tweenGroup = 0;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.mDelayLeft = 0f;
		comp.mStarted = false;
		comp.enabled = true;
		return comp;
	}

	static void Setup(UITweener tw, bool includeChildren, OnFinished onFinished, object arg, Method method, Style style,
		float delay, bool ignoreTimeScale, int tweenGroup)
	{
		tw.includeChildren = includeChildren;
		tw.onFinished = onFinished;
		tw.arg = arg;
		tw.method = method;
		tw.style = style;
		tw.delay = delay;
		tw.ignoreTimeScale = ignoreTimeScale;
		tw.tweenGroup = tweenGroup;
		tw.Sample(0f, false);
	}

	public static TweenPosition BeginTweenPosition(GameObject go, Vector3 from, Vector3 to, bool includeChildren = false,
		OnFinished onFinished = null, object arg = null, float duration = 1f, Method method = Method.Linear,
		Style style = Style.Once, float delay = 0f, bool ignoreTimeScale = false, int tweenGroup = 0)
	{
		TweenPosition tw = Begin<TweenPosition>(go, duration);
		tw.from = from;
		tw.to = to;
		Setup(tw, includeChildren, onFinished, arg, method, style, delay, ignoreTimeScale, tweenGroup);
		return tw;
	}

	public static TweenScale BeginTweenScale(GameObject go, Vector3 from, Vector3 to, bool includeChildren = false,
		OnFinished onFinished = null, object arg = null, float duration = 1f, Method method = Method.Linear,
		Style style = Style.Once, bool updateTable = false, float delay = 0f, bool ignoreTimeScale = false, int tweenGroup = 0)
	{
		TweenScale tw = Begin<TweenScale>(go, duration);
		tw.from = from;
		tw.to = to;
		tw.updateTable = updateTable;
		Setup(tw, includeChildren, onFinished, arg, method, style, delay, ignoreTimeScale, tweenGroup);
		return tw;
	}

	public static TweenAlpha BeginTweenAlpha(GameObject go, float from, float to, bool includeChildren = false,
		OnFinished onFinished = null, object arg = null, float duration = 1f, Method method = Method.Linear,
		Style style = Style.Once, float delay = 0f, Keyframe[] curve = null, bool ignoreTimeScale = false, int tweenGroup = 0)
	{
		TweenAlpha tw = Begin<TweenAlpha>(go, duration);
		tw.from = from;
		tw.to = to;
		if (curve != null && curve.Length > 0) tw.animationCurve = new AnimationCurve(curve);
		Setup(tw, includeChildren, onFinished, arg, method, style, delay, ignoreTimeScale, tweenGroup);
		return tw;
	}

	public static TweenColor BeginTweenColor(GameObject go, Color from, Color to, bool includeChildren = false,
		OnFinished onFinished = null, object arg = null, float duration = 1f, Method method = Method.Linear,
		Style style = Style.Once, float delay = 0f)
	{
		TweenColor tw = Begin<TweenColor>(go, duration);
		tw.from = from;
		tw.to = to;
		Setup(tw, includeChildren, onFinished, arg, method, style, delay, false, 0);
		return tw;
	}

	public static TweenRotation BeginTweenRotation(GameObject go, Vector3 from, Vector3 to, bool includeChildren = false,
		OnFinished onFinished = null, object arg = null, float duration = 1f, Method method = Method.Linear,
		Style style = Style.Once, float delay = 0f)
	{
		TweenRotation tw = Begin<TweenRotation>(go, duration);
		tw.from = from;
		tw.to = to;
		Setup(tw, includeChildren, onFinished, arg, method, style, delay, false, 0);
		return tw;
	}
}
