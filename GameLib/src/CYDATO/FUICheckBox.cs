/*
 * Builds a checkbox widget under a given parent. A container holds a "check" child carrying a
 * background sprite, a check-mark sprite, a collider and a UICheckbox that drives the check-mark
 * sprite, plus an optional single-line label to its right. The constructor does all setup through
 * init, which measures the combined widget bounds into localScal and shifts the container left by
 * half its width to match the default Center pivot. The Pivot setter and GetAnchor both work from
 * localScal, which the text setter reassigns from getLocalScal.
 */
namespace CYDATO
{
	using UnityEngine;

	public class FUICheckBox : FUIBase
	{
		/// <summary>
		/// Parent of both sprites, the collider and the UICheckbox; init moves it right by half the
		/// wider sprite's width, so the centred sprites start at the container's x = 0.
		/// </summary>
		private GameObject check;
		private FUISprite bg;
		private FUISprite fg;
		private FUILabel lbl;
		/// <summary>
		/// UICheckbox added to check, with its checkSprite set to the foreground sprite.
		/// </summary>
		private UICheckbox chexkBox;
		private BoxCollider boxCollider;

		public BoxCollider BoxCollider
		{
			get { return boxCollider; }
		}

		public GameObject CheckObj
		{
			get { return check; }
		}

		public FUILabel Label
		{
			get { if (lbl == null) return null; return lbl; }
		}

		public FUISprite BackSprite
		{
			get { return bg; }
		}

		public int BackSpriteId
		{
			get { return bg.IconId; }
			set { if (bg != null) bg.IconId = value; }
		}

		public FUISprite CheckMark
		{
			get { return fg; }
		}

		public int CheckMarkName
		{
			get { return fg.IconId; }
			set { if (fg != null) fg.IconId = value; }
		}

		public string text
		{
			get { if (lbl == null) return null; return lbl.text; }
			// New text changes the label's width, so localScal is reassigned for later pivot and
			// anchor math.
			set { if (lbl != null){ lbl.text = value; localScal = getLocalScal(gameObj); } }
		}

		public UICheckbox CheckBoxCom
		{
			get { return chexkBox; }
		}

		public override UIWidget.Pivot Pivot
		{
			get { return pivot; }
			set
			{
				if (gameObj == null)
					return;

				this.pivot = value;
				float z = gameObj.transform.localPosition.z;
				// The x part subtracts half the width, the same leftward shift init applies for
				// the Center pivot; z is kept.
				var offset = PivotOffset(this.pivot, LocalScal);
				gameObj.transform.localPosition = new Vector3(offset.x - LocalScal.x / 2, offset.y, z);
			}
		}

