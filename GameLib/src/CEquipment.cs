/*
 * Client-side logic for equipment upgrades, stone inlay and merging, suits and fashion. Request
 * methods run local checks against CSV rows, currency and the package, then send a message through
 * CGateServer. The matching On* handlers apply the server's reply to the model singletons
 * (CPackage, MRole, MSuit, MFashion) and refresh the open UI. Register must bind the response ids
 * before any reply can reach a handler. Forge and OnForge share iCsvMakingUseForgeID: the request
 * stores a CSV row id and the reply reads it and clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SoulProtocol;
using LitJson;

public class CEquipment : LSingleton<CEquipment>
{
    /// <summary>
    /// Binds each response id to its handler. A new request/reply pair needs its own line here, or
    /// its On* method is never reached. RSP_ERROR_CODE is routed to OnErrorMsg, which only shows
    /// negative codes.
    /// </summary>
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_EQUIPMENT_STARUP, OnStarup);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_EQUIPMENT_INLAY, OnInlay);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_EQUIPMENT_ERASE, OnErase);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_EQUIPMENT_FORGE, OnForge);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_EQUIPMENT_REFINE, OnRefine);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_EQUIPMENT_PRODUCT, OnProduct);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_EQUIPMENT_ADVANCE, OnAdvance);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_EQUIPMENT_STONE_UPGRADE, OnStoneUpgrade);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_EQUIPMENT_UPDATE_SUIT, OnUpdateSuit);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_EQUIPMENT_UPDATE_MODEL, OnUpdateModel);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_EQUIPMENT_SUITPUTON, OnPutOnSuit);          
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_FASHION_INFO, OnFashionInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_FASHION_PUTON, OnFashionPuton);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_FASHION_Buy, OnFashionBuy);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_FASHION_Rotate, OnFashionRotate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_FASHION_RESET, OnFashionReset);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_DRESS_INFO, OnDressInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_CHIPCHOOSE_INFO, OnChipChooseMsg);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_ERROR_CODE, OnErrorMsg);
    }

    /// <summary>
    /// Chooses the branch in Product: equip produces an item by its item-table id, and stone merges
    /// stones taken from a package position.
    /// </summary>
    public enum ProductType 
    {
        equip,
        stone,
    }

    /// <summary>
    /// The numeric value is sent as the owner field (role = 0, partner = 1), and OnStarup tests the
    /// reply's owner against 0. Role and Partner are aliases with the same values, so either
    /// spelling compares equal.
    /// </summary>
    public enum ItemOwner 
    {
        role,
        partner,
        Role = role, Partner = partner, // UIEquipment's names
    }

    /// <summary>
    /// For the role, pos is a package position; for the partner, it indexes ePartner.weapons. The
    /// request is sent only after the level cap, the CSV row, the gold and every material pass. Any
    /// failure shows a tip and returns without touching state.
    /// </summary>
    public void Starup(int pos, ItemOwner owner = ItemOwner.role)
    {
        EItem item;
        if (owner == ItemOwner.role)
        {
            item = LSingleton<CPackage>.Instance.FindItem(pos);
            // The star level must stay below the owner's level. For example, with the actor at
            // level 30, an item at level 29 may upgrade once, and an item at level 30 is refused.
            if (item.level >= LSingleton<MRole>.Instance.eActor.level) 
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                    LSingleton<MCsv>.Instance.Str("EquipmentText5"),true);
                return;
            }
        }
        else
        {
            item = LSingleton<MRole>.Instance.ePartner.weapons[pos];
            if (item.level >= LSingleton<MRole>.Instance.ePartner.level)
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                    LSingleton<MCsv>.Instance.Str("EquipmentText6"), true);
                return;
            }
        }

        // The row is keyed by the next star level. Role equipment at level 5 reads row 10006, and
        // partner equipment at level 5 reads row 20006.
        int csvMakingUseID = item.level + 10000 + 1;
        if (SCommon.IsPartnerEquipment(item.typeId))
        {
            csvMakingUseID = item.level + 20000 + 1;
        }
        ECsvMakingUse csv = LSingleton<MCsv>.Instance.Get<ECsvMakingUse>((uint)csvMakingUseID);
        // A missing row is treated as the star level cap for this item.
        if (csv == null)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                LSingleton<MCsv>.Instance.Str("staruplvl_limited"), true);
            return;
        }
        int gold_cost = csv.res_value;
        // Nothing is shown from this method when gold is short; any message comes from
        // MoneyCostEnough.
        if (!SCommon.MoneyCostEnough(SCommon.Money.gold, gold_cost))
        {
            return;
        }
        int cost_num = csv.m_count;
        // Material columns come in pairs m1/m_value1 … mN/m_valueN, with N = m_count. With m_count
        // 2, the loop checks m1 and m2, and the first shortfall stops with that material's name.
        for (int i = 0; i < cost_num; i++)
        {
            int cost_id = csv["m" + (i + 1).ToString()].ToInt();
            int cost_item_num = csv["m_value" + (i + 1).ToString()].ToInt();
            string cost_name = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)cost_id).name;
            if (LSingleton<CPackage>.Instance.GetItemNum(cost_id) < cost_item_num)
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
          string.Format(LSingleton<MCsv>.Instance.Str("error_starup_cost"), cost_name), true);
                return; 
            }
        }

        // Only the request is sent here; the item's level and holes change when OnStarup handles
        // the reply.
        StarupReq req = new StarupReq();
        req.pos = pos;
        req.owner = (int)owner;
        LSingleton<CGateServer>.Instance.RequestT<StarupReq>(req, SMsgDefine.MSG_EQUIP_STARUP);
    }

    /// <summary>
    /// owner 0 is the role package, and anything else is the partner's weapon slot. Only role items
    /// have their holes rebuilt. Both kinds then take the new level, recompute combat and notify
    /// the UI and the ability popup.
    /// </summary>
    public void OnStarup(byte[] bytes)
    {
        StarupMsg msg = ProtobufNet.Deserialize<StarupMsg>(bytes);
        int pos = msg.pos;
        int owner = msg.owner;
        int level = msg.level;
        EItem item;
        if (owner == 0)
        {
            item = LSingleton<CPackage>.Instance.FindItem(pos);
            if (item != null)
            {
                // Clearing before refilling drops any hole that the reply no longer lists.
                item.holes.Clear();
                foreach (StarupMsg.Hole h in msg.holes)
                {
                    item.holes[h.index] = h.id;
                }
            }
            else 
            {
                LUtil.LogError("role item is null:" + pos);
                return;
            }
        }
        else
        {
            item = LSingleton<MRole>.Instance.ePartner.weapons[pos];
            if (item == null)
            {
                LUtil.LogError("ePartner item is null:" + pos);
                return;
            }
        }

        // The level must be set before ReCalcEquipmentCombat, because the combat value scales with
        // item.level.
        item.level = level;
        ReCalcEquipmentCombat(item);

        CYDATO.UISingleton<UIEquipment>.Instance.RefreshStarup(item, true);
        LSingleton<MUpAblity>.Instance.PushInfo(MUpAblity.UpAblityType.StarUp, item);
    }

    public void OnBuyStarupStone(object obj, object args, object backargs)
    { 
    }

    #region Tip
    /// <summary>
    /// Keeps the last decimal digit, e.g. 12345 gives 5. For non-negative ids this is id % 10.
    /// </summary>
    public int GetStoneLevel(int id)
    {
        int level = id - (id / 10) * 10;
        return level;
    }
    /// <summary>
    /// Keeps the lowest seven digits, then drops five more, leaving the sixth and seventh digits
    /// from the right. For example, 123456789 gives 3456789, which gives 34.
    /// </summary>
    public int GetStoneAttr(int id)
    {
        int type = id - (id / 10000000) * 10000000;
        type = type / 100000; 
        return type;
    }
    #endregion

    /// <summary>
    /// pos is the equipment's package position, index is the hole, and stonePos is the stone's
    /// package position. No local checks are made before sending.
    /// </summary>
    public void Inlay(int pos, int index, int stonePos)
    {
        InlayReq req = new InlayReq();
        req.pos = pos;
        req.index = index;
        req.stone = stonePos;
 
        LSingleton<CGateServer>.Instance.RequestT<InlayReq>(req, SMsgDefine.MSG_EQUIP_INLAY);
    }

    /// <summary>
    /// Unlike OnErase, the holes are not cleared; only the listed holes are overwritten. inlayIndex
    /// ends as the last hole whose id changed, or -1 when none changed, and that hole is passed to
    /// the UI.
    /// </summary>
    public void OnInlay(byte[] bytes)
    {
        InlayMsg msg = ProtobufNet.Deserialize<InlayMsg>(bytes);
        int pos = msg.pos;
        EItem item = LSingleton<CPackage>.Instance.FindItem(pos);
        int inlayIndex = -1;
        foreach (InlayMsg.Hole h in msg.holes)
        {
            int oldid = item.holes[h.index];
            if (oldid != h.id)
            {
                inlayIndex = h.index;
            }
            item.holes[h.index] = h.id;
        }
        CYDATO.UISingleton<UIEquipment>.Instance.RefreshInlay(item, inlayIndex);
        CYDATO.UISingleton<UIEquipment>.Instance.RefreshInlayStoneGroup();

        LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.EQUIP_UPGRADE);
    }

    public void Erase(int pos, int index)
    {
        EraseReq req = new EraseReq();
        req.pos = pos;
        req.index = index;
        LSingleton<CGateServer>.Instance.RequestT<EraseReq>(req, SMsgDefine.MSG_EQUIP_ERASE);
    }

    /// <summary>
    /// The reply carries the full hole set, so holes are cleared and rebuilt. -1 is passed because
    /// no single hole is marked as changed.
    /// </summary>
    public void OnErase(byte[] bytes)
    {
        EraseMsg msg = ProtobufNet.Deserialize<EraseMsg>(bytes);
        int pos = msg.pos;
        EItem item = LSingleton<CPackage>.Instance.FindItem(pos);
        item.holes.Clear();
        foreach (EraseMsg.Hole h in msg.holes)
        {
            item.holes[h.index] = h.id;
        }
        CYDATO.UISingleton<UIEquipment>.Instance.RefreshInlay(item, -1);
        CYDATO.UISingleton<UIEquipment>.Instance.RefreshInlayStoneGroup();
    }

    /// <summary>
    /// Sends the equipment position and the hole whose stone is upgraded; the result arrives in
    /// OnStoneUpgrade.
    /// </summary>
    public void StoneUpgrade(int pos, int index)
    { 
        StoneUpgradeReq req = new StoneUpgradeReq();
        req.pos = pos;
        req.index = index;
        LSingleton<CGateServer>.Instance.RequestT<StoneUpgradeReq>(req, SMsgDefine.MSG_STONE_UPGRADE);
    }

    /// <summary>
    /// Same merge as OnInlay: listed holes are overwritten in place, and the last changed index
    /// goes to the UI. No sound is played here.
    /// </summary>
    public void OnStoneUpgrade(byte[] bytes)
    {
        StoneUpgradeMsg msg = ProtobufNet.Deserialize<StoneUpgradeMsg>(bytes);
        int pos = msg.pos;
        EItem item = LSingleton<CPackage>.Instance.FindItem(pos);
        int inlayIndex = -1;
        foreach (StoneUpgradeMsg.Hole h in msg.holes)
        {
            int oldid = item.holes[h.index];
            if (oldid != h.id)
            {
                inlayIndex = h.index;
            }
            item.holes[h.index] = h.id;
        }
        CYDATO.UISingleton<UIEquipment>.Instance.RefreshInlay(item, inlayIndex);
        CYDATO.UISingleton<UIEquipment>.Instance.RefreshInlayStoneGroup();
    }

    /// <summary>
    /// The CSV making-use row id remembered between Forge and OnForge; 0 means no feedback tip. It
    /// holds a single value, so a second Forge before the first reply replaces it.
    /// </summary>
    private uint iCsvMakingUseForgeID = 0;
    /// <summary>
    /// csvMakingUseID is optional. When it is non-zero, OnForge shows the row's feedback reward
    /// after the reply.
    /// </summary>
    public void Forge(int pos, ItemOwner owner = ItemOwner.role, uint csvMakingUseID = 0)
    {
        ForgeReq req = new ForgeReq();
        req.pos = pos;
        req.owner = (int)owner;
        LSingleton<CGateServer>.Instance.RequestT<ForgeReq>(req, SMsgDefine.MSG_EQUIP_FORGE);
        iCsvMakingUseForgeID = csvMakingUseID;
    }

    /// <summary>
    /// The item source is chosen by position, not owner: positions below 4 index the partner's
    /// weapons, and the rest are looked up in the package.
    /// </summary>
    public void OnForge(byte[] bytes)
    {
        ForgeMsg msg = ProtobufNet.Deserialize<ForgeMsg>(bytes);
        EItem item = null;
        if (msg.pos < 4)
        {
            item = LSingleton<MRole>.Instance.ePartner.weapons[msg.pos];
        }
        else
            item = LSingleton<CPackage>.Instance.FindItem(msg.pos);

        CYDATO.UISingleton<UIEquipment>.Instance.RefreshForge(item, true);
        CYDATO.UISingleton<UIEquipment>.Instance.RefreshForgeGroup();

        LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.EQUIP_HIT);

        // feedback is read as an object with "id" (an item-table id) and "num". The tip names the
        // item and the count. The field is then reset, so later forge replies show no tip.
        if (iCsvMakingUseForgeID != 0)
        {
            ECsvMakingUse csv = LSingleton<MCsv>.Instance.Get<ECsvMakingUse>(iCsvMakingUseForgeID);
            if (csv.feedback != null)
            {
                ECsvItem itemCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>(csv.feedback["id"].ToUInt32());
                string str = LSingleton<MCsv>.Instance.Str("forge_feedback_success", csv.feedback["num"].ToString(), itemCsv.name);
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(str, false);
            }
            iCsvMakingUseForgeID = 0;
        }
        LSingleton<MUpAblity>.Instance.PushInfo(MUpAblity.UpAblityType.Forge, item);
    }

    /// <summary>
    /// Sends without local checks; owner is cast to its numeric value as in Starup.
    /// </summary>
    public void Refine(int pos, ItemOwner owner = ItemOwner.role)
    {
        RefineReq req = new RefineReq();
        req.pos = pos;
        req.owner = (int)owner;
        LSingleton<CGateServer>.Instance.RequestT<RefineReq>(req, SMsgDefine.MSG_EQUIP_REFINE);
    }

    /// <summary>
    /// The item is always looked up in the package by position, whatever owner the request used.
    /// </summary>
    public void OnRefine(byte[] bytes)
    {
        RefineMsg msg = ProtobufNet.Deserialize<RefineMsg>(bytes);
        int pos = msg.pos;
        EItem item = LSingleton<CPackage>.Instance.FindItem(pos);

        CYDATO.UISingleton<UIEquipment>.Instance.RefreshRefine(item, true);
        CYDATO.UISingleton<UIEquipment>.Instance.RefreshRefineGroup();
        LSingleton<MUpAblity>.Instance.PushInfo(MUpAblity.UpAblityType.Refine, item);
    }

    /// <summary>
    /// 装备 id 为物品表 id
    /// 养成石 从PackID开始
    /// </summary>
    public void Product(ProductType type, int item, int target = 0, int targetNum = 0)
    {
        // Equip path: partner equipment needs an existing partner whose level reaches the item's
        // lv, while other equipment needs one free package slot. Both kinds then pass gold and
        // material checks before the request carries the item-table id. Stone path: item is a
        // package position. It checks free slots and the stone count from CalcCostNum, then sends
        // position, target and count on a separate message id.
        ProductReq req = new ProductReq();
        
        if (type == ProductType.equip)
        {
            // 检查英灵装备的等级
            if (SCommon.IsPartnerEquipment(item))
            {
                ECsvItem equipmentItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item);
                int partnerLv = equipmentItem.lv;
                // Only the partner-equipment branch needs the partner itself; the null check comes
                // before its level is read.
                if (LSingleton<MRole>.Instance.ePartner == null)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                    LSingleton<MCsv>.Instance.Str("PartnerNotExist"), true);
                    return;
                }
                if (LSingleton<MRole>.Instance.ePartner.level < partnerLv)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                    LSingleton<MCsv>.Instance.Str("PartnerLvLimited"), true);
                    return;
                }
            }
            else // 检查空间
            {
                if (!LSingleton<CPackage>.Instance.ValidateSpace(1))
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                    LSingleton<MCsv>.Instance.Str("ErrorPackSpace"), true);
                    return;
                }
            }
            #region 
            // The product row is found by reducing the item id with ITEM_MASK and offsetting it by
            // PRODUCT_MASK, so each item id maps to one row.
            int csvMakingUseID = item % SCommon.ITEM_MASK + SCommon.PRODUCT_MASK;
            ECsvMakingUse csv = LSingleton<MCsv>.Instance.Get<ECsvMakingUse>((uint)csvMakingUseID);
            int gold_cost = csv.res_value;
            if (!SCommon.MoneyCostEnough(SCommon.Money.gold, gold_cost))
            {
                return;
            }

            int cost_num = csv.m_count;
            for (int i = 0; i < cost_num; i++)
            {
                int cost_id = csv["m" + (i + 1).ToString()].ToInt();
                int cost_item_num = csv["m_value" + (i + 1).ToString()].ToInt();
                string cost_name = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)cost_id)["name"].ToString();
                // For partner equipment, a material that is itself partner equipment is checked
                // with IsPutOn rather than by package count; any other material is counted in the
                // package.
                if (SCommon.IsPartnerEquipment(item))
                {
                    if (SCommon.IsPartnerEquipment(cost_id)) // 英灵装备
                    {
                        if (!LSingleton<CPartner>.Instance.IsPutOn(cost_id))
                        {
                            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                              string.Format(LSingleton<MCsv>.Instance.Str("error_product_cost"), cost_name), true);
                            return;
                        }
                    }
                    else
                    {
                        if (LSingleton<CPackage>.Instance.GetItemNum(cost_id) < cost_item_num)
                        {
                            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                              string.Format(LSingleton<MCsv>.Instance.Str("error_product_cost"), cost_name), true);
                            return;
                        }
                    }
                }
                else
                {
                    if (LSingleton<CPackage>.Instance.GetItemNum(cost_id) < cost_item_num)
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                          string.Format(LSingleton<MCsv>.Instance.Str("error_product_cost"), cost_name), true);
                        return;
                    }
                }
            }
            #endregion
            req.item = item;
            LSingleton<CGateServer>.Instance.RequestT<ProductReq>(req, SMsgDefine.MSG_EQUIP_PRODUCT);
        }
        else
        {
            // 检查空间
            int sizeNeed = targetNum / 99 + 1; //打造石和打造的空格子数关系
            if (!LSingleton<CPackage>.Instance.ValidateSpace(sizeNeed))
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                LSingleton<MCsv>.Instance.Str("ErrorPackSpace"), true);
                return;
            }

            #region 养成石合成消耗对应低阶养成石
            // Here item is a package position, so the stone is fetched by position and its typeId
            // is the stone type consumed.
            EItem persistStoneItem = LSingleton<CPackage>.Instance.FindItem(item);
            int costNum = CYDATO.UISingleton<UIEquipment>.Instance.CalcCostNum(persistStoneItem.typeId, target, targetNum);
            if (costNum > LSingleton<CPackage>.Instance.GetItemNum(persistStoneItem.typeId))
            {
                string cost_name = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)persistStoneItem.typeId).name;
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                  string.Format(LSingleton<MCsv>.Instance.Str("error_product_cost"), cost_name), true);
                return;
            }
            #endregion

            // Stone requests fill pos, target and num, and leave req.item unset.
            req.pos = item;
            req.target = target;
            req.num = targetNum;
            LSingleton<CGateServer>.Instance.RequestT<ProductReq>(req, SMsgDefine.MSG_STONE_PRODUCT);
        }
    }

    /// <summary>
    /// flag 0 is an equipment product result: it shows equipmentNum and the item's name. Any other
    /// flag is a stone merge: the equipment UI is refreshed, the merge tip is reopened if still
    /// open, and the merged count is shown.
    /// </summary>
    public void OnProduct(byte[] bytes)
    {
        ProductMsg msg = ProtobufNet.Deserialize<ProductMsg>(bytes);

        if (msg.flag == 0)
        {
            int equipmentId = msg.equipment;
            int equipmentName = msg.equipmentNum;
            ECsvItem csv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)equipmentId);
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                  string.Format(LSingleton<MCsv>.Instance.Str("product_text"),equipmentName.ToString(),csv.name), false);
        }
        else
        {
            CYDATO.UISingleton<UIEquipment>.Instance.Refresh();
            uint destId = (uint)msg.desStoneId;
            int destNum = msg.desStoneNum;

            ECsvItem stoneItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(destId);
            if (!CYDATO.TipsSingleton<UIEquipmentStoneMerge>.Instance.IsDestory())
            {
                // The merge tip is reopened on the type one below the result. It uses the first
                // package entry of that type, or package id 0 when none is left.
                uint id = destId - 1;
                bool find = false;
                foreach (EItem item in LSingleton<MPackage>.Instance.pack.Values)
                {
                    if (item.typeId == id)
                    {
                        CYDATO.TipsSingleton<UIEquipmentStoneMerge>.Instance.CreateUI(id, item.packageId, false);
                        find = true;
                        break;
                    }
                }
                if (!find)
                {
                    CYDATO.TipsSingleton<UIEquipmentStoneMerge>.Instance.CreateUI(id, 0, false);
                }
            }
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                  string.Format(LSingleton<MCsv>.Instance.Str("product_text"), destNum.ToString(), stoneItem.name), false);
            LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.EQUIP_MIX);
        }
        
    }

    /// <summary>
    /// Sends only the package position; the new hole layout comes back in OnAdvance.
    /// </summary>
    public void Advance(int pos)
    {
        AdvanceReq req = new AdvanceReq();
        req.pos = pos;
        LSingleton<CGateServer>.Instance.RequestT<AdvanceReq>(req, SMsgDefine.MSG_EQUIP_ADVANCE);
    }

    /// <summary>
    /// The reply carries the full hole list, so holes are cleared and rebuilt before the advance UI
    /// and the ability popup are refreshed.
    /// </summary>
    public void OnAdvance(byte[] bytes)
    {
        AdvanceMsg msg = ProtobufNet.Deserialize<AdvanceMsg>(bytes);
        int pos = msg.pos;
        EItem item = LSingleton<CPackage>.Instance.FindItem(pos);
        item.holes.Clear();
        foreach (AdvanceMsg.Hole hole in msg.holes)
        {
            item.holes[hole.index] = hole.id;
        }
        CYDATO.UISingleton<UIEquipment>.Instance.RefreshAdvance(item, true);
        CYDATO.UISingleton<UIEquipment>.Instance.RefreshAdanceGroup();
        LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.EQUIP_UPGRADE);
        LSingleton<MUpAblity>.Instance.PushInfo(MUpAblity.UpAblityType.Unban, item);
    }

    /// <summary>
    /// InitSuitDetail runs first so mSuitDetail exists. The record is replaced with the ids in the
    /// message. Then each suit counts how many of its slots have at least one recorded equipment
    /// id.
    /// </summary>
    public void OnUpdateSuit(byte[] bytes)
    {
        InitSuitDetail();
        UpdateSuitMsg msg = ProtobufNet.Deserialize<UpdateSuitMsg>(bytes);
        LSingleton<MSuit>.Instance.mEuipmentRecord.Clear();
        LSingleton<MSuit>.Instance.mSuitId = msg.suit_id;
        foreach (uint id in msg.record)
        {
            LSingleton<MSuit>.Instance.mEuipmentRecord[id] = 0;
        }

        foreach (MSuit.Suit item in LSingleton<MSuit>.Instance.mSuitDetail.Values)
        {
            uint finishNum = 0;
            // Slot 1 is skipped, so only slots 2–6 (dictionary keys 1–5) can count. For example,
            // recorded ids in slots 2 and 4 give fetchNum 2 and mark finish[1] and finish[3].
            for (int i = 1; i <= 6; i++)
            { 
               if(i == 1)
               {
                   continue;
               }
               bool find = false;
               foreach (uint id in item.equipmentDic[i - 1].Keys)
               {
                   if (LSingleton<MSuit>.Instance.mEuipmentRecord.ContainsKey(id))
                    {
                        find = true;
                    }   
               }
               if (find)
               {
                   finishNum++;
                   item.finish[i - 1] = true;
               }
            }
            item.fetchNum = finishNum;
        }
    }

    /// <summary>
    /// Builds the suit table once, only while mSuitDetail is null. Rows are read from the fashion
    /// CSV, ordered by id, and turned into MSuit.Suit entries with one id dictionary per equipment
    /// slot.
    /// </summary>
    public void InitSuitDetail()
    {
        if (LSingleton<MSuit>.Instance.mSuitDetail == null)
        {
            LSingleton<MSuit>.Instance.mSuitDetail = new Dictionary<uint, MSuit.Suit>();
            List<ECsvFashion> csvList = new List<ECsvFashion>();
            // If reading the rows throws, the error is logged and the rows copied so far are still
            // used.
            try
            {
                foreach (ECsvFashion x in LSingleton<MCsv>.Instance.GetDict<ECsvFashion>().Values)
                {
                    csvList.Add(x);
                }
            }
            catch (Exception e)
            {
                LUtil.LogError(e.ToString());
            }
              
            // 按id排序
            csvList.Sort(delegate(ECsvFashion l1, ECsvFashion l2)
            {
                return l1.id.CompareTo(l2.id);
            });
 
            for (int pos = 0; pos < csvList.Count; ++pos)
            {
                ECsvFashion csvInfo = csvList[pos];
                uint id = csvInfo.id;
                MSuit.Suit suit = new MSuit.Suit();
                suit.id = id;
                suit.name = csvInfo.name;
                uint totleNum = 0; // 计算装备总件数
                // Slots 1–6 come from SCommon.Equipment. Each slot's column is read by the enum
                // member's name and stored at key slot − 1, so keys run 0–5.
                for (int i = 1; i <= 6; i++)
                {
                    SCommon.Equipment index = (SCommon.Equipment)i;
                    if (csvInfo[index.ToString()] != null)
                    {
                        if (suit.equipmentDic[(uint)index - 1] == null)
                        {
                            suit.equipmentDic[(uint)index - 1] = new Dictionary<uint, uint>();
                        }
                        JsonData jd = csvInfo[index.ToString()].ToJsonData();
                        // A column that does not parse to JSON leaves an empty dictionary for that
                        // slot and does not count toward totalNum.
                        if (jd == null)
                        {
                            continue;
                        }
                        else
                        {
                            totleNum++;
                        }
                        for (int j = 0; j < jd.Count; j++)
                        {
                            // The first id in a slot's list is also that slot's display id in
                            // showid.
                            if (j == 0)
                                suit.showid[(int)index-1] = (uint)jd[j].ToLong();
                            suit.equipmentDic[(uint)index - 1][(uint)jd[j].ToLong()] = 0;
                        }
                    }
                }
                suit.totalNum = totleNum;
                LSingleton<MSuit>.Instance.mSuitDetail[id] = suit;
            }
        }
    }

    public void PutonSuit(uint id)
    {
        PutonSuitReq req = new PutonSuitReq();
        req.id = id;
        LSingleton<CGateServer>.Instance.RequestT<PutonSuitReq>(req, SMsgDefine.MSG_SUIT_PUTON);
    }

    /// <summary>
    /// The reply's parts replace mPuton entirely, so parts missing from the message end up unset.
    /// MenuChange(0, 0) then refreshes the suit menu.
    /// </summary>
    public void OnPutOnSuit(byte[] bytes)
    {
        PutonSuitMsg msg = ProtobufNet.Deserialize<PutonSuitMsg>(bytes);
        LSingleton<MSuit>.Instance.mSuitId = msg.id;

        LSingleton<MFashion>.Instance.mPuton = new Dictionary<MFashion.Part, uint>();
        foreach (PutonSuitMsg.Item item in msg.items)
        {
            LSingleton<MFashion>.Instance.mPuton[(MFashion.Part)item.part] = item.id;
        }
        LSingleton<UISuit>.Instance.MenuChange(0, 0);
    }

    /// <summary>
    /// partner_model -1 leaves the in-city partner alone. Otherwise the old partner is despawned if
    /// it has a transform, and a new Hero actor with that model is created and placed by CScene. A
    /// non-null avatar is applied to the role and reloaded.
    /// </summary>
    public void OnUpdateModel(byte[] bytes)
    {
        UpdateModelMsg msg = ProtobufNet.Deserialize<UpdateModelMsg>(bytes);
        if (msg.partner_model != -1)
        {
            if (LSingleton<MRole>.Instance.eRole.ePartnerInCity.xform != null)
                AssetManager<ActorManager>.Instance.ReqDespawn(LSingleton<MRole>.Instance.eRole.ePartnerInCity);
            LSingleton<MRole>.Instance.eRole.ePartnerInCity = new EActor((uint)msg.partner_model, false);
            LSingleton<MRole>.Instance.eRole.ePartnerInCity.type = ActorType.Hero;
            LSingleton<CScene>.Instance.InitPartner(LSingleton<MRole>.Instance.eRole);
        }
        if (msg.avatar != null)
        {
            LSingleton<CActor>.Instance.UpdateAvatar(LSingleton<MRole>.Instance.eRole, msg.avatar);
            AssetManager<ActorManager>.Instance.UpdateAvatar(LSingleton<MRole>.Instance.eRole);
            CYDATO.UISingleton<UIBaseSystem>.Instance.UpdateModel();
        }

    }

    /// <summary>
    /// Copies the fashion row's head and body ids into the role avatar. A missing row logs an error
    /// and leaves the avatar unchanged.
    /// </summary>
    static void UpdateHeadBody(uint suitid)
    {
        ECsvFashion suit = LSingleton<MCsv>.Instance.Get<ECsvFashion>(suitid);
        if (suit != null)
        {
            uint head = suit.head;
            uint body = suit.body;
            LSingleton<MRole>.Instance.eRole.avatar.Head.id = head;
            LSingleton<MRole>.Instance.eRole.avatar.Body.id = body;
        }
        else
            LUtil.LogError("ECsvFashion csv no found id = " + LSingleton<MSuit>.Instance.mSuitId);
    }

    /// <summary>
    /// Zero in any argument keeps that part as it is. UpdateAvatar runs every time, even when
    /// nothing changed.
    /// </summary>
    public void UpdateModel(uint suit, uint leftHand = 0, uint rightHand = 0)
    {
        if (suit != 0)
        {
            UpdateHeadBody(suit);
        }
        if (leftHand != 0)
            LSingleton<MRole>.Instance.eRole.avatar.LWeapon.id = leftHand;
        if (rightHand != 0)
            LSingleton<MRole>.Instance.eRole.avatar.RWeapon.id = rightHand;

        AssetManager<ActorManager>.Instance.UpdateAvatar(LSingleton<MRole>.Instance.eRole);
    }

    /// <summary>
    /// Recomputes combat from the equipment CSV row. Each base attribute 1..b_num gives b_value +
    /// s_value × level, stored at index attr − 1, so attribute values must be 1–17. A later column
    /// with the same attribute replaces the earlier value. Non-equipment items and missing rows
    /// leave combat unchanged.
    /// </summary>
    public void ReCalcEquipmentCombat(EItem item)
    {
        if (!item.IsEquipment()) return;
        float[] attrs = new float[17];

        ECsvEquipment csv;
        if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvEquipment>((uint)item.typeId, out csv))
        {
            LUtil.LogError(item.typeId.ToString());
            return;
        }
        if (csv != null)
        {
            for (int autoid = 1; autoid <= csv.b_num; autoid++)
            {
                string strBaseType = string.Format("b_type{0}", autoid);
                string strBaseValue = string.Format("b_value{0}", autoid);
                string strStarValue = string.Format("s_value{0}", autoid);
                SCommon.Attr attr = (SCommon.Attr)csv[strBaseType].ToInt();
                attrs[(int)attr - 1] = csv[strBaseValue].ToFloat() + csv[strStarValue].ToFloat() * item.level;
            }
            // At level 10 and above, the tenth attribute adds b_value10 + s_value10 × (level /
            // 10), using integer division. At level 23, that is b_value10 + 2 × s_value10.
            if (item.level >= 10)
            {
                SCommon.Attr attr = (SCommon.Attr)csv.b_type10;
                attrs[(int)attr - 1] += csv.b_value10 + csv.s_value10 * (item.level / 10); 
            }
        }
        // The role's career is used even when the item is partner equipment.
        int combat = SCommon.CalcCombat(
          (SCommon.Career)LSingleton<MRole>.Instance.eRole.career,
          attrs);
        item.combat = (uint)combat;
    }

    /// <summary>
    /// Returns the combat value cached by the last ReCalcEquipmentCombat on that item. The item
    /// must exist at pos.
    /// </summary>
    public uint GetEquipmentCombat(int pos)
    {
        EItem equipment = LSingleton<CPackage>.Instance.FindItem(pos);
        return equipment.combat;
    }

    /// <summary>
    /// Reads equip slot 0, the slot that GetEquipmentStar leaves out; an empty slot gives 0.
    /// </summary>
    public int GetWeaponStar()
    { 
        EItem item = LSingleton<MPackage>.Instance.equip[0];
        if (item == null) return 0;
        return item.level;
    }

    /// <summary>
    /// Sums star levels over slots 1 to equipmentMaxSize − 1, skipping empty slots.
    /// </summary>
    public int GetEquipmentStar()
    {
        int star = 0;
        for (int i = 0; i < MPackage.equipmentMaxSize; ++i)
        {
            if (i == 0) continue;
            EItem item = LSingleton<MPackage>.Instance.equip[i];
            if (item == null) continue;
            star += item.level;
        }
        return star;
    }

    public void FashionInfo()
    {
        FashionInfoReq req = new FashionInfoReq();
        LSingleton<CGateServer>.Instance.RequestT<FashionInfoReq>(req, SMsgDefine.MSG_FASHION_INFO);
    }

    /// <summary>
    /// Both fashion dictionaries are replaced, not merged. Each owned item keeps start and interval
    /// from the server plus the local time of receipt as tick. UISuit is always refreshed, and
    /// UIRotateDress only while it is active.
    /// </summary>
    public void OnFashionInfo(byte[] bytes)
    {
        LSingleton<MFashion>.Instance.mPackage = new Dictionary<uint, MFashion.Item>();
        LSingleton<MFashion>.Instance.mPuton = new Dictionary<MFashion.Part, uint>();
        FashionInfoMsg msg = ProtobufNet.Deserialize<FashionInfoMsg>(bytes);
        foreach (FashionInfoMsg.Pacakge pack in msg.package)
        {
                LSingleton<MFashion>.Instance.mPackage[pack.id] = new MFashion.Item()
                {
                    start = pack.start,
                    interval = pack.interval,
                    tick = LUtil.GetTime()
                };
        }
        foreach (FashionInfoMsg.Puton puton in msg.items)
        {
            LSingleton<MFashion>.Instance.mPuton[(MFashion.Part)puton.part] = puton.id;
        }
        LSingleton<UISuit>.Instance.Refresh();
        if (CYDATO.UISingleton<UIRotateDress>.Instance.IsActive)
        {
            CYDATO.UISingleton<UIRotateDress>.Instance.Refresh();
        }
    }

    //时装孔信息
    public void DressInfoReq()
    {
        DressInfoReq req = new DressInfoReq();
        LSingleton<CGateServer>.Instance.RequestT<DressInfoReq>(req, SMsgDefine.MSG_DRESS_INFO);
    }

    /// <summary>
    /// Rebuilds the dress → chip → state table from scratch and stores both currency balances from
    /// the reply. Then it creates the rotate-dress UI.
    /// </summary>
    public void OnDressInfo(byte[] bytes)
    {
        LSingleton<MFashion>.Instance.mDressInfo.Clear();
        DressInfoMsg msg = ProtobufNet.Deserialize<DressInfoMsg>(bytes);
        LSingleton<MRole>.Instance.eEconomy.cowwool = msg.cowwool;
        LSingleton<MRole>.Instance.eEconomy.goldcowwool = msg.goldcowwool;
        foreach (DressInfoMsg.Dress d in msg.dresses)
        {
            if (!LSingleton<MFashion>.Instance.mDressInfo.ContainsKey(d.id))
            {
                LSingleton<MFashion>.Instance.mDressInfo[d.id] = new Dictionary<uint, uint>();
            }
            foreach (Chip h in d.chips)
            {
                Debug.Log("dress_id:" + d.id.ToString() + " chip_id:" + h.id.ToString() + " chip_state:" + h.state.ToString());
                LSingleton<MFashion>.Instance.mDressInfo[d.id][h.id] = h.state;
            }
        }
        CYDATO.UISingleton<UIRotateDress>.Instance.CreateUI();
    }
    //孔碎片选择
    public void ChipChooseReq(uint id, MFashion.ChipChooseState state)
    {
        ChipChooseReq req = new ChipChooseReq();
        req.id = id;
        req.ten_times = (uint)(int)state;
        LSingleton<CGateServer>.Instance.RequestT<ChipChooseReq>(req, SMsgDefine.MSG_CHIP_INFO);
    }

    /// <summary>
    /// The first chip in the reply becomes the UI's chosen chip index, and every listed chip is
    /// marked with state 1. The dress entry msg.id must already exist from OnDressInfo. Then the
    /// gold amount is stored and the rotation is started.
    /// </summary>
    public void OnChipChooseMsg(byte[] bytes)
    {
        ChipChooseMsg msg = ProtobufNet.Deserialize<ChipChooseMsg>(bytes);
        bool first = true;
        foreach (uint c in msg.chips)
        {
            if (first)
            {
                CYDATO.UISingleton<UIRotateDress>.Instance.chooseChipIndex = (int)c;
                first = false;
            } 
            LSingleton<MFashion>.Instance.mDressInfo[msg.id][c] = 1;

        }
        CYDATO.UISingleton<UIRotateDress>.Instance.goldNum = (int)msg.gold;
        CYDATO.UISingleton<UIRotateDress>.Instance.RotateStart();
    }

    public void OnErrorMsg(byte[] bytes)
    {
        ErrorMsg msg = ProtobufNet.Deserialize<ErrorMsg>(bytes);
        int code = msg.errorNo;
        // Only negative codes open an error box; zero and positive codes are ignored here.
        if (code < 0)
        {
            LSingleton<CMessageCenter>.Instance.ShowErrorBox(code);
        }
    }

    public void FashionPuton(uint id)
    {
        FashionPutonReq req = new FashionPutonReq();
        req.id = id;
        LSingleton<CGateServer>.Instance.RequestT<FashionPutonReq>(req, SMsgDefine.MSG_FASHION_PUTON);
    }

    /// <summary>
    /// Worn parts from the reply are written into mPuton. The id's last decimal digit picks the
    /// suit menu tab: 1, 2 or 3 switch tabs and other digits do not. The suit id is then stored,
    /// and the rotate-dress UI is refreshed if open.
    /// </summary>
    public void OnFashionPuton(byte[] bytes)
    {
        FashionPutonMsg msg = ProtobufNet.Deserialize<FashionPutonMsg>(bytes);
        foreach (FashionPutonMsg.Item item in msg.items)
        {
            LSingleton<MFashion>.Instance.mPuton[(MFashion.Part)item.part] = item.id;
        }
        // This is id % 10; for example, an id ending in 2 switches to tab 2.
        uint ten = msg.id - msg.id / 10u * 10u;
        if (ten == 1u)
        {
            LSingleton<UISuit>.Instance.MenuChange(1, msg.id);
        }
        else if (ten == 2u)
        {
            LSingleton<UISuit>.Instance.MenuChange(2, msg.id);
        }
        else if (ten == 3u)
        {
            LSingleton<UISuit>.Instance.MenuChange(3, msg.id);
        }
        LSingleton<MSuit>.Instance.mSuitId = msg.suit;
        if (CYDATO.UISingleton<UIRotateDress>.Instance.IsActive)
        {
            CYDATO.UISingleton<UIRotateDress>.Instance.Refresh();
        }
    }

    /// <summary>
    /// A loading overlay is created with 5 and is removed when OnFashionBuy handles the reply.
    /// </summary>
    public void FashionBuy(uint id)
    {
        FashionBuyReq req = new FashionBuyReq();
        req.id = id;
        LSingleton<CGateServer>.Instance.RequestT<FashionBuyReq>(req, SMsgDefine.MSG_FASHION_BUY);
        LSingleton<UIMomentLoad>.Instance.Create(5);
    }

    /// <summary>
    /// Removes the overlay first, shows the bought item's name, then switches the tab by the id's
    /// last digit and refreshes the fashion shop if it is open.
    /// </summary>
    public void OnFashionBuy(byte[] bytes)
    {
        LSingleton<UIMomentLoad>.Instance.DestoryUI();
        FashionBuyMsg msg = ProtobufNet.Deserialize<FashionBuyMsg>(bytes);
        ECsvItem csv = LSingleton<MCsv>.Instance.Get<ECsvItem>(msg.id);
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                 string.Format(LSingleton<MCsv>.Instance.Str("herosoul_tips6"), csv.name), false);

        uint ten = msg.id - msg.id / 10u * 10u;
        if (ten == 1u)
        {
            LSingleton<UISuit>.Instance.MenuChange(1, msg.id);
        }
        else if (ten == 2u)
        {
            LSingleton<UISuit>.Instance.MenuChange(2, msg.id);
        }
        else if (ten == 3u)
        {
            LSingleton<UISuit>.Instance.MenuChange(3, msg.id);
        }
        if (CYDATO.UISingleton<UIShop>.Instance.IsActive && CYDATO.UISingleton<UIShop>.Instance.IsShop(MShop.Type.Fashion))
        {
            CYDATO.UISingleton<UIShop>.Instance.RefreshShop(MShop.Type.Fashion);
        }
    }

    /// <summary>
    /// Same overlay pattern as FashionBuy; OnFashionRotate removes it.
    /// </summary>
    public void FashionRotateReq(uint id)
    {
        FashionRotateReq req = new FashionRotateReq();
        req.id = id;
        LSingleton<CGateServer>.Instance.RequestT<FashionRotateReq>(req, SMsgDefine.MSG_FASHION_Rotate);
        LSingleton<UIMomentLoad>.Instance.Create(5);
    }

    /// <summary>
    /// Only a last digit of 1 switches the suit tab here; the rotate-dress UI and the fashion shop
    /// are refreshed if active.
    /// </summary>
    public void OnFashionRotate(byte[] bytes)
    {
        LSingleton<UIMomentLoad>.Instance.DestoryUI();
        FashionRotateMsg msg = ProtobufNet.Deserialize<FashionRotateMsg>(bytes);

        ECsvItem csv = LSingleton<MCsv>.Instance.Get<ECsvItem>(msg.id);
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                  string.Format(LSingleton<MCsv>.Instance.Str("fashion_tips1"), csv.name), false);
        
        if (CYDATO.UISingleton<UIRotateDress>.Instance.IsActive)
        {
            CYDATO.UISingleton<UIRotateDress>.Instance.Refresh();
        }

        //下面看看是不是翅膀
        uint ten = msg.id - msg.id / 10u * 10u;
        if (ten == 1u)
        {
            LSingleton<UISuit>.Instance.MenuChange(1, msg.id);
        }
        if (CYDATO.UISingleton<UIShop>.Instance.IsActive && CYDATO.UISingleton<UIShop>.Instance.IsShop(MShop.Type.Fashion))
        {
            CYDATO.UISingleton<UIShop>.Instance.RefreshShop(MShop.Type.Fashion);
        }
    }

    public void FashionReset(uint id)
    {
        FashionResetReq req = new FashionResetReq();
        req.id = id;
        LSingleton<CGateServer>.Instance.RequestT<FashionResetReq>(req, SMsgDefine.MSG_FASHION_RESET);
    }

    /// <summary>
    /// The id's last digit doubles as the part number: 2 or 3 clears that part in mPuton to 0 and
    /// switches to the same tab, and any other digit changes nothing.
    /// </summary>
    public void OnFashionReset(byte[] bytes)
    {
        FashionResetMsg msg = ProtobufNet.Deserialize<FashionResetMsg>(bytes);
        uint ten = msg.id - msg.id / 10u * 10u;
        if (ten == 2u)
        {
            LSingleton<MFashion>.Instance.mPuton[(MFashion.Part)ten] = 0;
            LSingleton<UISuit>.Instance.MenuChange(2, msg.id);
        }
        else if (ten == 3u)
        {
            LSingleton<MFashion>.Instance.mPuton[(MFashion.Part)ten] = 0;
            LSingleton<UISuit>.Instance.MenuChange(3, msg.id);
        }
    }
}
