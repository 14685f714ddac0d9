/*
 * Shows a purchase confirmation for one or several shop entries, lets the player set a quantity,
 * and sends one buy request per entry on confirm. Both Open overloads reset the quantity to 1 and
 * compute mTotalCost through customRefresh while the labels are still null, then build the window.
 * OnCreateUI reads selectItems and shopItem, so Open must run first. The arrow buttons go through
 * OnAlterNum, which clamps the count and recomputes the total into Label_Price and Label_Num.
 * OnConfirm pays in the currency named by the first entry's priceType, then closes the window.
 */
using System;
using CYDATO;
using UnityEngine;
using Pivot = UIWidget.Pivot;

public class UIShopConfirm : TipsSingleton<UIShopConfirm>
{
    /// <summary>
    /// The quantity applied to every selected entry, kept between 1 and 99 or the entry limit.
    /// </summary>
    int mItemNum = 1;
    FUILabel Label_Price;
    FUILabel Label_Num;
    /// <summary>
    /// Each entry's unit price is floored and raised to at least 1, the units are summed, and the
    /// sum is multiplied by mItemNum.
    /// </summary>
    int mTotalCost;
    /// <summary>
    /// The first selected entry; its priceType, itemType and limit govern the quantity controls and
    /// the currency used.
    /// </summary>
    EShopItem shopItem;
    EShopItem[] selectItems;

    public void Open(EShopItem shopItem)
    {
        selectItems = new EShopItem[] { shopItem };
        this.shopItem = shopItem;
        mItemNum = 1;
        customRefresh();
        CreateUI();
    }

    public void Open(EShopItem[] selectItems)
    {
        this.selectItems = selectItems;
        // An empty array throws here, since index 0 is read.
        this.shopItem = selectItems[0];
        mItemNum = 1;
        customRefresh();
        CreateUI();
    }

    protected override void OnCreateUI()
    {
        FUIPanel panel = new FUIPanel(Center, "Panel_Frame", 3070);
        panel.LocalScal = new Vector3(492, 352, 0);
        FUITool.AddCollider(panel.GameObj);

        FUIButton btn_cancel = new FUIButton(panel.GameObj, 3072, MCsv.Instance.Str("cancel"), 11102315);
        btn_cancel.LocalScal = new Vector3(135, 53, 0);
        btn_cancel.LocalPosition = new Vector3(-100, -108, btn_cancel.LocalPosition.z);
        btn_cancel.AddEvent(FEventType.OnPress, OnCancel, null);

        FUIButton btn_confirm = new FUIButton(panel.GameObj, 3073, MCsv.Instance.Str("Shop_Buy"), 11102315);
        btn_confirm.LocalScal = new Vector3(135, 53, 0);
        btn_confirm.LocalPosition = new Vector3(92, -108, btn_confirm.LocalPosition.z);
        btn_confirm.AddEvent(FEventType.OnPress, OnConfirm, null);

        // With several entries, names are joined by commas, and a new tabbed line starts before
        // the 3rd, 5th and later odd entries. Each name is wrapped in its item colour tag, and
        // mTotalCost is rebuilt here with the same per-unit rule.
        if (selectItems.Length > 1)
        {
            mTotalCost = 0;
            string names = string.Empty;
            for (int i = 0; i < selectItems.Length; i++)
            {
                if (i > 0)
                {
                    names += ",";
                    if (i % 2 == 0)
                    {
                        names += "\n\t";
                    }
                }
                EShopItem item = selectItems[i];
                ECsvItem itemInfo = MCsv.Instance.Get<ECsvItem>(item.itemId);
                names += "[" + CPackage.GetItemColorToString(itemInfo.color) + "]" + itemInfo.name + "[-]";
                // For example, priceNum 100 with discount 0.85 gives 85, while priceNum 1 with
                // discount 0.5 floors to 0 and is charged as 1.
                int num = (int)Mathf.Floor(item.priceNum * item.discount);
                num = num > 0 ? num : 1;
                mTotalCost += num;
            }
            FUILabel label_name = new FUILabel(panel.GameObj, names, 11102315, new FVector2(0, 80));
            LUtil.UseVariable(label_name);
        }
        else
        {
            ECsvItem itemInfo = MCsv.Instance.Get<ECsvItem>(shopItem.itemId);
            FUILabel label_name = new FUILabel(panel.GameObj, itemInfo.name, 11102315, new FVector2(0, 80));
            label_name.color = CPackage.GetItemColor(itemInfo.color);
        }

        FUILabel label_1 = new FUILabel(panel.GameObj, MCsv.Instance.Str("Shop_TotalNum"), 10102315, new FVector2(-173, 7), Pivot.Center);
        LUtil.UseVariable(label_1);

        // A short press steps by one and a long press by ten; the passed value is added to
        // mItemNum.
        FUIButton down = new FUIButton(panel.GameObj, 3136, "", -1);
        down.LocalPosition = new Vector3(-78, 7, down.LocalPosition.z);
        down.AddEvent(FEventType.OnPress, OnAlterNum, -1);
        down.AddEvent(FEventType.OnLongPress, OnAlterNum, -10);

        FUIButton up = new FUIButton(panel.GameObj, 3137, "", -1);
        up.LocalPosition = new Vector3(150, 7, down.LocalPosition.z);
        up.AddEvent(FEventType.OnPress, OnAlterNum, 1);
        up.AddEvent(FEventType.OnLongPress, OnAlterNum, 10);

        // The quantity can change only when the first entry's itemType is 0; other types stay at
        // one.
        if (shopItem.itemType != 0)
        {
            down.Enable = false;
            up.Enable = false;
        }

        FUISprite label_num_back = FUISprite.Create(panel.GameObj, 3141, new FVector2(35, 7), Pivot.Left);
        label_num_back.LocalScal = new Vector3(150, 50);
        Label_Num = new FUILabel(panel.GameObj, mItemNum.ToString(), 11102315, new FVector2(35, 7), Pivot.Left);

        FUILabel label_2 = new FUILabel(panel.GameObj, MCsv.Instance.Str("Shop_TotalPrice"), 10102315, new FVector2(-173, -47), Pivot.Center);
        LUtil.UseVariable(label_2);

        FUISprite label_price_icon = FUISprite.Create(panel.GameObj, UIShop.IcoByPriceType(shopItem.priceType), new FVector2(-78, -47), Pivot.Left);
        label_price_icon.LocalScal = new Vector3(32, 32);
        Label_Price = new FUILabel(panel.GameObj, mTotalCost.ToString(), 10102315, new FVector2(-50, -47), Pivot.Center);
    }

