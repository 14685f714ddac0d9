/*
 * Holds three popup screens of the activity UI. DiscountItemInfo carries one discounted offer into
 * UIBuyNum: its purchase cap, unit price, name, index and activity type. UIBuyNum lets the player
 * choose a quantity by typing, stepping or taking the most affordable count, and keeps the count
 * and total price labels in step. On confirm it sends a daily-discount or stone-sale purchase
 * request if the diamonds suffice. UIMoonCake shows a festival event panel: Show stores the totals
 * from a server message before building, DoRefresh rewrites the labels from a later message, and
 * its claim button asks the activity controller to exchange the cakes.
 */
using System;
using System.IO;
using UnityEngine;
using CYDATO;
using SoulProtocol;

public class DiscountItemInfo
{
    public uint m_maxNum = 0;
    public string m_itemName = "";
    public uint m_price = 0;
    public uint m_index = 0;
    public EDynamicActType m_actType = EDynamicActType.None;

    /// <summary>
    /// Arguments come as cap, price, name, index, type, which is not the field order, so callers
    /// must pass the price second and the name third.
    /// </summary>
    public DiscountItemInfo(uint max, uint price, string name, uint index, EDynamicActType acttype)
    {
        m_maxNum = max;
        m_price = price;
        m_itemName = name;
        m_index = index;
        m_actType = acttype;
    }
}

public class UIBuyNum : CYDATO.TipsSingleton<UIBuyNum>
{
    public FUIInput mInputNum = null;
    public FUILabel mPriceLabel = null;
    public FUILabel mNumLabel = null;
    /// <summary>
    /// Set by Show before CreateUI and cleared in OnDestoryUI; every handler reads the cap and unit
    /// price from it.
    /// </summary>
    public DiscountItemInfo m_info = null;
    public void Show(DiscountItemInfo info)
    {
        m_info = info;
        CreateUI();
    }

    protected override void OnCreateUI()
    {
        // Without an offer nothing is built, so none of the input or button handlers get attached.
        if (m_info == null)
        {
            LUtil.Log("---------------------------UIBuyNum info is nil------------------------------", LUtil.LogType.Normal);
            return;
        }

        Vector3 scal = FUITool.GetScreenScal();
        FUISprite mask = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(scal.x, scal.y, 0, 0));
        mask.Alpha = 0.7f;

        FUIPanel panel = new FUIPanel(Center, "tipspanel", 3070);
        panel.LocalScal = new Vector3(560, 360);
        panel.AddCollider();

        new FUILabel(panel.GameObj, m_info.m_itemName, 11101815, new FVector2(0, 110), UIWidget.Pivot.TopLeft);
        mInputNum = new FUIInput(panel.GameObj, 5004, 10111810, "1");
        mInputNum.LocalPosition = new Vector3(-71, 50);
		mInputNum.Sprite.LocalPosition = new Vector3(30,0);
		mInputNum.Sprite.LocalScal = new Vector3(120, 55);
        // The validator vets each typed character, submission only logs the text, and losing focus
        // resyncs the count and price labels from the field.
        mInputNum.InputComponent.validator = OnInput;
        mInputNum.InputComponent.onSubmit = OnSubmit;
        mInputNum.InputComponent.lostfocus = LostFocus;
        mInputNum.text = "1";
		mInputNum.BoxColliderEx.size = new Vector3(90, 50,0);
		mInputNum.BoxColliderEx.center = new Vector3(50, 0,mInputNum.BoxColliderEx.center.z);

        FUIButton addbuttonLeft = new FUIButton(panel.GameObj, 3136, "");
        addbuttonLeft.LocalPosition = new Vector3(-142, 50);
        addbuttonLeft.AddEvent(FEventType.OnPress, OnDec, null);
		addbuttonLeft.BoxCollider.size = new Vector3(49,49,0);
		addbuttonLeft.BoxCollider.center = new Vector3(20,0,addbuttonLeft.BoxCollider.center.z);
		
        FUIButton addbuttonRight = new FUIButton(panel.GameObj, 3137, "");
        addbuttonRight.LocalPosition = new Vector3(57, 50);
        addbuttonRight.AddEvent(FEventType.OnPress, OnInc, null);
		addbuttonRight.BoxCollider.size = new Vector3(49,49,0);
		addbuttonRight.BoxCollider.center = new Vector3(-4,0,addbuttonRight.BoxCollider.center.z);


        FUIButton maxbuttonRight = new FUIButton(panel.GameObj, 3179, "");
        maxbuttonRight.LocalPosition = new Vector3(145, 50);
        maxbuttonRight.AddEvent(FEventType.OnPress, OnMax, null);

