/*
 * Builds and runs a shop window with one tab per shop type, a scrolling list of item rows, and a
 * fashion mode that previews outfits on a spawned copy of the player's actor. Open records the
 * shop type and creates the UI. OnCreateUI builds the fixed widgets and then calls RefreshShop,
 * which rebuilds the rows through RefreshItemList and one Create*Info method per item type. Those
 * methods store labels and buttons in dictionaries keyed by item index, which RefreshItem and
 * OnCharge read later. Fashion choices are kept per avatar tag in selectItems; OnSelect and
 * OnSelectAvatar change the actor's parts and restore them from the eAvatar snapshot.
 */
using System;
using System.Collections.Generic;
using CYDATO;
using UnityEngine;

/// <summary>
/// Singleton window; UISingleton supplies CreateUI, DestoryUI and the Center/Top anchors used
/// below.
/// </summary>
public class UIShop : UISingleton<UIShop>
{
    FUIPanel Panel_Items = null;
    FUIScrollGroup ScrollGroup_Items = null;
    //精灵
    FUISprite Sprite_Girl;
    //按钮
    Dictionary<MShop.Type, FUIButton> Tags = new Dictionary<MShop.Type, FUIButton>();
    /// <summary>
    /// Row widgets keyed by EShopItem.index, filled as rows are built; a rebuild overwrites entries
    /// with the same index.
    /// </summary>
    Dictionary<uint, FUILabel> Label_ItemDescs = new Dictionary<uint, FUILabel>();
    Dictionary<uint, FUILabel> Label_ItemTitles = new Dictionary<uint, FUILabel>();
    /// <summary>
    /// Buy buttons by item index, kept so RefreshItem can disable a row's button without rebuilding
    /// the list.
    /// </summary>
    Dictionary<uint, FUIButton> Button_Buys = new Dictionary<uint, FUIButton>();
    /// <summary>
    /// Highlight sprite of each fashion row, created hidden and shown while that row is the current
    /// tag's selection.
    /// </summary>
    Dictionary<uint, FUISprite> Sprite_Selects = new Dictionary<uint, FUISprite>();

    //时装
    FUISprite Sprite_AvatarBG;
    /// <summary>
    /// The three vertical avatar-category tabs on the right of the panel; their index is the tag
    /// number used everywhere below.
    /// </summary>
    FUIButton[] Button_AvatarTags;
    /// <summary>
    /// Selected fashion item for each tag, or null; a choice on one tag survives switching to
    /// another tag.
    /// </summary>
    EShopItem[] selectItems;
    /// <summary>
    /// Bottom-row buttons, one per tag, that show the selected item's name; clicking one takes that
    /// item off the preview.
    /// </summary>
    FUIButton[] selectAvatars;
    FUIButton Button_AutoBuy;
    FUISprite Sprite_Combat;
    FUISprite Sprite_CombatUp;
    UIFontSprite Font_Combat;
    /// <summary>
    /// Set true by CreateAvatarInfo when at least one shop item maps to that tag; RefreshItemList
    /// uses it to show or hide tabs.
    /// </summary>
    bool[] avatarTagExist;

    //其他
    MShop.Type curShopType = MShop.Type.Recharge;
    /// <summary>
    /// Index of the avatar tab whose items are listed; only items of this tag get rows.
    /// </summary>
    int curAvatarTag = 0;
    /// <summary>
    /// Preview actor, spawned only in the fashion shop and despawned when leaving it or closing the
    /// window.
    /// </summary>
    EActor eActor;
    /// <summary>
    /// Snapshot of the actor's parts taken right after spawning; UpdateAvatar copies parts back
    /// from it when an item is taken off.
    /// </summary>
    EAvatar eAvatar = new EAvatar();
    /// <summary>
    /// Time.time of the last order request per shop-dictionary key, used by OnCharge to ignore
    /// repeat clicks within 3 seconds.
    /// </summary>
    Dictionary<uint, float> chargeTime = new Dictionary<uint, float>();
    
    public bool IsShop(MShop.Type type) {
        return type == curShopType;
    }

    /// <summary>
    /// curShopType is set before CreateUI because OnCreateUI reads it to pick the highlighted tab
    /// and the list to load.
    /// </summary>
    public void Open(MShop.Type shopId, FUIManage backUi = null, object backArg = null)
    {
        curShopType = shopId;
        CreateUI(backUi, backArg);
    }

