/*
 * Builds a panel around a background sprite with up to nine edge and corner pieces laid out on a
 * box centred on the panel's origin. The background sprite and its size, held in sprite and
 * localScal, come from one constructor; the other constructor takes an explicit size and has no
 * sprite. Setting LocalScal resizes the sprite and moves each existing piece onto the new box. The
 * DestoryChild overloads destroy pieces and null their references so later resizes skip them.
 * Color and alpha changes reach every widget under the panel, but only when a background sprite
 * exists.
 */
using System;
using UnityEngine;

namespace CYDATO
{
	/// <summary>
	/// FUIPanel中会根据填充的周边的图片增加长度，当然也可以单独定制长和宽，注意锚点为中间
	/// </summary>
	public class FUIPanel : FUIBase {
		
		#region getter and setter

		/// <summary>
		/// Null when the panel was built from an explicit size, which turns the color and Alpha
		/// setters into no-ops.
		/// </summary>
		private FUISprite sprite;
		public FUISprite Sprite
		{
			get {return sprite;}
		}

		/// <summary>
		/// Resizing also re-anchors the pieces, so their positions depend on this setter being used
		/// rather than on writing localScal directly.
		/// </summary>
		public override Vector3 LocalScal {
			get {return localScal;}
			set 
			{ 
				if(sprite != null)
					sprite.LocalScal = value;

				localScal = value;
				
				// Each piece sits at half the size from the centre; for example, a size of (200,
				// 100) puts TopLeft at (-100, 50) and Bottom at (0, -50), with Center kept at the
				// origin.
				if (Bottom != null)
					Bottom.transform.localPosition = new Vector3(0, -localScal.y / 2, 0);
				if (BottomLeft != null)	
					BottomLeft.transform.localPosition = new Vector3(-localScal.x / 2, -localScal.y / 2, 0);
				if (BottomRight != null)	
					BottomRight.transform.localPosition = new Vector3(localScal.x / 2, -localScal.y / 2, 0);
				if (Center != null)	
					Center.transform.localPosition = Vector3.zero;
				if (Left != null)	
					Left.transform.localPosition = new Vector3(-localScal.x / 2, 0, 0);
				if (Right != null)	
					Right.transform.localPosition = new Vector3(localScal.x / 2, 0, 0);
				if (Top != null)	
					Top.transform.localPosition = new Vector3(0, localScal.y / 2, 0);
				if (TopLeft != null)	
					TopLeft.transform.localPosition = new Vector3( -localScal.x / 2, localScal.y / 2, 0);
				if (TopRight != null)
					TopRight.transform.localPosition = new Vector3( localScal.x / 2, localScal.y / 2, 0);
			}
		}
		/// <summary>
		/// 清除所有子对象
		/// </summary>
		public void DestoryChild()
		{
			// Each reference is set to null after Destroy so that a later LocalScal set or a
			// repeated call skips the piece instead of touching a destroyed object.
			if (Bottom != null)
			{
				UnityEngine.Object.Destroy(Bottom);
				Bottom = null;
			}
			if (BottomLeft != null)
			{
				UnityEngine.Object.Destroy(BottomLeft);
				BottomLeft = null;
			}
			if (BottomRight != null)
			{
				UnityEngine.Object.Destroy(BottomRight);
				BottomRight = null;
			}
			if (Center != null)
			{
				UnityEngine.Object.Destroy(Center);
				Center = null;
			}
			if (Left != null)
			{
				UnityEngine.Object.Destroy(Left);
				Left = null;
			}
			if (Right != null)
			{
				UnityEngine.Object.Destroy(Right);
				Right = null;
			}
			if (Top != null)
			{
				UnityEngine.Object.Destroy(Top);
				Top = null;
			}
			if (TopLeft != null)
			{
				UnityEngine.Object.Destroy(TopLeft);
				TopLeft = null;
			}
			if (TopRight != null)
			{
				UnityEngine.Object.Destroy(TopRight);
				TopRight = null;
			}
		}
		/// <summary>
		/// 清除特定位置的对象
		/// </summary>
		public void DestoryChild(UIWidget.Pivot side)
		{
			// A pivot whose piece is already null is ignored.
			switch (side)
			{
			case UIWidget.Pivot.Bottom:
				if (Bottom != null)
				{
					UnityEngine.Object.Destroy(Bottom);
					Bottom = null;
				}
				break;
			case UIWidget.Pivot.BottomLeft:
				if (BottomLeft != null)
				{
					UnityEngine.Object.Destroy(BottomLeft);
					BottomLeft = null;
				}
				break;
			case UIWidget.Pivot.BottomRight:
				if (BottomRight != null)
				{
					UnityEngine.Object.Destroy(BottomRight);
					BottomRight = null;
				}
				break;
			case UIWidget.Pivot.Center:
				if (Center != null)
				{
					UnityEngine.Object.Destroy(Center);
					Center = null;
				}
				break;
			case UIWidget.Pivot.Left:
				if (Left != null)
				{
					UnityEngine.Object.Destroy(Left);
					Left = null;
				}
				break;
			case UIWidget.Pivot.Right:
				if (Right != null)
				{
					UnityEngine.Object.Destroy(Right);
					Right = null;
				}
				break;
			case UIWidget.Pivot.Top:
				if (Top != null)
				{
					UnityEngine.Object.Destroy(Top);
					Top = null;
				}
				break;
			case UIWidget.Pivot.TopLeft:
				if (TopLeft != null)
				{
					UnityEngine.Object.Destroy(TopLeft);
					TopLeft = null;
				}
				break;
			case UIWidget.Pivot.TopRight:
				if (TopRight != null)
				{
					UnityEngine.Object.Destroy(TopRight);
					TopRight = null;
				}
				break;
			}
		}
		/// <summary>
		/// 设置panel的颜色
		/// </summary>
		public Color color
		{
			get
			{
				// Falls back to white when there is no background sprite.
				if (sprite != null)
					return sprite.Color;
				else return Color.white;
			}
			set
			{
				// Tints every UIWidget under the panel object, including the pieces and any other
				// child widgets, not only the background.
				if (sprite != null)
				{
					UIWidget[] widgets = gameObj.GetComponentsInChildren<UIWidget>();

					foreach (UIWidget w in widgets)
					{
						w.color = value;
					}
				}
			}
		}	
		/// <summary>
		/// 设置panel的透明度
		/// </summary>
		public float Alpha
		{
			get
			{
				// Falls back to fully opaque when there is no background sprite.
				if (sprite != null)
					return sprite.Alpha;
				else return 1f;
			}
			set
			{
				if (sprite != null)
				{
					UIWidget[] widgets = gameObj.GetComponentsInChildren<UIWidget>();
					
					foreach (UIWidget w in widgets)
					{
						w.alpha = value;
					}
				}
			}
		}