		/// <summary>
		/// Anchor objects are created on first request, cached in the matching fields and
		/// repositioned on every call from the current localScal. In container space x runs from 0
		/// to localScal.x and y from -localScal.y/2 to +localScal.y/2; for width 120 and height 40,
		/// BottomRight goes to (120, -20, 0) and Top to (60, 20, 0).
		/// </summary>
		public override GameObject GetAnchor(UIWidget.Pivot p)
		{
			switch (p)
			{
				case UIWidget.Pivot.Bottom:
					if (this.Bottom == null)
						this.Bottom = FUITool.AddEmptyObject(gameObj, "Bottom");
					this.Bottom.transform.localPosition = new Vector3(localScal.x / 2, -localScal.y / 2, 0);
					return this.Bottom;
				case UIWidget.Pivot.BottomLeft:
					if (this.BottomLeft == null)
						this.BottomLeft = FUITool.AddEmptyObject(gameObj, "BottomLeft");
					this.BottomLeft.transform.localPosition = new Vector3(0, -localScal.y / 2, 0);
					return this.BottomLeft;
				case UIWidget.Pivot.BottomRight:
					if (this.BottomRight == null)
						this.BottomRight = FUITool.AddEmptyObject(gameObj, "BottomRight");
					this.BottomRight.transform.localPosition = new Vector3(localScal.x, -localScal.y / 2, 0);
					return this.BottomRight;
				case UIWidget.Pivot.Center:
					if (this.Center == null)
						this.Center = FUITool.AddEmptyObject(gameObj, "Center");
					this.Center.transform.localPosition = new Vector3(localScal.x / 2, 0, 0);
					return this.Center;
				case UIWidget.Pivot.Left:
					if (this.Left == null)
						this.Left = FUITool.AddEmptyObject(gameObj, "Left");
					this.Left.transform.localPosition = Vector3.zero;
					return this.Left;
				case UIWidget.Pivot.Right:
					if (this.Right == null)
						this.Right = FUITool.AddEmptyObject(gameObj, "Right");
					this.Right.transform.localPosition = new Vector3(localScal.x, 0, 0);
					return this.Right;
				case UIWidget.Pivot.Top:
					if (this.Top == null)
						this.Top = FUITool.AddEmptyObject(gameObj, "Top");
					this.Top.transform.localPosition = new Vector3(localScal.x / 2, localScal.y / 2, 0);
					return this.Top;
				case UIWidget.Pivot.TopLeft:
					if (this.TopLeft == null)
						this.TopLeft = FUITool.AddEmptyObject(gameObj, "TopLeft");
					this.TopLeft.transform.localPosition = new Vector3(0, localScal.y / 2, 0);
					return this.TopLeft;
				case UIWidget.Pivot.TopRight:
					if (this.TopRight == null)
						this.TopRight = FUITool.AddEmptyObject(gameObj, "TopRight");
					this.TopRight.transform.localPosition = new Vector3(localScal.x, localScal.y / 2, 0);
					return this.TopRight;
			}

			return null;
		}

		private void init(GameObject go, int backSpriteID, int checkMarkID, string text = "", int fontId = -1, float offset = 5f)
		{
			// Depth is read before any child exists, so bg takes the next free depth and fg and
			// the label draw above it at dp + 1.
			int dp = NGUITools.CalculateNextDepth(go);

			this.gameObj = FUITool.AddEmptyObject(go, "new ckeckBox");
			this.check = FUITool.AddEmptyObject(this.gameObj, "check");

			this.bg = FUISprite.Create(this.check, backSpriteID, UIWidget.Pivot.Center);
			this.bg.Depth = dp;
			this.fg = FUISprite.Create(this.check, checkMarkID, UIWidget.Pivot.Center);
			this.fg.Depth = dp + 1;

			// The wider of the two sprites sets the check area, so the label clears both.
			float check_xx = bg.LocalScal.x > fg.LocalScal.x ? bg.LocalScal.x : fg.LocalScal.x;
			this.check.transform.localPosition = new Vector3(check_xx/2, 0, 0);

			if (!string.IsNullOrEmpty(text))
			{
				this.lbl = new FUILabel(this.gameObj, text, fontId, UIWidget.Pivot.Left);
				this.lbl.Depth = dp + 1;
				this.lbl.Label.multiLine = false;
				// The label's left edge starts offset units past the check area: with a 30-wide
				// sprite and offset 5 it sits at x = 35.
				this.lbl.LocalPosition = new Vector3(check_xx + offset, 0, this.lbl.LocalPosition.z);
			}

			this.boxCollider = FUITool.AddCollider(this.check);

			this.chexkBox = check.AddComponent<UICheckbox>();
			chexkBox.checkSprite = this.fg.Sprite;

			// Bounds of every widget under the container, scaled by its local scale, give the
			// overall width and height stored in localScal.
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(gameObj.transform);
			Vector3 localScale = gameObj.transform.localScale;
			b.min = Vector3.Scale(b.min, localScale);
			b.max = Vector3.Scale(b.max, localScale);
			this.localScal = new Vector3(b.size.x, b.size.y, 1);

			this.pivot = UIWidget.Pivot.Center;

			// Moves the container left by half its width so its middle lies at the original spot,
			// matching the Center pivot stored above.
			this.gameObj.transform.localPosition += new Vector3(-localScal.x / 2, 0, 0);
		}

		public FUICheckBox(GameObject go, int backSpriteId, int checkMarkId, string text = "", int fontID = -1, float offset = 5)
		{
			this.init(go, backSpriteId, checkMarkId, text, fontID, offset);
		}
	}
}
