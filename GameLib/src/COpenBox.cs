/*
 * Plays a slot-machine style reveal after a box item is used. SetOpenInfo records the box ID, then
 * PlayOpenUI takes the first received item and calls Show. Show builds a screen-covering panel and
 * a horizontal strip of item tiles from the box's effect table, repeating entries until the strip
 * reaches the display count. The strip is tweened left one tile at a time, and each completion
 * re-enters OnAnimDone, which wraps tiles leaving on the left and counts steps up to the limit
 * from SetTimes. It then enlarges the received item's tile and builds a result panel; Get calls
 * Clear, which resets all shared state and destroys the UI root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static SoulProtocol.UseItemMsg;
using CYDATO;

//开宝箱特效
public class COpenBox : LSingleton<COpenBox>
{
    /// <summary>
    /// Armed by SetOpenInfo and always cleared by PlayOpenUI, so each recorded box ID triggers at
    /// most one reveal.
    /// </summary>
    public bool m_openBox = false;
    /// <summary>
    /// The first item received from the box, which the reel must stop on and the result panel
    /// describes.
    /// </summary>
    public Item m_item = null;
    public int m_itemID = 0;
    /// <summary>
    /// Root object of the whole effect; every panel is created beneath it, so destroying it in
    /// Clear removes all of the UI.
    /// </summary>
    public GameObject m_achor = null;

    /// <summary>
    /// Tile backgrounds indexed by an item's "color" column, so that column must stay within 0 to
    /// 5.
    /// </summary>
    private int[] UI_ItemBk = new int[] { 16004, 16005, 16006, 16007, 16008, 16009 };
    /// <summary>
    /// Minimum number of tiles on the strip and the number of slots OnAnimDone walks and wraps on
    /// each step.
    /// </summary>
    private const int DISPLAYNUM = 9;
    /// <summary>
    /// Starts as the effect table's entry count and is raised by the padding loop in Show until it
    /// reaches DISPLAYNUM.
    /// </summary>
    private int m_count = 0;
    /// <summary>
    /// The four dictionaries share the same 1-based slot index, filled together by CreateItemUI; a
    /// repeated index makes Add throw.
    /// </summary>
    private Dictionary<int, FUIPanel> m_panelDic = new Dictionary<int, FUIPanel>();
    private Dictionary<int, FUIButton> m_buttonDic = new Dictionary<int, FUIButton>();
    private Dictionary<int, ECsvItem> m_itemDic = new Dictionary<int, ECsvItem>();
    /// <summary>
    /// Per-slot step counter, starting at 1 and compared against m_turnTimes to stop the reel.
    /// </summary>
    private Dictionary<int, int> m_moveTimeDic = new Dictionary<int, int>();
    private const float STEP = 140f; //每个间距140
    private const float LEFTPOS = -600f;
    private const float RIGHTPOS = 1440f;
    /// <summary>
    /// Left and right wrap bounds used only by the per-tile mover OnDone; Show sets them to -560
    /// and 1160.
    /// </summary>
    private float m_leftPos = 0f;
    private float m_rightPos = 0f;


    //转动圈数
    private int m_turnTimes = 10;
    private const int TURNTIME = 15;
    /// <summary>
    /// Slot key of the first tile whose item matches m_item, found by SetTimes and enlarged when
    /// the reel stops.
    /// </summary>
    private int m_itemIndex = 1;
    /// <summary>
    /// Base of the 1-based slot numbering, subtracted in SetTimes and added to the wrap test in
    /// Show.
    /// </summary>
    private const int INDEX = 1;

    public void SetOpenInfo(bool open, int itemID)
    {
        // Tests the millions digit after dropping higher digits, e.g. 23004001 % 10000000 =
        // 3004001, and 3004001 / 1000000 = 3, so that ID arms the effect; other IDs leave the
        // state unchanged.
        int result = itemID % 10000000;
        if (result / 1000000 == 3)
        {
            m_openBox = open;
            m_itemID = itemID;
        }
    }

    public void PlayOpenUI(List<Item> items)
    {
        // m_openBox is reset on every call, even when nothing is shown, so a later item list
        // cannot replay a stale box.
        if (m_openBox && items != null && items.Count != 0 && m_itemID != 0)
        {
            m_item = items[0];
            LUtil.Log("-------------------------开宝箱特效-----------------------------------ID:" + m_item.id + "NUM:" + m_item.num, LUtil.LogType.Normal);
            Show();
        }
        m_openBox = false;
    }

    public void Clear()
    {
        // Restores every field to its initial value so the singleton can run another reveal; the
        // counters go back to 1 because the step and pulse logic count from 1.
        m_leftPos = 0f;
        m_rightPos = 0f;
        m_turnTimes = 10;
        m_itemIndex = 1;
        m_openBox  = false;
        m_item     = null;
        m_itemID = 0;
        m_count = 0;
        m_panelDic.Clear();
        m_buttonDic.Clear();
        m_itemDic.Clear();
        m_moveTimeDic.Clear();
        m_turnTime = 1;
        m_index = 1;

        UI_BK = null;
        UI_ItemGroup.Clear();
        // Destroys the background, strip and result panel together, since all were parented under
        // this root.
        GameObject.Destroy(m_achor);
    }

    public void Show()
    {
        // Pushed to z -1230 so the effect is drawn in front of the normal UI; the collider on the
        // background then takes the clicks.
        m_achor = FUITool.AddEmptyObject(FUITool.CacheBase, "open_box_achor");
        m_achor.transform.localPosition = new Vector3(0f, 0f, -1230f);
        UI_BK = new FUIPanel(m_achor, "open_box_bk", 5010 );
        UI_BK.LocalScal = FUITool.GetScreenScal();
        UI_BK.Alpha = 0.85f;
        UI_BK.AddCollider();

        // Both the item row and its effect row are keyed by the box ID; if either is missing, only
        // the dimmed background is left on screen.
        ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)m_itemID, true);
        if (item == null)
        {
            return;
        }
        ECsvItemEffect itemEffect = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>((uint)m_itemID, true);
        if (itemEffect == null)
        {
            return;
        }
        FUILabel name = new FUILabel(UI_BK.GameObj, item.name, 12101610, new FVector2(0f, 230f));
        name.color = CPackage.GetItemColor(item.color);
        // The arrow and line sprites are anchored to the top and bottom edges of this 800 by 200
        // frame and sized 20 units narrower than it.
        FUIPanel items = new FUIPanel(UI_BK.GameObj, "items", new Vector3(800, 200));
        items.LocalPosition = new Vector3(0, 100);
        //箭头
        FUISprite arrow_top = FUISprite.Create(items.GetAnchor(UIWidget.Pivot.Top), 5005);
        arrow_top.LocalScal = new Vector3(items.LocalScal.x - 20, 46);
        arrow_top.LocalPosition = new Vector3(0, -22, 0);
        FUISprite line_top = FUISprite.Create(items.GetAnchor(UIWidget.Pivot.Bottom), 5007);
        line_top.LocalScal = new Vector3(items.LocalScal.x - 20, 37);
        line_top.LocalPosition = new Vector3(0, 16, 0);
        FUISprite arrow_bottom = FUISprite.Create(items.GetAnchor(UIWidget.Pivot.Top), 5005);
        arrow_bottom.LocalScal = new Vector3(items.LocalScal.x - 20, 46);
        arrow_bottom.LocalPosition = new Vector3(0, -22, 0);
        FUISprite line_bottom = FUISprite.Create(items.GetAnchor(UIWidget.Pivot.Bottom), 5007);
        line_bottom.LocalScal = new Vector3(items.LocalScal.x - 20, 37);
        line_bottom.LocalPosition = new Vector3(0, 16, 0);
        //物品展示区域
        UI_ItemGroup = new FUIScrollGroup(items.GameObj, new Vector2(-2, 1), new Vector4(0, 0, 720, 200), new Vector2(3, 3), FUIScrollGroup.STYLE.VERTICLE, true);
        UI_Panelachor = new FUIPanel(UI_ItemGroup.GameObj, "panel_achor", new Vector3(1, 1));
        float STEP = COpenBox.STEP;//每个间距140
        // Tiles start at x = -560 and step right by 140, so nine tiles span -560 to 560.
        Vector3 cPos = new Vector3(-560, 0);//560 = 140 * 4 =中间的位置（选中的目标位置）
        m_leftPos = cPos.x;
        // Evaluates to -560 + 1720 = 1160, the x where OnDone re-places a tile that has passed the
        // left bound.
        m_rightPos = cPos.x + 1820f - 100;
        ECsvItem csvItem = null;
        int index = 1;
        m_count = itemEffect.items.Length;
        // Entries without an item row are skipped, but index only advances for created tiles, so
        // slots stay contiguous from 1.
        for (int i = 0; i < m_count; i++)
        {
            uint itemId = (uint)itemEffect.items[i].Id;
            csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId, true);
            if (csvItem != null)
            {
                CreateItemUI(UI_Panelachor.GameObj, cPos, csvItem, index);
                cPos += new Vector3(STEP, 0);
                index++;
            }
        }
        //不足9个，则循环补齐
        int tempIndex = 1;
        // Pads by copying slots 1, 2, 3 and so on; copies are appended as they go, so the original
        // sequence repeats. With three items, slots 4 to 9 copy 1, 2, 3, 1, 2, 3.
        while (m_count < DISPLAYNUM)
        {
            if (tempIndex >= m_itemDic.Count + (int)INDEX)
            {
                tempIndex = 1;
            }
            ECsvItem temp = m_itemDic[tempIndex];
            CreateItemUI(UI_Panelachor.GameObj, cPos, temp, index);
            cPos += new Vector3(STEP, 0);
            m_count++;
            tempIndex++;
            index++;
        }
        // Must run after all tiles exist, because it searches m_itemDic for the received item's
        // slot.
        SetTimes();
        // Starts the stepping loop: each 0.3 s tween moves the strip one tile left and calls
        // OnAnimDone, which schedules the next one.
        UI_Panelachor.TweenPosition(new Vector3(UI_Panelachor.LocalPosition.x - COpenBox.STEP, 0), 0.3f, 0, OnAnimDone);
    }

    public void SetTimes()
    {
        foreach (KeyValuePair<int, ECsvItem> item in m_itemDic)
        {
            // Takes the first matching slot; if none matches, m_itemIndex keeps its previous
            // value.
            if (item.Value.id == m_item.id)
            {
                m_itemIndex = item.Key;
                break;
            }
        }

        // Simplifies to 14 + m_itemIndex; for a match in slot 3 the limit is 17, so OnAnimDone
        // stops after 16 steps.
        m_turnTimes = 18 + m_itemIndex - INDEX - 3;
    }

    public void CreateItemUI(GameObject parent, Vector3 pos, ECsvItem item, int index)
    {
        // Each tile is a colored background with an icon button lifted 2 units toward the camera;
        // the button's middle and front sprites stay hidden until PlayAnim shows the middle one.
        FUIPanel panel = new FUIPanel(parent, "BK", UI_ItemBk[item["color"].ToInt()]);
        panel.LocalPosition = pos;
        m_panelDic.Add(index, panel);
        m_itemDic.Add(index, item);
        GameObject achor = FUITool.AddEmptyObject(panel.GameObj, "item_achor");
        achor.transform.localPosition = new Vector3(achor.transform.localPosition.x, achor.transform.localPosition.y, achor.transform.localPosition.z - 2);
        FUIButton button = new FUIButton(achor, item["icon"].ToInt(), 14502, 14503, "", -1);
        button.MiddleSprite.Active = false;
        button.FrontSprite.Active = false;
        m_buttonDic.Add(index, button);
        // Step counters start at 1, so a slot reaches m_turnTimes after m_turnTimes - 1 moves.
        m_moveTimeDic.Add(index, 1);
    }

    public void OnItemAnim(object obj, object arg, object isPress)
    {
        UI_ItemGroup.LocalPosition = new Vector3(UI_ItemGroup.LocalPosition.x - 5, 0);
    }

    public void PlayAnim_Forward(int index)
    {
        if (m_panelDic.ContainsKey(index))
        {
            // The bool passed to the tween comes back as the argument of OnFinished and tells it
            // which half of the pulse ended.
            m_panelDic[index].TweenScale(new Vector3(1.1f, 1.1f, 1.1F), 0.3f, 0.0f, OnFinished, true);
        }
    }

    public void PlayAnim_Reverse(int index)
    {
        if (m_panelDic.ContainsKey(index))
        {
            m_panelDic[index].TweenScale(new Vector3(1f, 1f, 1f), 0.3f, 0.0f, OnFinished, false);
        }
    }

    /// <summary>
    /// Scale used to enlarge the winning tile when the reel stops.
    /// </summary>
    Vector3 SIZE = new Vector3(1.2f, 1.2f, 1.2f);

    public void PlayAnim(int index, bool dir)
    {
        if (m_panelDic.ContainsKey(index))
        {
            Vector3 scale = Vector3.zero;
            if (dir)
            {
                scale = SIZE;
            }
            else
            {
                scale = new Vector3(1f, 1f, 1f);
            }
            // Shows the button's middle sprite in both directions; OnFinished hides it again after
            // the shrink half of a pulse.
            m_buttonDic[index].MiddleSprite.Active = true;
            m_panelDic[index].TweenScale(scale, 0.3f, 0.0f);
        }
    }

    public void PlayMoveAnim(int index)
    {
        if (m_panelDic.ContainsKey(index))
        {
            // Moves one tile instead of the whole strip; OnDone receives the slot index to
            // continue that tile's loop.
            m_panelDic[index].TweenPosition(new Vector3(m_panelDic[index].LocalPosition.x - STEP, 0), 
                                            0.3f, 0, OnDone, index);
        }
    }

    void OnDone(UITweener tween, object arg)
    {
        int index = (int)arg;
        FUIPanel panel = m_panelDic[index];
        // A 20-unit margin past m_leftPos allows for tween rounding before the tile is moved to
        // the right end.
        if (panel.LocalPosition.x < m_leftPos - 20)
        {
            m_panelDic[index].LocalPosition = new Vector3(m_rightPos, 0);
        }
        ++m_moveTimeDic[index];
        if (m_moveTimeDic[index] == m_turnTimes)
        {
            // Only slot 1 reaching the limit triggers the reveal, so the result panel is built
            // once rather than once per tile.
            if (index == 1)
            {
                PlayAnim(m_itemIndex, true);
                DisplayGood();
            }
        }
        else
            PlayMoveAnim(index);
    }

    //循环移动全部物品
    void OnAnimDone(UITweener tween, object arg)
    {
        // Every slot's counter advances once per strip step, so all counters stay equal and slot 1
        // reaches the limit first.
        for (int i = 1; i <= DISPLAYNUM; i++)
        {
            FUIPanel panel = m_panelDic[i];
            // A slot that has scrolled to -700 or further in strip-relative terms moves one full
            // cycle to the right, which keeps the reel looping.
            if (panel.LocalPosition.x + UI_Panelachor.LocalPosition.x <= -700)
            {
                // Adds 9 × 140 = 1260. Slot 1 starts at -560; after the first step the strip is at
                // -140, so -560 - 140 = -700 and slot 1 moves to 700, the new right end.
                m_panelDic[i].LocalPosition = new Vector3(panel.LocalPosition.x + DISPLAYNUM * STEP, 0);
            }
            ++m_moveTimeDic[i];
            if (m_moveTimeDic[i] == m_turnTimes)
            {
                if (i == 1)
                {
                    PlayAnim(m_itemIndex, true);
                    DisplayGood();
                }
                // Returns without scheduling another tween, which ends the stepping loop whether
                // or not the reveal ran.
                return;
            }
        }
        UI_Panelachor.TweenPosition(new Vector3(UI_Panelachor.LocalPosition.x - COpenBox.STEP, 0), 0.3f, 0, OnAnimDone);
    }

    /// <summary>
    /// Round counter and current slot of the pulse-based sequence driven by OnFinished, separate
    /// from the strip's step counters.
    /// </summary>
    private int m_turnTime = 1;  //转动次数
    private int m_index = 1;    //砖头物品位置

    void OnFinished(UITweener tween, object arg)
    {
        bool forward = (bool)arg;
        // Stops only on the forward half of a pulse, in round TURNTIME, on a slot holding the
        // received item.
        if (m_turnTime == COpenBox.TURNTIME && m_itemDic[m_index].id == m_item.id && forward)
        {
            DisplayGood();
        }
        else
        {
            if (forward)
            {
                forward = !forward;
                PlayAnim(m_index, forward);
            }
            else
            {
                m_buttonDic[m_index].MiddleSprite.Active = false;
                // After a shrink, moves to the next slot; past m_count it wraps to slot 1 and
                // starts the next round.
                ++m_index;
                if (m_index > m_count)
                {
                    m_index = 1;
                    ++m_turnTime;
                }
                PlayAnim(m_index, true);
            }
        }
    }
    FUIPanel UI_BK = null;
    FUIScrollGroup UI_ItemGroup = null;
    FUIPanel UI_Panelachor = null;

    private void DisplayGood()
    {
        CreatGoodPanel();
    }

    private void CreatGoodPanel()
    {
        // The result panel sits 150 units below the background's center and, like everything else,
        // goes away with the root in Clear.
        GameObject parent = FUITool.AddEmptyObject(UI_BK.GameObj, "good_panel");
         parent.transform.localPosition = new Vector3(0f, -150f);
        FUIPanel gap2 = new FUIPanel(parent, "gap", 5008);
        gap2.LocalScal = new Vector3(450, 4);
        gap2.LocalPosition = new Vector3(0, 3);
        ECsvItem csvItem = null;
        // If the item has no row, only the divider and the Get button are shown.
        if (LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>((uint)m_item.id, out csvItem))
        {
            FUIPanel item = new FUIPanel(parent, "BK", UI_ItemBk[csvItem["color"].ToInt()]);
            item.LocalPosition = new Vector3(-175, 90f);
            GameObject achor = FUITool.AddEmptyObject(item.GameObj, "item_achor");
            achor.transform.localPosition = new Vector3(achor.transform.localPosition.x, achor.transform.localPosition.y, achor.transform.localPosition.z - 2);
            FUIPanel icon = new FUIPanel(achor, "item_pic", csvItem["icon"].ToInt());
            FUILabel name = new FUILabel(parent, csvItem["name"].ToString(), 11111710, new FVector2(0f, 120f));
            // Equipment shows level and combat; other items show amount and description.
            if (SCommon.IsEquipment(m_item.id))
            {
                FUILabel Lv = new FUILabel(parent, LSingleton<MCsv>.Instance.Str("forge_level"), 10131510, new FVector2(-64f, 85f));
                FUILabel combat = new FUILabel(parent, LSingleton<MCsv>.Instance.Str("force"), 10131510, new FVector2(-64f, 47f));

                int nCombat = GetEquipmentCombat((uint)m_item.id);
                FUILabel lvValue = new FUILabel(parent, csvItem["lv"].ToString(), 10131810, new FVector2(0f, 85f));
                FUILabel combatValue = new FUILabel(parent, nCombat.ToString(), 10131810, new FVector2(9f, 47f));

                UIBaseSystem.CombatDir dir = UIBaseSystem.CombatDir.equal;
                int nDeltaValue = 0;
                // Compares against the item equipped in the same part; the arrow, colored delta
                // and parentheses appear only when the values differ.
                ComEquipmentCombat((uint)m_item.id, nCombat, out dir, out nDeltaValue);
                if (dir != UIBaseSystem.CombatDir.equal)
                {
                    int spriteName = dir == UIBaseSystem.CombatDir.up ? 15016 : 15017;
                    int nColor = dir == UIBaseSystem.CombatDir.up ? 10111010 : 10111310;
                    FUISprite arrow = FUISprite.Create(parent, spriteName, new FVector2(71f, 47f));
                    FUILabel combatDelta = new FUILabel(parent, nDeltaValue.ToString(), nColor, new FVector2(90f, 47f), UIWidget.Pivot.Left);
                    FUILabel compareColorLeft = new FUILabel(parent, "(", 10131810, new FVector2(48f, 47f));
                    FUILabel compareColorright = new FUILabel(parent, ")", 10131810, new FVector2(143f, 47f));
                }
            }
            else
            {
                FUILabel Lv = new FUILabel(parent, LSingleton<MCsv>.Instance.Str("ItemAmount"), 10131510, new FVector2(-64f, 85f));
                FUILabel Tips = new FUILabel(parent, LSingleton<MCsv>.Instance.Str("ItemTips"), 10131510, new FVector2(-47f, 47f));
                FUILabel lvValue = new FUILabel(parent, m_item.num.ToString(), 10131810, new FVector2(0f, 85f));
                FUILabel TipsValue = new FUILabel(parent, csvItem["info"].ToString(), 10131810, new FVector2(150f, 47f));
            }
        }

        // Clicking Get tears the whole effect down through Clear.
        FUIButton get = new FUIButton(parent, 3073, LSingleton<MCsv>.Instance.Str("progress_get"), 11111511);
        get.LocalPosition = new Vector3(0, -46);
        get.AddEvent(FEventType.OnClick, OnGetGood);
    }

    private void OnGetGood(object obj, object args, object backargs)
    {
        Clear();
    }

    private int GetEquipmentCombat(uint itemID)//武器战力
    {
        // One slot per attribute value; the stat lookup casts each b_type value to an attribute
        // and uses it as an index here, so it must be below 17.
        float[] equipadd = new float[17];

        ECsvEquipment equip = LSingleton<MCsv>.Instance.Get<ECsvEquipment>(itemID, true);
        ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemID, true);
        if (equip != null)
        {
            // Assigns rather than adds, so two stats of the same attribute keep the later one. For
            // b_value 100, s_value 5 and level 12, the slot is 100 + 5 × 12 = 160.
            for (int i = 1; i <= equip.b_num; ++i)
            {
                string bType = string.Format("b_type{0}", i);
                string bValue = string.Format("b_value{0}", i);
                string sValue = string.Format("s_value{0}", i);
                SCommon.Attr a = (SCommon.Attr)equip[bType].ToInt();
                equipadd[(int)a] = equip[bValue].ToFloat() + equip[sValue].ToFloat() * csvItem["lv"].ToInt();
            }

            // Bonus from level 10 upward, scaled by whole tens: at level 25 it adds b_value10 +
            // s_value10 × 2.
            if (csvItem["lv"].ToInt() >= 10)
            {
                SCommon.Attr a = (SCommon.Attr)equip.b_type10;
                equipadd[(int)a] += equip.b_value10 + equip.s_value10 * (csvItem["lv"].ToInt() / 10);
            }
        }
        
        // If the equipment row is missing, the array stays all zero and the combat is computed
        // from empty stats.
        int combat = SCommon.CalcCombat((SCommon.Career)LSingleton<MRole>.Instance.eRole.career, equipadd);
        return combat;
    }

    //对比装备战力
    private void ComEquipmentCombat(uint itemID, int combat, out UIBaseSystem.CombatDir dir, out int deltaValue)
    {
         // Part numbers are 1-based, while the equipped-item array is indexed from 0.
         int nPart = SCommon.GetItemPart((int) itemID);

       dir = UIBaseSystem.CombatDir.equal;
       deltaValue = 0;
       EItem itemEx = LSingleton<MPackage>.Instance.equip[nPart - 1];
       // An empty slot counts as an upgrade by the full combat value.
       if (null == itemEx)
       {
           dir = UIBaseSystem.CombatDir.up;
           deltaValue = combat;
       }
       else
       {
           // For 500 against an equipped 620 the delta is -120, giving down with a shown value of
           // 120.
           deltaValue = (int) (combat - itemEx.combat);
           if (deltaValue < 0)
               dir = UIBaseSystem.CombatDir.down;
           else if (deltaValue > 0)
               dir = UIBaseSystem.CombatDir.up;
           else
               dir = UIBaseSystem.CombatDir.equal;
           deltaValue = Math.Abs(deltaValue);
       }

       itemEx = null;
    }
}
