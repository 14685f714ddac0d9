// Stand-in for the NGUI draggable panel, its drag forwarder and the spring: dragging moves the panel and
// shifts its clip area back by the same amount, so the content scrolls under a fixed window.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}

	public delegate void OnDragFinished();

	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public Vector2 scale = new Vector2(1f, 0f);
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public OnDragFinished onDragFinished;
	public OnDragFinished onPosChange;

	/// <summary>Panel position at the press, at the last drag, and the time of the press.</summary>
	public Vector3 StartPos;
	public Vector3 LastPos;
	public float StartPressTime;

	Bounds mBounds;
	bool mCalculatedBounds = false;
	bool mPressed = false;
	bool mMoved = false;

	UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	/// <summary>The widgets' bounds in the panel's space.</summary>
	public Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds) RecalBounds();
			return mBounds;
		}
	}

	public void RecalBounds()
	{
		mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
		mCalculatedBounds = true;
	}

	bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			UIPanel p = panel;
			if (p == null || p.clipping == UIDrawCall.Clipping.None) return true;
			Bounds b = bounds;
			return b.size.x > p.clipRange.z || b.size.y > p.clipRange.w;
		}
	}

	public bool IsDraging()
	{
		return mPressed && mMoved;
	}

	/// <summary>Moves the content by relative; the clip area moves back so the window stays put.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null)
		{
			Vector4 cr = p.clipRange;
			cr.x -= relative.x;
			cr.y -= relative.y;
			p.clipRange = cr;
		}
		UpdateScrollbars(false);
		if (onPosChange != null) onPosChange();
	}

	/// <summary>Brings the content back inside the clip area; returns true when it had to move.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		UIPanel p = panel;
		if (p == null || p.clipping == UIDrawCall.Clipping.None) return false;
		Bounds b = bounds;
		Vector3 offset = p.CalculateConstrainOffset(b.min, b.max);
		if (offset.sqrMagnitude < 0.0001f) return false;
		if (instant || dragEffect != DragEffect.MomentumAndSpring)
		{
			MoveRelative(offset);
		}
		else
		{
			SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
		}
		return true;
	}

	/// <summary>Sets the bars' size and value from how much of the content the clip area shows.</summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (recalculateBounds) RecalBounds();
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		Vector4 cr = p.clipRange;
		if (horizontalScrollBar != null)
		{
			float content = b.size.x;
			float view = cr.z;
			horizontalScrollBar.barSize = content > 0f ? Mathf.Clamp01(view / content) : 1f;
			float range = content - view;
			horizontalScrollBar.scrollValue = range > 0f ? Mathf.Clamp01(((cr.x - view * 0.5f) - b.min.x) / range) : 0f;
		}
		if (verticalScrollBar != null)
		{
			float content = b.size.y;
			float view = cr.w;
			verticalScrollBar.barSize = content > 0f ? Mathf.Clamp01(view / content) : 1f;
			float range = content - view;
			verticalScrollBar.scrollValue = range > 0f ? Mathf.Clamp01((b.max.y - (cr.y + view * 0.5f)) / range) : 0f;
		}
	}

	/// <summary>A press on the content (from UIDragPanelContents).</summary>
	public void Press(bool pressed)
	{
		if (!enabled) return;
		if (pressed)
		{
			mPressed = true;
			mMoved = false;
			RecalBounds();
			StartPressTime = Time.time;
			StartPos = LastPos = transform.localPosition;
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
		}
		else
		{
			mPressed = false;
			if (restrictWithinPanel) RestrictWithinBounds(dragEffect == DragEffect.None);
			if (onDragFinished != null) onDragFinished();
		}
	}

	/// <summary>A drag on the content (from UIDragPanelContents), moved along the scale axes.</summary>
	public void Drag(Vector2 delta)
	{
		if (!enabled || !mPressed || !shouldMove) return;
		Vector3 move = new Vector3(delta.x * scale.x, delta.y * scale.y, 0f);
		if (move.sqrMagnitude <= 0f) return;
		mMoved = true;
		MoveRelative(move);
		LastPos = transform.localPosition;
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public delegate void UpCallBack();

	public UIDraggablePanel draggablePanel;
	public UpCallBack upCallBack;

	UIDraggablePanel target
	{
		get
		{
			if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			return draggablePanel;
		}
	}

	void OnPress(bool pressed)
	{
		if (!enabled || target == null) return;
		target.Press(pressed);
		if (!pressed && upCallBack != null) upCallBack();
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && target != null) target.Drag(delta);
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	/// <summary>Starts (or retargets) the spring that eases the panel of go to pos.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		float t = Mathf.Clamp01(strength * Time.deltaTime);
		Vector3 after = Vector3.Lerp(before, target, t);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		Vector3 moved = after - before;
		transform.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null)
		{
			Vector4 cr = p.clipRange;
			cr.x -= moved.x;
			cr.y -= moved.y;
			p.clipRange = cr;
		}
		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}
}
