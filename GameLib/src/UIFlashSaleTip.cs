/*
 * Shows a modal tip for one flash-sale entry. Show records a nonzero entry id and builds the UI.
 * OnCreateUI looks that id up in the flash-sale table, then looks up the item being sold. It lays
 * out that item's name, icon, normal and VIP prices, a buy button and a row of reward icons. Each
 * reward icon comes from CreateItemUI, and clicking it opens the hero-soul market tip through
 * OnItemInfo with that item's id. The only state kept between calls is mID, which must be set
 * before CreateUI runs.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Utility;
using CYDATO;
using SoulProtocol;

public class UIFlashSaleTip : CYDATO.TipsSingleton<UIFlashSaleTip>
{
    public uint mID = 0;

    public void Show(uint id)
    {
        // An id of 0 is ignored, leaving mID and any open tip as they were.
        if (0 == id)
        {
            return;
        }
        mID = id;
        CreateUI();
    }

    /// <summary>
    /// Background sprite ids indexed by item color minus one, so color 1 uses 16004 and color 6
    /// uses 16009; only colors 1 to 6 have an entry.
    /// </summary>
    private static int[] UI_ItemBk = new int[]{16004,
                                                 16005,
                                                 16006,
                                                 16007,
                                                 16008,
                                                 16009};
    protected override void OnCreateUI()
    {
        Vector3 scal = FUITool.GetScreenScal();
        FUISprite mask = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Top, new FVector4(scal.x, scal.y, -scal.x / 2, scal.y / 2));
        mask.Alpha = 0.5f;

        FUIPanel panel = new FUIPanel(Center, "bk_panel", 3070);
        panel.LocalScal = new Vector3(605, 446);
        panel.AddCollider();
        ECsvFlashSale csv = null;
        // If either the flash-sale row or its item row is not found, the tip shows only the dimmed
        // mask and the empty background panel.
        if (LSingleton<MCsv>.Instance.TryGetValue(mID, out csv))
        {
            uint itemId = csv.item_id;
            ECsvItem info = null;

            if (LSingleton<MCsv>.Instance.TryGetValue(itemId, out info))
            {
                //标题
                new FUILabel(panel.GameObj, info.name, 10101015, new FVector2(0, 164), UIWidget.Pivot.TopLeft).color = CPackage.GetItemColor(info.color);

                FUIButton button1 = new FUIButton(panel.GameObj, info.icon, "");
                button1.LocalPosition = new Vector3(0, 106);

                FUIPanel line = new FUIPanel(panel.GameObj, "line", 5008);
                line.LocalPosition = new Vector3(0 , 52);
                line.LocalScal = new Vector3(500f, 5f);

                new FUILabel(panel.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("flashsale_tip9"), info.name), 10102015, new FVector2(0, 30), UIWidget.Pivot.TopLeft);

                new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("flashsale_tip10"), 10101815, new FVector2(-254, -90), UIWidget.Pivot.Center);
                new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("flashsale_tip11"), 10102015, new FVector2(-254, -153), UIWidget.Pivot.Center);

                //原价
                StringBuilder discString = new StringBuilder(LSingleton<MCsv>.Instance.Str("limited_price"));
                discString.AppendFormat(":{0}", csv.price);
                new FUILabel(panel.GameObj, discString.ToString(), 10102315, new FVector2(60, -81), UIWidget.Pivot.Center);
                FUIPanel diamond = new FUIPanel(panel.GameObj, "diamond", 3023);
                diamond.LocalPosition = new Vector3(194, -81);

                //VIP价
                StringBuilder savemoney = new StringBuilder(LSingleton<MCsv>.Instance.Str("VIPText7"));
                // The VIP line appends the required VIP level, a space, the price label and the
                // VIP price; for example level 3 and price 80 add "3 " then the label then ":80".
                savemoney.AppendFormat("{0} {1}:{2}",csv.vip_level, LSingleton<MCsv>.Instance.Str("limited_price"), csv.vip_price);
                FUIPanel _savemoney = new FUIPanel(panel.GameObj, "VIP_diamond", 3023);
                _savemoney.LocalPosition = new Vector3(244, -114);
                new FUILabel(panel.GameObj, savemoney.ToString(), 10101315, new FVector2(60, -117), UIWidget.Pivot.Center);

                //button
                FUIButton button = new FUIButton(panel.GameObj, 3073, LSingleton<MCsv>.Instance.Str("flashsale_buy"), 11102315);
                button.LocalPosition = new Vector3(147, -171);
                button.LocalScal = new Vector3(194, 68);
                // The flash-sale id, not the item id, is handed to the activity screen's exchange
                // handler as its argument.
                button.AddEvent(FEventType.OnClick, UISingleton<UIActivity>.Instance.OnExchange, mID);

                //奖励显示
                Dictionary<uint, int> rewardlist = LSingleton<MActivity>.Instance.GetRewardList(itemId);
                int rewardCount = rewardlist.Count;

                // The first icon starts at -45 * (count - 1) and each placed icon moves 90 to the
                // right, so three rewards sit at -90, 0 and 90; a reward whose item row is missing
                // is skipped and does not advance the position.
                Vector3 pos = new Vector3(-45 * (rewardCount - 1), -60);
                Vector3 itv = new Vector3(90, 0);
                ECsvItem item = null;

                foreach (var itr in rewardlist)
                {
                    uint itemId1 = itr.Key;
                    uint num = (uint)itr.Value;
                    item = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId1, true);
                    if (null != item)
                    {
                        CreateItemUI(panel.GameObj, pos, item, num);
                        pos += itv;
                    }
                }
            }
        }
    }

    public void CreateItemUI(GameObject parent, Vector3 pos, ECsvItem item, uint num)
    {
        // The item's color field picks the frame from UI_ItemBk, and the button's middle and front
        // sprites are hidden so only the icon shows over that frame.
        FUIPanel BK = new FUIPanel(parent, "BK", UI_ItemBk[item["color"].ToInt()-1]);
        BK.LocalPosition = pos;
        BK.LocalScal = new Vector3(63, 63);
        FUIButton picbutton = new FUIButton(BK.GameObj, item["icon"].ToInt(), 14502, 14503, "");
        picbutton.MiddleSprite.Active = false;
        picbutton.FrontSprite.Active = false;
        picbutton.LocalScal = new Vector3(75, 75);
        picbutton.BackSprite.LocalScal = new Vector3(63, 63);
        picbutton.MiddleSprite.LocalScal = new Vector3(78, 78);

        //叠加数
        FUILabel overlynum = new FUILabel(BK.GameObj, num.ToString(), 10102315, new FVector2(28, -20), UIWidget.Pivot.Right);
        overlynum.LocalScal = new Vector3(15, 15);
        picbutton.AddEvent(FEventType.OnClick, OnItemInfo, item.id);

    }

    public void OnItemInfo(object obj, object args, object backargs)
    {
        // args is the item id bound in CreateItemUI; the market tip's mItemid is set before its
        // CreateUI runs so the build can read it.
        uint itemid = (uint)args;
        TipsSingleton<UIHerosoulMarketTips>.Instance.mItemid = itemid;
        TipsSingleton<UIHerosoulMarketTips>.Instance.CreateUI();
    }
}
