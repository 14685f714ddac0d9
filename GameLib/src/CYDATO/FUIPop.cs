/*
 * Shows a popup list attached to a host control and rebuilds it from stored item data each time
 * that control is released. The Add methods record items in an ordered list of keys and a keyed
 * table; Refresh destroys any earlier popup, creates a new panel beside the control, and make2Top
 * or make2Bottom stack the items vertically and size the background to fit. Releasing an item
 * highlights it, calls the select callback and tweens the popup closed; pressing elsewhere on the
 * full-screen collider also closes it. The popup object and the buttons table are shared between
 * these steps and are rebuilt on every open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDATO
{
	/// <summary>
	/// FUIPop类只支持一个弹出框
	/// 添加完元素后，按下按钮时会刷新弹出内容
	/// </summary>
	public class FUIPop {

		#region enum and delegate define
		/// <summary>
		/// Receives the key the item was added under and the button built for it.
		/// </summary>
		public delegate void OnSelect(string index, FUIButton selectButton);
		#endregion

		#region getter and setter

		/// <summary>
		/// Length of the scale tween used to open and close the popup; the alpha tween runs 0.2
		/// longer.
		/// </summary>
		float mDuration = 0.3f;

		public float Duration
		{
			get { return mDuration; }
			set { mDuration = value; }
		}
		#endregion

		#region 重载构造函数

		FUIBase mButton;
		int mBackSprite;
		int mSelectSprite;
		int mSplitLine;
		float mPadding;
		float mMaxWidth;
		OnSelect mOnSelect;

		/// <summary>
		/// Only Down and Up are laid out in Refresh.
		/// </summary>
		Direction mDirection;
		/// <summary>
		/// Zero means "use the default spot at the control's edge", so an explicit position of
		/// exactly (0, 0) cannot be chosen.
		/// </summary>
		Vector2 mPosition = Vector2.zero;
		GameObject gameObj;
		/// <summary>
		/// backSpriteId为弹出框的背景框，selectSpriteId为选中的背景框，splitLineId为分割线，width为弹出框宽，
		/// onSelect是选中回调，direction表示弹出方向
		/// </summary>
		public FUIPop(FUIBase button, int backSpriteId, int selectSpriteId, int splitLineId, float width, OnSelect onSelect, Direction direction = Direction.Down)
		{
			// Padding is passed as 0, so without a split-line sprite the items have no gap between
			// them.
			init(button, backSpriteId, selectSpriteId, splitLineId, width, 0, onSelect, direction);
		}

		/// <summary>
		/// backSpriteId为弹出框的背景框，selectSpriteId为选中的背景框，width为弹出框宽，padding为元素间距，
		/// onSelect是选中回调，direction表示弹出方向
		/// </summary>
		public FUIPop(FUIBase button, int backSpriteId, int selectSpriteId, float width, float padding, OnSelect onSelect,
		              		Direction direction = Direction.Down)
		{
			// Passes -1 as the split line, which fails the "> 0" tests in the layout methods, so
			// mPadding is used as the gap between items.
			init(button, backSpriteId, selectSpriteId, -1, width, padding, onSelect, direction);
		}
		/// <summary>
		/// 初始化内容
		/// </summary>
		private void init(FUIBase button, int backSprite, int selectSprite, int splitLine, float width, float padding, OnSelect onSelect, Direction direction = Direction.Down)
		{
			mButton = button;
			mBackSprite = backSprite;
			mSelectSprite = selectSprite;
			mSplitLine = splitLine;
			mMaxWidth = width;
			mOnSelect = onSelect;
			mPadding = padding;
			
			mDirection = direction;
			
			// The popup is rebuilt on every press event of the control; Refresh returns early on
			// the press and builds on the release.
			button.AddEvent(FEventType.OnPress, Refresh);
		}
		#endregion

		#region 添加内容函数

		/// <summary>
		/// One stored entry; the layout methods decide between a button, a sprite and a label from
		/// isButton and text.
		/// </summary>
		struct ItemType
		{
			public int backSprite;
			public int middleSprite;
			public string text;
			public int fontId;
			public Side side;
			public bool isAcceptSplitLine;
			public bool isButton;
			public FVector2 scal;
			/// <summary>
			/// The -1 sentinels are tested with "&gt; 0", so an id of 0 is also treated as absent;
			/// items are buttons and accept split lines unless the adder turns this off.
			/// </summary>
			public void Init()
			{
				backSprite = -1;
				middleSprite = -1;
				text = "";
				fontId = -1;
				side = Side.Center;
				isAcceptSplitLine = true;
				isButton = true;
				scal = null;
			}
		}
		public enum Side
		{
			Left,
			Center,
			Right
		}
		/// <summary>
		/// Holds the display order; mList holds the data per key.
		/// </summary>
		private List<string> indexs = new List<string>();
		/// <summary>
		/// Adding an existing key again appends it to indexs a second time while overwriting its
		/// data, so that item is built twice with the latest data.
		/// </summary>
		private Dictionary<string, ItemType> mList = new Dictionary<string, ItemType>();

		/// <summary>
		/// 移除指定索引项
		/// </summary>
		public void Remove(string index)
		{
			// RemoveAll clears every duplicate of the key from the order list.
			indexs.RemoveAll(s => s == index);
			mList.Remove(index);
		}
		/// <summary>
		/// 清除所有项
		/// </summary>
		public void Clear()
		{
			indexs.Clear();
			mList.Clear();
		}
		/// <summary>
		/// 添加一个文本按钮
		/// </summary>
		public void AddTextButton(string index, string text, int fontId)
		{
			ItemType item = new ItemType();
			item.Init();
			item.text = text;
			item.fontId = fontId;

			indexs.Add(index);
			mList[index] = item;
		}
		/// <summary>
		/// 添加图形按钮，可以指定scal调整大小
		/// </summary>
		public void AddButton(string index, int backSpriteId, FVector2 scal = null, int middleSpriteId = -1, string text = "", int fontId = -1)
		{
			ItemType item = new ItemType();
			item.Init();
			item.backSprite = backSpriteId;
			item.middleSprite = middleSpriteId;
			item.text = text;
			item.fontId = fontId;
			item.scal = scal;
			
			indexs.Add(index);
			mList[index] = item;
		}
		/// <summary>
		/// 添加一个图片，可以指定位置，可以指定scal调整大小
		/// </summary>
		public void AddSprite(string index, int spriteId, Side side, FVector2 scal = null, bool isAcceptSplit = false)
		{
			ItemType item = new ItemType();
			item.Init();
			item.backSprite = spriteId;
			item.side = side;
			item.isAcceptSplitLine = isAcceptSplit;
			item.isButton = false;
			item.scal = scal;

			indexs.Add(index);
			mList[index] = item;
		}
		/// <summary>
		/// 添加一个文字标题，可以指定位置
		/// </summary>
		public void AddTextTittle(string index, string text, int fontId, Side side, bool isAcceptSplit = false)
		{
			ItemType item = new ItemType();
			item.Init();
			item.text = text;
			item.fontId = fontId;
			item.side = side;
			item.isAcceptSplitLine = isAcceptSplit;
			item.isButton = false;
			
			indexs.Add(index);
			mList[index] = item;
		}
		#endregion
		#region Private 函数
		
		Dictionary<string, FUIButton> buttons = new Dictionary<string, FUIButton>();
		
		/// <summary>
		/// Event handler for the host control; obj must be an FUIBase because its transform and
		/// size are used.
		/// </summary>
		public void Refresh(object obj, object arg, object isPress)
		{
			// Acts only on release, so one full click opens the popup once.
			if ((bool)isPress)
				return;

			// Clears buttons from the previous open, so SelectItem works only on the popup built
			// by this call.
			buttons.Clear();
			if (gameObj != null)
			{
				UnityEngine.Object.Destroy(gameObj, 0);
			}

			FUIBase pButton = obj as FUIBase;
			// The popup panel is parented to the pressed control, so its positions below are
			// relative to that control.
			gameObj = FUITool.GetAPanel(pButton.transform.gameObject, "popBase").gameObject;
			Vector3 screenSize = FUITool.GetScreenScal ();

			// A collider three times the screen size catches presses anywhere outside the items,
			// which close the popup through OnPanelDestory.
			FUITool.AddCollider(gameObj).size = new Vector3(screenSize.x * 3, screenSize.y * 3, 0);
			switch (mDirection)
			{
			case Direction.Down:
				// Defaults to the control's bottom edge; a control 40 tall puts the popup at y =
				// -20. The z of -1000 moves it towards the camera in front of the control.
				Vector2 down = mPosition == Vector2.zero ?
					new Vector2(0, -pButton.LocalScal.y / 2) : mPosition;
				gameObj.transform.localPosition = new Vector3(down.x, down.y, -1000);
				make2Bottom(gameObj);
				break;
			case Direction.Up:
				Vector2 up = mPosition == Vector2.zero ? 
					new Vector2(0, pButton.LocalScal.y / 2) : mPosition;
				gameObj.transform.localPosition = new Vector3(up.x, up.y, -1000);
				make2Top(gameObj);
				break;
			}
			
			// The open tween runs when the popup object is enabled.
			FUITool.AddEvent (gameObj, FEventType.OnEnable, OnEnabel);
		}
		private void make2Top(GameObject parent)
		{
			// Anchored at its bottom edge so the background grows upward as items are stacked.
			FUISprite backSprite = FUISprite.Create(gameObj, mBackSprite);
			backSprite.Pivot = UIWidget.Pivot.Bottom;
			backSprite.AddCollider();
			
			// pos.y is the running top of the stack, starting one padding above the anchor.
			Vector3 pos = new Vector3(0, mPadding, 0);
			
			for (int i = 0; i < indexs.Count; i++)
			{
				string index = indexs[i];
				ItemType item = mList[index];
				bool canSplit = true;
				if (item.isButton)
				{
					FUIButton button = null;
					// With a selection sprite each button shows a highlight part, toggled later
					// through BottomSprite; without one, plain buttons are built and BottomSprite
					// is never touched here.
					if (mSelectSprite > 0)
					{
						if (item.backSprite > 0)
						{
							if (item.middleSprite > 0)
							{
								button = new FUIButton(parent, mSelectSprite, item.backSprite, item.middleSprite, item.text, item.fontId);
							}
							else
							{
								button = new FUIButton(parent, mSelectSprite, item.backSprite, item.text, item.fontId);
							}
						}
						else
							button = new FUIButton(parent, mSelectSprite, item.text, item.fontId);

						// Stretches the button background to the full popup width and adds one
						// padding to its height.
						button.BackSprite.LocalScal = new Vector3(mMaxWidth, button.LocalScal.y + mPadding, 1);

						// Only the first item starts out highlighted.
						if (i > 0)
							button.BottomSprite.Active = false;
					}
					else
					{
						if (item.backSprite > 0)
						{
							if (item.middleSprite > 0)
							{
								button = new FUIButton(parent, item.backSprite, item.middleSprite, item.text, item.fontId);
							}
							else
							{
								button = new FUIButton(parent, item.backSprite, item.text, item.fontId);
							}
						}
						else
							button = new FUIButton(parent, item.text, item.fontId);
					}

					button.Pivot = UIWidget.Pivot.Bottom;
					if (item.scal != null)
					{
						button.LocalScal = new Vector3(item.scal.X, item.scal.Y, 1);
					}

					button.LocalPosition = pos;

					// Widening the collider to the popup width makes the whole row clickable, not
					// just the button's own area.
					button.BoxCollider.size = new Vector3(mMaxWidth, button.BoxCollider.size.y, 1);
					
					button.Name = index;
					button.AddEvent(FEventType.OnPress, OnItemPress, index);

					buttons[index] = button;
					
					// Advances by the button's size after any custom scal has been applied.
					pos.y += button.LocalScal.y;
				}
				else
				{
					// Non-button items are placed by side: Center at x 0, Left and Right anchored
					// one padding inside the popup edges.
					UIWidget.Pivot pivot = UIWidget.Pivot.Center;
					FVector2 vPos = new FVector2(0, pos.y);
					switch(item.side)
					{
					case Side.Center:
						pivot = UIWidget.Pivot.Bottom;
						vPos.X = 0;
						break;
					case Side.Left:
						pivot = UIWidget.Pivot.BottomLeft;
						vPos.X = -mMaxWidth / 2 + mPadding;
						break;
					case Side.Right:
						pivot = UIWidget.Pivot.BottomRight;
						vPos.X = mMaxWidth / 2 - mPadding;
						break;
					}
					if (string.IsNullOrEmpty(item.text))
					{
						FUISprite temp = FUISprite.Create(parent, item.backSprite, pivot, vPos);

						temp.Name = index;
						
						if (item.scal != null)
						{
							temp.LocalScal = new Vector3(item.scal.X, item.scal.Y, 1);
						}
						// As for buttons, the advance is read after any custom scal is applied.
						pos.y += temp.LocalScal.y;
					}
					else
					{
						FUILabel temp = new FUILabel(parent, item.text, item.fontId, pivot, vPos);
						pos.y += temp.LocalScal.y;
						temp.Name = index;
					}

					// A sprite or title added with isAcceptSplit false gets no split line or gap
					// after it; buttons always do.
					if (!item.isAcceptSplitLine)
					{
						canSplit = false;
					}
				}
				
				//最后一个不加分割线
				if (i < indexs.Count - 1)
				{
					// No separator after the last item. Example with padding 10, two 30-tall
					// buttons and no split sprite: pos.y goes 10, 40, 50, 80.
					if (canSplit)
					{
						// A split sprite adds its own height; otherwise the gap is mPadding.
						if (mSplitLine > 0)
						{
							FUISprite temp = FUISprite.Create(parent, mSplitLine, UIWidget.Pivot.Bottom, new FVector2(0, pos.y));
							pos.y += temp.LocalScal.y;
						}
						else
							pos.y += mPadding;
					}
				}
			}
			
			// The background is 20 taller than the stack, so the example above gives a height of
			// 100.
			backSprite.LocalScal = new Vector3(mMaxWidth, pos.y + 20, 1);

			FUITool.AddEvent(gameObj, FEventType.OnPress, OnPanelDestory);
		}
		
		/// <summary>
		/// Mirror of make2Top: anchored at the top edge, with pos.y running negative as items are
		/// stacked downward.
		/// </summary>
		private void make2Bottom(GameObject parent)
		{
			FUISprite backSprite = FUISprite.Create(gameObj, mBackSprite);
			backSprite.Pivot = UIWidget.Pivot.Top;
			backSprite.AddCollider();
			
			Vector3 pos = new Vector3(0, -mPadding, 0);
			
			for (int i = 0; i < indexs.Count; i++)
			{
				string index = indexs[i];
				ItemType item = mList[index];
				bool canSplit = true;
				if (item.isButton)
				{
					FUIButton button = null;
					
					if (mSelectSprite > 0)
					{
						if (item.backSprite > 0)
						{
							if (item.middleSprite > 0)
							{
								button = new FUIButton(parent, mSelectSprite, item.backSprite, item.middleSprite, item.text, item.fontId);
							}
							else
							{
								button = new FUIButton(parent, mSelectSprite, item.backSprite, item.text, item.fontId);
							}
						}
						else
							button = new FUIButton(parent, mSelectSprite, item.text, item.fontId);

						button.BackSprite.LocalScal = new Vector3(mMaxWidth, button.LocalScal.y + mPadding, 1);

						if (i > 0)
							button.BottomSprite.Active = false;
					}
					else
					{
						if (item.backSprite > 0)
						{
							if (item.middleSprite > 0)
							{
								button = new FUIButton(parent, item.backSprite, item.middleSprite, item.text, item.fontId);
							}
							else
							{
								button = new FUIButton(parent, item.backSprite, item.text, item.fontId);
							}
						}
						else
							button = new FUIButton(parent, item.text, item.fontId);
					}

					button.Pivot = UIWidget.Pivot.Top;
					if (item.scal != null)
					{
						button.LocalScal = new Vector3(item.scal.X, item.scal.Y, 1);
					}

					button.LocalPosition = pos;
					
					button.BoxCollider.size = new Vector3(mMaxWidth, button.BoxCollider.size.y, 1);

					button.Name = index;
					button.AddEvent(FEventType.OnPress, OnItemPress, index);

					buttons[index] = button;
					
					pos.y -= button.LocalScal.y;
				}
				else
				{
					UIWidget.Pivot pivot = UIWidget.Pivot.Center;
					FVector2 vPos = new FVector2(0, pos.y);
					switch(item.side)
					{
					case Side.Center:
						pivot = UIWidget.Pivot.Top;
						vPos.X = 0;
						break;
					case Side.Left:
						pivot = UIWidget.Pivot.TopLeft;
						vPos.X = -mMaxWidth / 2;
						break;
					case Side.Right:
						pivot = UIWidget.Pivot.TopRight;
						vPos.X = mMaxWidth / 2 - mPadding;
						break;
					}
					if (string.IsNullOrEmpty(item.text))
					{
						FUISprite temp = FUISprite.Create(parent, item.backSprite, pivot, vPos);
						
						temp.Name = index;
						
						if (item.scal != null)
						{
							temp.LocalScal = new Vector3(item.scal.X, item.scal.Y, 1);
						}
						pos.y -= temp.LocalScal.y;
					}
					else
					{
						FUILabel temp = new FUILabel(parent, item.text, item.fontId, pivot, vPos);
						pos.y -= temp.LocalScal.y;
						temp.Name = index;
					}
					if (!item.isAcceptSplitLine)
					{
						canSplit = false;
					}
				}
				
				//最后一个不加分割线
				if (i < indexs.Count - 1)
				{
					if (canSplit)
					{
						if (mSplitLine > 0)
						{
							FUISprite temp = FUISprite.Create(parent, mSplitLine, UIWidget.Pivot.Top, new FVector2(0, pos.y));
							pos.y -= temp.LocalScal.y;
						}
						else
							pos.y -= mPadding;
					}
				}
			}
			
			// pos.y is negative here, so it is negated to get a positive background height, again
			// plus 20.
			backSprite.LocalScal = new Vector3(mMaxWidth, -pos.y + 20, 1);

			FUITool.AddEvent(gameObj, FEventType.OnPress, OnPanelDestory);
		}
		
		void OnPanelDestory(object obj, object arg, object isPress)
		{
			// Closes on the press itself, unlike the items, which act on release.
			if ((bool)isPress)
			{
				OnDisabel();
			}
		}
		private void OnItemPress(object obj, object arg, object isPress)
		{
			// Acts on release, then always closes the popup, with or without a callback.
			if (!(bool)isPress)
			{
				string index = arg as string;
				FUIButton fButton = obj as FUIButton;
				// The highlight is updated only when a select callback exists; exactly the
				// released key's BottomSprite is turned on.
				if (mOnSelect != null)
				{
					//隐藏其它按钮状态
					foreach (string key in buttons.Keys)
					{
						if (key == index)
							buttons[key].BottomSprite.Active = true;
						else
							buttons[key].BottomSprite.Active = false;
					}
					
					mOnSelect(index, fButton);
				}
				
				OnDisabel();
			}
		}
		/// <summary>
		/// 直接通过index选中某项
		/// </summary>
		public void SelectItem(string index)
		{
			// Calls the callback and closes only if the key belongs to the most recently built
			// popup; before the first open buttons is empty and nothing happens.
			bool flage = false;
			foreach (string key in buttons.Keys)
			{
				if (key == index)
				{
					buttons[key].BottomSprite.Active = true;
					mOnSelect(index, buttons[key]);
					flage = true;
				}
				else
					buttons[key].BottomSprite.Active = false;
			}
			if (flage)
			{
				OnDisabel();
			}
		}
		
		void OnEnabel(object obj, object arg, object isPress)
		{
			// Fades in and grows from a 0.1 vertical scale to full size.
			UITweener.BeginTweenAlpha(gameObj, 0, 1, false, null, null, mDuration + 0.2f);
			UITweener.BeginTweenScale(gameObj, new Vector3(1, 0.1f, 1), Vector3.one, false, null, null, mDuration);
		}
		private void OnDisabel()
		{
			if (mOndestory != null)
			{
				// The destroy handler is invoked as a press followed by a release, before the
				// close tweens start.
				mOndestory.CallEvent(true);
				mOndestory.CallEvent(false);
			}

			UITweener.BeginTweenAlpha(gameObj, 1, 0, false, null, null, mDuration + 0.2f);
			// The scale tween's finish callback destroys the popup object.
			UITweener.BeginTweenScale(gameObj, Vector3.one, new Vector3(1, 0.1f, 1), true, onDisFinish, null, mDuration);
		}
		private void onDisFinish(UITweener tween, object arg)
		{
			UnityEngine.Object.Destroy(gameObj);
		}

		#endregion
		#region 添加退出事件

		OnEventData mOndestory;
		public void AddDestoryEvent(FEventHandle handle, object args, object sender)
		{
			// Replaces any earlier handler; only one is kept.
			mOndestory = new OnEventData(handle, sender, args);
		}

		#endregion
		#region local position
		/// <summary>
		/// Offset of the popup from the control; leaving it at zero keeps the default edge
		/// position.
		/// </summary>
		public Vector2 LocalPosition
		{
			get{ return mPosition;}
			set{ mPosition = value;}
		}
		#endregion
	}
}
