/*
 * Builds and runs the equipment window, which has five tabs: star-up, forge, advance, inlay and
 * refine. Each tab builds a panel with an item list on the right, a detail view on the left and a
 * help panel. SelectHeader destroys the visible tab and calls the matching Show method, which ends
 * in StartWithItem to pick an item to show. List buttons carry an encoded index, menu value times
 * 100000000 plus a package id or slot. Select handlers decode it, redraw the detail view from CSV
 * tables and store the item in mStartItemIndex. Action buttons check gold and materials, then hand
 * off to CEquipment, and later refreshes restore the highlight through the Focus callbacks.
 */
using System.Collections.Generic;
using UnityEngine;


public class UIEquipment : CYDATO.UISingleton<UIEquipment>
{
    public static int[] COLORS = { 11111610, 11111010, 11111110, 11111210, 11111310, 11111710 };
    /// <summary>
    /// Each entry is a string.Format pattern that wraps its {0} argument in an NGUI colour tag
    /// closed by [-]. For example, string.Format(COLORS_RGB[1], "x") places "x" between the opening
    /// tag and [-]. Both this array and COLORS hold six entries.
    /// </summary>
    public static string[] COLORS_RGB = { "[947b66]{0}[-]", "[53fe9b]{0}[-]", "[4af4ff]{0}[-]", "[e467ff]{0}[-]", "[ff1e1e]{0}[-]", "[ff7725]{0}[-]" };

    /// <summary>
    /// The numeric values 0 to 5 do three jobs: they index the UILabelPage tab buttons (labels[n]),
    /// they index the six-slot mFx array, and they are passed to page.Chacge. end is 5, and
    /// SelectHeader's default case turns it away.
    /// </summary>
    public enum Header
    {
        starup,
        forge,
        advance,
        inlay,
        refine,
        end,
    }

    /// <summary>
    /// A menu's value is multiplied by 100000000 to form the high part of every list index. Here
    /// equipment is 0, package is 1, partner is 3 and stone is 5. The position of a scroll group on
    /// screen differs from this value: the partner list is group 2 even though Menu.partner is 3.
    /// </summary>
    public enum Menu
    {
        equipment,
        package,
        herosoul,
        partner,
        productlist,
        stone,
    }

    /// <summary>
    /// Each value is an effect id that SpawnFx receives as a uint. Several names share a value:
    /// refine and product are both 42, forge and advance are both 40, and inlay and stoneupgrade
    /// are both 38.
    /// </summary>
    public enum Fx
    {
        starup = 36,
        inlay = 38,
        forge = 40,
        refine = 42,
        product = 42,
        advance = 40,
        stoneupgrade = 38,
    }

    /// <summary>
    /// Returns the tween type as a uint, which the base singleton uses when the window becomes
    /// active.
    /// </summary>
    protected override uint OnActiveTween()
    {
        return (uint)CYDATO.EN_TWEEN_TYPE.FROM_RIGHT_2_CENTER;    
    }

    /// <summary>
    /// Expects arg to be an int[] of the form {header, item index}. The material buttons store the
    /// same layout in CTrackItem.TrackArg. The values are only recorded here; CreateUI then builds
    /// the window, and OnCreateUI and StartWithItem use them to choose the opening tab and item.
    /// </summary>
    public override void DoJumpUi(object arg)
    {
        int[] a = arg as int[];
        mStartIndex = (Header)a[0];
        mStartItemIndex = a[1];
        CreateUI();
    }

