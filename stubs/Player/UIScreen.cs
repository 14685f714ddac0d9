// Stand-in for the touch screen: the Player's `screen`, `click` and `type` commands read the UI and
// press it through it, as NGUI's event camera would.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class UIScreen
{
	/// <summary>
	/// The open windows, front first (the active children of the layer roots under the UI camera),
	/// each with its labels' text (marks removed), its inputs and its buttons.
	/// </summary>
	public static string Describe()
	{
		StringBuilder sb = new StringBuilder();
		List<GameObject> windows = Windows();
		if (windows.Count == 0) return "(no UI)";
		if (!TouchOn()) sb.Append("(touch is off: the UI camera is disabled)\n");
		GameObject focus = UICamera.selectedObject;
		foreach (GameObject win in windows)
		{
			sb.Append("window ").Append(win.transform.parent.name).Append('/').Append(win.name);
			if (win.GetComponent<UIPanel>() == null) sb.Append(" (no panel)");
			if (Blocks(win)) sb.Append(" (blocks the layers behind)");
			sb.Append('\n');
			DescribeTree(win, win, focus, sb, "  ");
		}
		return sb.ToString().TrimEnd('\n');
	}

	/// <summary>
	/// Presses and releases the front-most reachable button whose label text (or, failing that,
	/// object name) is target: OnPress(true), OnPress(false), then OnClick. "text#n" (or "name#n")
	/// takes the n-th button with that text (or name, or part of its text) in screen order, for rows
	/// whose buttons share it. A button whose collider is disabled takes no touch, as on a device: it is named and not
	/// pressed. False when there is none.
	/// </summary>
	public static bool Click(string target)
	{
		GameObject hit = Find(target);
		if (hit == null) return false;
		Collider col = hit.GetComponent<Collider>();
		if (col != null && !col.enabled)
		{
			Console.WriteLine("click: " + target + " is disabled");
			return true;
		}

		UICamera.selectedObject = hit;
		UICamera.Notify(hit, "OnPress", true);
		UICamera.Notify(hit, "OnPress", false);
		UICamera.Notify(hit, "OnClick", null);
		return true;
	}

	/// <summary>The front-most reachable button whose label text, object name, or part of its text is target.</summary>
	public static GameObject Find(string target)
	{
		if (string.IsNullOrEmpty(target) || !TouchOn()) return null;
		string want = target.Trim();
		int nth, hash = want.LastIndexOf('#');
		if (hash > 0 && int.TryParse(want.Substring(hash + 1), out nth) && nth > 0) want = want.Substring(0, hash);
		else nth = 1;
		List<GameObject> buttons = new List<GameObject>();
		foreach (GameObject win in Reachable())
		{
			CollectButtons(win, buttons);
		}
		GameObject hit = null;
		int left = nth;
		foreach (GameObject b in buttons)
		{
			if (string.Equals(ButtonText(b), want, StringComparison.OrdinalIgnoreCase) && --left == 0) { hit = b; break; }
		}
		if (hit == null)
		{
			left = nth;
			foreach (GameObject b in buttons)
			{
				if (string.Equals(b.name, want, StringComparison.OrdinalIgnoreCase) && --left == 0) { hit = b; break; }
			}
		}
		if (hit == null)
		{
			left = nth;
			foreach (GameObject b in buttons)
			{
				string text = ButtonText(b);
				if (text.Length > 0 && text.IndexOf(want, StringComparison.OrdinalIgnoreCase) >= 0 && --left == 0) { hit = b; break; }
			}
		}
		return hit;
	}

	/// <summary>
	/// Types text into the focused input, or into the only visible one, then submits it and leaves
	/// it, as the phone keyboard's done key does (onSubmit, then lostfocus). False when there is no
	/// such input.
	/// </summary>
	public static bool Type(string text)
	{
		UIInput input = null;
		GameObject sel = UICamera.selectedObject;
		if (sel != null && sel.activeInHierarchy) input = sel.GetComponent<UIInput>();
		if (input == null)
		{
			List<UIInput> visible = new List<UIInput>();
			foreach (GameObject win in Reachable())
			{
				foreach (UIInput i in win.GetComponentsInChildren<UIInput>()) visible.Add(i);
			}
			if (visible.Count != 1) return false;
			input = visible[0];
		}
		GameObject go = input.gameObject;
		UICamera.selectedObject = go;
		// fills the field: what it held is erased first, as a touch keyboard's edit box does
		UICamera.Notify(go, "OnInput", new string('\b', input.text.Length) + (text ?? ""));
		UICamera.Notify(go, "OnInput", "\n");
		if (UICamera.selectedObject == go) UICamera.selectedObject = null;
		return true;
	}

	/// <summary>Active children of the layer roots, front (most negative z) first.</summary>
	static List<GameObject> Windows()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject go in EngineHost.AllObjects)
		{
			if (go == null || !go.activeInHierarchy || go.GetComponent<UICamera>() == null) continue;
			foreach (Transform layer in go.transform)
			{
				if (!layer.gameObject.activeInHierarchy) continue;
				foreach (Transform win in layer)
				{
					if (win.gameObject.activeInHierarchy) list.Add(win.gameObject);
				}
			}
		}
		List<GameObject> sorted = new List<GameObject>(list);
		sorted.Sort((a, b) =>
		{
			int c = a.transform.position.z.CompareTo(b.transform.position.z);
			return c != 0 ? c : list.IndexOf(b).CompareTo(list.IndexOf(a));
		});
		return sorted;
	}

	/// <summary>False while the game has switched the UI camera off (it takes no touches then).</summary>
	static bool TouchOn()
	{
		foreach (GameObject go in EngineHost.AllObjects)
		{
			if (go == null || !go.activeInHierarchy) continue;
			UICamera cam = go.GetComponent<UICamera>();
			if (cam != null && cam.enabled) return true;
		}
		return false;
	}

	/// <summary>The windows a touch can reach: front first, down to the first one that blocks.</summary>
	static List<GameObject> Reachable()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject win in Windows())
		{
			list.Add(win);
			if (Blocks(win)) break;
		}
		return list;
	}

	/// <summary>A window whose root has an enabled collider takes every touch on the layers behind it.</summary>
	static bool Blocks(GameObject win)
	{
		Collider c = win.GetComponent<Collider>();
		return c != null && c.enabled;
	}

	static void DescribeTree(GameObject go, GameObject win, GameObject focus, StringBuilder sb, string indent)
	{
		if (!go.activeSelf) return;
		UIInput input = go.GetComponent<UIInput>();
		if (input != null)
		{
			string shown = input.isPassword ? new string('*', input.text.Length) : input.text;
			sb.Append(indent).Append("input: \"").Append(shown).Append('"');
			List<string> hints = new List<string>();
			foreach (UILabel l in go.GetComponentsInChildren<UILabel>())
			{
				string t = Clean(l.text);
				if (l != input.label && t.Length > 0) hints.Add(t);
			}
			if (hints.Count > 0) sb.Append(" (").Append(string.Join(" / ", hints.ToArray())).Append(')');
			if (go == focus) sb.Append(" (focused)");
			sb.Append("  [").Append(go.name).Append("]\n");
			return;
		}
		if (go != win && IsButton(go))
		{
			sb.Append(indent).Append("button: ");
			string text = ButtonText(go);
			if (text.Length > 0) sb.Append(text).Append("  [").Append(go.name).Append(']');
			else sb.Append('[').Append(go.name).Append(']');
			string shows = Repainted(go);
			if (shows.Length > 0) sb.Append(" (shows ").Append(shows).Append(')');
			UICheckbox cb = go.GetComponent<UICheckbox>();
			if (cb != null) sb.Append(cb.isChecked ? " (checked)" : " (unchecked)");
			Collider col = go.GetComponent<Collider>();
			if (col != null && !col.enabled) sb.Append(" (disabled)");
			sb.Append('\n');
			foreach (Transform child in go.transform)
			{
				DescribeButtonsOnly(child.gameObject, win, focus, sb, indent + "  ");
			}
			return;
		}
		UILabel label = go.GetComponent<UILabel>();
		if (label != null)
		{
			string text = Clean(label.text);
			if (text.Length > 0) sb.Append(indent).Append("label: ").Append(text).Append('\n');
		}
		foreach (Transform child in go.transform)
		{
			DescribeTree(child.gameObject, win, focus, sb, indent);
		}
	}

	/// <summary>
	/// The pictures of the button's sprites that no longer show the icon they are named after (a
	/// toggle's state), joined by " / "; empty when none changed.
	/// </summary>
	static string Repainted(GameObject button)
	{
		List<string> shown = new List<string>();
		foreach (UIWidget w in button.GetComponentsInChildren<UIWidget>())
		{
			string id = w.gameObject.name;
			if (id.Length == 0 || !int.TryParse(id, out _)) continue;
			UITexture tex = w as UITexture;
			UISprite sprite = w as UISprite;
			string picture = tex != null && tex.mainTexture != null ? tex.mainTexture.name : sprite != null ? sprite.spriteName : "";
			if (!string.IsNullOrEmpty(picture) && picture != id && !picture.EndsWith("_" + id)) shown.Add(picture);
		}
		return string.Join(" / ", shown.ToArray());
	}

	static void DescribeButtonsOnly(GameObject go, GameObject win, GameObject focus, StringBuilder sb, string indent)
	{
		if (!go.activeSelf) return;
		if (IsButton(go))
		{
			DescribeTree(go, win, focus, sb, indent);
			return;
		}
		foreach (Transform child in go.transform)
		{
			DescribeButtonsOnly(child.gameObject, win, focus, sb, indent);
		}
	}

	static void CollectButtons(GameObject go, List<GameObject> list)
	{
		if (!go.activeInHierarchy) return;
		if (IsButton(go)) list.Add(go);
		foreach (Transform child in go.transform)
		{
			CollectButtons(child.gameObject, list);
		}
	}

	/// <summary>
	/// Something to press: an OnClick/OnPress handler, or a collider that is neither a window's
	/// blocker nor only the drag area of a scroll list.
	/// </summary>
	static bool IsButton(GameObject go)
	{
		if (HasHandler(go)) return true;
		Collider c = go.GetComponent<Collider>();
		if (c == null) return false;
		if (go.GetComponent<UIDragPanelContents>() != null) return false;
		Transform p = go.transform.parent;
		return p == null || p.parent == null || p.parent.GetComponent<UICamera>() == null;
	}

	static bool HasHandler(GameObject go)
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c == null || c is UIDragPanelContents) continue;
			Behaviour b = c as Behaviour;
			if (b != null && !b.enabled) continue;
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				if (t.GetMethod("OnClick", flags) != null || t.GetMethod("OnPress", flags) != null) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The button's label texts (marks removed) joined by " / "; a button with no label of its own
	/// takes the labels beside it (a checkbox's caption).
	/// </summary>
	static string ButtonText(GameObject go)
	{
		List<string> texts = new List<string>();
		foreach (UILabel l in go.GetComponentsInChildren<UILabel>())
		{
			string t = Clean(l.text);
			if (t.Length > 0) texts.Add(t);
		}
		if (texts.Count == 0 && go.transform.parent != null)
		{
			foreach (Transform sibling in go.transform.parent)
			{
				if (sibling == go.transform || IsButton(sibling.gameObject)) continue;
				UILabel l = sibling.GetComponent<UILabel>();
				if (l == null || !sibling.gameObject.activeInHierarchy) continue;
				string t = Clean(l.text);
				if (t.Length > 0) texts.Add(t);
			}
		}
		return string.Join(" / ", texts.ToArray());
	}

	static string Clean(string text)
	{
		if (string.IsNullOrEmpty(text)) return "";
		return NGUITools.StripSymbols(text).Replace("\n", " ").Trim();
	}
}