    protected override void OnCreateUI()
    {
        //底板
        FUISprite sprite_Main = FUI.SpriteWithId(
            Center, 5009, UIWidget.Pivot.Center, new FVector4(1280, 720, 0, 0));
        sprite_Main.Name = "Panel_Main";

        //道具板
        float itemPanelWidth = 800, itemPanelHeight = 520;
        // Every tab, row, tag and button below is parented to this panel, so its scale and
        // position move them all.
        Panel_Items = new FUIPanel(Center, "Panel_Items", 5004);
        Panel_Items.LocalScal = new Vector3(itemPanelWidth, itemPanelHeight, 0);
        Panel_Items.LocalPosition = new Vector3(130, -20, Panel_Items.LocalPosition.z);

        // 分页按钮
        int startX = -310, incX = 135;
        List<MShop.Type> types = new List<MShop.Type>();
        // With an SDK shop the Recharge tab is left out; Fashion is added only for official
        // builds, and Vip is always added.
        if( SdkFunc.Instance.IsSDKShop() )
        {
        } else
        {
            types.Add(MShop.Type.Recharge);
        }
        if(SConfig.IsOfficial) types.Add(MShop.Type.Fashion);
        types.Add(MShop.Type.Vip);

        // Tabs go left to right from x = -310 in steps of 135, so three tabs sit at -310, -175 and
        // -40.
        for (int i = 0; i < types.Count; i++)
        {
            MShop.Type type = types[i];
            // Same highlighted/normal icon pair that RefreshShop applies when the tab changes.
            int iconID = type == curShopType ? 3021 : 6027;
            Tags[type] = new FUIButton(Panel_Items.GameObj, iconID, 
                                       LSingleton<MCsv>.Instance.Str("Shop_Type" + (int)type), 11102315);
            Tags[type].LocalScal = new Vector3(incX, 53, 0);
            Tags[type].LocalPosition = new Vector3(startX, 282, Tags[type].LocalPosition.z);
            // The shop type is passed as the event argument, which OnTag casts back to MShop.Type.
            Tags[type].AddEvent(FEventType.OnClick, OnTag, type);
            startX += incX;
        }
        
        FUILabel title = new FUILabel(Top, LSingleton<MCsv>.Instance.Str("shop"), 12102315, new FVector2(0f, -15f), UIWidget.Pivot.Top);
        LUtil.UseVariable(title);

        //关闭按钮
        FUIButton sprite_CloseButton = FUI.OneSpriteButtonWidthId(
            Top, 3222, null);
        sprite_CloseButton.LocalPosition = new Vector3(608, -41, sprite_CloseButton.LocalPosition.z);
        sprite_CloseButton.BoxCollider.size = new Vector3(80, 80, 0);
        // Uses OnPress so OnClose sees both press and release and acts only on release.
        sprite_CloseButton.AddEvent(FEventType.OnPress, OnClose, null);

        /***资源***/
        new UIRes(Top, new UIRes.EN_RES_TYPE[]{
            UIRes.EN_RES_TYPE.GOLD,
            UIRes.EN_RES_TYPE.DIA
        }, new UnityEngine.Vector2(270, -100));
        
        //左侧精灵
        if (LSingleton<MCsv>.Instance.Cost(MCsv.Cost_ShopGril) == 1)
        {
            // Created only when the config value equals 1, so Sprite_Girl can stay null;
            // RefreshShop checks for that.
            Sprite_Girl = FUISprite.Create(Panel_Items.GameObj, 3225, null, UIWidget.Pivot.Center);
            Sprite_Girl.LocalPosition = new Vector3(-575, 0, Sprite_Girl.LocalPosition.z);
            Sprite_Girl.LocalScal = new Vector2(416, 646);
        }

        //左侧时装
        Sprite_AvatarBG = FUISprite.Create(Panel_Items.GameObj, 9053, null, UIWidget.Pivot.Center);
        Sprite_AvatarBG.LocalPosition = new Vector3(-565, 62, Sprite_AvatarBG.LocalPosition.z);
        Sprite_AvatarBG.LocalScal = new Vector2(445, 475);
        // The collider lets drags on the background reach OnDarg, which spins the preview actor.
        Sprite_AvatarBG.AddCollider();
        Sprite_AvatarBG.AddEvent(FEventType.OnDrag, OnDarg, null);

        int startY = 210, incY = 70;
        
        // startX and incX are reused here for the bottom selection row. The English layout is
        // wider: non-English slots sit at -275, -80 and 115 (step 195), English at -240, 75 and
        // 390 (step 315).
        if (SConfig.IsEN()) {
            startX = -240; incX = 300;
        } else {
            startX = -275; incX = 180;
        }
        int avatarTagNum = 3;
        Button_AvatarTags = new FUIButton[avatarTagNum];
        selectItems = new EShopItem[avatarTagNum];
        selectAvatars = new FUIButton[avatarTagNum];
        avatarTagExist = new bool[avatarTagNum];
        // Each pass builds tab i at x 444 (y 210, 140, 70) and the matching bottom slot, with the
        // flags and selection cleared.
        for (int i = 0; i < avatarTagNum; i++) {
            avatarTagExist[i] = false;
            selectItems[i] = null;
            int iconId = i == curAvatarTag ? 3217 : 3218;
            Button_AvatarTags[i] = new FUIButton(Panel_Items.GameObj, iconId, LSingleton<MCsv>.Instance.Str("Shop_Avatar" + i), 11102315);
            Button_AvatarTags[i].LocalScal = new Vector3(94, 60, 0);
            Button_AvatarTags[i].LocalPosition = new Vector3(444, startY, Button_AvatarTags[i].LocalPosition.z);
            Button_AvatarTags[i].AddEvent(FEventType.OnClick, OnAvatarTag, i);
            startY -= incY;
         

            // The text "123" is replaced by the item name in OnSelect; RefreshShop hides these
            // slots until something is chosen.
            selectAvatars[i] = new FUIButton(Panel_Items.GameObj, 7045, "123", 11102315);
            selectAvatars[i].LocalScal = new Vector3(incX, 53, 0);
            selectAvatars[i].LocalPosition = new Vector3(startX, -290, selectAvatars[i].LocalPosition.z);
            selectAvatars[i].AddEvent(FEventType.OnClick, OnSelectAvatar, i);

            startX += incX + 15;
        }
    
        /***购买***/
        Button_AutoBuy = new FUIButton(Panel_Items.GameObj, 3073, LSingleton<MCsv>.Instance.Str("Shop_AutoBuy"), 11111511);
        Button_AutoBuy.LocalPosition = new Vector3(314, -293, Button_AutoBuy.LocalPosition.z);
        Button_AutoBuy.AddEvent(FEventType.OnClick, OnAutoBuy, null);

        /*** 战力 ***/
        Sprite_Combat = FUISprite.Create(Center, 1052, null, UIWidget.Pivot.Center);
        Sprite_Combat.LocalScal = new Vector3(85, 40);
        Sprite_Combat.LocalPosition = new Vector3(-540, -242, Sprite_Combat.LocalPosition.z);

        Font_Combat = new UIFontSprite(Center, "0", EFontSpriteStyle.Hurt,EFrontSprite.None, 0);
        Font_Combat.LocalPosition = new Vector3(-468, -242, Font_Combat.LocalPosition.z);
        Font_Combat.LocalScal = new Vector3(1.5f, 1.5f, 1);

        Sprite_CombatUp = FUISprite.Create(Center, 10069, null, UIWidget.Pivot.Center);
        Sprite_CombatUp.LocalScal = new Vector3(60, 75);

        /***道具滚动条***/
        ScrollGroup_Items = new FUIScrollGroup(Panel_Items.GameObj, Vector2.zero, new Vector4(0, 0, itemPanelWidth - 10, itemPanelHeight - 10), Vector2.one * 3, FUIScrollGroup.STYLE.VERTICLE, true);

        // Must come after every widget above exists, since RefreshShop toggles them, and after
        // ScrollGroup_Items, without which RefreshItemList returns at once.
        RefreshShop(curShopType);
        RefreshUnReachOrderList();

        LSingleton<CShop>.Instance.StartReadShopId();
    }

    /// <summary>
    /// Despawns the preview actor before the window is torn down so it is not left in the actor
    /// manager.
    /// </summary>
    protected override void BeforeDestoryUI()
    { 
        //卸载
        if (eActor != null) { AssetManager<ActorManager>.Instance.ReqDespawn(eActor); }
    }