        new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("daily_discount_tip3"), 10101815, new FVector2(-114, -5), UIWidget.Pivot.TopLeft);
        new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("daily_discount_tip4"), 10101815, new FVector2(-114, -40), UIWidget.Pivot.TopLeft);

        mNumLabel = new FUILabel(panel.GameObj, "1", 10102315, new FVector2(-58, -5.5f), UIWidget.Pivot.Center);
        mPriceLabel = new FUILabel(panel.GameObj, m_info.m_price.ToString(), 10102315, new FVector2(-58, -40.5f), UIWidget.Pivot.Center);

        FUIButton sellbutton = new FUIButton(panel.GameObj, FButtonStyles.GreenBtn, LSingleton<MCsv>.Instance.Str("sure"));
        sellbutton.LocalPosition = new Vector3(-109, -110);
        sellbutton.AddEvent(FEventType.OnPress, OnSell, null);

        FUIButton cancelbutton = new FUIButton(panel.GameObj, FButtonStyles.GreenBtn, LSingleton<MCsv>.Instance.Str("back"));
        cancelbutton.LocalPosition = new Vector3(120, -110);
        cancelbutton.AddEvent(FEventType.OnPress, OnCancel, null);
    }

    /// <summary>
    /// Treats the character as added to the end of the current text; returning '\0' rejects it and
    /// returning nextChar accepts it. With a cap of 10, "1" then '2' gives 12 and is rejected,
    /// while '0' gives 10, which is accepted and priced as 10 times the unit price. A non-digit
    /// fails the parse and is rejected.
    /// </summary>
    public char OnInput(string currentText, char nextChar)
    {
        string inputNum = currentText + nextChar;
        int num = 0;
        if (!Int32.TryParse(inputNum, out num))
        {
            return '\0';
        }
        if (num > m_info.m_maxNum)
        {
            return '\0';
        }
        mPriceLabel.text = (num * m_info.m_price).ToString();
        mNumLabel.text = num.ToString();
        return nextChar;
    }

    public void OnSubmit(string text)
    {
        Debug.Log(text);

    }

    public void LostFocus(string text)
    {
        // An empty field falls back to a count of 1 at the unit price; otherwise both labels are
        // rebuilt from the number in the field.
        if (mInputNum.text == "")
        {
            mNumLabel.text = "1";
            mPriceLabel.text = m_info.m_price.ToString();
        }
        else
        {
            mNumLabel.text = Convert.ToInt32(mInputNum.text).ToString();
            mPriceLabel.text = (Convert.ToInt32(mInputNum.text) * m_info.m_price).ToString();
        }
    }

    public void OnDec(object obj, object args, object backargs)
    {
        // Press handlers here act only when backargs is true; a false value returns at once.
        if (!(bool)backargs)
        {
            return;
        }
        // An empty field is first set to 1, and the count never steps below 1.
        if (mInputNum.text == "")
        {
            mInputNum.text = "1";
        }
        int num = Convert.ToInt32(mInputNum.text);
        if (num > 1)
        {
            num -= 1;
            mInputNum.text = num.ToString();
            mPriceLabel.text = (num * m_info.m_price).ToString();
            mNumLabel.text = num.ToString();
        }
    }

    public void OnInc(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
        {
            return;
        }
        if (mInputNum.text == "")
        {
            mInputNum.text = "1";
        }
        int num = Convert.ToInt32(mInputNum.text);
        // The count rises only while it is below m_maxNum, so stepping stops at the cap.
        if (num < m_info.m_maxNum)
        {
            num += 1;
            mInputNum.text = num.ToString();
            mPriceLabel.text = (num * m_info.m_price).ToString();
            mNumLabel.text = num.ToString();
        }
    }

    public void OnMax(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
        {
            return;
        }

        // The count is the smaller of what the diamonds buy and the cap: 950 diamonds at 100 each
        // buy 9, clipped to a cap of 5, while 250 diamonds give 2. Integer division drops any
        // remainder, so too few diamonds give 0.
        uint maxnum = LSingleton<MRole>.Instance.eEconomy.diamond / m_info.m_price;
        uint num = 0;
        if (maxnum > m_info.m_maxNum)
        {
            num = m_info.m_maxNum;
        }
        else
        {
            num = maxnum;
        }
        mInputNum.text = num.ToString();
        mPriceLabel.text = (num * m_info.m_price).ToString();
        mNumLabel.text = num.ToString();
    }

    public void OnCancel(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
        {
            return;
        }
        DestoryUI();
    }

    public void OnSell(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
        {
            return;
        }
        // The typed count is read from the field, an empty field counting as 1; the validator has
        // already kept typed text within m_maxNum.
        uint maxbuynum = mInputNum.text == "" ? 1 : Convert.ToUInt32(mInputNum.text);
        uint money = maxbuynum * m_info.m_price;

        // A request is sent only when the diamond cost is covered, routed by activity type; any
        // other type sends nothing, and the popup closes in every case.
        if (SCommon.MoneyCostEnough(SCommon.Money.diamond, (int)money))
        {
            if (m_info.m_actType == EDynamicActType.Daily_Discount)
            {
                LSingleton<CActivity>.Instance.DailyDiscountBoxReq(m_info.m_index, maxbuynum);
            }
            else if (m_info.m_actType == EDynamicActType.Stone_Sale)
            {
                LSingleton<CActivity>.Instance.StoneSaleBoxReq(m_info.m_index, maxbuynum);
            }
        }

        DestoryUI();
    }

    protected override void OnDestoryUI()
    {
        // Drops the widget and offer references held since the last build.
        mInputNum = null;
        mPriceLabel = null;
        mNumLabel = null;
        m_info = null;
    }
}