		#endregion
		
		#region 构造函数

		/// <summary>
		/// Shared setup for the sprite constructor: creates the child object, adds a centred
		/// background sprite and adopts that sprite's size as the panel size.
		/// </summary>
		void init(GameObject parent, string panelName, int backSpriteId)
		{
			// The depth is read from the parent before anything is added, so the new background
			// sprite is layered above the widgets already under that parent.
			int depth = NGUITools.CalculateNextDepth(parent);
			
			gameObj = FUITool.AddEmptyObject(parent, panelName);
			
			sprite = FUISprite.Create(gameObj, backSpriteId, UIWidget.Pivot.Center);
			sprite.Depth = depth;
			
			// Copied from the sprite so the panel size follows the background image.
			localScal = sprite.LocalScal;
		}
		/// <summary>
		/// 构造一个panel的背景图片，长宽根据填充背景图片自适应
		/// </summary>
		public FUIPanel(GameObject parent, string panelName, int backSpriteId)
		{
			init(parent, panelName, backSpriteId);
		}
		/// <summary>
		/// 构造一个panel，当没有背景图的时候，长宽用传入的panelScal初始化，采用自身坐标
		/// </summary>
		public FUIPanel(GameObject parent, string panelName, Vector3 panelScal)
		{
			// No sprite is created, so Sprite stays null and the given size is only stored,
			// without positioning anything.
			gameObj = FUITool.AddEmptyObject(parent, panelName);
			localScal = panelScal;
		}
		#endregion
	}
}