    /// <summary>
    /// Nulling ScrollGroup_Items makes later RefreshItemList calls return early; MShop's Clear is
    /// called on close.
    /// </summary>
    protected override void OnDestoryUI()
    {
        Panel_Items = null;
        ScrollGroup_Items = null;
        Button_Buys.Clear();
        LSingleton<MShop>.Instance.Clear();
    }

    //--------------------------------------------- shop 数据 ---------------------------------------------
    private void RefreshUnReachOrderList()
    {
    }

    //--------------------------------------------- item 列表 ---------------------------------------------
    void RefreshItemList()
    {
        // Returns when the window has not been built or has been destroyed.
        if (ScrollGroup_Items == null)
            return;
        ScrollGroup_Items.Clear();

        // Rows stack downward 140 units apart from y = (520 - 120) / 2 - 25 = 175, so they sit at
        // 175, 35, -105 and so on.
        float panelHigh = -140;
        Vector3 pos = new Vector3(0, (520 - 120)/2 - 25);

        Dictionary<uint, EShopItem> dicShopItem = LSingleton<MShop>.Instance.Get(curShopType);

        // Keys are sorted so rows appear in ascending key order instead of dictionary order.
        List<uint> items = new List<uint>(dicShopItem.Keys);
        items.Sort();
        foreach (uint k in items)
        {
            bool flag = true;
            switch ((MShop.ItemType)dicShopItem[k].itemType)
            {
                case MShop.ItemType.Avatar: flag = CreateAvatarInfo(ScrollGroup_Items.GameObj, pos, dicShopItem[k]); break;
                case MShop.ItemType.Item: flag = CreateFuncInfo(ScrollGroup_Items.GameObj, pos, dicShopItem[k]); break;
                case MShop.ItemType.Item2: flag = CreateItemInfo(ScrollGroup_Items.GameObj, pos, dicShopItem[k]); break;
                case MShop.ItemType.Diamond: flag = CreateChargeInfo(ScrollGroup_Items.GameObj, pos, dicShopItem[k]); break;
            }
            // Only builders that returned true move the position down, so skipped items, such as
            // fashion items of other tabs, leave no gap.
            if (flag)
            {
                pos += new Vector3(0, panelHigh);
            }
        }
        
        // In the fashion shop each tab is shown only if some item was mapped to it.
        if(curShopType == MShop.Type.Fashion)
        {
            for (int i = 0; i < avatarTagExist.Length; i++)
            {
                Button_AvatarTags[i].Active = avatarTagExist[i];
            }
        }
    }