public class UIMoonCake : CYDATO.UISingleton<UIMoonCake>
{
    /// <summary>
    /// Item id used both to find the item-effect row that lists the rewards and to find the cake's
    /// own item row.
    /// </summary>
    const int MOONCAKE = 1307101304;

    public void DoRefresh(SoulProtocol.MoonCakeInfoMsg rsp)
    {
        // A refresh that arrives before the panel is built, or after it is gone, is ignored.
        if (mMainPanel == null || mMainPanel.GameObj == null)
            return;

        mDiamondTotal.text = rsp.total.ToString();
        mCakeCount.text = rsp.cakecount.ToString();
        mCakeExchange.text = rsp.cakeexchange.ToString();
        mTime.text = "2014";

        // The claim button is destroyed and recreated rather than updated, so its look and handler
        // are set afresh; with nothing to claim its middle sprite is hidden and no handler is
        // attached.
        GameObject.DestroyImmediate(mExchaneBtn.GameObj);
        mExchaneBtn = new FUIButton(mMainPanel.GameObj, 3075, 3074, "全部领取", 11102315);
        mExchaneBtn.LocalPosition = new Vector3(255, -232);
        if (rsp.cakeexchange == 0)
            mExchaneBtn.MiddleSprite.Active = false;
        else
            mExchaneBtn.AddEvent(FEventType.OnPress, OnExchange, null);
    }

    public void Show(SoulProtocol.MoonCakeInfoMsg rsp)
    {
        // OnCreateUI reads these fields, so they are stored before CreateUI.
        diamondTotal = rsp.total;
        nextOne = rsp.nextone;
        cakeExchange = rsp.cakeexchange;
        cakeCount = rsp.cakecount;

        CreateUI();
    }

