/*
 * Builds and runs the character window. A fixed left panel holds the equipment slots, a rotatable
 * 3D model, the VIP badge, stage reward buttons, name and level, VIP level and combat power, and
 * tabs on the right (attributes, a paged backpack, wardrobe, wing) are built the first time each
 * is chosen. OnCreateUI lays out the left panel, then hands the starting tab to the label page,
 * whose callback SelectedTabBtnChange creates and shows tabs. Built widgets are kept in
 * string-keyed UIRefreshObjects dictionaries so the refresh methods can update or rebuild them in
 * place. Item clicks open tip windows whose buttons call the public handlers here, and OnDestoryUI
 * destroys the root and clears the widget caches.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDATO;

public class UIBaseSystem : UISingleton<UIBaseSystem>
{
    /// <summary>
    /// Write-only. It sets the tab that the next OnCreateUI opens through labelPage.Chacge, without
    /// building anything itself.
    /// </summary>
    public BaseSystemTabType SystemTab
    {
        set { currentSystemTab = value; }
    }

    /// <summary>
    /// The argument is unboxed straight to BaseSystemTabType, so callers must pass that enum. Any
    /// other type makes the cast throw.
    /// </summary>
    public override void DoJumpUi(object arg)
    {
        currentSystemTab = (BaseSystemTabType)arg;
        CreateUI();
    }

    protected override uint OnActiveTween()
    {
        return 12;
    }

    protected override void OnCreateUI()
    {
        // The main UI is switched off while this window is open. OnDestoryUI switches it back on.
        MainSingleton<UIMain>.Instance.RealActive = false;
        // Each opening starts the backpack on its first page.
        currentPackPageIndex = 1;
        // Registers CPackage.PackageClear with the relogin handler, keyed by this class's type
        // name.
        ErrorSingleton<UIRelogin>.Instance.RegModelClearFunc(this.GetType().Name, new UIRelogin.ModelClearFunc(CPackage.PackageClear));

        // Package data is requested only when it has not been loaded yet and the caller has not
        // set is_refresh.
        if (is_refresh == false && LSingleton<MPackage>.Instance.isLoaded == false)
        {
            LSingleton<CPackage>.Instance.PackageInfo();
        }

        // The label order is Role, Package, Fashion, then Wing when that function is open.
        // SelectedTabBtnChange casts the index it receives straight to BaseSystemTabType, and
        // Chacge is given the enum cast back to int, so this order must line up with the enum
        // values.
        UILabelPage labelPage = new UILabelPage();
        List<string> labelNames = new List<string>();
        labelNames.Add(LSingleton<MCsv>.Instance.Str("funcRole", null));
        labelNames.Add(LSingleton<MCsv>.Instance.Str("funcPackage", null));
        labelNames.Add(LSingleton<MCsv>.Instance.Str("funcFashion", null));

        if (LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Wing))
        {
            labelNames.Add(LSingleton<MCsv>.Instance.Str("funcWing", null));
        }

        labelPage.Create(Center, labelNames.ToArray(), SelectedTabBtnChange, closeBtnOnPress);

        // Gold and diamond resource counters are attached to the window parent at (300, 317).
        new UIRes(WindowParent, new UIRes.EN_RES_TYPE[2] { UIRes.EN_RES_TYPE.GOLD, UIRes.EN_RES_TYPE.DIA }, new Vector2(300, 317));

        // Every tab root and the model hang under this panel's top-left anchor. The anchor is
        // stored as mainRefreshObj.parentObj, which the refresh methods check to see whether the
        // window is built.
        FUIPanel panel = FUI.NoSpritePanel(Center, "pan base", new FVector4(1280, 720, 0, 0));
        GameObject parentObj = panel.GetAnchor(UIWidget.Pivot.TopLeft);
        mainRefreshObj.parentObj = parentObj;
        mainRefreshObj.refreshObjs.Clear();


        // Draws the window frame before the panels are placed.
        CreateUiFrame();

        #region 左边角色
        roleLeftPl = new FUIPanel(parentObj, "roleLeftPl", 5003);
        roleLeftPl.LocalScal = new Vector3(604, 590);
        roleLeftPl.LocalPosition = new Vector3(319, -405, 0);

        FUISprite leftUp = FUISprite.Create(roleLeftPl.GetAnchor((UIWidget.Pivot)UIWidget.Pivot.Top), 5005);
        leftUp.LocalScal = new Vector3(521, 51);
        leftUp.Pivot = UIWidget.Pivot.Top;

        FUISprite leftBottom = FUISprite.Create(roleLeftPl.GetAnchor((UIWidget.Pivot)UIWidget.Pivot.Bottom), 5007);
        leftBottom.LocalScal = new Vector3(496, 20);
        leftBottom.Pivot = UIWidget.Pivot.Bottom;
        leftBottom.LocalPosition = new Vector3(0, 5.32f);

        // Equipped item buttons are children of this anchor. refreshEquipment destroys and
        // recreates them there.
        equipRefreshObj.parentObj = roleLeftPl.GetAnchor(UIWidget.Pivot.TopLeft);
        equipRefreshObj.refreshObjs.Clear();

        FUISprite roleBack = FUISprite.Create(roleLeftPl.GetAnchor((UIWidget.Pivot)UIWidget.Pivot.Top), 9053);
        roleBack.Pivot = UIWidget.Pivot.Top;
        roleBack.LocalPosition = new Vector3(0, -74);
        // The collider lets this backdrop receive drag and click events. Dragging rotates the
        // model and clicking plays a voice line.
        roleBack.AddCollider();
        roleBack.AddEvent(FEventType.OnDrag, OnDarg);
        roleBack.AddEvent(FEventType.OnClick, OnClickRoleModel);

        // Holds one slot background per equipment slot, so MPackage.equipmentMaxSize must not
        // exceed its six entries.
        int[] equipB = new int[] { 6014, 6017, 6015, 6012, 6013, 6018 };
        float height = -115;
        Vector3 startpos = new Vector3(80, height, 0);
        // Slots fill down a column 140 units at a time, then jump to the right column after every
        // third slot. Traced for six slots: (80,-115), (80,-255), (80,-395), then (500,-115),
        // (500,-255), (500,-395).
        for (int i = 0; i < MPackage.equipmentMaxSize; i++)
        {
            FUIPanel itemBackground = new FUIPanel(roleLeftPl.GetAnchor(UIWidget.Pivot.TopLeft), i.ToString(), equipB[i]);
            itemBackground.LocalPosition = startpos;
            if (i % 3 == 2)
            {
                startpos = new Vector3(500, height, 0);
            }
            else
                startpos += new Vector3(0, -140, 0);
        }

        // Places the equipped item buttons over the empty slot backgrounds just drawn.
        refreshEquipment();

        #region VIP徽章
        FUIButton badgeBtn;
        // Badge level 0 gives a dimmed button. Any other level picks VIPBADGE[level-1], which has
        // 15 entries, so levels 1 to 15 are covered.
        if (LSingleton<MVip>.Instance.mBadgeLv == 0)
        {
            #region 暗掉的按钮
            badgeBtn = new FUIButton(roleLeftPl.GetAnchor(UIWidget.Pivot.Left), 6050, 6051, "", -1);
            badgeBtn.LocalPosition = new Vector3(80, -220);

            badgeBtn.BackSprite.Color = new Color(0, 1, 1);
            badgeBtn.MiddleSprite.Color = new Color(0, 1, 1);
            // The badge level at build time is passed as the event argument. Storing the button
            // under "vipbadge" lets refreshRoleLeft find it and rebuild it.
            badgeBtn.AddEvent(FEventType.OnClick, OnVipBadgeClick, LSingleton<MVip>.Instance.mBadgeLv);
            roleLeftRefreshObj.refreshObjs["vipbadge"] = badgeBtn;
            #endregion
        }
        else
        {
            #region 亮起来的按钮
            badgeBtn = new FUIButton(roleLeftPl.GetAnchor(UIWidget.Pivot.Left), 6050, VIPBADGE[LSingleton<MVip>.Instance.mBadgeLv - 1], "", -1);
            badgeBtn.BackSprite.Active = false;

            badgeBtn.LocalPosition = new Vector3(80, -220);
            // Any earlier badge effect is despawned first, so mFxAssert holds at most one live
            // effect.
            if (mFxAssert != null) AssetManager<FxManager>.Instance.ReqDespawn(mFxAssert, 0);
            mFxAssert = AssetManager<FxManager>.Instance.ReqEasySpawn(62, new Vector3(0, 0, -3), Vector3.zero, badgeBtn.transform, null, null, null, null, true);

            badgeBtn.AddEvent(FEventType.OnClick, OnVipBadgeClick, LSingleton<MVip>.Instance.mBadgeLv);
            roleLeftRefreshObj.refreshObjs["vipbadge"] = badgeBtn;
            #endregion
        }
        #endregion


        // Four stage reward buttons are placed 72 units apart, at x 180, 252, 324 and 396.
        Vector3 startpos2 = new Vector3(180, -220);
        for (int i = 1; i < 5; i++)
        {
            int spID = 6039;
            if (i == 2) spID = 6030;
            else if (i == 3) spID = 6040;
            else if (i == 4) spID = 6041;

            var stageRewardBtn = new FUIButton(roleLeftPl.GetAnchor(UIWidget.Pivot.Left), spID, "", -1);
            stageRewardBtn.LocalPosition = startpos2;
            stageRewardBtn.AddEvent(FEventType.OnClick, OnClickStageReward, (SCommon.STAGE_REWARD)i);
            uint count = 0;
            // A reward with a nonzero count shows the count modulo 100 (123 shows as "23"). A
            // missing or zero count makes the button pulse grey in a loop instead.
            if (LSingleton<MRole>.Instance.stageReward.TryGetValue((SCommon.STAGE_REWARD)i, out count) && count != 0)
            {
                UIFontSprite font = new UIFontSprite(stageRewardBtn.GameObj, (count % 100).ToString(), EFontSpriteStyle.Vip, EFrontSprite.None);
                font.SetVector2Pos(15, -15);
            }
            else
            {
                stageRewardBtn.TweenColor(Color.gray, 0.3f, 0, null, null, UITweener.Style.Loop);
            }
            startpos2 += new Vector3(72, 0);
        }

        #region 右边属性和力量

        //名字和等级
        FUIPanel namePl = new FUIPanel(roleLeftPl.GetAnchor(UIWidget.Pivot.TopLeft), "name", 3059);
        namePl.LocalScal = new Vector3(275, 58);
        namePl.LocalPosition = new Vector3(290, -32);

        // The label text is nick plus " LV." plus level. refreshRoleLeft rewrites it through the
        // "name_lv" key.
        FUILabel nameText = new FUILabel(namePl.GameObj, LSingleton<MRole>.Instance.eActor.nick + " LV." + LSingleton<MRole>.Instance.eRole.level, 11102315);
        roleLeftRefreshObj.refreshObjs.Add("name_lv", nameText);

        // vip等级框
        FUIButton vipLvCtrl = FUI.TwoSpriteButtonWidthId(roleLeftPl.GetAnchor(UIWidget.Pivot.TopLeft), 1017, 1015, new FVector4(0, 0, 180, -80));
        vipLvCtrl.MiddleSprite.LocalPosition = new Vector3(-15, 0);
        uint vipLv = LSingleton<MVip>.Instance.mLv;
        // The VIP level is drawn with one sprite per digit, numbered from 1000. Level 12 gives
        // sprites 1001 and 1002 at x offsets 2 and 16, and level 7 gives a single sprite 1007 at
        // offset 4. Only one or two digits are split.
        if (vipLv >= 10)
		{
			uint vipLvBigNum = vipLv / 10;
			uint vipLvSmallNum = vipLv % 10;
            FUI.SpriteWithId(vipLvCtrl.GameObj, 1000 + (int)vipLvBigNum, UIWidget.Pivot.Center, new FVector4(0, 0, 2, 0));
			FUI.SpriteWithId(vipLvCtrl.GameObj, 1000 + (int)vipLvSmallNum, UIWidget.Pivot.Center, new FVector4(0, 0, 16, 0));
		}
		else 
		{
			FUI.SpriteWithId(vipLvCtrl.GameObj, 1000 + (int)vipLv, UIWidget.Pivot.Center, new FVector4(0, 0, 4, 0));
		}
        vipLvCtrl.AddEvent(FEventType.OnPress, OnPressVip);

        //战力
        FUIPanel combatPl = new FUIPanel(roleLeftPl.GetAnchor(UIWidget.Pivot.TopLeft), "combat", 2064);
        combatPl.LocalScal = new Vector3(275, 40);
        combatPl.LocalPosition = new Vector3(290, -440);

        FUISprite formaIcon = FUISprite.Create(combatPl.GameObj, 1052, new FVector2(-80, 0), UIWidget.Pivot.Center);
        // formaIcon is passed to LUtil.UseVariable after its creation above.
        LUtil.UseVariable(formaIcon);
        UIFontSprite forceValue = new UIFontSprite(combatPl.GameObj, LSingleton<MRole>.Instance.eActor.combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
        forceValue.transform.localPosition = new Vector3(-28f, 0f);

        roleLeftRefreshObj.refreshObjs.Add("force", forceValue);

        // The x offset is the width of the combat number, so the button sits just after the
        // digits. refreshRoleLeft repeats this measurement after the number changes.
        FUIButton forceAdd = FUI.OneSpriteButtonWidthId(combatPl.GameObj, 1054, new FVector4(0, 0, FUITool.GetObjScal(forceValue.GameObj).x, 0));

        roleLeftRefreshObj.refreshObjs.Add("forceAdd", forceAdd);

        forceAdd.AddEvent(FEventType.OnPress, OnAddButnPress);
        #endregion
        #endregion

        // The model is spawned only if none exists. ShowLeftRolePanel uses the same position and
        // parent when it respawns the model later.
        if (eActor == null)
        {
            eActor = new EActor(LSingleton<MRole>.Instance.eActor);
            Vector2 pos = new Vector2(316, -515);
            AssetManager<ActorManager>.Instance.UISpawn(eActor, mainRefreshObj.parentObj.transform, pos);
        }

        // Shows the saved tab. Through the label page callback this builds and activates the tab,
        // so it has to come after the left panel and eActor are set up.
        labelPage.Chacge((int)currentSystemTab);
    }

    /// <summary>
    /// backArg is the press state. A press (true) plays button animation 7, and a release (false)
    /// opens the ability upgrade window.
    /// </summary>
    void OnAddButnPress(object ReceiveObj, object Arguments, object backArg)
    {
        if ((bool)backArg)
        {
            if (ReceiveObj != null)
            {
                FUITool.UIAnimation(((FUIButton)ReceiveObj).transform, 7u, null, null);
            }
        }
        else
        {
            UIUpAblity.Instance.CreateUI();
        }
    }

    void OnPressVip(object obj, object arg, object isPress)
    {
        // Closes this window before the VIP info request runs.
        DestoryUI();
        LSingleton<CVip>.Instance.VipInfo(false);
    }

    void OnDarg(object obj, object arg, object d)
    {
        // d is the drag delta. The model turns about the up axis by minus its x part, so a drag of
        // +15 in x rotates it -15 degrees.
        Vector2 dir = (Vector2)d;
        if (eActor != null && eActor.xform != null)
        {
            eActor.xform.Rotate(Vector3.up, -dir.x);
        }
    }

    void OnClickRoleModel(object obj, object arg, object d)
    {
        // The base voice id depends on career: 400301 for Warrior, 400101 for Runner, 400201
        // otherwise. When the whole-second part of Time.time is odd, the next id is used instead,
        // so at Time.time 7.4 a Warrior plays 400302.
        uint voiceId = 400201;
        switch (LSingleton<MRole>.Instance.eRole.career)
        {
            case CareerType.Warrior: voiceId = 400301; break;
            case CareerType.Runner: voiceId = 400101; break;
        }
        if ((int)Time.time % 2 == 1) voiceId++;

        // Any voice still playing is stopped, so repeated clicks do not overlap.
        LSingleton<CAudio>.Instance.StopVoice();
        LSingleton<CAudio>.Instance.PlayVoice(voiceId);
    }

    // 更新英雄模型
    public void UpdateModel()
    {
        // Does nothing when no model is spawned, for example while the wardrobe or wing tab is
        // showing.
        if (eActor != null && eActor.xform != null)
        {
            eActor.avatar.Update(LSingleton<MRole>.Instance.eRole.avatar);
            AssetManager<ActorManager>.Instance.UpdateAvatar(eActor);
        }
    }

    // 刷新装备
    public void refreshEquipment()
    {
        // A null parent means the window is not built, so there is nothing to refresh.
        if (mainRefreshObj.parentObj == null)
            return;

        // Every cached entry is cast to FUIButton, so only buttons may be stored in
        // equipRefreshObj.
        foreach (KeyValuePair<string, object> u in equipRefreshObj.refreshObjs)
        {
            GameObject.DestroyImmediate((u.Value as FUIButton).GameObj);
        }

        equipRefreshObj.refreshObjs.Clear();

        var dict = LSingleton<MCsv>.Instance.GetDict<ECsvItem>();
        float height = -120;
        Vector3 startpos = new Vector3(80, height, 0);
        // Same two-column layout as the slot backgrounds in OnCreateUI, starting at y -120. Empty
        // slots still advance the position, so each item keeps its slot's place.
        for (int i = 0; i < MPackage.equipmentMaxSize; i++)
        {
            if (LSingleton<MPackage>.Instance.equip[i] != null)
            {
                EItem item = LSingleton<MPackage>.Instance.equip[i];
                // The csv dictionary is indexed directly, so every equipped typeId must have an
                // ECsvItem row.
                ECsvItem eCsv = (ECsvItem)dict[(uint)item.typeId];

                int color = eCsv.color;
                // Item colour picks the frame from EQUIPMENT_BOTTOM[color-1], so colour must be 1
                // to 6.
                int bottomIcon = (int)EQUIPMENT_BOTTOM[color - 1];
                var itemBackground = new FUIButton(equipRefreshObj.parentObj, bottomIcon, eCsv["icon"].ToInt32(), "", -1);

                // Effects appear only for equipment of colour 3 and above, using
                // EQUIPMENT_FX[color-3], so colours 3 to 6 map onto its four entries. IsShowFx
                // decides each case.
                if (item.IsEquipment() && color >= 3)
                {
                    if (item.IsShowFx())
                    {
                        AssetManager<FxManager>.Instance.ReqEasySpawn((uint)EQUIPMENT_FX[color - 3], new Vector3(0, 0, -20), Vector3.zero, itemBackground.GameObj.transform, null, null, null, null, true);
                    }
                }
                itemBackground.LocalPosition = startpos;
                // The button carries the item's packageId, which itemBtnOnClick reads to look the
                // item up.
                itemBackground.AddEvent(FEventType.OnClick, itemBtnOnClick, item.packageId);

                equipRefreshObj.refreshObjs.Add("equipBtn" + i, itemBackground);
            }

            if (i % 3 == 2)
            {
                startpos = new Vector3(500, height, 0);
            }
            else
                startpos += new Vector3(0, -140, 0);
        }
    }

    // 刷新背包
    public void refreshPack()
    {
        // Runs only after CreatePackTab has registered the pack tab and its "drag" scroll group.
        if (mainRefreshObj.parentObj == null || !mainRefreshObj.refreshObjs.ContainsKey(BaseSystemTabType.BSPackTab.ToString()))
            return;

        object f;
        if (!packPageRefrshObj.refreshObjs.TryGetValue("drag", out f))
            return;

        (f as FUIScrollGroup).Clear();
        if (itemsBase != null)
        {
            GameObject.DestroyImmediate(itemsBase);
        }

        // Only the indicator for currentPackPageIndex has its top sprite shown.
        for (int k = 1; k <= gridPageNum; k++)
        {
            object d;
            if (packPageRefrshObj.refreshObjs.TryGetValue(k.ToString(), out d))
            {
                var p = d as FUIButton;
                if (p != null)
                {
                    if (k == currentPackPageIndex)
                        p.TopSprite.Active = true;
                    else
                        p.TopSprite.Active = false;
                }
            }
        }

        itemsBase = FUITool.AddEmptyObject((f as FUIScrollGroup).GameObj, "items");

        // The list is sorted before paging, so page indices follow the sorted order.
        LSingleton<MPackage>.Instance.SortPackList();

        int pageCount = 16;
        // There are 16 cells per page. Page 2 shows list entries 16 through min(count, 32) - 1,
        // and a page past the end of the list shows only filler cells.
        int i = (currentPackPageIndex - 1) * pageCount;
        int count = 0;
        int startx = -194;
        int starty = 200;
        // endindex is the smaller of the list length and the end of the current page.
        int endindex = LSingleton<MPackage>.Instance.packList.Count > pageCount * currentPackPageIndex ? pageCount * currentPackPageIndex : LSingleton<MPackage>.Instance.packList.Count;
        while (i < endindex)
        {
            count++;
            EItem item = LSingleton<MPackage>.Instance.packList[i];

            var itemData = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
            // An item without a csv row is logged and skipped without drawing a button.
            if (itemData == null)
            {
                LUtil.LogError("ECsvItem can't find id:" + item.typeId);
                i = i + 1;
                continue;
            }

            int color = itemData.color;
            // The frame sprite is chosen by colour exactly as in refreshEquipment.
            int bottomIcon = EQUIPMENT_BOTTOM[color - 1];

            FUIButton itemBackground = null;
            if (item.IsEquipment())
            {
                itemBackground = new FUIButton(itemsBase, bottomIcon, itemData.icon, 6032);
                itemBackground.FrontSprite.LocalPosition = new Vector3(-26, 26);

                // The corner sprite stays visible only while item.click is 0. RefreshPackItem
                // hides it once a click is confirmed.
                if (item.click != 0) itemBackground.FrontSprite.Active = false;

                int equipPart = SCommon.GetItemPart(item.typeId);
                CombatDir curDir = CombatDir.equal;
                int combatDist = 0;
                // The item is compared with whatever is equipped in its part slot; the part is
                // 1-based, hence the minus one. With nothing equipped the item counts as an
                // upgrade by its full combat value. Otherwise an item at 500 against an equipped
                // 420 shows up 80, and at 400 shows down 20.
                EItem compareItem = LSingleton<MPackage>.Instance.equip[equipPart - 1];
                if (compareItem == null)
                {
                    curDir = CombatDir.up;
                    combatDist = (int)item.combat;
                }
                else
                {
                    combatDist = (int)(item.combat - compareItem.combat);
                    if (combatDist < 0) curDir = CombatDir.down;
                    else if (combatDist > 0) curDir = CombatDir.up;
                    else curDir = CombatDir.equal;
                    combatDist = Mathf.Abs(combatDist);
                }

                if (curDir != CombatDir.equal)
                {
                    // Up and down get their own arrow sprite and label style. Equal combat shows
                    // no marker.
                    int dirIcon = (curDir == CombatDir.up) ? 15016 : 15017;
                    int textStyle = (curDir == CombatDir.up) ? 10111010 : 10111310;
                    FUISprite.Create(itemBackground.GameObj, dirIcon, new FVector2(-35f, -44f));
                    new FUILabel(itemBackground.GameObj, combatDist.ToString(), textStyle, new FVector2(-20, -45), UIWidget.Pivot.Left);
                }
            }
            else
            {
                itemBackground = new FUIButton(itemsBase, bottomIcon, itemData.icon, 6032);
                itemBackground.FrontSprite.LocalPosition = new Vector3(-26, 26);

                if (item.click != 0) itemBackground.FrontSprite.Active = false;
                // Items other than equipment show their stack amount in the bottom-right corner
                // instead of a combat comparison.
                FUISprite.Create(itemBackground.GameObj, 3153, new FVector2(40, -40), UIWidget.Pivot.Center);
                new FUILabel(itemBackground.GameObj, item.amount.ToString(), 15101610, new FVector2(40, -40), UIWidget.Pivot.Center);
            }

            itemBackground.LocalPosition = new Vector3(startx, starty);

            itemBackground.AddEvent(FEventType.OnClick, itemBtnOnClick, item.packageId);

            // Cells go in rows of four: x moves 130 at a time from -194 (-194, -64, 66, 196), and
            // after each fourth cell x resets and y drops 128.
            if (count % 4 == 0)
            {
                startx = -194;
                starty -= 128;
            }
            else
            {
                startx += 130;
            }

            i = i + 1;
        }

        //空背景

        while (count < pageCount)
        {
            count++;
            FUISprite.Create(itemsBase, 6005, new FVector2(startx, starty));

            if (count % 4 == 0)
            {
                startx = -194;
                starty -= 128;
            }
            else
            {
                startx += 130;
            }
        }

        (f as FUIScrollGroup).AddObject(itemsBase);
    }

    public void refreshAttr()
    {
        // An empty label cache means the role tab has not been built, so there is nothing to
        // update.
        if (attrRefreshObj.refreshObjs.Count == 0) return;

        string[] attrs = new string[16];
        // Reads 16 base attributes starting at CsvKey.hpmax. Each value goes in slot key-1, in the
        // same order CreateRoleTab used when it stored the "attr_0" to "attr_15" labels.
        for (CsvKey key = CsvKey.hpmax; (int)key <= 16; key++)
        {
            attrs[(int)(key - 1)] = LSingleton<MRole>.Instance.eActor.BaseAttr.Get(key).ToString();
        }

        for (int k = 0; k < 16; k = k + 1)
        {
            // The direct dictionary index expects all 16 labels to be present, which holds once
            // CreateRoleTab has run.
            FUILabel attrValueLabel = (FUILabel)attrRefreshObj.refreshObjs["attr_" + k];
            attrValueLabel.text = attrs[k];
        }
    }

    // 刷新角色数据 
    public void refreshRoleLeft()
    {
        object obj = null;

        // Every entry is fetched with TryGetValue and an as-cast, so a missing widget is skipped.
        if (roleLeftRefreshObj.refreshObjs.TryGetValue("name_lv", out obj))
        {
            FUILabel lab = obj as FUILabel;
            if (lab != null)
            {
                lab.text = LSingleton<MRole>.Instance.eActor.nick + " LV." + LSingleton<MRole>.Instance.eRole.level;
            }
        }

        if (roleLeftRefreshObj.refreshObjs.TryGetValue("force", out obj))
        {
            UIFontSprite fs = obj as UIFontSprite;
            if (fs != null)
            {
                fs.Content = LSingleton<MRole>.Instance.eActor.combat.ToString();
            }

            if (roleLeftRefreshObj.refreshObjs.TryGetValue("forceAdd", out obj))
            {
                FUIButton addBtn = obj as FUIButton;
                if (addBtn != null)
                {
                    // Moves the upgrade button to the new width of the combat number, matching the
                    // offset used when it was created.
                    addBtn.transform.localPosition = new Vector3(FUITool.GetObjScal(fs.GameObj).x, 0);
                }
            }


        }

        // The badge is destroyed and rebuilt rather than updated, because dimmed and lit badges
        // differ in sprites, colours, effect and the level passed to the click event. Both
        // branches mirror the badge code in OnCreateUI.
        if (roleLeftRefreshObj.refreshObjs.TryGetValue("vipbadge", out obj))
        {
            FUIButton fb = obj as FUIButton;
            if (fb != null)
            {
                GameObject.DestroyImmediate(fb.GameObj);

                roleLeftRefreshObj.refreshObjs.Remove("vipbadge");
                FUIButton badgeBtn;
                if (LSingleton<MVip>.Instance.mBadgeLv == 0)
                {
                    #region 暗掉的按钮
                    badgeBtn = new FUIButton(roleLeftPl.GetAnchor(UIWidget.Pivot.Left), 6050, 6051, "", -1);
                    badgeBtn.LocalPosition = new Vector3(80, -220);

                    badgeBtn.BackSprite.Color = new Color(0, 1, 1);
                    badgeBtn.MiddleSprite.Color = new Color(0, 1, 1);
                    badgeBtn.AddEvent(FEventType.OnClick, OnVipBadgeClick, LSingleton<MVip>.Instance.mBadgeLv);
                    roleLeftRefreshObj.refreshObjs["vipbadge"] = badgeBtn;
                    #endregion
                }
                else
                {
                    #region 亮起来的按钮
                    badgeBtn = new FUIButton(roleLeftPl.GetAnchor(UIWidget.Pivot.Left), 6050, VIPBADGE[LSingleton<MVip>.Instance.mBadgeLv - 1], "", -1);
                    badgeBtn.BackSprite.Active = false;
                    badgeBtn.LocalPosition = new Vector3(80, -220);
                    badgeBtn.AddEvent(FEventType.OnClick, OnVipBadgeClick, LSingleton<MVip>.Instance.mBadgeLv);

                    if (mFxAssert != null) AssetManager<FxManager>.Instance.ReqDespawn(mFxAssert, 0);
                    mFxAssert = AssetManager<FxManager>.Instance.ReqEasySpawn(62, new Vector3(0, 0, -3), Vector3.zero, badgeBtn.transform, null, null, null, null, true);

                    roleLeftRefreshObj.refreshObjs["vipbadge"] = badgeBtn;
                    #endregion
                }
            }
        }
    }

    // 角色标签页
    public void CreateRoleTab()
    {
        // The tab root is registered under the BSRoleTab enum name. SelectedTabBtnChange matches
        // that name to show or hide it, and its check before calling here keeps Add from meeting a
        // duplicate key.
        GameObject roleObj = FUITool.AddEmptyObject(mainRefreshObj.parentObj, "roleTabObj");
        mainRefreshObj.refreshObjs.Add(BaseSystemTabType.BSRoleTab.ToString(), roleObj);

        // The attribute labels created below are cached here for refreshAttr.
        attrRefreshObj.parentObj = roleObj;
        attrRefreshObj.refreshObjs.Clear();

        FUIPanel rolePl = new FUIPanel(roleObj, "roleRightPl", 5003);
        rolePl.LocalScal = new Vector3(600, 580);


        rolePl.Pivot = UIWidget.Pivot.TopLeft;
        rolePl.LocalPosition = new Vector3(637f, -110, 0);

        FUISprite leftUp = FUISprite.Create(rolePl.GetAnchor((UIWidget.Pivot)UIWidget.Pivot.Top), 5005);
        leftUp.LocalScal = new Vector3(456, 51);
        leftUp.Pivot = UIWidget.Pivot.Top;

        FUISprite leftBottom = FUISprite.Create(rolePl.GetAnchor((UIWidget.Pivot)UIWidget.Pivot.Bottom), 5007);
        leftBottom.LocalScal = new Vector3(528, 20);
        leftBottom.Pivot = UIWidget.Pivot.Bottom;
        leftBottom.LocalPosition = new Vector3(0, 5.23f);

        string colorS = LSingleton<MCsv>.Instance.Str("colon", null);
        //属性
        GameObject all = FUITool.AddEmptyObject(rolePl.GameObj, "all");
        FUI.SpriteWithId(all, 5003, UIWidget.Pivot.Center, new FVector4(528, 520, 0, 0));

        FUILabel curText = new FUILabel(all, LSingleton<MCsv>.Instance.Str("attrs_detail", null), 12111710, new FVector2(0, 230));

        FVector2 startpos = new FVector2(-130, 180);


        new FUILabel(all, LSingleton<MCsv>.Instance.Str("faction", null) + colorS, 10101815, startpos, UIWidget.Pivot.Right);

        // Shows the "unimplemented" string unless the player is in a guild, in which case the
        // guild name is shown.
        string guildName = LSingleton<MCsv>.Instance.Str("unimplemented", null);
        if (LSingleton<MGuild>.Instance.IsInGuild())
        {
            guildName = LSingleton<MGuild>.Instance.GetGuildData().guild_name;
        }
        new FUILabel(all, guildName, 10102315, startpos + new FVector2(20, 0), UIWidget.Pivot.Left);

        new FUILabel(all, LSingleton<MCsv>.Instance.Str("career", null) + colorS, 10101815, new FVector2(120, startpos.Y), UIWidget.Pivot.Right);
        new FUILabel(all, LSingleton<CMessageCenter>.Instance.getCareerName((uint)(int)LSingleton<MRole>.Instance.eActor.career), 10102315, new FVector2(140, startpos.Y), UIWidget.Pivot.Left);

        // The attribute rows start 40 units below the faction and career row, at y 140.
        startpos.Y -= 40;



        // Display string keys for the 16 attributes, in the same order as the values read below.
        string[] attrNames = new string[] {
            "hp",
            "mp",
            "patk",
            "pdef",
            "matk",
            "mdef",
            "crit",
            "parry",
            "weakdef",
            "weakatk",
            "natureatk",
            "naturedef",
            "holyatk",
            "holydef",
            "darkatk",
            "darkdef"
        };


        string[] attrs = new string[16];
        for (CsvKey key = CsvKey.hpmax; (int)key <= 16; key++)
        {
            attrs[(int)(key - 1)] = LSingleton<MRole>.Instance.eActor.BaseAttr.Get(key).ToString();
        }

        // Two attributes share each row. Even k sits at x -130 and odd k at x 120, and after each
        // odd k the next row starts 40 lower. Names are right-aligned, and their values are
        // left-aligned 20 to the right.
        for (int k = 0; k < 16; k = k + 1)
        {

            new FUILabel(all, LSingleton<MCsv>.Instance.Str(attrNames[k], null) + colorS, 10101815, startpos, UIWidget.Pivot.Right);
            FUILabel attrValueLabel = new FUILabel(all, attrs[k], 10102315, startpos + new FVector2(20, 0), UIWidget.Pivot.Left);
            attrRefreshObj.refreshObjs["attr_" + k] = attrValueLabel;
            if (k % 2 == 1)
                startpos = new FVector2(-130, startpos.Y - 40);
            else
                startpos = startpos + new FVector2(250, 0);
        }

        objDetailAll = all;
    }






    // 升级经验
    private uint fullExp()
    {
        // The experience needed is cached per level, so the csv lookup runs again only when the
        // level differs from lastLevel. lastLevel starts at 100000000, so the first call looks it
        // up.
        if (LSingleton<MRole>.Instance.eActor.level == lastLevel) return lastFullExp;

        lastLevel = LSingleton<MRole>.Instance.eActor.level;
        ECsvExpLvl expLvl = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(lastLevel);
        lastFullExp = expLvl.role_exp;
        return lastFullExp;
    }

    private void OnPressPackBottomPage(object obj, object arg, object n)
    {
        // arg is the 1-based page number that CreatePackTab gave each page button.
        currentPackPageIndex = (int)arg;
        refreshPack();
    }

    void OnPackDragDirection(Vector3 direction, float power)
    {
        // Only horizontal swipes beyond 0.2 in x count. A leftward swipe moves to the next page up
        // to gridPageNum (6), a rightward swipe moves back to page 1 at the lowest, and a swipe at
        // either end does nothing.
        if (direction.x < -0.2f)
        {
            if (currentPackPageIndex >= gridPageNum) return;
            currentPackPageIndex++;
            refreshPack();
        }
        else if (direction.x > 0.2f)
        {
            if (currentPackPageIndex <= 1) return;
            currentPackPageIndex--;
            refreshPack();
        }
    }

    //背包标签页
    public void CreatePackTab()
    {
        currentPackPageIndex = 1;

        // The pack tab root is registered under the BSPackTab enum name. refreshPack checks that
        // key before doing any work.
        GameObject packObj = FUITool.AddEmptyObject(mainRefreshObj.parentObj, "packObj");
        mainRefreshObj.refreshObjs.Add(BaseSystemTabType.BSPackTab.ToString(), packObj);


        packObj.transform.localPosition = new Vector3(940, -405, 0);

        FUI.SpriteWithId(packObj, 5003, UIWidget.Pivot.Center, new FVector4(604, 590, 0, 0));
        FUI.SpriteWithId(packObj, 5004, UIWidget.Pivot.Center, new FVector4(560, 556, 0, 7));
        FUI.SpriteWithId(packObj, 5005, UIWidget.Pivot.Center, new FVector4(600, 51, 0, 270));
        FUI.SpriteWithId(packObj, 5006, UIWidget.Pivot.Center, new FVector4(600, 15, 0, -271));
        FUI.SpriteWithId(packObj, 5007, UIWidget.Pivot.Center, new FVector4(600, 15, 0, -265));

        // Six page buttons sit 50 apart at x -130 to 120, below the grid. Each collider is
        // enlarged by 20 in x and y so the small buttons are easier to hit.
        for (int i = 1; i <= gridPageNum; i = i + 1)
        {
            FUIButton page = FUI.TwoSpriteButtonWidthId(packObj, 2080, 2081, new FVector4(0, 0, -180 + i * 50, -249));
            page.BoxCollider.size = page.BoxCollider.size + new Vector3(20, 20, 0);
            page.AddEvent(FEventType.OnClick, OnPressPackBottomPage, i);
            page.TopSprite.Active = false;
            packPageRefrshObj.refreshObjs[i.ToString()] = page;
        }

        // Dragging stays enabled even when the content fits, and content is not held inside the
        // panel, so swipes keep reaching OnPackDragDirection to turn pages.
        FUIScrollGroup scrollgroup = new FUIScrollGroup(packObj, new Vector2(0, 12), new Vector4(0, 12, 600, 510), Vector2.zero, FUIScrollGroup.STYLE.NONE);
        scrollgroup.IsRestrictWithinPanel = false;
        scrollgroup.DraggablePanel.disableDragIfFits = false;
        scrollgroup.OnDragDirection = OnPackDragDirection;
        packPageRefrshObj.refreshObjs["drag"] = scrollgroup;
        // Draws page 1 now that the "drag" entry and the page buttons that refreshPack needs
        // exist.
        refreshPack();
    }

    protected override void BeforeDestoryUI()
    {
        // The model and the badge effect are despawned before the base teardown runs.
        if (eActor != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(eActor);
            eActor = null;
        }

        if (mFxAssert != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(mFxAssert);
            mFxAssert = null;
        }

        base.BeforeDestoryUI();

        // All equipment effect handles in mEquipmentFx are despawned together and the list is
        // emptied.
        AssetManager<FxManager>.Instance.ReqDespawnArray(mEquipmentFx.ToArray());
        mEquipmentFx.Clear();

        // Closes the wardrobe and wing sub-UIs, which may hold widgets under this window.
        UISuit.Instance.DestoryUI();
        UIWing.Instance.DestoryUI();
    }

    public void SelectedTabBtnChange(int index)
    {
        BaseSystemTabType type = (BaseSystemTabType)index;

        // Shows the chosen tab's root and hides every other one. Each cached entry is cast to
        // GameObject, so only tab roots may go in mainRefreshObj.
        foreach (KeyValuePair<string, object> u in mainRefreshObj.refreshObjs)
        {
            if (type.ToString() == u.Key)
            {
                (u.Value as GameObject).SetActive(true);
            }
            else
            {
                (u.Value as GameObject).SetActive(false);
            }
        }

        // A tab is built the first time it is selected. A root built here is not touched by the
        // loop above, so it stays active.
        if (!mainRefreshObj.refreshObjs.ContainsKey(type.ToString()))
        {
            switch (type)
            {
                case BaseSystemTabType.BSRoleTab:
                    {
                        CreateRoleTab();
                        break;
                    }
                case BaseSystemTabType.BSPackTab:
                    {
                        CreatePackTab();
                        break;
                    }
                case BaseSystemTabType.WardrobeTab:
                    {
                        // Wardrobe and wing hand back their own root object, which is cached like
                        // the built-in tabs so later switches can toggle it.
                        mainRefreshObj.refreshObjs[BaseSystemTabType.WardrobeTab.ToString()] = UISuit.Instance.CreateUI(mainRefreshObj.parentObj);
                        break;
                    }
                case BaseSystemTabType.WingTab:
                    {
                        mainRefreshObj.refreshObjs[BaseSystemTabType.WingTab.ToString()] = UIWing.Instance.CreateUI(mainRefreshObj.parentObj);
                    }
                    break;

            }
        }

        switch (type)
        {
            // Role and pack tabs show the left panel and the model and refresh their data. The
            // pack tab always returns to page 1.
            case BaseSystemTabType.BSRoleTab:
                {
                    ShowLeftRolePanel(true);
                    refreshAttr();
                    refreshRoleLeft();
                    break;
                }
            case BaseSystemTabType.BSPackTab:
                {
                    ShowLeftRolePanel(true);
                    currentPackPageIndex = 1;
                    refreshPack();
                    refreshRoleLeft();
                    break;
                }
            case BaseSystemTabType.WardrobeTab:
            case BaseSystemTabType.WingTab:
                {
                    // Wardrobe and wing hide the left panel and despawn the model.
                    ShowLeftRolePanel(false);
                    break;
                }
        }

        currentSystemTab = type;
    }

    private void ShowLeftRolePanel(bool show)
    {
        if (show)
        {
            // The model is spawned at the same position OnCreateUI uses, under the main parent.
            if (eActor == null)
            {
                eActor = new EActor(LSingleton<MRole>.Instance.eActor);
                Vector2 pos = new Vector2(316, -515);
                AssetManager<ActorManager>.Instance.UISpawn(eActor, mainRefreshObj.parentObj.transform, pos);
            }
        }
        else
        {
            if (eActor != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(eActor);
                eActor = null;
            }
        }

        if (roleLeftPl != null) roleLeftPl.Active = show;
    }

    protected override void OnDestoryUI()
    {
        MainSingleton<UIMain>.Instance.RealActive = true;

        // The actor and widget teardown runs only if the window was built. It resets every cache
        // and the page index so a later OnCreateUI starts fresh.
        if (mainRefreshObj.parentObj != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(eActor);
            eActor = null;

            // Destroying the root removes every child widget with it, so the cached references are
            // cleared right after.
            GameObject.Destroy(mainRefreshObj.parentObj);
            mainRefreshObj.parentObj = null;
            mainRefreshObj.refreshObjs.Clear();

            equipRefreshObj.parentObj = null;
            equipRefreshObj.refreshObjs.Clear();

            attrRefreshObj.parentObj = null;
            attrRefreshObj.refreshObjs.Clear();

            packPageRefrshObj.refreshObjs.Clear();
            itemsBase = null;

            roleLeftRefreshObj.parentObj = null;
            roleLeftRefreshObj.refreshObjs.Clear();

            selectedPackTypeBtn = null;
            currentPackPageIndex = 1;
        }

        // Runs whether or not the window was built.
        LSingleton<CPackage>.Instance.ClickAllItem();

        // When the newbie guide is at this step id, closing the window opens the activity window
        // with ChooseId 8 and requests the RechargeBack activity panel.
        if (LSingleton<CNewbieGuide>.Instance.CurrentNewbieGuideId == 5179)
        {
            UIActivity.Instance.ChooseId = 8;
            CActivity.Instance.ReqActivity(EActivityPanelType.RechargeBack);
        }

        UISuit.Instance.OnDestory();

        UIWing.Instance.OnDestory();
    }

    void closeBtnOnPress(object ReceiveObj, object Arguments, object backArg)
    {
        // Closes the window on release (false). On press it only plays button animation 7.
        if (!(bool)backArg)
        {
            DestoryUI();
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)ReceiveObj).transform, 7u, null, null);
        }
    }

    // 背包Icon按钮事件
    public void itemBtnOnClick(object ReceiveObj, object Arguments, object backArg)
    {
        // Arguments is the item's packageId from AddEvent. Anything that is not an int becomes -1
        // and is ignored.
        int id = (Arguments is int) ? (int)Arguments : -1;

        if (id != -1)
        {
            EItem item = LSingleton<CPackage>.Instance.FindItem(id);
            // Equipment opens the equipment tips window with the item. Other items open the item
            // tips window with their package position.
            if (item.IsEquipment())
            {
                UIEquipmentTips.Instance.mItem = item;
                UIEquipmentTips.Instance.CreateUI();
            }
            else
            {
                UIItemTips.Instance.mPackagePos = item.packageId;
                UIItemTips.Instance.CreateUI();
            }

            // Only the first click on a new item is reported. The button is cached by packageId so
            // RefreshPackItem can hide its corner sprite when the click is confirmed.
            if (item.click == 0)
            {
                mPackCachedBtn[item.packageId] = ReceiveObj;
                LSingleton<CPackage>.Instance.ClickItem(id);
            }
        }
    }

    /// <summary>
    /// 刷新背包Icon是否有角标
    /// </summary>
    public void RefreshPackItem(int pos)
    {
        object obj = null;
        // The cached entry is removed on every path that finds one. A null GameObj means the
        // button was destroyed, for example by a page refresh, so nothing is hidden then.
        mPackCachedBtn.TryGetValue(pos, out obj);
        if (obj == null) return;

        FUIButton btn = (FUIButton)obj;
        if (btn.GameObj == null)
        {
            mPackCachedBtn.Remove(pos);
            return;
        }
    
        btn.FrontSprite.Active = false;

        mPackCachedBtn.Remove(pos);
    }

    // 装备在身上
    public void putOnEquipOnClick(object ReceiveObj, object Arguments, object backArg)
    {
        int id = (Arguments is int) ? (int)Arguments : -1;

        if (id != -1)
        {
            // An id of -1 skips the equip request, but the equipment tips window is still closed.
            LSingleton<CPackage>.Instance.PutOnEquipment(id);
        }

        UIEquipmentTips.Instance.DestoryUI();
    }

    // 出售按钮按下
    public void SellItemOnClick(object ReceiveObj, object Arguments, object backArg)
    {
        // Arguments must be a boxed int package id, since it is unboxed directly.
        int id = (int)Arguments;
        EItem item = LSingleton<CPackage>.Instance.FindItem(id);

        if (item == null)
        {
            LUtil.LogError("SellItemOnClick item is null:" + id);
            return;
        }

        // Equipment is sold through a yes/no hint window that names the item and its price. Other
        // items open the sell window.
        if (item.IsEquipment())
        {
            UIEquipmentTips.Instance.DestoryUI();

            var csv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
            if (csv != null)
            {
                string name = csv.name;
                int color = csv.color;
                int price = csv.price;
                // COLORS_RGB[color-1] is used as a format string with the name as {0}, which
                // colours the name by rarity. The result and price then fill the SellText1
                // template.
                string strColor = UIEquipment.COLORS_RGB[color - 1];
                string namefmt = string.Format(strColor, name);
                string sellString = string.Format(LSingleton<MCsv>.Instance.Str("SellText1", null), namefmt, price);
                ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(sellString, OnConfirmSell, item);
            }
            else
            {
                LUtil.LogError("SellItemOnClick item csv is null:" + id + " id:" + item.typeId);
            }
        }
        else
        {
            UIItemTips.Instance.DestoryUI();
            UISellItem.Instance.mItem = item;
            UISellItem.Instance.CreateUI();
        }
    }

    // 出售按钮确认
    public void OnConfirmSell(object ReceiveObj, object Arguments, object backArg)
    {
        // backArg false is the cancel choice, so nothing is sold.
        if ((bool)backArg == false) return;

        EItem item = (EItem)Arguments;
        // The whole stack is sold, using the item's full amount.
        LSingleton<CPackage>.Instance.SellItem(item.packageId, item.amount);
        FUITool.DestoryPanel(FUITool.PanelType.TipsPanel);
    }

    // 点击道具使用按钮
    public void UseItemOnClick(object ReceiveObj, object Arguments, object backArg)
    {
        int packPos = (int)Arguments;
        EItem item = LSingleton<CPackage>.Instance.FindItem(packPos);

        if (item == null)
        {
            LUtil.LogError(packPos.ToString());
            return;
        }

        // For effect items: a null cost opens batch use. Otherwise a box opens the box window and
        // anything else opens the single-use cost window. An item with no effect row does nothing.
        if (item.IsEffect())
        {
            ECsvItemEffect effect;
            if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvItemEffect>((uint)item.typeId, out effect)) return;
            if (effect.cost == null)
            {
                UIItemTips.Instance.DestoryUI();
                UIItemCostBatch.Instance.mItem = item;
                UIItemCostBatch.Instance.CreateUI();
            }
            else
            {
                if (item.IsBox())
                {
                    UIItemTips.Instance.DestoryUI();
                    UIOpenBox.Instance.m_cacheBoxID = item.typeId;
                    UIOpenBox.Instance.CreateUI();
                }
                else
                {
                    UIItemCost.Instance.mItem = item;
                    UIItemCost.Instance.CreateUI();
                }
            }
        }
        else
        {
            ECsvItem csvItem;
            if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>((uint)item.typeId, out csvItem)) return;

            // Other items are routed by the csv link column cast to Link. Each case first checks
            // that its function is open and shows "function_notopen" if not, and a link value
            // outside the enum does nothing.
            switch ((Link)csvItem.link)
            {
                case Link.star_up: // 升星
                    {
                        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Equipment))
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("function_notopen", null));
                            break;
                        }

                        UIEquipment.Instance.mStartIndex = UIEquipment.Header.starup;
                        UIEquipment.Instance.CreateUI();
                        break;
                    }
                case Link.forge: // 锻造
                    {
                        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentDuanZao))
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("function_notopen", null));
                            break;
                        }

                        // The part is the hundreds digit of the typeId: 12345 gives 345 / 100 = 3.
                        int part = ((item.typeId % (1000)) / 100);
                        EItem equip = LSingleton<CPackage>.Instance.FindEquipmentWithPart((SCommon.Equipment)part);
                        if (equip != null)
                        {
                            UIEquipment.Instance.mStartItemIndex = equip.packageId;
                        }
                        UIEquipment.Instance.mStartIndex = UIEquipment.Header.forge;
                        UIEquipment.Instance.CreateUI();
                        break;
                    }
                case Link.inlay: // 镶嵌
                    {
                        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentXiangQian))
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("function_notopen", null));
                            break;
                        }

                        // Takes the digit at the ten-millions place: 123456789 / 10000000 = 12,
                        // and 12 % 10 = 2. FindEquipment is passed whether that digit is 1.
                        int suitIndex = (item.typeId / (10000000)) % 10;
                        EItem equip = LSingleton<CPackage>.Instance.FindEquipment(suitIndex == 1);
                        if (equip != null)
                        {
                            UIEquipment.Instance.mStartItemIndex = equip.packageId;
                        }
                        UIEquipment.Instance.mStartIndex = UIEquipment.Header.inlay;
                        UIEquipment.Instance.CreateUI();
                        break;
                    }
                case Link.refine: // 精炼
                    {

                        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentJingLian))
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("function_notopen", null));
                            break;
                        }

                        UIEquipment.Instance.mStartIndex = UIEquipment.Header.refine;
                        UIEquipment.Instance.CreateUI();
                        break;
                    }
                case Link.advance: // 进阶
                    {

                        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentJinJie))
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("function_notopen", null));
                            break;
                        }

                        // Same idea using the hundred-thousands digit: 123456789 / 100000 = 1234,
                        // and 1234 % 10 = 4.
                        int suitIndex = ((item.typeId / 100000) % 10);
                        EItem equip = LSingleton<CPackage>.Instance.FindEquipment(suitIndex == 1);
                        if (equip != null)
                        {
                            UIEquipment.Instance.mStartItemIndex = equip.packageId;
                        }
                        UIEquipment.Instance.mStartIndex = UIEquipment.Header.advance;
                        UIEquipment.Instance.CreateUI();
                        break;
                    }

                case Link.forge_partner:
                    {
                        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentDuanZao))
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("function_notopen", null));
                            break;
                        }

                        // Partner links need a partner weapon to exist. Without one, the
                        // PartnerWeapon4 message is shown and the equipment window stays closed.
                        EItem equip = LSingleton<CPartner>.Instance.FindFirstWeapon();
                        if (equip == null)
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("PartnerWeapon4", null));
                            break;
                        }
                        UIEquipment.Instance.mStartIndex = UIEquipment.Header.forge;
                        UIEquipment.Instance.mStartItemIndex = 1;
                        UIEquipment.Instance.CreateUI();
                        break;
                    }

                case Link.refine_partner:
                    {
                        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentJingLian))
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("function_notopen", null));
                            break;
                        }

                        EItem equip = LSingleton<CPartner>.Instance.FindFirstWeapon();
                        if (equip == null)
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("PartnerWeapon4", null));
                            break;
                        }
                        UIEquipment.Instance.mStartIndex = UIEquipment.Header.refine;
                        UIEquipment.Instance.mStartItemIndex = 1;
                        UIEquipment.Instance.CreateUI();
                        break;
                    }

                case Link.train_partner:
                    {
                        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.PartnerPeiXun))
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("function_notopen", null));
                            break;
                        }
                        UIPartner.Instance.Show(UIPartner.Page.TRAIN);
                        break;
                    }

                case Link.advance_partner:
                    {
                        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.PartnerJinHua))
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("function_notopen", null));
                            break;
                        }
                        UIHerosoulEx.Instance.Show(UIHerosoulEx.Page.ADVANCE);
                        break;
                    }

                case Link.soul_reel:
                    {
                        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Heroine))
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("function_notopen", null));
                            break;
                        }
                        UIHerosoulEx.Instance.Show(UIHerosoulEx.Page.REEL);
                        break;
                    }

                case Link.wing:
                    {
                        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Wing))
                        {
                            UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("function_notopen", null));
                            break;
                        }
                        // Switches this window to the wing tab and runs creation again, so the tab
                        // opens through labelPage.Chacge.
                        currentSystemTab = BaseSystemTabType.WingTab;
                        CreateUI();
                        break;
                    }
            }
        }

    }
    // 点击道具使用确认
    public void ConfirmUseItem(object ReceiveObj, object Arguments, object backArg)
    {
        // Arguments must be the boxed package position of the item to use.
        int packPos = (int)Arguments;

        LSingleton<CPackage>.Instance.UseItem(packPos);
    }

    // 装备合成
    public void CompoundOnClick(object obj, object args, object backargs)
    {
        int packageId = (int)args;
        EItem item = LSingleton<CPackage>.Instance.FindItem(packageId);

        // The item is looked up by package id and used without a null check, so the id must exist.
        UIEquipmentStoneMerge.Instance.CreateUI((uint)item.typeId, item.packageId, false);
    }

    // 进入强化
    public void OnShowStarup(object ReceiveObj, object Arguments, object backArg)
    {
        // This window closes first. The tips window passed as Arguments is then closed, and its
        // item is used as the starting item for the star-up page.
        DestoryUI();
        UIEquipmentTips et = ((UIEquipmentTips)Arguments);
        et.DestoryUI();

        UIEquipment.Instance.mStartIndex = UIEquipment.Header.starup;
        UIEquipment.Instance.mStartItemIndex = et.mItem.packageId;
        UIEquipment.Instance.CreateUI();
    }

    private void OnClickStageReward(object ReceiveObj, object Arguments, object backArg)
    {
        SCommon.STAGE_REWARD type = (SCommon.STAGE_REWARD)Arguments;
        FUIButton btn = ReceiveObj as FUIButton;
        // Plays button animation 47 on the clicked button before the tip opens for the reward type
        // that OnCreateUI passed in.
        FUITool.UIAnimation(btn.transform, 47u, null, null);
        UIStageRewardTip.Instance.CreateUI(type);
    }

    private void OnVipBadgeClick(object ReceiveObj, object Arguments, object backArg)
    {
        FUIButton btn = ReceiveObj as FUIButton;
        FUITool.UIAnimation(btn.transform, 47u, null, null);
        // Plays the same click animation as the stage reward buttons, then asks CVip for the badge
        // info.
        LSingleton<CVip>.Instance.GetVipBadgeInfo();
    }
    /// <summary>
    /// The direction of the combat change shown on backpack equipment compared with what is
    /// equipped in that slot.
    /// </summary>
    public enum CombatDir
    {
        equal = 0,
        up = 1,
        down = 2,
    }

    /// <summary>
    /// Values start at 1 so that the csv link number can be cast straight to Link in
    /// UseItemOnClick.
    /// </summary>
    public enum Link
    {
        star_up = 1,
        forge,
        inlay,
        refine,
        advance,

        forge_partner,
        refine_partner,
        train_partner,
        advance_partner,
        soul_reel,

        wing
    }

    /// <summary>
    /// NGUI pivots under the names UIRoleDetailTips and UIActivityEnter cast from.
    /// </summary>
    public enum PivotUI { MiddleCenter = (int)UIWidget.Pivot.Center, TopLeft = (int)UIWidget.Pivot.TopLeft }

    private FUIButton selectedPackTypeBtn;
    /// <summary>
    /// Maps tab names (BaseSystemTabType.ToString()) to their root GameObjects. parentObj is the
    /// anchor that every tab and the model hang under.
    /// </summary>
    private UIRefreshObjects mainRefreshObj = new UIRefreshObjects();
    /// <summary>
    /// Equipped item buttons keyed "equipBtn" plus slot index, rebuilt by refreshEquipment.
    /// </summary>
    private UIRefreshObjects equipRefreshObj = new UIRefreshObjects();
    /// <summary>
    /// Attribute value labels keyed "attr_0" to "attr_15".
    /// </summary>
    private UIRefreshObjects attrRefreshObj = new UIRefreshObjects();
    /// <summary>
    /// Left panel widgets keyed "name_lv", "force", "forceAdd" and "vipbadge".
    /// </summary>
    private UIRefreshObjects roleLeftRefreshObj = new UIRefreshObjects();

    /// <summary>
    /// Indexed by item colour minus one, so it covers colours 1 to 6.
    /// </summary>
    public static int[] EQUIPMENT_BOTTOM = new int[] { 6031, 6007, 6006, 6008, 6009, 6010 };
    /// <summary>
    /// Indexed by item colour minus three, so it covers colours 3 to 6.
    /// </summary>
    public static int[] EQUIPMENT_FX = new int[] { 78, 79, 80, 81 };

    private EActor eActor;
    private FUIPanel roleLeftPl;
    private GameObject objDetailAll;
    /// <summary>
    /// Indexed by VIP badge level minus one, so it covers levels 1 to 15.
    /// </summary>
    public static int[] VIPBADGE = new int[] { 6051, 6052, 6053, 6054, 6055, 6056, 6057, 6058, 6059, 6060, 6061, 6062, 6063, 6064, 6065 };

    //背包
    UIRefreshObjects packPageRefrshObj = new UIRefreshObjects();
    /// <summary>
    /// The container for the current page's cells. refreshPack destroys and recreates it each time.
    /// </summary>
    GameObject itemsBase = null;
    private BaseSystemTabType currentSystemTab = BaseSystemTabType.BSRoleTab;
    /// <summary>
    /// The 1-based backpack page, kept between 1 and gridPageNum by the drag handler.
    /// </summary>
    private int currentPackPageIndex = 1;
    /// <summary>
    /// When true, OnCreateUI does not request package info even if the package is not loaded.
    /// </summary>
    public bool is_refresh = false;
    const int gridColNum = 4; //列数
    const int gridLineNum = 4; //行数
    const int gridPageNum = 6; //页码数
    /// <summary>
    /// The one badge effect handle. It is despawned before each respawn and on teardown.
    /// </summary>
    private AssetHandler mFxAssert = null;

    /// <summary>
    /// Cache for fullExp: the last level looked up and the experience it needs.
    /// </summary>
    uint lastLevel = 100000000;
    uint lastFullExp = 1;
    public List<AssetHandler> mEquipmentFx = new List<AssetHandler>();

    /// <summary>
    /// Backpack buttons keyed by packageId, waiting for a confirmed first click. RefreshPackItem
    /// removes each entry when it handles it.
    /// </summary>
    public Dictionary<int, object> mPackCachedBtn = new Dictionary<int, object>();
}