    /// <summary>
    /// Builds a normal item row; returns false and builds nothing when the item id has no ECsvItem
    /// entry.
    /// </summary>
    bool CreateItemInfo(GameObject parent, Vector3 pos, EShopItem eItem)
    {
        ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(eItem.itemId);
        if (csvItem == null)
        {
            return false;
        }

        FUIPanel panel = new FUIPanel(parent, "Item_" + eItem.index, 5004);
        panel.LocalScal = new UnityEngine.Vector3(780, 135);
        panel.LocalPosition = pos;

        //售出数量
        if (eItem.onceNum != 1)
        {
            FUISprite sprite = FUISprite.Create(panel.GameObj, 3100, new FVector2(-275, -35), UIWidget.Pivot.Center);
            LUtil.UseVariable(sprite);

            FUILabel label = new FUILabel(panel.GameObj, eItem.onceNum.ToString(), 10102315, new FVector2(-275, -35), UIWidget.Pivot.Center); 
            LUtil.UseVariable(label);
        }
        
        //图标
        FUIButton button_Item = FUI.TwoSpriteButtonWidthId(panel.GameObj, SCommon.EQUIPMENT_BOTTOM[csvItem.color - 1], csvItem.icon, new FVector4(110, 110, -310, 0));
        button_Item.AddEvent(FEventType.OnClick, CYDATOEx.OnClickItem, new ItemPressCallArg(csvItem.id, null, null));
        // Tag badges use sprite id 1100 plus the tag value; a tag of 0 means no badge.
        if (eItem.tag != 0)
        {
            FUISprite sprite_Tag = FUISprite.Create(panel.GameObj, 1100 + (int)eItem.tag, new FVector2(-354, 25), UIWidget.Pivot.Center);
        }

        //名字
        Label_ItemTitles[eItem.index] = new FUILabel(panel.GameObj, csvItem.name, 10101315, new FVector2(-245, 20), UIWidget.Pivot.Left);
        Label_ItemTitles[eItem.index].color = CPackage.GetItemColor(csvItem.color);

        //价格图标
        FUISprite sprite_Price = FUISprite.Create(panel.GameObj, IcoByPriceType(eItem.priceType), new FVector2(154, 0), UIWidget.Pivot.Center);
        sprite_Price.LocalScal = new Vector3(32, 32);

        // A discount of exactly 0 or 1 counts as no discount and shows one plain price.
        if (eItem.discount.Equals(0) || eItem.discount.Equals(1))
        {
            FUILabel label_ItemPrice = new FUILabel(panel.GameObj, eItem.priceNum.ToString(), 11101015, new FVector2(175, 0), UIWidget.Pivot.Left); 
            LUtil.UseVariable(label_ItemPrice);
        } else    //限时折扣
        {
            FUILabel label_OldPrice = new FUILabel(panel.GameObj, eItem.priceNum.ToString(), 10102015, new FVector2(175, 0), UIWidget.Pivot.Left);

            // The strike-through line is centred on the old price label (x = 175 + width / 2) and
            // is 10 units wider than the label.
            FUISprite sprite_LinePrice = FUISprite.Create(panel.GameObj, 1110, new FVector2(label_OldPrice.LocalPosition.x + label_OldPrice.LocalScal.x * 0.5f, 0), UIWidget.Pivot.Center);
            sprite_LinePrice.LocalScal = new Vector3(label_OldPrice.LocalScal.x + 10, 2);

            FUISprite sprite_NewPriceIcon = FUISprite.Create(panel.GameObj, IcoByPriceType(eItem.priceType), new FVector2(sprite_Price.LocalPosition.x, label_OldPrice.LocalPosition.y - 30), UIWidget.Pivot.Center);
            sprite_NewPriceIcon.LocalScal = new Vector3(32, 32);

            // The discounted price is truncated and never shown below 1. For example, 100 × 0.75
            // gives 75, and 1 × 0.5 truncates to 0 and becomes 1.
            uint newPriceNum = (uint)(eItem.priceNum * eItem.discount);
            newPriceNum = newPriceNum > 0 ? newPriceNum : 1;

            FUILabel label_NewPrice = new FUILabel(panel.GameObj, newPriceNum.ToString(), 11101015, new FVector2(label_OldPrice.LocalPosition.x, label_OldPrice.LocalPosition.y - 30), UIWidget.Pivot.Left);
            LUtil.UseVariable(label_NewPrice);

            FUISprite line = FUISprite.Create(panel.GameObj, 1100, new FVector2(200, 34.7f), UIWidget.Pivot.Center);
            line.LocalScal = new Vector3(65, 60, 1);
            LUtil.UseVariable(line);

            // The discount is shown multiplied by ten and rounded to one decimal, so 0.75 becomes
            // "7.5" followed by the localized suffix.
            String str_discount = Math.Round(eItem.discount * 10, 1).ToString() + LSingleton<MCsv>.Instance.Str("Shop_Discount"); // 折扣数
            FUILabel label_Discount = new FUILabel(panel.GameObj, str_discount, 10102315, new FVector2(200, 44), UIWidget.Pivot.Center);
            LUtil.UseVariable(label_Discount);
        }
        //描述字段
        String desc = "";
        // A limit of -1 means unlimited; any other value adds the VIP badge check and the limit
        // text.
        if (eItem.limit != -1)      //限购
        {
            //vip限购
            if (eItem.vip > LSingleton<MVip>.Instance.mLv)
            {
                // The badge appears when the item's VIP level is above the player's mLv and is
                // placed relative to the title label's width.
                FUIButton vip = FUI.TwoSpriteButtonWidthId(panel.GameObj, 1017, 1015,
                                                           new FVector4(0, 0, Label_ItemTitles[eItem.index].LocalScal.x - 190, 20));
                // Two-digit levels are drawn as two digit sprites (id 1000 + digit) at x 0 and 16;
                // for example, 12 gives ids 1001 and 1002.
                if (eItem.vip >= 10)
                {
                    vip.MiddleSprite.LocalPosition = new Vector3(-15, 0);
                    int vipX = (int)eItem.vip / 10;
                    int vipY = (int)eItem.vip % 10;
                    FUI.SpriteWithId(vip.GameObj, 1000 + vipX, UIWidget.Pivot.Center, new FVector4(0, 0, 0, 0));
                    FUI.SpriteWithId(vip.GameObj, 1000 + vipY, UIWidget.Pivot.Center, new FVector4(0, 0, 16, 0));
                } else
                {
                    vip.MiddleSprite.LocalPosition = new Vector3(-10, 0);
                    FUI.SpriteWithId(vip.GameObj, 1000 + (int)eItem.vip, UIWidget.Pivot.Center, new FVector4(0, 0, 10, 0));
                }
                vip.AddEvent(FEventType.OnClick, OnClickVip, null);
            }

            // A reset period other than -1 puts the periodic-limit text before the VIP limit text.
            if (eItem.resetDay != -1)       //周期限购
                desc += LSingleton<MCsv>.Instance.Str("Shop_ResetDay", eItem.resetDay.ToString());

            desc += LSingleton<MCsv>.Instance.Str("Shop_VipLimit", eItem.nextVip.ToString(), eItem.nextLimit.ToString());
        }
        FUILabel label_Desc = new FUILabel(panel.GameObj, desc, 10101015, new FVector2(-245, -20), UIWidget.Pivot.Left);
        label_Desc.MaxWidth = 400;

        //购买按钮
        FUIButton button_Buy = new FUIButton(panel.GameObj, 3073, LSingleton<MCsv>.Instance.Str("Shop_Buy"), 11111511);
        button_Buy.LocalPosition = new Vector3(312, 0, button_Buy.LocalPosition.z);
        button_Buy.AddEvent(FEventType.OnClick, OnBuy, eItem);
        button_Buy.Enable = true;
        // A limit of 0 means nothing is left to buy; RefreshItem applies the same rule when the
        // data changes.
        if (eItem.limit == 0)
        {
            button_Buy.Enable = false;
        }
        Button_Buys[eItem.index] = button_Buy;

        ScrollGroup_Items.AddObject(panel.GameObj);
        return true;
    }

    private void OnClickVip(object obj, object arg, object n) {
        LSingleton<CVip>.Instance.VipInfo(false);
    }

    /// <summary>
    /// Builds a diamond recharge row; returns false when the item id has no ECsvItem entry.
    /// </summary>
    bool CreateChargeInfo(GameObject parent, Vector3 pos, EShopItem eItem)
    {
        ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(eItem.itemId);
        if (csvItem == null)
        {
            return false;
        }

        FUIPanel panel = new FUIPanel(parent, "Item_" + eItem.index, 5004);
        panel.LocalScal = new UnityEngine.Vector3(780, 135);
        panel.LocalPosition = pos;

        //图标
        FUISprite sprite_Item = FUISprite.Create(panel.GameObj, csvItem.icon, new FVector2(-310, 0), UIWidget.Pivot.Center);
        sprite_Item.LocalScal = new Vector3(110, 110);
        if (eItem.tag != 0)
        {
            FUISprite sprite_Tag = FUISprite.Create(panel.GameObj, 1100 + (int)eItem.tag, new FVector2(-354, 25), UIWidget.Pivot.Center);
            LUtil.UseVariable(sprite_Tag);
        }

        //购买按钮
        FUIButton button_Buy = new FUIButton(panel.GameObj, 3073, LSingleton<MCsv>.Instance.Str("Shop_Buy"), 11111511);
        button_Buy.LocalPosition = new Vector3(312, 0, button_Buy.LocalPosition.z);
        // The argument is eItem.index, but OnCharge uses it as a key of the shop dictionary, so
        // this row relies on index equal to its key.
        button_Buy.AddEvent(FEventType.OnPress, OnCharge, eItem.index);
        button_Buy.Enable = true;
        //名字
        String str_Name = eItem.onceNum + LSingleton<MCsv>.Instance.Str("Shop_Diamond");
        Label_ItemTitles[eItem.index] = new FUILabel(panel.GameObj, str_Name, 10102315, new FVector2(-245, 30), UIWidget.Pivot.Left);
        Label_ItemTitles[eItem.index].color = CPackage.GetItemColor(1);

        //描述字段
        String desc;
        // First-purchase bonus text is shown only when limit is 0 and onceEx is nonzero; otherwise
        // the generic extra text is used.
        if (eItem.limit == 0 && eItem.onceEx != 0) {
            desc = LSingleton<MCsv>.Instance.Str("Shop_FirstExtra", eItem.onceEx.ToString());
        } else {
            desc = LSingleton<MCsv>.Instance.Str("Shop_Extra");
        }
        Label_ItemDescs[eItem.index] = new FUILabel(panel.GameObj, desc, 10101015, new FVector2(-245, -17), UIWidget.Pivot.Left);
        LUtil.UseVariable(Label_ItemDescs[eItem.index]);

        String priceStr = LUtil.ToShopPriceString(eItem.priceNum) + LSingleton<MCsv>.Instance.Str("Shop_Cash");
        FUILabel priceLabel = new FUILabel(panel.GameObj, priceStr, 10102315, new FVector2(155, 0), UIWidget.Pivot.Left);
        LUtil.UseVariable(priceLabel);

        ScrollGroup_Items.AddObject(panel.GameObj);
        return true;
    }
    
