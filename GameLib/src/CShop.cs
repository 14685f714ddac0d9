/*
 * Drives the client side of the shop, gold purchase and payment flows. Each request method sends a
 * message to the gate server, and the matching handler bound in Register processes the reply. A
 * return-to UI given with a request is stored and handed to the shop window when the listing reply
 * arrives, then cleared. A payment runs in order: ReqGetOrderId stores the chosen item,
 * OnGetOrderId fills the product fields from it, then either asks the center server for extra data
 * or calls ReChargeFunc, which hands everything to the SDK. StartReadShopId must have run before
 * that for SDK types that look up ids in its tables.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using SoulProtocol;
using Utility;
using LitJson;

public class CShop : LSingleton<CShop>
{
    /// <summary>
    /// UI to return to when the shop closes. Set by ReqGet and ReqGetBuyGold, and cleared after the
    /// matching reply.
    /// </summary>
    private CYDATO.FUIManage closeBackUi = null;
    private object closeBackUiArg = null;

    /// <summary>
    /// Item of the latest order request, read by OnGetOrderId. A second ReqGetOrderId before the
    /// first reply overwrites it.
    /// </summary>
    private EShopItem shopItemIns;
    /// <summary>
    /// Filled by ReadShopId from a JSON text asset.
    /// </summary>
    private JsonData shopIdDic;
    /// <summary>
    /// Maps shop item ids to the goods id that sdktype 219 needs. Built by StartReadShopId.
    /// </summary>
    private Dictionary<uint, int> goodsIdDec;
    /// <summary>
    /// Maps shop item ids to the wares id that sdktype 112 needs. Built by StartReadShopId.
    /// </summary>
    private Dictionary<uint, int> goodsWaresidDic;
    /// <summary>
    /// Maps an item id in string form to a store product id. Built only in EN builds and used by
    /// ReChargeFunc.
    /// </summary>
    private Dictionary<string, string> productDict;
    private string orderId;
    private string billTitle;
    private string productId;
    private string productName;
    private double productPrice;
    private int goodsid;
    private int waresId;
    /// <summary>
    /// Cleared once ReadShopId loads the file without error.
    /// </summary>
    private bool isFirst = true;

    /// <summary>
    /// Binds each reply message id to its handler in this class.
    /// </summary>
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Shop_Get, OnGet);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Shop_Buy, OnBuy);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Shop_GetOrderId, OnGetOrderId);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Get_BuyGold, OnGetBuyGold);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_BuyGold, OnBuyGold);
    }

    /// <summary>
    /// SDK shop builds open the Vip shop type; other builds open the Recharge type.
    /// </summary>
    public void EnterShop()
    {
        if (SdkFunc.Instance.IsSDKShop())
        {
            ReqGet(MShop.Type.Vip);
        }
        else
        {
            ReqGet(MShop.Type.Recharge);
        }
    }

    /// <summary>
    /// Without month cards in an SDK shop, the server listing is skipped and the SDK recharge opens
    /// directly, so backUi is not kept on that path.
    /// </summary>
    public void ReqGetRecharge(CYDATO.FUIManage backUi = null, object backArg = null)
    {
        if (SdkFunc.Instance.IsNoMonthCard() && SdkFunc.Instance.IsSDKShop())
        {
            SdkFunc.Instance.ReCharge("", "", "", "", 1.0, 1, "", 1, "", 1, "");
        }
        else
            ReqGet(MShop.Type.Recharge, backUi, backArg);
    }

    /// <summary>
    /// The back UI is stored before sending so that OnGet can pass it on. shop_id is the enum's
    /// numeric value.
    /// </summary>
    public void ReqGet(MShop.Type shopType, CYDATO.FUIManage backUi = null, object backArg = null)
    {
        closeBackUi = backUi;
        closeBackUiArg = backArg;
        ShopGetReq msg = new ShopGetReq();
        msg.shop_id = (uint)shopType;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.REQ_Shop_Get);
    }

    public void OnGet(byte[] msgByte)
    {
        ShopGetMsg msg = ProtobufNet.Deserialize<ShopGetMsg>(msgByte);

        // In SDK shop mode, shop id 1 is not added to MShop. The items are only scanned for a
        // month card entry (itemType -1), whose limit is sent with needMonthly "1". For example, a
        // month card with limit 3 leads to ReCharge(..., 3, "1"). With no such entry, or with
        // month cards disabled, the call gets 0 and "0". If several entries match, the last one
        // wins.
        if (SdkFunc.Instance.IsSDKShop() && msg.shop_id == 1)
        {
            int limit = 0;
            string needMonthly = "0";
            if (!SdkFunc.Instance.IsNoMonthCard())
            {
                foreach (var item in msg.items)
                {
                    var pItem = item;
                    EShopItem eItem = Msg2Entity(pItem);
                    if (eItem.itemType == -1)
                    {
                        limit = eItem.limit;
                        needMonthly = "1";
                    }
                }
            }
            SdkFunc.Instance.ReCharge("", "", "", "", 1.0, 1, "", 1, "", limit, needMonthly);
            closeBackUi = null;
            closeBackUiArg = null;
        }
        else
        {
            // Each item becomes an entity and is added under the reply's shop type. Month card
            // items are skipped when month cards are disabled.
            foreach (var item in msg.items)
            {
                var pItem = item;
                EShopItem eItem = Msg2Entity(pItem);
                if (SdkFunc.Instance.IsNoMonthCard() && eItem.itemType == -1) continue;
                LSingleton<MShop>.Instance.Add((MShop.Type)msg.shop_id, Msg2Entity(pItem));
            }
            // An open shop window is refreshed in place. Otherwise the window opens with the
            // stored back UI.
            if (CYDATO.UISingleton<UIShop>.Instance.IsActive)
            {
                CYDATO.UISingleton<UIShop>.Instance.RefreshShop((MShop.Type)msg.shop_id);
            }
            else
            {
                CYDATO.UISingleton<UIShop>.Instance.Open((MShop.Type)msg.shop_id, closeBackUi, closeBackUiArg);
            }
            // Cleared so a later, unrelated listing reply cannot reuse this back UI.
            closeBackUi = null;
            closeBackUiArg = null;
        }
    }

    /// <summary>
    /// Copies each wire field one to one into a new entity.
    /// </summary>
    private EShopItem Msg2Entity(ShopGetMsg.PShopItem pItem)
    {
        return new EShopItem()
        {
            id = pItem.id,
            index = pItem.index,
            discount = pItem.discount,
            itemId = pItem.itemId,
            itemType = pItem.itemType,
            onceEx = pItem.onceEx,
            onceNum = pItem.onceNum,
            limit = pItem.limit,
            priceNum = pItem.priceNum,
            priceType = pItem.priceType,
            tag = pItem.tag,
            vip = pItem.vip,
            nextVip = pItem.nextVip,
            nextLimit = pItem.nextLimit,
            resetDay = pItem.resetDay,
        };
    }

    public void ReqBuy(uint id, uint num)
    {
        ShopBuyReq msg = new ShopBuyReq();
        msg.id = id;
        msg.num = num;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.REQ_Shop_Buy);
    }

    public void OnBuy(byte[] msgByte)
    {
        ShopBuyMsg msg = ProtobufNet.Deserialize<ShopBuyMsg>(msgByte);

        // Only success (ret 0) shows a toast. Other codes get no feedback here.
        if (msg.ret == 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("Shop_Suss"), false, 1.5f);
        }
    }

    public void ReqGetBuyGold(CYDATO.FUIManage backUi = null, object backArg = null)
    {
        closeBackUi = backUi;
        closeBackUiArg = backArg;
        // The request carries no body.
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.REQ_Get_BuyGold);
    }

    public void OnGetBuyGold(byte[] msgByte)
    {
        BuyGoldMsg msg = ProtobufNet.Deserialize<BuyGoldMsg>(msgByte);
        // For gold messages, success is ret 1, unlike shop buy where success is 0.
        if (msg.ret == 1)
        {
            CYDATO.UISingleton<UIBuyGold>.Instance.RefreshItem(msg.cost, msg.times, msg.gold);
        }
        else
        {
            LUtil.LogError("OnGetBuyGold:" + msg.ret);
        }
        closeBackUi = null;
        closeBackUiArg = null;
    }

    public void ReqBuyGold()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.REQ_BuyGold);
    }

    public void OnBuyGold(byte[] msgByte)
    {
        BuyGoldMsg msg = ProtobufNet.Deserialize<BuyGoldMsg>(msgByte);
        if (msg.ret == 1)
        {
            // Gold is read before RefreshItem replaces the UI's values with the reply's, so the
            // message shows the value the window held before this reply.
            string str = LSingleton<MCsv>.Instance.Str("BuyGold_Result", CYDATO.UISingleton<UIBuyGold>.Instance.Gold.ToString());
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(str, false, 0.5f);
            CYDATO.UISingleton<UIBuyGold>.Instance.RefreshItem(msg.cost, msg.times, msg.gold);
        }
        else
        {
            LUtil.LogError("OnBuyGold:" + msg.ret);
        }
    }

    /// <summary>
    /// Asks the server for an order id for one unit of the item. The item and its description are
    /// kept for OnGetOrderId.
    /// </summary>
    public void ReqGetOrderId(EShopItem item, string goodsDec)
    {
        ShopOrderIdReq msg = new ShopOrderIdReq();

        msg.roleId = LSingleton<MRole>.Instance.eRole.id;
        msg.serverId = LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id;
        msg.goodsId = item.id;
        msg.goodsNum = 1;

        // SDK types 230 and 233 take the device id from MOtherCache. All others use Unity's device
        // identifier.
        if (SConfig.sdktype == 230 || SConfig.sdktype == 233)
            msg.deviceId = MOtherCache.deviceId;
        else
            msg.deviceId = SystemInfo.deviceUniqueIdentifier;
        // SDK types 213 and 216 send uid "0".
        if (SConfig.sdktype == 213 || SConfig.sdktype == 216)
            msg.uid = "0";
        else
            msg.uid = LSingleton<MCacheInfo>.Instance.uid;

        shopItemIns = item;
        productName = goodsDec;

        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.REQ_Shop_GetOrderId);
    }

    /// <summary>
    /// Builds the lookup tables lazily. Each one is built only while null, so repeated calls keep
    /// the first contents. The two numeric tables share keys but map them differently; for example,
    /// 1300600008 goes to 8 in goodsIdDec but to 3 in goodsWaresidDic.
    /// </summary>
    public void StartReadShopId()
    {
        if (goodsIdDec == null)
        {
            goodsIdDec = new Dictionary<uint, int>();
            goodsIdDec[1300600002] = 1;
            goodsIdDec[1300600003] = 2;
            goodsIdDec[1300600004] = 3;
            goodsIdDec[1300600005] = 4;
            goodsIdDec[1300600006] = 5;
            goodsIdDec[1300600007] = 6;
            goodsIdDec[1300600008] = 8;
            goodsIdDec[603] = 7;
            goodsIdDec[1300600009] = 9;
            goodsIdDec[1300600010] = 10;
            goodsIdDec[1300600011] = 11;
        }

        if (goodsWaresidDic == null)
        {
            goodsWaresidDic = new Dictionary<uint, int>();
            goodsWaresidDic[1300600002] = 1;
            goodsWaresidDic[1300600003] = 2;
            goodsWaresidDic[1300600004] = 4;
            goodsWaresidDic[1300600005] = 5;
            goodsWaresidDic[1300600006] = 6;
            goodsWaresidDic[1300600007] = 7;
            goodsWaresidDic[1300600008] = 3;
            goodsWaresidDic[603] = 11;
            goodsWaresidDic[1300600009] = 8;
            goodsWaresidDic[1300600010] = 9;
            goodsWaresidDic[1300600011] = 10;
        }

        // productDict is filled once, so whichever SDK branch is taken on the first call fixes the
        // ids. For example, with the special SDK, key "1300600004" maps to "se.amzsa.10usd".
        if (SConfig.IsEN())
        {
            if (productDict == null)
            {
                productDict = new Dictionary<string, string>();
                if (SdkFunc.Instance.IsSpecialSDK())
                {
                    productDict["1300600002"] = "se.amzsa.1usd";
                    productDict["1300600003"] = "se.amzsa.5usd";
                    productDict["1300600004"] = "se.amzsa.10usd";
                    productDict["1300600005"] = "se.amzsa.20usd";
                    productDict["1300600006"] = "se.amzsa.50usd";
                    productDict["1300600007"] = "se.amzsa.100usd";
                    productDict["603"] = "se.amzsa.mc";
                }
                else if (SConfig.sdktype == 915 || SConfig.sdktype == 905)
                {
                    productDict["1300600002"] = "se.euzs.1usd";
                    productDict["1300600003"] = "se.euzs.5usd";
                    productDict["1300600004"] = "se.euzs.10usd";
                    productDict["1300600005"] = "se.euzs.20usd";
                    productDict["1300600006"] = "se.euzs.50usd";
                    productDict["1300600007"] = "se.euzs.100usd";
                    productDict["603"] = "se.euzs.mc";
                }
                else
                {
                    productDict["1300600002"] = "se.sezs.1usd";
                    productDict["1300600003"] = "se.sezs.5usd";
                    productDict["1300600004"] = "se.sezs.10usd";
                    productDict["1300600005"] = "se.sezs.20usd";
                    productDict["1300600006"] = "se.sezs.50usd";
                    productDict["1300600007"] = "se.sezs.100usd";
                    productDict["603"] = "se.sezs.5usd.mc";
                }
            }
        }
     }
    /// <summary>
    /// Coroutine that waits a frame at a time until the load finishes. On error it only logs,
    /// leaving shopIdDic and isFirst unchanged. Null text yields an empty JSON array.
    /// </summary>
    public IEnumerator ReadShopId()
    {
        var www = new WWW(AppConf.StreamingAssetPathForWWW + "lenoveShop.txt");
        while (!www.isDone)
            yield return null;
        if (!string.IsNullOrEmpty(www.error))
            LUtil.Log(www.error);
        else
        {
            var text = www.text;
            if (text != null)
            {
                shopIdDic = JsonMapper.ToObject(text);
            }
            else
            {
                shopIdDic = new JsonData();
                shopIdDic.SetJsonType(JsonType.Array);
            }
            isFirst = false;
        }
    }

    /// <summary>
    /// Nonzero ret drops the reply. The product fields reset on every reply so values from an
    /// earlier order do not carry over.
    /// </summary>
    public void OnGetOrderId(byte[] msgByte)
    {
        ShopOrderIdMsg msg = ProtobufNet.Deserialize<ShopOrderIdMsg>(msgByte);
        if (msg.ret != 0) return;
        orderId = msg.orderId;
        productId = "";
        productPrice = 0.0;
        goodsid = 1;
        waresId = 1;

        // Item type 2 reads its row from the item table and type -1 from the function table. For
        // any other type, productId stays "" and the price stays 0.
        if (shopItemIns.itemType == 2)
        {
            ECsvItem eItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(shopItemIns.itemId, true);
            productId = eItem.id.ToString();
            productPrice = shopItemIns.priceNum;
        }
        else if (shopItemIns.itemType == -1)
        {
            ECsvFunction eFunction = LSingleton<MCsv>.Instance.Get<ECsvFunction>(shopItemIns.itemId, true);
            productId = eFunction.id.ToString();
            productPrice = shopItemIns.priceNum;
        }

        billTitle = productName;

        // These lookups throw if StartReadShopId has not built the table or the item id is not a
        // key.
        if (SConfig.sdktype == 219)
        {
            goodsid = goodsIdDec[shopItemIns.itemId];
        }
        if (SConfig.sdktype == 112)
        {
            waresId = goodsWaresidDic[shopItemIns.itemId];
        }

        // These calls take the payment fields that some build configurations would otherwise leave
        // unread.
        LUtil.UseVariable(orderId);
        LUtil.UseVariable(billTitle);
        LUtil.UseVariable(productId);
        LUtil.UseVariable(productName);
        LUtil.UseVariable(productPrice);

        // SDK types 213, 220, 230, 233 and 228 contact the center server first. Every other type
        // starts the SDK payment at once.
        if (SConfig.sdktype == 213)
        {
            LUtil.Log("new orderId:" + orderId);
            LSingleton<CCenterServer>.Instance.GetOrderIdJinLi(orderId, "1", productPrice.ToString(), billTitle, productPrice.ToString());
        }
        else if (SConfig.sdktype == 220 || SConfig.sdktype == 230 || SConfig.sdktype == 233)
        {
            // The price is passed multiplied by ten as a float, so 6.0 becomes 60. The order
            // details are also cached in MOtherCache.
            LSingleton<CCenterServer>.Instance.GetTokenUrlTencent(productId, (float)productPrice * 10f, 1, productName, billTitle, "", orderId);
            MOtherCache.orderId = orderId;
            MOtherCache.price = productPrice.ToString();
            MOtherCache.diomand = shopItemIns.onceNum.ToString();
            MOtherCache.goodsName = productName;
            MOtherCache.goodsNum = "1";
        }
        else if (SConfig.sdktype == 228)
        {
            LUtil.Log("Require for vivo orderid and signature");
            LSingleton<CCenterServer>.Instance.GetOrderInfo(orderId, productPrice, productName, billTitle);
        }
        else
            ReChargeFunc();
    }

    /// <summary>
    /// Reads the fields OnGetOrderId set, so it must run after that reply. The optional arguments
    /// are used only by the branches that pass them.
    /// </summary>
    public void ReChargeFunc(string time = "", string billNo = "", string signature = "")
    {
        if (SConfig.sdktype == 228)
        {
            // SDK type 228 passes billNo in place of orderId, along with the caller's time and
            // signature.
            SdkFunc.Instance.ReCharge(billNo, billTitle, productId, productName, productPrice, 1,
                LSingleton<MRole>.Instance.eActor.id.ToString(), (int)LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id, time, goodsid, signature);
        }
        else if (SConfig.sdktype == 112)
        {
            // SDK type 112 uses the short overload with the wares id.
            SdkFunc.Instance.ReCharge(orderId, productPrice, 1, waresId);
        }

        else if (SConfig.IsEN())
        {
            // EN builds convert productId through productDict, which throws if the key is absent.
            // They also send the server's id instead of merge_id.
            SdkFunc.Instance.ReCharge(orderId, billTitle, productDict[productId], productName, productPrice, 1,
                LSingleton<MRole>.Instance.eActor.id.ToString(), (int)LSingleton<MCenterServer>.Instance.GetCurServerInfo().id, time, goodsid, signature);
        }
        else
            SdkFunc.Instance.ReCharge(orderId, billTitle, productId, productName, productPrice, 1,
                LSingleton<MRole>.Instance.eActor.id.ToString(), (int)LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id, time, goodsid, signature);
    }
}
