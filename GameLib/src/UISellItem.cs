/*
 * Builds a dialog for selling a quantity of mItem, which must be set before the window is created.
 * OnCreateUI reads the unit price from the item table by typeId and fills the quantity box with
 * the full owned amount. The validator, the minus, plus and max buttons, and focus loss all
 * rewrite the box and a price label equal to quantity times unit price. OnSell sends the package
 * id and quantity to CPackage and closes the dialog; cancel only closes it.
 */
using System;
using UnityEngine;

public class UISellItem : CYDATO.TipsSingleton<UISellItem>
{
	public CYDATO.FUIPanel mTipsPanel = null;

	public CYDATO.FUIInput mInputNum = null;

	public CYDATO.FUILabel mPriceLabel = null;

	public EItem mItem = null;

	/// <summary>
	/// Unit price from the item's table row; every price label shown is this value times the
	/// quantity.
	/// </summary>
	public int mItemPrice = 0;

	protected override void OnCreateUI()
	{
		ECsvItem eCsvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)this.mItem.typeId, true);
		this.mItemPrice = eCsvItem.price;
		Vector3 screenScal = CYDATO.FUITool.GetScreenScal();
		CYDATO.FUISprite fUISprite = CYDATO.FUI.SpriteWithId(this.Center, 5010, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(screenScal.x, screenScal.y, 0f, 0f));
		fUISprite.Alpha = 0.7f;
		this.mTipsPanel = new CYDATO.FUIPanel(this.Center, "tipspanel", 3070);
		this.mTipsPanel.LocalScal = new Vector3(500f, 300f);
		this.mTipsPanel.AddCollider();
		// The box starts at "1" but is overwritten with the full amount a few lines below, so the
		// dialog opens on selling everything.
		this.mInputNum = new CYDATO.FUIInput(this.mTipsPanel.GameObj, 5004, 10111810, "1");
		this.mInputNum.LocalPosition = new Vector3(-90f, 73f);
		this.mInputNum.Sprite.LocalPosition = new Vector3(30f, 0f);
		this.mInputNum.Sprite.LocalScal = new Vector3(120f, 55f);
		// Every typed character passes through OnInput before it is accepted.
		this.mInputNum.InputComponent.validator = new UIInput.Validator(this.OnInput);
		this.mInputNum.InputComponent.onSubmit = new UIInput.OnSubmit(this.OnSubmit);
		this.mInputNum.InputComponent.lostfocus = new UIInput.LostFocus(this.LostFocus);
		this.mInputNum.text = this.mItem.amount.ToString();
		this.mInputNum.BoxColliderEx.size = new Vector3(90f, 50f, 0f);
		this.mInputNum.BoxColliderEx.center = new Vector3(50f, 0f, this.mInputNum.BoxColliderEx.center.z);
		CYDATO.FUIButton fUIButton = new CYDATO.FUIButton(this.mTipsPanel.GameObj, 3136, "", -1);
		fUIButton.LocalPosition = new Vector3(-156f, 73f);
		fUIButton.AddEvent(CYDATO.FEventType.OnPress, new CYDATO.FEventHandle(this.OnDec), null);
		fUIButton.BoxCollider.size = new Vector3(49f, 49f, 0f);
		fUIButton.BoxCollider.center = new Vector3(20f, 0f, fUIButton.BoxCollider.center.z);
		CYDATO.FUIButton fUIButton2 = new CYDATO.FUIButton(this.mTipsPanel.GameObj, 3137, "", -1);
		fUIButton2.LocalPosition = new Vector3(35f, 73f);
		fUIButton2.AddEvent(CYDATO.FEventType.OnPress, new CYDATO.FEventHandle(this.OnInc), null);
		fUIButton2.BoxCollider.size = new Vector3(49f, 49f, 0f);
		fUIButton2.BoxCollider.center = new Vector3(-4f, 0f, fUIButton2.BoxCollider.center.z);
		CYDATO.FUIButton fUIButton3 = new CYDATO.FUIButton(this.mTipsPanel.GameObj, 3179, "", -1);
		fUIButton3.LocalPosition = new Vector3(145f, 73f);
		fUIButton3.AddEvent(CYDATO.FEventType.OnPress, new CYDATO.FEventHandle(this.OnMax), null);
		new CYDATO.FUILabel(this.mTipsPanel.GameObj, LSingleton<MCsv>.Instance.Str("SellItem", null) + ":", 10131510, new CYDATO.FVector2(-60f, 15f), UIWidget.Pivot.TopLeft);
		new CYDATO.FUILabel(this.mTipsPanel.GameObj, eCsvItem.name, 10111810, new CYDATO.FVector2(-6f, 15f), UIWidget.Pivot.Center);
		new CYDATO.FUILabel(this.mTipsPanel.GameObj, LSingleton<MCsv>.Instance.Str("SellPrice", null) + ":", 10131510, new CYDATO.FVector2(-60f, -20f), UIWidget.Pivot.TopLeft);
		// The initial price matches the initial quantity, the whole owned amount.
		this.mPriceLabel = new CYDATO.FUILabel(this.mTipsPanel.GameObj, (this.mItemPrice * this.mItem.amount).ToString(), 10111810, new CYDATO.FVector2(-6f, -20f), UIWidget.Pivot.Center);
		CYDATO.FUIButton fUIButton4 = new CYDATO.FUIButton(this.mTipsPanel.GameObj, CYDATO.FButtonStyles.GreenBtn, LSingleton<MCsv>.Instance.Str("sellBtn", null), -1);
		fUIButton4.LocalPosition = new Vector3(-120f, -80f);
		fUIButton4.AddEvent(CYDATO.FEventType.OnPress, new CYDATO.FEventHandle(this.OnSell), null);
		CYDATO.FUIButton fUIButton5 = new CYDATO.FUIButton(this.mTipsPanel.GameObj, CYDATO.FButtonStyles.GreenBtn, LSingleton<MCsv>.Instance.Str("cancel", null), -1);
		fUIButton5.LocalPosition = new Vector3(120f, -80f);
		fUIButton5.AddEvent(CYDATO.FEventType.OnPress, new CYDATO.FEventHandle(this.OnCancel), null);
	}

	/// <summary>
	/// Tests the text as it would read with the new character; returning '\0' rejects the character
	/// and returning nextChar accepts it. A non-number or a value above the owned amount is
	/// refused: with 5 owned, "1" plus '2' makes 12 and is rejected. The price label is updated
	/// here, before the character reaches the box.
	/// </summary>
	public char OnInput(string currentText, char nextChar)
	{
		string s = currentText + nextChar;
		int num = 0;
		if (!int.TryParse(s, out num))
		{
			return '\0';
		}
		if (num > this.mItem.amount)
		{
			return '\0';
		}
		this.mPriceLabel.text = (num * this.mItemPrice).ToString();
		return nextChar;
	}

	public void OnSubmit(string text)
	{
		Debug.Log(text);
	}

	public void LostFocus(string text)
	{
		// An empty box shows the price of one item, which matches OnSell selling one when the box
		// is empty.
		if (this.mInputNum.text == "")
		{
			this.mPriceLabel.text = this.mItemPrice.ToString();
		}
		else
		{
			this.mPriceLabel.text = (Convert.ToInt32(this.mInputNum.text) * this.mItemPrice).ToString();
		}
	}

	public void OnDec(object obj, object args, object backargs)
	{
		// Button handlers act only when backargs is true; any other press event is ignored.
		if (!(bool)backargs)
		{
			return;
		}
		// An empty box is first reset to "1", and since 1 is the floor, minus then leaves it at 1.
		if (this.mInputNum.text == "")
		{
			this.mInputNum.text = "1";
		}
		int num = Convert.ToInt32(this.mInputNum.text);
		// The quantity never goes below 1 through this button.
		if (num <= 1)
		{
			return;
		}
		num--;
		this.mInputNum.text = num.ToString();
		this.mPriceLabel.text = (num * this.mItemPrice).ToString();
	}

	public void OnInc(object obj, object args, object backargs)
	{
		if (!(bool)backargs)
		{
			return;
		}
		if (this.mInputNum.text == "")
		{
			this.mInputNum.text = "1";
		}
		int num = Convert.ToInt32(this.mInputNum.text);
		// Plus stops at whichever is lower, 99 or the owned amount; with 150 owned it stops at 99,
		// while max and typing can still go up to 150.
		if (num >= 99 || num >= this.mItem.amount)
		{
			return;
		}
		num++;
		this.mInputNum.text = num.ToString();
		this.mPriceLabel.text = (num * this.mItemPrice).ToString();
	}

	public void OnMax(object obj, object args, object backargs)
	{
		if (!(bool)backargs)
		{
			return;
		}
		// Max sets the full owned amount without applying the 99 cap that OnInc keeps.
		this.mInputNum.text = this.mItem.amount.ToString();
		this.mPriceLabel.text = (this.mItem.amount * this.mItemPrice).ToString();
	}

	public void OnCancel(object obj, object args, object backargs)
	{
		if (!(bool)backargs)
		{
			return;
		}
		base.DestoryUI();
	}

	public void OnSell(object obj, object args, object backargs)
	{
		if (!(bool)backargs)
		{
			return;
		}
		// The typed quantity is sent as is; an empty box counts as one item, as the label shows.
		if (this.mInputNum.text == "")
		{
			this.mInputNum.text = "1";
		}
		LSingleton<CPackage>.Instance.SellItem(this.mItem.packageId, Convert.ToInt32(this.mInputNum.text));
		base.DestoryUI();
	}

	/// <summary>
	/// Nothing to release here; all fields are rebuilt by the next OnCreateUI.
	/// </summary>
	protected override void OnDestoryUI()
	{
	}
}