    /// <summary>
    /// Builds a function-item row from ECsvFunction (month-card text keys) and returns false when
    /// that entry is missing.
    /// </summary>
    bool CreateFuncInfo(GameObject parent, Vector3 pos, EShopItem eItem)
    {
        ECsvFunction csvFunc = LSingleton<MCsv>.Instance.Get<ECsvFunction>(eItem.itemId);
        if (csvFunc == null)
        {
            return false;
        }

        FUIPanel panel = new FUIPanel(parent, "Item_" + eItem.index, 5004);
        panel.LocalScal = new UnityEngine.Vector3(780, 135);
        panel.LocalPosition = pos;
        FUISprite sprite_Item = FUISprite.Create(panel.GameObj, csvFunc.icon, new FVector2(-310, 0), UIWidget.Pivot.Center);
        sprite_Item.LocalScal = new Vector3(110, 110);
        if (eItem.tag != 0)
        {
            FUISprite sprite_Tag = FUISprite.Create(panel.GameObj, 1100 + (int)eItem.tag, new FVector2(-354, 25), UIWidget.Pivot.Center);
            LUtil.UseVariable(sprite_Tag);
        }

        //购买按钮
        FUIButton button_Buy = new FUIButton(panel.GameObj, 3073, LSingleton<MCsv>.Instance.Str("Shop_Buy"), 11111511);
        button_Buy.LocalPosition = new Vector3(312, 0, button_Buy.LocalPosition.z);
        // Like the charge rows, the purchase goes through OnCharge with the index as the
        // dictionary key.
        button_Buy.AddEvent(FEventType.OnPress, OnCharge, eItem.index);
        button_Buy.Enable = true;
        


 
        //描述字段
        String desc;
        // A negative limit keeps buying open; otherwise the button is disabled and the limit is
        // shown as the remaining amount.
        if (eItem.limit < 0)        //月卡月限
        {
            desc = LSingleton<MCsv>.Instance.Str("MonthCard_Desc", eItem.onceEx.ToString());
        } else {
            button_Buy.Enable = false;
            desc = LSingleton<MCsv>.Instance.Str("MonthCard_Remain", eItem.limit.ToString());
        }

        //名字
        string str = csvFunc.title;
        // Stored so RefreshItem can update this row's button and description later.
        Button_Buys[eItem.index] = button_Buy;
        Label_ItemTitles[eItem.index] = new FUILabel(panel.GameObj, str, 10102315, new FVector2(-245, 30), UIWidget.Pivot.Left);
        Label_ItemTitles[eItem.index].color = CPackage.GetItemColor(1);
        Label_ItemDescs[eItem.index] = new FUILabel(panel.GameObj, desc, 10101015, new FVector2(-245, -17), UIWidget.Pivot.Left);
        LUtil.UseVariable(Label_ItemDescs[eItem.index]);

        String priceStr = LUtil.ToShopPriceString(eItem.priceNum) + LSingleton<MCsv>.Instance.Str("Shop_Cash");
        FUILabel priceLabel = new FUILabel(panel.GameObj, priceStr, 10102315, new FVector2(155, 0), UIWidget.Pivot.Left);
        LUtil.UseVariable(priceLabel);

        ScrollGroup_Items.AddObject(panel.GameObj);
        return true;
    }

