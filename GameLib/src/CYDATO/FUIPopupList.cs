/*
 * Adds NGUI's UIPopupList component to an existing control and configures it with an atlas,
 * sprites, a font, padding and a drop direction, then exposes add and remove of text items on it.
 * The list's own drop-down code does the display; this class only sets it up, including the parent
 * and offset for the drop list and the label size taken from the highlight sprite.
 */
using UnityEngine;

namespace CYDATO
{
	public class FUIPopupList{
		
		#region getter and setter

		private UIPopupList popup;
		
		public UIPopupList PopupList
		{
			get {return popup;}
		}
		/// <summary>
		/// 添加一个文本项
		/// </summary>
		public void AddText(string text)
		{
			// Null-checked, though the constructor always assigns popup.
			if (popup != null)
			{
				popup.items.Add(text);
			}
		}
		/// <summary>
		/// 移除某个文本项
		/// </summary>
		public void RemoveText(string text)
		{
			if (popup != null)
			{
				popup.items.Remove(text);
			}
		}
		
		public Vector3 LocalScal{
			get {return popup.LocalScal;}
		}

		#endregion

		#region 构造函数
		/// <summary>
		/// 构造函数，加载弹出对象，设置必要参数
		/// </summary>
		public  FUIPopupList( 
			FUIBase button,
			Vector3 popupOffset, 
			string backgroundSprite,
			string HighlightSprite, 
			UIAtlas atlas, 
			Vector2 padding,
			FontStyle fontStyle = FontStyle.Normal,
			UIPopupList.OnSelectionChange onSelect = null,
			bool isUp = false,
			UILabel showLabel = null)
		{
			popup = button.AddComponent<UIPopupList>();
			popup.atlas = atlas;
			popup.font  = FUITool.GetFont(fontStyle);
			popup.backgroundSprite = backgroundSprite;
			popup.highlightSprite = HighlightSprite;
			popup.padding = padding;
			
			//设置针对FUI
			if (onSelect != null)
				popup.onSelectionChange += onSelect;
			// Also set whenever the wrapper is used, so the component always runs with this flag
			// on.
			popup.isFUI = true;
			// Only Above is set here; otherwise the component keeps its own default position.
			if (isUp)
				popup.position = UIPopupList.Position.Above;
			// The drop list is created under the control's parent at the given offset rather than
			// at the control itself.
			popup.DropListParent = button.Parent;
			popup.DropListPos = popupOffset;

			// The label size comes from the highlight sprite's inner rectangle; if that sprite is
			// missing from the atlas an error is logged and the label size is left unset.
			UIAtlas.Sprite sprite = atlas.GetSprite(HighlightSprite);
			if(sprite == null)
				Debug.LogError("There is no sprite in " + atlas.name + " atlas!!!!!!!");
			else
				popup.LabelScal = new Vector3(sprite.inner.width, sprite.inner.height, 1);

			if (showLabel != null) 
				popup.textLabel = showLabel;
		}
		#endregion
	};
}
