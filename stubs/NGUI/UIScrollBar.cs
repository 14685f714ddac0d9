// Stand-in for the NGUI scroll bar and slider: they size and place their foreground from their value.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public UIWidget background;
	public UIWidget foreground;
	public Direction direction = Direction.Horizontal;

	float mSize = 1f;
	float mValue = 0f;

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); ForceUpdate(); }
	}

	public float scrollValue
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); ForceUpdate(); }
	}

	/// <summary>
	/// Makes the foreground barSize of the background's length and puts it scrollValue of the way
	/// along (left to right, top to bottom).
	/// </summary>
	public void ForceUpdate()
	{
		if (background == null || foreground == null) return;
		Transform bg = background.transform;
		Transform fg = foreground.transform;
		Vector3 bgMin, bgMax, fgMin, fgMax;
		background.GetLocalCorners(out bgMin, out bgMax);
		Vector3 scale = fg.localScale;
		Vector3 pos = fg.localPosition;
		if (direction == Direction.Horizontal)
		{
			float length = bg.localScale.x;
			float left = bg.localPosition.x + bgMin.x * length;
			scale.x = length * mSize;
			fg.localScale = scale;
			foreground.GetLocalCorners(out fgMin, out fgMax);
			pos.x = left + (length - scale.x) * mValue - fgMin.x * scale.x;
		}
		else
		{
			float length = bg.localScale.y;
			float top = bg.localPosition.y + bgMax.y * length;
			scale.y = length * mSize;
			fg.localScale = scale;
			foreground.GetLocalCorners(out fgMin, out fgMax);
			pos.y = top - (length - scale.y) * mValue - fgMax.y * scale.y;
		}
		fg.localPosition = pos;
	}
}

public class UISlider : MonoBehaviour
{
	public Transform foreground;
	public Transform thumb;

	float mValue = 1f;
	float mFullWidth = -1f;

	/// <summary>
	/// Stretches the foreground (left-pivoted) to this share of its first width and puts the thumb
	/// at its right end.
	/// </summary>
	public float sliderValue
	{
		get { return mValue; }
		set
		{
			mValue = Mathf.Clamp01(value);
			if (foreground == null) return;
			if (mFullWidth < 0f) mFullWidth = foreground.localScale.x;
			Vector3 s = foreground.localScale;
			s.x = mFullWidth * mValue;
			foreground.localScale = s;
			if (thumb != null)
			{
				Vector3 p = thumb.localPosition;
				p.x = foreground.localPosition.x + s.x;
				thumb.localPosition = p;
			}
		}
	}
}
