/*
 * Keeps the client's inventory in step with the game server. Response handlers decode protobuf
 * replies and write them into the MPackage singleton's bag dictionary and equip array, then ask
 * UIBaseSystem to redraw. Player actions such as equipping, using, selling, removing, clicking and
 * opening boxes become request objects sent through CGateServer, usually after local checks on
 * career, level, money or free bag space. Item type ids and package ids are read digit by digit
 * with integer division and modulo, and slot ids are built as 3000 plus a one-based slot number.
 * Register has to run before any of the handlers can receive replies.
 */
using SoulProtocol;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reached through LSingleton&lt;CPackage&gt;.Instance; UseItem and UseItemWithNum look items up
/// through that same shared instance rather than through this.
/// </summary>
public class CPackage : LSingleton<CPackage>
{
    // 启动
    public void Register()
    {
        // Each response id is bound to one handler, and each handler receives the raw message
        // bytes and deserializes them itself.
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PACK_INFO, OnPackageInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PACK_ADD, OnPackageAdd);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PACK_DEL, OnPackageDel);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PACK_UPDATE, OnPackageUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PACK_SELL_ITEM, OnSellItem);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PACK_USE_ITEM, OnUseItem);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PACK_CLICK_ITEM, OnClickItem);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_PACK_USE_BOX, OnUseItem_Box);
    }

	/// <summary>
	/// Gets the index of the equip by item type.
	/// </summary>
	/// <returns>The equip index by item type.</returns>
	/// <param name="itemType">Item type.</param>
	public static int GetEquipIndexByItemType(int itemType)
	{
        // Reads the two digits above the 10^6 place as a one-based slot number. Example: 203040506
        // / 1000000 = 203, 203 % 100 = 3, minus 1 gives slot index 2. A zero field gives -1, which
        // PutOnEquipment rejects as out of range.
        return itemType / 1000000 % 100 - 1;
    }

    /// <summary>
    /// Gets the index of the equip by package identifier.
    /// </summary>
    /// <returns>The equip index by package identifier.</returns>
    /// <param name="packageId">Package identifier.</param>
    public static int GetEquipIndexByPackageId(int packageId)
    {
        // The last three digits hold a one-based slot number, so 3002 % 1000 = 2 and minus 1 gives
        // index 1. This undoes the 3000 + index + 1 id that PutOnEquipment builds.
        return packageId % 1000 - 1;
    }

    /// <summary>
    /// Gets the color of the item.
    /// </summary>
    /// <returns>The item color.</returns>
    /// <param name="colorType">Color type.</param>
    public static Color GetItemColor(int colorType)
    {
        // The array is rebuilt on every call, and color types 1 to 6 pick entries 0 to 5.
        Color[] colorArray = 
        {
            new Color(1,245f/255f,225f/255f),
            new Color(83f/255,254f/255,155/255f),
            new Color(74f/255,244f/255,1),
            new Color(219f/255,55f/255,1),
            new Color(1,30f/255,30f/255),
            new Color(1,119f/255,37f/255)
        };
		
		// Any colorType outside 1..6, including 0 and negatives, falls back to white.
		Color	result = new Color(1,1,1);
		// With six entries, colorType 6 passes because 6 >= 6 and maps to index 5, while 7 fails
		// and keeps the fallback.
		if( colorArray.Length >= colorType
		 && colorType >= 1 )
		{
			result = colorArray[colorType - 1];
		}
		
        return result; 
    }

    /// <summary>
    /// Gets the item color to string format "[rrggbb]" .
    /// </summary>
    /// <returns>The item color string.</returns>
    /// <param name="colorType">Color type.</param>
	public static string GetItemColorToString(int colorType)
	{
		Color color = GetItemColor(colorType);
		
		// A colorType outside 1..6 is encoded from the white fallback, so the caller always gets a
		// color string back.
		return NGUITools.EncodeColor( color );
	}

    /// <summary>
    /// Gets the type of the pack tab.
    /// </summary>
    /// <returns>The pack tab type.</returns>
    /// <param name="itemType">Item type.</param>
    public static int GetPackTabType(int itemType)
    {
        // Uses the 10^8 digit as a one-based tab number. Example: 203040506 / 100000000 = 2, 2 %
        // 10 = 2, minus 1 gives tab 1. A type id below 100000000 gives -1.
        return itemType / 100000000 % 10 - 1;
    }

    /// <summary>
    /// Checks the career.
    /// </summary>
    /// <returns><c>true</c>, if career was checked, <c>false</c> otherwise.</returns>
    /// <param name="itemType">Item type.</param>
    /// <param name="career">Career.</param>
    public static bool CheckCareer(int itemType, int career)
    {
        // The 10^5 digit is treated as a bit set of allowed careers and is ANDed with the role's
        // career. For 203040506: / 100000 = 2030, % 10 = 0, so nothing matches. With a digit of 3
        // and career 2, 3 & 2 = 2 > 0, so the check returns true.
        int career1 = itemType / 100000 % 10;
        return (career1 & career) > 0;
    }

    /// <summary>
    /// Checks the lvl.
    /// </summary>
    /// <returns><c>true</c>, if lvl was checked, <c>false</c> otherwise.</returns>
    /// <param name="itemType">Item type.</param>
    public static bool CheckLvl(int itemType)
    {
        // The required level comes from the item table row for this type id. An actor level equal
        // to that value passes.
        ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)itemType, true);
        long lv = item.lv;
        if (LSingleton<MRole>.Instance.eActor.level >= lv) return true;
        else return false;
    }

    /// <summary>
    /// Puts the on equipment.
    /// </summary>
    /// <param name="packageId">Package identifier.</param>
    public void PutOnEquipment(int packageId)
    {
        // Only items held in the bag dictionary can be equipped. Any other id only logs an error.
        if (LSingleton<MPackage>.Instance.pack.ContainsKey(packageId))
        {
            EItem item = LSingleton<MPackage>.Instance.pack[packageId];
            // The old flag is cleared before the checks below run, so it stays cleared even when
            // equipping is refused.
            item.old = false;
            int equipIndex = CPackage.GetEquipIndexByItemType(item.typeId);

            // The checks run in order: career, then level, then slot range. The first one that
            // fails shows its error box and nothing moves.
            if (!CheckCareer(item.typeId, (int)LSingleton<MRole>.Instance.eActor.career))
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10011);
            }
            else if (!CheckLvl(item.typeId))
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10013);
            }
            else if (LSingleton<MPackage>.Instance.equip.Length <= equipIndex || equipIndex < 0)
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10012);
                LUtil.LogError("equipIndex error!! index :" + equipIndex);
            }
            else
            {
                // Equipment slots are addressed as 3000 + one-based slot. Index 2 gives 3003, and
                // GetEquipIndexByPackageId maps that back to 2.
                int newPackageId = 3000 + equipIndex + 1;

                // For an empty slot, the item takes the slot id, goes into the equip array and
                // leaves the bag.
                if (LSingleton<MPackage>.Instance.equip[equipIndex] == null)
                {
                    item.packageId = newPackageId;
                    LSingleton<MPackage>.Instance.equip[equipIndex] = item;
                    LSingleton<MPackage>.Instance.PackPop(packageId);
                }
                else
                {
					// For a swap, the bag entry is popped first. The worn item then takes the bag
					// id the new item still holds, and only after that does the new item get the
					// slot id. Reversing those two assignments would give the worn item the slot
					// id. The worn item is then pushed back into the bag.
					LSingleton<MPackage>.Instance.PackPop(packageId);
					EItem	it = LSingleton<MPackage>.Instance.equip[equipIndex];
					it.packageId = item.packageId;
					item.packageId = newPackageId;
					LSingleton<MPackage>.Instance.equip[equipIndex] = item;
					LSingleton<MPackage>.Instance.PackPush(it);
							
                }
                // The local move is applied before the server is told, so the views refresh at
                // once. The request carries the original bag id and the new slot id.
                OnPackageMoveReq(packageId, newPackageId);
                CYDATO.UISingleton<UIBaseSystem>.Instance.refreshEquipment();
                CYDATO.UISingleton<UIBaseSystem>.Instance.refreshPack();
                LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.EQUIP_PUTON);
            }
        }
        else
        {
            LUtil.LogError("packageId error!!");
        }
    }

    //包裹移动
    public void OnPackageMoveReq(int from_,int to_)
    {
        // The request only names the source and target package ids; the server works out the move
        // itself.
        PackageMoveReq packageMoveReq = new PackageMoveReq();
        packageMoveReq.from = from_;
        packageMoveReq.to = to_;
        LSingleton<CGateServer>.Instance.RequestT<PackageMoveReq>(packageMoveReq, SMsgDefine.MSG_PACK_MOVE);
    }

    //包裹信息
    public void PackageInfo()
    {
        // Sends MSG_PACK_INIT with no body.
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_PACK_INIT, 0);
    }

    /// <summary>
    /// Raises the package info event.
    /// </summary>
    /// <param name="msg">Message.</param>
    public void OnPackageInfo(byte[] msg)
    {
        // Bag size, maximum size and expand count are stored before the items are rebuilt.
        PackageInfoMsg package = ProtobufNet.Deserialize<PackageInfoMsg>(msg);
        LSingleton<MPackage>.Instance.packSize = package.size;
        LSingleton<MPackage>.Instance.isLoaded = true;
        LSingleton<MPackage>.Instance.packMaxSize = package.maxSize;
        LSingleton<MPackage>.Instance.expandCount = package.expand_count;

        // ClearItem runs before PackageAdd so the server's list replaces the bag instead of
        // merging into it. PackageAdd runs without justAdd here, so every loaded item is marked
        // old.
        LSingleton<MPackage>.Instance.ClearItem();
        PackageAdd(package.items);
        CYDATO.UISingleton<UIBaseSystem>.Instance.refreshEquipment();
        CYDATO.UISingleton<UIBaseSystem>.Instance.refreshPack();
    }

    /// <summary>
    /// Raises the package add event.
    /// </summary>
    /// <param name="msg">Message.</param>
    public void OnPackageAdd(byte[] msg)
    {
        // justAdd is true, so these items are marked not old, which is what the new-equipment
        // check below can see.
        PackageAddMsg package = ProtobufNet.Deserialize<PackageAddMsg>(msg);
        PackageAdd(package.items, true);
        CYDATO.UISingleton<UIBaseSystem>.Instance.refreshEquipment();
        CYDATO.UISingleton<UIBaseSystem>.Instance.refreshPack();
        CYDATO.MainSingleton<UIMain>.Instance.Refresh();
        // In the city scene, new equipment is checked at once and the flag is cleared. Elsewhere
        // the check is deferred by setting mNeedCheck.
        if (LSingleton<MScene>.Instance.SceneType == ESceneType.City)
        {
            CYDATO.MainSingleton<UIMain>.Instance.CheckNewEquipment();
            mNeedCheck = false;
        }
        else
            mNeedCheck = true;

    }

    /// <summary>
    /// Set when items arrive outside the city scene and cleared when they arrive in it. Within this
    /// class it is only written, never read.
    /// </summary>
    public bool mNeedCheck = false;
    /// <summary>
    /// Raises the package delete event.
    /// </summary>
    /// <param name="msg">Message.</param>
    public void OnPackageDel(byte[] msg)
    {
        PackageDelMsg package = ProtobufNet.Deserialize<PackageDelMsg>(msg);
        int equipIndex;
        foreach (int packageId in package.packageIds)
        {
            // Integer division followed by multiplication drops the low part of the id and leaves
            // the container base that PackageType values are compared with. Ids of any other
            // container match no case and are ignored.
            switch ((PackageType)(packageId / MPackage.PACK_MASK * MPackage.PACK_MASK))
            {

                // Deleting equipment empties its slot, and deleting a bag item pops its dictionary
                // entry.
                case PackageType.PT_equipment: equipIndex = GetEquipIndexByPackageId(packageId); LSingleton<MPackage>.Instance.equip[equipIndex] = null; break;
                case PackageType.PT_pack: LSingleton<MPackage>.Instance.PackPop(packageId); break;
            }
        }
        CYDATO.UISingleton<UIBaseSystem>.Instance.refreshEquipment();
        CYDATO.UISingleton<UIBaseSystem>.Instance.refreshPack();
    }

    /// <summary>
    /// Raises the package update event.
    /// </summary>
    /// <param name="msg">Message.</param>
    public void OnPackageUpdate(byte[] msg)
    {
        // Updates change the existing EItem objects in place, so any reference held elsewhere sees
        // the new values.
        PackageUpdateMsg package = ProtobufNet.Deserialize<PackageUpdateMsg>(msg);
        EItem item;
        foreach (Item i in package.items)
        {
            // FindItem looks in the slot array or the bag by id. Unknown ids are logged and
            // skipped, so the rest of the batch still applies.
            if ((item = FindItem(i.packageId)) == null)
            {
                LUtil.LogError("OnPackageUpdate packageId Error:" + i.packageId);
                continue;
            }
            item.packageId = i.packageId;
            item.typeId = i.itemType;
            item.amount = i.amount;
            item.click = i.click;
            // Level is copied only for equipment; other items keep whatever level they had.
            if (item.IsEquipment())
                item.level = i.level;
            // Combat power is recalculated after the type and level are set, so it uses the new
            // values.
            LSingleton<CEquipment>.Instance.ReCalcEquipmentCombat(item);
            // Holes are rebuilt from scratch and keyed by hole index. If the message repeats an
            // index, the last id wins.
            item.holes.Clear();
            foreach (Item.Hole j in i.holes)
            {
                item.holes[j.index] = j.id;
            }
        }
        CYDATO.UISingleton<UIBaseSystem>.Instance.refreshEquipment();
        CYDATO.UISingleton<UIBaseSystem>.Instance.refreshPack();
    }

    /// <summary>
    /// Packages the add.
    /// </summary>
    /// <param name="items">Items.</param>
    public void PackageAdd(IList<Item> items, bool justAdd = false)
    {
        // Each entry becomes a new EItem, is filled from the message, and is then routed to the
        // equip array or the bag by its package id.
        EItem item;
        int equipIndex;
        foreach (Item i in items)
        {
            item = new EItem();
            item.packageId = i.packageId;
            item.typeId = i.itemType;
            item.amount = i.amount;
            item.click = i.click;
            if (item.IsEquipment())
                item.level = i.level;
            // On a full reload (justAdd false) items are marked old. On an incremental add (true)
            // they are marked new.
            if (justAdd)
                item.old = false;
            else
                item.old = true;
            LSingleton<CEquipment>.Instance.ReCalcEquipmentCombat(item);
            item.holes.Clear();
            foreach (Item.Hole j in i.holes)
            {
                item.holes[j.index] = j.id;
            }
            // Uses the same container test as OnPackageDel; ids of other containers build an item
            // that is then dropped.
            switch ((PackageType)(i.packageId / MPackage.PACK_MASK * MPackage.PACK_MASK))
            {

                case PackageType.PT_equipment:
                    equipIndex = GetEquipIndexByPackageId(i.packageId);
                    // An out-of-range slot index is logged and the item is discarded, leaving the
                    // equip array unchanged.
                    if (LSingleton<MPackage>.Instance.equip.Length <= equipIndex || equipIndex < 0)
                    {
                        LUtil.LogError("equipIndex error!!");
                        break;
                    }
                    LSingleton<MPackage>.Instance.equip[equipIndex] = item;
                    break;

                case PackageType.PT_pack:
                    LSingleton<MPackage>.Instance.PackPush(item);
                    break;
            }
        }
    }


    /// <summary>
    /// Gets the item number.
    /// </summary>
    /// <returns>The item number.</returns>
    /// <param name="id">Identifier.</param>
    public int GetItemNum(int id)
    {
        // Sums the amounts of every bag stack with this type id, for example stacks of 20 and 5
        // give 25. Equipped items are not counted, and an id that is not held gives 0.
        int num = 0;
        foreach (EItem item in LSingleton<MPackage>.Instance.pack.Values)
        {
            if (item.typeId == id)
            {
                num += item.amount;
            }
        }
        return num;
    }

    /// <summary>
    /// Gets the item with identifier.
    /// </summary>
    /// <returns>The item with identifier.</returns>
    /// <param name="id">Identifier.</param>
    public EItem GetItemWithId(uint id)
    {
        // Returns the first bag item with this type id in dictionary enumeration order, or null if
        // none matches.
        foreach (EItem item in LSingleton<MPackage>.Instance.pack.Values)
        {
            if (item.typeId == id)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the item.
    /// </summary>
    /// <returns>The item.</returns>
    /// <param name="pos">Position.</param>
    public EItem FindItem(int pos)
    {
        // The thousands part of the position picks the container: 3xxx reads the equip array
        // through its slot index, and 1xxx reads the bag dictionary. Any other prefix returns
        // null. Example: 3001 / 1000 = 3, which gives slot index 0.
        int packType = pos / 1000;
        EItem item = null;
        if (packType == 3)
        {
            item = LSingleton<MPackage>.Instance.equip[GetEquipIndexByPackageId(pos)];
        }
        else if (packType == 1)
        {
            if (!LSingleton<MPackage>.Instance.pack.TryGetValue(pos, out item))
            {
                return null;
            }
        }
        return item;
    }

    /// <summary>
    /// Validates the money.
    /// </summary>
    /// <returns><c>true</c>, if money was validated, <c>false</c> otherwise.</returns>
    /// <param name="val">Value.</param>
    /// <param name="type">Type.</param>
    public bool ValidateMoney(int val, SCommon.Money type = SCommon.Money.gold)
    {
        // Compares the balance of the chosen currency with val, where an equal balance passes and
        // gold is the default. Currencies not listed here return false.
        if (type == SCommon.Money.gold)
        {
            return LSingleton<MRole>.Instance.eEconomy.gold >= val;
        }
        else if (type == SCommon.Money.coupon)
        {
            return LSingleton<MRole>.Instance.eEconomy.coupon >= val;
        }
        else if (type == SCommon.Money.diamond)
        {
            return LSingleton<MRole>.Instance.eEconomy.diamond >= val;
        }
        else if (type == SCommon.Money.starsoul)
        {
            return LSingleton<MRole>.Instance.eEconomy.starsoul >= val;
        }
        else if (type == SCommon.Money.credit)
        {
            return LSingleton<MRole>.Instance.eEconomy.credit >= val;
        }
        else return false;
    }

    /// <summary>
    /// Validates the space.
    /// </summary>
    /// <returns><c>true</c>, if space was validated, <c>false</c> otherwise.</returns>
    /// <param name="num">Number.</param>
    public bool ValidateSpace(int num)
    {
        // Counts bag entries, not amounts, against packSize. For example, 28 entries plus 2 new
        // ones against a size of 30 passes, but 3 new ones fail.
        return LSingleton<MPackage>.Instance.pack.Count + num <= LSingleton<MPackage>.Instance.packSize;
    }

    /// <summary>
    /// Determines whether this instance is item can insert the specified ids.
    /// </summary>
    /// <returns><c>true</c> if this instance is item can insert the specified ids; otherwise, <c>false</c>.</returns>
    /// <param name="ids">Identifiers.</param>
    public bool IsItemCanInsert(Dictionary<int, int> ids)
    {
        // Keys are item type ids and values are the amounts to add. The total is the number of new
        // bag entries the whole batch would need.
        ECsvItem item = null;
        int num = 0;
        int addNum, totalNum;
        foreach (KeyValuePair<int, int> pair in ids)
        {
            // Types that are missing from the item table are skipped and need no space.
            if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>((uint)pair.Key, out item))
                continue;
            // A stack size of 1 means every unit takes its own entry.
            if (item.stack == 1)
            {
                num += pair.Value;
                continue;
            }
            // For stacking items, the stacks held before and after the add are each rounded up,
            // and the difference is the new entries needed. Example: stack 20 and 35 held gives 2
            // stacks; adding 10 makes 45, which needs 3, so one more entry.
            addNum = GetItemNum(pair.Key);
            int beforeStack = addNum / item.stack;
            if (addNum % item.stack != 0)
                beforeStack++;
            totalNum = pair.Value + addNum;
            int totalStack = totalNum / item.stack;
            if (totalNum % item.stack != 0)
                totalStack++;
            num += totalStack - beforeStack;
        }

        // When no new entries are needed, the batch fits without consulting bag space at all.
        if (num > 0)
            return ValidateSpace(num);
        else
            return true;
    }

    /// <summary>
    /// Reqs the remove item.
    /// </summary>
    /// <returns><c>true</c>, if remove item was reqed, <c>false</c> otherwise.</returns>
    /// <param name="itemId">Item identifier.</param>
    /// <param name="num">Number.</param>
    public bool ReqRemoveItem(int itemId, int num)
    {
        // The local removal in MPackage runs first. The server is told only when it succeeds, and
        // that result is what gets returned.
        if (LSingleton<MPackage>.Instance.ReMoveItem(itemId, num))
        {
            PackageRemoveReq packageRemoveReq = new PackageRemoveReq();
            packageRemoveReq.item = itemId;
            packageRemoveReq.num = num;
            LSingleton<CGateServer>.Instance.RequestT<PackageRemoveReq>(packageRemoveReq, SMsgDefine.MSG_PACK_REMOVE);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Equipments the empty.
    /// </summary>
    /// <returns><c>true</c>, if empty was equipmented, <c>false</c> otherwise.</returns>
    public bool EquipmentEmpty()
    {
        // Scans only the first equipmentSize slots of the equip array.
        for (int i = 0; i < LSingleton<MPackage>.Instance.equipmentSize; i++)
        {
            if (LSingleton<MPackage>.Instance.equip[i] != null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Items the empty.
    /// </summary>
    /// <returns><c>true</c>, if empty was itemed, <c>false</c> otherwise.</returns>
    public bool ItemEmpty()
    {
        // Looks only at the bag; worn equipment does not count.
        return LSingleton<MPackage>.Instance.pack.Count == 0;
    }

    /// <summary>
    /// Uses the item.
    /// </summary>
    /// <returns><c>true</c>, if item was used, <c>false</c> otherwise.</returns>
    /// <param name="id">Identifier.</param>
    /// <param name="num">Number.</param>
    public bool UseItem(int id, int num)
    {

        // Only checks that at least num units of this type are in the bag. It sends nothing and
        // changes nothing.
        if (GetItemNum(id) < num) return false;
        else return true;
    }

    /// <summary>
    /// Uses the item with number.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="num">Number.</param>
    public void UseItemWithNum(int pos, int num)
    {

        // A missing item or effect row is logged and stops the request before any check or
        // message.
        EItem item = LSingleton<CPackage>.Instance.FindItem(pos);

        if (item == null)
        {
            LUtil.LogError(pos.ToString());
            return;
        }

        ECsvItemEffect csv;
        if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvItemEffect>((uint)item.typeId, out csv))
        {
            LUtil.LogError(item.typeId.ToString());
            return;
        }

        // Each cost pair must be covered by the bag amount of that item. The first shortfall shows
        // the ErrorCost text with the cost item's name and stops.
        if (csv.cost != null)
        {
            uint id = 0;
            uint nums = 0;
            foreach (KeyValuePair<uint, uint> pair in csv.cost)
            {
                id = pair.Key;
                nums = pair.Value;
                if (GetItemNum((int)id) < nums)
                {
                    ECsvItem costItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(id, true);
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("ErrorCost"), costItem.name), true, 1.5f);
                    return;
                }
            }
        }
        // The effect's num is treated as the number of bag entries that must be free before the
        // request is sent.
        if (!ValidateSpace(csv.num))
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("ErrorPackSpace"), true, 1.5f);
        }
        else
        {
            // The server receives the position and the count; nothing changes locally until its
            // replies arrive.
            UseItemReq useItem = new UseItemReq();
            useItem.pos = pos;
            useItem.num = num;
            LSingleton<CGateServer>.Instance.RequestT<UseItemReq>(useItem, SMsgDefine.MSG_PACK_USE);
        }
    }

    /// <summary>
    /// Uses the item.
    /// </summary>
    /// <param name="pos">Position.</param>
	public void UseItem(int pos)
	{
		
			// Runs the same cost and space checks as UseItemWithNum, but fetches the effect row
			// with Get instead of TryGetValue and always asks for one unit.
			EItem item = LSingleton<CPackage>.Instance.FindItem(pos) ;
			ECsvItemEffect csv = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>((uint)item.typeId, true);
			if (csv.cost!=null)
			{
				uint id =0;
				uint nums =0;
				foreach (KeyValuePair<uint, uint> pair in csv.cost)
				{
					id = pair.Key;
					nums = pair.Value;
					if ( GetItemNum((int)id) < nums)
					{
                        ECsvItem costItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(id,true);
						LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str ("ErrorCost"), costItem.name),true,1.5f );
						return ;
					}
				}
				
			}			
			
			if (!ValidateSpace (csv.num)) {
				LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str ("ErrorPackSpace"),true,1.5f );
			}
			else
			{
				UseItemReq useItem = new UseItemReq ();			
				useItem.pos = pos;
				useItem.num = 1;
				LSingleton<CGateServer>.Instance.RequestT<UseItemReq> (useItem, SMsgDefine.MSG_PACK_USE);

			}
	}

    /// <summary>
    /// Raises the use item event.
    /// </summary>
    /// <param name="bytes">Bytes.</param>
    public void OnUseItem(byte[] bytes)
    {
        // Builds a single tip that starts from the progress_get text and lists each gained item
        // and then each non-zero currency, with every entry followed by a comma.
        UseItemMsg items = ProtobufNet.Deserialize<UseItemMsg>(bytes);
		
		string	str = LSingleton<MCsv>.Instance.Str ("progress_get");
		
		foreach(UseItemMsg.Item itemListItem in items.items)
		{
			uint	idItem =(uint)itemListItem.id;
			string	theItemName = "";
			
			UnityEngine.Debug.Log("idItem: " +  idItem );
			UnityEngine.Debug.Log("idItem----: " +  idItem/100000 );
			
			// Ids whose value divided by 100000 is below 10 are named from the role attribute
			// table, and larger ids from the item table. Example: 50001 / 100000 = 0 is looked up
			// as a role attribute, while 203040506 / 100000 = 2030 is looked up as an item.
			if (idItem/100000 < 10 )
			{
				ECsvRoleAttr item = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr> (idItem, true);
				theItemName = item.name;
			}
			else
			{
				ECsvItem	item = LSingleton<MCsv>.Instance.Get<ECsvItem>(idItem, true);
				theItemName = item.name;
			}
			
			
			// Each entry adds name*count, such as the item's name followed by *3 and a comma.
			str += theItemName;	
			str += string.Format("*{0}", itemListItem.num.ToString() );
			str += ",";
			
		}
		// Only currency fields that are non-zero add a label and amount.
		if (items.gold != 0) {
            str += string.Format(LSingleton<MCsv>.Instance.Str ("gold") + "{0}", items.gold.ToString());
			str += ",";
		}
		if (items.diamond != 0) {
            str += string.Format(LSingleton<MCsv>.Instance.Str ("diamond") + "{0}", items.diamond.ToString());
			str += ",";
		}
		if (items.exp != 0) {
            str += string.Format (LSingleton<MCsv>.Instance.Str ("exp") + "{0}", items.exp.ToString());
			str += ",";
		}
		if (items.credit != 0) {
            str += string.Format(LSingleton<MCsv>.Instance.Str ("score2") + "{0}", items.credit.ToString());
			str += ",";
		}
		if (items.starsoul != 0) {
			str+= string.Format(LSingleton<MCsv>.Instance.Str ("score1") + "{0}", items.starsoul.ToString());
			str += ",";
		}
		if (items.energy != 0) {
			str+= string.Format(LSingleton<MCsv>.Instance.Str ("ep") + "{0}", items.energy.ToString());
			str += ",";
		}
		
		
		// Cuts the last character, which drops the trailing comma left by the final entry.
		str = str.Substring( 0, str.Length-1 );
		LSingleton<UIErrorTips>.Instance.CreateMessageWindow(str,false,1.5f );
    }

    /// <summary>
    /// Sells the item.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="num">Number.</param>
    public void SellItem(int pos, int num)
    {
        SellItemReq sellItem = new SellItemReq();
        sellItem.pos = pos;
        sellItem.num = num;
        // Only the position and the count are sent; the bag is not touched here.
        LSingleton<CGateServer>.Instance.RequestT<SellItemReq>(sellItem, SMsgDefine.MSG_SELL_ITEM);
    }

    public void OnSellItem(byte[] bytes)
    {
        SellItemMsg items = ProtobufNet.Deserialize<SellItemMsg>(bytes);
        // Shows the money amount from the reply after the SellMoney text; the bag itself is left
        // for the delete and update handlers.
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str ("SellMoney") + "{0}", items.money),false,1.5f );
    }

    public static void PackageClear()
    {
        // Marks the bag as unloaded, gives the equip array fresh empty slots of equipmentMaxSize,
        // and clears the bag. Being static, it can run without an instance.
        LSingleton<MPackage>.Instance.isLoaded = false;
        LSingleton<MPackage>.Instance.equip = new EItem[MPackage.equipmentMaxSize];
        LSingleton<MPackage>.Instance.ClearItem();
    }

    /// <summary>
    /// Clicks all item.
    /// </summary>
    public void ClickAllItem()
    {
        // As soon as any bag item has click 0, one request with all = 1 and pos 0 is sent and the
        // loop stops. If every item is already clicked, nothing is sent.
        foreach (EItem item in LSingleton<MPackage>.Instance.packList)
        {
            if (item.click == 0)
            {
                ClickItemReq clickItem = new ClickItemReq();
                clickItem.all = 1;
                clickItem.pos = 0;
                LSingleton<CGateServer>.Instance.RequestT<ClickItemReq>(clickItem, SMsgDefine.MSG_CLICK_ITEM);
                break;
            }
        }
    }

    /// <summary>
    /// Clicks the item.
    /// </summary>
    /// <param name="pos">Position.</param>
    public void ClickItem(int pos)
    {
        // all = 0 limits the request to the single item at pos.
        ClickItemReq clickItem = new ClickItemReq();
        clickItem.pos = pos;
        clickItem.all = 0;
        LSingleton<CGateServer>.Instance.RequestT<ClickItemReq>(clickItem, SMsgDefine.MSG_CLICK_ITEM);
    }

    /// <summary>
    /// Raises the click item event.
    /// </summary>
    /// <param name="bytes">Bytes.</param>
    public void OnClickItem(byte[] bytes)
    {
        ClickItemMsg items = ProtobufNet.Deserialize<ClickItemMsg>(bytes);

        EItem item;
        // Items are marked clicked only when the server's reply arrives. Unknown positions are
        // skipped, and each found item gets its own view refresh.
        foreach (int pos in items.pos)
        {
            item = FindItem(pos);
            if (item == null) continue;

            item.click = 1;
            CYDATO.UISingleton<UIBaseSystem>.Instance.RefreshPackItem(pos);
        }
    }

	public void SetAllOld()
	{
		// Marks every item in packList old, then reruns CheckNewEquipment so the main view drops
		// its new-item markers.
		foreach (EItem item in LSingleton<MPackage>.Instance.packList )
		{
			item.old = true;	
		}
        CYDATO.MainSingleton<UIMain>.Instance.CheckNewEquipment();
    }

	
    /// <summary>
    /// Uses the item_ box.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="num">Number.</param>
	public void UseItem_Box(int id, int num)
	{
		// A zero or negative id or count sends nothing.
		if (id > 0  && num > 0)
		{
			UseItemBoxReq useItemBoxReq = new UseItemBoxReq();		
			useItemBoxReq.id = id;
			useItemBoxReq.num = num;			
			LSingleton<CGateServer>.Instance.RequestT<UseItemBoxReq> (useItemBoxReq, SMsgDefine.MSG_ITEMUSE_BOX);
		}
	}

    /// <summary>
    /// Raises the use item_ box event.
    /// </summary>
    /// <param name="bytes">Bytes.</param>
	public void OnUseItem_Box(byte [] bytes)
	{
		LUtil.Log("------------------------------OnUseItem_Box-----------------------------------",LUtil.LogType.Normal);
		UseItemBoxMsg	msg = ProtobufNet.Deserialize<UseItemBoxMsg> (bytes);
		
		// The reply's item list goes straight to UIOpenBox; the bag is not changed here.
		CYDATO.UISingleton<UIOpenBox>.Instance.RefreshAllInfo(msg.items );
	}

    /// <summary>
    /// Finds the equipment.
    /// </summary>
    /// <returns>The equipment.</returns>
    public EItem FindEquipment()
    {

        // Returns the first equipment in the bag in dictionary enumeration order, or null when the
        // bag holds none.
        foreach (EItem item in LSingleton<MPackage>.Instance.pack.Values)
        {
            if (item.IsEquipment())
            {
                return item;
            }
        }
        return null;

    }

    /// <summary>
    /// Finds the equipment with part.
    /// </summary>
    /// <returns>The equipment with part.</returns>
    /// <param name="type">Type.</param>
    public EItem FindEquipmentWithPart(SCommon.Equipment type)
    {
        foreach (EItem it in LSingleton<MPackage>.Instance.equip)
        {
            if (it == null) continue;
            if (!it.IsEquipment()) continue;

            // The part is the single digit at 10^6: 203040506 / 1000000 = 203 and 203 % 10 = 3,
            // which is compared with the enum's int value. Empty slots and non-equipment are
            // skipped.
            if ((it.typeId / 1000000 % 10) == (int)type)
            {
                return it;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the equipment.
    /// </summary>
    /// <returns>The equipment.</returns>
    /// <param name="isAttack">If set to <c>true</c> is attack.</param>
    public EItem FindEquipment(bool isAttack)
    {
        int type;
        foreach (EItem it in LSingleton<MPackage>.Instance.equip)
        {
            if (it == null) continue;
            if (!it.IsEquipment()) continue;
            // Uses the same 10^6 digit. Digits 0 to 3 fall in the attack group and 4 and above in
            // the other group, and the first match in slot order is returned.
            type = it.typeId / 1000000 % 10;
            if (isAttack)
            {
                if (type < 4)
                {
                    return it;
                }
            }
            else
            {
                if (type > 3)
                {
                    return it;
                }
            }

        }
        return null;
    }

    // 物品颜色
    private static Color[] colorArray = { new Color(1f, 245f / 255f, 225f / 255f), new Color(83f / 255, 254f / 255, 155 / 255f), new Color(74f / 255, 244f / 255, 1), new Color(219f / 255, 55f / 255, 1), new Color(1, 30f / 255, 30f / 255), new Color(1, 119f / 255, 37f / 255) };
}
