/*
 * Builds a modal tooltip for one item: a dimmed full-screen backdrop, then a panel showing the
 * item's icon, name, amount, price, description and source text, plus action buttons when the item
 * comes from the player's package. The caller sets either mPackagePos or mItemid before the UI is
 * created, and OnCreateUI reads whichever is non-zero. The three parallel arrays, indexed alike,
 * map each action to its bit flag, caption and click handler. OnDestoryUI clears both selectors so
 * the next opening starts unset.
 */
using UnityEngine;
using CYDATO;
using System.Collections.Generic;


public class UIItemTips : TipsSingleton<UIItemTips>
{
    /// <summary>
    /// Sized in OnCreateUI to fit its content once layout is done.
    /// </summary>
    FUIPanel mTipsPanel = null;
    /// <summary>
    /// 使用此变量时,不设定mItemid
    /// </summary>
    public int mPackagePos = 0;
    /// <summary>
    /// 使用此变量时,不设定mPackagePos
    /// </summary>
    public uint mItemid = 0;

    /// <summary>
    /// Order matters: entry i here matches entry i in mButtonText and mButtonHandlers, so index 4
    /// (sell) is also the one given the alternate button icon.
    /// </summary>
    public ButtonType[] mButtonType = new ButtonType[]{
        ButtonType.puton_takeoff,ButtonType.upgrage,ButtonType.use,ButtonType.compound,ButtonType.sell
    };
    /// <summary>
    /// Filled when the instance is constructed, so the string table must already be loaded by then.
    /// </summary>
    public string[] mButtonText = new string[]{
        //puton_takeoff
        MCsv.Instance.Str("equipBtn"),
        //upgrage
        MCsv.Instance.Str("upLvlBtn"),
        //use
        MCsv.Instance.Str("useBtn"),
        MCsv.Instance.Str("compoundBtn"),
        MCsv.Instance.Str("sellBtn"),
    };
    /// <summary>
    /// The upgrade slot has no handler; every handler receives mPackagePos as its argument.
    /// </summary>
    public FEventHandle[] mButtonHandlers = new FEventHandle[] { 
        UIBaseSystem.Instance.putOnEquipOnClick,
        null,
        UIBaseSystem.Instance.UseItemOnClick,
        UIBaseSystem.Instance.CompoundOnClick,
        UIBaseSystem.Instance.SellItemOnClick,
    };


