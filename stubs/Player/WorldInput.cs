// Stands in for the touch screen over the 3D world: `tap <world object name>` taps an NPC, a role or
// another object with a collider (`name#n` the n-th of that name), `tap <x>,<z>` taps the ground (the terrain's collider, layer 12)
// at that point. The finger goes down and up at the point's place on the screen, so the game's own
// gestures (FingerSingleTap) see it and hand it to UIRoleInput; the gesture kit's raycaster finds
// what was put under that point, as a ray through it would.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static partial class PlayerMain
{
	const int TerrainLayer = 12;

	static void Command_tap(string arg)
	{
		Collider target = null;
		Vector3 point = Vector3.zero;
		string[] xz = arg.Split(',');
		float x, z;
		if (xz.Length == 2 && float.TryParse(xz[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(xz[1], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
		{
			foreach (Collider c in WorldColliders())
			{
				if (c.gameObject.layer == TerrainLayer)
				{
					target = c;
					point = new Vector3(x, c.transform.position.y, z);
					break;
				}
			}
			if (target == null)
			{
				Console.WriteLine("tap: no ground in this scene");
				return;
			}
		}
		else
		{
			List<string> names = new List<string>();
			int nth, hash = arg.LastIndexOf('#');
			if (hash > 0 && int.TryParse(arg.Substring(hash + 1), out nth)) arg = arg.Substring(0, hash);
			else nth = 1;
			foreach (Collider c in WorldColliders())
			{
				if (c.gameObject.name == arg && --nth == 0)
				{
					target = c;
					point = c.transform.position;
					break;
				}
				if (c.gameObject.layer != TerrainLayer)
				{
					names.Add(c.gameObject.name);
				}
			}
			if (target == null)
			{
				Console.WriteLine("tap: nothing named " + arg + " in the world; there are: " + string.Join(", ", names.ToArray()));
				return;
			}
		}

		Camera cam = Camera.main;
		Vector3 screenPos = cam == null ? new Vector3(Screen.width / 2, Screen.height / 2, 0) : cam.WorldToScreenPoint(point);
		screenPos.z = 0;
		ScreenRaycaster.PutUnder(screenPos, target, point);
		// the touch lands on no widget, so NGUI's camera selects and hovers nothing
		UICamera.selectedObject = null;
		UICamera.hoveredObject = null;
		Frame();
		Input.SimulateMouseDown(screenPos);
		Frame();
		Input.SimulateMouseUp(screenPos);
	}

	// the active colliders of the world, outside the UI
	static List<Collider> WorldColliders()
	{
		List<Collider> list = new List<Collider>();
		foreach (GameObject go in EngineHost.AllObjects)
		{
			if (go == null || !go.activeInHierarchy || go.GetComponentInParent<UICamera>() != null)
			{
				continue;
			}
			Collider c = go.GetComponent<Collider>();
			if (c != null && c.enabled)
			{
				list.Add(c);
			}
		}
		return list;
	}
}
