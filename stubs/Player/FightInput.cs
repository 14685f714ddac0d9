// Stands in for the touch screen's swipe: `swipe <world object name>` presses the finger left of
// the object's upper body on the screen, drags it across the object to its right over about a
// second, frame by frame, and lifts it, so the game's own gesture (FingerSlip) reads the finger
// from Input as it would from a phone.
using System;
using System.Threading;
using UnityEngine;

public static partial class PlayerMain
{
	static void Command_swipe(string arg)
	{
		GameObject target = null;
		foreach (GameObject go in EngineHost.AllObjects)
		{
			if (go != null && go.activeInHierarchy && go.name == arg && go.GetComponent<Collider>() != null)
			{
				target = go;
				break;
			}
		}
		Camera cam = Camera.main;
		if (target == null || cam == null)
		{
			Console.WriteLine("swipe: nothing named " + arg + " in the world");
			return;
		}
		CapsuleCollider body = target.GetComponent<CapsuleCollider>();
		float height = body == null ? 1f : body.height * target.transform.localScale.y * 0.6f;
		Vector3 at = cam.WorldToScreenPoint(target.transform.position + Vector3.up * height);
		at.z = 0;
		Vector3 span = new Vector3(Screen.width * 0.25f, 0, 0);
		const int steps = 30;
		Input.SimulateMouseDown(at - span);
		Frame();
		for (int i = 1; i <= steps; i++)
		{
			Input.mousePosition = Vector3.Lerp(at - span, at + span, (float)i / steps);
			Frame();
			Thread.Sleep((int)(FrameSeconds * 1000));
		}
		Input.SimulateMouseUp(at + span);
	}
}
