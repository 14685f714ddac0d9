/*
 * Provides two modal dialogs for using an item. UIItemCost reads the item's use cost from the item
 * tables and shows it together with how many of the cost item are held, plus confirm and cancel
 * buttons. Confirming closes it and opens UIItemCostBatch for the same item. UIItemCostBatch lets
 * the player pick a count by typing or with minus, plus and max buttons, then asks CPackage to use
 * that many from the item's package slot. Both dialogs read mItem inside OnCreateUI, so mItem must
 * be assigned before CreateUI runs.
 */
using System;
using UnityEngine;
using CYDATO;

public class UIItemCost : TipsSingleton<UIItemCost>
{
    private FUIPanel mTipsPanel = null;
    public EItem mItem =  null;
    /// <summary>
    /// 创建界面
    /// </summary>	
    protected override void OnCreateUI()
    {
        Vector3 scal = FUITool.GetScreenScal();
        // A screen-sized mask at 0.7 alpha sits behind the tip panel.
        FUISprite mask = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(scal.x, scal.y, 0, 0));
        mask.Alpha = 0.7f;
        mTipsPanel = new FUIPanel(Center, "tipsObj", 3070);
        mTipsPanel.LocalScal = new Vector3(550, 250);
        mTipsPanel.AddCollider();


        ECsvItemEffect itemEff = MCsv.Instance.Get<ECsvItemEffect>((uint)mItem.typeId);
        ECsvItem item = MCsv.Instance.Get<ECsvItem>((uint)mItem.typeId);

        uint cost_id = 0;
        uint cost_num = 0;
        // Only one cost pair is kept: the loop leaves whichever key was enumerated last. If cost
        // is empty, both cost_id and cost_num stay 0.
        foreach (var i in itemEff.cost.Keys)
        {
            cost_id = i;
            cost_num = itemEff.cost[cost_id];
        }

        int hasNum = CPackage.Instance.GetItemNum((int)cost_id);
        ECsvItem costItem = MCsv.Instance.Get<ECsvItem>(cost_id);

        // The UseItemTips format receives, in order, the item name, the cost item name, the cost
        // count and the held count of the cost item.
        string str = string.Format(MCsv.Instance.Str("UseItemTips"), item.name, costItem.name, cost_num.ToString(), hasNum.ToString());
        new FUILabel(mTipsPanel.GameObj, str, 10131510, new FVector2(0, 44.5f), UIWidget.Pivot.TopLeft);
        FUIButton yesBtn = new FUIButton(mTipsPanel.GameObj, 3072, MCsv.Instance.Str("sure"), 12101612);
        yesBtn.LocalPosition = new Vector3(-140, -55);
        yesBtn.AddEvent(FEventType.OnPress, OnYes);

        FUIButton cancelBtn = new FUIButton(mTipsPanel.GameObj, 3072, MCsv.Instance.Str("quxiao"), 12101612);
        cancelBtn.LocalPosition = new Vector3(140, -55);
        cancelBtn.AddEvent(FEventType.OnPress, OnCancel);

    }

    public void OnYes(object ReceiveObj, object Arguments, object backArg)
    {
        bool isClick = (bool)backArg;//如果是FALSE那么就是按下，我们只需要抬起
        if (!isClick) return;
        DestoryUI();
        // mItem must be handed over before CreateUI, because UIItemCostBatch.OnCreateUI reads it
        // while building.
        UIItemCostBatch.Instance.mItem = mItem;
        UIItemCostBatch.Instance.CreateUI();
    }

    public void OnCancel(object ReceiveObj, object Arguments, object backArg)
    {
        bool isClick = (bool)backArg;//如果是FALSE那么就是按下，我们只需要抬起
        if (!isClick) return;
        DestoryUI();
    }

    /// <summary>
    /// 界面销毁
    /// </summary>
    protected override void OnDestoryUI()
    {

    }
}

public class UIItemCostBatch : TipsSingleton<UIItemCostBatch>
{
    public FUIPanel mTipsPanel = null;
    public FUIInput mInputNum = null;
    public FUILabel mPriceLabel = null;
    public EItem mItem = null;
    public int mItemNum = 0;
    /// <summary>
    /// 创建界面
    /// </summary>	
    protected override void OnCreateUI()
    {
        ECsvItem item = MCsv.Instance.Get<ECsvItem>((uint)mItem.typeId);

        // mItemNum is a snapshot of the held amount taken when the dialog opens. Both the input
        // filter and OnMax use it.
        mItemNum = mItem.amount;

        Vector3 scal = FUITool.GetScreenScal();
        FUISprite mask = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(scal.x, scal.y, 0, 0));
        mask.Alpha = 0.7f;
        mTipsPanel = new FUIPanel(Center, "tipspanel", 3070);
        mTipsPanel.LocalScal = new Vector3(500, 300);
        mTipsPanel.AddCollider();
        //创建输入面板
        mInputNum = new FUIInput(mTipsPanel.GameObj, 5004, 10111810, "1");
        mInputNum.LocalPosition = new Vector3(-90, 73);
        mInputNum.Sprite.LocalPosition = new Vector3(30, 0);
        mInputNum.Sprite.LocalScal = new Vector3(120, 55);
       // OnInput filters each typed character. OnSubmit only logs the text, and LostFocus does
       // nothing.
       mInputNum.InputComponent.validator = OnInput;
        mInputNum.InputComponent.onSubmit = OnSubmit;
        mInputNum.InputComponent.lostfocus = LostFocus;
        // Replaces the "1" given to the constructor, so the field opens at the full held amount.
        mInputNum.text = mItem.amount.ToString();
       