    protected override void OnCreateUI()
    {
        // The order of these texts fixes the tab positions. Text0, Text2, Text3, Text1 and Text4
        // land at positions 0 to 4, which match Header.starup, forge, advance, inlay and refine.
        // Every labels[n] below therefore relies on this order.
        UILabelPage page = new UILabelPage();
        string[] texts = { 
            LSingleton<MCsv>.Instance.Str("EquipmentText0"), 
            LSingleton<MCsv>.Instance.Str("EquipmentText2"), 
            LSingleton<MCsv>.Instance.Str("EquipmentText3"), 
            LSingleton<MCsv>.Instance.Str("EquipmentText1"), 
            LSingleton<MCsv>.Instance.Str("EquipmentText4") };
        // Changing tabs calls SelectHeader with the tab position, and the page's close control
        // calls OnClose.
        CYDATO.FUIButton[] labels = page.Create(Center, texts, new UILabelPage.OnChangeCall(SelectHeader), new CYDATO.FEventHandle(OnClose));
        // Each locked function hides its own tab button. labels[3] is inlay, labels[1] is forge,
        // labels[2] is advance and labels[4] is refine, while star-up at labels[0] always stays
        // visible.
        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentXiangQian)) { labels[3].Active = false; }
        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentDuanZao)) { labels[1].Active = false; }
        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentJinJie)) { labels[2].Active = false; }
        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentJingLian)) { labels[4].Active = false; }
        // tips mapp
        LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[] 
        { 
            EN_TIP_TYPE.equip_1_1, 
            EN_TIP_TYPE.equip_1_2, 
            EN_TIP_TYPE.equip_1_3,
            EN_TIP_TYPE.equip_1_4,
            EN_TIP_TYPE.equip_1_5,
            EN_TIP_TYPE.equip_1_6
        }, labels[0], 66, 18);
        // Tip groups 1, 6, 7 and 8 go to the star-up, forge, refine and advance tabs. RefreshGroup
        // uses the same numbers as hint_type for each header, so the tip on a tab and the tips on
        // its list items belong to the same group.
        LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[] 
        { 
            EN_TIP_TYPE.equip_6_1, 
            EN_TIP_TYPE.equip_6_2, 
            EN_TIP_TYPE.equip_6_3,
            EN_TIP_TYPE.equip_6_4,
            EN_TIP_TYPE.equip_6_5,
            EN_TIP_TYPE.equip_6_6
        }, labels[1], 66, 18);
        LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[] 
        { 
            EN_TIP_TYPE.equip_7_1, 
            EN_TIP_TYPE.equip_7_2, 
            EN_TIP_TYPE.equip_7_3,
            EN_TIP_TYPE.equip_7_4,
            EN_TIP_TYPE.equip_7_5,
            EN_TIP_TYPE.equip_7_6
        }, labels[4], 66, 18);
        LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[] 
        { 
            EN_TIP_TYPE.equip_8_1, 
            EN_TIP_TYPE.equip_8_2, 
            EN_TIP_TYPE.equip_8_3,
            EN_TIP_TYPE.equip_8_4,
            EN_TIP_TYPE.equip_8_5,
            EN_TIP_TYPE.equip_8_6
        }, labels[2], 66, 18);
        CreateUiFrame();

        // This 1280x720 panel is the parent of every tab panel and of each spawned effect.
        // SelectHeader destroys only the tab panels beneath it, so the base panel lives as long as
        // the window.
        mBasePanel = CYDATO.FUI.NoSpritePanel(this.Center, "pan base", new CYDATO.FVector4(1280, 720, 0, 0));

        // Selects the opening tab from mStartIndex, which DoJumpUi may already have set, through
        // the page whose change callback is SelectHeader.
        page.Chacge((int)mStartIndex);

        // Adds the gold resource display to the window frame at a fixed offset.
        new UIRes(WindowParent, new UIRes.EN_RES_TYPE[] { UIRes.EN_RES_TYPE.GOLD }, new Vector2(450, 317));
    }

    protected override void OnRefresh()
    {
        // A refresh that arrives after the window has been destroyed does nothing, because every
        // tab panel reference is null by then.
        if (IsDestory())
            return;

        // Passing the tab that is already shown makes SelectHeader destroy that tab and build it
        // again. This rebuild from current package data is how the window refreshes.
        SelectHeader((int)mStartIndex);
    }

    protected override void OnDestoryUI()
    {
        // Resetting the start state makes the next plain open begin on the star-up tab with an
        // automatically chosen item, unless DoJumpUi sets other values first.
        mStartIndex = Header.starup;
        mStartItemIndex = 0;

        // The window's objects are gone at this point, so the references are cleared. Otherwise
        // the null checks in ShowLimited and RefreshStarup would pass on objects that have been
        // destroyed.
        mBasePanel = null;

        mStarupPanel = null;
        mStarupItem = null;

        mInlayPanel = null;

        mForgePanel = null; 
        mForgeItem = null;

        mRefinePanel = null; 
        mRefineItem = null;

        mAdvancePanel = null;
        mAdvanceItem = null;

        // Announces that the equipment window has closed, so listeners can react through the
        // trigger system.
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.CloseUi, (int)EN_OpenUIType.Equip, null);
    }

    protected override void BeforeDestoryUI()
    {
        base.BeforeDestoryUI();
        // Releases every effect handle held in the six mFx slots in a single request.
        AssetManager<FxManager>.Instance.ReqDespawnArray(mFx, 0);
    }
    #region private method

    private void SpawnFx(Vector3 pos, uint id, Header header)
    {
        // Header values 0 to 5 map directly onto the six mFx slots, so each tab owns at most one
        // live effect.
        int index = (int)header;
        // Any effect still alive in this tab's slot is despawned before the new one is spawned, so
        // repeated results on one tab never stack effects.
        if (mFx[index] != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(mFx[index]);
            mFx[index] = null;
        }

        // Keeps the x and y of pos and forces z to -20. The effect is parented to mBasePanel
        // rather than the tab panel, so destroying a tab in SelectHeader does not take the effect
        // with it.
        mFx[index] = AssetManager<FxManager>.Instance.ReqEasySpawn(id, new Vector3(pos.x, pos.y, -20), Vector3.zero, mBasePanel.transform);
    }

    private void SelectHeader(int index)
    {
        // The first switch tears down whatever mStartIndex names, so mStartIndex must still
        // describe the visible tab when this runs. If it is Header.end, the method returns and
        // nothing changes.
        switch (mStartIndex)
        {
            case Header.starup:
                if (mStarupPanel != null)
                {
                    // DestroyImmediate removes the panel within this call, before the replacement
                    // is built further down. The button references are then nulled because those
                    // buttons died with the panel.
                    UnityEngine.Object.DestroyImmediate((UnityEngine.Object)mStarupPanel.GameObj);
                    mStarupPanel = null;
                    mStarupItem = null;
                }
                break;
            case Header.inlay:
                if (mInlayPanel != null)
                {
                    UnityEngine.Object.DestroyImmediate((UnityEngine.Object)mInlayPanel.GameObj);
                    mInlayPanel = null;
                }
                break;
            case Header.forge:
                if (mForgePanel != null)
                {
                    UnityEngine.Object.DestroyImmediate((UnityEngine.Object)mForgePanel.GameObj);
                    mForgePanel = null;
                    mForgeItem = null;
                }
                break;
            case Header.refine:
                if (mRefinePanel != null)
                {
                    UnityEngine.Object.DestroyImmediate((UnityEngine.Object)mRefinePanel.GameObj);
                    mRefinePanel = null;
                    mRefineItem = null;
                }
                break;
            case Header.advance:
                if (mAdvancePanel != null)
                {
                    UnityEngine.Object.DestroyImmediate((UnityEngine.Object)mAdvancePanel.GameObj);
                    mAdvancePanel = null;    
                    mAdvanceItem = null;
                }
                break;
            default:
                return;
        }
       
        // mStartIndex changes only after the teardown. From here on, every other method reads it
        // as the active tab.
        mStartIndex = (Header)index;

        // Each Show method builds a fresh panel under mBasePanel and ends by calling StartWithItem
        // for its own header.
        switch (mStartIndex)
        {
            case Header.starup:
                ShowStarup(); 
                break;
            case Header.inlay:
                ShowInlay();
                break;
            case Header.forge:
                ShowForge();
                break;
            case Header.refine:
                ShowRefine();
                break;
            case Header.advance:
                ShowAdvance();
                break;
        }
    }

    /// <summary>
    /// Draws star sprites in a row, starting at pos and stepping by dis for each star. parent must
    /// be an CYDATO.FUIBase. A star value of 0 or less draws nothing.
    /// </summary>
    public void DrawStar(object parent, Vector3 pos, int star, Vector3 scal, Vector3 dis)
    {
        CYDATO.FUIBase tPa = (CYDATO.FUIBase)parent;

        for (int i = 0; i < star; i++)
        {
            CYDATO.FUISprite tmp = CYDATO.FUISprite.Create(tPa.GameObj, 3068);
            tmp.LocalPosition = pos;
            tmp.LocalScal = scal;
            // Each star sits one dis step after the one before it. For example, pos (0,0), dis
            // (40,0) and star 3 place sprites at x 0, 40 and 80.
            pos = pos + dis;
        }
    }

    #endregion
    #region private callback
   
    public void OnClose(object ReceiveObj, object Arguments, object backArg)
    {
       
        // When backArg is true the close control plays its press-colour animation and the window
        // stays open. Any other value closes the window.
        if ((bool)backArg)
        {
            CYDATO.FUIButton button = (CYDATO.FUIButton)ReceiveObj;
            CYDATO.FUITool.UIAnimation(button.transform, (uint)CYDATO.EN_TWEEN_TYPE.COLOR_2_NORMAL);
            return;
        }

        // Flags the close as one the player made, then destroys the window. This runs OnDestoryUI
        // and BeforeDestoryUI.
        mIsPlayerClose = true;
        DestoryUI();
    }
    public void GetItemIcon(int id)
    {

    }
    #endregion
    /// <summary>
    /// RefreshGroup calls this once for each item button it builds, passing the button's encoded
    /// index. The tab uses it to restore the highlight and the button reference after a rebuild.
    /// </summary>
    public delegate void Focus(CYDATO.FUIButton button, int index);
    /// <summary>
    /// Filters stones by type id when RefreshGroup builds a Menu.stone list. It returns true to
    /// keep the stone.
    /// </summary>
    public delegate bool Selector(int id);
    /// <summary>
    /// Rebuilds one scroll group for one source. It clears both the group and map, collects the
    /// matching items with their encoded indexes, lays them out in rows of three, and records each
    /// button in map under the item's packageId. StartWithItem later looks buttons up in that map.
    /// Nothing happens without a window parent or without a live group object.
    /// </summary>
    public void RefreshGroup(CYDATO.FUIScrollGroup group, Menu m, CYDATO.FEventHandle handler, Dictionary<int, object> map, Header header = Header.starup, Selector selector = null, Focus focus = null, object backarg = null)
    {
        if (WindowParent == null)
            return;

        if (group == null || group.GameObj == null)
            return;
        group.Clear();
        // map is cleared together with the group, so it only ever holds buttons that are alive in
        // this build.
        map.Clear();
        List<EItem> items = new List<EItem>();
        List<int> indexs = new List<int>();
        // Empty equipped slots and items with no ECsvItem row are skipped. Partner and stone lists
        // follow the same rule.
        if (m == Menu.equipment)
        {
            EItem[] equipments = LSingleton<MPackage>.Instance.equip;
            foreach (EItem item in equipments)
            {
                EItem equip = item;
                if (equip == null)
                    continue;
                ECsvItem equipCsv = null;
                if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>((uint)equip.typeId, out equipCsv))
                    continue;
                // On the forge tab, items whose CSV level is above the actor's level are left out.
                // Stone lists apply the same check further down.
                if (header == Header.forge && equipCsv.lv > LSingleton<MRole>.Instance.eActor.level)
                    continue;
                // The encoded index is the menu value times 100000000 plus the packageId. For
                // example, a package item with packageId 1005 becomes 100001005, while an equipped
                // item keeps its plain packageId because equipment is 0.
                indexs.Add((int)m * 100000000 + equip.packageId);
                items.Add(equip);
            }
        }
        else if (m == Menu.package)
        {
            // Only entries for which IsEquipment() is true join the package list; other items in
            // the pack are ignored.
            Dictionary<int, EItem> packItems = LSingleton<MPackage>.Instance.pack;
            foreach (EItem item in packItems.Values)
            {
                EItem packItem = item;
                if (packItem.IsEquipment())
                {
                    ECsvItem equipCsv = null;
                    if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>((uint)packItem.typeId, out equipCsv))
                        continue;
                    if (header == Header.forge && equipCsv.lv > LSingleton<MRole>.Instance.eActor.level)
                        continue;
                    indexs.Add((int)m * 100000000 + packItem.packageId);
                    items.Add(packItem);
                }
                
            }
        }
        else if (m == Menu.partner)
        {
            // Partner weapons are encoded by their array slot, not by packageId. With no partner
            // the list stays empty and the grid shows only blank cells.
            if (LSingleton<MRole>.Instance.ePartner != null)
            {
                EItem[] weapons = LSingleton<MRole>.Instance.ePartner.weapons;
                for (int i = 0, len = weapons.Length; i < len; i++)
                {
                    EItem weapon = weapons[i];
                    if(weapon != null)
                    {
                        ECsvItem weaponCsv = null;
                        if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>((uint)weapon.typeId, out weaponCsv))
                            continue;

                        // For example, the weapon in slot 2 is encoded as 3 * 100000000 + 2 =
                        // 300000002.
                        indexs.Add((int)m * 100000000 + i);
                        items.Add(weapon);
                    }
                }
            }
        }
        else if (m == Menu.stone)
        {
            // A mode of -1 means no item is selected, so stones are not filtered by part. Once an
            // item is selected (mInlayItemID is nonzero), only stones whose IsAttackPart result
            // matches the item's are kept.
            int mode = -1;
            if (mInlayItemID != 0)
                mode = SCommon.IsAttackPart(mInlayItemID);

        	Dictionary<int, EItem> packItems = LSingleton<MPackage>.Instance.pack;
            foreach (EItem item in packItems.Values)
            {
                EItem packItem = item;
                if(!packItem.IsStone())
                    continue;
                // selector is called without a null check, so callers must pass one whenever m is
                // Menu.stone. The inlay tab passes InlayStoneSelector.
                if (!selector(packItem.typeId))
                    continue;
                if (mode != -1)
                {
                    if (mode != SCommon.IsAttackPart(packItem.typeId))
                        continue;
                }

                ECsvItem stoneCsv = null;
                if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>((uint)packItem.typeId, out stoneCsv))
                    continue;
                if (header == Header.forge && stoneCsv.lv > LSingleton<MRole>.Instance.eActor.level)
                    continue;
                indexs.Add((int)m * 100000000 + packItem.packageId);
                items.Add(packItem);
            }
        }

        // frame
        Vector3 pmove = new Vector3(139, -65);
        // The grid always shows at least nine cells, three full rows. Above nine items, the count
        // is rounded up to a multiple of three; for example, 10 items give 10 + (3 - 1) = 12
        // cells, the last two empty.
        int count = 9;
        if (items.Count > 9)
        {
            count = items.Count;
            if (items.Count % 3 != 0)
                count += 3 - items.Count % 3;
        }
        for (int i = 0; i < count; i++)
        {
            CYDATO.FUIPanel tmpPan = null;
            if (i < items.Count)
            {
                EItem item = items[i];
                // Get is enough here because every collected item already passed a TryGetValue for
                // the same id above.
                ECsvItem equipCsv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
                // The item colour counts from 1, so colour 1 picks the first EQUIPMENT_BOTTOM
                // background.
                int color = UIBaseSystem.EQUIPMENT_BOTTOM[equipCsv.color - 1];
                tmpPan = new CYDATO.FUIPanel(group.GameObj, "bk", color);
                CYDATO.FUIButton but = new CYDATO.FUIButton(tmpPan.GameObj, equipCsv.icon, 14502, 14503, "", -1);
                // The middle and front layers stay hidden until the item is selected. The select
                // handlers and Focus callbacks turn them on.
                but.MiddleSprite.Active = false;
                but.FrontSprite.Active = false;
                // The click handler receives indexs[i] as its Arguments value. Every select
                // handler decodes that value to find the item.
                but.AddEvent(CYDATO.FEventType.OnClick, handler, indexs[i]);

                // Items that are not equipment, such as the stones in the stone list, show their
                // stack amount in the corner instead of a tip.
                if (!item.IsEquipment())
                {
                    CYDATO.FUISprite.Create(but.GameObj, 3153, new CYDATO.FVector2(40, -40));
                    new CYDATO.FUILabel(but.GameObj, item.amount.ToString(), 15101610, new CYDATO.FVector2(40, -40));
                }
                else
                {
                    // hint_type picks the tip group for the current tab: star-up 1, forge 6,
                    // refine 7, advance 8. Any other header, which here means inlay, gets -1 and
                    // no tip.
                    int hint_type = 1;
                    if (header == Header.forge)
                        hint_type = 6;
                    else if (header == Header.advance)
                        hint_type = 8;
                    else if (header == Header.refine)
                        hint_type = 7;
                    else if (header == Header.starup)
                        hint_type = 1;
                    else
                        hint_type = -1;
                    // The tip suffix is digits 7 and 8 of the type id. For example, typeId
                    // 203045678 gives 3045678 / 1000000 = 3, so the forge tab looks up
                    // "equip_6_3".
                    int equip_eq_type = item.typeId % 100000000 / 1000000;  // l_dress_x_x
                    string str = "equip_" + hint_type + "_" + equip_eq_type;
                    if (hint_type != -1)
                    {
                        // Enum.Parse throws for a name that EN_TIP_TYPE does not define. The catch
                        // logs the error and the button is still built, only without a tip.
                        try
                        {
                            EN_TIP_TYPE type = (EN_TIP_TYPE)System.Enum.Parse(typeof(EN_TIP_TYPE), str);
                            LSingleton<CTip>.Instance.Map(type, but, -40, -40, 15016);
                        }
                        catch (System.Exception ex)
                        {
                            LUtil.Log("tip type not find, error = " + ex.ToString(), LUtil.LogType.Normal);
                        }
                    }
                    
                }
                

                if (focus != null)
                    focus(but, indexs[i]);

                // The key is the packageId even for partner weapons, whose own encoded index uses
                // the slot. StartWithItem's lookups depend on this map.
                map[item.packageId] = but;
            }
            else
                tmpPan = new CYDATO.FUIPanel(group.GameObj, "emptybk", 6005);
            tmpPan.LocalPosition = pmove;
            group.AddObject(tmpPan.GameObj);
            // move
            if ((i + 1) % 3 == 0)
            {
                int ccc = ((i + 1) / 3);
                pmove = new Vector3(139, (-65 - ccc * 135));
            }
            else
                pmove = pmove + new Vector3(140, 0, 0);

        }
    }

    /// <summary>
    /// Draws the left-hand view for an item whose next step is missing or blocked. It shows the
    /// icon, name, level, star row and base attributes, then a status line that depends on header.
    /// root is always assigned; if a failure is caught, it may hold only part of the view.
    /// </summary>
    public void ShowLimited(Header header, GameObject parent, out GameObject root, int id, int level, bool result = false, int role_level_limit = 0)
    {
        // base
        root = CYDATO.FUITool.AddEmptyObject(parent, "refreshObj");
        try
        {
            ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)id);
            // If the item has no ECsvItem row, the error is logged and root is left empty.
            if (item == null) { LUtil.LogError("ShowLimited Error id:" + id); return; }
            CYDATO.FUISprite.Create(root, UIBaseSystem.EQUIPMENT_BOTTOM[item.color - 1], new CYDATO.FVector2(-240, 185));
            CYDATO.FUISprite.Create(root, item.icon, new CYDATO.FVector2(-240, 185));
            CYDATO.FUILabel lab = new CYDATO.FUILabel(root, item.name, 11111610, new CYDATO.FVector2(-160, 225), UIWidget.Pivot.Center);
            lab.color = CPackage.GetItemColor(item.color);
            // The level label is placed after the name using the name label's x scale. The English
            // layout starts 90 units further right than the other layout.
            if (SConfig.IsEN())
            {
                new CYDATO.FUILabel(root, item.lv + LSingleton<MCsv>.Instance.Str("singleLvl"), 10102315, new CYDATO.FVector2(-60 + lab.LocalScal.x, 225), UIWidget.Pivot.Center);
            }
            else
            {
                new CYDATO.FUILabel(root, item.lv + LSingleton<MCsv>.Instance.Str("singleLvl"), 10102315, new CYDATO.FVector2(-150 + lab.LocalScal.x, 225), UIWidget.Pivot.Center);
            }
            new CYDATO.FUILabel(root, LSingleton<MCsv>.Instance.Str("star_stage"), 11111710, new CYDATO.FVector2(-136, 180));
            new CYDATO.FUILabel(root, level + LSingleton<MCsv>.Instance.Str("single_star"), 10102315, new CYDATO.FVector2(-102, 180), UIWidget.Pivot.Center);

            // The star row is a table of ten cells positioned at (-145, 141).
            CYDATO.FUITable table = new CYDATO.FUITable(root, "stars", new Vector2(0, 0), 10, CYDATO.Direction.Down, false, true, false);
            table.Pivot = UIWidget.Pivot.Center;
            table.LocalPosition = new Vector3(-145, 141);
            int[] allidlevel = new int[7] 
            { 3142 , 3143, 3144, 3145 ,3146 ,3147,3148 };
            float x = 0;
            // The level is split into tens and units. Level 23 gives tenStar 2 and starRemainder
            // 3, so the first three cells use allidlevel[2] and the remaining seven use
            // allidlevel[1].
            int tenStar = level / 10;
            int starRemainder = level - tenStar * 10;        // star
            for (int i = 0; i < 10; i++)
            {
                int index = 0;
                if (i < starRemainder)
                {
                    index = tenStar;
                }
                else
                {
                    // Below level 10, unfilled cells are skipped, so level 4 draws four stars and
                    // nothing else.
                    if (tenStar == 0)
                        continue;
                    else
                        index = tenStar - 1;
                }
                CYDATO.FUISprite t = CYDATO.FUISprite.Create(table.CreateCell, allidlevel[index], new CYDATO.FVector2(x, 0));
                t.LocalScal = new Vector3(38, 36);
                x = x + 40;
            }
            ECsvEquipment csve = LSingleton<MCsv>.Instance.Get<ECsvEquipment>((uint)id);
            // attr
            CYDATO.FVector2 p = new CYDATO.FVector2(-150, 75);
            // Reads the base attributes from columns b_type1..b_typeN and b_value1..b_valueN,
            // where N is b_num, together with the matching s_value column.
            int b_num = csve.b_num;
            for (int i = 0; i < b_num; i++)
            {
                SCommon.Attr type = (SCommon.Attr)csve["b_type" + (i + 1)].ToInt();
                float v = csve["b_value" + (i + 1)].ToFloat();     // base attr
                float per = csve["s_value" + (i + 1)].ToFloat();
                new CYDATO.FUILabel(root, LSingleton<MCsv>.Instance.Str(type.ToString()) + ":", 10131510, p, UIWidget.Pivot.Right);
                CYDATO.FUILeftRowLayout layout = new CYDATO.FUILeftRowLayout(root, "lr", new Vector3(p.X, p.Y) + new Vector3(10, -15), new Vector2(10, 0), CYDATO.Direction.Up, false, 0);
                layout.Add(new CYDATO.FUILabel(root, ((int)v).ToString(), 10131810, new CYDATO.FVector2(0, 0), UIWidget.Pivot.Right));
                // The bracketed bonus is s_value times the star level, truncated to an int. For
                // example, s_value 1.5 at level 7 shows "(+10)".
                layout.Add(new CYDATO.FUILabel(root, "(+" + ((int)(per * level)).ToString() + ")", 10111010, new CYDATO.FVector2(0, 0), UIWidget.Pivot.Center));

                // Attributes sit two to a row, 250 units apart. Each new row restarts at x -150
                // and drops 35; for example, after the second attribute the cursor moves to (-150,
                // 40).
                if ((i + 1) % 2 == 0)
                {
                    int cc = ((i + 1) / 2);
                    p = new CYDATO.FVector2(-150, (75 - cc * 35));
                }
                else
                    p = p + new CYDATO.FVector2(250, 0);

            }
            CYDATO.FUISprite.Create(root, 5008, new CYDATO.FVector2(0, 105));
            CYDATO.FUISprite.Create(root, 3059, new CYDATO.FVector2(0, -105)).LocalScal = new Vector3(700, 80);
            // special
            string cur = "";
            // The status line depends on the tab. Branches that end in return skip the generic
            // "cur_limited" line at the bottom.
            switch (header)
            {
                case Header.starup:
                    cur = LSingleton<MCsv>.Instance.Str("starup_level");
                    break;
                case Header.forge:
                    // A successful forge spawns the effect at the icon's offset, shifted by the
                    // left panel and the forge panel positions so it lines up on mBasePanel.
                    // Without both panels, an error is logged instead.
                    if (result)
                    {
                        if (mForgeLeftPanel != null && mForgePanel != null)
                        {
                            SpawnFx(new Vector3(-240, 185) + mForgeLeftPanel.LocalPosition + mForgePanel.LocalPosition, (uint)Fx.forge, Header.forge);
                        }
                        else
                        {
                            LUtil.LogError("mForgeLeftPanel or mForgePanel = null");
                        }
                        
                    }
                    // Partner equipment always returns here. A positive role_level_limit shows the
                    // partner-level requirement; otherwise the item is shown as fully forged.
                    if (SCommon.IsPartnerEquipment(id))
                    {
                        if (role_level_limit > 0)
                        {
                            new CYDATO.FUILabel(root, LSingleton<MCsv>.Instance.Str("eq_forge_partnerLv", role_level_limit.ToString()), 11111310, new CYDATO.FVector2(0, -105));
                        }
                        else
                        {
                            // partner item can't forge
                            new CYDATO.FUILabel(root, LSingleton<MCsv>.Instance.Str("eq_forge_partnermax"), 11111310, new CYDATO.FVector2(0, -105));
                        }
                        return;
                    }
                    else
                    {
                        // role_level_limit is set only by RefreshForge, when the forged result
                        // needs a higher level than the owner has.
                        if (role_level_limit > 0)
                        {
                            new CYDATO.FUILabel(root, LSingleton<MCsv>.Instance.Str("eq_forge_roleLv", role_level_limit.ToString()), 11111310, new CYDATO.FVector2(0, -105));
                            return;
                        }
                        else
                        {
                            // A positive limit_forge value blocks forging and names the required
                            // quality, wrapped in the item's colour tag. A value of 0 falls
                            // through to the generic "forge_level" line.
                            if (item.limit_forge > 0)
                            {
                                new CYDATO.FUILabel(root, LSingleton<MCsv>.Instance.Str("eq_forge_itemlv",
                                    "[" + CPackage.GetItemColorToString(item.color) + "]" +
                                    LSingleton<MCsv>.Instance.Str("eq_color_" + item.limit_forge) + "[-]"), 11111310, new CYDATO.FVector2(0, -105));
                                return;
                            }
                            else
                                cur = LSingleton<MCsv>.Instance.Str("forge_level");
                        }
                       

                    }

                    break;
                case Header.refine:
                    if (result)
                    {
                        if (mRefineLeftPanel != null && mRefinePanel != null)
                        {
                            SpawnFx(new Vector3(-240, 185) + mRefineLeftPanel.LocalPosition + mRefinePanel.LocalPosition, (uint)Fx.refine, Header.refine);
                        }
                        else
                        {
                            LUtil.LogError("mRefineLeftPanel or mRefinePanel = null");
                        }
                        
                    }
                    // Refine follows the same pattern: a positive limit_refine shows the
                    // requirement, otherwise cur is set to the generic refine text.
                    if (item.limit_refine > 0)
                    {
                        new CYDATO.FUILabel(root, LSingleton<MCsv>.Instance.Str("eq_refine_itemLv", item.limit_refine.ToString()), 11111310, new CYDATO.FVector2(0, -105));
                        return;
                    }
                    else
                        cur = LSingleton<MCsv>.Instance.Str("refine_level");

                    break;
                case Header.advance:
                    if (result)
                    {
                        if (mAdvanceLeftPanel != null && mAdvancePanel != null)
                        {
                            SpawnFx(new Vector3(-240, 185) + mAdvanceLeftPanel.LocalPosition + mAdvancePanel.LocalPosition, (uint)Fx.advance, Header.advance);
                        }
                        else
                        {
                            LUtil.LogError("mAdvanceLeftPanel or mAdvancePanel = null");
                        }
                        
                    }
                    // The advance branch always returns, showing either the limit text or an
                    // "advance done" line built with the item's coloured name.
                    if (item.limit_advance > 0)
                        new CYDATO.FUILabel(root, LSingleton<MCsv>.Instance.Str("eq_advance_itemLv", item.limit_advance.ToString()), 11111310, new CYDATO.FVector2(0, -105));
                    else
                    {
                        new CYDATO.FUILabel(root, LSingleton<MCsv>.Instance.Str("eq_advance_done", "[" + CPackage.GetItemColorToString(item.color) + "]" + item.name + "[-]"), 11111310, new CYDATO.FVector2(0, -105)).MaxWidth = 600;
                    }
                    return;
                default:
                    return;
            }
            // Only star-up and unblocked forge or refine reach this line. cur starts as "" and
            // each of those branches sets it from Str.
            if (cur != null)
                new CYDATO.FUILabel(root, LSingleton<MCsv>.Instance.Str("cur_limited", "[" + CPackage.GetItemColorToString(item.color) + "]" + item.name + "[-]") + cur, 11111310, new CYDATO.FVector2(0, -105)).MaxWidth = 600;
        }
        catch(System.Exception ex)
        {
            // Any exception in the drawing code is logged, and whatever was added under root so
            // far stays on screen.
            LUtil.LogError(ex.ToString());
        }
        
    }
    #region starup
    /// <summary>
    /// Chooses which item a freshly built tab shows. If mStartItemIndex is 0, it first picks a
    /// default: the first equipped item, then a package equipment item, then 1. If the tab being
    /// built is the active one, it switches to the item's list and selects its button, or shows the
    /// help panel. Otherwise it may only switch the list.
    /// </summary>
    public void StartWithItem(Header header)
    {
        if (mStartItemIndex == 0)
        {
            if (!LSingleton<CPackage>.Instance.EquipmentEmpty())
            {
                // Takes the first non-empty equipped slot. On the forge tab, items above the
                // actor's level are skipped, so if every slot is skipped, the index stays 0.
                for (int i = 0; i < LSingleton<MPackage>.Instance.equip.Length; i++)
                {
                    if (LSingleton<MPackage>.Instance.equip[i] != null)
                    {
                        if (header == Header.forge)
                        {
                            ECsvItem equip = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)LSingleton<MPackage>.Instance.equip[i].typeId);
                            if (equip.lv > LSingleton<MRole>.Instance.eActor.level)
                                continue;
                        }
                        mStartItemIndex = LSingleton<MPackage>.Instance.equip[i].packageId;
                        break;
                    }
                }
            }
            else if (!LSingleton<CPackage>.Instance.ItemEmpty())
            {
                // When nothing is equipped but the package holds items, the index uses a package
                // equipment item if there is one and falls back to 1 if not.
                EItem equip = LSingleton<CPackage>.Instance.FindEquipment();
                if (equip != null)
                {
                    mStartItemIndex = equip.packageId;
                }
                else
                {
                    mStartItemIndex = 1;
                }
            }
            else
                mStartItemIndex = 1;
        }

        // Items are selected only when this header is the active tab and an index is known. A 0
        // left over from the forge filter goes to the else branch.
        if (mStartIndex == header && mStartItemIndex != 0)
        {
            // move to first equipment
            int m = 0, type = 0, menu = 0;
            // Indexes below 10 are read as partner weapon slots numbered from 1.
            if (mStartItemIndex < 10)
            {
                if (header == Header.inlay || header == Header.advance || header == Header.refine ||
                  LSingleton<MRole>.Instance.ePartner == null)
                {
                    // Inlay, advance and refine have no partner list, and without a partner none
                    // is built. In those cases menu is -1, which opens the package list and the
                    // help panel.
                    m = 1;
                    menu = -1;
                    mStartItemIndex = 1;
                }
                else
                {
                    EItem weapon = LSingleton<MRole>.Instance.ePartner.weapons[mStartItemIndex - 1];
                    LUtil.UseVariable(weapon);
                    m = 2;
                    // For example, mStartItemIndex 2 gives menu 3 * 100000000 + 1 = 300000001 and
                    // type 2, which is the key StartWithItem then looks up in group 2's map.
                    menu = (int)Menu.partner * 100000000 + mStartItemIndex - 1;
                    type = mStartItemIndex;
                }
               
            } 
            else
            {
                // A stored id that no longer resolves, for example after the item was used up,
                // logs an error and leaves the tab without a selection.
                EItem item = LSingleton<CPackage>.Instance.FindItem(mStartItemIndex);
                if (item == null)
                {
                    LUtil.LogError("not find item , start item index = " + mStartItemIndex);
                    return;
                }
                // An id whose thousands part equals Menu.package (1), that is 1000 to 1999, is
                // treated as a package item. Any other id is treated as equipped.
                if (mStartItemIndex / 1000 == (int)Menu.package)
                {
                    m = 1;
                    menu = (int)Menu.package * 100000000 + item.packageId;
                }
                else
                {
                    m = 0;
                    menu = (int)Menu.equipment * 100000000 + (int)item.packageId;
                }
                type = item.packageId;
            }

            switch (header)
            {
                case Header.starup:
                    OnStarupMenuChange(null, m, true);
                    // If no button was recorded for the item's key in the chosen list (menu -1 or
                    // a missing entry), the help panel is shown. Otherwise the matching select
                    // handler runs with that button, as if it had been clicked.
                    if (menu == -1 || !mStarupAllItem[m].ContainsKey(type))
                    {
                        StarupShowComment();
                    }
                    else
                    {
                        OnStarupItemSelect(mStarupAllItem[m][type], menu, null);
                    }
                    break;
                case Header.inlay:
                    OnInlayMenuChange(null, m, true);
                    if (menu == -1 || !mInlayAllItem[m].ContainsKey(type))
                        InlayShowComment();
                    else
                    {
                        OnInlayItemSelect(mInlayAllItem[m][type], menu, null);
                    }
                    break;
                case Header.forge:
                    OnForgeMenuChange(null, m, true);
                    if (menu == -1 || !mForgeAllItem[m].ContainsKey(type))
                        ForgeShowComment();
                    else
                    {
                        OnForgeItemSelect(mForgeAllItem[m][type], menu, null);
                    }
                    break;
                case Header.refine:
                    OnRefineMenuChange(null, m, true);
                    if (menu == -1 || !mRefineAllItem[m].ContainsKey(type))
                        RefineShowComment();
                    else
                    {
                        OnRefineItemSelect(mRefineAllItem[m][type], menu, null);
                    }
                    break;
                case Header.advance:
                    OnAdvanceMenuChange(null, m, true);
                    if (menu == -1 || !mAdvanceAllItem[m].ContainsKey(type))
                        AdvanceShowComment();
                    else
                    {
                        OnAdvanceItemSelect(mAdvanceAllItem[m][type], menu, null);
                    }
                    break;
            }
            return;
        }
        else
        {
            // For a tab that is not active, the list switches to the package (menu 1) only when
            // nothing is equipped. It falls back to menu 0 when the package is empty as well.
            if (LSingleton<CPackage>.Instance.EquipmentEmpty())
            {
                int m = 1;
                if (LSingleton<CPackage>.Instance.ItemEmpty())
                {
                    m = 0;
                }
                switch (header)
                {
                    case Header.starup:
                        OnStarupMenuChange(null, m, true);
                        break;
                    case Header.inlay:
                        OnInlayMenuChange(null, m, true);
                        break;
                    case Header.forge:
                        OnForgeMenuChange(null, m, true);
                        break;
                    case Header.refine:
                        OnRefineMenuChange(null, m, true);
                        break;
                    case Header.advance:
                        OnAdvanceMenuChange(null, m, true);
                        break;
                }
            }
            else
            {
                return;
            }

        }

    }
    #endregion


    /// <summary>
    /// Counts how many src items it takes to make num des items. It follows the ECsvMakingUse chain
    /// from des through each m1 and multiplies each m_value1 along the way. For example, des needs
    /// 3 of a middle item that needs 2 of src, so the result is 6 * num. The loop's only exit is
    /// reaching src.
    /// </summary>
    public int CalcCostNum(int src, int des, int num)
    {
        int thisId = des;
        int res = 1;
        while (true)
        {
            ECsvMakingUse equipCsv = LSingleton<MCsv>.Instance.Get<ECsvMakingUse>((uint)thisId);
            int m1 = equipCsv.m1;
            int m_value1 = equipCsv.m_value1;
            res *= m_value1;
            if (src == m1)
            {
                break;
            }
            thisId = m1;
        }
        return res * num;
    }
    #region advance
    public void OnAdvance(object ReceiveObj, object Arguments, object backArg)
    {
        // Strips the menu part from the encoded index. For example, 100001005 - 100000000 * 1 =
        // 1005, which is the packageId.
        int packId = mAdvanceItemIndex - 100000000 * (mAdvanceItemIndex / 100000000);
        EItem item = LSingleton<CPackage>.Instance.FindItem(packId);
        // The advance recipe id is the item's type id reduced by EQUIP_MASK and offset by
        // ADVANCE_MASK. Forge and refine build their ids the same way with their own masks.
        int produce_id = item.typeId % SCommon.EQUIP_MASK + SCommon.ADVANCE_MASK;
        ECsvMakingUse product = LSingleton<MCsv>.Instance.Get<ECsvMakingUse>((uint)produce_id);
        int cost = product.res_value;
        
        // If there is not enough gold the method stops here, before any material check or
        // confirmation.
        if (!SCommon.MoneyCostEnough(SCommon.Money.gold, cost))
        {
            return;
        }

        int m_count = product.m_count;
        // Material columns come in pairs: m1 with m_value1, up to m{m_count}. The first material
        // the player is short of is named in an error, and the advance stops there.
        for (int i = 0; i < m_count; i++)
        {
            string m_name = "m" + (i + 1);
            string m_value_name = "m_value" + (i + 1);
            int m = product[m_name].ToInt();
            int m_value = product[m_value_name].ToInt();
            string name = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)m).name;
            if (LSingleton<CPackage>.Instance.GetItemNum(m) < m_value)
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(name + LSingleton<MCsv>.Instance.Str("PartnerWeapon3") + "!");
                return;
            }

        }
        
        int equip_id = product.equip;
        ECsvItem equip = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)equip_id);
        string name0 = equip.name;
        string mstr = LSingleton<MCsv>.Instance.Str("advance_tips");
        // Asks the player to confirm, naming the resulting equipment. OnConfirmAdvance performs
        // the request.
        CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(string.Format(mstr, name0), new CYDATO.FEventHandle(OnConfirmAdvance));
    }
    public void OnConfirmAdvance(object ReceiveObj, object Arguments, object backArg)
    {
        // The hint window passes a bool; only a confirming press goes on to send the request.
        bool isPress = (bool)backArg;
        if (!isPress)
            return;
        int packId = mAdvanceItemIndex - 100000000 * (mAdvanceItemIndex / 100000000);
        LSingleton<CEquipment>.Instance.Advance(packId);
    }
    public void OnAdvanceMenuChange(object ReceiveObj, object Arguments, object backArg)
    {
        // The menu buttons fire on OnPress, so backArg is the press state. Only a true press
        // switches lists; a non-bool or false value is ignored.
        bool a = backArg is bool ? (bool)backArg : false;
        if (!a)
            return;
        int index = (int)Arguments;
        if (index == mAdvanceMenuIndex)
            return;
        // The old menu button gets its normal icon and its list is hidden. The new menu gets the
        // selected icon and its list is shown, so exactly one list is visible at a time.
        mAdvanceMenus[mAdvanceMenuIndex].BackSprite.IconId = 6027;
        mAdvanceGroups[mAdvanceMenuIndex].Active = false;
        mAdvanceMenuIndex = index;
        mAdvanceMenus[mAdvanceMenuIndex].BackSprite.IconId = 3021;
        mAdvanceGroups[mAdvanceMenuIndex].Active = true;
    }
    public void OnAdvanceSwitch(object ReceiveObj, object Arguments, object backArg)
    {
        // Switching needs a selected item; without one an error message appears and the panels
        // stay as they are.
        if (mAdvanceItem == null)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("equipment_error"));
            return;
        }
        // Flips the help panel and the detail panel together, so one of them is showing at any
        // time.
        mAdvanceCommentPanel.Active = !mAdvanceCommentPanel.Active;
        mAdvanceLeftPanel.Active = !mAdvanceLeftPanel.Active;
    }
    public void AdvanceShowComment()
    {
        mAdvanceCommentPanel.Active = true;
        mAdvanceLeftPanel.Active = false;
    }
    public void OnAdvanceItemSelect(object ReceiveObj, object Arguments, object backArg)
    {
        // Arguments is the encoded index that RefreshGroup bound to the clicked button.
        int a = (int)Arguments;
        mAdvanceLeftPanel.Active = true;
        mAdvanceCommentPanel.Active = false;
        // The previous selection loses its highlight layers before the new button takes them.
        if (mAdvanceItem != null)
        {
            mAdvanceItem.MiddleSprite.Active = false;
            mAdvanceItem.FrontSprite.Active = false;
        }
        CYDATO.FUIButton but = (CYDATO.FUIButton)ReceiveObj;
        mAdvanceItem = but;
        mAdvanceItemIndex = a;

        mAdvanceItem.MiddleSprite.Active = true;
        mAdvanceItem.FrontSprite.Active = true;

        // The front sprite starts at 132 and shrinks to 110 over 0.3 seconds, which gives the
        // selection a short pop.
        mAdvanceItem.FrontSprite.LocalScal = new Vector3(132, 132);
        mAdvanceItem.FrontSprite.TweenScale(new Vector3(110, 110), 0.3f, 0.0f);

        // Decodes the menu and the package id. Equipped items are found through
        // GetEquipIndexByPackageId and package items by key in the pack dictionary.
        Menu m = (Menu)(a / 100000000);
        int each = a - 100000000 * (a / 100000000);
        EItem item = null;
        if (m == Menu.equipment)
        {
            item = LSingleton<MPackage>.Instance.equip[CPackage.GetEquipIndexByPackageId(each)];
        }
        else if (m == Menu.package)
        {
            item = LSingleton<MPackage>.Instance.pack[each];
        }
        RefreshAdvance(item);
        // Storing the packageId lets a tab rebuild, or a jump back through DoJumpUi, reselect the
        // same item.
        mStartItemIndex = item.packageId;
    }
    /// <summary>
    /// Redraws the advance detail view for item. With no advance recipe it defers to ShowLimited.
    /// Otherwise it shows the current and advanced versions side by side, the material and gold
    /// costs, and the advance button. result spawns the success effect.
    /// </summary>
    public void RefreshAdvance(EItem item, bool result = false)
    {
        // The previous detail object is destroyed at once, so only one detail view exists under
        // the left panel.
        if (mAdvanceRefreshObj != null)
            UnityEngine.Object.DestroyImmediate(mAdvanceRefreshObj);
        int lvup_id = item.typeId % SCommon.EQUIP_MASK + SCommon.ADVANCE_MASK;
        ECsvMakingUse product = null;
        LSingleton<MCsv>.Instance.TryGetValue<ECsvMakingUse>((uint)lvup_id, out product);
        // A missing recipe means the item cannot advance further, so the limited view is shown.
        if (product == null)
        {
            ShowLimited(Header.advance, mAdvanceLeftPanel.GameObj, out mAdvanceRefreshObj, item.typeId, item.level, result);
            return;
        }


        int equip_id = product.equip;
        ECsvItem CItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
        ECsvItem CItem0 = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)equip_id);
        ECsvEquipment CEquipment = LSingleton<MCsv>.Instance.Get<ECsvEquipment>((uint)item.typeId);
        ECsvEquipment CEquip = LSingleton<MCsv>.Instance.Get<ECsvEquipment>((uint)equip_id);

        mAdvanceRefreshObj = CYDATO.FUITool.AddEmptyObject(mAdvanceLeftPanel.GameObj, "refreshObj");
        // bk
        CYDATO.FUI.OneSpriteButtonWidthId(mAdvanceRefreshObj, 9089, new CYDATO.FVector4(0, 0, 0, 0));
       
        ECsvItem[] citem = { CItem, CItem0 };
        ECsvEquipment[] cequip = { CEquipment, CEquip };

        // Index 0 styles the current item's values and index 1 the next item's. These are colour
        // tags placed inside each attribute label.
        string[] rgbColor = new string[2] { "[10102315]", "[10111010]" };
        string[] rgbColorWords = new string[2] { LSingleton<MCsv>.Instance.Str("cur_advance"), LSingleton<MCsv>.Instance.Str("next_advance") };
        // name icon
        for (int index = 0; index < 2; index++)
        {
            CItem = citem[index];
            CEquip = cequip[index];
            // The two columns sit 280 units apart; for example, the name label is at x -170 for
            // the current item and at x 110 for the next one.
            CYDATO.FUILabel lab = new CYDATO.FUILabel(mAdvanceRefreshObj, CItem.name + "[10102315]" + CItem.lv + LSingleton<MCsv>.Instance.Str("singleLvl") + "[-]", 11111610, new CYDATO.FVector2(-170 + index * 280, 225));
            lab.color = CPackage.GetItemColor(CItem.color);
            if (SConfig.IsEN())
            {
                lab.LocalScal = new Vector3(18, 21);
            }
            CYDATOEx.ButtonItem(CItem, mAdvanceRefreshObj, new Vector2(-150 + index * 280, 140));
            new CYDATO.FUILabel(mAdvanceRefreshObj, rgbColorWords[index], 10101710, new CYDATO.FVector2(-150 + index * 280, 52));


            int b_num = CEquip.b_num;
            for (int b_index = 0; b_index < b_num; b_index++)
            {
                string type = "b_type" + (b_index + 1);
                string type_value = "b_value" + (b_index + 1);
                SCommon.Attr t0 = (SCommon.Attr)CEquip[type].ToInt();
                // Only the base value columns (b_value) are shown here, truncated to int; star
                // bonuses are not included.
                int v0 = (int)CEquip[type_value].ToFloat();

                new CYDATO.FUILabel(mAdvanceRefreshObj, LSingleton<MCsv>.Instance.Str(t0.ToString()) + ":" + rgbColor[index] + "+" + v0 + "[-]", 10131810,
                    new CYDATO.FVector2(-200 + index * 280, 12 - b_index * 30), UIWidget.Pivot.Center);
            }
        }

		// The effect appears 50 units below the item icon's position on the left panel.
		if(result)
        	SpawnFx(mAdvanceLeftPanel.LocalPosition + new Vector3(-150, 140) + new Vector3(0, -50), (uint)Fx.advance, Header.advance);

        CYDATO.FUISprite.Create(mAdvanceRefreshObj, 5008, new CYDATO.FVector2(0, -100));
        // material
        int m_count = product.m_count;
        CYDATO.FUI.Label(mAdvanceRefreshObj, LSingleton<MCsv>.Instance.Str("material_cost") + ":", 10101815, UIWidget.Pivot.TopLeft, new CYDATO.FVector2(-247, -125));
        CYDATO.FVector2 p = new CYDATO.FVector2(-167, -125);
        // Materials are laid out two to a row, 150 units apart. Rows step down by 40; for example,
        // the third material starts at (-167, -165).
        for (int index = 0; index < m_count; index++)
        {
            string m_name = "m" + (index + 1);
            string m_value_name = "m_value" + (index + 1);
            int m = product[m_name].ToInt();
            int m_value = product[m_value_name].ToInt();
            int own_num = LSingleton<CPackage>.Instance.GetItemNum(m);
            // The count label uses one style when the player owns enough and another when short.
            int rgbcolor = m_value <= own_num ? 10102315 : 10111310;
            int icon = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)m).icon;

            CYDATO.FUIButton but = CYDATO.FUI.OneSpriteButtonWidthId(mAdvanceRefreshObj, icon, new CYDATO.FVector4(50, 50, p.X, p.Y));
            but.BoxCollider.size = new Vector3(100, 70, 0);
            // Pressing a material icon starts item tracking. The TrackArg carries {tab, item} in
            // the layout DoJumpUi reads, so the tracking path can reopen this tab on this item.
            but.AddEvent(CYDATO.FEventType.OnPress, new CYDATO.FEventHandle(LSingleton<CTrackItem>.Instance.OnTrackIitemPress), new CTrackItem.TrackArg((uint)m, this, new int[] { (int)mStartIndex, mStartItemIndex }));
            



            new CYDATO.FUILabel(mAdvanceRefreshObj, own_num + "/" + m_value, rgbcolor, p + new CYDATO.FVector2(25, 0), UIWidget.Pivot.Center);
            if ((index + 1) % 2 == 0)
            {
                int cc = ((index + 1) / 2);
                p = new CYDATO.FVector2(-167, (-125 - cc * 40));
            }
            else
                p = p + new CYDATO.FVector2(150, 0);

        }
        // gold
        int res = product.res_value;
        // The gold cost takes the next free cell after the last material.
        CYDATO.FUI.SpriteWithId(mAdvanceRefreshObj, 3022, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(35, 35, p.X, p.Y));
        new CYDATO.FUILabel(mAdvanceRefreshObj, res.ToString(), res <= LSingleton<MRole>.Instance.eEconomy.gold ? 10111010 : 10111310, p + new CYDATO.FVector2(25, 0), UIWidget.Pivot.Center);


        // button
        CYDATO.FUIButton button = new CYDATO.FUIButton(mAdvanceRefreshObj, 3072, LSingleton<MCsv>.Instance.Str("role_jinjie"), 12101612);
        button.LocalPosition = new Vector3(0, -222);
        button.AddEvent(CYDATO.FEventType.OnClick, new CYDATO.FEventHandle(OnAdvance));
    }

    /// <summary>
    /// Rebuilds only the visible list. AdvanceFocus is passed so the selected button is highlighted
    /// again and mAdvanceItem points at the new button.
    /// </summary>
    public void RefreshAdanceGroup()
    {
        if (mAdvanceMenuIndex == 0)
            RefreshGroup(mAdvanceGroups[0], Menu.equipment, new CYDATO.FEventHandle(OnAdvanceItemSelect), mAdvanceAllItem[0], Header.advance,
                null, new Focus(AdvanceFocus));
        else
            RefreshGroup(mAdvanceGroups[1], Menu.package, new CYDATO.FEventHandle(OnAdvanceItemSelect), mAdvanceAllItem[1], Header.advance,
                null, new Focus(AdvanceFocus));
    }

    /// <summary>
    /// The old button objects were destroyed by the rebuild, so the rebuilt button whose index
    /// matches mAdvanceItemIndex takes over the highlight and the reference.
    /// </summary>
    public void AdvanceFocus(CYDATO.FUIButton button, int index)
    {
        if (index == mAdvanceItemIndex)
        {
            button.MiddleSprite.Active = true;
            button.FrontSprite.Active = true;

            button.FrontSprite.LocalScal = new Vector3(132, 132);
            button.FrontSprite.TweenScale(new Vector3(110, 110), 0.3f, 0.0f);
            mAdvanceItem = button;
        }
    }

    /// <summary>
    /// Builds the advance tab: a frame, the left detail panel, a right menu panel with two lists
    /// (equipped and package), a switch button and a help panel. It then calls StartWithItem.
    /// </summary>
    public void ShowAdvance()
    {
        // Every tab panel hangs from the top-left anchor of mBasePanel, which is why SelectHeader
        // can destroy one tab without touching the others.
        mAdvancePanel = new CYDATO.FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.TopLeft), "AdvancePanel", 5003);
        mAdvancePanel.LocalScal = new Vector3(1200, 602, 0);
        mAdvancePanel.LocalPosition = new Vector3(0, -50, 0);
        CYDATO.FUISprite ttt = CYDATO.FUISprite.Create(mAdvancePanel.GetAnchor(UIWidget.Pivot.TopRight), 5005);
        ttt.LocalScal = new Vector3(mAdvancePanel.LocalScal.x - 20, 46);
        ttt.LocalPosition = new Vector3(0, -22, 0);
        CYDATO.FUISprite ttt0 = CYDATO.FUISprite.Create(mAdvancePanel.GetAnchor(UIWidget.Pivot.Bottom), 5007);
        ttt0.LocalScal = new Vector3(mAdvancePanel.LocalScal.x - 20, 37);
        ttt0.LocalPosition = new Vector3(0, 15);

        mAdvanceLeftPanel = new CYDATO.FUIPanel(mAdvancePanel.GetAnchor(UIWidget.Pivot.TopLeft), "leftPanel", 5004);
        mAdvanceLeftPanel.LocalScal = new Vector3(654, 539, 0);
        mAdvanceLeftPanel.LocalPosition = new Vector3(-245, 5);

        CYDATO.FUISprite t1 = CYDATO.FUISprite.Create(mAdvanceLeftPanel.GetAnchor(UIWidget.Pivot.TopRight), 5006);
        t1.LocalScal = new Vector3(mAdvanceLeftPanel.LocalScal.x - 20, 15);



        CYDATO.FUIPanel mRightPanel = new CYDATO.FUIPanel(mAdvancePanel.GetAnchor(UIWidget.Pivot.TopLeft), "menuPanel", 5004);
        mRightPanel.LocalScal = new Vector3(463, 506, 0);
        mRightPanel.LocalPosition = new Vector3(340, -12);

        string[] values = { LSingleton<MCsv>.Instance.Str("yizhuangbei"), LSingleton<MCsv>.Instance.Str("wupinlan") };
        Vector3 pmove = new Vector3(-130, 274);
        // Two menus, equipped and package, each with its own scroll group; the buttons sit 130
        // units apart.
        for (int i = 0; i < 2; i++)
        {
            mAdvanceMenus[i] = new CYDATO.FUIButton(mRightPanel.GameObj, 6027, values[i], 11102315);
            mAdvanceMenus[i].BackSprite.LocalScal = new Vector3(130, 54);
            mAdvanceMenus[i].AddEvent(CYDATO.FEventType.OnPress, new CYDATO.FEventHandle(OnAdvanceMenuChange), i);
            mAdvanceMenus[i].LocalPosition = pmove;

            mAdvanceGroups[i] = new CYDATO.FUIScrollGroup(mRightPanel.GetAnchor(UIWidget.Pivot.TopLeft), new Vector2(-279, 215),
                 new Vector4(284.1f, -214.9f, 641.4f, 480), new Vector2(5, 5), CYDATO.FUIScrollGroup.STYLE.VERTICLE);
            pmove = pmove + new Vector3(130, 0);
        }
        // The equipped list starts visible and its menu starts highlighted.
        mAdvanceMenuIndex = 0;
        mAdvanceMenus[mAdvanceMenuIndex].BackSprite.IconId = 3021;
        mAdvanceGroups[mAdvanceMenuIndex].Active = true;
        // The maps must exist before RefreshGroup is called, because RefreshGroup clears and fills
        // them.
        mAdvanceAllItem[0] = new Dictionary<int, object>();
        mAdvanceAllItem[1] = new Dictionary<int, object>();

        // Selecting an item is the only way to get past the switch button's check, since
        // OnAdvanceSwitch tests mAdvanceItem.
        mAdvanceSwitchButton = new CYDATO.FUIButton(mAdvancePanel.GameObj, 3224, "", -1);
        mAdvanceSwitchButton.LocalPosition = new Vector3(-540, -230);
        mAdvanceSwitchButton.AddEvent(CYDATO.FEventType.OnClick, new CYDATO.FEventHandle(OnAdvanceSwitch));

        // comment
        mAdvanceCommentPanel = new CYDATO.FUIPanel(mAdvancePanel.GetAnchor(UIWidget.Pivot.TopLeft), "commentPanel", 5004);
        mAdvanceCommentPanel.LocalScal = new Vector3(654, 539, 0);
        mAdvanceCommentPanel.LocalPosition = new Vector3(-245, 5);
        // The help panel starts hidden. StartWithItem decides whether it or the detail panel is
        // shown.
        mAdvanceCommentPanel.Active = false;

        // The first builds pass no Focus callback, since no selection exists yet.
        RefreshGroup(mAdvanceGroups[0], Menu.equipment, new CYDATO.FEventHandle(OnAdvanceItemSelect), mAdvanceAllItem[0], Header.advance);
        RefreshGroup(mAdvanceGroups[1], Menu.package, new CYDATO.FEventHandle(OnAdvanceItemSelect), mAdvanceAllItem[1], Header.advance);
        mAdvanceGroups[1].Active = false;

        CYDATO.FUISprite.Create(mAdvanceCommentPanel.GameObj, 10008, new CYDATO.FVector2(0, 135));
        CYDATO.FUISprite.Create(mAdvanceCommentPanel.GameObj, 5008, new CYDATO.FVector2(0, 0));
        // The English text goes into a single scaled label joined with line breaks. Other
        // languages get three fixed-position labels.
        if (SConfig.IsEN())
        {
            string mstr = LSingleton<MCsv>.Instance.Str("advance_readme_1") + "\n" + LSingleton<MCsv>.Instance.Str("advance_readme_2") + "\n" + LSingleton<MCsv>.Instance.Str("advance_readme_3");
            CYDATO.FUILabel __lb = new CYDATO.FUILabel(mAdvanceCommentPanel.GameObj, mstr, 10131510, new CYDATO.FVector2(-300, -55), UIWidget.Pivot.Top);
            __lb.MaxWidth = 620;
            __lb.LocalScal = new Vector3(20, 17);
        }
        else
        {
            new CYDATO.FUILabel(mAdvanceCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("advance_readme_1"), 10131510, new CYDATO.FVector2(-300, -75), UIWidget.Pivot.Center).MaxWidth = 600;
            new CYDATO.FUILabel(mAdvanceCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("advance_readme_2"), 10131510, new CYDATO.FVector2(-300, -125), UIWidget.Pivot.Center).MaxWidth = 600;
            new CYDATO.FUILabel(mAdvanceCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("advance_readme_3"), 10131510, new CYDATO.FVector2(-300, -175), UIWidget.Pivot.Center).MaxWidth = 600;
        }
        
        new CYDATO.FUILabel(mAdvanceCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("advance_readme_0"), 11111710, new CYDATO.FVector2(0, -25));
        new CYDATO.FUILabel(mAdvanceCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("equipment_tips"), 10102010, new CYDATO.FVector2(0, -240));




        // Runs last, so every list and map it reads is already built.
        StartWithItem(Header.advance);
    }
    #endregion
    #region forge
    public void OnForge(object ReceiveObj, object Arguments, object backArg)
    {
        // Drops the menu part of the stored index to get the package id or slot.
        int packId = mForgeItemIndex - 100000000 * (mForgeItemIndex / 100000000);
        EItem item = null;
        // Ids below 4 are treated as partner weapon slots; anything else is looked up in the
        // package.
        if(packId < 4)
        {
             item = LSingleton<MRole>.Instance.ePartner.weapons[packId];
        }else
            item = LSingleton<CPackage>.Instance.FindItem(packId);

        int produce_id = item.typeId % SCommon.EQUIP_MASK + SCommon.FORGE_MASK;

        ECsvMakingUse product = null;
        // Unlike advance and refine, a missing forge recipe only logs a warning and returns.
        if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvMakingUse>((uint)produce_id, out product))
        {
            LUtil.LogWarning("equip forge failed, making use id not find, id = " + produce_id);
            return;
        }
        int cost = product.res_value;
        if (!SCommon.MoneyCostEnough(SCommon.Money.gold, cost))
        {
            return;
        }

        int m_count = product.m_count;
        for (int i = 0; i < m_count; i++)
        {
            string m_name = "m" + (i + 1);
            string m_value_name = "m_value" + (i + 1);
            int m = product[m_name].ToInt();
            int m_value = product[m_value_name].ToInt();
            string name = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)m).name;
            if (LSingleton<CPackage>.Instance.GetItemNum(m) < m_value)
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(name + LSingleton<MCsv>.Instance.Str("PartnerWeapon3"));
                return;
            }


        }
        // Forge has no confirmation window here; it goes straight to the confirm step with a press
        // value of true.
        OnConfirmForge(null, null, true);
    }
    public void OnConfirmForge(object ReceiveObj, object Arguments, object backArg)
    {
        bool isPress = (bool)backArg;
        if (!isPress)
            return;
        // The menu part decides whether the request is made for the partner or for the role.
        Menu m = (Menu)(mForgeItemIndex / 100000000);
        int packId = mForgeItemIndex - 100000000 * (mForgeItemIndex / 100000000);
        EItem item = null;
        if (packId < 4)
        {
            item = LSingleton<MRole>.Instance.ePartner.weapons[packId];
        }
        else
            item = LSingleton<CPackage>.Instance.FindItem(packId);
        if (item != null)
        {
            // The produce id is the last eight digits of the type id plus 1600000000. For example,
            // typeId 203045678 gives 3045678 + 1600000000 = 1603045678.
            uint produceId = (uint)item.typeId % 100000000u + 1600000000u;
            ECsvMakingUse produce = null;
            // When this recipe has a feedback entry, the player is first told how many of which
            // item come back. The forge then waits for OnSureForge.
            if (LSingleton<MCsv>.Instance.TryGetValue<ECsvMakingUse>(produceId, out produce) && produce.feedback != null)
            {
                ECsvItem returnItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(produce.feedback["id"].ToUInt32());
                string str = LSingleton<MCsv>.Instance.Str("forge_feedback", produce.feedback["num"].ToString(), returnItem.name);
                // The menu, package id and produce id travel to OnSureForge as an object[] in that
                // order.
                object obj = new object[3] { m, packId, produceId };
                CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(str, new CYDATO.FEventHandle(OnSureForge), obj);
                return;
            }
            // Without a feedback entry, the forge request goes out at once without a produce id.
            CEquipment.ItemOwner ownerType = m == Menu.partner ? CEquipment.ItemOwner.Partner : CEquipment.ItemOwner.Role;
            LSingleton<CEquipment>.Instance.Forge(packId, ownerType);
            return;
        }
    }

    private void OnSureForge(object ReceiveObj, object Arguments, object backArg)
    {
        if ((bool)backArg)
            return;
        // Unpacks the three values that OnConfirmForge stored and forges with the produce id
        // included.
        object[] param = Arguments as object[];
        Menu m = (Menu)param[0];
        int index = (int)param[1];
        uint produceId = (uint)param[2];
        CEquipment.ItemOwner ownerType = m == Menu.partner ? CEquipment.ItemOwner.Partner : CEquipment.ItemOwner.Role;
        LSingleton<CEquipment>.Instance.Forge(index, ownerType, produceId);
    }
    public void OnForgeMenuChange(object ReceiveObj, object Arguments, object backArg)
    {
        // The same press-state rule applies as in OnAdvanceMenuChange: only a true press switches
        // the forge list.
        bool a = backArg is bool ? (bool)backArg : false;
        if (!a)
            return;
        int index = (int)Arguments;
        if (index == mForgeMenuIndex)
            return;
        mForgeMenus[mForgeMenuIndex].BackSprite.IconId = 6027;
        mForgeGroups[mForgeMenuIndex].Active = false;
        mForgeMenuIndex = index;
        mForgeMenus[mForgeMenuIndex].BackSprite.IconId = 3021;
        mForgeGroups[mForgeMenuIndex].Active = true;
    }
    public void OnForgeSwitch(object ReceiveObj, object Arguments, object backArg)
    {
        // mForgeItemIndex stays 0 until an item is clicked, because ShowForge resets it.
        if (mForgeItemIndex == 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("equipment_error"));
            return;
        }
        mForgeLeftPanel.Active = !mForgeLeftPanel.Active;
        mForgeCommentPanel.Active = !mForgeCommentPanel.Active;
    }

    public void OnForgeItemSelect(object ReceiveObj, object Arguments, object backArg)
    {
        int a = (int)Arguments;
        mForgeLeftPanel.Active = true;
        mForgeCommentPanel.Active = false;

        if (mForgeItem != null)
        {
            mForgeItem.MiddleSprite.Active = false;
            mForgeItem.FrontSprite.Active = false;
        }
        CYDATO.FUIButton but = (CYDATO.FUIButton)ReceiveObj;
        mForgeItem = but;
        mForgeItemIndex = a;

        mForgeItem.MiddleSprite.Active = true;
        mForgeItem.FrontSprite.Active = true;
        mForgeItem.FrontSprite.LocalScal = new Vector3(132, 132);
        mForgeItem.FrontSprite.TweenScale(new Vector3(110, 110), 0.3f, 0.0f);

        Menu m = (Menu)(a / 100000000);
        int each = a - 100000000 * (a / 100000000);
        EItem item = null;

        if (m == Menu.equipment)
        {
            item = LSingleton<MPackage>.Instance.equip[CPackage.GetEquipIndexByPackageId(each)];
        }
        else if (m == Menu.package)
        {
            item = LSingleton<MPackage>.Instance.pack[each];
        }
        else if(m == Menu.partner)
        {
            // Partner list entries are decoded as weapon slots; for example, 300000002 reads
            // weapons[2].
            item = LSingleton<MRole>.Instance.ePartner.weapons[each];
        }
        RefreshForge(item);

        // As on the other tabs, the item's packageId becomes the start item for later rebuilds and
        // jumps.
        mStartItemIndex = item.packageId;
    }
    /// <summary>
    /// Redraws the forge detail view. A missing recipe, or a result above the owner's level, goes
    /// to ShowLimited. Otherwise it shows the current and forged versions, materials, gold and the
    /// forge button.
    /// </summary>
    public void RefreshForge(EItem item, bool result = false)
    {
        if (mForgeRefreshObj != null)
            UnityEngine.Object.DestroyImmediate(mForgeRefreshObj);
        int forge_id = item.typeId % SCommon.EQUIP_MASK + SCommon.FORGE_MASK;
        ECsvMakingUse product = null;
        LSingleton<MCsv>.Instance.TryGetValue<ECsvMakingUse>((uint)forge_id, out product);
        if(product == null)
        {
            ShowLimited(Header.forge, mForgeLeftPanel.GameObj, out mForgeRefreshObj, item.typeId, item.level, result);
            return;
        }

        int equip_id = product["equip"].ToInt();
        ECsvItem CItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
        // left new csv
        ECsvItem CItem0 = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)equip_id);
        // Partner equipment is checked against the partner's level and other equipment against the
        // role's level. In both cases the required level is passed to ShowLimited, which shows the
        // requirement text.
        if (SCommon.IsPartnerEquipment(item.typeId))
        {
            if (CItem0.lv > LSingleton<MRole>.Instance.ePartner.level)
            {
                ShowLimited(Header.forge, mForgeLeftPanel.GameObj, out mForgeRefreshObj, item.typeId, item.level, result,
                        (int)CItem0.lv);
                return;
            }
        }
        else
        {
            if (CItem0.lv > LSingleton<MRole>.Instance.eRole.level)
            {
                ShowLimited(Header.forge, mForgeLeftPanel.GameObj, out mForgeRefreshObj, item.typeId, item.level, result,
                        (int)CItem0.lv);
                return;
            }
        }
        
        ECsvEquipment CEquipment = LSingleton<MCsv>.Instance.Get<ECsvEquipment>((uint)item.typeId);
        ECsvEquipment CEquip = LSingleton<MCsv>.Instance.Get<ECsvEquipment>((uint)equip_id);

        mForgeRefreshObj = CYDATO.FUITool.AddEmptyObject(mForgeLeftPanel.GameObj, "refreshObj");
        // bk
        CYDATO.FUI.OneSpriteButtonWidthId(mForgeRefreshObj, 9089, new CYDATO.FVector4(0, 0, 0, 0));
       
        // icon
        ECsvItem[] citem = { CItem, CItem0 };
        ECsvEquipment[] cequip = { CEquipment, CEquip };

        // for right item's labels
        string[] rgbColor = new string[2] { "[10102315]", "[10111010]" };
        string[] rgbColorWords = new string[2] { LSingleton<MCsv>.Instance.Str("cur_advance"), LSingleton<MCsv>.Instance.Str("next_advance") };
        // name icon id
        for(int index = 0; index < 2; index++)
        {
            CItem = citem[index];
            CEquip = cequip[index];
            CYDATO.FUILabel lab = new CYDATO.FUILabel(mForgeRefreshObj, CItem.name + "[10102315]" + CItem.lv + LSingleton<MCsv>.Instance.Str("singleLvl") + "[-]", 11111610, new CYDATO.FVector2(-150 + index * 280, 225));
            lab.color = CPackage.GetItemColor(CItem.color);
            if (SConfig.IsEN())
            {
                lab.LocalScal = new Vector3(18, 18);
            }
            CYDATOEx.ButtonItem(CItem, mForgeRefreshObj, new Vector2(-150 + index * 280, 140));
            new CYDATO.FUILabel(mForgeRefreshObj, rgbColorWords[index], 10101710, new CYDATO.FVector2(-150 + index * 280, 52));

            // base attr
            int b_num = CEquip.b_num;
            for(int b_index = 0; b_index < b_num; b_index++)
            {
                string type = "b_type" + (b_index + 1);
                string type_value = "b_value" + (b_index + 1);
                SCommon.Attr t0 = (SCommon.Attr)CEquip[type].ToInt();
                int v0 = (int)CEquip[type_value].ToFloat();

                new CYDATO.FUILabel(mForgeRefreshObj, LSingleton<MCsv>.Instance.Str(t0.ToString()) + ":" + rgbColor[index] + "+" + v0 + "[-]", 10131810,
                    new CYDATO.FVector2(-200 + index * 280, 12 - b_index * 30), UIWidget.Pivot.Center);
            }
            
        }
        // refresh fx
		if(result)
        	SpawnFx(mForgeLeftPanel.LocalPosition + new Vector3(-150, 140) + new Vector3(0, -50), (uint)Fx.advance, Header.advance);
        //cost
        CYDATO.FUISprite.Create(mForgeRefreshObj, 5008, new CYDATO.FVector2(0, -100));
        // material
        int m_count = product.m_count;
        CYDATO.FUI.Label(mForgeRefreshObj, LSingleton<MCsv>.Instance.Str("material_cost") + ":", 10101815, UIWidget.Pivot.TopLeft, new CYDATO.FVector2(-247, -125));
        CYDATO.FVector2 p = new CYDATO.FVector2(-167, -125);
        for (int index = 0; index < m_count; index++)
        {
            string m_name = "m" + (index + 1);
            string m_value_name = "m_value" + (index + 1);
            int m = product[m_name].ToInt();
            int m_value = product[m_value_name].ToInt();
            int own_num = LSingleton<CPackage>.Instance.GetItemNum(m);
            int rgbcolor = m_value <= own_num ? 10102315 : 10111310;
            int icon = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)m).icon;

            CYDATO.FUIButton but = CYDATO.FUI.OneSpriteButtonWidthId(mForgeRefreshObj, icon, new CYDATO.FVector4(50, 50, p.X, p.Y));
            but.BoxCollider.size = new Vector3(100, 70, 0);
            but.AddEvent(CYDATO.FEventType.OnPress, new CYDATO.FEventHandle(LSingleton<CTrackItem>.Instance.OnTrackIitemPress), new CTrackItem.TrackArg((uint)m, this, new int[] { (int)mStartIndex, mStartItemIndex }));

            new CYDATO.FUILabel(mForgeRefreshObj, own_num + "/" + m_value, rgbcolor, p + new CYDATO.FVector2(25, 0), UIWidget.Pivot.Center);

            if ((index + 1) % 2 == 0)
            {
                int cc = ((index + 1) / 2);
                p = new CYDATO.FVector2(-167, (-125 - cc * 40));
            }
            else
                p = p + new CYDATO.FVector2(150, 0);

        }
        // gold
        int res = product.res_value;
        CYDATO.FUI.SpriteWithId(mForgeRefreshObj, 3022, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(35, 35, p.X, p.Y));
        new CYDATO.FUILabel(mForgeRefreshObj, res.ToString(), res <= LSingleton<MRole>.Instance.eEconomy.gold ? 10111010 : 10111310, p + new CYDATO.FVector2(25, 0), UIWidget.Pivot.Center);


        // button
        CYDATO.FUIButton button = new CYDATO.FUIButton(mForgeRefreshObj, 3072, LSingleton<MCsv>.Instance.Str("role_duanzao"), 12101612);
        button.LocalPosition = new Vector3(0, -222);
        button.AddEvent(CYDATO.FEventType.OnClick, new CYDATO.FEventHandle(OnForge));
        
    }

    /// <summary>
    /// Rebuilds the visible forge list by menu position; position 2 is the partner list.
    /// </summary>
    public void RefreshForgeGroup()
    {
        switch (mForgeMenuIndex)
        {
            case 0:
                RefreshGroup(mForgeGroups[0], Menu.equipment, new CYDATO.FEventHandle(OnForgeItemSelect), mForgeAllItem[0], Header.forge,
                    null, new Focus(ForgeFocus));
                break;
            case 1:
                RefreshGroup(mForgeGroups[1], Menu.package, new CYDATO.FEventHandle(OnForgeItemSelect), mForgeAllItem[1], Header.forge,
                    null, new Focus(ForgeFocus));
                break;
            case 2:
                RefreshGroup(mForgeGroups[2], Menu.partner, new CYDATO.FEventHandle(OnForgeItemSelect), mForgeAllItem[2], Header.forge,
                    null, new Focus(ForgeFocus));
                break;
        }
    }

    /// <summary>
    /// Moves the forge highlight and mForgeItem onto the rebuilt button whose index matches
    /// mForgeItemIndex.
    /// </summary>
    public void ForgeFocus(CYDATO.FUIButton button, int index)
    {
        if (index == mForgeItemIndex)
        {
            button.MiddleSprite.Active = true;
            button.FrontSprite.Active = true;

            button.FrontSprite.LocalScal = new Vector3(132, 132);
            button.FrontSprite.TweenScale(new Vector3(110, 110), 0.3f, 0.0f);
            mForgeItem = button;
        }
    }

    /// <summary>
    /// Builds the forge tab like ShowAdvance, but with a third list for partner weapons.
    /// </summary>
    public void ShowForge()
    {
        mForgePanel = new CYDATO.FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.TopLeft), "forgePanel", 5003);
        mForgePanel.LocalScal = new Vector3(1200, 602, 0);
        mForgePanel.LocalPosition = new Vector3(0, -50, 0);
        CYDATO.FUISprite ttt = CYDATO.FUISprite.Create(mForgePanel.GetAnchor(UIWidget.Pivot.TopRight), 5005);
        ttt.LocalScal = new Vector3(mForgePanel.LocalScal.x - 20, 46);
        ttt.LocalPosition = new Vector3(0, -22, 0);
        CYDATO.FUISprite ttt0 = CYDATO.FUISprite.Create(mForgePanel.GetAnchor(UIWidget.Pivot.Bottom), 5007);
        ttt0.LocalScal = new Vector3(mForgePanel.LocalScal.x - 20, 37);
        ttt0.LocalPosition = new Vector3(0, 15);

        // left panel
        mForgeLeftPanel = new CYDATO.FUIPanel(mForgePanel.GetAnchor(UIWidget.Pivot.TopLeft), "leftPanel", 5004);
        mForgeLeftPanel.LocalScal = new Vector3(654, 539, 0);
        mForgeLeftPanel.LocalPosition = new Vector3(-245, 5);

        CYDATO.FUISprite t1 = CYDATO.FUISprite.Create(mForgeLeftPanel.GetAnchor(UIWidget.Pivot.TopRight), 5006);
        t1.LocalScal = new Vector3(mForgeLeftPanel.LocalScal.x - 20, 15);



        // right 菜单
        CYDATO.FUIPanel mRightPanel = new CYDATO.FUIPanel(mForgePanel.GetAnchor(UIWidget.Pivot.TopLeft), "menuPanel", 5004);
        mRightPanel.LocalScal = new Vector3(463, 506, 0);
        mRightPanel.LocalPosition = new Vector3(340, -12);

        string[] values = { LSingleton<MCsv>.Instance.Str("yizhuangbei"), LSingleton<MCsv>.Instance.Str("wupinlan"), LSingleton<MCsv>.Instance.Str("partner1") };
        Vector3 pmove = new Vector3(-130, 274);
        // Three menus (equipped, package, partner) are built with matching scroll groups.
        for (int i = 0; i < 3; i++)
        {
            mForgeMenus[i] = new CYDATO.FUIButton(mRightPanel.GameObj, 6027, values[i], 11102315);
            mForgeMenus[i].BackSprite.LocalScal = new Vector3(130, 54);
            mForgeMenus[i].AddEvent(CYDATO.FEventType.OnPress, new CYDATO.FEventHandle(OnForgeMenuChange), i);
            mForgeMenus[i].LocalPosition = pmove;

            mForgeGroups[i] = new CYDATO.FUIScrollGroup(mRightPanel.GetAnchor(UIWidget.Pivot.TopLeft), new Vector2(-279, 215),
                 new Vector4(284.1f, -214.9f, 641.4f, 480), new Vector2(5, 5), CYDATO.FUIScrollGroup.STYLE.VERTICLE);
            pmove = pmove + new Vector3(130, 0);
        }
        mForgeMenuIndex = 0;
        mForgeMenus[mForgeMenuIndex].BackSprite.IconId = 3021;
        mForgeGroups[mForgeMenuIndex].Active = true;
        mForgeAllItem[0] = new Dictionary<int, object>();
        mForgeAllItem[1] = new Dictionary<int, object>();
        mForgeAllItem[2] = new Dictionary<int, object>();
        // Clearing the selection makes OnForgeSwitch refuse until an item is picked.
        mForgeItemIndex = 0;

        mForgeSwitchButton = new CYDATO.FUIButton(mForgePanel.GameObj, 3224, "", -1);
        mForgeSwitchButton.LocalPosition = new Vector3(-540, -230);
        mForgeSwitchButton.AddEvent(CYDATO.FEventType.OnClick, new CYDATO.FEventHandle(OnForgeSwitch));

        mForgeCommentPanel = new CYDATO.FUIPanel(mForgePanel.GetAnchor(UIWidget.Pivot.TopLeft), "commentPanel", 5004);
        mForgeCommentPanel.LocalScal = new Vector3(654, 539, 0);
        mForgeCommentPanel.LocalPosition = new Vector3(-245, 5);
        mForgeCommentPanel.Active = false;

        RefreshGroup(mForgeGroups[0], Menu.equipment, new CYDATO.FEventHandle(OnForgeItemSelect), mForgeAllItem[0], Header.forge);
        RefreshGroup(mForgeGroups[1], Menu.package, new CYDATO.FEventHandle(OnForgeItemSelect), mForgeAllItem[1], Header.forge);
        mForgeGroups[1].Active = false;
        // The partner list is built even without a partner; RefreshGroup then gives nine empty
        // cells.
        RefreshGroup(mForgeGroups[2], Menu.partner, new CYDATO.FEventHandle(OnForgeItemSelect), mForgeAllItem[2], Header.forge);
        mForgeGroups[2].Active = false;
        // 强化comment
        CYDATO.FUISprite.Create(mForgeCommentPanel.GameObj, 10008, new CYDATO.FVector2(0, 135));
        CYDATO.FUISprite.Create(mForgeCommentPanel.GameObj, 5008, new CYDATO.FVector2(0, 0));

        if (SConfig.IsEN())
        {
            string mstr = LSingleton<MCsv>.Instance.Str("forge_readme_1") + "\n" + LSingleton<MCsv>.Instance.Str("forge_readme_2") + "\n" + LSingleton<MCsv>.Instance.Str("forge_readme_3");
            CYDATO.FUILabel __lb = new CYDATO.FUILabel(mForgeCommentPanel.GameObj, mstr, 10131510, new CYDATO.FVector2(-300, -55), UIWidget.Pivot.Top);
            __lb.MaxWidth = 620;
            __lb.LocalScal = new Vector3(20, 17);
        }
        else
        {
            new CYDATO.FUILabel(mForgeCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("forge_readme_1"), 10131510, new CYDATO.FVector2(-300, -75), UIWidget.Pivot.Center).MaxWidth = 600;
            new CYDATO.FUILabel(mForgeCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("forge_readme_2"), 10131510, new CYDATO.FVector2(-300, -140), UIWidget.Pivot.Center).MaxWidth = 600;
            new CYDATO.FUILabel(mForgeCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("forge_readme_3"), 10131510, new CYDATO.FVector2(-300, -205), UIWidget.Pivot.Center).MaxWidth = 600;
        }
        new CYDATO.FUILabel(mForgeCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("forge_readme_0"), 11111710, new CYDATO.FVector2(0, -25));
        new CYDATO.FUILabel(mForgeCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("equipment_tips"), 10102010, new CYDATO.FVector2(0, -240));

        StartWithItem(Header.forge);

    }

    public void ForgeShowComment()
    {
        mForgeCommentPanel.Active = true;
        mForgeLeftPanel.Active = false;
    }

    #endregion
    #region inlay
    public void TestForgeFx()
    {

    }
    /// <summary>
    /// Checks an inlay request in order: item, slot chosen, slot empty, stone chosen, matching
    /// attack or defence part, and for slots 1 to 4 no repeated attribute. Each failure shows its
    /// own message. Only after every check passes does it ask for confirmation.
    /// </summary>
    public void OnInlay(object obj, object args, object backarg)
    {
        // Both the item and the stone indexes are decoded the same way; the stone's index always
        // comes from the package menu.
        int packId = mInlayItemIndex - 100000000 * (mInlayItemIndex / 100000000);
        int stoneId = mInlayStoneIndex - 100000000 * (mInlayStoneIndex / 100000000);
        EItem item = LSingleton<CPackage>.Instance.FindItem(packId);
        EItem stone = LSingleton<CPackage>.Instance.FindItem(stoneId);
        if (item == null)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("inlay_error_tips1"));
            return;
        }
        // mInlaySlotIndex 0 means no slot is chosen; slots are numbered from 1.
        if (mInlaySlotIndex == 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("inlay_error_tips2"));
            return;
        }
        // A nonzero value in the chosen hole means a stone is already set there.
        if (item.holes[mInlaySlotIndex] != 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("inlay_error_tips3"));
            return;
        }
        if (stone == null)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("inlay_error_tips4"));
            return;
        }
        if (SCommon.IsAttackPart(item.typeId) != SCommon.IsAttackPart(stone.typeId))
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("inlay_error_tips5"));
            return;
        }
        if (mInlaySlotIndex <= 4)               // 1-4同属性不能镶入
        {
            // Compares the new stone's attribute with every stone already in holes 1 to 4, using
            // GetStoneAttr on both sides.
            for (int i = 1; i <= 4; i++)
            {
                int item_id = 0;
                if (item.holes.TryGetValue(i, out item_id))
                {
                    if (LSingleton<CEquipment>.Instance.GetStoneAttr(item_id) == LSingleton<CEquipment>.Instance.GetStoneAttr(stone.typeId))
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("inlay_error_tips7"));
                        return;
                    }
                }
            }
        }

        ECsvItem CStone = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)stone.typeId);
        string mstr = LSingleton<MCsv>.Instance.Str("inlay_tips");
        CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(string.Format(mstr, CStone.name), new CYDATO.FEventHandle(OnConfirmInlay));
    }
    public void OnConfirmInlay(object obj, object args, object backarg)
    {
        // Only a confirming press sends the inlay with the package id, slot and stone package id.
        if (!(bool)backarg)
            return;
        int packId = mInlayItemIndex - 100000000 * (mInlayItemIndex / 100000000);
        int stoneId = mInlayStoneIndex - 100000000 * (mInlayStoneIndex / 100000000);
        LSingleton<CEquipment>.Instance.Inlay(packId, mInlaySlotIndex, stoneId);
    }

    /// <summary>
    /// Looks up the stone in the selected slot. It uses the stone's level to find the removal
    /// recipe and asks the player to confirm the gold cost.
    /// </summary>
    public void OnErase(object obj, object args, object backarg)
    {
        int packId = mInlayItemIndex - 100000000 * (mInlayItemIndex / 100000000);
        EItem item = LSingleton<CPackage>.Instance.FindItem(packId);
        int stoneId = item.holes[mInlaySlotIndex];
        int level = LSingleton<CEquipment>.Instance.GetStoneLevel(stoneId);
        // The removal recipe id is 40000 plus the stone level; for example, a level 3 stone uses
        // recipe 40003.
        int produce_id = 40000 + level;

        ECsvMakingUse product = LSingleton<MCsv>.Instance.Get<ECsvMakingUse>((uint)produce_id);
        int res_value = product.res_value;
        string mstr = LSingleton<MCsv>.Instance.Str("erase_tips");
        // The cost rides along as the hint's argument, so OnConfirmErase checks the amount the
        // player was shown.
        CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(string.Format(mstr, res_value.ToString()), new CYDATO.FEventHandle(OnConfirmErase), res_value);
    }
    public void OnConfirmErase(object obj, object args, object isPress)
    {
        if (!(bool)isPress)
            return;
        // Gold is checked only after the player confirms, using the cost passed in args.
        if (!SCommon.MoneyCostEnough(SCommon.Money.gold, (int)args))
        {
            return;
        }


        int packId = mInlayItemIndex - 100000000 * (mInlayItemIndex / 100000000);
        LSingleton<CEquipment>.Instance.Erase(packId, mInlaySlotIndex);
    }

    /// <summary>
    /// Works out the next stone for the slot passed in args and its cost. It then asks the player
    /// to confirm, naming the stone, the next level and the count needed.
    /// </summary>
    public void OnStoneUpgrade(object obj, object args, object backarg)
    {
        // upgrade
        Menu m = (Menu)(mInlayItemIndex / 100000000);
        int packId = mInlayItemIndex - 100000000 * (mInlayItemIndex / 100000000);
        EItem item = null;
        if (m == Menu.equipment)
            item = LSingleton<MPackage>.Instance.equip[CPackage.GetEquipIndexByPackageId(packId)];
        else if (m == Menu.package)
            item = LSingleton<MPackage>.Instance.pack[packId];
        int index = (int)args;
        int stoneId = item.holes[index];
        ECsvItem CStone0 = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)stoneId);
        // The next stone's id is the current id plus 1. A missing ECsvItem row for that id shows
        // the upgrade error.
        ECsvItem CStone1 = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)(stoneId + 1));
        if (CStone1 == null)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("upgrade_error"));
            return;
        }
        string name = CStone0.name;
        // CalcCostNum follows the recipe chain from stoneId + 1 back to stoneId and returns how
        // many current stones one upgrade takes.
        int cost = CalcCostNum(stoneId, stoneId + 1, 1);
        int level = LSingleton<CEquipment>.Instance.GetStoneLevel(stoneId + 1);
        string mstr = LSingleton<MCsv>.Instance.Str("upgrade_tips");
        string str = string.Format(mstr, name, level.ToString(), cost.ToString(), name);
        // The slot index is passed on so that OnConfirmUpgrade can reread the stone in that slot.
        CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(str, new CYDATO.FEventHandle(OnConfirmUpgrade), index);
    }


    public void OnConfirmUpgrade(object obj, object args, object isPress)
    {
        if (!(bool)isPress)
            return;
        int packId = mInlayItemIndex - 100000000 * (mInlayItemIndex / 100000000);
        EItem item = LSingleton<CPackage>.Instance.FindItem(packId);
        int index = (int)args;
        int curid = item.holes[index];
        int nexid = curid + 1;
        // The upgrade stops with a level-limit message when there is no recipe for the next stone
        // id.
        if (LSingleton<MCsv>.Instance.Get<ECsvMakingUse>((uint)nexid) == null)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("level_limited"));
            return;
        }
        // cost
        int cost = CalcCostNum(curid, nexid, 1);
        // The check counts only stones of the same id held in the package against the chain cost.
        int ownerna = LSingleton<CPackage>.Instance.GetItemNum(curid);
        if (ownerna < cost)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("material_error"));
            return;
        }
        LSingleton<CEquipment>.Instance.StoneUpgrade(packId, index);
    }
    public void OnBuyStone(object obj, object args, object backarg)
    {
        bool isPress = (bool)backarg;
        if (!isPress)
        {
        }
    }

    /// <summary>
    /// The inlay menus fire on OnClick and take no press state. StartWithItem and OnSlotSelect also
    /// call this handler directly.
    /// </summary>
    public void OnInlayMenuChange(object obj, object args, object backarg)
    {
        int index = (int)args;
        if (index == mInlayMenuIndex)
            return;
        mInlayMenus[mInlayMenuIndex].BackSprite.IconId = 6027;
        mInlayGroups[mInlayMenuIndex].Active = false;
        mInlayMenuIndex = index;
        mInlayMenus[index].BackSprite.IconId = 3021;
        mInlayGroups[index].Active = true;
        // Opening the stone list (menu 2) shows the quality filter, resets it to "all" (-1),
        // clears any chosen stone and rebuilds the stone list.
        if (index == 2)
        {
            mInlayPopObj.SetActive(true);
            mInlayStone = null;
            mInlayStoneIndex = 0;
            mInlayPopLabel2.text = "";
            mInlayPopLabel1.text = LSingleton<MCsv>.Instance.Str("all_stone");
            mInlayStoneMenuIndex = -1;
            RefreshGroup(mInlayGroups[2], Menu.stone, new CYDATO.FEventHandle(OnInlayStoneSelect), mInlayAllItem[2], Header.inlay,
                new Selector(InlayStoneSelector), new Focus(InalyStoneFocus));
        }
        else
        {
            // Leaving the stone list clears the chosen stone and hides the filter.
            mInlayStone = null;
            mInlayStoneIndex = 0;
            mInlayPopObj.SetActive(false);
        }
    }

    public void OnInlayItemSelect(object obj, object args, object backarg)
    {
        int index = (int)args;
        // Clicking the selected item again returns at once, which keeps the chosen slot.
        if (index == mInlayItemIndex)
            return;
        // handle
        mInlayLeftPanel.Active = true;
        mInlayCommentPanel.Active = false;
        // A new item clears the slot highlight and mInlaySlotIndex, so OnInlay needs a slot picked
        // again.
        mInlaySlotSelect.Active = false;
        mInlaySlotIndex = 0;
        if (mInlayItem != null)
        {
            mInlayItem.MiddleSprite.Active = false;
            mInlayItem.FrontSprite.Active = false;
        }
        mInlayItem = (CYDATO.FUIButton)obj;

        mInlayItem.MiddleSprite.Active = true;
        mInlayItem.FrontSprite.Active = true;

        mInlayItem.FrontSprite.LocalScal = new Vector3(132, 132);
        mInlayItem.FrontSprite.TweenScale(new Vector3(110, 110), 0.3f, 0.0f);
        mInlayItemIndex = index;

        Menu m = (Menu)(index / 100000000);
        int each = index - 100000000 * (index / 100000000);
        EItem item = null;
        if (m == Menu.equipment)
            item = LSingleton<MPackage>.Instance.equip[CPackage.GetEquipIndexByPackageId(each)];
        else if (m == Menu.package)
            item = LSingleton<MPackage>.Instance.pack[each];
        // mInlayItemID drives the attack or defence filter in RefreshGroup's stone branch.
        mInlayItemID = item.typeId;
        RefreshInlay(item);
        mStartItemIndex = item.packageId;
    }

    public void OnInlayStoneSelect(object obj, object args, object backarg)
    {
        int index = (int)args;
        // The stone index is stored before the tip opens, so the tip and later OnInlay calls see
        // this stone.
        mInlayStoneIndex = index;

        int each = index - 100000000 * (index / 100000000);
        EItem stone = null;
        stone = LSingleton<MPackage>.Instance.pack[each];

        // The first argument is true here and false in OnSlotSelect; it tells the tip whether the
        // stone comes from the list or from a filled slot.
        CYDATO.TipsSingleton<UIEquipmentStoneTip>.Instance.CreateUI(true, stone, mInlayItemIndex, mInlayStoneIndex, mInlaySlotIndex);
    }

    public void OnInlaySwitch(object obj, object args, object backarg)
    {
        if (mInlayItemIndex == 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("equipment_error"));
            return;
        }
        mInlayCommentPanel.Active = !mInlayCommentPanel.Active;
        mInlayLeftPanel.Active = !mInlayLeftPanel.Active;
    }

    public void OnSlotSelect(object obj, object args, object backarg)
    {
        // args is the slot number 1 to 4 that RefreshInlay bound to each slot button.
        CYDATO.FUIButton slot = obj as CYDATO.FUIButton;
        int index = (int)args;

        int each = mInlayItemIndex - 100000000 * (mInlayItemIndex / 100000000);
        EItem item = LSingleton<CPackage>.Instance.FindItem(each);

        int stoneId = 0;
        // A slot with no entry in holes is locked, so clicking it does nothing.
        if (!item.holes.TryGetValue(index, out stoneId))
            return;
        if (!mInlaySlotSelect.Active)
            mInlaySlotSelect.Active = true;
        // The selection frame moves to the clicked slot's position.
        mInlaySlotSelect.SetVector2Pos(slot.LocalPosition.x, slot.LocalPosition.y);
        mInlaySlotIndex = index;

        // Clicking an empty slot (id 0) jumps to the stone list so a stone can be chosen for it.
        if (stoneId == 0)
        {
            OnInlayMenuChange(mInlayMenus[2], 2, item.typeId);
        }
        else
        {
            // A filled slot shows a tip for its stone, using a temporary EItem that carries the
            // stone id and how many of it the package holds.
            EItem stone = new EItem();
            stone.typeId = stoneId;
            stone.amount = LSingleton<CPackage>.Instance.GetItemNum(stoneId);

            CYDATO.TipsSingleton<UIEquipmentStoneTip>.Instance.CreateUI(false, stone, mInlayItemIndex, mInlayStoneIndex, mInlaySlotIndex);
        }

    }

    public void OnInlayStoneChange(string index, CYDATO.FUIButton selectButton)
    {
        // Each filter button's name is its number as text: "-1" for all stones, or "0" to "5"
        // indexing mProductStoneText. Picking the current filter again does nothing.
        int productid = System.Convert.ToInt32(selectButton.Name);
        if (productid == mInlayStoneMenuIndex)
            return;
        mInlayStone = null;
        mInlayStoneIndex = 0;
        mInlayStoneMenuIndex = productid;
        if (productid != -1)
            mInlayPopLabel1.text = mProductStoneText[productid];
        else
            mInlayPopLabel1.text = LSingleton<MCsv>.Instance.Str("all_stone");
        mInlayPopLabel2.text = "";
        // A filter change clears the chosen stone and rebuilds the stone list through
        // InlayStoneSelector.
        RefreshGroup(mInlayGroups[2], Menu.stone, new CYDATO.FEventHandle(OnInlayStoneSelect), mInlayAllItem[2], Header.inlay,
            new Selector(InlayStoneSelector), new Focus(InalyStoneFocus));
    }

    /// <summary>
    /// With the filter at -1 every stone passes; RefreshGroup's part check still applies. Otherwise
    /// a stone passes only when its colour equals the filter position plus ECsvColor.white, an item
    /// is selected, and both match in attack or defence part.
    /// </summary>
    public bool InlayStoneSelector(int id)
    {
        if (mInlayStoneMenuIndex == -1)
            return true;
        int color = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)id).color;
        // For example, filter position 2 keeps stones whose colour is ECsvColor.white + 2.
        if (color == mInlayStoneMenuIndex + (int)ECsvColor.white)
        {
            if (mInlayItemIndex != 0)
            {
                int packId = mInlayItemIndex - 100000000 * (mInlayItemIndex / 100000000);
                EItem item = LSingleton<CPackage>.Instance.FindItem(packId);
                if (SCommon.IsAttackPart(item.typeId) == SCommon.IsAttackPart(id))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// After a stone list rebuild, the button matching mInlayStoneIndex gets the highlight and
    /// becomes mInlayStone.
    /// </summary>
    public void InalyStoneFocus(CYDATO.FUIButton button, int index)
    {
        if (index == mInlayStoneIndex)
        {
            button.MiddleSprite.Active = true;
            button.FrontSprite.Active = true;
            mInlayStone = button;

            mInlayStone.FrontSprite.LocalScal = new Vector3(132, 132);
            mInlayStone.FrontSprite.TweenScale(new Vector3(110, 110), 0.3f, 0.0f);

        }
    }

    public void OnItemTips(object obj, object args, object backarg)
    {
        // The equipment tip opens only on a true backArg, for the package item whose id comes in
        // args.
        if (!(bool)backarg)
            return;
        EItem item = LSingleton<CPackage>.Instance.FindItem((int)args);

        CYDATO.TipsSingleton<UIEquipmentTips>.Instance.mItem = item;
        CYDATO.TipsSingleton<UIEquipmentTips>.Instance.mFlag = false;
        CYDATO.TipsSingleton<UIEquipmentTips>.Instance.CreateUI();

    }

    private void OnInlayAnimationFinish(UITweener tween, object arg = null)
    {
        // Hides the inlay detail panel when the tween finishes with a false argument; true leaves
        // it as it is.
        if (!(bool)arg)
        {
            mInlayLeftPanel.Active = (bool)arg;
        }
    }

    /// <summary>
    /// Redraws the inlay detail view: icon, name, level, star row and four slot buttons built from
    /// item.holes. A slot value other than -1 spawns the inlay effect on that slot.
    /// </summary>
    public void RefreshInlay(EItem item, int slot = -1)
    {
        if (mInlayRefreshObj != null)
            UnityEngine.Object.DestroyImmediate(mInlayRefreshObj);
        mInlayRefreshObj = CYDATO.FUITool.AddEmptyObject(mInlayLeftPanel.GameObj, "refreshObj");
        ECsvItem CItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
        // icon name id
        CYDATOEx.ButtonItem(CItem, mInlayRefreshObj, new Vector2(-240, 185));
        CYDATO.FUILabel lab = new CYDATO.FUILabel(mInlayRefreshObj, CItem.name, 11111610, new CYDATO.FVector2(-160, 225), UIWidget.Pivot.Center);
        lab.color = CPackage.GetItemColor(CItem.color);
        if (SConfig.IsEN())
        {
            new CYDATO.FUILabel(mInlayRefreshObj, CItem.lv + LSingleton<MCsv>.Instance.Str("singleLvl"), 10102315, new CYDATO.FVector2(-60 + lab.LocalScal.x, 225), UIWidget.Pivot.Center);
        }
        else
        {
            new CYDATO.FUILabel(mInlayRefreshObj, CItem.lv + LSingleton<MCsv>.Instance.Str("singleLvl"), 10102315, new CYDATO.FVector2(-150 + lab.LocalScal.x, 225), UIWidget.Pivot.Center);
        }

        CYDATO.FUI.SpriteWithId(mInlayRefreshObj, 5008, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(505, 7, 0, 116));
        new CYDATO.FUILabel(mInlayRefreshObj, LSingleton<MCsv>.Instance.Str("star_stage"), 11111710, new CYDATO.FVector2(-136, 180));
        new CYDATO.FUILabel(mInlayRefreshObj, item.level + LSingleton<MCsv>.Instance.Str("single_star"), 10102315, new CYDATO.FVector2(-102, 180), UIWidget.Pivot.Center);

        CYDATO.FUITable table = new CYDATO.FUITable(mInlayRefreshObj, "stars", new Vector2(0, 0), 10, CYDATO.Direction.Down, false, true, false);
        table.Pivot = UIWidget.Pivot.Center;
        table.LocalPosition = new Vector3(-145, 141);
        int[] allidlevel = new int[7] 
            { 3142 , 3143, 3144, 3145 ,3146 ,3147,3148 };
        float x = 0;
        // The star row follows the same tens-and-units rule as ShowLimited; below level 10,
        // unfilled cells are skipped.
        int tenStar = item.level / 10;
        int starRemainder = item.level - tenStar * 10;
        for (int i = 0; i < 10; i++)
        {
            int index = 0;
            if (i < starRemainder)
            {
                index = tenStar;
            }
            else
            {
                if (tenStar == 0)
                    continue;
                else
                    index = tenStar - 1;
            }
            CYDATO.FUISprite t = CYDATO.FUISprite.Create(table.CreateCell, allidlevel[index], new CYDATO.FVector2(x, 0));
            t.LocalScal = new Vector3(38, 36);
            x = x + 40;
        }

        // holes
        for(int i = 0; i < 4; i++)
        {
            CYDATO.FUIButton b = null;
            int id = 0;
            // Each hole key 1 to 4 is in one of three states: a nonzero stone id, 0 for an open
            // slot, or no entry for a locked slot.
            if(item.holes.TryGetValue(i + 1, out id))
            {
                if (id != 0)        // !=0 镶嵌过宝石
                {
                    ECsvItem csvStone = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)id);
                    b = CYDATO.FUI.TwoSpriteButtonWidthId(mInlayRefreshObj, 10028, csvStone.icon, new CYDATO.FVector4(70, 70, 0, 0));
                    string str = "";
                    str += csvStone.name + " : [10111010]";
                    ECsvEquipment csve = null;
                    if (LSingleton<MCsv>.Instance.TryGetValue<ECsvEquipment>((uint)id, out csve))       // advance items
                    {
                        for(int j = 0; j < csve.b_num; j++)
                        {
                            string type = "b_type" + (j + 1);                                       // attr
                            string type_value = "b_value" + (j + 1);
                            SCommon.Attr t = (SCommon.Attr)csve[type].ToInt();
                            // Lists each attribute of the stone as "+ value name" after the
                            // stone's name, inside one colour tag.
                            int v = csve[type_value].ToInt32();
                            string STR = LSingleton<MCsv>.Instance.Str(t.ToString());
                            str += " + " + v + " " + STR;
                        }
                    }
                    str += "[-]";
                    CYDATO.FUI.Label(b.GameObj, str, 10131810, UIWidget.Pivot.Center, new CYDATO.FVector2(56, 0));
                }
                else
                {
                    // Open slots show the inlay prompt, with the part type taken from
                    // IsAttackPart, where 1 means attack.
                    b = CYDATO.FUI.TwoSpriteButtonWidthId(mInlayRefreshObj, 10028, 10026, new CYDATO.FVector4(70, 70, 0, 0));
                    b.MiddleSprite.LocalScal = new Vector3(70, 70);
                    string index = "";
                    if (SCommon.IsAttackPart(item.typeId) == 1)
                        index = LSingleton<MCsv>.Instance.Str("type_attack");
                    else
                        index = LSingleton<MCsv>.Instance.Str("type_defence");
                    CYDATO.FUI.Label(b.GameObj, LSingleton<MCsv>.Instance.Str("slot_add", index), 10102315, UIWidget.Pivot.Center, new CYDATO.FVector2(56, 0));
                }
            }
            else                    // holes sth
            {
                b = CYDATO.FUI.TwoSpriteButtonWidthId(mInlayRefreshObj, 10028, 16001, new CYDATO.FVector4(70, 70, 0, 0));
                b.MiddleSprite.LocalScal = new Vector3(50, 50);
                // Locked slots 1 to 3 show their own unlock text ("slot_lock1" to "slot_lock3");
                // the first slot gets no text.
                if (i != 0 && i <= 3)
                    CYDATO.FUI.Label(b.GameObj, LSingleton<MCsv>.Instance.Str("slot_lock" + i), 10102015, UIWidget.Pivot.Center, new CYDATO.FVector2(56, 0));
            }
            // Slots are stacked 89 units apart, from y 73 for slot 1 down to y -194 for slot 4.
            b.SetVector2Pos(-255, 73 - i * 89);
            b.BackSprite.LocalScal = new Vector3(70, 70);
            // The event passes the 1-based slot number that OnSlotSelect and the holes dictionary
            // use.
            b.AddEvent(CYDATO.FEventType.OnClick, new CYDATO.FEventHandle(OnSlotSelect), i + 1);
        }

        if (slot != -1)
        {
            // For example, slot 2 places the effect at y 73 - 89 = -16, shifted by the left panel
            // and inlay panel positions.
            SpawnFx(new Vector3(-255, 73 - (slot - 1) * 89, 0) + mInlayLeftPanel.LocalPosition + mInlayPanel.LocalPosition, (uint)Fx.inlay, Header.inlay);
        }

        // slot  comment
        mInlayStoneObj = CYDATO.FUITool.AddEmptyObject(mInlayRefreshObj, "comment");
        LUtil.UseVariable(mInlayStoneObj);
    }

    public void RefreshInlayDesc(EItem item, int slot)
    {
    }
    public void RefreshInlayStoneGroup()
    {
        // Nothing is rebuilt while the stone list is hidden; the next menu switch to it rebuilds
        // it anyway.
        if (!mInlayGroups[2].Active)
            return;
        mInlayStone = null;
        RefreshGroup(mInlayGroups[2], Menu.stone, new CYDATO.FEventHandle(OnInlayStoneSelect), mInlayAllItem[2], Header.inlay,
            new Selector(InlayStoneSelector), new Focus(InalyStoneFocus));
        // If no rebuilt button matched the stored stone index, InalyStoneFocus never set
        // mInlayStone and the stone selection is cleared.
        if (mInlayStone == null)
            mInlayStoneIndex = 0;
    }
    /// <summary>
    /// Builds the inlay tab: a detail panel with a slot frame, menus for equipped items, package
    /// items and stones, a quality filter for stones, a switch button and a help panel. It then
    /// calls StartWithItem.
    /// </summary>
    public void ShowInlay()
    {
        mInlayPanel = new CYDATO.FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.TopLeft), "inlaypanel", 5003);
        mInlayPanel.LocalScal = new Vector3(1200, 602, 0);
        mInlayPanel.LocalPosition = new Vector3(0, -50, 0);
        CYDATO.FUISprite ttt = CYDATO.FUISprite.Create(mInlayPanel.GetAnchor(UIWidget.Pivot.TopRight), 5005);
        ttt.LocalScal = new Vector3(mInlayPanel.LocalScal.x - 20, 46);
        ttt.LocalPosition = new Vector3(0, -22, 0);
        CYDATO.FUISprite ttt0 = CYDATO.FUISprite.Create(mInlayPanel.GetAnchor(UIWidget.Pivot.Bottom), 5007);
        ttt0.LocalScal = new Vector3(mInlayPanel.LocalScal.x - 20, 37);
        ttt0.LocalPosition = new Vector3(0, 15);

        mInlayLeftPanel = new CYDATO.FUIPanel(mInlayPanel.GetAnchor(UIWidget.Pivot.TopLeft), "leftPanel", 5004);
        mInlayLeftPanel.LocalScal = new Vector3(654, 539, 0);
        mInlayLeftPanel.LocalPosition = new Vector3(-245, 5);

        CYDATO.FUISprite t1 = CYDATO.FUISprite.Create(mInlayLeftPanel.GetAnchor(UIWidget.Pivot.TopRight), 5006);
        t1.LocalScal = new Vector3(mInlayLeftPanel.LocalScal.x - 20, 15);

        // The slot frame sprite starts hidden; OnSlotSelect shows it and moves it.
        mInlaySlotSelect = CYDATO.FUISprite.Create(mInlayLeftPanel.GameObj, 10010);
        mInlaySlotSelect.Active = false;
        mInlaySlotIndex = 0;
        mInlayLeftPanel.Active = false;

        // right 菜单
        CYDATO.FUIPanel mRightPanel = new CYDATO.FUIPanel(mInlayPanel.GetAnchor(UIWidget.Pivot.TopLeft), "menuPanel", 5004);
        mRightPanel.LocalScal = new Vector3(463, 506, 0);
        mRightPanel.LocalPosition = new Vector3(340, -12);

        string[] values = { LSingleton<MCsv>.Instance.Str("yizhuangbei"), LSingleton<MCsv>.Instance.Str("wupinlan"), LSingleton<MCsv>.Instance.Str("baoshi") };
        Vector3 pmove = new Vector3(-130, 274);
        for (int i = 0; i < 3; i++)
        {
            mInlayMenus[i] = new CYDATO.FUIButton(mRightPanel.GameObj, 6027, values[i], 11102315);
            mInlayMenus[i].BackSprite.LocalScal = new Vector3(130, 54);
            mInlayMenus[i].AddEvent(CYDATO.FEventType.OnClick, new CYDATO.FEventHandle(OnInlayMenuChange), i);
            mInlayMenus[i].LocalPosition = pmove;
            // The stone list is shorter and starts lower than the other lists to make room for the
            // filter pop above it.
            if (i == 2)         // stone list
            {
                mInlayGroups[i] = new CYDATO.FUIScrollGroup(mRightPanel.GetAnchor(UIWidget.Pivot.TopLeft), new Vector2(-279, 160),
                    new Vector4(284.1f, -200, 641.4f, 410), new Vector2(5, 5), CYDATO.FUIScrollGroup.STYLE.VERTICLE);
                // pop
                mInlayPopObj = CYDATO.FUITool.AddEmptyObject(mRightPanel.GameObj, "popObj");
                CYDATO.FUIPanel t = new CYDATO.FUIPanel(mInlayPopObj, "poplistPanel", Vector3.one);
                t.LocalPosition = new Vector3(-90, 200, 0);
                CYDATO.FUIButton b = new CYDATO.FUIButton(t.GameObj, 9083, 3065, "", -1);
                b.MiddleSprite.LocalPosition = new Vector3(75, 0);
                b.LocalPosition = new Vector3(0, 0);
                mInlayPopLabel1 = new CYDATO.FUILabel(t.GameObj, mProductStoneText[0], 11111810, new CYDATO.FVector2(-40, 0));
                // The pop calls OnInlayStoneChange with the chosen button. Its "-1" entry means
                // all stones, and entries "0" to "5" follow mProductStoneText.
                CYDATO.FUIPop ppp = new CYDATO.FUIPop(b, 3057, 3058, -1, 185, OnInlayStoneChange, CYDATO.Direction.Down);
                ppp.LocalPosition = new Vector3(-5, -30, -300);
                ppp.AddButton("-1", 3058, new CYDATO.FVector2(175, 60), -1, LSingleton<MCsv>.Instance.Str("all_stone"), 11111810);
                for (int iii = 0; iii < mProductStoneText.Length; iii++)
                {
                    ppp.AddButton(iii.ToString(), 3058, new CYDATO.FVector2(175, 60), -1, mProductStoneText[iii], 11111810);
                }
                mInlayPopLabel2 = new CYDATO.FUILabel(mInlayPopObj, "", 11111810, new CYDATO.FVector2(50, 200), UIWidget.Pivot.Center);
            }
            else
            {
                // other
                mInlayGroups[i] = new CYDATO.FUIScrollGroup(mRightPanel.GetAnchor(UIWidget.Pivot.TopLeft), new Vector2(-279, 215),
                    new Vector4(284.1f, -214.9f, 641.4f, 480), new Vector2(5, 5), CYDATO.FUIScrollGroup.STYLE.VERTICLE);
            }
            pmove = pmove + new Vector3(130, 0);
        }
        // Every inlay selection is reset so a rebuilt tab starts with no item, stone or slot.
        mInlayItem = null;
        mInlayItemIndex = 0;
        mInlayStone = null;
        mInlayStoneIndex = 0;
        mInlayItemID = 0;
        mInlayMenuIndex = 0;
        mInlayMenus[0].BackSprite.IconId = 3021;
        mInlayGroups[0].Active = true;
        mInlayPopObj.SetActive(false);

        mInlaySwitchButton = new CYDATO.FUIButton(mInlayPanel.GameObj, 3224, "", -1);
        mInlaySwitchButton.LocalPosition = new Vector3(-540, -230);
        mInlaySwitchButton.AddEvent(CYDATO.FEventType.OnClick, new CYDATO.FEventHandle(OnInlaySwitch));

        mInlayCommentPanel = new CYDATO.FUIPanel(mInlayPanel.GetAnchor(UIWidget.Pivot.TopLeft), "commentPanel", 5004);
        mInlayCommentPanel.LocalScal = new Vector3(654, 539, 0);
        mInlayCommentPanel.LocalPosition = new Vector3(-245, 5);
        mInlayCommentPanel.Active = false;

        // Clears the outer map and recreates all three inner maps before any list is built.
        mInlayAllItem.Clear();
        mInlayAllItem[0] = new Dictionary<int, object>();
        mInlayAllItem[1] = new Dictionary<int, object>();
        mInlayAllItem[2] = new Dictionary<int, object>();
        RefreshGroup(mInlayGroups[0], Menu.equipment, new CYDATO.FEventHandle(OnInlayItemSelect), mInlayAllItem[0], Header.inlay);
        mInlayGroups[0].Active = true;
        RefreshGroup(mInlayGroups[1], Menu.package, new CYDATO.FEventHandle(OnInlayItemSelect), mInlayAllItem[1], Header.inlay);
        mInlayGroups[1].Active = false;

        // With filter position 0 and no item selected yet, InlayStoneSelector rejects every stone.
        // This first stone list is therefore empty until OnInlayMenuChange rebuilds it with the
        // filter at -1.
        mInlayStoneMenuIndex = 0;
        RefreshGroup(mInlayGroups[2], Menu.stone, new CYDATO.FEventHandle(OnInlayStoneSelect), mInlayAllItem[2], Header.inlay,
            new Selector(InlayStoneSelector), new Focus(InalyStoneFocus));
        mInlayGroups[2].Active = false;

        // comment
        CYDATO.FUISprite.Create(mInlayCommentPanel.GameObj, 10008, new CYDATO.FVector2(0, 135));
        CYDATO.FUISprite.Create(mInlayCommentPanel.GameObj, 5008, new CYDATO.FVector2(0, 0));


        if (SConfig.IsEN())
        {
            // en is too long 
            string mstr = LSingleton<MCsv>.Instance.Str("inlay_readme1") + "\n" + LSingleton<MCsv>.Instance.Str("inlay_readme2") + "\n" +
                LSingleton<MCsv>.Instance.Str("inlay_readme3") + "\n" + LSingleton<MCsv>.Instance.Str("inlay_readme4");
            CYDATO.FUILabel __lb = new CYDATO.FUILabel(mInlayCommentPanel.GameObj, mstr, 10131510, new CYDATO.FVector2(-300, -55), UIWidget.Pivot.Top);
            __lb.MaxWidth = 620;
            // The English help text is drawn as one scaled label because it is longer than the
            // other languages.
            __lb.LocalScal = new Vector3(19, 17);
        }
        else
        {
            new CYDATO.FUILabel(mInlayCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("inlay_readme1"), 10131510, new CYDATO.FVector2(-300, -60), UIWidget.Pivot.Center).MaxWidth = 615;
            new CYDATO.FUILabel(mInlayCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("inlay_readme2"), 10131510, new CYDATO.FVector2(-300, -115), UIWidget.Pivot.Center).MaxWidth = 615;
            new CYDATO.FUILabel(mInlayCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("inlay_readme3"), 10131510, new CYDATO.FVector2(-300, -167), UIWidget.Pivot.Center).MaxWidth = 615;
            new CYDATO.FUILabel(mInlayCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("inlay_readme4"), 10131510, new CYDATO.FVector2(-300, -206), UIWidget.Pivot.Center).MaxWidth = 615;
        }
        
        new CYDATO.FUILabel(mInlayCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("inlay_readme0"), 11111710, new CYDATO.FVector2(0, -25));
        new CYDATO.FUILabel(mInlayCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("equipment_tips"), 10102010, new CYDATO.FVector2(0, -240));

        StartWithItem(Header.inlay);

    }

    public void InlayShowComment()
    {
        mInlayCommentPanel.Active = true;
        mInlayLeftPanel.Active = false;
    }
    #endregion
    #region refine
    public void OnRefine(object ReceiveObj, object Arguments, object backArg)
    {
        // Decodes the package id and finds the item in the package by that id.
        int packId = mRefineItemIndex - 100000000 * (mRefineItemIndex / 100000000);
        EItem item = LSingleton<CPackage>.Instance.FindItem(packId);
        int produce_id = item.typeId % SCommon.EQUIP_MASK + SCommon.REFINE_MASK;

        ECsvMakingUse product = LSingleton<MCsv>.Instance.Get<ECsvMakingUse>((uint)produce_id);
        int cost = product.res_value;
        // Refine uses the same pre-checks as advance: gold first, then each material pair. A
        // shortage stops the request before the confirmation.
        if (!SCommon.MoneyCostEnough(SCommon.Money.gold, cost))
        {
            return;
        }

        int m_count = product.m_count;
        for (int i = 0; i < m_count; i++)
        {
            string m_name = "m" + (i + 1);
            string m_value_name = "m_value" + (i + 1);
            int m = product[m_name].ToInt();
            int m_value = product[m_value_name].ToInt();
            string name = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)m).name;
            if (LSingleton<CPackage>.Instance.GetItemNum(m) < m_value)
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(name + LSingleton<MCsv>.Instance.Str("PartnerWeapon3") + "!");
                return;
            }


        }
        int equip_id = product.equip;
        ECsvItem equip = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)equip_id);
        string name0 = equip.name;
        string mstr = LSingleton<MCsv>.Instance.Str("refine_tips");
        // The confirmation names the refined result; OnConfirmRefine sends the request.
        CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(string.Format(mstr, name0), new CYDATO.FEventHandle(OnConfirmRefine));
    }
    public void OnConfirmRefine(object ReceiveObj, object Arguments, object backArg)
    {
        bool isPress = (bool)backArg;
        if (!isPress)
            return;
        Menu m = (Menu)(mRefineItemIndex / 100000000);
        int packId = mRefineItemIndex - 100000000 * (mRefineItemIndex / 100000000);
        // The menu part of the stored index decides whether the refine is for the partner or the
        // role.
        CEquipment.ItemOwner ownerType = m == Menu.partner ? CEquipment.ItemOwner.Partner : CEquipment.ItemOwner.Role;
        LSingleton<CEquipment>.Instance.Refine(packId, ownerType);
    }

    public void OnRefineMenuChange(object ReceiveObj, object Arguments, object backArg)
    {
        
        // The same press-state rule applies as on the advance and forge menus: only a true press
        // switches lists.
        bool a = backArg is bool ? (bool)backArg : false;
        if (!a)
            return;
        int index = (int)Arguments;
        if (index == mRefineMenuIndex)
            return;
        mRefineMenus[mRefineMenuIndex].BackSprite.IconId = 6027;
        mRefineGroups[mRefineMenuIndex].Active = false;
        mRefineMenuIndex = index;
        mRefineMenus[mRefineMenuIndex].BackSprite.IconId = 3021;
        mRefineGroups[mRefineMenuIndex].Active = true;
    }
    public void OnRefineSwitch(object ReceiveObj, object Arguments, object backArg)
    {
        if (mRefineItemIndex == 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("equipment_error"));
            return;
        }
        mRefineCommentPanel.Active = !mRefineCommentPanel.Active;
        mRefineLeftPanel.Active = !mRefineLeftPanel.Active;
    }

    public void OnRefineItemSelect(object ReceiveObj, object Arguments, object backArg)
    {
        int a = (int)Arguments;
        mRefineLeftPanel.Active = true;
        mRefineCommentPanel.Active = false;
        if (mRefineItem != null)
        {
            mRefineItem.MiddleSprite.Active = false;
            mRefineItem.FrontSprite.Active = false;
        }
        CYDATO.FUIButton but = (CYDATO.FUIButton)ReceiveObj;
        mRefineItem = but;
        mRefineItemIndex = a;

        mRefineItem.MiddleSprite.Active = true;
        mRefineItem.FrontSprite.Active = true;
        mRefineItem.FrontSprite.LocalScal = new Vector3(132, 132);
        mRefineItem.FrontSprite.TweenScale(new Vector3(110, 110), 0.3f, 0.0f);

        Menu m = (Menu)(a / 100000000);
        int each = a - 100000000 * (a / 100000000);
        EItem item = null;

        if (m == Menu.equipment)
        {
            item = LSingleton<MPackage>.Instance.equip[CPackage.GetEquipIndexByPackageId(each)];
        }
        else if (m == Menu.package)
        {
            item = LSingleton<MPackage>.Instance.pack[each];
        }
        else if (m == Menu.partner)
        {
            // The partner branch reads weapons by slot, but ShowRefine builds only the equipped
            // and package lists.
            item = LSingleton<MRole>.Instance.ePartner.weapons[each];
        }
        RefreshRefine(item);

        mStartItemIndex = item.packageId;
    }
    /// <summary>
    /// Redraws the refine detail view. Without a refine recipe it shows ShowLimited; otherwise it
    /// shows the current and refined versions with their s_value attributes, any extra holes, the
    /// materials, the gold cost and the refine button.
    /// </summary>
    public void RefreshRefine(EItem item, bool result = false)
    {
        if (mRefineRefreshObj != null)
            UnityEngine.Object.DestroyImmediate(mRefineRefreshObj);
        // refresh
        int refine_id = item.typeId % SCommon.EQUIP_MASK + SCommon.REFINE_MASK;
        ECsvMakingUse product = null;
        LSingleton<MCsv>.Instance.TryGetValue<ECsvMakingUse>((uint)refine_id, out product);
        if(product == null)
        {
            ShowLimited(Header.refine, mRefineLeftPanel.GameObj, out mRefineRefreshObj, item.typeId, item.level, result);
            return;
        }

        int equip_id = product["equip"].ToInt();
        ECsvItem CItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
        ECsvItem CItem0 = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)equip_id);
        ECsvEquipment CEquipment = LSingleton<MCsv>.Instance.Get<ECsvEquipment>((uint)item.typeId);
        ECsvEquipment CEquip = LSingleton<MCsv>.Instance.Get<ECsvEquipment>((uint)equip_id);

        mRefineRefreshObj = CYDATO.FUITool.AddEmptyObject(mRefineLeftPanel.GameObj, "refreshObj");
        // bk
        CYDATO.FUI.OneSpriteButtonWidthId(mRefineRefreshObj, 9089,null).LocalPosition = new Vector3(-10f, 25f);
        

        // icon
        ECsvItem[] citem = { CItem, CItem0 };
        ECsvEquipment[] cequip = { CEquipment, CEquip };

        // for right item's labels
        string[] rgbColor = new string[2] { "[10102315]", "[53FE9B]" };
        // The column headers use the refine text keys; the label layout is wider here than on
        // forge or advance.
        string[] rgbColorWords = new string[2] { LSingleton<MCsv>.Instance.Str("cur_refine"), LSingleton<MCsv>.Instance.Str("next_refine") };
        // name icon id
        for (int index = 0; index < 2; index++)
        {
            CItem = citem[index];
            CEquip = cequip[index];
            CYDATO.FUILabel lab = new CYDATO.FUILabel(mRefineRefreshObj, CItem.name + "[10102315]" + CItem.lv + LSingleton<MCsv>.Instance.Str("singleLvl") + "[-]", 11111610, new CYDATO.FVector2(-160 + index * 300, 235));
            lab.color = CPackage.GetItemColor(CItem.color);
            if (SConfig.IsEN())
            {
                lab.LabelScal = new Vector3(19, 21);
            }
            CYDATOEx.ButtonItem(CItem, mRefineRefreshObj, new Vector2(-165 + index * 315, 162), 0.8f);
            new CYDATO.FUILabel(mRefineRefreshObj, rgbColorWords[index], 10101710, new CYDATO.FVector2(-140 + index * 310, 96));


            // base attr
            int b_num = CEquip.b_num;
            for (int b_index = 0; b_index < b_num; b_index++)
            {
                string type = "b_type" + (b_index + 1);
                string type_s_value = "s_value" + (b_index + 1);
                SCommon.Attr t0 = (SCommon.Attr)CEquip[type].ToInt();
                // Refine compares the s_value columns, truncated to int, where advance and forge
                // show the b_value base columns.
                int sv0 = (int)CEquip[type_s_value].ToFloat();

                string buffer = LSingleton<MCsv>.Instance.Str(t0.ToString()) + ":" + rgbColor[index] + "+" + sv0 + "[-]";
                new CYDATO.FUILabel(mRefineRefreshObj, buffer, 
                    10131810,
                    new CYDATO.FVector2(-223 + index * 313, 60 - b_index * 30), UIWidget.Pivot.Center);
            }

        }
        // refine fx
		if(result)
        	SpawnFx(mRefineLeftPanel.LocalPosition + new Vector3(-165, 162) + new Vector3(0, -50), (uint)Fx.refine, Header.refine);
        //cost
        CYDATO.FUISprite.Create(mRefineRefreshObj, 5008, new CYDATO.FVector2(0, -100));
        // When the refined version has more holes, the number of extra holes is shown. For
        // example, 2 holes refining to 3 shows 1.
        if (CEquip.hole > CEquipment.hole)
        {
            int add = CEquip.hole - CEquipment.hole;
            new CYDATO.FUILabel(mRefineRefreshObj, 
                string.Format(LSingleton<MCsv>.Instance.Str("hole_refine"), add), 
                10102015, new CYDATO.FVector2(-223, -80), UIWidget.Pivot.Center);
        }
        // material
        int m_count = product.m_count;
        CYDATO.FUI.Label(mRefineRefreshObj, LSingleton<MCsv>.Instance.Str("material_cost") + ":", 10101815, UIWidget.Pivot.TopLeft, new CYDATO.FVector2(-247, -125));
        CYDATO.FVector2 p = new CYDATO.FVector2(-167, -125);
        for (int index = 0; index < m_count; index++)
        {
            string m_name = "m" + (index + 1);
            string m_value_name = "m_value" + (index + 1);
            int m = product[m_name].ToInt();
            int m_value = product[m_value_name].ToInt();
            int own_num = LSingleton<CPackage>.Instance.GetItemNum(m);
            int rgbcolor = m_value <= own_num ? 10102315 : 10111310;
            int icon = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)m).icon;

            CYDATO.FUIButton but = CYDATO.FUI.OneSpriteButtonWidthId(mRefineRefreshObj, icon, new CYDATO.FVector4(50, 50, p.X, p.Y));
            but.BoxCollider.size = new Vector3(100, 70, 0);
            but.AddEvent(CYDATO.FEventType.OnPress, new CYDATO.FEventHandle(LSingleton<CTrackItem>.Instance.OnTrackIitemPress), new CTrackItem.TrackArg((uint)m, this, new int[] { (int)mStartIndex, mStartItemIndex }));

            new CYDATO.FUILabel(mRefineRefreshObj, own_num + "/" + m_value, rgbcolor, p + new CYDATO.FVector2(25, 0), UIWidget.Pivot.Center);
            if ((index + 1) % 2 == 0)
            {
                int cc = ((index + 1) / 2);
                // Material rows are 35 apart here, against 40 on forge and advance.
                p = new CYDATO.FVector2(-167, (-125 - cc * 35));
            }
            else
                p = p + new CYDATO.FVector2(150, 0);

        }
        // gold
        int res = product.res_value;
        CYDATO.FUI.SpriteWithId(mRefineRefreshObj, 3022, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(35, 35, p.X, p.Y));
        new CYDATO.FUILabel(mRefineRefreshObj, res.ToString(), res <= LSingleton<MRole>.Instance.eEconomy.gold ? 10111010 : 10111310, p + new CYDATO.FVector2(25, 0), UIWidget.Pivot.Center);


        // button
        CYDATO.FUIButton button = new CYDATO.FUIButton(mRefineRefreshObj, 3072, LSingleton<MCsv>.Instance.Str("role_jinglian"), 12101612);
        button.LocalPosition = new Vector3(0, -222);
        button.AddEvent(CYDATO.FEventType.OnClick, new CYDATO.FEventHandle(OnRefine));

    }
    /// <summary>
    /// Case 2 passes mRefineGroups[2], which ShowRefine never builds. RefreshGroup returns at once
    /// for a null group.
    /// </summary>
    public void RefreshRefineGroup()
    {
        switch (mRefineMenuIndex)
        {
            case 0:
                RefreshGroup(mRefineGroups[0], Menu.equipment, new CYDATO.FEventHandle(OnRefineItemSelect), mRefineAllItem[0], Header.refine,
                    null, new Focus(RefineFocus));
                break;
            case 1:
                RefreshGroup(mRefineGroups[1], Menu.package, new CYDATO.FEventHandle(OnRefineItemSelect), mRefineAllItem[1], Header.refine,
                    null, new Focus(RefineFocus));
                break;
            case 2:
                RefreshGroup(mRefineGroups[2], Menu.partner, new CYDATO.FEventHandle(OnRefineItemSelect), mRefineAllItem[2], Header.refine,
                    null, new Focus(RefineFocus));
                break;
        }
    }

    public void RefineFocus(CYDATO.FUIButton button, int index)
    {
        if (index == mRefineItemIndex)
        {
            button.MiddleSprite.Active = true;
            button.FrontSprite.Active = true;

            button.FrontSprite.LocalScal = new Vector3(132, 132);
            button.FrontSprite.TweenScale(new Vector3(110, 110), 0.3f, 0.0f);
            mRefineItem = button;
        }
    }

    /// <summary>
    /// Builds the refine tab. Only the first two of the three menu labels are used, so it has just
    /// the equipped and package lists.
    /// </summary>
    public void ShowRefine()
    {
        mRefinePanel = new CYDATO.FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.TopLeft), "refinePanel", 5003);
        mRefinePanel.LocalScal = new Vector3(1200, 602, 0);
        mRefinePanel.LocalPosition = new Vector3(0, -50, 0);
        CYDATO.FUISprite ttt = CYDATO.FUISprite.Create(mRefinePanel.GetAnchor(UIWidget.Pivot.TopRight), 5005);
        ttt.LocalScal = new Vector3(mRefinePanel.LocalScal.x - 20, 46);
        ttt.LocalPosition = new Vector3(0, -22, 0);
        CYDATO.FUISprite ttt0 = CYDATO.FUISprite.Create(mRefinePanel.GetAnchor(UIWidget.Pivot.Bottom), 5007);
        ttt0.LocalScal = new Vector3(mRefinePanel.LocalScal.x - 20, 37);
        ttt0.LocalPosition = new Vector3(0, 15);

        // left panel
        mRefineLeftPanel = new CYDATO.FUIPanel(mRefinePanel.GetAnchor(UIWidget.Pivot.TopLeft), "leftPanel", 5004);
        mRefineLeftPanel.LocalScal = new Vector3(654, 539, 0);
        mRefineLeftPanel.LocalPosition = new Vector3(-245, 5);

        CYDATO.FUISprite t1 = CYDATO.FUISprite.Create(mRefineLeftPanel.GetAnchor(UIWidget.Pivot.TopRight), 5006);
        t1.LocalScal = new Vector3(mRefineLeftPanel.LocalScal.x - 20, 15);



        // right 菜单
        CYDATO.FUIPanel mRightPanel = new CYDATO.FUIPanel(mRefinePanel.GetAnchor(UIWidget.Pivot.TopLeft), "menuPanel", 5004);
        mRightPanel.LocalScal = new Vector3(463, 506, 0);
        mRightPanel.LocalPosition = new Vector3(340, -12);

        string[] values = { 
            LSingleton<MCsv>.Instance.Str("yizhuangbei"),
            LSingleton<MCsv>.Instance.Str("wupinlan"),
            LSingleton<MCsv>.Instance.Str("partner1") };
        Vector3 pmove = new Vector3(-130, 274);
        for (int i = 0; i < 2; i++)
        {
            mRefineMenus[i] = new CYDATO.FUIButton(mRightPanel.GameObj, 6027, values[i], 11102315);
            mRefineMenus[i].BackSprite.LocalScal = new Vector3(130, 54);
            mRefineMenus[i].AddEvent(CYDATO.FEventType.OnPress, new CYDATO.FEventHandle(OnRefineMenuChange), i);
            mRefineMenus[i].LocalPosition = pmove;
            mRefineGroups[i] = new CYDATO.FUIScrollGroup(mRightPanel.GetAnchor(UIWidget.Pivot.TopLeft), new Vector2(-279, 215),
                 new Vector4(284.1f, -214.9f, 641.4f, 480), new Vector2(5, 5), CYDATO.FUIScrollGroup.STYLE.VERTICLE);
            pmove = pmove + new Vector3(130, 0);
        }
        mRefineMenuIndex = 0;
        mRefineMenus[mRefineMenuIndex].BackSprite.IconId = 3021;
        mRefineGroups[mRefineMenuIndex].Active = true;
        mRefineAllItem[0] = new Dictionary<int, object>();
        mRefineAllItem[1] = new Dictionary<int, object>();
        // Clearing the selection makes OnRefineSwitch refuse until an item is picked.
        mRefineItemIndex = 0;

        mRefineSwitchButton = new CYDATO.FUIButton(mRefinePanel.GameObj, 3224, "", -1);
        mRefineSwitchButton.LocalPosition = new Vector3(-540, -230);
        mRefineSwitchButton.AddEvent(CYDATO.FEventType.OnClick, new CYDATO.FEventHandle(OnRefineSwitch));

        mRefineCommentPanel = new CYDATO.FUIPanel(mRefinePanel.GetAnchor(UIWidget.Pivot.TopLeft), "commentPanel", 5004);
        mRefineCommentPanel.LocalScal = new Vector3(654, 539, 0);
        mRefineCommentPanel.LocalPosition = new Vector3(-245, 5);
        mRefineCommentPanel.Active = false;

        RefreshGroup(mRefineGroups[0], Menu.equipment, new CYDATO.FEventHandle(OnRefineItemSelect), mRefineAllItem[0], Header.refine);
        RefreshGroup(mRefineGroups[1], Menu.package, new CYDATO.FEventHandle(OnRefineItemSelect), mRefineAllItem[1], Header.refine);
        mRefineGroups[1].Active = false;
        // 精炼comment
        CYDATO.FUISprite.Create(mRefineCommentPanel.GameObj, 10008, new CYDATO.FVector2(0, 135));
        CYDATO.FUISprite.Create(mRefineCommentPanel.GameObj, 5008, new CYDATO.FVector2(0, 0));
        if (SConfig.IsEN())
        {
            string mstr = LSingleton<MCsv>.Instance.Str("refine_readme_1") + "\n" + LSingleton<MCsv>.Instance.Str("refine_readme_2") + "\n" + LSingleton<MCsv>.Instance.Str("refine_readme_3");
            CYDATO.FUILabel __lb = new CYDATO.FUILabel(mRefineCommentPanel.GameObj, mstr, 10131510, new CYDATO.FVector2(-300, -55), UIWidget.Pivot.Top);
            __lb.MaxWidth = 620;
            __lb.LocalScal = new Vector3(20, 17);
        }
        else
        {
            new CYDATO.FUILabel(mRefineCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("refine_readme_1"), 10131510, new CYDATO.FVector2(-300, -75), UIWidget.Pivot.Center).MaxWidth = 600;
            new CYDATO.FUILabel(mRefineCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("refine_readme_2"), 10131510, new CYDATO.FVector2(-300, -140), UIWidget.Pivot.Center).MaxWidth = 600;
            new CYDATO.FUILabel(mRefineCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("refine_readme_3"), 10131510, new CYDATO.FVector2(-300, -187), UIWidget.Pivot.Center).MaxWidth = 600;
        }
        new CYDATO.FUILabel(mRefineCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("refine_readme_0"), 11111710, new CYDATO.FVector2(0, -25));
        new CYDATO.FUILabel(mRefineCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("equipment_tips"), 10102010, new CYDATO.FVector2(0, -240));


        StartWithItem(Header.refine);

    }

    public void RefineShowComment()
    {
        mRefineCommentPanel.Active = true;
        mRefineLeftPanel.Active = false;
    }
    #endregion
    #region starup
    /// <summary>
    /// The star-up menus fire on OnClick and have no press-state check; StartWithItem calls this
    /// directly with the menu position.
    /// </summary>
    public void OnStarupMenuChange(object ReceiveObj, object Arguments, object backArg)
    {
        int index = (int)Arguments;
        if (index == mStarupMenuIndex)
            return;
        mStarupMenus[mStarupMenuIndex].BackSprite.IconId = 6027;
        mStarupGroups[mStarupMenuIndex].Active = false;
        mStarupMenuIndex = index;
        mStarupMenus[mStarupMenuIndex].BackSprite.IconId = 3021;
        mStarupGroups[mStarupMenuIndex].Active = true;
    }

    public void OnStarupItemSelect(object ReceiveObj, object Arguments, object backArg)
    {
        // The star-up select handler follows the pattern of the other tabs, including the partner
        // branch that reads weapons by slot.
        int a = (int)Arguments;
        mStarupLeftPanel.Active = true;
        mStarupCommentPanel.Active = false;
        if (mStarupItem != null)
        {
            mStarupItem.MiddleSprite.Active = false;
            mStarupItem.FrontSprite.Active = false;
        }
        mStarupItem = (CYDATO.FUIButton)ReceiveObj;
        mStarupItemIndex = a;
        mStarupItem.MiddleSprite.Active = true;
        mStarupItem.FrontSprite.Active = true;
        mStarupItem.FrontSprite.LocalScal = new Vector3(132, 132);
        mStarupItem.FrontSprite.TweenScale(new Vector3(110, 110), 0.3f, 0.0f);
        Menu m = (Menu)(a / 100000000);
        int each = a - 100000000 * (a / 100000000);
        EItem item = null;
        if (m == Menu.equipment)
        {
            item = LSingleton<MPackage>.Instance.equip[CPackage.GetEquipIndexByPackageId(each)];
        }
        else if (m == Menu.package)
        {
            item = LSingleton<MPackage>.Instance.pack[each];
        }
        else if (m == Menu.partner)
        {
            item = LSingleton<MRole>.Instance.ePartner.weapons[each];
        }
        RefreshStarup(item);

        mStartItemIndex = item.packageId;
    }

    public void OnStarup(object ReceiveObj, object Arguments, object backArg)
    {
        // Star-up has no confirmation and no local gold or material check. It sends the request
        // with the owner taken from the menu part of the index.
        Menu m = (Menu)(mStarupItemIndex / 100000000);
        int packId = mStarupItemIndex - 100000000 * (mStarupItemIndex / 100000000);
        CEquipment.ItemOwner ownerType = m == Menu.partner ? CEquipment.ItemOwner.Partner : CEquipment.ItemOwner.Role;
        LSingleton<CEquipment>.Instance.Starup(packId, ownerType);
    }

    public void OnStarupSwitch(object ReceiveObj, object Arguments, object backArg)
    {
        // mStarupItemIndex stays 0 until an item is selected, because ShowStarup resets it.
        if (mStarupItemIndex == 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("equipment_error"));
            return;
        }
        mStarupLeftPanel.Active = !mStarupLeftPanel.Active;
        mStarupCommentPanel.Active = !mStarupCommentPanel.Active;
    }

    /// <summary>
    /// Redraws the star-up detail view for item. At level 70 or above it shows ShowLimited.
    /// Otherwise it draws the star row, the current and next attribute bonuses, the materials, the
    /// gold cost and the star-up button. result spawns the effect on the newest star.
    /// </summary>
    public void RefreshStarup(EItem item, bool result = false)
    {
        if(item == null || mStarupLeftPanel == null)
        {
            return;
        }

        if (mStarupRefreshObj != null)
            UnityEngine.Object.DestroyImmediate(mStarupRefreshObj);

        // level limited handle
        if(item.level >= 70)
        {
            // ShowLimited gets no result flag here, so no effect plays at the level cap.
            ShowLimited(Header.starup, mStarupLeftPanel.GameObj, out mStarupRefreshObj, item.typeId, item.level);
            return;
        }
        // item's icon
        ECsvItem CItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
        // A missing CSV row returns after the old view is destroyed, which leaves the detail panel
        // empty.
        if (CItem == null)
            return;
        // bk
        mStarupRefreshObj = CYDATO.FUITool.AddEmptyObject(mStarupLeftPanel.GameObj, "refreshObj");
        CYDATOEx.ButtonItem(CItem, mStarupRefreshObj, new Vector2(-240, 185));
        CYDATO.FUILabel lab = new CYDATO.FUILabel(mStarupRefreshObj, CItem.name, 11111610, new CYDATO.FVector2(-160, 225), UIWidget.Pivot.Center);
        lab.color = CPackage.GetItemColor(CItem.color);
        if (SConfig.IsEN())
        {
            new CYDATO.FUILabel(mStarupRefreshObj, CItem.lv + LSingleton<MCsv>.Instance.Str("singleLvl"), 10102315, new CYDATO.FVector2(-60 + lab.LocalScal.x, 225), UIWidget.Pivot.Center);
        }
        else
        {
            new CYDATO.FUILabel(mStarupRefreshObj, CItem.lv + LSingleton<MCsv>.Instance.Str("singleLvl"), 10102315, new CYDATO.FVector2(-150 + lab.LocalScal.x, 225), UIWidget.Pivot.Center);
        }
        CYDATO.FUI.SpriteWithId(mStarupRefreshObj, 9089, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(0, 0, -33, 0));
        CYDATO.FUI.SpriteWithId(mStarupRefreshObj, 5008, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(505, 7, 0, 99));
        CYDATO.FUI.SpriteWithId(mStarupRefreshObj, 5008, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(505, 7, 0, -112));

        CYDATO.FUITable table = new CYDATO.FUITable(mStarupRefreshObj, "stars", new Vector2(0, 0), 10, CYDATO.Direction.Down, false, true, false);
        table.Pivot = UIWidget.Pivot.Center;
        table.LocalPosition = new Vector3(-145, 141);
        int[] allidlevel = new int[7] 
            { 3142 , 3143, 3144, 3145 ,3146 ,3147,3148 };
        // Unlike ShowLimited and RefreshInlay, this star row fills unlit cells below level 10 with
        // an empty-star sprite instead of skipping them.
        int emptyid = 3069;
        float x = 0;
        float len = 0;
        new CYDATO.FUILabel(mStarupRefreshObj, LSingleton<MCsv>.Instance.Str("star_stage"), 11111710, new CYDATO.FVector2(-136, 180));
        new CYDATO.FUILabel(mStarupRefreshObj, item.level + LSingleton<MCsv>.Instance.Str("single_star"), 10102315, new CYDATO.FVector2(-102, 180), UIWidget.Pivot.Center);
        // For example, level 23 gives tenStar 2 and starRemainder 3: three cells use allidlevel[2]
        // and seven use allidlevel[1].
        int tenStar = item.level / 10;
        int starRemainder = item.level - tenStar * 10;
        for (int i = 0; i < 10; i++)
        {
            int index = 0;
            if(i < starRemainder)
            {
                index = tenStar;
                len =len + 40;
            }
            else
            {
                if (tenStar == 0)
                    index = -1;
                else
                    index = tenStar - 1;
            }
            if (index == -1)
                emptyid = 3069;
            else
                emptyid = allidlevel[index];
            CYDATO.FUISprite tmp = CYDATO.FUISprite.Create(table.CreateCell, emptyid, new CYDATO.FVector2(x, 0));
            tmp.LocalScal = new Vector3(38, 36);
            x = x + 40;
        }
        // len ends at the x extent of the newest lit star. Level 23 gives 3 * 40 = 120. A whole
        // tens level such as 30 gives the full 400, since all ten stars just turned over.
        if (tenStar >= 1)
        {
            if (starRemainder == 0)
                len = 10 * 40;
            else
                len = starRemainder * 40;
        }
        else
            len = starRemainder * 40;

		if(result)
		{
            if (mStarupLeftPanel != null && mStarupPanel != null)
            {
                // The effect sits on the last lit star, at x -145 + len - 40. For example, level
                // 23 puts it at -65 and level 30 at 215, shifted by both panel positions.
                SpawnFx(new Vector3(-145, 141) + new Vector3(len - 40, 0) + mStarupLeftPanel.LocalPosition + mStarupPanel.LocalPosition, (uint)Fx.starup, Header.starup);
            }
            else
            {
                LUtil.LogError("mStarupLeftPanel or mStarupPanel = null");
            }

		}   

        ECsvEquipment CEquipment = LSingleton<MCsv>.Instance.Get<ECsvEquipment>((uint)item.typeId);
        // left base attr
        int b_num = CEquipment.b_num;
        new CYDATO.FUILabel(mStarupRefreshObj, LSingleton<MCsv>.Instance.Str("cur_starup_attr"), 10101710, new CYDATO.FVector2(-220, 66), UIWidget.Pivot.TopLeft);
        new CYDATO.FUILabel(mStarupRefreshObj, LSingleton<MCsv>.Instance.Str("nxt_starup_attr"), 10101710, new CYDATO.FVector2(123, 66), UIWidget.Pivot.TopLeft);
        for (int i = 0; i < b_num; i++)
        {
            string type = "b_type" + (i+1);
            string value = "s_value" + (i+1);
            SCommon.Attr t = (SCommon.Attr)CEquipment[type].ToInt();
            // The current bonus is level times s_value and the next one uses level + 1, each
            // truncated. For example, s_value 2.5 at level 3 shows +7 and then +10.
            int v = (int)(item.level * CEquipment[value].ToFloat());
            int n = (int)((item.level + 1) * CEquipment[value].ToFloat());
            string str = LSingleton<MCsv>.Instance.Str(t.ToString());
            if (SConfig.IsEN())
            {
                new CYDATO.FUILabel(mStarupRefreshObj, str + " : ", 10101815, new CYDATO.FVector2(-165, 24 - i * 35)
                    , UIWidget.Pivot.Right);
                new CYDATO.FUILabel(mStarupRefreshObj, "+" + (v).ToString(), 10102315, new CYDATO.FVector2(-155, 24 - i * 35),
                    UIWidget.Pivot.Center);
                new CYDATO.FUILabel(mStarupRefreshObj, str + " : ", 10101815, new CYDATO.FVector2(172, 24 - i * 35)
                    , UIWidget.Pivot.Right);
                new CYDATO.FUILabel(mStarupRefreshObj, "+" + (n).ToString(), 10111010, new CYDATO.FVector2(175, 24 - i * 35),
                    UIWidget.Pivot.Center);
            }
            else
            {
                new CYDATO.FUILabel(mStarupRefreshObj, str + " : ", 10101815, new CYDATO.FVector2(-215, 24 - i * 35)
                    , UIWidget.Pivot.Right);
                new CYDATO.FUILabel(mStarupRefreshObj, "+" + (v).ToString(), 10102315, new CYDATO.FVector2(-205, 24 - i * 35),
                    UIWidget.Pivot.Center);
                new CYDATO.FUILabel(mStarupRefreshObj, str + " : ", 10101815, new CYDATO.FVector2(127, 24 - i * 35)
                    , UIWidget.Pivot.Right);
                new CYDATO.FUILabel(mStarupRefreshObj, "+" + (n).ToString(), 10111010, new CYDATO.FVector2(130, 24 - i * 35),
                    UIWidget.Pivot.Center);
            }
            

        }

        // materials
        int produce_id = item.level + 10000 + 1;
        // partner items
        if (SCommon.IsPartnerEquipment(item.typeId))
            produce_id = item.level + 20000 + 1;

        // The recipe id is level + 10001 for role equipment and level + 20001 for partner
        // equipment. For example, a level 5 role item uses 10006.
        ECsvMakingUse product = LSingleton<MCsv>.Instance.Get<ECsvMakingUse>((uint)produce_id);
        int m_count = product.m_count;
        new CYDATO.FUILabel(mStarupRefreshObj, LSingleton<MCsv>.Instance.Str("starup_cost") + ":", 10101815, new CYDATO.FVector2(-240, -148), UIWidget.Pivot.TopLeft);
        CYDATO.FVector2 p = new CYDATO.FVector2(-167, -146);
        // Star-up materials stay on one row, 150 units apart, and the gold cost follows in the
        // next slot.
        for (int i = 0; i < m_count; i++)
        {
            string m_name = "m" + (i + 1);
            string m_value_name = "m_value" + (i + 1);
            int m = product[m_name].ToInt();
            int m_value = product[m_value_name].ToInt();
            int own_num = LSingleton<CPackage>.Instance.GetItemNum(m);
            int rgbcolor = m_value <= own_num ? 10102315 : 10111310;
            int icon = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)m).icon;

            CYDATO.FUIButton but = CYDATO.FUI.OneSpriteButtonWidthId(mStarupRefreshObj, icon, new CYDATO.FVector4(50, 50, p.X, p.Y));
            but.BoxCollider.size = new Vector3(100, 70, 0);
            but.AddEvent(CYDATO.FEventType.OnPress, new CYDATO.FEventHandle(LSingleton<CTrackItem>.Instance.OnTrackIitemPress), new CTrackItem.TrackArg((uint)m, this, new int[] { (int)mStartIndex, mStartItemIndex }));



            new CYDATO.FUILabel(mStarupRefreshObj, own_num + "/" + m_value, rgbcolor, p + new CYDATO.FVector2(25, 0), UIWidget.Pivot.Center);
            p = p + new CYDATO.FVector2(150, 0);

        }
        // gold
        int res = product.res_value;
        CYDATO.FUI.SpriteWithId(mStarupRefreshObj, 3022, UIWidget.Pivot.Right, new CYDATO.FVector4(35, 35, p.X, p.Y));
        new CYDATO.FUILabel(mStarupRefreshObj, res.ToString(), res <= LSingleton<MRole>.Instance.eEconomy.gold ? 10102315 : 10111310, p + new CYDATO.FVector2(10, 0), UIWidget.Pivot.Center);

        // button
        CYDATO.FUIButton button = new CYDATO.FUIButton(mStarupRefreshObj, 3072, LSingleton<MCsv>.Instance.Str("role_startAdd"), 12101612);
        button.LocalPosition = new Vector3(0, -222);
        button.AddEvent(CYDATO.FEventType.OnClick, new CYDATO.FEventHandle(OnStarup));
    }


    /// <summary>
    /// Builds the star-up tab with three lists (equipped, package, partner), a switch button and a
    /// help panel. The detail panel starts hidden, and StartWithItem runs last.
    /// </summary>
    public void ShowStarup()
    {
        mStarupPanel = new CYDATO.FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.TopLeft), "starupPanel", 5003);
        mStarupPanel.LocalScal = new Vector3(1200, 602, 0);
        mStarupPanel.LocalPosition = new Vector3(0, -50, 0);
        CYDATO.FUISprite ttt = CYDATO.FUISprite.Create(mStarupPanel.GetAnchor(UIWidget.Pivot.TopRight), 5005);
        ttt.LocalScal = new Vector3(mStarupPanel.LocalScal.x - 20, 46);
        ttt.LocalPosition = new Vector3(0, -22, 0);
        CYDATO.FUISprite ttt0 = CYDATO.FUISprite.Create(mStarupPanel.GetAnchor(UIWidget.Pivot.Bottom), 5007);
        ttt0.LocalScal = new Vector3(mStarupPanel.LocalScal.x - 20, 37);
        ttt0.LocalPosition = new Vector3(0, 15);

        mStarupLeftPanel = new CYDATO.FUIPanel(mStarupPanel.GetAnchor(UIWidget.Pivot.TopLeft), "leftPanel", 5004);
        mStarupLeftPanel.LocalScal = new Vector3(654, 539, 0);
        mStarupLeftPanel.LocalPosition = new Vector3(-245, 5);

        CYDATO.FUISprite t1 = CYDATO.FUISprite.Create(mStarupLeftPanel.GetAnchor(UIWidget.Pivot.TopRight), 5006); // 上花纹
        t1.LocalScal = new Vector3(mStarupLeftPanel.LocalScal.x - 20, 15);
        // The detail panel stays hidden until an item is selected or StartWithItem picks one.
        mStarupLeftPanel.Active = false;

        // right 菜单
        CYDATO.FUIPanel mRightPanel = new CYDATO.FUIPanel(mStarupPanel.GetAnchor(UIWidget.Pivot.TopLeft), "menuPanel", 5004);
        mRightPanel.LocalScal = new Vector3(463, 506, 0);
        mRightPanel.LocalPosition = new Vector3(340, -12);

        string[] values = { 
            LSingleton<MCsv>.Instance.Str("yizhuangbei"),
            LSingleton<MCsv>.Instance.Str("wupinlan"),
            LSingleton<MCsv>.Instance.Str("partner1")
        };
        Vector3 pmove = new Vector3(-130, 274);
        for (int i = 0; i < 3; i++)
        {
            mStarupMenus[i] = new CYDATO.FUIButton(mRightPanel.GameObj, 6027, values[i], 11102315);
            mStarupMenus[i].BackSprite.LocalScal = new Vector3(130, 54);
            mStarupMenus[i].AddEvent(CYDATO.FEventType.OnClick, new CYDATO.FEventHandle(OnStarupMenuChange), i);
            mStarupMenus[i].LocalPosition = pmove;
            mStarupGroups[i] = new CYDATO.FUIScrollGroup(mRightPanel.GetAnchor(UIWidget.Pivot.TopLeft), new Vector2(-279, 215),
                 new Vector4(284.1f, -214.9f, 641.4f, 480), new Vector2(5, 5), CYDATO.FUIScrollGroup.STYLE.VERTICLE);
            pmove = pmove + new Vector3(130, 0);
        }
        mStarupMenuIndex = 0;
        mStarupMenus[mStarupMenuIndex].BackSprite.IconId = 3021;

        // The selection and all three list maps are reset before the lists are rebuilt.
        mStarupItem = null;
        mStarupItemIndex = 0;
        mStarupAllItem.Clear();
        mStarupAllItem[0] = new Dictionary<int, object>();
        mStarupAllItem[1] = new Dictionary<int, object>();
        mStarupAllItem[2] = new Dictionary<int, object>();

        mStarupSwitchButton = new CYDATO.FUIButton(mStarupPanel.GameObj, 3224, "", -1);
        mStarupSwitchButton.LocalPosition = new Vector3(-540, -230);
        mStarupSwitchButton.AddEvent(CYDATO.FEventType.OnClick, new CYDATO.FEventHandle(OnStarupSwitch));

        mStarupCommentPanel = new CYDATO.FUIPanel(mStarupPanel.GetAnchor(UIWidget.Pivot.TopLeft), "commentPanel", 5004);
        mStarupCommentPanel.LocalScal = new Vector3(654, 539, 0);
        mStarupCommentPanel.LocalPosition = new Vector3(-245, 5);
        mStarupCommentPanel.Active = false;

        RefreshGroup(mStarupGroups[0], Menu.equipment, new CYDATO.FEventHandle(OnStarupItemSelect), mStarupAllItem[0], Header.starup);
        // The package group is shown while it is filled and hidden right after, in the same call.
        mStarupGroups[1].Active = true;
        RefreshGroup(mStarupGroups[1], Menu.package, new CYDATO.FEventHandle(OnStarupItemSelect), mStarupAllItem[1], Header.starup);
        mStarupGroups[1].Active = false;
        RefreshGroup(mStarupGroups[2], Menu.partner, new CYDATO.FEventHandle(OnStarupItemSelect), mStarupAllItem[2], Header.starup);
        mStarupGroups[2].Active = false;
        // 强化comment
        CYDATO.FUISprite.Create(mStarupCommentPanel.GameObj, 10008, new CYDATO.FVector2(0, 135));
        CYDATO.FUISprite.Create(mStarupCommentPanel.GameObj, 5008, new CYDATO.FVector2(0, 0));
        if (SConfig.IsEN())
        {
            string mstr = LSingleton<MCsv>.Instance.Str("starup_readme_1") + "\n" + LSingleton<MCsv>.Instance.Str("starup_readme_2") + "\n" + LSingleton<MCsv>.Instance.Str("starup_readme_3");
            CYDATO.FUILabel __lb = new CYDATO.FUILabel(mStarupCommentPanel.GameObj, mstr, 10131510, new CYDATO.FVector2(-300, -55), UIWidget.Pivot.Top);
            __lb.MaxWidth = 620;
            __lb.LocalScal = new Vector3(20, 17);
        }
        else
        {
            new CYDATO.FUILabel(mStarupCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("starup_readme_1"), 10131510, new CYDATO.FVector2(-300, -75), UIWidget.Pivot.Center).MaxWidth = 615;
            new CYDATO.FUILabel(mStarupCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("starup_readme_2"), 10131510, new CYDATO.FVector2(-300, -130), UIWidget.Pivot.Center).MaxWidth = 615;
            new CYDATO.FUILabel(mStarupCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("starup_readme_3"), 10131510, new CYDATO.FVector2(-300, -170), UIWidget.Pivot.Center).MaxWidth = 615;
        }
        new CYDATO.FUILabel(mStarupCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("starup_readme_0"), 11111710, new CYDATO.FVector2(0, -25));
        new CYDATO.FUILabel(mStarupCommentPanel.GameObj, LSingleton<MCsv>.Instance.Str("equipment_tips"), 10102010, new CYDATO.FVector2(0, -240));

        StartWithItem(Header.starup);
    }

    public void StarupShowComment()
    {
        mStarupCommentPanel.Active = true;
        mStarupLeftPanel.Active = false;
    }
    #endregion

    #region private field
    private CYDATO.FUIPanel mBasePanel = null;

    /// <summary>
    /// Shared by every tab. It names the visible tab for SelectHeader and the tab for which
    /// StartWithItem selects an item.
    /// </summary>
    public Header mStartIndex = Header.starup;
    /// <summary>
    /// Holds a packageId, a partner slot counted from 1, or 0 for none. Each select handler updates
    /// it, and DoJumpUi and the material tracking arguments carry it.
    /// </summary>
    public int mStartItemIndex = 0;

    /// <summary>
    /// One effect handle per Header value, used and replaced by SpawnFx and released all at once by
    /// BeforeDestoryUI.
    /// </summary>
    private AssetHandler[] mFx = new AssetHandler[6];

    /// <summary>
    /// Six filter names for the stone list. Position n is filter button "n" and matches stones
    /// whose colour is ECsvColor.white + n.
    /// </summary>
    private string[] mProductStoneText = { 
        LSingleton<MCsv>.Instance.Str("stone_1"), 
        LSingleton<MCsv>.Instance.Str("stone_2"), 
        LSingleton<MCsv>.Instance.Str("stone_3"), 
        LSingleton<MCsv>.Instance.Str("stone_4"), 
        LSingleton<MCsv>.Instance.Str("stone_5"),
        LSingleton<MCsv>.Instance.Str("stone_6") };
    #region advance
    private CYDATO.FUIPanel mAdvancePanel = null;     // main panel
    private CYDATO.FUIPanel mAdvanceLeftPanel = null;
    private CYDATO.FUIPanel mAdvanceCommentPanel = null;  // switch panel
    private CYDATO.FUIButton[] mAdvanceMenus = new CYDATO.FUIButton[2];                 // advance menus index
    private CYDATO.FUIScrollGroup[] mAdvanceGroups = new CYDATO.FUIScrollGroup[2];
    private int mAdvanceMenuIndex = 0;                                              // 小菜单
    private GameObject mAdvanceRefreshObj = null;                                    // refresh
    private CYDATO.FUIButton mAdvanceItem = null;                                     // 升级装备
    /// <summary>
    /// Uses the encoded form, the menu value times 100000000 plus the package id; for example,
    /// 100001005 for package item 1005.
    /// </summary>
    private int mAdvanceItemIndex = 0;                                              // its owner & index 
    private CYDATO.FUIButton mAdvanceSwitchButton = null;                             // switch btn
    // items
    private Dictionary<int, Dictionary<int, object>> mAdvanceAllItem = new Dictionary<int, Dictionary<int, object>>();
    #endregion
    #region forge
    private CYDATO.FUIPanel mForgePanel = null;
    private CYDATO.FUIPanel mForgeLeftPanel = null;
    private CYDATO.FUIPanel mForgeCommentPanel = null;
    private CYDATO.FUIButton[] mForgeMenus = new CYDATO.FUIButton[3];
    private CYDATO.FUIScrollGroup[] mForgeGroups = new CYDATO.FUIScrollGroup[3];
    private int mForgeMenuIndex = 0;
    private GameObject mForgeRefreshObj = null;
    private CYDATO.FUIButton mForgeItem = null;
    /// <summary>
    /// Uses the same encoding, and partner entries carry the weapon slot; 0 means nothing selected.
    /// </summary>
    private int mForgeItemIndex = 0;
    private CYDATO.FUIButton mForgeSwitchButton = null;
    // items
    private Dictionary<int, Dictionary<int, object>> mForgeAllItem = new Dictionary<int, Dictionary<int, object>>();

    #endregion

    #region inlay main
    private CYDATO.FUIPanel mInlayPanel = null;
    private CYDATO.FUIPanel mInlayLeftPanel = null;
    #endregion
    #region inlay base
    private int mInlayMenuIndex = 0;
    private CYDATO.FUIButton[] mInlayMenus = new CYDATO.FUIButton[3];
    private CYDATO.FUIScrollGroup[] mInlayGroups = new CYDATO.FUIScrollGroup[3];

    private CYDATO.FUIButton mInlayItem = null;
    /// <summary>
    /// Set by OnInlayItemSelect; 0 means no item, which makes InlayStoneSelector reject every stone
    /// under a specific filter.
    /// </summary>
    private int mInlayItemIndex = 0;
    private CYDATO.FUIButton mInlaySwitchButton = null;

    private CYDATO.FUIPanel mInlayCommentPanel = null;    // base comment
    private GameObject mInlayRefreshObj = null;         // refresh obj
    private GameObject mInlayStoneObj = null;           // stone of add objs
    private CYDATO.FUISprite mInlaySlotSelect = null;         // slot focus
    /// <summary>
    /// The 1-based hole number picked by OnSlotSelect; 0 means no slot is chosen.
    /// </summary>
    private int mInlaySlotIndex = 0;

    // product stone
    private GameObject mInlayPopObj = null;
    private CYDATO.FUILabel mInlayPopLabel1 = null;
    private CYDATO.FUILabel mInlayPopLabel2 = null;
    #endregion 
    #region inlay product
    /// <summary>
    /// -1 shows all stones; 0 to 5 pick a filter position in mProductStoneText.
    /// </summary>
    private int mInlayStoneMenuIndex = 0;
    private CYDATO.FUIButton mInlayStone = null;
    /// <summary>
    /// Encoded index of the chosen stone under Menu.stone; 0 means none.
    /// </summary>
    private int mInlayStoneIndex = 0;
    // item type id
    private int mInlayItemID = 0;
    // items
    private Dictionary<int, Dictionary<int, object>> mInlayAllItem = new Dictionary<int, Dictionary<int, object>>();



    #endregion
    #region refine
    private CYDATO.FUIPanel mRefinePanel = null;
    private CYDATO.FUIPanel mRefineLeftPanel = null;
    private CYDATO.FUIPanel mRefineCommentPanel = null;
    /// <summary>
    /// Sized for three lists, but ShowRefine fills only the first two entries.
    /// </summary>
    private CYDATO.FUIButton[] mRefineMenus = new CYDATO.FUIButton[3];
    private CYDATO.FUIScrollGroup[] mRefineGroups = new CYDATO.FUIScrollGroup[3];
    private int mRefineMenuIndex = 0;
    private GameObject mRefineRefreshObj = null;
    private CYDATO.FUIButton mRefineItem = null;
    private int mRefineItemIndex = 0;
    private CYDATO.FUIButton mRefineSwitchButton = null;
    // items
    private Dictionary<int, Dictionary<int, object>> mRefineAllItem = new Dictionary<int, Dictionary<int, object>>();
    #endregion

    #region starup main
    private CYDATO.FUIPanel mStarupPanel = null;
    private CYDATO.FUIPanel mStarupLeftPanel = null;
    private CYDATO.FUIPanel mStarupCommentPanel = null;
    private CYDATO.FUIButton[] mStarupMenus = new CYDATO.FUIButton[3];
    private CYDATO.FUIScrollGroup[] mStarupGroups = new CYDATO.FUIScrollGroup[3];
    private int mStarupMenuIndex = 0;
    private GameObject mStarupRefreshObj = null;
    private CYDATO.FUIButton mStarupItem = null;
    /// <summary>
    /// Encoded index of the selected star-up item; OnStarup decodes it to choose the owner and the
    /// package id.
    /// </summary>
    private int mStarupItemIndex = 0;
    private CYDATO.FUIButton mStarupSwitchButton = null;

    // items
    private Dictionary<int, Dictionary<int, object>> mStarupAllItem = new Dictionary<int, Dictionary<int, object>>();
    #endregion

    #endregion
}
