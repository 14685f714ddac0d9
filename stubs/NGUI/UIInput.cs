// Stand-in for the NGUI input field: takes the text typed while it has the focus (sent to it as OnInput,
// one string of characters), checks each character with the validator and maxChars, shows it on its
// label, calls onSubmit on a new line and lostfocus when it loses the focus.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress,
	}

	/// <summary>Returns the character to add, or '\0' to refuse it.</summary>
	public delegate char Validator(string currentText, char nextChar);
	public delegate void OnSubmit(string inputString);
	public delegate void LostFocus(string inputString);

	public int maxChars = 0;
	public KeyboardType type = KeyboardType.Default;
	public Color activeColor = Color.white;
	public Validator validator;
	public OnSubmit onSubmit;
	public LostFocus lostfocus;

	UILabel mLabel;
	string mText = "";
	string mDefaultText = "";
	bool mPassword = false;
	bool mSelected = false;

	public UILabel label
	{
		get { return mLabel; }
		set { mLabel = value; UpdateLabel(); }
	}

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; UpdateLabel(); }
	}

	/// <summary>Shown on the label while the field is empty and has no focus.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; UpdateLabel(); }
	}

	public bool isPassword
	{
		get { return mPassword; }
		set { mPassword = value; if (mLabel != null) mLabel.password = value; UpdateLabel(); }
	}

	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
		}
	}

	void UpdateLabel()
	{
		if (mLabel == null) return;
		if (string.IsNullOrEmpty(mText) && !mSelected) mLabel.text = mDefaultText;
		else mLabel.text = mText;
	}

	void OnSelect(bool isSelected)
	{
		if (mSelected == isSelected) return;
		mSelected = isSelected;
		UpdateLabel();
		if (!isSelected && lostfocus != null) lostfocus(mText);
	}

	/// <summary>
	/// Typed characters: '\b' removes the last one, '\n' or '\r' submits, the others are added when
	/// the validator and maxChars allow them.
	/// </summary>
	void OnInput(string input)
	{
		if (string.IsNullOrEmpty(input)) return;
		foreach (char c in input)
		{
			if (c == '\b')
			{
				if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1);
			}
			else if (c == '\n' || c == '\r')
			{
				UpdateLabel();
				if (onSubmit != null) onSubmit(mText);
			}
			else if (c >= ' ')
			{
				if (maxChars > 0 && mText.Length >= maxChars) continue;
				char ch = c;
				if (validator != null) ch = validator(mText, ch);
				if (ch == '\0') continue;
				mText += ch;
			}
		}
		UpdateLabel();
	}
}
