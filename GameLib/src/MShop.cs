using System;
using System.Collections.Generic;

/// <summary>
/// Shop items grouped by shop type, each group keyed by item index.
/// </summary>
public class MShop : LSingleton<MShop>
{
    public static string curOrderId = "";
    public static string curPrice = "";
    public static string curGold = "";
    public static string curBonds = "";

    public enum Type
    {
        Recharge = 1,

        Center = 2,

        Fashion = 3,    //时装

        Vip = 4,
    }

    /// <summary>
    /// Kind of a shop row (EShopItem.itemType): -1 a function such as the month card (ECsvFunction
    /// row, see CShop), 2 an item (ECsvItem row); avatars and diamond top-ups use the others.
    /// </summary>
    public enum ItemType
    {
        Item = -1,      //月卡等功能
        Avatar = 1,     //时装
        Item2 = 2,      //道具
        Diamond = 3,    //钻石充值
    }

    Dictionary<MShop.Type, Dictionary<uint, EShopItem>> shops = new Dictionary<Type, Dictionary<uint, EShopItem>>();

    public bool ContainsKey(MShop.Type id)
    {
        return shops.ContainsKey(id);
    }

    public Dictionary<uint, EShopItem> Get(MShop.Type id)
    {
        Dictionary<uint, EShopItem> ret = null;

        // A missing shop is logged and null is returned, so callers must check for it.
        if (!shops.TryGetValue(id, out ret))
        {
            LUtil.LogError("shops can't find " + id);
        }

        return ret;
    }

    public void Add(MShop.Type shopId, EShopItem shopItem)
    {
        if (!shops.ContainsKey(shopId))
        {
            shops[shopId] = new Dictionary<uint, EShopItem>();
        }

        // An item with an index that is already present replaces the older one.
        shops[shopId][shopItem.index] = shopItem;
    }

    public void Clear()
    {
        shops.Clear();
    }

}
