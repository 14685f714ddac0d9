// Stand-in for the NGUI checkbox: a click toggles it; the check mark is shown or hidden through its
// alpha and onStateChange is told of every change once the box has started (a value set while its
// screen is built is shown, not reported).
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public UIWidget checkSprite;
	public OnStateChange onStateChange;

	bool mChecked = true;
	bool mStarted;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			bool changed = mChecked != value;
			mChecked = value;
			if (checkSprite != null) checkSprite.alpha = value ? 1f : 0f;
			if (changed && mStarted && onStateChange != null) onStateChange(value);
		}
	}

	void Start()
	{
		mStarted = true;
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}
}
