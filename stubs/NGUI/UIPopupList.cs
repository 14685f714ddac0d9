// Stand-in for the NGUI popup list: a click opens the drop list (one label with a collider per item,
// under DropListParent at DropListPos); a click on an item selects it and closes the list.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public enum Position
	{
		Auto,
		Above,
		Below,
	}

	public delegate void OnSelectionChange(string item);

	public List<string> items = new List<string>();
	public UIAtlas atlas;
	public UIFont font;
	public string backgroundSprite;
	public string highlightSprite;
	public Vector2 padding = new Vector2(4f, 4f);
	public Position position = Position.Auto;
	public OnSelectionChange onSelectionChange;
	public UILabel textLabel;
	public bool isFUI = false;
	public GameObject DropListParent;
	public Vector3 DropListPos = Vector3.zero;
	/// <summary>Size of one item's label.</summary>
	public Vector3 LabelScal = new Vector3(100f, 24f, 1f);

	string mSelection;
	GameObject mDropList;

	/// <summary>Size of the open drop list.</summary>
	public Vector3 LocalScal
	{
		get
		{
			return new Vector3(LabelScal.x + padding.x * 2f,
				items.Count * (LabelScal.y + padding.y) + padding.y, 1f);
		}
	}

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value) return;
			mSelection = value;
			if (textLabel != null) textLabel.text = value;
			if (onSelectionChange != null) onSelectionChange(value);
		}
	}

	void OnClick()
	{
		if (!enabled) return;
		if (mDropList != null) Close();
		else Open();
	}

	void Open()
	{
		GameObject parent = DropListParent != null ? DropListParent : gameObject;
		mDropList = new GameObject("Drop-down List");
		mDropList.transform.parent = parent.transform;
		mDropList.transform.localPosition = DropListPos;
		mDropList.transform.localScale = Vector3.one;
		mDropList.layer = parent.layer;
		float y = -padding.y;
		float sign = position == Position.Above ? 1f : -1f;
		int depth = NGUITools.CalculateNextDepth(parent);
		foreach (string item in items)
		{
			GameObject go = new GameObject(item);
			go.transform.parent = mDropList.transform;
			go.transform.localPosition = new Vector3(padding.x, sign * -y, 0f);
			go.transform.localScale = new Vector3(LabelScal.y, LabelScal.y, 1f);
			go.layer = parent.layer;
			UILabel lbl = go.AddComponent<UILabel>();
			lbl.font = font;
			lbl.pivot = UIWidget.Pivot.TopLeft;
			lbl.depth = depth;
			lbl.text = item;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(LabelScal.x / LabelScal.y, 1f, 0f);
			go.AddComponent<Item>().list = this;
			y -= LabelScal.y + padding.y;
		}
	}

	void Close()
	{
		if (mDropList != null) Object.Destroy(mDropList);
		mDropList = null;
	}

	/// <summary>Relays a click on one item of the open list.</summary>
	public class Item : MonoBehaviour
	{
		public UIPopupList list;

		void OnClick()
		{
			if (list == null) return;
			list.selection = gameObject.name;
			list.Close();
		}
	}
}
