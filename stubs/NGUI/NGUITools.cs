// Stand-in for the NGUI helper classes NGUITools and NGUIMath, with the members the code calls.
using System.Text;
using UnityEngine;

public static class NGUITools
{
	/// <summary>One more than the highest depth of the widgets below go (0 when there are none).</summary>
	public static int CalculateNextDepth(GameObject go)
	{
		if (go == null) return 0;
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
		{
			if (w.depth > depth) depth = w.depth;
		}
		return depth + 1;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>The component T on go or the nearest of its parents, or null.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>The colour as six hex digits, "rrggbb", as a colour mark takes it.</summary>
	public static string EncodeColor(Color c)
	{
		int r = Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f);
		int g = Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f);
		int b = Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f);
		return r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
	}

	/// <summary>
	/// The text without its marks: "[-]", a colour "[rrggbb]" and a font-colour id "[12345678]"
	/// (eight hex digits).
	/// </summary>
	public static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;
		StringBuilder sb = new StringBuilder(text.Length);
		int i = 0;
		while (i < text.Length)
		{
			if (text[i] == '[')
			{
				int len = MarkLength(text, i);
				if (len > 0)
				{
					i += len;
					continue;
				}
			}
			sb.Append(text[i]);
			++i;
		}
		return sb.ToString();
	}

	/// <summary>Length of the mark starting at text[i] (a '['), or 0 when there is none.</summary>
	static int MarkLength(string text, int i)
	{
		if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') return 3;
		foreach (int digits in new int[] { 6, 8 })
		{
			int close = i + 1 + digits;
			if (close >= text.Length || text[close] != ']') continue;
			bool hex = true;
			for (int k = i + 1; k < close; k++)
			{
				if (!System.Uri.IsHexDigit(text[k]))
				{
					hex = false;
					break;
				}
			}
			if (hex) return digits + 2;
		}
		return 0;
	}
}

public static class NGUIMath
{
	/// <summary>Bounds of the active widgets below trans (itself included), in trans's own space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	/// <summary>Bounds of the active widgets below child (itself included), in root's space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		if (root == null || child == null) return new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (!w.enabled) continue;
			Vector3 cMin, cMax;
			w.GetLocalCorners(out cMin, out cMax);
			Vector3[] corners = new Vector3[]
			{
				new Vector3(cMin.x, cMin.y, 0f),
				new Vector3(cMin.x, cMax.y, 0f),
				new Vector3(cMax.x, cMin.y, 0f),
				new Vector3(cMax.x, cMax.y, 0f),
			};
			foreach (Vector3 c in corners)
			{
				Vector3 p = ToRootSpace(root, w.transform, c);
				if (!any)
				{
					min = max = p;
					any = true;
				}
				else
				{
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
			}
		}
		if (!any) return new Bounds(Vector3.zero, Vector3.zero);
		return new Bounds((min + max) * 0.5f, max - min);
	}

	/// <summary>A point in t's own space carried up through each parent into root's space.</summary>
	static Vector3 ToRootSpace(Transform root, Transform t, Vector3 p)
	{
		for (Transform cur = t; cur != null; cur = cur.parent)
		{
			if (cur == root) return p;
			p = cur.localPosition + cur.localRotation * Vector3.Scale(p, cur.localScale);
		}
		// root is not above t: go through world space.
		return root.InverseTransformPoint(p);
	}
}
