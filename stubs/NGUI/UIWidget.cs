// Stand-in for the NGUI widgets (UIWidget, UIBasicSprite, UISprite, UITexture): each keeps its colour,
// depth, pivot and size; nothing is drawn.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	/// <summary>
	/// The values follow the callers that cast numbers: 0 centres (UIGoddessAttr's frame and title),
	/// 5 right-aligns and 4 left-aligns the two halves of a "name : value" pair (UIGoddessGift).
	/// </summary>
	public enum Pivot
	{
		Center = 0,
		TopLeft = 1,
		Top = 2,
		TopRight = 3,
		Left = 4,
		Right = 5,
		BottomLeft = 6,
		Bottom = 7,
		BottomRight = 8,
		West = Left, // UIQualifying's name for Left
		TOPLEFT = TopLeft, // UIVip's name for TopLeft
	}

	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;
	int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	/// <summary>
	/// Size in the widget's own space; the transform's scale turns it into pixels. Sprites and
	/// textures are one unit square, so their scale is their pixel size.
	/// </summary>
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	/// <summary>
	/// Lower-left and upper-right corners in the widget's own space: the pivot is the point of the
	/// rectangle that sits at the transform's origin.
	/// </summary>
	public void GetLocalCorners(out Vector3 min, out Vector3 max)
	{
		Vector2 size = relativeSize;
		float x = 0f;
		float y = 0f;
		switch (mPivot)
		{
			case Pivot.Top:
			case Pivot.Center:
			case Pivot.Bottom:
				x = -0.5f;
				break;
			case Pivot.TopRight:
			case Pivot.Right:
			case Pivot.BottomRight:
				x = -1f;
				break;
		}
		switch (mPivot)
		{
			case Pivot.TopLeft:
			case Pivot.Top:
			case Pivot.TopRight:
				y = -1f;
				break;
			case Pivot.Left:
			case Pivot.Center:
			case Pivot.Right:
				y = -0.5f;
				break;
		}
		min = new Vector3(x * size.x, y * size.y, 0f);
		max = new Vector3(min.x + size.x, min.y + size.y, 0f);
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360,
	}
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName = "";
	public Type type = Type.Simple;
	public FillDirection fillDirection = FillDirection.Radial360;

	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
}
