// Stand-in for the NGUI panel, draw call and anchor: the panel keeps its clipping settings and finds its
// widgets; nothing is drawn or batched.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 clipRange = Vector4.zero;
	public Vector2 clipSoftness = new Vector2(40f, 40f);

	float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>The widgets under the panel (inactive ones too) that no nearer panel owns.</summary>
	public List<UIWidget> widgets
	{
		get
		{
			List<UIWidget> list = new List<UIWidget>();
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			{
				if (Find(w.transform) == this) list.Add(w);
			}
			return list;
		}
	}

	/// <summary>The nearest panel on the object or its parents, or null.</summary>
	public static UIPanel Find(Transform trans)
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p;
		}
		return null;
	}

	/// <summary>
	/// Moves the target so its widgets lie inside the clip area (less the softness). Returns false
	/// when the panel does not clip or the target is already inside. The move is always at once.
	/// </summary>
	public bool ConstrainTargetToBounds(Transform target, bool immediate)
	{
		if (clipping == UIDrawCall.Clipping.None || target == null) return false;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, target);
		Vector3 offset = CalculateConstrainOffset(b.min, b.max);
		if (offset.sqrMagnitude < 0.0001f) return false;
		target.localPosition += offset;
		return true;
	}

	/// <summary>
	/// The shift that brings the rectangle min..max (in the panel's space) inside the clip area; a
	/// rectangle larger than the area is aligned to its top or left edge.
	/// </summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		float halfX = Mathf.Max(0f, clipRange.z * 0.5f - clipSoftness.x);
		float halfY = Mathf.Max(0f, clipRange.w * 0.5f - clipSoftness.y);
		Vector2 areaMin = new Vector2(clipRange.x - halfX, clipRange.y - halfY);
		Vector2 areaMax = new Vector2(clipRange.x + halfX, clipRange.y + halfY);

		Vector3 offset = Vector3.zero;
		float w = max.x - min.x;
		float h = max.y - min.y;
		if (w > areaMax.x - areaMin.x) offset.x = areaMin.x - min.x;
		else if (min.x < areaMin.x) offset.x = areaMin.x - min.x;
		else if (max.x > areaMax.x) offset.x = areaMax.x - max.x;

		if (h > areaMax.y - areaMin.y) offset.y = areaMax.y - max.y;
		else if (max.y > areaMax.y) offset.y = areaMax.y - max.y;
		else if (min.y < areaMin.y) offset.y = areaMin.y - min.y;
		return offset;
	}
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Side side = Side.Center;
}
