// Stand-in for the NGUI event camera: there is no touch screen, so events come from whoever calls Notify
// (the game itself, or the Player's click/type commands); Notify hands them on as SendMessage does.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public delegate void OnCustomInput();

	public LayerMask eventReceiverMask = -1;
	public float rangeDistance = -1f;

	/// <summary>The object under the pointer; nothing hovers without a pointer.</summary>
	public static GameObject hoveredObject;

	static GameObject mSelected;

	/// <summary>
	/// The object that has the focus. Changing it tells the old one OnSelect(false) and the new one
	/// OnSelect(true).
	/// </summary>
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) Notify(old, "OnSelect", false);
			if (mSelected != null) Notify(mSelected, "OnSelect", true);
		}
	}

	/// <summary>
	/// Calls the method funcName on every component of go (not its children), with obj as its one
	/// argument, or with none when obj is null and the method takes none. Inactive objects get
	/// nothing.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