    protected override void OnCreateUI()
    {
        mMainPanel = new FUIPanel(WindowParent, "main", 5009);
        mMainPanel.LocalPosition = new Vector3(0, 0);
        mMainPanel.LocalScal = new Vector3(930, 615);

        FUIButton button = new FUIButton(mMainPanel.GameObj, 3222, "");
        button.LocalPosition = new Vector3(432, 267);
        button.AddEvent(FEventType.OnPress, OnClose, null);

        //title
        FUILabel titlebk = new FUILabel(mMainPanel.GameObj, "中秋送福利", 12102314, new FVector2(0, 265), UIWidget.Pivot.TopLeft);

        FUIPanel back = new FUIPanel(mMainPanel.GameObj, "back", 5004);
        back.LocalPosition = new Vector3(0, -25);
        back.LocalScal = new Vector3(845, 510);

        FUISprite promptLineboss = FUISprite.Create(back.GameObj, 5006, new FVector2(0, 257), UIWidget.Pivot.TopLeft);
        promptLineboss.LocalScal = new Vector3(900, 15);

        FUISprite.Create(back.GameObj, 16020, new FVector2(0, 111), UIWidget.Pivot.TopLeft);

        GameObject items = FUITool.AddEmptyObject(back.GameObj, "items");
        ECsvItemEffect itemeffect = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>(MOONCAKE, true);
        Vector3 pos = new Vector3(0, 41);
        Vector3 objScal = new Vector3();
        // Each reward in the item-effect row gets a frame chosen by color minus one, its icon and
        // its count, placed 122 apart starting at x = 0; objScal keeps the size of the last
        // button.
        foreach (ECsvWItems itr in itemeffect.items)
        {
            ECsvItem item1 = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)itr.Id, true);
            FUIButton picbutton = new FUIButton(items, UIBaseSystem.EQUIPMENT_BOTTOM[item1.color - 1], item1.icon, itr.Num.ToString(), 10102315);
            picbutton.LocalPosition = pos;
            picbutton.LocalScal = picbutton.LocalScal * 0.8f;
            picbutton.Label.LocalPosition = new Vector3(30, -30);
            objScal = FUITool.GetObjScal(picbutton.GameObj);
            pos.x = pos.x + 122;
        }
        Vector3 scal = FUITool.GetObjScal(items);
        // The container is placed at minus half its measured width plus half of one button's
        // width; if the measured width is the row's span, three buttons spanning 244 plus one
        // button width shift by -122, putting the middle one at 0.
        items.transform.localPosition = new Vector3(-scal.x / 2 + objScal.x / 2, 0);

        FUISprite.Create(mMainPanel.GameObj, 5008, new FVector2(0, -59), UIWidget.Pivot.TopLeft).LocalScal = new Vector3(800, 7);

        new FUILabel(mMainPanel.GameObj, "当前消耗钻石总量 :", 10101815, new FVector2(-394, -100), UIWidget.Pivot.Center);
        mDiamondTotal = new FUILabel(mMainPanel.GameObj, diamondTotal.ToString(), 10102315, new FVector2(-196 , -100), UIWidget.Pivot.Center);

        new FUILabel(mMainPanel.GameObj, string.Format("再消耗[11101715]{0}钻石[-]可领取[11101715]1个[-]月饼", nextOne), 10102015, new FVector2(-394, -146), UIWidget.Pivot.Center);
        new FUILabel(mMainPanel.GameObj, "已获得月饼数 :", 10101815, new FVector2(-394, -195), UIWidget.Pivot.Center);
        mCakeCount = new FUILabel(mMainPanel.GameObj, string.Format("{0}个", cakeCount), 10102315, new FVector2(-243.5f, -195), UIWidget.Pivot.Center);

        new FUILabel(mMainPanel.GameObj, "活动时间 :", 10101815, new FVector2(-394, -243), UIWidget.Pivot.Center);
        mTime = new FUILabel(mMainPanel.GameObj, "0", 10102315, new FVector2(-288, -243), UIWidget.Pivot.Center);

        ECsvItem csvitem = LSingleton<MCsv>.Instance.Get<ECsvItem>(MOONCAKE, true);

        FUIButton picbutton2 = new FUIButton(mMainPanel.GameObj, UIBaseSystem.EQUIPMENT_BOTTOM[csvitem.color - 1], csvitem.icon, "", -1);
        picbutton2.LocalPosition = new Vector3(146, -137);
        picbutton2.LocalScal = picbutton2.LocalScal * 0.8f;

        new FUILabel(mMainPanel.GameObj, "中秋月饼", 10102315, new FVector2(215, -114), UIWidget.Pivot.Center);
        new FUILabel(mMainPanel.GameObj, "可领取数量 :", 10101815, new FVector2(215, -158), UIWidget.Pivot.Center);
        mCakeExchange = new FUILabel(mMainPanel.GameObj, string.Format("{0}个", cakeExchange), 10102315, new FVector2(350, -158), UIWidget.Pivot.Center);

        mExchaneBtn = new FUIButton(mMainPanel.GameObj, 3075, 3074, "全部领取", 11102315);
        mExchaneBtn.LocalPosition = new Vector3(255, -232);
        if (cakeExchange == 0)
            mExchaneBtn.MiddleSprite.Active = false;
        else
            mExchaneBtn.AddEvent(FEventType.OnPress, OnExchange, null);
    }

    protected override void OnDestoryUI()
    {

    }

    public void OnExchange(object obj, object args, object backargs)
    {
        // Unlike the UIBuyNum handlers, this and OnClose act only when backargs is false.
        if ((bool)backargs)
            return;
        LSingleton<CActivity>.Instance.MoonCakeExchange();
    }

    public void OnClose(object obj, object args, object backargs)
    {
        if ((bool)backargs)
            return;
        DestoryUI();
    }

    /// <summary>
    /// Widgets kept so DoRefresh can rewrite them; the uint fields below hold the values stored by
    /// Show.
    /// </summary>
    FUIPanel mMainPanel = null;
    FUILabel mDiamondTotal = null;
    FUILabel mCakeCount = null;
    FUILabel mCakeExchange = null;
    FUILabel mTime = null;
    FUIButton mExchaneBtn = null;

    uint diamondTotal = 0;
    uint nextOne = 0;
    uint cakeExchange = 0;
    uint cakeCount = 0;
}
