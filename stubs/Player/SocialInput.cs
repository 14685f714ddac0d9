// Stands in for a finger held on the touch screen (the chat's hold-to-talk button):
//   press <label text or object name>  puts the finger on the button and holds it (OnPress true)
//   release                            lifts it where it is (OnPress false, then OnClick)
// The mouse position follows the finger, at the middle of the button's collider as the UI
// camera sees it.
using System;
using UnityEngine;

public static partial class PlayerMain
{
	static GameObject held;

	static void Command_press(string arg)
	{
		GameObject go = UIScreen.Find(arg);
		if (go == null)
		{
			Console.WriteLine("press: nothing named " + arg);
			return;
		}
		held = go;
		Input.mousePosition = ScreenPoint(go);
		UICamera.selectedObject = go;
		UICamera.Notify(go, "OnPress", true);
	}

	static void Command_release(string arg)
	{
		if (held == null)
		{
			Console.WriteLine("release: nothing is pressed");
			return;
		}
		GameObject go = held;
		held = null;
		if (go.activeInHierarchy)
		{
			Input.mousePosition = ScreenPoint(go);
		}
		UICamera.Notify(go, "OnPress", false);
		UICamera.Notify(go, "OnClick", null);
	}

	// where the button's collider sits on the screen, through the camera that draws the UI
	static Vector3 ScreenPoint(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		Vector3 world = go.transform.TransformPoint(box == null ? Vector3.zero : box.center);
		foreach (GameObject cam in EngineHost.AllObjects)
		{
			if (cam != null && cam.activeInHierarchy && cam.GetComponent<UICamera>() != null && cam.GetComponent<Camera>() != null)
			{
				return cam.GetComponent<Camera>().WorldToScreenPoint(world);
			}
		}
		return Vector3.zero;
	}
}
