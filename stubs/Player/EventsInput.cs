// Stands in for a finger moving on the touch screen while it holds something (Venus love's heart):
//   drag <dx>,<dy>   moves the finger held by `press` by that many pixels (OnDrag with the delta)
using System;
using System.Globalization;
using UnityEngine;

public static partial class PlayerMain
{
	static void Command_drag(string arg)
	{
		string[] d = arg.Split(',');
		float dx, dy;
		if (held == null || d.Length != 2 || !float.TryParse(d[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
			|| !float.TryParse(d[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
		{
			Console.WriteLine("drag: press something first, then drag <dx>,<dy>");
			return;
		}
		Vector2 delta = new Vector2(dx, dy);
		Input.mousePosition += new Vector3(dx, dy, 0);
		UICamera.Notify(held, "OnDrag", delta);
	}
}