    protected override void OnDestoryUI()
    {
        Label_Price = null;
    }

    /// <summary>
    /// Open calls this before the window exists, while Label_Price is null, so it only computes
    /// mTotalCost; once both labels are built it also updates their text.
    /// </summary>
    void customRefresh()
    {
        //按数量计算
        int num = 0;
        foreach (EShopItem item in selectItems)
        {
            int unit = (int)Mathf.Floor(item.priceNum * item.discount);
            num += unit > 0 ? unit : 1;
        }
        // For example, two entries priced 85 and 1 with mItemNum 3 give (85 + 1) * 3 = 258.
        mTotalCost = num * mItemNum;
        if (Label_Price != null)
        {
            Label_Price.text = mTotalCost.ToString();
            Label_Num.text = mItemNum.ToString();
        }
    }

    void OnSubmit(string inputString)
    {
        // A non-numeric string makes TryParse write 0, which the lower bound then raises to 1.
        int.TryParse(inputString, out mItemNum);
        if (mItemNum < 1)
        {
            mItemNum = 1;
        }
        else if (mItemNum > 99)
        {
            mItemNum = 99;
        }
        customRefresh();
    }

    /// <summary>
    /// Acts on press-down only. Bounds are checked in order: below 1 becomes 1, then above a limit
    /// other than -1 becomes that limit, then above 99 becomes 99. For example, count 5 with a long
    /// press up gives 15, and a limit of 12 cuts it to 12.
    /// </summary>
    void OnAlterNum(object obj, object args, object isPress)
    {
        if ((bool)isPress)
        {
            Int32 argsInt = (Int32)args;
            mItemNum += argsInt;
            if (mItemNum < 1)
            {
                mItemNum = 1;
            }
            else if (mItemNum > shopItem.limit && shopItem.limit != -1)
            {
                mItemNum = shopItem.limit;
            }
            else if (mItemNum > 99)
            {
                mItemNum = 99;
            }
            customRefresh();
        }
    }

    void OnConfirm(object obj, object args, object isPress)
    {
        if ((bool)isPress)
        {
            // priceType 1 pays with gold and 2 with diamond. Any other type, or a failed balance
            // check, sends no request, but the window still closes.
            switch (this.shopItem.priceType)
            {
                case 1:
                    if (SCommon.MoneyCostEnough(SCommon.Money.gold, mTotalCost))
                    {
                        foreach (EShopItem item in selectItems)
                        {
                            LSingleton<CShop>.Instance.ReqBuy(item.id, (uint)mItemNum);
                            // Entries with a positive limit have it lowered locally by the bought
                            // quantity and their shop row redrawn; a limit of 0 or -1 is left as
                            // it is.
                            if (item.limit > 0)
                            {
                                item.limit -= mItemNum;
                                UIShop.Instance.RefreshItem(item);
                            }
                        }
                    }
                    break;
                case 2:
                    if (SCommon.MoneyCostEnough(SCommon.Money.diamond, mTotalCost))
                    {
                        foreach (EShopItem item in selectItems)
                        {
                            LSingleton<CShop>.Instance.ReqBuy(item.id, (uint)mItemNum);
                            if (item.limit > 0)
                            {
                                item.limit -= mItemNum;
                                UIShop.Instance.RefreshItem(item);
                            }
                        }
                    }
                    break;
            }

            DestoryUI();
        }
    }

    void OnCancel(object obj, object arg, object isPress)
    {
        // Release closes the window; press-down only plays the hit-back animation on the button.
        if (!(bool) isPress)
        {
            DestoryUI();
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, AnimationType.HitBack);
        }
    }
}
