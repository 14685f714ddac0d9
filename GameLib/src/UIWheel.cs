/*
 * Drives a touch movement pad. A press inside the collider area records the pointer and shows the
 * wheel sprite there, releasing hides it, and each long-press event moves the player toward an
 * offset derived from pointer travel since the press, turned by the main camera's rotation.
 */
using UnityEngine;
using CYDATO;

public class UIWheel
{
	CYDATO.FUISprite mSprWheel;

	/// <summary>
	/// Static gate shared by every instance; while false, presses and long presses are ignored.
	/// </summary>
	static public bool isCanBeUse = true;
	Vector3 mPosPress;
	
	public UIWheel(GameObject parent)
	{
		GameObject rock = FUITool.AddEmptyObject(parent, "wheel");
        rock.transform.localPosition = new Vector3(-440, -235, 0);
		BoxCollider col = FUITool.AddCollider(rock);

		col.size = new Vector3(400, 250, 0);


		FUITool.AddEvent(rock, FEventType.OnPress, OnPress, null, null);
		FUITool.AddEvent(rock, FEventType.OnLongPress, OnLongPress, null, null);

		mSprWheel = FUISprite.Create(rock, 3159, null, UIWidget.Pivot.TopLeft);

        mSprWheel.Active = false;
	}

	void OnPress(object obj, object arg, object isPress)
	{
		if (!isCanBeUse)
			return;

		if ((bool)isPress)
		{
			mPosPress = Input.mousePosition;

            mSprWheel.Active = true;

            Vector3 local = mSprWheel.transform.parent.InverseTransformPoint(FUITool.Camera.ScreenToWorldPoint(Input.mousePosition));
            // Offsets the wheel sprite -200 in x and +125 in y from the pointer.
            mSprWheel.transform.localPosition = new Vector3(local.x -200.0f, local.y+125, mSprWheel.LocalPosition.z);
		}
		else
		{
            mSprWheel.Active = false;
		}
	}

	void OnLongPress(object obj, object arg, object backArg)
	{
		if (!isCanBeUse)
			return;

		// Screen travel (dx, dy) becomes (dx, 0, dy), is rotated by the camera and scaled by 0.05,
		// so a 100-pixel drag gives a 5-unit step before rotation.
		Vector3 tmp = Input.mousePosition - mPosPress;
		tmp.z = tmp.y;
		tmp.y = 0;

		tmp = Camera.main.transform.rotation * tmp;
        tmp *= 0.05f;
		Vector3 finalPos = LSingleton<MRole>.Instance.eRole.xform.localPosition + tmp;
		LSingleton<MRole>.Instance.StartMoveTo(finalPos, IMove.Run, null); 
	}
}