    /// <summary>
    /// The tab index is the last decimal digit of itemId minus 1; for example, 20012 gives 1. A
    /// last digit of 0 or above 3 falls outside 0..2, marks no tab and never matches curAvatarTag.
    /// </summary>
    bool CreateAvatarInfo(GameObject parent, Vector3 pos, EShopItem eItem)
    {
        int index = (int)eItem.itemId % 10 - 1;
        if(index >= 0 && index < avatarTagExist.Length) {
            avatarTagExist[index] = true;
        }
        // Items of other tabs are counted in avatarTagExist but get no row.
        if(curAvatarTag != index) {
            return false;
        }

        ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(eItem.itemId);
        ECsvAvatar csvAvatar = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(eItem.itemId);
        if (csvItem == null || csvAvatar == null)
        {
            return false;
        }
        FUIPanel panel = new FUIPanel(parent, "Item_" + eItem.index, 5004);
        panel.LocalScal = new UnityEngine.Vector3(780, 135);
        panel.LocalPosition = pos;

        // Clicking anywhere on a fashion row selects or deselects it through OnSelect.
        panel.AddCollider();
        panel.AddEvent(FEventType.OnClick, OnSelect, eItem);

        FUISprite sprite_Item = FUISprite.Create(panel.GameObj, csvItem.icon, new FVector2(-310, 0), UIWidget.Pivot.Center);
        sprite_Item.LocalScal = new Vector3(110, 110);
        if (eItem.tag != 0)
        {
            FUISprite sprite_Tag = FUISprite.Create(panel.GameObj, 1100 + (int)eItem.tag, new FVector2(-354, 25), UIWidget.Pivot.Center);
            LUtil.UseVariable(sprite_Tag);
        }

        // Created hidden on every rebuild; OnAvatarTag shows it again afterwards for the
        // remembered selection.
        Sprite_Selects[eItem.index] = FUISprite.Create(panel.GameObj, 14506, null, UIWidget.Pivot.Center);
        Sprite_Selects[eItem.index].LocalScal = new Vector3(780, 135);
        Sprite_Selects[eItem.index].Active = false;


        Label_ItemTitles[eItem.index] = new FUILabel(panel.GameObj, csvItem.name, 10101315, new FVector2(-245, 30), UIWidget.Pivot.Left);
        Label_ItemTitles[eItem.index].color = CPackage.GetItemColor(csvItem.color);

        //描述字段
        string str = string.Empty;
        // Lists up to four attributes and stops at the first zero value. A line break goes before
        // the third, and each value is right-aligned in 8 characters.
        for (int i = 0; i < 4; i++)
        {
            int value = csvAvatar["value" + i].ToInt();
            if (value == 0)
            {
                break;
            }
            if (i == 2) str += "\n\t";
            SCommon.Attr attr = (SCommon.Attr)csvAvatar["attr" + i].ToInt();
            str += LSingleton<MCsv>.Instance.Str(attr.ToString()) +":" + string.Format("{0,8}",value) + "  ";
        }
        FUILabel label_Desc = new FUILabel(panel.GameObj, str, 10102315, new FVector2(-245, -17), UIWidget.Pivot.Left);
        LUtil.UseVariable(label_Desc);


        FUISprite sprite_Price = FUISprite.Create(panel.GameObj, IcoByPriceType(eItem.priceType), new FVector2(154, 0), UIWidget.Pivot.Center);
        sprite_Price.LocalScal = new Vector3(32, 32);

        if (eItem.discount.Equals(0) || eItem.discount.Equals(1))
        {
            FUILabel label_ItemPrice = new FUILabel(panel.GameObj, eItem.priceNum.ToString(), 11101015, new FVector2(175, 0), UIWidget.Pivot.Left);
            LUtil.UseVariable(label_ItemPrice);
        }
        else    //限时折扣
        {
            FUILabel label_OldPrice = new FUILabel(panel.GameObj, eItem.priceNum.ToString(), 10102015, new FVector2(175, 0), UIWidget.Pivot.Left);

            FUISprite sprite_LinePrice = FUISprite.Create(panel.GameObj, 1110, new FVector2(label_OldPrice.LocalPosition.x + label_OldPrice.LocalScal.x * 0.5f, 0), UIWidget.Pivot.Center);
            sprite_LinePrice.LocalScal = new Vector3(label_OldPrice.LocalScal.x + 10, 2);

            FUISprite sprite_NewPriceIcon = FUISprite.Create(panel.GameObj, IcoByPriceType(eItem.priceType), new FVector2(sprite_Price.LocalPosition.x, label_OldPrice.LocalPosition.y - 30), UIWidget.Pivot.Center);
            sprite_NewPriceIcon.LocalScal = new Vector3(32, 32);

            uint newPriceNum = (uint)(eItem.priceNum * eItem.discount);
            newPriceNum = newPriceNum > 0 ? newPriceNum : 1;

            FUILabel label_NewPrice = new FUILabel(panel.GameObj, newPriceNum.ToString(), 11101015, new FVector2(label_OldPrice.LocalPosition.x, label_OldPrice.LocalPosition.y - 30), UIWidget.Pivot.Left);
            LUtil.UseVariable(label_NewPrice);

            FUISprite line = FUISprite.Create(panel.GameObj, 1100, new FVector2(200, 34.7f), UIWidget.Pivot.Center);
            line.LocalScal = new Vector3(65, 60, 1);
            LUtil.UseVariable(line);

            String str_discount = Math.Round(eItem.discount * 10, 1).ToString() + LSingleton<MCsv>.Instance.Str("Shop_Discount"); // 折扣数
            FUILabel label_Discount = new FUILabel(panel.GameObj, str_discount, 10102315, new FVector2(200, 44), UIWidget.Pivot.Center);
            LUtil.UseVariable(label_Discount);
        }

        //按钮
        
        FUIButton button_Buy = new FUIButton(panel.GameObj, 3073, LSingleton<MCsv>.Instance.Str("Shop_Buy"), 11111511);
        button_Buy.LocalPosition = new Vector3(312, 0, button_Buy.LocalPosition.z);
        button_Buy.AddEvent(FEventType.OnClick, OnBuy, eItem);
        button_Buy.Enable = true;
        // Already owned fashion items cannot be bought again, as well as those with no remaining
        // limit.
        if (eItem.limit == 0 || LSingleton<MFashion>.Instance.Have(eItem.itemId))
        {
            button_Buy.Enable = false;
        }
        Button_Buys[eItem.index] = button_Buy;

        ScrollGroup_Items.AddObject(panel.GameObj);
        return true;
    }

    /// <summary>
    /// The price icon id is an offset from 3021; for example, priceType 2 gives 3023.
    /// </summary>
    public static int IcoByPriceType(uint priceType)
    {
        return 3021 + (int)priceType;
    }

    //在选中变换贴图炎的时候重置贴图样式
    public void RefreshShop(MShop.Type shopId)
    {
        curShopType = shopId;
        foreach (KeyValuePair<MShop.Type, FUIButton> kv in Tags)
        {
            if (kv.Key == curShopType)
            {
                kv.Value.BackSprite.IconId = 3021;
            } else
            {
                kv.Value.BackSprite.IconId = 6027;
            }
        }
        bool isAvatarShop = curShopType == MShop.Type.Fashion;

        // The girl sprite shows outside the fashion shop and the avatar background only inside it.
        if(Sprite_Girl != null) {
            Sprite_Girl.Active = !isAvatarShop;
        }
        Sprite_AvatarBG.Active = isAvatarShop;
        for (int i = 0; i < Button_AvatarTags.Length; i++)
        {
            // Selections and bottom slots are reset on every switch, even when re-entering the
            // fashion shop.
            selectItems[i] = null;
            Button_AvatarTags[i].Active = isAvatarShop;
            selectAvatars[i].Active = false;
        }
        if (isAvatarShop)            //时装商店
        {
            // Auto-buy stays hidden until a selection gives nonzero combat in OnSelect or
            // OnSelectAvatar.
            Button_AutoBuy.Active = false;
            Sprite_Combat.Active = true;
            Font_Combat.Active = true;

            // Any old actor is despawned first so switching tabs repeatedly never leaves two
            // previews.
            if (eActor != null) { 
                AssetManager<ActorManager>.Instance.ReqDespawn(eActor); eActor = null; 
            }
            // A fresh actor copies the role, is scaled 1.4 and is spawned under the panel at the
            // left preview spot.
            eActor = new EActor(LSingleton<MRole>.Instance.eRole);
            eActor.avatar.scale *= 1.4f;
            AssetManager<ActorManager>.Instance.UISpawn(
                eActor, Panel_Items.transform, new Vector2(-555, -160), null);
            // Snapshot taken after spawning, so taking an item off returns to the role's current
            // look.
            eAvatar.Update(eActor.avatar);
        } else
        {
            Button_AutoBuy.Active = false;
            Sprite_Combat.Active = false;
            Sprite_CombatUp.Active = false;
            Font_Combat.Active = false;

            if (eActor != null) { 
                AssetManager<ActorManager>.Instance.ReqDespawn(eActor); eActor = null; 
            }
            for (int i = 0; i < selectItems.Length; i++)
            {
                selectItems[i] = null;
            }
        }
        // Runs last so the rows are built with the new curShopType and the cleared selections.
        RefreshItemList();
    }

