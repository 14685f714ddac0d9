/*
 * Shows a tooltip for a gem. It draws the icon, name, owned amount, attributes from the equipment
 * table and the access text. With mIsInlay true it offers Combine (handing off to
 * UIEquipmentStoneMerge) and Inlay; otherwise it offers Upgrade and Erase for the stone in an
 * equipment slot. The item and stone index fields are reduced modulo 100000000 to get the GUIDs
 * that CPackage.FindItem and CEquipment take. Erase and Upgrade go through a hint window whose
 * callback receives a bool backarg; true returns without acting.
 */
using CYDATO;

using UnityEngine;

public class UIEquipmentStoneTip : TipsSingleton<UIEquipmentStoneTip>
{
    EItem mItem;
    /// <summary>
    /// Raw indices as given by the caller; the handlers strip everything above 100000000 to get
    /// GUIDs. mInlaySlotIndex is the key into the equipment's holes.
    /// </summary>
    int mInlayItemIndex, mInlayStoneIndex, mInlaySlotIndex;
    bool mIsInlay;

    /// <summary>
    /// Stores the mode and indices before the base CreateUI runs, because OnCreateUI and the click
    /// handlers read them.
    /// </summary>
    public void CreateUI(bool isInlay, EItem _item, int _itemIndex, int _stoneIndex, int _slotIndex)
    {
        mIsInlay = isInlay;
        mItem = _item;
        mInlayItemIndex = _itemIndex;
        mInlayStoneIndex = _stoneIndex;
        mInlaySlotIndex = _slotIndex;

        CreateUI();
    }

    protected override void OnCreateUI()
    {
        Vector3 v3 = FUITool.GetScreenScal();
        FUISprite mainSprite = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(v3.x, v3.y, 0, 0));
        mainSprite.Alpha = 0.7f;

        // 窗口背景
        FUI.SpriteWithId(WindowParent, 5016, UIWidget.Pivot.TopLeft, new FVector4(534, 384, 0, 52.8f));

        ECsvItem dItem = null;
        // The type needs both an item row and an equipment row; if either is missing, only the
        // backdrop and panel are drawn.
        if(!LSingleton<MCsv>.Instance.TryGetValue((uint)mItem.typeId,out dItem))
            return;
        ECsvEquipment dItemEmt = null;
        if (!LSingleton<MCsv>.Instance.TryGetValue((uint)mItem.typeId,out dItemEmt))
            return;

        // 图片标名
        FUI.TwoSpriteButtonWidthId(WindowParent, SCommon.EQUIPMENT_BOTTOM[dItem.color - 1], dItem.icon, new FVector4(0, 0, -145f, 154));
        new FUILabel(WindowParent, dItem.name, 10102315, new FVector2(-78, 197), UIWidget.Pivot.Center);

        new FUILabel(WindowParent, string.Format("[10101815]{0}[-] : [10102315]{1}[-]",
                         LSingleton<MCsv>.Instance.Str("ItemAmount"), mItem.amount.ToString())
                         , 10101815, new FVector2(-78, 155), UIWidget.Pivot.Center);


        // 属性列表
        for(int i = 0; i < dItemEmt.b_num;++i)
        {
            string fb_type, fb_value;
            fb_type = "b_type" + (i+1);
            fb_value = "b_value" + (i+1);
            SCommon.Attr dType = (SCommon.Attr)dItemEmt[fb_type].ToInt();
            int nValue = dItemEmt[fb_value].ToInt32();
            string strname=LSingleton<MCsv>.Instance.Str(dType.ToString());

            FUILabel ft = new FUILabel(WindowParent, strname + " : ", 10101815, new FVector2(-78 + i * 150, 117), UIWidget.Pivot.Center);
            new FUILabel(WindowParent, "+" + nValue.ToString(), 10102315, new FVector2(ft.LocalPosition.x + ft.LocalScal.x, ft.LocalPosition.y), UIWidget.Pivot.Center);

        }
        
