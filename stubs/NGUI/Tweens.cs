// Stand-in for the NGUI tweens the code starts: each moves one value of its object (or of the widgets
// or audio source on it) from `from` to `to` as its factor runs (see UITweener).
using System.Collections.Generic;
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		position = from * (1f - factor) + to * factor;
	}

	/// <summary>Tweens go from where it is now to pos.</summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	/// <summary>
	/// updateTable is kept but never read in this stub, so scaling never re-lays out anything; in
	/// NGUI, TweenScale with updateTable set finds the UITable among its parents and has it
	/// reposition as the scale changes.
	/// </summary>
	public bool updateTable = false;

	public Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		scale = from * (1f - factor) + to * factor;
	}
}

public class TweenRotation : UITweener
{
	/// <summary>Euler angles in degrees, blended axis by axis.</summary>
	public Vector3 from;
	public Vector3 to;

	public Quaternion rotation
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		rotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;
	/// <summary>When done, the object becomes a child of `to`.</summary>
	public bool parentWhenFinished = false;

	Vector3 mStartPos;
	Quaternion mStartRot;
	Vector3 mStartScale;
	bool mHaveStart = false;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		if (!mHaveStart || factor <= 0f)
		{
			mStartPos = from != null ? from.position : transform.position;
			mStartRot = from != null ? from.rotation : transform.rotation;
			mStartScale = from != null ? from.localScale : transform.localScale;
			mHaveStart = true;
		}
		transform.position = mStartPos * (1f - factor) + to.position * factor;
		transform.rotation = Quaternion.Slerp(mStartRot, to.rotation, factor);
		transform.localScale = mStartScale * (1f - factor) + to.localScale * factor;
		if (isFinished)
		{
			mHaveStart = false;
			if (parentWhenFinished) transform.parent = to;
		}
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	/// <summary>
	/// The widget on the object, else its panel; with includeChildren, or when there is neither,
	/// every widget below it as well.
	/// </summary>
	List<UIWidget> Widgets(out UIPanel panel)
	{
		List<UIWidget> list = new List<UIWidget>();
		panel = null;
		UIWidget own = GetComponent<UIWidget>();
		if (own == null) panel = GetComponent<UIPanel>();
		if (includeChildren || (own == null && panel == null))
		{
			list.AddRange(GetComponentsInChildren<UIWidget>(true));
		}
		else if (own != null)
		{
			list.Add(own);
		}
		return list;
	}

	public float alpha
	{
		get
		{
			UIPanel panel;
			List<UIWidget> list = Widgets(out panel);
			if (list.Count > 0) return list[0].alpha;
			if (panel != null) return panel.alpha;
			return 1f;
		}
		set
		{
			UIPanel panel;
			List<UIWidget> list = Widgets(out panel);
			foreach (UIWidget w in list) w.alpha = value;
			if (panel != null && list.Count == 0) panel.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = from * (1f - factor) + to * factor;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	List<UIWidget> Widgets()
	{
		List<UIWidget> list = new List<UIWidget>();
		UIWidget own = GetComponent<UIWidget>();
		if (includeChildren || own == null) list.AddRange(GetComponentsInChildren<UIWidget>(true));
		else list.Add(own);
		return list;
	}

	public Color color
	{
		get
		{
			List<UIWidget> list = Widgets();
			return list.Count > 0 ? list[0].color : Color.white;
		}
		set
		{
			foreach (UIWidget w in Widgets()) w.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		color = Color.Lerp(from, to, factor);
	}
}

public class TweenVolume : UITweener
{
	public float from = 0f;
	public float to = 1f;

	public float volume
	{
		get
		{
			AudioSource src = GetComponent<AudioSource>();
			return src != null ? src.volume : 0f;
		}
		set
		{
			AudioSource src = GetComponent<AudioSource>();
			if (src != null) src.volume = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		volume = from * (1f - factor) + to * factor;
	}
}
