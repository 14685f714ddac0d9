/*
 * Runs the box-opening screen. The player picks one of three boxes and sees its possible items as
 * a horizontal strip, plus the boxes, keys and diamonds an opening needs, and a button that asks
 * CPackage to use the box once or five times. SlectItem stores the choice in m_index and rebuilds
 * the name, cost and strip areas. Results come back through RefreshAllInfo, which rebuilds the
 * strip and steps it left one tween at a time. OnAnimDone chains those steps until the move count
 * reaches m_turnTimes, then DisplayGood shows the reward. The strip maps, keyed by one-based
 * position, are shared by building, animation and highlighting, and Clear resets them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SoulProtocol;
using CYDATO;

public class UIOpenBox : UISingleton<UIOpenBox>
{
    /// <summary>
    /// The three openable box item ids. A box's position here is the m_index used for CSV lookups,
    /// package counts, the select-list child name and m_hasOpenNum keys.
    /// </summary>
    private static int[] m_boxID = new int[]{ 1303001001, 1303001002, 1303001003};
    /// <summary>
    /// Background sprite for each item color. A color value c uses entry c - 1, so colors 1 to 6
    /// are the accepted range.
    /// </summary>
    private static int[] UI_ItemBk = new int[]{16004, 16005, 16006, 16007, 16008, 16009}; 
    /// <summary>
    /// Per-call change of the select marker's pulse scale. It is static, so its sign and m_scale
    /// carry over between openings of this UI.
    /// </summary>
    private static float m_rate = 0.01f;
    private static float m_scale = 1f;
    /// <summary>
    /// Number of strip panels the animation drives. RefreshItemInfo pads the strip up to this many,
    /// and OnAnimDone walks keys 1 to this value.
    /// </summary>
    private static int DISPLAYNUM = 11;
    /// <summary>
    /// Horizontal spacing between strip panels and also the distance of each animation step, so one
    /// step shifts the strip by exactly one panel.
    /// </summary>
    private static float STEP = 140f;
    /// <summary>
    /// Scale a winning panel tweens to in PlayAnim.
    /// </summary>
    private static Vector3 SIZE = new Vector3(1.2f, 1.2f, 1.2f);

    /// <summary>
    /// Strip bounds computed by RefreshItemInfo (-700 and 1300 with the defaults); nothing here
    /// reads them back.
    /// </summary>
    private float m_leftPos = 0;
    private float m_rightPos = 0;
    /// <summary>
    /// Move count a panel must reach before the spin stops. SetTimes derives it from the won item's
    /// strip position.
    /// </summary>
    private int m_turnTimes = 10;
    /// <summary>
    /// One-based strip key of the won item, found by SetTimes.
    /// </summary>
    private int m_itemIndex = 1;
    /// <summary>
    /// Strip entry count. It starts as the effect row's listed item count and is raised to
    /// DISPLAYNUM by padding.
    /// </summary>
    private int m_count = 0;
    private int m_index = 1;
    /// <summary>
    /// When set, each opening uses five boxes instead of one, which scales both the cost shown and
    /// the count sent.
    /// </summary>
    private bool m_check = false;//批量开启
    /// <summary>
    /// True from RefreshAllInfo until DisplayGood. While it is set, CreateItemUI leaves new panels
    /// off the scroll group.
    /// </summary>
    public bool m_isOpenBox = false;
    private int m_boxCost = 0;
    private int m_keyCost = 0;
    /// <summary>
    /// Box id to preselect. GetBoxIndex consumes it and resets it to 0 when it matches an entry of
    /// m_boxID.
    /// </summary>
    public int  m_cacheBoxID = 0;
    /// <summary>
    /// Openings requested per box id since OnCreateUI cleared the map. A positive count switches
    /// the open button to its repeat label.
    /// </summary>
    private Dictionary<int, int> m_hasOpenNum = new Dictionary<int,int>();
    /// <summary>
    /// 1 selects the normal confirmation text and 2 the one used when boxes are held but no key
    /// item. RefreshOpenInfo picks the value and OnOpenClick reads it.
    /// </summary>
    private int m_openType = 1;

    /// <summary>
    /// Results of the latest opening. m_item is its first entry and decides where the spin stops.
    /// </summary>
    private List<UseItemBoxMsg.Item> m_good = null;
    private UseItemBoxMsg.Item m_item = null;
    /// <summary>
    /// These four maps share one-based strip keys: the item row, background panel, icon button and
    /// move count of each strip slot. CreateItemUI fills all four under the same key.
    /// </summary>
    private Dictionary<int, ECsvItem> m_itemDic = new Dictionary<int, ECsvItem>();
    private Dictionary<int, FUIPanel> m_panelDic = new Dictionary<int, FUIPanel>();
    private Dictionary<int, FUIButton> m_buttonDic = new Dictionary<int, FUIButton>();
    private Dictionary<int, int> m_moveTimeDic = new Dictionary<int, int>();

    private FUIScrollGroup UI_BoxGroup = null;
    private FUIScrollGroup UI_ItemGroup = null;
    private FUIButton UI_SelectBtn = null;
    private FUILabel UI_BoxName = null;
    private FUILabel UI_BoxLeftTimes = null;
    private FUICheckBox UI_CheckBox = null;
    private GameObject m_opneInfo = null;
    private GameObject m_goodAchor = null;
    private FUISprite UI_MainPanel = null;
    private FUIPanel UI_Panelachor = null;

    /// <summary>
    /// Maps m_cacheBoxID to its position in m_boxID. For example, 1303001002 gives 1 and clears the
    /// cache, so the next call returns 0. A zero or unknown id gives 0, and an unknown id stays
    /// cached.
    /// </summary>
    protected int GetBoxIndex()
    {
        if (m_cacheBoxID == 0)
        {
            return 0;
        }
        else
        {
            for (int i = 0; i < m_boxID.Length; ++i)
            {
                if (m_boxID[i] == m_cacheBoxID)
                {
                    m_cacheBoxID = 0;
                    return i;
                }
            }
            return 0;
        }
    }

    #region 基本功能
    /// <summary>
    /// Builds the fixed layout. The box marker, name labels, cost area and strip start hidden or
    /// empty and are filled by the SlectItem call at the end.
    /// </summary>
    protected override void OnCreateUI()
    {
        UI_MainPanel = FUI.SpriteWithId(Center, 5009, UIWidget.Pivot.Center, new FVector4(1280, 720));

        FUIButton closeBtn = FUI.OneSpriteButtonWidthId(Center, 3222, new FVector4(0,0,607,320));
        closeBtn.BoxCollider.size = new Vector3(80,80,0);
        closeBtn.AddEvent(FEventType.OnClick, OnClose);

        new FUILabel(Top, LSingleton<MCsv>.Instance.Str("box_tittle"), 12102315, new FVector2(0,-37), UIWidget.Pivot.Center);

        GameObject boxBK =  FUITool.AddEmptyObject(Left, "box_bk");
        FUI.SpriteWithId(boxBK, 5004, UIWidget.Pivot.Center, new FVector4(176,610,139,-23));
        // The update handler on the box background drives the select marker's pulse in OnUpdate.
        IFOnUpdate onUpdate = (IFOnUpdate)FUITool.AddEvent(boxBK, FEventType.OnUpdate, OnUpdate);
        onUpdate.Times = 0.02f;
        UI_BoxGroup = new FUIScrollGroup(boxBK, new Vector2(61f, 272f), new Vector4(76f, -274, 156f, 600), new Vector2(0f, 20f), FUIScrollGroup.STYLE.VERTICLE);
        for (int i = 0; i < m_boxID.Length; ++i)
        {
            ECsvItem itemCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)m_boxID[i]);
            if (itemCsv == null)
                continue;
            // Boxes stack downward 200 apart: i = 0, 1, 2 sit at y -77, -277, -477. Each child is
            // named by its index so SlectItem can bind the marker to it by that name.
            GameObject itemObj = FUITool.AddEmptyObject(UI_BoxGroup.GameObj, i.ToString());
            itemObj.transform.localPosition = new Vector3((float)78.0, (float)(-200 * i - 77));
            FUIPanel boxIconPanel = new FUIPanel(itemObj, "icon", itemCsv.icon);
            boxIconPanel.LocalPosition = new Vector3(0,0);
            FUILabel boxNameLabel = new FUILabel(itemObj, itemCsv.name, 10101015, new FVector2(0f,-75f), UIWidget.Pivot.Center);
            boxNameLabel.color = CPackage.GetItemColor(itemCsv.color);
            FUITool.AddCollider(itemObj);
            // The index travels as the click argument, boxed as an enum value and unboxed back to
            // int in OnSelectItem.
            FUITool.AddEvent(itemObj, FEventType.OnClick, OnSelectItem, (UIGuildBuild.GUILD_BUILD_TYPE)i);
            UI_BoxGroup.AddObject(itemObj);
        }
        // Marker that brackets the selected box. Its two sprites sit 63.5 left and right of
        // centre, one turned 180 degrees, and it stays hidden until SlectItem shows it.
        UI_SelectBtn = new FUIButton(UI_BoxGroup.GameObj, 14500, 14500);
        //如果这两个坐标改了，是因为UI的Button层级一样，所以选择了子控件区分
        UI_SelectBtn.BottomSprite.transform.localPosition = new Vector3(-63.5f, 0, UI_SelectBtn.BottomSprite.transform.localPosition.z);
        UI_SelectBtn.MiddleSprite.transform.localPosition = new Vector3(63.5f, 0, UI_SelectBtn.BottomSprite.transform.localPosition.z);
        UI_SelectBtn.MiddleSprite.transform.Rotate(new Vector3(0.0f, 0.0f, 1f), 180f);
        UI_SelectBtn.Active = false;
        //选中状态和非选中状态
        //宝箱详细介绍
        
        GameObject showAchor = FUITool.AddEmptyObject(Left, "Show_Achor");
        FUI.SpriteWithId(showAchor,  5004, UIWidget.Pivot.Center, new FVector4(985,610,740,-23));
        UI_BoxName = new FUILabel(showAchor, ".", 11101015, new FVector2(712, 230), UIWidget.Pivot.Center);
        UI_BoxName.Active = false;
        UI_BoxLeftTimes = new FUILabel(showAchor, ".", 10101715, new FVector2(817, 230), UIWidget.Pivot.Right);
        UI_BoxLeftTimes.Active = false;
        UIRes res = new UIRes(showAchor, new UIRes.EN_RES_TYPE[]{UIRes.EN_RES_TYPE.DIA}, new Vector2(1127,227));
        UI_CheckBox = new FUICheckBox(showAchor, 3141, 3138);
        UI_CheckBox.LocalPosition = new Vector3(861,-271,0);
        UI_CheckBox.CheckBoxCom.isChecked = false;
        UI_CheckBox.CheckBoxCom.onStateChange = OnCheck;
        // The literal 5 in this tip must match the five-per-opening count used when m_check is set
        // in RefreshOpenInfo, OnOpenClick and OnOpenClickSecond.
        new FUILabel(showAchor, string.Format(LSingleton<MCsv>.Instance.Str("box_open_tip"), "[10101715]5[-]"), 10102315, new FVector2(931, -270), UIWidget.Pivot.Center);

        //物品滚动
        FUIPanel itemAchorPanel = new FUIPanel(showAchor, "items", new Vector3(800,200));
        itemAchorPanel.LocalPosition = new Vector3(734,100);
        // Top and bottom strips frame the item row, each 20 narrower than the anchor panel's
        // scale.
        FUISprite topItemBK =  FUISprite.Create(itemAchorPanel.GetAnchor(UIWidget.Pivot.Top), 5005);
        topItemBK.LocalScal = new Vector3(itemAchorPanel.LocalScal.x - 20, 46);
        topItemBK.LocalPosition = new Vector3(0, -22, 0.0f);
        FUISprite botItemBK = FUISprite.Create(itemAchorPanel.GetAnchor(UIWidget.Pivot.Bottom), 5007);
        botItemBK.LocalScal = new Vector3(itemAchorPanel.LocalScal.x - 20, 37);
        botItemBK.LocalPosition = new Vector3(0, 16);
        UI_ItemGroup = new FUIScrollGroup(itemAchorPanel.GameObj, new Vector2(-2f, 1), new Vector4(-0f,-0f,720,200), new Vector2(3f,3f), FUIScrollGroup.STYLE.HORIZONTAL);
        // Open counts restart with each build of the screen. Then the cached box, or the first
        // one, is selected, which fills the name, cost and strip areas.
        m_hasOpenNum.Clear();
        SlectItem(GetBoxIndex());
    }

    /// <summary>
    /// Pulses the select marker between about 0.9 and 1.0. Starting at 1.0 the rate flips to -0.01
    /// and the scale falls by 0.01 per call until it drops below 0.9. Then the rate flips back and
    /// the scale climbs again.
    /// </summary>
    protected void OnUpdate(System.Object obj, System.Object arg, System.Object isPress)
    {
        if (null == UI_SelectBtn || false == UI_SelectBtn.Active)
            return;
        if (m_scale >= 1.0f || m_scale < 0.9f)
            m_rate = -m_rate;
        m_scale += m_rate;
        UI_SelectBtn.transform.localScale = new Vector3(1, 1, 1) * m_scale;
    }

    /// <summary>
    /// Drops the widget references. RefreshAllInfo checks UI_MainPanel for null, so results that
    /// arrive after this are ignored.
    /// </summary>
    protected override void OnDestoryUI()
    {
        m_isOpenBox = false;
        m_check = false;
        UI_BoxGroup = null;
        UI_SelectBtn = null;
        UI_BoxName = null;
        UI_BoxLeftTimes = null;
        UI_CheckBox = null;
        UI_MainPanel = null;
        UI_ItemGroup = null;
        m_itemDic.Clear();
    }

    private void OnSelectItem(System.Object obj, System.Object arg, System.Object isPress)
    {
        SlectItem((int)arg);
    }

    private void OnClose(System.Object obj, System.Object arg, System.Object isPress)
    {
        // The inherited close flag is set before DestoryUI runs.
        mIsPlayerClose = true;
        DestoryUI();
    }

    /// <summary>
    /// Keeps the checkbox, m_check and the cost area in step. The cost area is rebuilt because the
    /// needed box and key counts scale with the batch size.
    /// </summary>
    private void OnCheck(bool isCheck)
    {
        if (null == UI_CheckBox)
            return;
        UI_CheckBox.CheckBoxCom.isChecked = isCheck;
        m_check = isCheck;
        RefreshOpenInfo();

        LUtil.Log("--------------------------------OnCheck------------------------" + m_check.ToString(), LUtil.LogType.Normal, false);
    }
    #endregion

    #region 选择宝箱
    /// <summary>
    /// Reparents the marker under the chosen box's child by its index name and recentres it. It
    /// then rebuilds the name, cost and strip, which also wipes any spin state through Clear.
    /// </summary>
    private void SlectItem(int index)
    {
        if (false == UI_SelectBtn.Active)
        {
            UI_SelectBtn.Active = true;
        }
        LUtil.Log("---------------------OnSelectItem--------------------" + index.ToString(), LUtil.LogType.Normal, false);
        UI_BoxGroup.Bind(UI_SelectBtn, index.ToString());
        UI_SelectBtn.transform.localPosition = new Vector3(0, 0);
        m_index = index;
        RefreshBoxName();
        RefreshOpenInfo();
        RefreshItemInfo();
        UI_ItemGroup.IsCanDrag = true;
    }

    /// <summary>
    /// Finds the won item's strip key by id and sets m_turnTimes to that key plus 13; for example,
    /// key 3 gives 16. Padding can repeat items, so only the first match found is used. With no
    /// match, m_itemIndex keeps its previous value, which is 1 after Clear.
    /// </summary>
    public void SetTimes()
    {
        foreach(KeyValuePair<int, ECsvItem> itemPair in m_itemDic)
        {
            if (itemPair.Value.id == m_item.id)
            {
                m_itemIndex = itemPair.Key;
                break;
            }
        }
        m_turnTimes =  18 + m_itemIndex - 5;
    }

    /// <summary>
    /// Resets spin and strip state. The maps must be empty before CreateItemUI adds keys again,
    /// because Dictionary.Add throws on a repeated key.
    /// </summary>
    public void Clear()
    {
        m_leftPos = 0;
        m_rightPos = 0;
        m_turnTimes = 10;
        m_itemIndex = 1;
        m_item = null;
        m_count = 0;
        m_panelDic.Clear();
        m_buttonDic.Clear();
        m_itemDic.Clear();
        m_moveTimeDic.Clear();
        m_good = null;
    }

    /// <summary>
    /// Runs after each 0.3 second step. Panels whose position plus the anchor offset is at or left
    /// of -700 (the strip start, -STEP * 5) move to local x 1260, then each panel's move count
    /// rises. When a count equals m_turnTimes the chain stops without another tween. All counts
    /// start at 1 and rise together, so key 1 reaches it first and the reward appears after
    /// m_turnTimes - 1 steps; for m_turnTimes 16 that is 15 steps, or 2100 units.
    /// </summary>
    private void OnAnimDone(UITweener tween, object arg)
    {
        for(int i = 1; i <= DISPLAYNUM; ++i)
        {
            FUIPanel panel = m_panelDic[i];
            if (panel.LocalPosition.x + UI_Panelachor.LocalPosition.x <= -700)
            {
                m_panelDic[i].LocalPosition = new Vector3(1260, 0);
            }
            m_moveTimeDic[i] = m_moveTimeDic[i] + 1;
            if (m_moveTimeDic[i] == m_turnTimes)
            {
                if (1 == i)
                {
                    if (null != m_good)
                    {
                        // Only a single reward gets its strip panel enlarged; batch results go
                        // straight to the icon row.
                        if (m_good.Count == 1)
                        {
                            PlayAnim(m_itemIndex, true);
                        }
                        DisplayGood(m_good);
                    }
                }
                return;
            }
        }
        // Each step slides the whole anchor one STEP left and chains back into this method.
        UI_Panelachor.TweenPosition(
            new Vector3(UI_Panelachor.LocalPosition.x - STEP, 0), 
            0.3f,
            0,
            OnAnimDone, 
            null, 
            UITweener.Style.Once);
    }

    /// <summary>
    /// Scales the panel at a strip key to SIZE when dir is true, or back to 1 otherwise. Its
    /// button's middle sprite is shown either way, and unknown keys are ignored.
    /// </summary>
    public void PlayAnim(int index, bool dir)
    {
        if (m_panelDic.ContainsKey(index))
        {
            Vector3 size = Vector3.zero;
            if (dir)
            {
                size = SIZE;
            }
            else
            {
                size = new Vector3(1, 1, 1);
            }
            m_buttonDic[index].MiddleSprite.Active = true;
            m_panelDic[index].TweenScale(size, 0.3f, 0f, null, null, UITweener.Style.Once) ;
        }
    }

    /// <summary>
    /// Entry point for opening results, which are dropped once the screen is destroyed. m_isOpenBox
    /// is set before RefreshItemInfo so the rebuilt panels stay off the scroll group. items is
    /// stored only after that rebuild because the rebuild nulls m_good. items must hold at least
    /// one entry, since its first entry decides the stop position.
    /// </summary>
    public void RefreshAllInfo(List<UseItemBoxMsg.Item> items)
    {
        if (null == UI_MainPanel)
            return;
        m_isOpenBox = true;
        //显示详细信息
        RefreshBoxName();
        RefreshOpenInfo();
        RefreshItemInfo();
        m_good = items;
        m_item = m_good[0];
        SetTimes();
        // The first step starts here; OnAnimDone chains the rest.
        UI_Panelachor.TweenPosition(
            new Vector3(UI_Panelachor.LocalPosition.x - STEP, 0),
            0.3f,
            0,
            OnAnimDone,
            null,
            UITweener.Style.Once);
    }

    /// <summary>
    /// Ends the open state, then shows one reward in detail or several as an icon row. A null list
    /// only clears the flag.
    /// </summary>
    public void DisplayGood(List<UseItemBoxMsg.Item> items)
    {
        m_isOpenBox = false;
        if (null == items)
            return;
        if (items.Count == 1)
        {
            CreatGoodPanel(items[0].id, items[0].num);
        }
        else
        {
            CreatGoodPanel(items);
        }
        //抽到一个展示，多个展示
    }

    /// <summary>
    /// Replaces any earlier reward display with a detailed one for a single item. Nothing beyond
    /// the divider is drawn when the id has no item row.
    /// </summary>
    private void CreatGoodPanel(int id, int num)
    {
        if (m_goodAchor != null)
        {
            GameObject.DestroyImmediate(m_goodAchor);
        }
        m_goodAchor = FUITool.AddEmptyObject(Bottom, "good_panel");
        m_goodAchor.transform.localPosition = new Vector3(88, 202);//88,202,0
        FUIPanel gapPanel = new FUIPanel(m_goodAchor, "gap", 5008);
        gapPanel.LocalScal = new Vector3(450, 4);
        gapPanel.LocalPosition = new Vector3(0, 3);
        ECsvItem goodItem = null;
        if (LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>((uint)id, out goodItem))
        {
            FUIPanel bkPanel = new FUIPanel(m_goodAchor, "BK", UI_ItemBk[goodItem["color"].ToInt() - 1]);//fuck! start from 0, the iconId also start from 0, but the idx start from 1
            bkPanel.LocalPosition = new Vector3(-175, 90);
            GameObject achor = FUITool.AddEmptyObject(bkPanel.GameObj, "item_achor");
            // The icon anchor is shifted 2 along z from its background, the same offset
            // CreateItemUI uses for strip icons.
            achor.transform.localPosition = new Vector3(achor.transform.localPosition.x, achor.transform.localPosition.y, achor.transform.localPosition.z - 2);
            FUIPanel iconPanel = new FUIPanel(achor, "item_pic", goodItem["icon"].ToInt());
            
            new FUILabel(m_goodAchor, goodItem["name"].ToString(), 11111710, new FVector2(0, 120), UIWidget.Pivot.Center);//0,120
            // Equipment shows its level and the combat value it would give the current career.
            // When that differs from the equipped piece, an arrow and the gap are added. Other
            // items show the count won and their info text.
            if (SCommon.IsEquipment(id))
            {
                new FUILabel(m_goodAchor, LSingleton<MCsv>.Instance.Str("forge_level"), 10131510, new FVector2(-64, 85), UIWidget.Pivot.Center);
                new FUILabel(m_goodAchor, LSingleton<MCsv>.Instance.Str("force"), 10131510, new FVector2(-64, 47), UIWidget.Pivot.Center);
                int combat = GetEquipmentCombat((uint)id);
                new FUILabel(m_goodAchor, goodItem["lv"].ToString(), 10131810, new FVector2(0, 85), UIWidget.Pivot.Center);
                new FUILabel(m_goodAchor, combat.ToString(), 10131810, new FVector2(9, 47), UIWidget.Pivot.Center);

                UIBaseSystem.CombatDir dir = UIBaseSystem.CombatDir.equal;
                int deltValue = 0;

                ComEquipmentCombat((uint)id, combat, out dir, out deltValue);
                if (dir != UIBaseSystem.CombatDir.equal)
                {
                    // Up and down each pick their own arrow sprite and font. The gap is never
                    // negative here, because ComEquipmentCombat returns its absolute value.
                    int idIcon = dir == UIBaseSystem.CombatDir.up ? 15016 : 15017;
                    int idFontFlags = dir == UIBaseSystem.CombatDir.up ? 10111010 : 10111310;
                    FUISprite.Create(m_goodAchor, idIcon, new FVector2((float)71, (float)47));
                    new FUILabel(m_goodAchor, deltValue.ToString(), idFontFlags, new FVector2(90, 47), UIWidget.Pivot.Right);
                    new FUILabel(m_goodAchor, "(", 10131810, new FVector2(48, 47), UIWidget.Pivot.Center);
                    new FUILabel(m_goodAchor, ")", 10131810, new FVector2(143, 47), UIWidget.Pivot.Center);
                }
            }
            else
            {
                new FUILabel(m_goodAchor, LSingleton<MCsv>.Instance.Str("ItemAmount"), 10131510, new FVector2(-64, 85), UIWidget.Pivot.Center);
                new FUILabel(m_goodAchor, LSingleton<MCsv>.Instance.Str("ItemTips"), 10131510, new FVector2(-47, 47), UIWidget.Pivot.Center);
                new FUILabel(m_goodAchor, num.ToString(), 10131810, new FVector2(0, 85), UIWidget.Pivot.Center);
                new FUILabel(m_goodAchor, goodItem["info"].ToString(), 10131810, new FVector2(25, 47), UIWidget.Pivot.Right);
            }
        }
    }

    /// <summary>
    /// Row layout for several rewards. Button n sits at x -268 + 140n, so the fourth (n = 3) is at
    /// 152, and each button opens the item tips for its id.
    /// </summary>
    private void CreatGoodPanel(List<UseItemBoxMsg.Item> items)
    {
        if (m_goodAchor != null)
        {
            GameObject.DestroyImmediate(m_goodAchor);
        }
        m_goodAchor = FUITool.AddEmptyObject(Bottom, "good_panel");
        m_goodAchor.transform.localPosition = new Vector3(88, 202);//88,202,0
        FUIPanel gapPanel = new FUIPanel(m_goodAchor, "gap", 5008);
        gapPanel.LocalScal = new Vector3(450, 4);
        gapPanel.LocalPosition = new Vector3(0, 3);
        FUIScrollGroup group = new FUIScrollGroup(m_goodAchor, new Vector2(-2f, 1), new Vector4(22, 84, 720, 200), new Vector2(3f, 3f), FUIScrollGroup.STYLE.HORIZONTAL);
        int index = 0;
        foreach (UseItemBoxMsg.Item item in items)
        {
            ECsvItem goodItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.id);
            FUIButton itemBtn = new FUIButton(group.GameObj, UI_ItemBk[goodItem["color"].ToInt() - 1], goodItem.icon, "", -1);
            itemBtn.LocalPosition = new Vector3(-268,77) + new Vector3(140, 0) * index;
            itemBtn.AddEvent(FEventType.OnClick, OnItemInfo, (uint)item.id);
            index++;
        }
    }

    /// <summary>
    /// Rebuilds the strip for the selected box. Clear runs first so the shared maps are empty
    /// before CreateItemUI adds keys.
    /// </summary>
    private void RefreshItemInfo()
    {
        Clear();
        if (null == UI_ItemGroup)
            return;
        m_good = null;
        UI_ItemGroup.Clear();
        m_itemDic.Clear();
        //创建滚动
        //每个物品一个Panel
        UI_Panelachor = new FUIPanel(UI_ItemGroup.GameObj, "panel_achor", new Vector3(1, 1));
        UI_ItemGroup.AddObject(UI_Panelachor.GameObj);
        ECsvItemEffect itemEffectCsv = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>((uint)m_boxID[m_index]);
        float step = STEP;
        // DISPLAYNUM / 2 is integer division, so the first panel sits at -140 * 5 = -700.
        // m_rightPos comes to -700 + 15 * 140 - 100 = 1300.
        Vector3 startPos = new Vector3((float)(-step * (DISPLAYNUM / 2)),0,0);
        m_leftPos = startPos.x;
        LUtil.UseVariable(m_leftPos);
        m_rightPos = startPos.x + ((DISPLAYNUM + 4) * STEP) - 100;
        LUtil.UseVariable(m_rightPos);
        ECsvItem itemCsv = null;
        int ind = 1;
        // m_count starts at the row's listed count, including ids with no item row, while keys
        // advance only for panels actually made.
        m_count = itemEffectCsv.items.Length;
        for (int i = 0; i < m_count; ++i )
        {
            uint itemid =(uint)itemEffectCsv.items[i].Id;
            itemCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemid);
            if (null != itemCsv)
            {
                CreateItemUI(UI_Panelachor.GameObj, startPos, itemCsv, ind);
                startPos = startPos +  new Vector3(step,0,0);
                ind++;
            }
        }
        // Pads the strip to DISPLAYNUM by copying earlier keys in order. For example, four items
        // give keys 5 to 11 holding items 1, 2, 3, 4, 1, 2, 3. This needs at least one resolved
        // item, and rows listing DISPLAYNUM or more entries skip padding.
        int key = 1;
        while(m_count < DISPLAYNUM)
        {
            if (key > m_itemDic.Count)
            {
                key = 1;
            }
            ECsvItem item = m_itemDic[key];
            CreateItemUI(UI_Panelachor.GameObj, startPos,item, ind);
            startPos = startPos +  new Vector3(step,0,0);
            m_count++;
            key++;
            ind++;
        }
    }

    /// <summary>
    /// Creates one strip slot and registers it under index in all four strip maps. The icon
    /// button's middle and front sprites start hidden; PlayAnim later shows the middle one on the
    /// winner.
    /// </summary>
    public void CreateItemUI(GameObject parent, Vector3 pos, ECsvItem item, int index)
    {
        FUIPanel bkPanel = new FUIPanel(parent, "BK", UI_ItemBk[item["color"].ToInt() - 1]);
        bkPanel.LocalPosition = pos;
        m_panelDic.Add(index, bkPanel);
        m_itemDic.Add(index, item);
        GameObject achor = FUITool.AddEmptyObject(bkPanel.GameObj, "item_achor");
        achor.transform.localPosition = new Vector3(achor.transform.localPosition.x, 
                                                    achor.transform.localPosition.y, 
                                                    achor.transform.localPosition.z - 2);
        FUIButton itemBtn = new FUIButton(achor, item["icon"].ToInt(), 14502, 14503);
        itemBtn.MiddleSprite.Active = false;
        itemBtn.FrontSprite.Active = false;
        m_buttonDic.Add(index, itemBtn);
        m_moveTimeDic.Add(index, 1);
        // During an opening the panel stays only under the moving anchor instead of joining the
        // scroll group.
        if (false == m_isOpenBox)
        {
            UI_ItemGroup.AddObject(bkPanel.GameObj);
        }
        itemBtn.AddEvent(FEventType.OnClick, OnItemInfo, item.id);
    }

    /// <summary>
    /// Shows the shared tips window for the clicked item. The id must be set on the tips instance
    /// before CreateUI builds it.
    /// </summary>
    public void OnItemInfo(System.Object obj, System.Object args, System.Object backargs)
    {
        uint itemID = (uint)args;
        LUtil.Log("----------------------------开宝箱展示物品-----------------------------------------------" + itemID, LUtil.LogType.Normal, false);
        TipsSingleton<UIHerosoulMarketTips>.Instance.mItemid = itemID;
        TipsSingleton<UIHerosoulMarketTips>.Instance.CreateUI();
    }
    #endregion

    #region 刷新信息
    /// <summary>
    /// Only indexes 0 to 2, the three m_boxID entries, are shown. A box without an item row leaves
    /// the labels unchanged.
    /// </summary>
    private void RefreshBoxName()
    {
        if (m_index > -1 && m_index < 3)
        {
            ECsvItem boxCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)m_boxID[m_index]);
            LUtil.Log("---------------------RefreshBoxName--------------------" + m_boxID[m_index].ToString(), LUtil.LogType.Normal, false);
            if (null == boxCsv)
                return;
            if (false == UI_BoxName.Active)
            {
                UI_BoxName.Active = true;
            }
            UI_BoxName.text = boxCsv.name;
            UI_BoxName.color = CPackage.GetItemColor(boxCsv.color);
            if (false == UI_BoxLeftTimes.Active)
            {
                UI_BoxLeftTimes.Active = true;
            }
            // The remaining count is read from the package on each refresh, so it reflects the
            // latest opening.
            UI_BoxLeftTimes.text = string.Format(LSingleton<MCsv>.Instance.Str("box_left_tip"), LSingleton<CPackage>.Instance.GetItemNum(m_boxID[m_index]));
        }
    }

    /// <summary>
    /// Stores the diamond price of one box and of one unit of its cost item. The cost item is the
    /// last key enumerated from the effect row's cost map, so with one entry it is that entry.
    /// </summary>
    private void SetBoxCost()
    {
        ECsvItem boxCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)m_boxID[m_index]);
        uint itemId = 0;
        ECsvItemEffect ecsv = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>((uint)m_boxID[m_index]);
        foreach (uint tmpId in ecsv.cost.Keys)
        {
            itemId = tmpId;
        }
        ECsvItem costItemCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId);
        m_boxCost = boxCsv.Diamondprices;
        m_keyCost = costItemCsv.Diamondprices;
    }

    /// <summary>
    /// Rebuilds the cost area and open button from current package counts. Needed boxes equal the
    /// batch size, needed keys are the per-open cost times it, and each shortfall is priced in
    /// diamonds. For example, batch 5, 1 key per opening, 2 boxes and 3 keys held, box price 10 and
    /// key price 4 give (5-2)*10 + (5-3)*4 = 38.
    /// </summary>
    private void RefreshOpenInfo()
    {
        if (m_opneInfo != null)
        {
            GameObject.DestroyImmediate(m_opneInfo);
        }
        m_opneInfo = FUITool.AddEmptyObject(Bottom, "open_info");
        int time = 1;
        if (m_check)
        {
            time = 5;
        }
        int boxNum = LSingleton<CPackage>.Instance.GetItemNum(m_boxID[m_index]);
        int boxCostNum = time;
        uint itemId = 0;
        ECsvItemEffect ecsv = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>((uint)m_boxID[m_index]);
        foreach (uint tmpId in ecsv.cost.Keys)
        {
            itemId = tmpId;
        }
        
        // Expects the effect row to list a cost item, since the last key found is used to index
        // the cost map.
        int costItemCostNum = (int)ecsv.cost[itemId] * time;
        int costItemNum = LSingleton<CPackage>.Instance.GetItemNum((int)itemId);
        int cost = 0;


        SetBoxCost();

        if (boxNum < boxCostNum)
        {
            cost += (boxCostNum - boxNum) * m_boxCost;
        }

        if (costItemNum < costItemCostNum)
        {
            cost += (costItemCostNum - costItemNum) * m_keyCost;
        }
        // With a shortfall, the diamond amount is shown left of the key count; otherwise the key
        // count is shown alone at x 80.
        if (cost > 0)
        {
            FUIPanel moneyPanel = new FUIPanel(m_opneInfo, "diamond", 3023);
            moneyPanel.LocalPosition = new Vector3(-57, 161);
            FUILabel moneyLabel = new FUILabel(moneyPanel.GameObj, cost.ToString(), 10102315, new FVector2(55, 0), UIWidget.Pivot.Right);
            LUtil.UseVariable(moneyLabel);
            ECsvItem itemCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)itemId);
            FUIPanel keyPanel = new FUIPanel(m_opneInfo, "key", itemCsv.icon);
            keyPanel.LocalPosition = new Vector3(105,161);
            keyPanel.LocalScal = new Vector3(52, 55);
            FUILabel keyLabel = new FUILabel(keyPanel.GameObj, costItemNum.ToString(), 10102315, new FVector2(55, 0), UIWidget.Pivot.Right);
            LUtil.UseVariable(keyLabel);
        }
        else
        {
            ECsvItem itemCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)itemId);
            FUIPanel keyPanel = new FUIPanel(m_opneInfo, "key", itemCsv.icon);
            keyPanel.LocalPosition = new Vector3(80, 161);
            keyPanel.LocalScal = new Vector3(52, 55);
            FUILabel keyLabel = new FUILabel(keyPanel.GameObj, costItemNum.ToString(), 10102315, new FVector2(55, 0), UIWidget.Pivot.Right);
            LUtil.UseVariable(keyLabel);
        }
        
        FUIButton openBtn = null; 
        // A box already opened here gets the repeat label. Holding both boxes and keys, or holding
        // no box, gives the common label. Boxes without keys give the forced label and type 2.
        if (m_hasOpenNum.ContainsKey(m_boxID[m_index]) && m_hasOpenNum[m_boxID[m_index]] > 0)
        {
            openBtn = new FUIButton(m_opneInfo, 3073, LSingleton<MCsv>.Instance.Str("box_again_open"), 11102315);
            m_openType = 1;
        }
        else if (boxNum > 0 && costItemNum > 0)
        {
            openBtn = new FUIButton(m_opneInfo, 3072, LSingleton<MCsv>.Instance.Str("box_common_open"), 11102315);
            m_openType = 1;
        }
        else if (boxNum > 0 && costItemNum <= 0)
        {
            openBtn = new FUIButton(m_opneInfo, 3073, LSingleton<MCsv>.Instance.Str("box_force_open"), 11102315);
            m_openType = 2;
        }
        else if (0 >= boxNum)
        {
            openBtn = new FUIButton(m_opneInfo, 3072, LSingleton<MCsv>.Instance.Str("box_common_open"), 11102315);
            m_openType = 1;
        }
        else
        {
            openBtn = new FUIButton(m_opneInfo, 3072, LSingleton<MCsv>.Instance.Str("box_common_open"), 11102315);
            m_openType = 1;
        }
       
        openBtn.LocalPosition = new Vector3(84, 86);
        openBtn.LocalScal = new Vector3(198, 68);
        // The cost is fixed into the click argument when the button is built. It stays correct
        // only until counts change and this area is rebuilt.
        openBtn.AddEvent(FEventType.OnClick, OnOpenClick, cost);
    }

    /// <summary>
    /// A positive cost needs confirmation through the hint window. Its text is chosen by m_openType
    /// and filled with the cost, the batch size and the box name wrapped in its color markup. A
    /// zero cost uses the boxes at once and counts the opening.
    /// </summary>
    private void OnOpenClick(System.Object obj, System.Object args, System.Object backargs)
    {
        int cost = (int)args;
        int time = 1;
        if (m_check)
        {
            time = 5;
        }
        if (cost > 0)
        {
            ECsvItem boxCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)m_boxID[m_index]);
            string name = string.Format("[{0}]{1}[-]", LUtil.ColorTo16(CPackage.GetItemColor(boxCsv.color)), boxCsv.name);
            string hintWord = "";
            if (1 == m_openType)
            {
                hintWord = string.Format(LSingleton<MCsv>.Instance.Str("box_open_cost"), cost, time, name);
            }
            else
            {
                hintWord = string.Format(LSingleton<MCsv>.Instance.Str("box_open_cost1"), cost, time, name);
            }
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(hintWord, OnOpenClickSecond);
        }
        else
        {
            LSingleton<CPackage>.Instance.UseItem_Box(m_boxID[m_index], time);
            // The open count rises when the request is sent, before results come back, so the next
            // RefreshOpenInfo shows the repeat label.
            if (m_hasOpenNum.ContainsKey(m_boxID[m_index]))
            {
                m_hasOpenNum[m_boxID[m_index]] = m_hasOpenNum[m_boxID[m_index]] + 1;
            }
            else
            {
                m_hasOpenNum.Add(m_boxID[m_index], 1);
            }
        }
    }

    /// <summary>
    /// Confirm-window callback. backargs carries the choice, and only true goes on to use the
    /// boxes; the batch size is read again from m_check at this point.
    /// </summary>
    private void OnOpenClickSecond(System.Object obj, System.Object args, System.Object backargs)
    {
        if (!(bool)backargs)
            return;
        int time = 1;
        if (m_check)
        {
            time = 5;
        }
        LSingleton<CPackage>.Instance.UseItem_Box(m_boxID[m_index], time);
        if (m_hasOpenNum.ContainsKey(m_boxID[m_index]))
        {
            m_hasOpenNum[m_boxID[m_index]] = m_hasOpenNum[m_boxID[m_index]] + 1;
        }
        else
        {
            m_hasOpenNum.Add(m_boxID[m_index], 1);
        }
    }

    /// <summary>
    /// Estimates an item's combat value. Each of the b_num base attributes is b_value + s_value *
    /// level, written into a 17-slot array indexed by attribute type. From level 10 a bonus
    /// attribute adds b_value10 + s_value10 * (level / 10); level 25 adds b_value10 + 2 *
    /// s_value10. Items without an equipment row are scored with every slot at zero.
    /// </summary>
    private int GetEquipmentCombat(uint itemID)
    {
        float[] attrs = new float[17];
        ECsvEquipment equip = LSingleton<MCsv>.Instance.Get<ECsvEquipment>(itemID);
        ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemID);
        if (null != equip)
        {
            for (int i = 1; i <= equip.b_num; ++i)
            {
                string b_type = string.Format("b_type{0}", i);
                string b_value = string.Format("b_value{0}", i);
                string s_value = string.Format("s_value{0}",i);
                SCommon.Attr attrType = (SCommon.Attr)equip[b_type].ToInt();
                attrs[(int)attrType] = equip[b_value].ToFloat() + equip[s_value].ToFloat() * item["lv"].ToInt();
            }
            if (item["lv"].ToInt() >= 10)
            {
                SCommon.Attr attrType = (SCommon.Attr)equip.b_type10;
                attrs[(int)attrType] = attrs[(int)attrType] + equip.b_value10 + equip.s_value10 * (item["lv"].ToInt() / 10);
            }
        }
        int combat = SCommon.CalcCombat((SCommon.Career)LSingleton<MRole>.Instance.eRole.career, attrs);
        return (int)combat;
    }
    
    /// <summary>
    /// Compares a combat value with the piece worn in the same part, read from equip slot part - 1.
    /// An empty slot counts as an upgrade by the full value. Otherwise the sign of the difference
    /// picks the direction and the absolute gap is returned; 520 against 600 gives down and 80.
    /// </summary>
    private void ComEquipmentCombat(uint itemID, int combat, out UIBaseSystem.CombatDir dir, out int deltaValue)
    {
        int type = SCommon.GetItemPart((int)itemID);
        dir = UIBaseSystem.CombatDir.equal;
        deltaValue = 0;
        EItem item = LSingleton<MPackage>.Instance.equip[type - 1];
        if (null == item)
        {
            dir = UIBaseSystem.CombatDir.up;
            deltaValue = combat;
        }
        else
        {
            deltaValue = (int)(combat - item.combat);
            if(deltaValue < 0)
                dir = UIBaseSystem.CombatDir.down;
            else if (deltaValue > 0)
                dir = UIBaseSystem.CombatDir.up;
            else
                dir = UIBaseSystem.CombatDir.equal;

            deltaValue = System.Math.Abs(deltaValue);
        }
        item = null;
    }
    #endregion
}
