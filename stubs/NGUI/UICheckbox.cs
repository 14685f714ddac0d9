// Stand-in for the NGUI checkbox: a click toggles it; the check mark is shown or hidden through its
// alpha and onStateChange is told of every change.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public UIWidget checkSprite;
	public OnStateChange onStateChange;

	bool mChecked = true;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			bool changed = mChecked != value;
			mChecked = value;
			if (checkSprite != null) checkSprite.alpha = value ? 1f : 0f;
			if (changed && onStateChange != null) onStateChange(value);
		}
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}
}