    /// <summary>
    /// Updates one already built row after its data changes, without rebuilding the list.
    /// </summary>
    public void RefreshItem(EShopItem shopItem)
    {
        switch ((MShop.ItemType)shopItem.itemType)
        {
            case MShop.ItemType.Item: 
                // Item rows index Label_ItemDescs and Button_Buys directly, so the row must
                // already exist or the dictionary throws KeyNotFoundException.
                if (shopItem.limit < 0) {
                    Label_ItemDescs[shopItem.index].text = LSingleton<MCsv>.Instance.Str("Shop_MonthCard", shopItem.onceEx.ToString());
                    LUtil.UseVariable(Label_ItemDescs[shopItem.index]);
                } else {
                    Button_Buys[shopItem.index].Enable = false;
                    Label_ItemDescs[shopItem.index].text = LSingleton<MCsv>.Instance.Str("Shop_MonthCarding", shopItem.limit.ToString());
                }
                break;
            default: 
                // Other types only react when the limit reaches 0, and check first that a buy
                // button was stored for that index.
                if (shopItem.limit != -1)
                {
                    if (shopItem.limit == 0 && Button_Buys.ContainsKey(shopItem.index))
                    {
                        Button_Buys[shopItem.index].Enable = false;
                    }
                }
                break;
        }
    }

    //--------------------------------------------- item 功能 ---------------------------------------------
    void OnDarg(object obj, object arg, object d)
    {
        Vector2 vd = (Vector2)d;
        if(eActor != null && eActor.xform != null) {
            eActor.xform.Rotate(Vector3.up, -vd.x);
        }
    }
    /// <summary>
    /// Switches at once when MShop already holds this type's data; otherwise it only sends a
    /// request through CShop.
    /// </summary>
    void OnTag(object obj, object args, object backargs)
    {
        MShop.Type eId = (MShop.Type)args;
        if (LSingleton<MShop>.Instance.ContainsKey(eId))
        {
            RefreshShop(eId);
        } else
        {
            LSingleton<CShop>.Instance.ReqGet(eId);
        }
    }

    /// <summary>
    /// Changes the fashion tab. It hides the old tab's highlight, swaps the tab icons, rebuilds the
    /// rows, then highlights the new tab's remembered selection. Clicking the current tab does
    /// nothing.
    /// </summary>
    void OnAvatarTag(object obj, object args, object backargs)
    {
        int tag = (int)args;
        if(curAvatarTag == tag) return;

        if(selectItems[curAvatarTag] != null) {
            EShopItem eItem = selectItems[curAvatarTag];
            Sprite_Selects[eItem.index].Active = false;
        }
        curAvatarTag = tag;
        for (int i = 0; i < Button_AvatarTags.Length; i++)
        {
            int iconId = i == curAvatarTag ? 3217 : 3218;
            Button_AvatarTags[i].BottomSprite.IconId = iconId;
        }
        RefreshItemList();

        // Needed because the rebuild recreated every highlight sprite hidden.
        if(selectItems[curAvatarTag] != null) {
            EShopItem eItem = selectItems[curAvatarTag];
            Sprite_Selects[eItem.index].Active = true;
        }
    }

    /// <summary>
    /// Removes the item chosen in one bottom slot, restores its parts and clears its highlight if
    /// that tab is visible. It then recomputes combat and shows auto-buy only when combat is
    /// nonzero.
    /// </summary>
    void OnSelectAvatar(object obj, object args, object backargs)
    {
        int tag = (int)args;
        if(selectItems[tag] != null) {
            ECsvAvatar csvAvatar = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(selectItems[tag].itemId);
            UpdateAvatar(csvAvatar, false);

			selectAvatars[tag].Active = false;
            if(tag == curAvatarTag) {
                if (selectItems[curAvatarTag] != null)
                    Sprite_Selects[selectItems[curAvatarTag].index].Active = false;
            }

            selectItems[tag] = null;
		} 

		int combat = SelectCombat();
		Button_AutoBuy.Active = combat != 0;

        // Pushes the changed part ids to the spawned actor; UpdateAvatar only edits the data.
        AssetManager<ActorManager>.Instance.UpdateAvatar(eActor);
    }

    /// <summary>
    /// Sums combat power over selected items the player does not own and shows it in Font_Combat.
    /// The up-arrow is shown only when the sum is positive.
    /// </summary>
    int SelectCombat()
    {
        int combat = 0;
        for (int i = 0; i < selectItems.Length; i++)
        {
            if (selectItems[i] != null && !LSingleton<MFashion>.Instance.Have(selectItems[i].itemId))
            {
                ECsvAvatar csvAvatar = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(selectItems[i].itemId);
                if(csvAvatar != null) {
                    // The array is indexed by attribute id, so every attr id in the avatar table
                    // must be below 17.
                    float[] value = new float[17];
                    for (int n = 0; n < 4; n++)
                    {
                        int attrValue = csvAvatar["value" + n].ToInt();
                        if (attrValue == 0)
                            break;
                        value[csvAvatar["attr" + n].ToInt()] = attrValue;
                    }
                    combat += SCommon.CalcCombat((SCommon.Career)LSingleton<MRole>.Instance.eRole.career, value);
                }
            }
        }
        String str_Combat = combat.ToString();
        Font_Combat.Content = str_Combat;

        if (combat > 0)
        {
            Vector3 combatPos = Font_Combat.LocalPosition;
            // The arrow sits right of the digits at x = fontX + length × 22.5 + 20; for example,
            // "350" gives -468 + 67.5 + 20 = -380.5.
            Sprite_CombatUp.SetVector2Pos(combatPos.x + str_Combat.Length * 22.5f + 20, combatPos.y);
            Sprite_CombatUp.Active = true;
        } else
        {
            Sprite_CombatUp.Active = false;
        }

        return combat;
    }