        // 装备描述
        FUI.SpriteWithId(WindowParent, 5008, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, 75));
        FUI.SpriteWithId(WindowParent, 5008, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, -8));

        new FUILabel(WindowParent, dItem.access, 10102015, new FVector2(0, 33), UIWidget.Pivot.TopLeft);

        if (mIsInlay)
        {
            // 合成宝石
            FUIButton btnCombine = new FUIButton(WindowParent, 3072, 
                LSingleton<MCsv>.Instance.Str("compoundBtn"), 12101612);
            btnCombine.BackSprite.LocalScal = new Vector3(135, 68, 1);
            btnCombine.SetVector2Pos(-100, -64);
            btnCombine.AddEvent(FEventType.OnClick, OnCombine);

            // 镶嵌宝石:把宝石镶嵌到装备槽上
            FUIButton btnInlay = new FUIButton(WindowParent, 3072,
                LSingleton<MCsv>.Instance.Str("inlay"), 12101612);
            btnInlay.BackSprite.LocalScal = new Vector3(135, 68, 1);
            btnInlay.SetVector2Pos(100, -64);
            btnInlay.AddEvent(FEventType.OnClick, OnInlay);
        }
        else
        {
            FUIButton btnInlay = new FUIButton(WindowParent, 3072,
                LSingleton<MCsv>.Instance.Str("upLevel"), 12101612);
            btnInlay.BackSprite.LocalScal = new Vector3(135, 68, 1);
            btnInlay.SetVector2Pos(-100, -64);
            btnInlay.AddEvent(FEventType.OnClick, OnUpgrade);

            FUIButton btnErase = new FUIButton(WindowParent, 3072,
                 LSingleton<MCsv>.Instance.Str("chaixieBaoshi"), 12101612);
            btnErase.BackSprite.LocalScal = new Vector3(135, 68, 1);
            btnErase.SetVector2Pos(100, -64);
            btnErase.AddEvent(FEventType.OnClick, OnErase);
        }

                
    }



    void OnInlay(object obj, object args, object backarg)
    {
        // Keeps the remainder modulo 100000000; for example, 312345678 gives 12345678.
        int itemGUID = mInlayItemIndex - mInlayItemIndex / 100000000 * 100000000;
        int stoneGUID = mInlayStoneIndex - mInlayStoneIndex / 100000000 * 100000000;

        EItem itemBase = LSingleton<CPackage>.Instance.FindItem(itemGUID);
        EItem stoneBase = LSingleton<CPackage>.Instance.FindItem(stoneGUID);

        // The checks run in order (equipment missing, slot 0, slot occupied, stone missing,
        // attack-part mismatch, repeated attribute), and the first one that fails shows its
        // message and stops the inlay.
        if (itemBase == null)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                LSingleton<MCsv>.Instance.Str("inlay_error_tips1"), true, 1.5f);
            return;
        }

        if (mInlaySlotIndex == 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                LSingleton<MCsv>.Instance.Str("inlay_error_tips2"), true, 1.5f);
            return;
        }

        // Any nonzero stone ID stored under the slot means the slot is occupied.
        if (itemBase.holes[mInlaySlotIndex] != 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                LSingleton<MCsv>.Instance.Str("inlay_error_tips3"), true, 1.5f);
            return;
        }

        if (stoneBase == null)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                LSingleton<MCsv>.Instance.Str("inlay_error_tips4"), true, 1.5f);
            return;
        }

        if (SCommon.IsAttackPart(itemBase.typeId) != SCommon.IsAttackPart(stoneBase.typeId))
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                LSingleton<MCsv>.Instance.Str("inlay_error_tips5"), true, 1.5f);
            return;
        }

        // 1到4孔检查
        if(mInlaySlotIndex <= 4)
        {
            // 孔之间属性不能相同
            for (int i = 1; i <= 4; ++i)
            {
                int stoneid = 0;
                if (itemBase.holes.TryGetValue(i, out stoneid))
                
                {
                    if (LSingleton<CEquipment>.Instance.GetStoneAttr(stoneid) == LSingleton<CEquipment>.Instance.GetStoneAttr(stoneBase.typeId))
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                           LSingleton<MCsv>.Instance.Str("inlay_error_tips7"), true, 1.5f);
                        return;
                    }
                }
            }
        }
        // The window closes only after the inlay request is sent; every failed check leaves it
        // open.
        LSingleton<CEquipment>.Instance.Inlay(itemGUID, mInlaySlotIndex, stoneGUID);
        DestoryUI();
    }

    void OnErase(object obj, object args, object backarg)
    {
        int itemGUID = mInlayItemIndex - mInlayItemIndex / 100000000 * 100000000;
        EItem itemBase = LSingleton<CPackage>.Instance.FindItem(itemGUID);
        // Reads the stone ID stored in the selected slot of the equipment.
        int stoneid = itemBase.holes[mInlaySlotIndex];
        int stonelevel = LSingleton<CEquipment>.Instance.GetStoneLevel(stoneid);
        // The cost row is 40000 plus the stone's level; level 3 reads row 40003.
        uint tableindex = (uint)(40000 + stonelevel);
        ECsvMakingUse csvMaking = LSingleton<MCsv>.Instance.Get<ECsvMakingUse>(tableindex);

        int money = csvMaking.res_value;
        // Passes the cost and the equipment GUID as an int array to OnSureErase.
        ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow
            (LSingleton<MCsv>.Instance.Str("erase_tips", new string[]{ money.ToString() }),
            OnSureErase, new int[]{money,itemGUID});
    }
    void OnSureErase(object obj, object args, object backarg)
    {
        // A true backarg returns without erasing.
        if ((bool)backarg)
            return;

        int[] data = args as int[];
        int myMoney = data[0];
        int itemGUID = data[1];
        // Too little gold returns here, leaving the tooltip open.
        if (!SCommon.MoneyCostEnough(SCommon.Money.gold, myMoney))
        {
            return;
        }
        LSingleton<CEquipment>.Instance.Erase(itemGUID, mInlaySlotIndex);
        DestoryUI();
    }
    void OnCombine(object obj, object args, object backarg)
    {
        DestoryUI();
        // Opens the merge window for this stone type, with the stripped stone index as its slot;
        // track-down stays at its default of false.
        TipsSingleton<UIEquipmentStoneMerge>.Instance.CreateUI((uint)mItem.typeId, mInlayStoneIndex - mInlayStoneIndex / 100000000 * 100000000);
    }


    void OnUpgrade(object obj, object args, object backarg)
    {
        uint preUintId = (uint)mItem.typeId;
        // The next level is typeId+1, and it is valid only when that row's first material is this
        // type; otherwise the box says the stone is at its highest level.
        uint uintId = (uint)(mItem.typeId + 1);
        
        ECsvMakingUse tableUse = null;
        if (LSingleton<MCsv>.Instance.TryGetValue(uintId, out tableUse) && tableUse.m1 == mItem.typeId)
        {
            // Adds one to the owned count; for example, owning 2 with 3 needed gives 3 ≤ 3, so the
            // count is shown in the first color and no shortage text is made.
            int count = LSingleton<CPackage>.Instance.GetItemNum(tableUse.m1) + 1;
            int costStoneCount = tableUse.m_value1;
            int costMoney = tableUse.res_value;
            //money
            if (!SCommon.MoneyCostEnough(SCommon.Money.gold, costMoney))
            {
                return;
            }
            else
            {
                ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>(preUintId);
                string strInfo = "";


                string strgold = "[10111010]" + costMoney + "[-]";
                string strstoneup;

                // A shortage recolors the count and puts the item name plus a text string into
                // strInfo. OnSureUpgrade later shows strInfo instead of upgrading.
                if (costStoneCount <= count)
                {
                    strstoneup = "[10111010]" + costStoneCount;
                }
                else
                {
                    strstoneup = "[10111310]" + costStoneCount;
                    if (strInfo != "")
                        strInfo += ",";
                    strInfo += item.name + LSingleton<MCsv>.Instance.Str("PartnerWeapon3");
                }

                string strInfomation = LSingleton<MCsv>.Instance.Str("stone_upgrade_tip", new string[]{ strstoneup, (item.name + "[-]"), strgold });
                ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow
                    (strInfomation
                    ,OnSureUpgrade,strInfo );
            }
        }
        
        else
        {
            ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("stone_highest_level")
                 , null, null);
        }
    }

    /// <summary>
    /// A true backarg returns with the tooltip still open. Otherwise the tooltip closes, and a
    /// non-empty shortage text is shown as an error instead of sending StoneUpgrade for the
    /// equipment GUID and slot.
    /// </summary>
    void OnSureUpgrade(object obj, object args, object backarg)
    {
        if ((bool)backarg)
            return;

        DestoryUI();

        string str = args as string;
        if (str != "")
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(str, true, 1.5f);
            return;
        }

        int itemGUID = mInlayItemIndex - mInlayItemIndex / 100000000 * 100000000;
        LSingleton<CEquipment>.Instance.StoneUpgrade(itemGUID, mInlaySlotIndex);
    }
}
