/*
 * Builds reward icon layouts and scrolls them. CreateReward2List lays items in a two-row grid,
 * while CreateRewardList filters and orders drop ids into one row through CreateItemButton, which
 * advances a shared position passed by reference. Every icon opens the item tips window for its id
 * when clicked, and OnRefItems nudges a built layout sideways with a short tween, clamped between
 * two limits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBattleRefReward : LSingleton<UIBattleRefReward> {
    private const int itemDi = 6005;
    private float duration = 0.2f;

    /// <summary>
    /// Lays items column by column: even-indexed items at y 0, odd-indexed at nextY, and x advances
    /// by the button width plus 10 after each odd item, so items 0 and 1 share a column and item 2
    /// starts the next. Counts are not shown here.
    /// </summary>
    public GameObject CreateReward2List(GameObject itemsPanel, Dictionary<uint, int> itemList, Vector3 localPos, float nextY, float offset) {
        GameObject item_base = CYDATO.FUITool.AddEmptyObject(itemsPanel, "itemBase");
        item_base.transform.localPosition = new Vector3(10, 0, 0);
        int n = 0;
        foreach (var items in itemList) {
            if (n % 2 == 0)
                localPos.y = 0;
            else
                localPos.y = nextY;

            uint id = items.Key;

            ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>(id);
            int iconid = item.icon;
            // The item's colour picks the frame background; colour 1 maps to the first
            // EQUIPMENT_BOTTOM entry.
            int di = UIBaseSystem.EQUIPMENT_BOTTOM[item.color - 1];
            CYDATO.FUIButton button = new CYDATO.FUIButton(item_base, itemDi, di, iconid, "", -1);

            button.Pivot = UIWidget.Pivot.Center;
            button.LocalPosition = localPos;

            if (n % 2 == 1) {
                localPos.x += (button.LocalScal.x + 10);
            }

            button.AddEvent(CYDATO.FEventType.OnClick, OnItemPress, id);
            n++;
        }
        return item_base;
    }
    
    /// <summary>
    /// Builds one row: equipment first, then other items, then vipdrop entries with a VIP badge.
    /// Ids below 1,000,000 are skipped, as are the ids matched by the digit tests below.
    /// </summary>
    public GameObject CreateRewardList(GameObject itemsPanel, Dictionary<uint, int> itemIds, Vector3 localPos, float offset = 10f, Dictionary<uint, int> vipdrop=null) {
        GameObject item_base = CYDATO.FUITool.AddEmptyObject(itemsPanel, "itemBase");
        item_base.transform.localPosition = new Vector3(10, 0, 0);
        Vector3 pos = localPos;

        List<uint> lcls       = new List<uint>();
        var        lclup      = new Dictionary<uint, int>();
        var        lcl        = new Dictionary<uint, int>();

        if (null != itemIds)
        {
           foreach (var items in itemIds)
           {
               // Example: 1301000000 gives 13 and 13010 % 100 = 10, so it matches this empty
               // branch and is skipped.
               if (items.Key / 100000000 == 13 && items.Key / 100000 % 100 == 10)
               {
               }
               else if (items.Key / 100000 >= 10)
               {
                   // The item whose id is configured as cost 10009 stays hidden until the main
                   // task configured as cost 10010 is done.
                   if (items.Key == MCsv.Instance.Cost(10009) && !MTask.Instance.MainTaskHasDone(
                   MCsv.Instance.Cost(10010)))
                   {
                       continue;
                   }
                   if (SCommon.IsEquipment((int) items.Key))
                   {
                       lcls.Add(items.Key);
                   }
                   else
                   {
                       lcl[items.Key] = items.Value;
                   }
               }
           }


          // Orders equipment ids by their last decimal digit, highest first, e.g. 2001003 before
          // 2001001.
          lcls.Sort((uint a, uint b) => (b - b / 10 * 10).CompareTo(a - a / 10 * 10));
          foreach (var items in lcls)
          {
              lclup[items] = itemIds[items];
          }

          // Each equipment unit gets its own button with count 1, so a count of 3 yields three
          // icons.
          foreach (var items in lclup)
          {
              for (int num = 0; num < items.Value; num++)
              {
                  CreateItemButton( item_base, items.Key, 1, ref pos, offset, false, true);
              }
          }

          foreach (var items in lcl)
          {
              CreateItemButton(item_base, items.Key, items.Value, ref pos, offset);
          }
      }

        if (null != vipdrop)
        {
            foreach (var items in vipdrop)
            {
                // VIP drops use only the (id / 100000) % 100 == 10 test, without the leading-13
                // check applied above.
                if (items.Key / 100000 % 100 == 10)
                {
                    continue;
                }
                else if (items.Key / 100000 >= 10)
                {
                    if (SCommon.IsEquipment((int)items.Key))
                    {
                        for (int num = 0; num < items.Value; num++)
                        {
                            CreateItemButton(item_base, items.Key, 1, ref pos, offset, true);
                        }
                    }
                    else
                    {
                        CreateItemButton(item_base, items.Key, items.Value, ref pos, offset, true);
                    }

                }
            }
        }

        return item_base;
    }

    /// <summary>
    /// Adds one icon at localPos, then moves localPos right by the button width plus offset for the
    /// next call. It carries a count label at its bottom-right, an extra effect when isEquip is set
    /// and the activity panel is in RechargeBack mode, and a top-left badge when vipflag is set.
    /// </summary>
    void CreateItemButton(GameObject itemBase, uint itemId, int num, ref Vector3 localPos, float offset, bool vipflag = false, bool isEquip = false) {
        ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId);
        int iconid = item.icon;
        int di = UIBaseSystem.EQUIPMENT_BOTTOM[item.color - 1];
        CYDATO.FUIButton button = new CYDATO.FUIButton(itemBase, itemDi, di, iconid, "", -1);

        if (isEquip && CYDATO.UISingleton<UIActivity>.Instance.GetPanelType() == EActivityPanelType.RechargeBack)
        {
          CYDATO.UISingleton<UIActivity>.Instance.CreateFxWithObj(75, new Vector3(0, 0, -20), Vector3.zero, button.transform);
        }

        button.Pivot = UIWidget.Pivot.Center;
        button.LocalPosition = localPos;
        localPos.x += (button.LocalScal.x + offset);

        new CYDATO.FUILabel(button.GetAnchor(UIWidget.Pivot.BottomRight), num.ToString(),
          10102315, UIWidget.Pivot.BottomRight, new CYDATO.FVector2(-5, 5));

        button.AddEvent(CYDATO.FEventType.OnClick, OnItemPress, itemId);

        if (vipflag)
        {
          CYDATO.FUISprite.Create(button.GameObj, 10079, new CYDATO.FVector2(-29, 26), UIWidget.Pivot.TopLeft);
        }
    }

    private void OnItemPress(System.Object obj, System.Object arg, System.Object isPress) {
        CYDATO.TipsSingleton<UIItemTips>.Instance.mItemid = (uint)arg;
        CYDATO.TipsSingleton<UIItemTips>.Instance.CreateUI();
    }

    /// <summary>
    /// Shifts panelBase by step over 0.2 seconds without passing the limits: a positive step only
    /// while x is left of leftPos.x, a negative step only while x is right of rightPos.x. Example:
    /// leftPos.x 0, x -150, step 100 reaches -50; the next press would reach 50 and is clamped to
    /// 0. Mid-tween the start is wherever the tween has got to.
    /// </summary>
    public void OnRefItems(GameObject panelBase, Vector3 leftPos, Vector3 rightPos, float step) {
        Transform trans = panelBase.transform;
        Vector3 pos = trans.localPosition;
        if (pos.x < leftPos.x && step > 0) {
            float tpos = pos.x + step;
            if (tpos > leftPos.x)
                tpos = leftPos.x;
            pos.x = tpos;
            TweenPosition.Begin(panelBase, duration, pos);
        }

        if (pos.x > rightPos.x && step < 0) {
            float tpos = pos.x + step;
            if (tpos < rightPos.x)
                tpos = rightPos.x;
            pos.x = tpos;
            TweenPosition.Begin(panelBase, duration, pos);
        }

    }

}
