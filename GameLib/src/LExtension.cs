using UnityEngine;
using CYDATO;

/// <summary>
/// Short forms the windows call on engine objects: transform.SetLocPosX(x),
/// transform.UIAnimation(id) (FUITool.UIAnimation) and arg.Cast&lt;T&gt;() on event arguments.
/// </summary>
public static class LExtension
{
	/// <summary>
	/// Moves the transform along its parent's x only.
	/// </summary>
	public static void SetLocPosX(this Transform xform, float x)
	{
		Vector3 pos = xform.localPosition;
		pos.x = x;
		xform.localPosition = pos;
	}

	/// <summary>
	/// Plays the UI animation (UiAnimation table id) on the transform.
	/// </summary>
	public static int UIAnimation(this Transform xform, uint animId, UITweener.OnFinished onFinish = null, object arg = null)
	{
		return FUITool.UIAnimation(xform, animId, onFinish, arg);
	}

	/// <summary>
	/// Unboxes an event argument.
	/// </summary>
	public static T Cast<T>(this object obj)
	{
		return (T)obj;
	}
}