        mInputNum.BoxColliderEx.size = new Vector3(90, 50, 0);
        mInputNum.BoxColliderEx.center = new Vector3(50, 0, mInputNum.BoxColliderEx.center.z);
        FUIButton decBtn = new FUIButton(mTipsPanel.GameObj, 3136, "", -1);
        decBtn.LocalPosition = new Vector3(-156, 73);
        decBtn.AddEvent(FEventType.OnPress, OnDec);
        decBtn.BoxCollider.size = new Vector3(49, 49, 0);
        decBtn.BoxCollider.center = new Vector3(20, 0, decBtn.BoxCollider.center.z);
        FUIButton incBtn = new FUIButton(mTipsPanel.GameObj, 3137, "", -1);
        incBtn.LocalPosition = new Vector3(35, 73);
        incBtn.AddEvent(FEventType.OnPress, OnInc);
        incBtn.BoxCollider.size = new Vector3(49, 49, 0);
        incBtn.BoxCollider.center = new Vector3(-4, 0, incBtn.BoxCollider.center.z);
        FUIButton maxBtn = new FUIButton(mTipsPanel.GameObj, 3179, "", -1);
        maxBtn.LocalPosition = new Vector3(145, 73);
        maxBtn.AddEvent(FEventType.OnPress, OnMax);


        new FUILabel(mTipsPanel.GameObj, MCsv.Instance.Str("str_useItem") + ":", 10131510, new FVector2(-60, 15), UIWidget.Pivot.TopLeft);
        new FUILabel(mTipsPanel.GameObj, item.name, 10111810, new FVector2(-6, 15), UIWidget.Pivot.Center);

        new FUILabel(mTipsPanel.GameObj, MCsv.Instance.Str("str_hasCount") + ": " + mItemNum.ToString(), 10131510, new FVector2(-60, -20), UIWidget.Pivot.TopLeft);
        FUIButton sellBtn = new FUIButton(mTipsPanel.GameObj, FButtonStyles.GreenBtn, MCsv.Instance.Str("useBtn"), -1);
        sellBtn.LocalPosition = new Vector3(-120, -80);
        sellBtn.AddEvent(FEventType.OnPress, OnSell);
        FUIButton cenBtn = new FUIButton(mTipsPanel.GameObj, FButtonStyles.GreenBtn, MCsv.Instance.Str("cancel"), -1);
        cenBtn.LocalPosition = new Vector3(120, -80);
        cenBtn.AddEvent(FEventType.OnPress, OnCancel);
    }

    /// <summary>
    /// Accepts a character only if the text with it appended still parses as an int no larger than
    /// mItemNum; returning '\0' refuses it. For example, with 12 held and "1" typed, '5' gives 15
    /// and is refused, while '2' gives 12 and is kept. A lone '-' fails to parse, so a minus sign
    /// cannot be typed first.
    /// </summary>
    public char OnInput(string currentText, char nextChar)
    {
        string tmpStr = currentText + nextChar;
        int val = 0;
        if (!Int32.TryParse(tmpStr,out val)) return '\0';
        if (val > mItemNum)  return '\0';
        return nextChar;
    }

    public void OnSubmit(string text)
    {
        Debug.Log(text);
    }

    public void LostFocus(string text)
    {
    }

    public void OnDec(object obj, object args, object backargs)
    {
        bool isClick = (bool)backargs;//如果是FALSE那么就是按下，我们只需要抬起
        if (!isClick) return;
        // An empty field counts as 1, and the minus button never goes below 1.
        if (mInputNum.text == "") mInputNum.text = "1"; 
        int val = Convert.ToInt32(mInputNum.text);
        if (val <= 1) return;
        val--;
        mInputNum.text = val.ToString();
    }

    public void OnInc(object obj, object args, object backargs)
    {
        bool isClick = (bool)backargs;//如果是FALSE那么就是按下，我们只需要抬起
        if (!isClick) return;
        if (mInputNum.text == "") mInputNum.text = "1"; 
        int val = Convert.ToInt32(mInputNum.text);
        // Plus stops at 99 or at the item's current amount, whichever is lower. With 150 held it
        // stops at 99; with 5 held it stops at 5.
        if (val >=99 || val >= mItem.amount) return;

        val++;
        mInputNum.text = val.ToString();
    }
    public void OnMax(object obj, object args, object backargs)
    {
        bool isClick = (bool)backargs;//如果是FALSE那么就是按下，我们只需要抬起
        if (!isClick) return;
        // Sets the field straight to the held count captured when the dialog was created.
        mInputNum.text = mItemNum.ToString();
    }

    public void OnCancel(object obj, object args, object backargs)
    {
        bool isClick = (bool)backargs;//如果是FALSE那么就是按下，我们只需要抬起
        if (!isClick) return;
        DestoryUI();
    }

    public void OnSell(object obj, object args, object backargs)
    {
        bool isClick = (bool)backargs;//如果是FALSE那么就是按下，我们只需要抬起
        if (!isClick) return;
        if (mInputNum.text == "") mInputNum.text = "1"; 
        // An empty field was set to 1 just above. The typed count is used from the item's package
        // slot before the dialog closes.
        CPackage.Instance.UseItemWithNum(mItem.packageId, Convert.ToInt32(mInputNum.text));
        DestoryUI();
    }
    /// <summary>
    /// 界面销毁
    /// </summary>
    protected override void OnDestoryUI()
    {

    }
}
