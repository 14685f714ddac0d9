/*
 * Builds an item tip window over a dimmed screen. It picks the item from a package slot or a plain
 * item id, then lays out the icon, name, amount, price, description and access text. Finally it
 * sizes the panel and its collider to fit the measured content. OnDestoryUI clears both selectors,
 * so the caller sets mPackagePos or mItemid before each opening. The button type, text and handler
 * arrays, together with CheckBtnType, describe buttons by bit flags.
 */
using UnityEngine;
using CYDATO;

public class UIHerosoulMarketTips : TipsSingleton<UIHerosoulMarketTips>
{
    public static int[] COLORS =  new int[] {
        10111610, 
        10111010, 
        10111110, 
        10111210, 
        10111310, 
        10111710};

    protected override void OnCreateUI()
    {
        Vector3 screenVect3 = FUITool.GetScreenScal();
        FUISprite undarControl = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center,
            new FVector4(screenVect3.x, screenVect3.y, 0, 0));
        undarControl.Alpha = 0.7f;

        mTipsPanel = new FUIPanel(Center, "tipsObj", 5016);

        mTipsPanel.transform.localPosition = new Vector3(0, 27, 0);
        // This starting size is replaced at the end, once the content has been measured.
        mTipsPanel.LocalScal = new Vector3(535, 380, 0);

        BoxCollider bc = mTipsPanel.AddCollider();

        ECsvItem mItem = null;
        EItem item = null;
        int amount = 1;

        // A package slot takes precedence over mItemid. The slot's item supplies the type id and
        // the stack amount, while a bare item id shows an amount of 1.
        if (mPackagePos != 0)
        {
            item = CPackage.Instance.FindItem( mPackagePos);
            mItem = MCsv.Instance.Get<ECsvItem>((uint)item.typeId, true);
            amount = item.amount;
        }
        else
            mItem = MCsv.Instance.Get<ECsvItem>((uint)mItemid, true);

        GameObject cont = FUITool.AddEmptyObject(mTipsPanel.GameObj, "tipsObj");

        ///box
        FUIButton itemBox = new FUIButton(cont,
            UIBaseSystem.EQUIPMENT_BOTTOM[mItem.color - 1], mItem.icon, "");

        // The frame chosen above uses index mItem.color - 1, so item colors count from 1.
        itemBox.LocalPosition = new Vector3(-148, -27, 0);

        //name 
        FUILabel nameLabel = new FUILabel(cont, mItem.name, 11101215, new FVector2(-80, 18.5f), UIWidget.Pivot.Left);

        //颜色未设计
        nameLabel.color = CPackage.GetItemColor(mItem.color);

        if (SConfig.IsEN())
        {
            nameLabel.LocalScal = new Vector3(22, 24, 0);
        }

        //数量
        FUILabel amountLabel = new FUILabel(cont, MCsv.Instance.Str("ItemAmount") + " :[ffffff]" + amount, 10101815, new FVector2(-80, -26), UIWidget.Pivot.Left);

        // The price row is left out while UIQualifying is active.
        if (!UIQualifying.Instance.IsActive)
        {
            //限时绑钻券的价格     
            FUILabel bindZuanLabel = new FUILabel(cont, MCsv.Instance.Str("limited_price") + " :", 10101815, new FVector2(-80, -62), UIWidget.Pivot.Left);

            FUILabel bindZuanCountLabel = new FUILabel(cont, mItem.price.ToString(), 10102315, new FVector2(-18, -62), UIWidget.Pivot.Left);
        }

        //横线 
        FUISprite.Create(cont, 5008, new FVector2(0, -105), UIWidget.Pivot.Center).LocalScal =
              new Vector3(420, 7, 0);

        GameObject base2 = FUITool.AddEmptyObject(cont, "textObj");

        //描述
        base2.transform.localPosition = new Vector3(-9, -132, 0);

        string[] accsesstitle ={
            MCsv.Instance.Str("ItemTips") + " :",
            MCsv.Instance.Str("ItemAccess") + " :"};

        string[] accsesscon ={
            mItem.tips,
            mItem.access
        };

        FVector2 vect2 = new FVector2(-197, 0);
        // Each title is followed on its right by its wrapped text, capped at width 320, raised 16
        // and top-aligned. The next title drops by that text's height plus 5, so a 40-high
        // description puts the access row 45 lower.
        for (int i = 0; i < accsesstitle.Length; ++i)
        {
            FUILabel accsessTitle = new FUILabel(base2, accsesstitle[i], 10101815, vect2, UIWidget.Pivot.Left);

            Vector3 scal = FUITool.GetObjScal(accsessTitle.transform.gameObject);

            accsessTitle = new FUILabel(base2, accsesscon[i], 10102315, vect2 + new FVector2(scal.x + 5, 16), UIWidget.Pivot.TopLeft);
            accsessTitle.MaxWidth = (320);

            scal = FUITool.GetObjScal(accsessTitle.transform.gameObject);

            vect2 += new FVector2(0, -5 - scal.y);
        }

        Vector3 labelBaseScal = FUITool.GetObjScal(cont);
        // Recentres the content vertically from its measured height. The panel is then made 120
        // wider and 80 taller than the content, and the collider takes the same size.
        cont.transform.localPosition = new Vector3(0, labelBaseScal.y / 2f - 30, 0);

        mTipsPanel.LocalScal = new Vector3(labelBaseScal.x + 120, labelBaseScal.y + 80, 0);

        bc.size = mTipsPanel.LocalScal;
    }

    protected override void OnDestoryUI()
    {
        // Resetting both selectors keeps a later opening from reusing this item.
        mPackagePos = 0;
        mItemid = 0;
    }

    FUIPanel mTipsPanel = null;

    public int mPackagePos = 0;
    public uint mItemid = 0;

    /// <summary>
    /// Each value is a single bit, so several can be combined into one flag.
    /// </summary>
    public enum ButtonType
    {
        puton_takeoff = 1,
        upgrage = 2,
        sell = 4,
        use = 8,
        compound = 16,
    };

    /// <summary>
    /// mButtonType, mButtonText and mButtonHandlers are parallel arrays in the same order, and the
    /// upgrage entry has no handler. The text and handler initialisers call MCsv.Instance and
    /// UIBaseSystem.Instance when this object is built.
    /// </summary>
    public ButtonType[] mButtonType = new ButtonType[]
    {
        ButtonType.puton_takeoff,
        ButtonType.upgrage,
        ButtonType.use,
        ButtonType.compound,
        ButtonType.sell
    };

    public string[] mButtonText = new string[]{
        MCsv.Instance.Str("equipBtn"),
        MCsv.Instance.Str("upLvlBtn"),
        MCsv.Instance.Str("useBtn"),
        MCsv.Instance.Str("compoundBtn"),
        MCsv.Instance.Str("sellBtn")
    };

    public FEventHandle[] mButtonHandlers = new FEventHandle[]{
        UIBaseSystem.Instance.putOnEquipOnClick,
        null,
        UIBaseSystem.Instance.UseItemOnClick,
        UIBaseSystem.Instance.CompoundOnClick,
        UIBaseSystem.Instance.SellItemOnClick
    };

    public static bool CheckBtnType(int flag, int btnType)
    {
        // btnType is a bit position, not a ButtonType value. For example, flag 5 with btnType 2
        // tests bit value 4 and returns true.
        int chkBit = 1 << btnType;
        return (flag & chkBit) > 0;
    }

    public void shadeOnClick(object ReceiveObj, object Arguments, object backArg)
    {
        DestoryUI();
    }
}