	protected override void OnCreateUI ()
    {
        if (Center == null)
            return;

        Vector3 wndScal = FUITool.GetScreenScal();
        // Dimmed backdrop stretched to the screen scale so it covers the view behind the panel.
        FUISprite s = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, new FVector4(wndScal.x, wndScal.y, 0, 0));
        s.Alpha = 0.7f;
        //Center
        {
            mTipsPanel = new FUIPanel(Center, "tipsObj", 5016);
            mTipsPanel.transform.localPosition = new Vector3(0, 27);
            mTipsPanel.LocalScal = new Vector3(535, 380);
            
            BoxCollider bc = mTipsPanel.AddCollider();

            ECsvItem csv = null;
            EItem item = null;
            int amount = 1;
            // A non-zero package slot wins; it supplies both the item type and its real amount,
            // otherwise amount stays 1.
            if (mPackagePos != 0)
            {
                item = CPackage.Instance.FindItem(mPackagePos);
                if (item == null)
                    return;

                if (!MCsv.Instance.TryGetValue<ECsvItem>((uint)item.typeId, out csv))
                    return;

                amount = item.amount;
            }
            else
            {
                if (!MCsv.Instance.TryGetValue<ECsvItem>(mItemid, out csv))
                    return;
            }

            GameObject tips = FUITool.AddEmptyObject(mTipsPanel.GameObj, "tipsObj");
            // The background is picked by rarity colour, so csv.color is expected to be at least
            // 1.
            FUIButton lbut = new FUIButton(tips, UIBaseSystem.EQUIPMENT_BOTTOM[csv.color - 1], csv.icon, "");
            lbut.LocalPosition = new Vector3(-148, -27);
            new FUILabel(tips, csv.name, 11101215, new FVector2(-80, 18.5f), UIWidget.Pivot.BottomLeft).color = CPackage.GetItemColor(csv.color);
            new FUILabel(tips, MCsv.Instance.Str("ItemAmount") + " :[ffffff]" + amount, 10101815, new FVector2(-80, -26), UIWidget.Pivot.BottomLeft);
            new FUILabel(tips, MCsv.Instance.Str("limited_price") + " :[ffffff]" + csv.price, 10101815, new FVector2(-80, -62), UIWidget.Pivot.BottomLeft);

            //Line
            FUISprite line = FUISprite.Create(tips, 5008, new FVector2(0, -105));
            line.LocalScal = new Vector3(420, 7);

            GameObject textObj = FUITool.AddEmptyObject(tips, "textObj");
            textObj.transform.localPosition = new Vector3(-9, -132);

            string[] css = new string[]{MCsv.Instance.Str("ItemTips") + " :",MCsv.Instance.Str("ItemAccess") + " :" };
            string[] strs = new string[]{csv.tips,csv.access};
            {
                FVector2 v = new FVector2(-197, 0);
                // Each pass places a header, then its text to the right of it (header width plus
                // 5, raised 16) wrapped at 320 wide, then moves v down by the text's height plus 5
                // so longer text pushes the next block lower.
                for (int i = 0; i < css.Length; i++)
                {
                    FUILabel lb = new FUILabel(textObj, css[i], 10101815, v, UIWidget.Pivot.BottomLeft);
                    Vector3 obscal = FUITool.GetObjScal(lb.transform.gameObject);
                    lb = new FUILabel(textObj, strs[i], 10102315, v + new FVector2(obscal.x + 5, 16), UIWidget.Pivot.Left);
                    lb.MaxWidth = 320;
                    obscal = FUITool.GetObjScal(lb.transform.gameObject);
                    v += new FVector2(0, -5 - obscal.y);
                }
                FUISprite line2 = FUISprite.Create(textObj, 5008, new FVector2(0, v.Y + 10));
                line2.LocalScal = new Vector3(420, 7);
            }



            // Only a catalog lookup by id gets here, so no actions are offered and the panel is
            // sized with smaller margins.
            if (item == null)
            {
                Vector3 objscal = FUITool.GetObjScal(tips);
                tips.transform.localPosition = new Vector3(0, objscal.y / 2 - 15);

                mTipsPanel.LocalScal = new Vector3(objscal.x + 100, objscal.y + 70);
                bc.size = mTipsPanel.LocalScal;
            }
            else
            {
                int flag = csv.type;

                List<int> buttons = new List<int>();
                for (int i = 0; i < mButtonType.Length; i++)
                {
                    // csv.type is a bit mask; each action whose flag bit is set gets a button,
                    // e.g. type 0x9 yields put on/take off and use.
                    if ((flag & (int)mButtonType[i]) > 0)
                        buttons.Add(i);
                }

                // Start positions and steps are chosen by button count: one button sits at 0, two
                // at -110 and 110, three at -150, 0 and 150.
                Vector3[] localPs = new Vector3[] { 
                    new Vector3(0,0),
                    new Vector3(-110,0),
                    new Vector3(-150,0)
                };
                float[] offests = new float[] { 
                    0,220,150
                };

                int bindex = buttons.Count - 1;

                Vector3 objscal1 = FUITool.GetObjScal(textObj);
                GameObject buttonObj = FUITool.AddEmptyObject(tips, "buttonObj");
                // The button row goes below the measured text block, so it follows the text's real
                // height.
                buttonObj.transform.localPosition = new Vector3(0, -160 - objscal1.y);
                for (int i = 0; i < buttons.Count; i++)
                {
                    int b = buttons[i];
                    int iconId = 3072;
                    if (b == 4)
                        iconId = 3077;
                    FUIButton button = new FUIButton(buttonObj, iconId, mButtonText[b], 11102315);
                    button.BackSprite.LocalScal = new Vector3(136, 68);
                    button.LocalPosition = localPs[bindex];
                    button.AddEvent(FEventType.OnClick, mButtonHandlers[b], mPackagePos);
                    localPs[bindex] += new Vector3(offests[bindex], 0);
                }

                Vector3 objscal = FUITool.GetObjScal(tips);
                tips.transform.localPosition = new Vector3(0, objscal.y / 2 - 30);

                mTipsPanel.LocalScal = new Vector3(objscal.x + 120, objscal.y + 80);
                bc.size = mTipsPanel.LocalScal;
            }
        }
       
	}


    /// <summary>
    /// Resets both selectors so a later opening cannot reuse a stale item.
    /// </summary>
    protected override void OnDestoryUI()
    {
        mPackagePos = 0;
        mItemid = 0;
    }

    /// <summary>
    /// Unlike ButtonType, btnType here is a bit position: btnType 2 tests mask 4.
    /// </summary>
    public static bool CheckBtnType(int flag, int btnType)
    {
        int ret = 1 << btnType;
        return (flag & ret) > 0;
    }

    public void shadeOnClick(object ReceiveObj, object Arguments, object backArg)
    {
        DestoryUI();
    }

    public enum ButtonType
    {
        puton_takeoff = 0x1,
        upgrage = 0x2,
        sell = 0x4,
        use = 0x8,
        compound = 0x10,
    }
}
