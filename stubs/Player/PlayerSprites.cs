// Stands in for looking at the touch screen: some states show only as a sprite (a ticked box, a
// lit mark), which `screen` does not print. `sprites <object name>` prints the sprites shown on the
// first visible object of that name and its visible children.
using System.Collections.Generic;
using UnityEngine;

public static partial class PlayerMain
{
	static void Command_sprites(string arg)
	{
		foreach (GameObject go in EngineHost.AllObjects)
		{
			if (go == null || go.name != arg || !go.activeInHierarchy)
			{
				continue;
			}
			List<string> names = new List<string>();
			// an atlas sprite by its sprite name, a loose picture by its object's name (the icon id)
			foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
			{
				UISprite s = w as UISprite;
				if (w.gameObject.activeInHierarchy && w.enabled && (s != null || w is UITexture))
				{
					names.Add(s != null && s.spriteName.Length > 0 ? s.spriteName : w.gameObject.name);
				}
			}
			System.Console.WriteLine("sprites " + arg + ": " + string.Join(" ", names.ToArray()));
			return;
		}
		System.Console.WriteLine("sprites: nothing named " + arg);
	}
}
