/*
 * Pops up a scrolling drop-down list of numbers or strings next to a parent widget and reports the
 * chosen entry through a callback. _CreateBase adds an overlay whose collider is three times the
 * screen size, so a click outside the list closes the popup, and places the list background. Each
 * entry button carries its callback, value and extra argument in an object array, which the click
 * handler unpacks before destroying the popup. The popup is held in the static obj, so opening a
 * new one replaces the reference to the previous one.
 */
using UnityEngine;
using CYDATO;
using FUIWidget = UIWidget;

public class UISelecter
{
	public delegate void OnClickNumber(int num, object arg);
	public delegate void OnClickString(string num, object arg);

	public static GameObject obj;

	private static FUIScrollGroup _CreateBase(GameObject parent, Rect rt)
	{
		obj = FUITool.AddEmptyObject(parent, "select");
		obj.transform.localPosition = new Vector3(0, 0, -1000);
		Vector3 screen = FUITool.GetScreenScal();
		FUITool.AddCollider(obj).size = new Vector3(screen.x * 3, screen.y * 3);
		FUITool.AddEvent(obj, FEventType.OnClick, _OnClickEmpty, null, null);

		Vector3 screenPos = FUITool.Camera.WorldToScreenPoint(parent.transform.position);
		// Screen y is flipped to count from the top. If the list would reach within 30 units of
		// the bottom edge, rt.y is mirrored so the list opens on the other side.
		screenPos.y = screen.y - screenPos.y;
		if (screenPos.y + rt.height > FUITool.GetScreenScal().y - 30) rt.y = -rt.y;

		FUI.SpriteWithId(obj, 3057, FUIWidget.Pivot.Center, new FVector4(rt.width, rt.height, rt.x, rt.y));
		FUIScrollGroup sg = new FUIScrollGroup(obj, new Vector2(rt.x, rt.y + rt.height / 2), new Vector4(0, -rt.height / 2, rt.width, rt.height), new Vector2(1, 10), FUIScrollGroup.STYLE.VERTICLE, true);
		return sg;
	}

	private static void _OnClickEmpty(object ReceiveObj, object Arguments, object backArg)
	{
		Destory();
	}

	private static void Destory()
	{
		GameObject.DestroyImmediate(obj);
	}

	public static void CreateNumberSelecter(GameObject parent, Rect rt, int min, int max, OnClickNumber cb, object arg = null)
	{
		FUIScrollGroup sg = _CreateBase(parent, rt);
		// The range includes both ends: min 1 and max 3 give three buttons, labelled 1, 2 and 3,
		// at y -25, -55 and -85.
		for (int i = 0, count = max - min + 1; i < count; i++)
		{
			FUIButton btn = FUI.LabelButton(sg.GameObj, (min + i).ToString(), 10102315, new FVector2(0, -25 + i * -30));
			btn.AddEvent(FEventType.OnClick, _OnClickNumber, new object[] { cb, min + i, arg });
			btn.BoxCollider.size = new Vector3(rt.width, 30, 1);
			sg.AddObject(btn.GameObj);
		}
	}

	private static void _OnClickNumber(object ReceiveObj, object Arguments, object backArg)
	{
		object[] args = Arguments as object[];
		OnClickNumber cb = args[0] as OnClickNumber;
		// The array must hold the callback, the value and the extra argument, in that order.
		int num = (int)args[1];
		object arg = args[2];
		if (cb != null) cb(num, arg);
		Destory();
	}

	public static void CreateStringSelecter(GameObject parent, Rect rt, string[] s, OnClickString cb, object arg = null)
	{
		FUIScrollGroup sg = _CreateBase(parent, rt);
		for (int i = 0, count = s.Length; i < count; i++)
		{
			FUIButton btn = FUI.LabelButton(sg.GameObj, s[i], 10102315, new FVector2(0, -25 + i * -30));
			btn.AddEvent(FEventType.OnClick, _OnClickString, new object[] { cb, s[i], arg });
			btn.BoxCollider.size = new Vector3(rt.width, 30, 1);
			sg.AddObject(btn.GameObj);
		}
	}

	private static void _OnClickString(object ReceiveObj, object Arguments, object backArg)
	{
		object[] args = Arguments as object[];
		OnClickString cb = args[0] as OnClickString;
		string str = (string)args[1];
		object arg = args[2];
		if (cb != null) cb(str, arg);
		Destory();
	}
}
