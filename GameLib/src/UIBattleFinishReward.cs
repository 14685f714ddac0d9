/*
 * Builds the end-of-battle reward screen when the UI is created, and releases its effect when the
 * UI is destroyed. OnCreateUI lays out a dimmed background, an effect spawned asynchronously
 * through OnFxCreate, the diamond count, a title and action buttons chosen by scene type. It also
 * fills a drag strip with finish gold, normal rewards and VIP rewards. Each button carries a
 * MainButton value that OnPress switches on. Each reward item stores its item id as its name,
 * which OnDragItem parses to fill the itemName and itemTips1 labels through UIBattleDie.
 * BeforeDestoryUI returns the effect handle before OnDestoryUI drops all references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CYDATO;

public class UIBattleFinishReward : UISingleton<UIBattleFinishReward>
{
    const int battle_Die_Tips_Font = 10101815;
    const int battle_Die_Title_Font = 11102315;
    const int itemNameFont = 10102315;

    /// <summary>
    /// Created in OnCreateUI and nulled in OnDestoryUI. The two labels hold a single space until an
    /// item is dragged.
    /// </summary>
    private UIDragItem items;
    private FUILabel itemName;
    private FUILabel itemTips1;
    /// <summary>
    /// Set only when the effect spawn succeeds; null means there is nothing to despawn.
    /// </summary>
    AssetHandler m_FxHanlder;
    void OnPress(System.Object obj, System.Object arg, System.Object isPress)
    {
        FUIButton button = obj as FUIButton;

        // Press only plays the scale animation, and release performs the action. backCity and
        // backSoulStage quit the stage before closing. again closes first and then asks for a
        // stage reset. fightNextSoulStage only sends its request and leaves this screen open.
        if (!(bool)isPress)
        {
             switch ((MainButton)arg)
             {
                 case MainButton.backCity:
                 case MainButton.backSoulStage:
                     LSingleton<CScene>.Instance.QuitStage();
                     DestoryUI();
                     break;
                 case MainButton.again:
                     DestoryUI();
                     LSingleton<CScene>.Instance.ReqResetStage();
                     break;
                 case MainButton.fightNextSoulStage:
                     LSingleton<CHerosoulStage>.Instance.ReqFightNext();
                     break;
             }
        }
        else
        {
            FUITool.UIAnimation(button.transform, 7u);
        }
    }

    /// <summary>
    /// Passed as the event argument by AddEvent in OnCreateUI and cast back in OnPress.
    /// </summary>
    enum MainButton : int
    {
        backCity=0,
        again=1,
        backSoulStage=2,
        fightNextSoulStage=3,
    }

    protected override void BeforeDestoryUI()
    {
        // Only a successfully spawned effect is despawned, and clearing the field stops a later
        // call from despawning it twice.
        if (m_FxHanlder != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(m_FxHanlder);
            m_FxHanlder = null;
        }
    }


    protected override void OnDestoryUI()
    {
        items = null;
        itemName = null;
        itemTips1 = null;
        m_FxHanlder = null;
    }
    protected override void OnCreateUI()
    {

        FUISprite bg= FUI.SpriteWithId(Center, 5010);
        bg.Alpha = 0.6f;
        bg.LocalScal = FUITool.GetScreenScal();
        AssetManager<FxManager>.Instance.ReqEasySpawn(85,transform,OnFxCreate);


        FUISprite.Create(Center, 3023, new FVector2(475, 325));
        FUILabel DiamondLabel = new FUILabel(Center, LSingleton<MRole>.Instance.eEconomy.diamond.ToString(), itemNameFont, new FVector2(510, 320), UIWidget.Pivot.Left);
        FUI.SpriteWithId(Center, 5008, UIWidget.Pivot.Center, new FVector4(1050, 7, 0, -235));
        FUI.SpriteWithId(Center, 5008, UIWidget.Pivot.Center, new FVector4(1050, 7, 0, 158));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("battleFinishTitle"), battle_Die_Title_Font, new FVector2(0, 230));
        FUIButton button = null;
        // The back button always sits on the right at x 490. The left slot at x -490 holds at most
        // one button, because the next-stage button and the retry button belong to different scene
        // types.
        if (LSingleton<MScene>.Instance.SceneType == ESceneType.HeroSoulStage)
        {
            button = new FUIButton(Center, 3072, 2072, LSingleton<MCsv>.Instance.Str("go_back_soulstage"), battle_Die_Title_Font);
            button.TopSprite.LocalPosition = new Vector3(-66, 0, 0);
            button.Label.LocalPosition = new Vector3(14, 0, 0);
            button.transform.localPosition = new Vector3(490, -300, 0);
            button.AddEvent(FEventType.OnPress, OnPress, MainButton.backSoulStage);

            // The next-stage button appears only while mLocalIndex is below 40; for example, 39
            // shows it and 40 hides it.
            if (LSingleton<MHerosoulStage>.Instance.mLocalIndex < 40)
            {
                button = new FUIButton(Center, 3072, 2071, LSingleton<MCsv>.Instance.Str("fight_next_soulstage"), battle_Die_Title_Font);
                button.TopSprite.LocalPosition = new Vector3(-66, 0, 0);
                button.Label.LocalPosition = new Vector3(14, 0, 0);
                button.transform.localPosition = new Vector3(-490, -300, 0);
                button.AddEvent(FEventType.OnPress, OnPress, MainButton.fightNextSoulStage);
            }
        }
        else
        {
            button = new FUIButton(Center, 3072, 2072, LSingleton<MCsv>.Instance.Str("go_back_city"), battle_Die_Title_Font);
			button.TopSprite.LocalPosition = new Vector3(-66, 0, 0);
			button.Label.LocalPosition = new Vector3(14, 0, 0);
			button.transform.localPosition = new Vector3(490, -300, 0);
			button.AddEvent(FEventType.OnPress, OnPress, MainButton.backCity);
		}
        
		// 副本能量足够且次数未用完:能继续挑战
        if (LSingleton<MScene>.Instance.SceneType == ESceneType.PVE)
		{
			ECsvInstance instanceCsv = LSingleton<MCsv>.Instance.Get<ECsvInstance>(LSingleton<MBattleChoose>.Instance.CurrentStageId);
			// Retry needs energy at least the stage's ep cost, and a count still below maxCount; a
			// negative maxCount always passes. For example, maxCount 3 with count 2 shows the
			// button, and count 3 hides it.
			if ((long)LSingleton<MRole>.Instance.eEconomy.ep >= instanceCsv.ep)
			{
				MBattleChoose.StageInfo info = LSingleton<MBattleChoose>.Instance.GetStageInfo(LSingleton<MBattleChoose>.Instance.CurrentStageId);
				
				Debug.Log(("~~~~~~~~~~~~~~~~~~~" + info.count + "   " + info.maxCount));
				if (info.maxCount < 0 || info.maxCount > info.count)
				{
					button = new FUIButton(Center, 3072, 2071, LSingleton<MCsv>.Instance.Str("zai_ci_tiaozhan"), battle_Die_Title_Font);
					button.TopSprite.LocalPosition = new Vector3(-66, 0, 0);
					button.Label.LocalPosition = new Vector3(14, 0, 0);
					button.transform.localPosition = new Vector3(-490, -300, 0);
					button.AddEvent(FEventType.OnPress, OnPress, MainButton.again);
				}
			}
		}
        
        itemName = new FUILabel(Center, " ", itemNameFont, new FVector2(0, 120));
        itemTips1 = new FUILabel(Center, " ", battle_Die_Tips_Font, new FVector2(0, -150));

        items = new UIDragItem(Center, new Vector3(0, 0, -50), new Vector4(0, 0, 1200, 200), 1.4f, 15, 40, 
            OnDragItem);
        
        uint id = 0;
        int iconId = 0;
        FUIButton item = null;
        // Finish gold comes first and is shown only when positive. It is named with a fixed
        // numeric id so OnDragItem can parse it like any other item.
        if (LSingleton<MBattle>.Instance.FinishGold > 0)
        {
            id = 1300600000u;
            iconId = 1407001;
            item = new FUIButton(items.ItemBase, UIBaseSystem.EQUIPMENT_BOTTOM[0], iconId, LSingleton<MBattle>.Instance.FinishGold.ToString(), 10101415);
            item.TopSprite.LocalPosition = new Vector3(0, 15, 0);
            item.Label.Pivot = UIWidget.Pivot.Right;
            item.Label.LocalPosition = new Vector3(50, -52, 0);
            item.Name = id.ToString();
            items.AddItem(item);
        }

        
        foreach (KeyValuePair<uint, int> kv in LSingleton<MBattle>.Instance.wards)
        {
            // Keys below 1,000,000 are skipped. 999999 / 100000 is 9 and is skipped, while 1000000
            // / 100000 is 10 and passes.
            if (kv.Key / 100000 < 10)
            {
                continue;
            }
            ECsvItem itemCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>(kv.Key);
            iconId = itemCsv.icon;
            // The item colour picks the frame, with colour 1 using index 0, so colour must be at
            // least 1 and within the frame table.
            int bottomId = UIBaseSystem.EQUIPMENT_BOTTOM[itemCsv.color - 1];
            // Equipment gets one button per unit, each labelled 1, so a count of 3 makes three
            // buttons. Other items get a single button showing the count.
            if (SCommon.IsEquipment((int)kv.Key))
            {
                for (int i = 0; i < kv.Value; i++)
                {
                    item = new FUIButton(items.ItemBase, bottomId, iconId, "1", 10101415);
                    item.Name = kv.Key.ToString();
                    item.Label.Pivot = UIWidget.Pivot.Right;
                    item.Label.LocalPosition = new Vector3(50, -52, 0);
                    items.AddItem(item);
                }
            }
            else
            {
                item = new FUIButton(items.ItemBase, bottomId, iconId, kv.Value.ToString(), 10101415);
                item.Name = kv.Key.ToString();
                item.Label.Pivot = UIWidget.Pivot.Right;
                item.Label.LocalPosition = new Vector3(50, -52, 0);
                items.AddItem(item);
            }
        }

        // VIP rewards use the same key filter and button layout as normal rewards. Each VIP button
        // also gets an extra sprite placed at an offset on it.
        foreach (KeyValuePair<uint, int> kv in LSingleton<MBattle>.Instance.vipWards)
        {
            if (kv.Key / 100000 < 10)
            {
                continue;
            }
            ECsvItem itemCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>(kv.Key);
            iconId = itemCsv.icon;
            int bottomId = UIBaseSystem.EQUIPMENT_BOTTOM[itemCsv.color - 1];
            if (SCommon.IsEquipment((int)kv.Key))
            {
                for (int i = 0; i < kv.Value; i++)
                {
                    item = new FUIButton(items.ItemBase, bottomId, iconId, "1", 10101415);
                    item.Name = kv.Key.ToString(); ;
                    item.Label.Pivot = UIWidget.Pivot.Right;
                    item.Label.LocalPosition = new Vector3(50, -52, 0);
                    items.AddItem(item);
                    FUISprite.Create(item.GameObj, 10079, new FVector2(-29, 26));
                }
            }
            else
            {
                item = new FUIButton(items.ItemBase, bottomId, iconId, kv.Value.ToString(), 10101415);
                item.Name = kv.Key.ToString(); ;
                item.Label.Pivot = UIWidget.Pivot.Right;
                item.Label.LocalPosition = new Vector3(50, -52, 0);
                items.AddItem(item);
                FUISprite.Create(item.GameObj, 10079, new FVector2(-29, 26));
            }
        }

        

        // Called only once, after the gold, normal and VIP items have all been added.
        items.AddDone(true);
    }

    private void OnDragItem(FUIButton itemButton)
    {
        // uint.Parse needs every item name to be a plain unsigned number. The gold id and the
        // reward keys set above all meet this.
        UISingleton<UIBattleDie>.Instance.OnCurrentItem(uint.Parse(itemButton.Name), itemName, itemTips1);
    }

    void OnFxCreate(AssetHandler hanlder)
    {
        // A failed spawn is ignored, so no effect is shown and BeforeDestoryUI has nothing to
        // release.
        if(hanlder.IsSucc())
        {
            m_FxHanlder = hanlder;
            hanlder.Xform.localScale =Vector3.one;
            hanlder.Xform.localPosition = new Vector3(0,0,-10);
        }
    }
}
