/*
 * Builds a daily-task rule screen with two framed panels. The first holds fixed rule texts and a
 * row of up to four exchange items; the second is a seven-day login strip that marks the days
 * already logged in. OnCreateUI lays out everything, then RefreshExchangeItem fills the item row
 * and five parallel dictionaries keyed by exchange slot number, and InitItemInfo preselects slot
 * 4. Clicking an item runs OnItemButton, which reads those dictionaries to fill the name and info
 * labels and rebuild the enlarged item picture. The dictionaries must be filled before
 * InitItemInfo or a click reads them, and OnDestoryUI clears them all.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDATO;

public class UIDailyTaskRule : UISingleton<UIDailyTaskRule>
{
    private FUIScrollGroup UI_ItemGroup = null;
    /// <summary>
    /// Background sprite per item color, indexed by color minus one, so color 1 gives 16004 and
    /// color 6 gives 16009. A color outside 1 to 6 throws IndexOutOfRangeException in
    /// CreateExchangeItemUI.
    /// </summary>
    private int[] UI_ItemBk = { 16004, 16005, 16006, 16007, 16008, 16009 };
    /// <summary>
    /// Exchange slot number of the highlighted item; InitItemInfo sets it to 4 and OnItemButton
    /// sets it to the clicked slot.
    /// </summary>
    private uint SelectIndex = 0;
    /// <summary>
    /// These five dictionaries share their keys, the slot numbers added by CreateExchangeItemUI, so
    /// a key present in one is present in all.
    /// </summary>
    private Dictionary<uint, FUIButton> UI_ExchangeItemDic = new Dictionary<uint, FUIButton>();
    private Dictionary<uint, string> UI_ExchangeItemNameDic = new Dictionary<uint, string>();
    private Dictionary<uint, string> UI_ExchangeItemInfoDic = new Dictionary<uint, string>();
    private Dictionary<uint, int> UI_ExchangeItemBKDic = new Dictionary<uint, int>();
    private Dictionary<uint, int> UI_ExchangeItemPicDic = new Dictionary<uint, int>();
    private FUILabel UI_ExchangeItemName = null;
    private FUILabel UI_ExchangeItemInfo = null;
    /// <summary>
    /// Holder of the enlarged picture for the selected item; it is replaced on each selection and
    /// destroyed in OnDestoryUI.
    /// </summary>
    private GameObject UI_ExchangeDesItem = null;
    private FUIPanel UI_ExchangePanelBK = null;    

    protected override void OnCreateUI()
    {
        FUISprite bg = FUI.SpriteWithId(Center, 5009, UIWidget.Pivot.TopLeft, new FVector4(947, 646, 0, 0));
        LUtil.UseVariable(bg);
        FUIButton btnReturn = FUI.OneSpriteButtonWidthId(Center, 3223, new FVector4(0, 0, 440, 282));
        // Sets the return button's hit area to 80 by 80 regardless of its sprite size.
        btnReturn.BoxCollider.size = new Vector3(80, 80, 0);
        btnReturn.AddEvent(FEventType.OnPress, OnRetrun);
        LUtil.UseVariable(btnReturn);

        FUILabel title = new FUILabel(Top, LSingleton<MCsv>.Instance.Str("dailytask_rule_name"), 12121510, new CYDATO.FVector2(0, -81));
        LUtil.UseVariable(title);

        // Rule panel; its 840 by 400 scale also sizes the header and footer strips below, each 20
        // narrower, so 820 wide.
        UI_ExchangePanelBK = new FUIPanel(Center, "exchange_rule", 5003);
        UI_ExchangePanelBK.LocalScal = new Vector3(840, 400);
        UI_ExchangePanelBK.LocalPosition = new Vector3(0, 50);
        FUISprite tipSprite = FUISprite.Create(UI_ExchangePanelBK.GetAnchor(UIWidget.Pivot.TopRight), 5005);
        tipSprite.LocalScal = new Vector3(UI_ExchangePanelBK.LocalScal.x - 20, 46);
        tipSprite.LocalPosition = new Vector3(0, -22, 0);
        FUISprite tipSprite1 = FUISprite.Create(UI_ExchangePanelBK.GetAnchor(UIWidget.Pivot.Bottom), 5007);
        tipSprite1.LocalScal = new Vector3(UI_ExchangePanelBK.LocalScal.x - 20, 37);
        tipSprite1.LocalPosition = new Vector3(0, 16, 0);


        // Each of the four rule rows is a 44 by 47 picture with its text 40 to the right; row k
        // sits at barPos plus offet times k, giving y values 88, 28, -32 and -92.
        Vector3 tipPicBg = new Vector3(44, 47);
        FVector2 pos = new FVector2(40, 0);
        Vector3 barPos = new Vector3(-374, 88);
        Vector3 offet = new Vector3(0, -60);

        FUILabel Tip0 = new FUILabel(UI_ExchangePanelBK.GameObj, LSingleton<MCsv>.Instance.Str("dailytask_rule_introduce"), 11111710, new CYDATO.FVector2(-228, 146));
        LUtil.UseVariable(Tip0);

        FUIPanel Tip1 = new FUIPanel(UI_ExchangePanelBK.GameObj, "tippic1", 1408103);
        Tip1.LocalPosition = barPos;
        Tip1.LocalScal = tipPicBg;
        FUILabel Tip11 = new FUILabel(Tip1.GameObj, LSingleton<MCsv>.Instance.Str("dailytask_rule_tip1"), 10121510, pos, UIWidget.Pivot.Center);
        LUtil.UseVariable(Tip11);

        FUIPanel Tip2 = new FUIPanel(UI_ExchangePanelBK.GameObj, "tippic2", 16002);
        Tip2.LocalPosition = barPos + offet;
        Tip2.LocalScal = tipPicBg;
        FUILabel Tip21 = new FUILabel(Tip2.GameObj, LSingleton<MCsv>.Instance.Str("dailytask_rule_tip2"), 10121510, pos, UIWidget.Pivot.Center);
        LUtil.UseVariable(Tip21);

        FUIPanel Tip3 = new FUIPanel(UI_ExchangePanelBK.GameObj, "tippic3", 16001);
        Tip3.LocalPosition = barPos + offet * 2;
        Tip3.LocalScal = tipPicBg;
        FUILabel Tip31 = new FUILabel(Tip3.GameObj, LSingleton<MCsv>.Instance.Str("dailytask_rule_tip3"), 10121510, pos, UIWidget.Pivot.Center);
        LUtil.UseVariable(Tip31);

        FUIPanel Tip4 = new FUIPanel(UI_ExchangePanelBK.GameObj, "tippic4", 1409001);
        Tip4.LocalPosition = barPos + offet * 3;
        Tip4.LocalScal = tipPicBg;
        FUILabel Tip41 = new FUILabel(Tip4.GameObj, LSingleton<MCsv>.Instance.Str("dailytask_rule_tip4"), 10121510, pos, UIWidget.Pivot.Center);
        LUtil.UseVariable(Tip41);

        FUIPanel Tip5 = new FUIPanel(UI_ExchangePanelBK.GameObj, "tippic5", 5008);
        // A 350 by 4 sprite turned 90 degrees stands as a vertical bar at x -40, between the rule
        // rows on the left and the item area on the right.
        Tip5.LocalScal = new Vector3(350, 4);
        Tip5.LocalPosition = new Vector3(-40, 0);
        Tip5.transform.Rotate(Vector3.forward, 90);
        FUILabel Tip51 = new FUILabel(UI_ExchangePanelBK.GameObj, LSingleton<MCsv>.Instance.Str("dailytask_rule_tip5"), 12111710, new CYDATO.FVector2(210, 151));
        LUtil.UseVariable(Tip51);

        FUILabel Tip52 = new FUILabel(UI_ExchangePanelBK.GameObj, LSingleton<MCsv>.Instance.Str("dailytask_rule_tip6"), 10102010, new CYDATO.FVector2(166, -140));
        LUtil.UseVariable(Tip52);

        // Name and info labels start empty and are filled from the dictionaries by InitItemInfo
        // and OnItemButton; the info text wraps at 210 wide.
        UI_ExchangeItemName = new FUILabel(UI_ExchangePanelBK.GameObj, "", 11101510, new CYDATO.FVector2(109, -20), UIWidget.Pivot.Top);
        UI_ExchangeItemInfo = new FUILabel(UI_ExchangePanelBK.GameObj, "", 10111810, new CYDATO.FVector2(109, -64), UIWidget.Pivot.Top);
        UI_ExchangeItemInfo.MaxWidth = 210;
        // Creates a holder up front so UI_ExchangeDesItem is non-null before the first selection
        // destroys and replaces it.
        UI_ExchangeDesItem = FUITool.AddEmptyObject(UI_ExchangePanelBK.GameObj, "pic obj");

        // Item row container; RefreshExchangeItem clears it and parents the item objects to its
        // GameObj.
        UI_ItemGroup = new FUIScrollGroup(UI_ExchangePanelBK.GameObj, new UnityEngine.Vector2(189, 68), new UnityEngine.Vector4(0, 0, 450, 130), new UnityEngine.Vector2(3, 3), FUIScrollGroup.STYLE.VERTICLE, true);


        // The login panel uses the same frame layout as the rule panel at 590 wide, so its strips
        // are 570 wide.
        FUIPanel LoginDays1 = new FUIPanel(Center, "login_days", 5003);
        LoginDays1.LocalScal = new Vector3(590, 130);
        LoginDays1.LocalPosition = new Vector3(-134, -250);
        FUISprite tipSprite3 = FUISprite.Create(LoginDays1.GetAnchor(UIWidget.Pivot.TopRight), 5005);
        tipSprite3.LocalScal = new Vector3(LoginDays1.LocalScal.x - 20, 46);
        tipSprite3.LocalPosition = new Vector3(0, -22, 0);
        FUISprite tipSprite4 = FUISprite.Create(LoginDays1.GetAnchor(UIWidget.Pivot.Bottom), 5007);
        tipSprite4.LocalScal = new Vector3(LoginDays1.LocalScal.x - 20, 37);
        tipSprite4.LocalPosition = new Vector3(0, 16, 0);
        FUILabel title2 = new FUILabel(LoginDays1.GameObj, LSingleton<MCsv>.Instance.Str("dailytask_rule_tip7"), 11102010, new CYDATO.FVector2(-209, 87));
        LUtil.UseVariable(title2);
        FUILabel Tip_1 = new FUILabel(LoginDays1.GameObj, LSingleton<MCsv>.Instance.Str("dailytask_rule_tip8"), 11101510, new CYDATO.FVector2(-187, 28));
        LUtil.UseVariable(Tip_1);
        FUILabel Tip_2 = new FUILabel(LoginDays1.GameObj, LSingleton<MCsv>.Instance.Str("dailytask_rule_tip9"), 11101510, new CYDATO.FVector2(-187, -21));
        LUtil.UseVariable(Tip_2);


        FUISprite bg2 = FUISprite.Create(LoginDays1.GameObj, 16010, new CYDATO.FVector2(0, 0));
        bg2.LocalScal = new Vector3(588, 3);
        bg2.LocalPosition = new Vector3(0, 4, 0);
        // Column j shows day days[j] on top and icons[j] below; both tables need at least 7
        // entries for the loop.
        int[] days = { 1, 2, 3, 4, 5, 6, 7 };
        int[] icons = { 1, 2, 2, 3, 3, 4, 4 };

        // Columns are 53 apart: the day j label sits at x -62 + 53j (day 7 at 256), and its
        // separator line sits 23 further left at -85 + 53j.
        Vector3 pos0 = new Vector3(-62, 33, 0);
        Vector3 pos1 = new Vector3(- 62, -27, 0);
        Vector3 pos2 = new Vector3(-85, 3, 0);
        Vector3 offetpic2 = new Vector3(53, 0, 0);

        // Count of logged-in days. The first haveLogin columns get an overlay sprite on their day
        // label, so 3 marks days 1 to 3, 0 marks none, and 7 or more marks all.
        uint haveLogin = MDailyTask_Week.Instance.m_LastLoginDay;
        for (int j = 0; j < 7; j++)
        {
            FUISprite line = FUISprite.Create(LoginDays1.GameObj, 16010, null);
            line.LocalPosition = pos2 + offetpic2 * j;
            line.LocalScal = new Vector3(103, 2);
            line.transform.Rotate(Vector3.forward, 90);

            FUILabel Tip_3 = new FUILabel(LoginDays1.GameObj, days[j].ToString(), 10111810);
            Tip_3.LocalPosition = pos0 + offetpic2 * j;
            FUILabel Tip_4 = new FUILabel(LoginDays1.GameObj, icons[j].ToString(), 10111810);
            Tip_4.LocalPosition = pos1 + offetpic2 * j;

            if (j < haveLogin)
            {
                FUISprite over = FUISprite.Create(LoginDays1.GameObj, 3138, null);
                over.LocalPosition = pos0 + offetpic2 * j;
            }
        }

        // Order matters: InitItemInfo reads the dictionaries that RefreshExchangeItem fills.
        RefreshExchangeItem();
        InitItemInfo();
    }

    /// <summary>
    /// Rebuilds the item row from scratch. The group and all five dictionaries are cleared first so
    /// that re-adding the same slot keys does not throw on a duplicate Add. It does nothing before
    /// OnCreateUI has made the group.
    /// </summary>
    public void RefreshExchangeItem()
    {
        if (UI_ItemGroup == null)
            return;

        UI_ItemGroup.Clear();

        UI_ExchangeItemDic.Clear();
        UI_ExchangeItemNameDic.Clear();
        UI_ExchangeItemInfoDic.Clear();
        UI_ExchangeItemBKDic.Clear();
        UI_ExchangeItemPicDic.Clear();
        
        // Slots 1 to 4 are placed 110 apart at x -164, -54, 56 and 166. A slot with no exchange
        // entry is skipped but still takes its position, leaving a gap.
        float offetX =110;
        Vector3 itemPos = new Vector3(-164, 0);
        for (uint i = 1; i < 5; i++)
        {
            CreateExchangeItemUI(UI_ItemGroup.GameObj, itemPos, i);
            itemPos += new Vector3(offetX, 0);
        }
    }

    /// <summary>
    /// Builds one item cell for slot num and records its button, name, tips, background id and icon
    /// id under num. It returns without adding anything when the slot has no exchange entry.
    /// </summary>
    public void CreateExchangeItemUI(GameObject parent, Vector3 pos, uint num)
    {
        if (!MDailyTask_Week.Instance.m_DailyTask_ExchangeItem.ContainsKey(num))
            return;

        EDailyTask_ExchangeItem exchangeItem = MDailyTask_Week.Instance.m_DailyTask_ExchangeItem[num];
        // The item row, looked up by the exchange entry's item id, supplies color, icon, name and
        // tips.
        ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(exchangeItem.m_itemID);
        GameObject itemParent = FUITool.AddEmptyObject(parent, num.ToString());
        itemParent.transform.localPosition = pos;

        // Background is picked from UI_ItemBk by color; for example, color 2 gives index 1 and
        // sprite 16005.
        FUIPanel itemBKPic = new FUIPanel(itemParent, "BK", UI_ItemBk[csvItem["color"].ToInt() - 1]);
        itemBKPic.LocalPosition = new Vector3(0, 0);
        itemBKPic.LocalScal = new Vector3(100, 100);

        FUIButton itemButton = new FUIButton(itemBKPic.GameObj, csvItem["icon"].ToInt(), 14502, 14503, "", -1);
        // The middle sprite hidden here serves as the selection highlight that the selection loops
        // toggle.
        itemButton.MiddleSprite.Active = false;
        itemButton.FrontSprite.Active = false;
        // Passes num as the event argument so OnItemButton knows which slot was clicked.
        itemButton.AddEvent(FEventType.OnClick, OnItemButton, num);
        UI_ExchangeItemDic.Add(num, itemButton);
        UI_ExchangeItemNameDic.Add(num, csvItem.name);
        UI_ExchangeItemInfoDic.Add(num, csvItem.tips);
        UI_ExchangeItemBKDic.Add(num, UI_ItemBk[csvItem.color - 1]);
        UI_ExchangeItemPicDic.Add(num, csvItem.icon);
    }

    /// <summary>
    /// Drops references and empties the dictionaries so the next OnCreateUI starts from empty
    /// state; the enlarged picture holder is destroyed explicitly.
    /// </summary>
    protected override void OnDestoryUI()
    {
        UI_ItemGroup = null;
        UI_ExchangeItemDic.Clear();
        UI_ExchangeItemNameDic.Clear();
        UI_ExchangeItemInfoDic.Clear();
        UI_ExchangeItemPicDic.Clear();
        UI_ExchangeItemBKDic.Clear();

        UI_ExchangeItemName = null;
        UI_ExchangeItemInfo = null;
        UI_ExchangePanelBK = null;
        Object.Destroy(UI_ExchangeDesItem);
    }

    /// <summary>
    /// args carries the slot number registered in CreateExchangeItemUI, so the cast to uint matches
    /// that boxed value. The lookups below assume that slot is present in the dictionaries.
    /// </summary>
    void OnItemButton(object obj, object args, object backargs)
    {
        uint isPress = (uint)args;
        SelectIndex = isPress;
        UI_ExchangeItemName.text = UI_ExchangeItemNameDic[SelectIndex];
        UI_ExchangeItemInfo.text = UI_ExchangeItemInfoDic[SelectIndex];
        // Destroys the previous enlarged picture before building a new one under the rule panel,
        // so only one remains.
        if (UI_ExchangeDesItem != null)
        {
            Object.Destroy(UI_ExchangeDesItem);
        }
        UI_ExchangeDesItem = FUITool.AddEmptyObject(UI_ExchangePanelBK.GameObj, "pic obj");
        FUIPanel descItemBKPic = new FUIPanel(UI_ExchangeDesItem, "item_des_bk", UI_ExchangeItemBKDic[SelectIndex]);
        descItemBKPic.LocalScal = new Vector3(100, 100);
        descItemBKPic.LocalPosition = new Vector3(31, -54);
        // The icon panel is a child of its background and sits at its origin.
        FUIPanel descItemPic = new FUIPanel(descItemBKPic.GameObj, "item_des_pic", UI_ExchangeItemPicDic[SelectIndex]);
        LUtil.UseVariable(descItemPic);

        LUtil.Log("点击事件------------------" + isPress.ToString(), LUtil.LogType.Normal);

        // Shows the highlight only on the selected slot and hides it on every other slot.
        foreach (uint i in UI_ExchangeItemDic.Keys)
        {
            if (i == SelectIndex)
            {
                UI_ExchangeItemDic[i].MiddleSprite.Active = true;
            }
            else
            {
                UI_ExchangeItemDic[i].MiddleSprite.Active = false;
            }
        }
    }

    /// <summary>
    /// Preselects slot 4 with the same steps as OnItemButton, placing the picture at y -58 instead
    /// of -54. Slot 4 must have an exchange entry, because the dictionary lookups throw
    /// KeyNotFoundException otherwise.
    /// </summary>
    void InitItemInfo()
    {
        SelectIndex = 4;
        UI_ExchangeItemName.text = UI_ExchangeItemNameDic[SelectIndex];
        UI_ExchangeItemInfo.text = UI_ExchangeItemInfoDic[SelectIndex];
        if (UI_ExchangeDesItem != null)
        {
            Object.Destroy(UI_ExchangeDesItem);
        }
        UI_ExchangeDesItem = FUITool.AddEmptyObject(UI_ExchangePanelBK.GameObj, "pic obj");
        FUIPanel descItemBKPic = new FUIPanel(UI_ExchangeDesItem, "item_des_bk", UI_ExchangeItemBKDic[SelectIndex]);
        descItemBKPic.LocalScal = new Vector3(100, 100);
        descItemBKPic.LocalPosition = new Vector3(31, -58);
        FUIPanel descItemPic = new FUIPanel(descItemBKPic.GameObj, "item_des_pic", UI_ExchangeItemPicDic[SelectIndex]);
        LUtil.UseVariable(descItemPic);

        foreach (uint i in UI_ExchangeItemDic.Keys)
        {
            if (i == SelectIndex)
            {
                UI_ExchangeItemDic[i].MiddleSprite.Active = true;
            }
            else
            {
                UI_ExchangeItemDic[i].MiddleSprite.Active = false;
            }
        }
    }

    /// <summary>
    /// Closes this rule screen and reopens the daily task screen.
    /// </summary>
    private void OnRetrun(object args, object obj, object backargs)
    {
        DestoryUI();
        UIDailyTask.Instance.CreateUI();
    }
}