    /// <summary>
    /// Putting on copies each nonzero part id from the table. Taking off restores only those same
    /// parts from the eAvatar snapshot, leaving parts from other tabs in place.
    /// </summary>
    void UpdateAvatar(ECsvAvatar csvAvatar, bool isPutOn)
    {
        if(isPutOn) {
            if (csvAvatar.head != 0) {
                eActor.avatar.Head.id = csvAvatar.head;
            }
            if (csvAvatar.body != 0) {
                eActor.avatar.Body.id = csvAvatar.body;
            }
            if (csvAvatar.righthand != 0) {
                eActor.avatar.RWeapon.id = csvAvatar.righthand;                
            }
            if (csvAvatar.lefthand != 0)
            {
                eActor.avatar.LWeapon.id = csvAvatar.lefthand;
            }
        } else {
            if (csvAvatar.head != 0) {
                eActor.avatar.Head.id = eAvatar.Head.id;
            }
            if (csvAvatar.body != 0) {
                eActor.avatar.Body.id = eAvatar.Body.id;
            }
            if (csvAvatar.righthand != 0) {
                eActor.avatar.RWeapon.id = eAvatar.RWeapon.id;                
            }
            if (csvAvatar.lefthand != 0)
            {
                eActor.avatar.LWeapon.id = eAvatar.LWeapon.id;
            }
        }
    }

    /// <summary>
    /// Toggles a fashion row for the current tab. Clicking the selected row takes it off; clicking
    /// another moves the highlight, fills the bottom slot with its name and puts it on.
    /// </summary>
    void OnSelect(object obj, object args, object backargs)
    {
        EShopItem eItem = (EShopItem)args;
        ECsvAvatar csvAvatar = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(eItem.itemId);

        if (selectItems[curAvatarTag] == eItem)
        {
            Sprite_Selects[eItem.index].Active = false;
            selectItems[curAvatarTag] = null;
            selectAvatars[curAvatarTag].Active = false;
            UpdateAvatar(csvAvatar, false);
        }
        else
        {
            if (selectItems[curAvatarTag] != null)
                Sprite_Selects[selectItems[curAvatarTag].index].Active = false;

            Sprite_Selects[eItem.index].Active = true;
            selectItems[curAvatarTag] = eItem;
            selectAvatars[curAvatarTag].Active = true;
            UpdateAvatar(csvAvatar, true);

			ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(eItem.itemId);
			selectAvatars[curAvatarTag].Label.text = csvItem.name;
        }
        // Combat and auto-buy visibility are recomputed after either branch.
        Button_AutoBuy.Active = SelectCombat() != 0;

        AssetManager<ActorManager>.Instance.UpdateAvatar(eActor);
    }

    /// <summary>
    /// Opens the purchase confirmation only when VipNeed finds the VIP level high enough.
    /// </summary>
    void OnBuy(object obj, object args, object backargs)
    {
        EShopItem eItem = (EShopItem)args;
        if (VipNeed(eItem)) {} else
        UIShopConfirm.Instance.Open(eItem);
    }

    /// <summary>
    /// Compares with mRealLv; the row badge in CreateItemInfo uses mLv. When the level is too low
    /// it shows a message box and returns true to stop the purchase.
    /// </summary>
    bool VipNeed(EShopItem item)
    {
        if (item.vip <= LSingleton<MVip>.Instance.mRealLv) { return false; }
        string titleCont = LSingleton<MCsv>.Instance.Str("cost_judge_vipA");                //提示框标题
        string contA = LSingleton<MCsv>.Instance.Str("cost_judge_vip");                 //提示框内容
        string contB = LSingleton<MCsv>.Instance.Str("cost_judge_diamondB");                //提示框第二段内容
        ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(contA, OnVipNeedPress, null, titleCont, contB, 0); 
        return true;
    }

    static void OnVipNeedPress(object obj, object arg, object isPress)
    {
        // A false press value sends the recharge request through CShop.
        if (!(bool)isPress) { LSingleton<CShop>.Instance.ReqGetRecharge(); }    //前往充值
    }

    /// <summary>
    /// Buys every selected fashion item not yet owned in one confirmation; nothing opens when the
    /// list is empty.
    /// </summary>
    void OnAutoBuy(object obj, object args, object backargs)
    {
        List<EShopItem> itemList = new List<EShopItem>();
        foreach (EShopItem selItem in selectItems)
        {
            if (selItem != null && !LSingleton<MFashion>.Instance.Have(selItem.itemId))
            {
                itemList.Add(selItem);
            }
        }
        if (itemList.Count > 0)
            UIShopConfirm.Instance.Open(itemList.ToArray());
    }

    /// <summary>
    /// On press it plays the button animation and a 3.5-second loading overlay. On release it
    /// requests an order unless the same key was requested within 3 seconds.
    /// </summary>
    void OnCharge(object obj, object args, object backargs)
    {
        if ((bool)backargs)
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, 7);
            LSingleton<UIMomentLoad>.Instance.Create(3.5f);
        } else
        {
            LUtil.UseVariable(chargeTime);
            uint dicIndex = (uint)args;
            float btnTime;
            if (!chargeTime.TryGetValue(dicIndex, out btnTime))
                btnTime = 0;
            // For example, a request at 10 s blocks clicks at 12 s and at exactly 13 s, while a
            // click at 13.5 s sends a new one.
            if (btnTime == 0 || Time.time - btnTime > 3)     //上次点击充值超过3s，重新浏览充值
            {
                Dictionary<uint, EShopItem> dicShopItem = LSingleton<MShop>.Instance.Get(curShopType);
                // The row's title text goes with the order request.
                LSingleton<CShop>.Instance.ReqGetOrderId(dicShopItem[dicIndex], Label_ItemTitles[dicShopItem[dicIndex].index].text);
                btnTime = Time.time;
                chargeTime[dicIndex] = btnTime;
            }
        }
    }

    /// <summary>
    /// Closes on release, marking the close as the player's; on press it only plays the button
    /// animation.
    /// </summary>
    void OnClose(object obj, object arg, object isPress)
    {
        if (!(bool)isPress) {
            mIsPlayerClose = true;
            DestoryUI();
            return;
        }
        FUITool.UIAnimation(((FUIButton)obj).transform, 7);
    }
}
