/*
 * Builds and drives a fashion screen with a tab bar, a scrolling list for the chosen tab, a middle
 * detail panel, and a left panel holding a rotatable 3D preview and a confirm button. CreateUI
 * lays out the fixed panels and calls MenuChange(0). MenuChange asks a Show* method to rebuild the
 * list and return the id to pre-select, then the matching *Select method highlights that row and
 * calls RefreshMiddle, which draws the details and usually calls RefreshLeft for the preview and
 * confirm button. Per-tab button caches, index fields and mMenu/mChoose carry the selection
 * between calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYDATO;

/// <summary>
/// Each Show* method rebuilds mSuitRoot, RefreshMiddle rebuilds mMiddleObj and RefreshLeft rebuilds
/// mConfirmButton, and each destroys the previous object first, so only one of each exists under
/// mMainPanel at a time.
/// </summary>
public class UISuit : LSingleton<UISuit> {
    /// <summary>
    /// SUIT to WEAPON have the values 0 to 3, so DressSelect can cast the last digit of a fashion
    /// id (1, 2 or 3) straight to DRESS, HEAD or WEAPON; End only gives the count.
    /// </summary>
    public enum Menu : int {
        SUIT,
        DRESS,
        HEAD,
        WEAPON,
        FX,
        MODEL,
        End,
    }

    /// <summary>
    /// Ids of the default rows in the head and weapon lists. They equal the part digit, so a
    /// default row id also decodes to the right tab in DressSelect, and OnConfirm and RefreshLeft
    /// treat these two ids as a reset of that part rather than as an item id.
    /// </summary>
    public enum DefaultFashion : int {
        HEAD =2,
        WEAPON=3,
    }

    //  基础面板
    private FUIPanel                                mBasePanel          = null;
    //  主界面面板
    private FUIPanel                                mMainPanel          = null;
    //  左窗口
    private FUIPanel                                mLeftPanel          = null;
    //  游侠菜单栏对象
    private GameObject                              mSuitMenuObj        = null;
    //  确认按钮
    private FUIButton                               mConfirmButton      = null;
    //  菜单栏    
    private FUIButton[]                             mSuitMenu           = new FUIButton[(int)(Menu.End)];
    //  景象选择根节点
    private GameObject                              mSuitRoot           = null;
    //  部位选择缓存
    private Dictionary<uint, FUIButton>             mSuitCacheButton    = new Dictionary<uint, FUIButton>();
    //  部位选择索引
    private uint                                    mSuitSelectIndex    = 0;
    //  服饰选择缓存
    private Dictionary<uint, FUIButton>             mDressCacheButton   = new Dictionary<uint, FUIButton>();
    //  服饰选择索引
    private uint                                    mDressSelectIndex   = 0;
    //  内功心法选择缓存
    private Dictionary<uint, FUIButton>             mFxCacheButton      = new Dictionary<uint, FUIButton>();
    //  内功心法索引
    private uint                                    mFxSelectIndex      = 0;
    /// <summary>
    /// Row cache of the model tab, keyed by partner model id; the default model row and the avatar
    /// rows from ShowModel share this map.
    /// </summary>
    private Dictionary<uint,FUIButton>              mModelCacheButton   = new Dictionary<uint, FUIButton>();
    /// <summary>
    /// Model id whose row is highlighted; it stays 0 until a model is first selected.
    /// </summary>
    private uint                                    mModelSelectIndex   = 0;
    //  中间框
    private GameObject                              mMiddleObj          = null;
    //  fx button
    private FUIButton[]                             mFxButton           = null;
    /// <summary>
    /// Slot (0 to 3) of the star icon currently enlarged in the FX middle panel, or -1 when there
    /// is none; RefreshFxMiddle resets it each time the icons are recreated.
    /// </summary>
    private int                                     mPrevFxIndex        = -1;
    //  显示的菜单栏
    private List<KeyValuePair<string,Menu>>         mShowMenus          = null;
    //  菜单选择时用
    private int                                     mMenu               = 0;
    /// <summary>
    /// Last id selected on the current tab, so Refresh can rebuild the same tab with the same item
    /// selected.
    /// </summary>
    private uint                                    mChoose             = 0;
    //  预览模型
    private EActor                                  mPreviewActor       = null;
    /// <summary>
    /// Partner preview, shown only on the MODEL tab. RefreshLeft despawns it whenever another tab
    /// refreshes, and while it is shown the player preview is despawned.
    /// </summary>
    private EActor                                  mPreviewPartnerActor = null;   
    //  模型在UI中的位置
    private Vector2                                 UIPos               = new Vector2(0f,-230f);
    /// <summary>
    /// Drops the panel references and per-tab selection state, including mShowMenus, so the next
    /// CreateUI rebuilds the tab list and checks the official-build flag and the partner unlock
    /// again. No GameObjects are destroyed and no preview actors are despawned here; DestoryUI does
    /// the despawning.
    /// </summary>
    public void OnDestory() {
        mBasePanel = null;
        mMainPanel = null;          
        mLeftPanel = null;
        mSuitMenuObj = null;
        mConfirmButton = null;
        mSuitMenu = null;
        mSuitRoot = null;
        mSuitCacheButton.Clear();
        mSuitSelectIndex = 0;
        mDressCacheButton.Clear();
        mDressSelectIndex = 0;
        mFxCacheButton.Clear();
        mFxSelectIndex = 0;
        mMiddleObj = null;
        mFxButton = null;
        mPrevFxIndex = -1;
        mShowMenus = null;
    }
    /// <summary>
    /// Builds the whole screen under parent and returns its root. An earlier base panel is
    /// destroyed first, so a second call leaves one screen; the list, the middle panel, the confirm
    /// button and the preview are filled in by the first MenuChange(0).
    /// </summary>
    public GameObject CreateUI( GameObject parent ) {
        // The tab list is built once and reused until OnDestory clears it. Its order fixes the tab
        // indexes used by MenuChange, by mMenu and by the callback argument of each tab button.
        if( mShowMenus == null ) {
            mShowMenus = new List<KeyValuePair<string, Menu>>();
            mShowMenus.Add(new KeyValuePair<string,Menu>(LSingleton<MCsv>.Instance.Str("SuitText16"),Menu.SUIT));
            // DRESS is added only when SConfig.IsOfficial is true, so on other builds index 1 is
            // HEAD. Tabs must therefore be looked up through mShowMenus rather than by casting an
            // index to Menu.
            if(SConfig.IsOfficial ==true)
            {
                mShowMenus.Add(new KeyValuePair<string,Menu>(LSingleton<MCsv>.Instance.Str("SuitText17"),Menu.DRESS));
            }
            mShowMenus.Add(new KeyValuePair<string,Menu>(LSingleton<MCsv>.Instance.Str("SuitText18"),Menu.HEAD));
            mShowMenus.Add(new KeyValuePair<string,Menu>(LSingleton<MCsv>.Instance.Str("SuitText26"),Menu.WEAPON));
            mShowMenus.Add(new KeyValuePair<string,Menu>(LSingleton<MCsv>.Instance.Str("SuitText19"),Menu.FX));
            // MODEL is appended last, and only once the partner function is open.
            if( LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Partner) ) {
                mShowMenus.Add(new KeyValuePair<string, Menu>(LSingleton<MCsv>.Instance.Str("partner_table_1"), Menu.MODEL));
            }
        }
        // Casting to UnityEngine.Object makes the null test use Unity's overloaded equality, which
        // also treats an already destroyed GameObject as null.
        if( mBasePanel != null && (UnityEngine.Object)mBasePanel.GameObj != null ) {
            GameObject.DestroyImmediate(mBasePanel.GameObj);
        }
        mBasePanel = FUI.NoSpritePanel(parent, "suit pan", new FVector4(1280f, 720f, 640f, -356f));
        mMainPanel = new FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.TopLeft), "main", 5003);
        mMainPanel.LocalScal = new Vector3(1250,602,0);
        mMainPanel.LocalPosition = new Vector3(0,-50,0);

        // The header and footer strips are 20 narrower than mMainPanel and take its LocalScal.x,
        // so 1250 - 20 = 1230.
        FUISprite tmpSprite = FUISprite.Create(mMainPanel.GetAnchor(UIWidget.Pivot.TopRight),5005);
        tmpSprite.LocalScal = new Vector3(mMainPanel.LocalScal.x-20f,46f);
        tmpSprite.LocalPosition = new Vector3(0,-22,0);

        tmpSprite = FUISprite.Create(mMainPanel.GetAnchor(UIWidget.Pivot.Bottom),5007);
        tmpSprite.LocalScal = new Vector3(mMainPanel.LocalScal.x-20f,37f);
        tmpSprite.LocalPosition = new Vector3(0,15);
        //  左窗口
        mLeftPanel = new FUIPanel(mMainPanel.GameObj,"left",9053);
        mLeftPanel.LocalPosition = new Vector3(-462f,101f);
        mLeftPanel.LocalScal = new Vector3(360f,465f);
        mLeftPanel.Sprite.LocalPosition = new Vector3(0f,-40f);
        // The collider lets the left panel receive drag events, and OnDarg turns a horizontal drag
        // into rotation of the player preview.
        mLeftPanel.AddCollider();
        mLeftPanel.AddEvent(FEventType.OnDrag,OnDarg);
        // The attribute button opens the UISuitAttrTips tip through OnDetail.
        FUIButton button = new FUIButton(mLeftPanel.GameObj, 3072, LSingleton<MCsv>.Instance.Str("attribute"), 11102315);
        button.LocalPosition = new Vector3(-80,-310f);
        button.BackSprite.LocalScal = new Vector3(130f, 68f);
        button.AddEvent(FEventType.OnPress, OnDetail);

        // The old tab bar is destroyed before it is rebuilt, so tab buttons do not pile up when
        // CreateUI runs again.
        if( mSuitMenuObj != null ) {
            GameObject.DestroyImmediate(mSuitMenuObj);
        }
        string[] tmpStr = new string[mShowMenus.Count];
        for (int i = 0; i < mShowMenus.Count; i++ ) {
            tmpStr[i] = mShowMenus[i].Key;
        }
        // mSuitMenu is sized to the number of visible tabs, not to Menu.End, because CreateMenu
        // fills it by index and MenuChange loops over its whole length.
        mSuitMenu = new FUIButton[tmpStr.Length];
        mSuitMenuObj = CreateMenu(mMainPanel.GameObj, new Vector3(0,0), tmpStr);

        // Index 0 is always SUIT, since it is added first, and this call builds the list, the
        // middle panel and the preview for the first time.
        MenuChange(0);
        return mBasePanel.GameObj;
    }

    /// <summary>
    /// Creates one button per label in a column that starts at pos and moves down 68 each time, so
    /// the third tab sits at y = pos.y - 136. Each button carries its own index as callback
    /// argument, which OnMenuChange reads; the highlight sprite starts hidden and MenuChange shows
    /// it.
    /// </summary>
    private GameObject CreateMenu(GameObject parent,Vector3 pos,string[] texts) {
        GameObject menu = CYDATO.FUITool.AddEmptyObject(parent, "menu");
        menu.transform.localPosition = new Vector3(552,240f);
        for( int i = 0; i < texts.Length; ++i ) {
            mSuitMenu[i] = new CYDATO.FUIButton(menu, 3218, 3217, texts[i], 11102315);
            mSuitMenu[i].LocalPosition = pos;
            mSuitMenu[i].BackSprite.LocalScal = new Vector3(114f, 68f);
            mSuitMenu[i].MiddleSprite.LocalScal = new Vector3(114f, 68f);
            mSuitMenu[i].AddEvent(CYDATO.FEventType.OnPress, OnMenuChange,i);
            mSuitMenu[i].MiddleSprite.Active = false;
            pos = new Vector3(pos.x,pos.y-68f);
        }
        return menu;
    }
    //  菜单改变事件
    private void OnMenuChange(object obj , object args ,object backargs ){
        // Press callbacks pass a bool in backargs, and only the true call switches tabs; the false
        // call is ignored.
        if (!(bool)backargs){ 
            return;
        }
        // args is the tab index bound to the button in CreateMenu.
        int index = (int)args;
        MenuChange(index);
    }
    //  菜单改变
    public void MenuChange( int index ,uint choose=0) {
        // Returns at once when the screen is not built or has been destroyed, so Refresh and
        // outside callers can call this at any time.
        if( mBasePanel == null || mBasePanel.GameObj == null ) {
            return;
        }
        // All tab highlights are cleared before the chosen one is lit, so exactly one tab shows as
        // selected.
        for( int i = 0; i < mSuitMenu.Length;++i) {
            mSuitMenu[i].MiddleSprite.Active = false;
        }
        mSuitMenu[index].MiddleSprite.Active = true;
        uint defaultId = 0;
        // index is a position in mShowMenus; the Menu value stored there picks which list to
        // build.
        KeyValuePair<string, Menu> obj = mShowMenus[index];
        switch (obj.Value)
        {
            // SUIT and FX ignore choose and always pre-select what their Show* method returns.
            case Menu.SUIT: {
                    defaultId = ShowSuitList();
                    SuitSelect(defaultId);
                }
                break;
            case Menu.DRESS:
                {
                    // 0x1f is the high mask 31 that ShowDressList compares against id / 1000000 -
                    // 1100, and 1 is the part digit of DRESS. A non-zero choose, as passed by
                    // Refresh, replaces the list's default row.
                    defaultId = ShowDressList(0x1f, 1);
                    if (choose != 0)
                        defaultId = choose;
                    DressSelect(defaultId);
                }
                break;
            case Menu.HEAD:
                {
                    // The HEAD and WEAPON lists get a default row (showDefault true) whose id is
                    // the part digit, 2 or 3.
                    defaultId = ShowDressList(0x1f, 2,true);
                    if (choose != 0)
                        defaultId = choose;
                    DressSelect(defaultId);
                }
                break;
            case Menu.WEAPON:
                {
                    defaultId = ShowDressList(0x1f, 3,true);
                    if (choose != 0)
                        defaultId = choose;
                    DressSelect(defaultId);
                }
                break;
            case Menu.FX:
                {
                    defaultId = ShowFxList();
                    FxSelect(defaultId);
                }
                break;
            case Menu.MODEL:
                {
                    defaultId = ShowModel();
                    if (choose != 0)
                        defaultId = choose;
                    ModelSelect(defaultId);
                }
                break;
            // An unknown tab value returns before mChoose and mMenu are written, so the previous
            // tab and choice are kept.
            default:
                return;
        }
        // Stores the tab and the selected id for Refresh. DressSelect and ModelSelect have already
        // written the same id to mChoose; for SUIT and FX it is set only here.
        mChoose = defaultId;
        mMenu = index;
    }
    /// <summary>
    /// Rebuilds the current tab and reselects mChoose. For DRESS, HEAD, WEAPON and MODEL the stored
    /// id wins over the list default, while SUIT and FX compute their default again.
    /// </summary>
    public void Refresh() {
        if (mBasePanel == null || mBasePanel.GameObj == null)
            return;
        MenuChange(mMenu, mChoose);
    }
    #region 部位显示相关
    //  显示景象列表
    private uint ShowSuitList() {
        // The selection is reset before the rebuild, so the first OnSuitSelect on the new list has
        // no earlier row to un-highlight.
        mSuitSelectIndex = 0;
        // All list tabs share mSuitRoot, so destroying it removes whichever list was shown before.
        if( mSuitRoot != null ) {
            GameObject.DestroyImmediate(mSuitRoot);
        }
        mSuitRoot = CYDATO.FUITool.AddEmptyObject(mMainPanel.GameObj, "suit");
        mSuitRoot.transform.localPosition = new Vector3(333f,10f);
        FUIPanel panel = new CYDATO.FUIPanel(mSuitRoot, "suitPanel", 5004);
        panel.LocalScal = new Vector3(330f, 545f);
        CYDATO.FUIScrollGroup scroll = new CYDATO.FUIScrollGroup(panel.GameObj, new Vector2(-150f, 286f), new Vector4(150,-246.5f,320,480),new Vector2(5,5) , CYDATO.FUIScrollGroup.STYLE.VERTICLE);

        // Sorting needs a list, so the suit details are copied out first and mSuitDetail itself is
        // not reordered.
        List<MSuit.Suit> list = new List<MSuit.Suit>();
        list.AddRange(LSingleton<MSuit>.Instance.mSuitDetail.Values);
        //  已集齐的排在前面，其次按id排序
        list.Sort((MSuit.Suit s1, MSuit.Suit s2) => {
            // finish is 0 for a complete suit and 1 otherwise, so complete suits sort first. For
            // example, 110003 at 3/3 comes before 110001 at 1/3, and ties fall back to ascending
            // id.
            int finish1 = s1.fetchNum == s1.totalNum ? 0 : 1;
            int finish2 = s2.fetchNum == s2.totalNum ? 0 : 1;
            if (finish1 != finish2)
                return finish1 < finish2 ? -1 : 1;
            return s1.id.CompareTo(s2.id);
        });
        uint defaultId = 0;

        // The suit cache is rebuilt along with the rows, so entries from the previous list are
        // dropped.
        mSuitCacheButton.Clear();
        // Rows start at y = -58 and step down by 61, so the third row kept sits at -58 - 122 =
        // -180.
        float tmpY = -58f;
        for( int i = 0; i < list.Count; ++i ) {
            uint id = list[i].id;
            //  法宝系列
            if( (uint)(id / 100000) == 2 ) {
                continue;
            }
            // Keeps only suits whose ten-thousands digit equals the role's career. For id 112345,
            // 112345 - 100000 = 12345 and 12345 / 10000 = 1, so it shows only for career 1.
            if( (id - ((uint)(id / 100000))*100000) / 10000 != (uint)LSingleton<MRole>.Instance.eRole.career ) {
                continue;
            }
            FUIButton button = new CYDATO.FUIButton(scroll.GameObj, 5008, 10042, "", -1);
            button.BackSprite.LocalScal = new Vector3(325f, 7f);
            button.BackSprite.LocalPosition = new Vector3(0,-30f);
            button.MiddleSprite.LocalScal = new Vector3(310f, 55f);
            button.MiddleSprite.Active = false;
            button.LocalPosition = new Vector3(150f, tmpY);

            // Reads the same suit again from mSuitDetail by its id.
            MSuit.Suit suit = LSingleton<MSuit>.Instance.mSuitDetail[id];
            // A complete suit shows its name, in green when it is the suit in use; an incomplete
            // one shows its name and a red fetched/total count such as 2/5.
            if( suit.fetchNum == suit.totalNum ) {
                if( LSingleton<MSuit>.Instance.mSuitId == id ) {
                    new CYDATO.FUILabel(button.GameObj, string.Format("[00ff00]{0}[-]", list[i].name), 10102315, new CYDATO.FVector2(-135f, 0f), UIWidget.Pivot.Center);
                } else {
                    new CYDATO.FUILabel(button.GameObj, list[i].name, 10102315, new CYDATO.FVector2(-135f, 0f), UIWidget.Pivot.Center);
                }
                
            } else {
                new CYDATO.FUILabel(button.GameObj, list[i].name, 10102015, new CYDATO.FVector2(-135f, 0f), UIWidget.Pivot.Center);
                new CYDATO.FUILabel(button.GameObj, string.Format("[ff0000]{0}[-]", list[i].fetchNum) + "/" + list[i].totalNum, 10102315, new CYDATO.FVector2(125f, 0f), UIWidget.Pivot.TopLeft);
            }
            // The suit in use gets sprite 3138 and becomes the default selection, overwriting the
            // first-row default set earlier.
            if( LSingleton<MSuit>.Instance.mSuitId == id ) {
                CYDATO.FUISprite.Create(button.GameObj, 3138, new CYDATO.FVector2(128f, 0f), UIWidget.Pivot.TopLeft);
                defaultId = id;
            }
            // Otherwise the first row kept is the default, and when no row passes the filters the
            // method returns 0.
            if( defaultId == 0 ) {
                defaultId = (uint)id;
            }
            button.AddCollider();
            // The suit id is both the click argument and the cache key, which links OnSuitSelect
            // back to this row.
            button.AddEvent(CYDATO.FEventType.OnClick, OnSuitSelect, id);
            scroll.AddObject(button.GameObj);
            mSuitCacheButton[id] = button;
            tmpY -= 61f;
        }
        return defaultId;
    }
    /// <summary>
    /// Click handler for a suit row. It ignores a click on the row already selected, hides the
    /// highlight of the previous row (0 means none) and then selects the new one.
    /// </summary>
    public void OnSuitSelect(object obj , object args,object backargs) {
        uint id = (uint)args;
        if( mSuitSelectIndex == id ) {
            return;
        }
        if( mSuitSelectIndex != 0 ) {
            FUIButton prevButton = mSuitCacheButton[mSuitSelectIndex];
            prevButton.MiddleSprite.Active = false;
        }
        SuitSelect(id);
    }
    /// <summary>
    /// Highlights the row for suitid and redraws the middle and left panels for it. suitid must be
    /// a key of mSuitCacheButton, which holds only the rows built by the last ShowSuitList.
    /// </summary>
    public void SuitSelect( uint suitid ) {
        FUIButton curButton = mSuitCacheButton[suitid];
        curButton.MiddleSprite.Active = true;
        mSuitSelectIndex = suitid;
        RefreshMiddle(Menu.SUIT, suitid);
    }
    //  显示服饰列表
    private uint ShowDressList( int highMask, int lowMask ,bool showDefault=false) {
        // Builds a list of avatar rows filtered by high mask, part digit and career, optionally
        // led by a default row, and returns the id to pre-select.
        if( mSuitRoot != null ) {
            GameObject.DestroyImmediate(mSuitRoot);
        }
        mSuitRoot = CYDATO.FUITool.AddEmptyObject(mMainPanel.GameObj, "suit");
        mSuitRoot.transform.localPosition = new Vector3(333f, 10f);
        FUIPanel panel = new CYDATO.FUIPanel(mSuitRoot, "dress", 5004);
        panel.LocalScal = new Vector3(330f, 545f);
        CYDATO.FUIScrollGroup scroll = new CYDATO.FUIScrollGroup(panel.GameObj, new Vector2(-150f, 286f), new Vector4(150, -246.5f, 320, 480), new Vector2(5, 5), CYDATO.FUIScrollGroup.STYLE.VERTICLE);
        uint defaultId = 0;
        mSuitCacheButton.Clear();
        float tmpY = -58f;
        //  增加一个默认项
        if (showDefault){
            FUIButton button = new CYDATO.FUIButton(scroll.GameObj, 5008, 10042, "", -1);
            button.BackSprite.LocalScal = new Vector3(325f, 7f);
            button.BackSprite.LocalPosition = new Vector3(0, -30f);
            button.MiddleSprite.LocalScal = new Vector3(310f, 55f);
            button.MiddleSprite.Active = false;
            button.LocalPosition = new Vector3(150f, tmpY);
            string str = LSingleton<MCsv>.Instance.Str("str_default");
            new CYDATO.FUILabel(button.GameObj, str, 10102315, new CYDATO.FVector2(-135f, 0f), UIWidget.Pivot.Center);
            // The default row gets sprite 3138 when nothing is worn on this part, meaning mPuton
            // has no entry or holds item 0.
            uint itemid = 0;
            LSingleton<MFashion>.Instance.mPuton.TryGetValue((MFashion.Part)lowMask, out itemid);
            if (itemid == 0)
            {
                CYDATO.FUISprite.Create(button.GameObj, 3138, new CYDATO.FVector2(128f, 0f), UIWidget.Pivot.TopLeft);
            }
            button.AddCollider();
            // The default row's click argument and cache key are lowMask itself, 2 or 3, matching
            // DefaultFashion.
            button.AddEvent(CYDATO.FEventType.OnClick, OnDressSelect, (uint)lowMask);
            scroll.AddObject(button.GameObj);
            mDressCacheButton[(uint)lowMask] = button;
            tmpY -= 61f;
        }
        uint chooseitemid =0;
        // Walks every avatar row, and rows are added to the list in the order the dictionary
        // enumerates them.
        Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvAvatar>();
        foreach(ECsvBase ecsv in dict.Values ) {
            // Keeps ids whose part above the last six digits equals 1100 + highMask; with highMask
            // 31 that is 1131, for example 1131200002 / 1000000 = 1131.
            if( (int)(ecsv.id / 1000000 - 1100) != highMask ) {
                continue;
            }
            // The last decimal digit is the part: 1131200002 ends in 2, so it appears only in the
            // HEAD list.
            int curlowMask = (int)(ecsv.id - ecsv.id / 10 * 10);
            if( curlowMask != lowMask ) {
                continue;
            }
            // id / 100000 - 11310 gives a set of class bits. For 1131200002, 11312 - 11310 = 2, so
            // the row shows only when the career has bit 2 set.
            int classMask = (int)(ecsv.id / 100000 - 11310);
            if ((classMask & (int)LSingleton<MRole>.Instance.eActor.career) == 0)
            {
                continue;
            }
            // The item name is read from the item table under the same id as the avatar row.
            ECsvItem sInfo = LSingleton<MCsv>.Instance.Get<ECsvItem>(ecsv.id);
            FUIButton button = new CYDATO.FUIButton(scroll.GameObj, 5008, 10042, "", -1);
            button.BackSprite.LocalScal = new Vector3(325f, 7f);
            button.BackSprite.LocalPosition = new Vector3(0, -30f);
            button.MiddleSprite.LocalScal = new Vector3(310f, 55f);
            button.MiddleSprite.Active = false;
            button.LocalPosition = new Vector3(150f, tmpY);
            string itemStr="";
            //  如果没有就变灰
            if (!LSingleton<MFashion>.Instance.mPackage.ContainsKey(ecsv.id))
            {
                // Items missing from the fashion package get a grey colour tag.
                itemStr = string.Format("[9b816b]{0}[-]", sInfo.name);
            }
            else
            {
                itemStr = sInfo.name;
                //  如果该装备是穿上的，那么特殊显示
                uint part = ecsv.id - ((ecsv.id / 10) * 10);
                // The item worn on this part is shown in green with sprite 3138. It becomes both
                // the default and chooseitemid, replacing any first-row default.
                if( LSingleton<MFashion>.Instance.mPuton.ContainsKey((MFashion.Part)part)) {
                    if( LSingleton<MFashion>.Instance.mPuton[(MFashion.Part)part] == ecsv.id) {
                        itemStr = string.Format("[00ff00]{0}[-]", sInfo.name);
                        CYDATO.FUISprite.Create(button.GameObj, 3138, new CYDATO.FVector2(128f, 0f), UIWidget.Pivot.TopLeft);
                        defaultId = ecsv.id;
                        chooseitemid = defaultId;
                    }
                }
            }
            new CYDATO.FUILabel(button.GameObj, itemStr, 10102315, new CYDATO.FVector2(-135f, 0f), UIWidget.Pivot.Center);
            // While no worn item has been found, the first row listed is the default.
            if( defaultId == 0 ) {
                defaultId = ecsv.id;
            }
            button.AddCollider();
            button.AddEvent(CYDATO.FEventType.OnClick, OnDressSelect, ecsv.id);
            scroll.AddObject(button.GameObj);
            mDressCacheButton[ecsv.id] = button;
            tmpY -= 61f;
        }
        // With a default row and nothing worn, the default row (id lowMask) is pre-selected.
        // Otherwise the result is the worn item, else the first row, or 0 for an empty list.
        if (showDefault &&chooseitemid==0)
            return (uint)lowMask;
        else
            return defaultId;
    }
    /// <summary>
    /// Click handler for dress, head and weapon rows. It follows the same pattern as OnSuitSelect,
    /// using mDressSelectIndex and mDressCacheButton.
    /// </summary>
    public void OnDressSelect( object obj , object args,object backargs ) {
        uint id = (uint)args;
        if( mDressSelectIndex == id ) {
            return;
        }
        if( mDressSelectIndex != 0 ) {
            FUIButton prevButton = mDressCacheButton[mDressSelectIndex];
            prevButton.MiddleSprite.Active = false;
        }
        DressSelect(id);
    }
    /// <summary>
    /// Highlights the row, records it in mChoose and derives the tab from the last digit:
    /// 1131200002 gives 2, which is HEAD, and default row 3 gives WEAPON.
    /// </summary>
    public void DressSelect( uint id ) {
        FUIButton curButton = mDressCacheButton[id];
        curButton.MiddleSprite.Active = true;
        mDressSelectIndex = id;
        mChoose = id;
        uint mask = id - (id / 10) * 10;
        RefreshMiddle((Menu)mask, id);
        
    }

    //  显示内功心法列表
    private uint ShowFxList() {
        // Builds the FX list from two fixed entries, ids 0 and 1, labelled from SuitText12 and
        // SuitText13, and returns 0.
        if( mSuitRoot != null ) {
            GameObject.DestroyImmediate(mSuitRoot);
        }
        mSuitRoot = CYDATO.FUITool.AddEmptyObject(mMainPanel.GameObj, "suit");
        mSuitRoot.transform.localPosition = new Vector3(333f, 10f);
        FUIPanel panel = new CYDATO.FUIPanel(mSuitRoot, "dress", 5004);
        panel.LocalScal = new Vector3(330f, 545f);
        CYDATO.FUIScrollGroup scroll = new CYDATO.FUIScrollGroup(panel.GameObj, new Vector2(-150f, 286f),new Vector4(150,-246.5f,320,480) ,new Vector2(5, 5), CYDATO.FUIScrollGroup.STYLE.VERTICLE);
        CYDATO.FUIButton defaultButton = null;
        uint defaultId = 0;
        mSuitCacheButton.Clear();

        float tmpY = -58f;
        string[] tmpStr = {LSingleton<MCsv>.Instance.Str("SuitText12"),LSingleton<MCsv>.Instance.Str("SuitText13")};
        // The loop index is the row id. RefreshFxMiddle uses the same id to index its two-entry
        // label arrays, so only 0 and 1 are valid.
        for( uint i = 0; i < tmpStr.Length; ++i ) {
            FUIButton button = new CYDATO.FUIButton(scroll.GameObj, 5008, 10042, "", -1);
            button.BackSprite.LocalScal = new Vector3(325f, 7f);
            button.BackSprite.LocalPosition = new Vector3(0, -30f);
            button.MiddleSprite.LocalScal = new Vector3(310f, 55f);
            button.MiddleSprite.Active = false;
            button.LocalPosition = new Vector3(150f, tmpY);
            new CYDATO.FUILabel(button.GameObj, tmpStr[i], 10102315, new CYDATO.FVector2(-135f, 0f), UIWidget.Pivot.Center);
            // defaultButton only marks the first pass, so the default id is always 0.
            if( defaultButton == null ) {
                defaultButton = button;
                defaultId = i;
            }
            button.AddCollider();
            button.AddEvent(CYDATO.FEventType.OnClick, OnFxSelect, i);
            scroll.AddObject(button.GameObj);
            // FX rows are cached by id; since the ids are always 0 and 1, each rebuild overwrites
            // both keys.
            mFxCacheButton[i] = button;
            tmpY -= 61f;
        }
        return defaultId;
    }
    /// <summary>
    /// This handler has no 0 check because 0 is a real FX id, so the previous row is looked up
    /// straight from mFxSelectIndex.
    /// </summary>
    public void OnFxSelect( object obj , object args ,object backargs ) {
        uint id = (uint)args;
        if( mFxSelectIndex == id ) {
            return;
        }
        FUIButton prevButton = mFxCacheButton[mFxSelectIndex];
        prevButton.MiddleSprite.Active = false;
        FxSelect(id);
    }
    /// <summary>
    /// Highlights the FX row, stores it and redraws the middle panel, which in turn selects star
    /// slot 0.
    /// </summary>
    public void FxSelect( uint id ) {
        FUIButton curButton = mFxCacheButton[id];
        curButton.MiddleSprite.Active = true;
        mFxSelectIndex = id;
        RefreshMiddle(Menu.FX, id);
    }
    //  模型选择
    public uint ShowModel()
    {
        // Builds the partner model list: a default row for ePartner.defaultModel, then one row for
        // each avatar id from 200 to 220 that exists in the table. It returns the model to
        // pre-select.
        if (mSuitRoot != null)
        {
            GameObject.DestroyImmediate(mSuitRoot);
        }
        mSuitRoot = CYDATO.FUITool.AddEmptyObject(mMainPanel.GameObj, "suit");
        mSuitRoot.transform.localPosition = new Vector3(333f, 10f);
        FUIPanel panel = new CYDATO.FUIPanel(mSuitRoot, "dress", 5004);
        panel.LocalScal = new Vector3(330f, 545f);
        CYDATO.FUIScrollGroup scroll = new CYDATO.FUIScrollGroup(panel.GameObj, new Vector2(-150f, 286f), new Vector4(150, -246.5f, 320, 480), new Vector2(5, 5), CYDATO.FUIScrollGroup.STYLE.VERTICLE);
        //  首先添加一个默认项
        uint defaultId = LSingleton<MRole>.Instance.ePartner.defaultModel;
        // The model cache is cleared together with the list, and rows are keyed by model id.
        mModelCacheButton.Clear();
        float tmpY = -58f;
        FUIButton button = new CYDATO.FUIButton(scroll.GameObj, 5008, 10042, "", -1);
        button.BackSprite.LocalScal = new Vector3(325f, 7f);
        button.BackSprite.LocalPosition = new Vector3(0, -30f);
        button.MiddleSprite.LocalScal = new Vector3(310f, 55f);
        button.MiddleSprite.Active = false;
        button.LocalPosition = new Vector3(150f, tmpY);
        new CYDATO.FUILabel(button.GameObj, LSingleton<MCsv>.Instance.Str("str_default"), 10102315, new CYDATO.FVector2(-135f, 0f), UIWidget.Pivot.Center);
        button.AddCollider();
        button.AddEvent(CYDATO.FEventType.OnClick, OnModelSelect, LSingleton<MRole>.Instance.ePartner.defaultModel);
        scroll.AddObject(button.GameObj);
        mModelCacheButton[LSingleton<MRole>.Instance.ePartner.defaultModel] = button;
        tmpY -= 61f;
        // When the partner uses its default model, the default row gets sprite 3138 and is
        // pre-selected; otherwise selectModel is the starting default.
        if(LSingleton<MRole>.Instance.ePartner.selectModel == LSingleton<MRole>.Instance.ePartner.defaultModel )
        {
            defaultId = LSingleton<MRole>.Instance.ePartner.defaultModel;
            CYDATO.FUISprite.Create(button.GameObj, 3138, new CYDATO.FVector2(128f, 0f), UIWidget.Pivot.TopLeft);
        }
        else
        {
            defaultId = LSingleton<MRole>.Instance.ePartner.selectModel;
        }

        uint start = 200;

        // Probes the 21 ids from 200 to 220, skipping missing ones so gaps in the table leave no
        // empty rows.
        while( start <= 220 ) {
            ECsvActorAvatar avatar;
            if( !LSingleton<MCsv>.Instance.TryGetValue(start, out avatar) ) {
                ++start;
                continue;
            }
            button = new CYDATO.FUIButton(scroll.GameObj, 5008, 10042, "", -1);
            button.BackSprite.LocalScal = new Vector3(325f, 7f);
            button.BackSprite.LocalPosition = new Vector3(0, -30f);
            button.MiddleSprite.LocalScal = new Vector3(310f, 55f);
            button.MiddleSprite.Active = false;
            button.LocalPosition = new Vector3(150f, tmpY);
            string itemStr = "";
            // Models that are not a value in item2model get the grey tag. Obtained ones are
            // wrapped in another tag, and the one in use is green with sprite 3138.
            if(LSingleton<MRole>.Instance.ePartner.item2model.ContainsValue(avatar.id) == false)
            {
                itemStr = string.Format("[9b816b]{0}[-]", avatar.title);
            }
            else
            {
                itemStr = string.Format("[10102315]{0}[-]", avatar.title);
                if (LSingleton<MRole>.Instance.ePartner.selectModel == avatar.id)
                {
                    itemStr = string.Format("[00ff00]{0}[-]", avatar.title);
                    CYDATO.FUISprite.Create(button.GameObj, 3138, new CYDATO.FVector2(128f, 0f), UIWidget.Pivot.TopLeft);
                    // The model in use sets the returned default id.
                    defaultId = avatar.id;
                }
            }
            new CYDATO.FUILabel(button.GameObj,itemStr, 10102315, new CYDATO.FVector2(-135f, 0f), UIWidget.Pivot.Center);
            button.AddCollider();
            button.AddEvent(CYDATO.FEventType.OnClick, OnModelSelect, avatar.id);
            scroll.AddObject(button.GameObj);
            mModelCacheButton[avatar.id] = button;
            tmpY -= 61f;
            ++start;
        }
        return defaultId;
    }
    /// <summary>
    /// Click handler for model rows. The previous row is looked up by mModelSelectIndex, which must
    /// already be a key of mModelCacheButton.
    /// </summary>
    public void OnModelSelect(object obj , object args,object backargs) {
        uint id = (uint)args;
        if (mModelSelectIndex == id)
        {
            return;
        }
        FUIButton prevButton = mModelCacheButton[mModelSelectIndex];
        prevButton.MiddleSprite.Active = false;
        ModelSelect(id);
    }
    /// <summary>
    /// Highlights the model row, stores it in mChoose and redraws the middle and left panels for
    /// the MODEL tab.
    /// </summary>
    public void ModelSelect(uint id)
    {
        FUIButton curButton = mModelCacheButton[id];
        curButton.MiddleSprite.Active = true;
        mModelSelectIndex = id;
        mChoose = id;
        RefreshMiddle(Menu.MODEL, id);
    }
    /// <summary>
    /// Drag handler on the left panel. It turns the player preview about its up axis by -delta.x
    /// degrees, so a drag of 10 turns it by -10 degrees.
    /// </summary>
    private void OnDarg( object obj , object arg ,object d ) {
        Vector2 delta = (Vector2)d;
        // On the MODEL tab mPreviewActor is null, so dragging does nothing there.
        if (mPreviewActor != null && (UnityEngine.Object)mPreviewActor.xform != null)
        {
            mPreviewActor.xform.Rotate(Vector3.up, -delta.x);
        }
    }

    public void OnDetail( object obj , object args ,object backargs ) {
        // Opens the attribute tip on the true press call only.
        if( !(bool)backargs ) {
            return;
        }
        TipsSingleton<UISuitAttrTips>.Instance.CreateUI();
    }
    #endregion
    #region 右侧方块
    //  开启事件
    public void OnConfirm( object obj , object args ,object backargs ) {
        // Confirm handler, where args is the Menu value the confirm button was built for. On SUIT
        // an incomplete suit is refused with the SuitText2 message before PutonSuit is called.
        if( !(bool)backargs ) {
            return;
        }
        Menu menu = (Menu)args;
        if (menu == Menu.SUIT) {
            MSuit.Suit suit = LSingleton<MSuit>.Instance.mSuitDetail[mSuitSelectIndex];
            if( suit.totalNum != suit.fetchNum ) {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("SuitText2"),true,1.5f);
                return;
            }
            LSingleton<CEquipment>.Instance.PutonSuit(mSuitSelectIndex);
        } else if(menu == Menu.DRESS ||menu ==Menu.HEAD|| menu == Menu.WEAPON) {
            // The default head or weapon row asks CEquipment to reset that part, and any other
            // dress, head or weapon id is put on.
            if ( mDressSelectIndex == (uint)DefaultFashion.HEAD ||mDressSelectIndex == (uint)DefaultFashion.WEAPON ) {
                LSingleton<CEquipment>.Instance.FashionReset(mDressSelectIndex);
            } else {
                LSingleton<CEquipment>.Instance.FashionPuton(mDressSelectIndex);
            }
        }
    }
    /// <summary>
    /// Confirm handler on the MODEL tab. args is the model id to switch to, or 0u when the default
    /// model row was chosen.
    /// </summary>
    public void OnChangePartnerModel( object obj, object args, object backargs )
    {
        if (!(bool)backargs)
        {
            return;
        }
        LSingleton<CPartner>.Instance.ChangeModel((uint)args);
    }
    //  中间方块
    public void RefreshMiddle(Menu menu,uint id) {
        // The middle panel is rebuilt from scratch for each selection, and the old one is
        // destroyed first so labels and buttons do not stack.
        if( mMiddleObj != null ) {
            GameObject.DestroyImmediate(mMiddleObj);
        }
        mMiddleObj = CYDATO.FUITool.AddEmptyObject(mMainPanel.GameObj, "middleObj");
        mMiddleObj.transform.localPosition = new Vector3(-75f, 9f);
        FUIPanel panel = new CYDATO.FUIPanel(mMiddleObj,"middle",5004);
        panel.LocalScal = new Vector3(450f, 545f);
        // The default head and weapon rows (ids 2 and 3) have no item to describe, so the middle
        // panel stays empty and only the preview and confirm button change.
        if (id == (uint)DefaultFashion.HEAD || id == (uint)DefaultFashion.WEAPON)
        {
            RefreshLeft(menu, id);
            return;
        }

        switch(menu ) {
            case Menu.SUIT:
                RefreshSuitMiddle(panel.GameObj, id);
                RefreshLeft(menu, id);
                break;
            case Menu.DRESS:
            case Menu.HEAD:
            case Menu.WEAPON:
                RefreshDressMiddle(panel.GameObj, id);
                RefreshLeft(menu,id);
                break;
            case Menu.FX:
                RefreshFxMiddle(panel.GameObj, id);
                // FX does not call RefreshLeft directly. FxItemSelect(id * 10) selects star slot 0
                // and passes the packed value on, so FX id 1 gives 10.
                FxItemSelect(id * 10);
                break;
            case Menu.MODEL:
                RefreshModelMiddle(panel.GameObj, id);
                RefreshLeft(menu,id);
                break;
        }

    }
    //  景象右侧
    private void RefreshSuitMiddle(GameObject partner,uint id) {
        // Draws the suit name, up to five part icons in rows of three, and the suit's bonus
        // attributes. finish and showid are indexed by the SCommon.Equipment value minus 1.
        MSuit.Suit suit = LSingleton<MSuit>.Instance.mSuitDetail[id];
        new CYDATO.FUILabel(partner, suit.name, 11101715, new CYDATO.FVector2(0f, 230f), UIWidget.Pivot.TopLeft);
        SCommon.Equipment[] tmpEq = { SCommon.Equipment.ring, SCommon.Equipment.necklace, SCommon.Equipment.helmet, SCommon.Equipment.dress, SCommon.Equipment.shoes };
        float[] tmpPos = {-135f,130f};
        CYDATO.FVector2 curPos = new CYDATO.FVector2(tmpPos[0], tmpPos[1]);
        int j = 0;
        for( int i = 0; i < tmpEq.Length;++i ) {
            SCommon.Equipment curEq = tmpEq[i];
            bool isActive = false;
            if( suit.finish[(int)curEq - 1] )
                isActive = true;
            ECsvItem sInfo;
            // A part with no item row is skipped and takes no grid slot, because j only advances
            // for icons that are drawn.
            LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>(suit.showid[(int)curEq - 1], out sInfo);
            if(sInfo == null ) {
                continue;
            }
            // The frame comes from EQUIPMENT_BOTTOM by item colour (colour 1 uses entry 0). Parts
            // not yet collected use frame 6031 and a tinted icon instead.
            int qualityType = UIBaseSystem.EQUIPMENT_BOTTOM[sInfo.color - 1];
            qualityType = isActive ? qualityType : 6031;
            FUIButton button = new CYDATO.FUIButton(partner,qualityType, "", -1);
            button.LocalPosition = new Vector3(curPos.X, curPos.Y);
            button.AddEvent(CYDATO.FEventType.OnPress, OnItem, sInfo.id);
            if( isActive ) {
                CYDATO.FUISprite.Create(partner, sInfo.icon, curPos, UIWidget.Pivot.TopLeft);
            } else {
                CYDATO.FUISprite.Create(partner, sInfo.icon, curPos, UIWidget.Pivot.TopLeft).Color = new Color(0, 1, 1);
            }

            // Three icons per row, 135 apart: the first three sit at x -135, 0 and 135 on y 130,
            // and after the third (j = 2) the next row starts at y 130 - 135 = -5.
            if( (j + 1) % 3 == 0 ) {
                curPos = new CYDATO.FVector2(tmpPos[0], tmpPos[1] - 135 * ((j + 1) / 3));
            }
            else
                curPos += new CYDATO.FVector2(135f, 0);
            ++j;

        }

        CYDATO.FUISprite.Create(partner, 5008, new CYDATO.FVector2(0f, -95f), UIWidget.Pivot.TopLeft).LocalScal = new Vector3(410f, 7f);
        new CYDATO.FUILabel(partner, LSingleton<MCsv>.Instance.Str("SuitText3"), 11101715, new CYDATO.FVector2(0f, -130f), UIWidget.Pivot.TopLeft);
        new CYDATO.FUILabel(partner, LSingleton<MCsv>.Instance.Str("SuitText6"), 10102015, new CYDATO.FVector2(0f, -240f), UIWidget.Pivot.TopLeft);

        // Attribute pairs are laid out two per row, 200 apart across and 35 apart down, starting
        // at (-185, -170).
        tmpPos = new float[] { -185f, -170f };
        curPos = new CYDATO.FVector2(tmpPos[0], tmpPos[1]);
        ECsvFashion tmpAttr = LSingleton<MCsv>.Instance.Get<ECsvFashion>(suit.id);
        // Reads b_type1 to b_type4 from the fashion row and stops at the first zero type,
        // returning from the whole method, so a suit with two bonuses draws two pairs.
        for(int i = 1;i <=4;++i ) {
            if( tmpAttr["b_type"+i.ToString()].ToInt() == 0 ) {
                return;
            }
            SCommon.Attr attr = (SCommon.Attr)(tmpAttr["b_type" + i.ToString()].ToInt());
            int value = (int)(tmpAttr["b_value" + i.ToString()].ToFloat());
            FUILabel label = new CYDATO.FUILabel(partner, LSingleton<MCsv>.Instance.Str(attr.ToString()) + ":", 10101815, curPos,UIWidget.Pivot.Center);
            // The value label sits 5 to the right of the name label's position plus its size, so
            // it follows the name whatever its length.
            Vector3 objSize = label.LocalPosition + CYDATO.FUITool.GetObjScal(label.transform.gameObject);
            new CYDATO.FUILabel(partner, value.ToString(), 10102315, new CYDATO.FVector2(objSize.x + 5f, label.LocalPosition.y), UIWidget.Pivot.Center);
            // After i = 2 the next pair moves to y = -170 - 35 = -205.
            if( i % 2 == 0 ) {
                curPos = new CYDATO.FVector2(tmpPos[0], tmpPos[1] -35 * (i / 2));
            }
            else
                curPos += new CYDATO.FVector2(200f, 0);
        }
    }
    /// <summary>
    /// Draws one fashion item: its name, its icon, how to get it or how long it lasts, and its
    /// attributes. The avatar row and the item row are both read under the same id.
    /// </summary>
    private void RefreshDressMiddle(GameObject parent,uint id) {
        ECsvAvatar avatar = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(id);
        ECsvItem iteminfo = LSingleton<MCsv>.Instance.Get<ECsvItem>(id);
        new CYDATO.FUILabel(parent, iteminfo.name, 11101715, new CYDATO.FVector2(0f, 230f), UIWidget.Pivot.TopLeft);
        int quality = UIBaseSystem.EQUIPMENT_BOTTOM[iteminfo.color - 1];
        quality = 6031;
        FUIButton button = new CYDATO.FUIButton(parent, quality, iteminfo.icon, "", -1);
        button.LocalPosition = new Vector3(0f, 130f);
        button.AddEvent(CYDATO.FEventType.OnPress, OnItem,id);

        // For an item not yet owned, avatar.access picks the hint and the button. Every button
        // here except the one for access 3 goes to OnGoToFetch, which switches on the same access
        // value.
        if (!LSingleton<MFashion>.Instance.mPackage.ContainsKey(id)) {
            if( avatar.access == 0 ) {
                // Access 0 shows the cost next to sprite 3023 and a Shop_Buy button.
                button = new CYDATO.FUIButton(parent, 3023, avatar.cost.ToString(),10102315);
                button.BackSprite.LocalScal = new Vector3(40f, 40f);
                button.BackSprite.LocalPosition = new Vector3(-23, 0f);
                button.Label.Pivot = UIWidget.Pivot.Center;
                button.Label.LocalPosition = new Vector3(5f, 0, 0);
                button.LocalPosition = new Vector3(0f, 30f);

                // 前往购买
                button = new CYDATO.FUIButton(parent, 3074, LSingleton<MCsv>.Instance.Str("Shop_Buy"), 11102315);
                button.LocalPosition = new Vector3(0f, -45f);
                button.BackSprite.LocalScal = new Vector3(130f, 68f);
                button.AddEvent(CYDATO.FEventType.OnPress, OnGoToFetch, avatar.id);

            } else if(avatar.access == 1 ) {
                new CYDATO.FUILabel(parent, iteminfo.access, 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
                button = new CYDATO.FUIButton(parent, 3072, LSingleton<MCsv>.Instance.Str("SuitText8"), 11102315);
                button.LocalPosition = new Vector3(0f, -45f);
                button.BackSprite.LocalScal = new Vector3(130f, 68f);
                button.AddEvent(CYDATO.FEventType.OnPress, OnGoToFetch,avatar.id);
            }else if(avatar.access ==2 ) {
                new CYDATO.FUILabel(parent, iteminfo.access, 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
                button = new CYDATO.FUIButton(parent, 3072, LSingleton<MCsv>.Instance.Str("SuitText8"), 11102315);
                button.LocalPosition = new Vector3(0f, -45f);
                button.BackSprite.LocalScal = new Vector3(130f, 68f);
                button.AddEvent(CYDATO.FEventType.OnPress, OnGoToFetch, avatar.id);
            } else if( avatar.access == 3 ) {
                //  添加心法探讨入口
                button = new CYDATO.FUIButton(parent, 3072, 3075, LSingleton<MCsv>.Instance.Str("SuitText29"), 11102315);
                button.LocalPosition = new Vector3(0f, -45f);
                button.BackSprite.LocalScal = new Vector3(130f, 68f);
                button.MiddleSprite.LocalScal = new Vector3(130f, 68f);
            }else if(avatar.access ==4 ) {

            } else if(avatar.access ==5 ) {
                new CYDATO.FUILabel(parent, iteminfo.access, 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
                button = new CYDATO.FUIButton(parent, 3072, LSingleton<MCsv>.Instance.Str("SuitText34"), 11102315);
                button.LocalPosition = new Vector3(0f, -45f);
                button.BackSprite.LocalScal = new Vector3(130f, 68f);
                button.AddEvent(CYDATO.FEventType.OnPress, OnGoToFetch, avatar.id);
            }
            else if( avatar.access == 6 ) {
                new CYDATO.FUILabel(parent, iteminfo.access, 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
                button = new CYDATO.FUIButton(parent, 3072, LSingleton<MCsv>.Instance.Str("SuitText8"), 11102315);
                button.LocalPosition = new Vector3(0f, -45f);
                button.BackSprite.LocalScal = new Vector3(130f, 68f);
                button.AddEvent(CYDATO.FEventType.OnPress, OnGoToFetch, avatar.id);
            } else if(avatar.access ==7 ) {
                new CYDATO.FUILabel(parent, iteminfo.access, 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
                button = new CYDATO.FUIButton(parent, 3072, LSingleton<MCsv>.Instance.Str("SuitText32"), 11102315);
                button.LocalPosition = new Vector3(0f, -45f);
                button.BackSprite.LocalScal = new Vector3(130f, 68f);
                button.AddEvent(CYDATO.FEventType.OnPress, OnGoToFetch, avatar.id);
            } else if(avatar.access ==8 ) {
                new CYDATO.FUILabel(parent, iteminfo.access, 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
                button = new CYDATO.FUIButton(parent, 3072, LSingleton<MCsv>.Instance.Str("SuitText8"), 11102315);
                button.LocalPosition = new Vector3(0f, -45f);
                button.BackSprite.LocalScal = new Vector3(130f, 68f);
                button.AddEvent(CYDATO.FEventType.OnPress, OnGoToFetch, avatar.id);
            } else if(avatar.access ==9 ) {
                new CYDATO.FUILabel(parent, iteminfo.access, 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
                button = new CYDATO.FUIButton(parent, 3072, LSingleton<MCsv>.Instance.Str("SuitText8"), 11102315);
                button.LocalPosition = new Vector3(0f, -45f);
                button.BackSprite.LocalScal = new Vector3(130f, 68f);
                button.AddEvent(CYDATO.FEventType.OnPress, OnGoToFetch, avatar.id);
            }else if(avatar.access ==10 ) {
                new CYDATO.FUILabel(parent, iteminfo.access, 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
                button = new CYDATO.FUIButton(parent, 3072, LSingleton<MCsv>.Instance.Str("SuitText8"), 11102315);
                button.LocalPosition = new Vector3(0f, -45f);
                button.BackSprite.LocalScal = new Vector3(130f, 68f);
                button.AddEvent(CYDATO.FEventType.OnPress, OnGoToFetch, avatar.id);
            }

        } else {
            // An owned item shows SuitText20 when the avatar has no time or the item has no
            // interval. Otherwise it shows SuitText21 once elapsed time plus start reaches the
            // interval, or else SuitText22 with a countdown.
            MFashion.Item item = LSingleton<MFashion>.Instance.mPackage[id];
            long tick = LUtil.GetTime();
            if (avatar.time == 0 || item.interval == 0)
            {
                new CYDATO.FUILabel(parent, LSingleton<MCsv>.Instance.Str("SuitText20"), 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
            }
            else
            {
                // Time since item.tick. With tick 1000, now 2500, start 600 and interval 3600,
                // remain is 1500 and the countdown is 3600 - 1500 - 600 = 1500.
                long remain = (long)(tick - item.tick);
                //  这是周期结束时间
                if (remain + item.start >= item.interval )
                {
                    new CYDATO.FUILabel(parent, LSingleton<MCsv>.Instance.Str("SuitText21"), 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
                }
                else
                {
                    long time = (long)(item.interval - remain-item.start);
                    string timeStr = SCommon.FormatTime(time);
                    new CYDATO.FUILabel(parent, LSingleton<MCsv>.Instance.Str("SuitText22"), 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
                    // The countdown label recomputes itself on each update event through OnUpdate,
                    // using the item id.
                    new CYDATO.FUILabel(parent, timeStr, 10102315, new CYDATO.FVector2(0f, -10f), UIWidget.Pivot.TopLeft).AddEvent(CYDATO.FEventType.OnUpdate, OnUpdate, id);
                }
            }
            // Access 5 keeps its SuitText34 button even when the item is owned.
            if( avatar.access == 5 ) {
                button = new CYDATO.FUIButton(parent, 3072, LSingleton<MCsv>.Instance.Str("SuitText34"), 11102315);
                button.LocalPosition = new Vector3(0f, -45f);
                button.BackSprite.LocalScal = new Vector3(130f, 68f);
                button.AddEvent(CYDATO.FEventType.OnPress, OnGoToFetch, avatar.id);
            }
        }
        CYDATO.FUISprite.Create(parent, 5008, new CYDATO.FVector2(0f, -95f), UIWidget.Pivot.TopLeft).LocalScal = new Vector3(410f, 7f);
        new CYDATO.FUILabel(parent, LSingleton<MCsv>.Instance.Str("SuitText3"), 11101715, new CYDATO.FVector2(0f, -130f), UIWidget.Pivot.TopLeft);
        // The SuitText6 line is drawn only for items with no time limit.
        if(avatar.time ==0 ) {
            new CYDATO.FUILabel(parent, LSingleton<MCsv>.Instance.Str("SuitText6"), 10102015, new CYDATO.FVector2(0f, -240f), UIWidget.Pivot.TopLeft);
        }
        float[] tmpPos = { -185f, -170f };
        CYDATO.FVector2 curPos = new CYDATO.FVector2(tmpPos[0], tmpPos[1]);
        // Attributes come from the columns attr0 to attr3 and value0 to value3 and stop at the
        // first zero value; the layout matches the suit panel, two per row.
        for( int i = 0; i < 4; ++i ) {
            if( avatar["value" + i.ToString()].ToInt() == 0 ) {
                return;
            }
            SCommon.Attr attr = (SCommon.Attr)(avatar["attr" + i.ToString()].ToInt());
            int value = (int)(avatar["value" + i.ToString()].ToFloat());
            FUILabel label = new CYDATO.FUILabel(parent, LSingleton<MCsv>.Instance.Str(attr.ToString()) + ":", 10101815, curPos, UIWidget.Pivot.Center);
            Vector3 objSize = label.LocalPosition + CYDATO.FUITool.GetObjScal(label.transform.gameObject);
            new CYDATO.FUILabel(parent, value.ToString(), 10102315, new CYDATO.FVector2(objSize.x + 5f, label.LocalPosition.y), UIWidget.Pivot.Center);
            if( (i + 1) % 2 == 0 ) {
                curPos = new CYDATO.FVector2(tmpPos[0], tmpPos[1] -35 * ((i + 1) / 2));
            }
            else
                curPos += new CYDATO.FVector2(200f, 0);
        }

    }
    private void RefreshModelMiddle(GameObject parent, uint id)
    {
        // Model ids 109 to 113 draw nothing in the middle panel. Any other id is mapped to an item
        // id through model2item, which must contain it.
        if (id >= 109 && id <= 113) return;
        id = LSingleton<MRole>.Instance.ePartner.model2item[id];
        ECsvItem iteminfo = LSingleton<MCsv>.Instance.Get<ECsvItem>(id);
        new CYDATO.FUILabel(parent, iteminfo.name, 11101715, new CYDATO.FVector2(0f, 230f), UIWidget.Pivot.TopLeft);
        int quality = UIBaseSystem.EQUIPMENT_BOTTOM[iteminfo.color - 1];
        FUIButton button = new CYDATO.FUIButton(parent, quality, iteminfo.icon, "", -1);
        button.LocalPosition = new Vector3(0f, 130f);
        button.AddEvent(CYDATO.FEventType.OnPress, OnItem, id);
        // If the item id is not a key of item2model, the model is not owned, so the item's access
        // text and a get or buy button are shown.
        if(LSingleton<MRole>.Instance.ePartner.item2model.ContainsKey(id) == false)
        {
            // Logs the item id.
            LUtil.Log("--------------------此时的精灵形象id------------------------"+id);
            new CYDATO.FUILabel(parent, iteminfo.access, 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
            string name = "";
            CYDATO.FEventHandle handle =null;
            //  判断有没有福袋
            if (id == 1308101001)
            {
                // For item 1308101001, owning item 1307101305 gives an open button (OnOpenFuDai);
                // otherwise the button buys through OnBuyFuDai.
                if (LSingleton<CPackage>.Instance.GetItemNum(1307101305) != 0)
                {
                    name =LSingleton<MCsv>.Instance.Str("SuitText8");
                    handle = OnOpenFuDai;
                }
                else
                {
                    name = LSingleton<MCsv>.Instance.Str("Shop_Buy");
                    handle = OnBuyFuDai;
                }
            }
            else if( id == 1308101002) {
                // For item 1308101002, owning item 1307101310 gives OnOpenWan; otherwise the
                // button uses OnBuyWan.
                if (LSingleton<CPackage>.Instance.GetItemNum(1307101310) != 0)
                {
                    name = LSingleton<MCsv>.Instance.Str("SuitText8");
                    handle = OnOpenWan;
                }
                else
                {
                    name = LSingleton<MCsv>.Instance.Str("Shop_Buy");
                    handle = OnBuyWan;
                }
            }
            // The button takes the name and handler chosen above, and both keep their initial
            // values for any other item id.
            button = new CYDATO.FUIButton(parent, 3072, name, 11102315);
            button.LocalPosition = new Vector3(0f, -45f);
            button.BackSprite.LocalScal = new Vector3(130f, 68f);
            button.AddEvent(CYDATO.FEventType.OnPress, handle, iteminfo.id);
        }
        else
        {
            // Owned models show SuitText20.
            new CYDATO.FUILabel(parent, LSingleton<MCsv>.Instance.Str("SuitText20"), 10102015, new CYDATO.FVector2(0f, 30f), UIWidget.Pivot.TopLeft);
        }
        CYDATO.FUISprite.Create(parent, 5008, new CYDATO.FVector2(0f, -95f), UIWidget.Pivot.TopLeft).LocalScal = new Vector3(410f, 7f);
        new CYDATO.FUILabel(parent, LSingleton<MCsv>.Instance.Str("SuitText31"), 11101715, new CYDATO.FVector2(0f, -130f), UIWidget.Pivot.TopLeft);

        // The item's tips text wraps at a width of 380.
        new CYDATO.FUILabel(parent, iteminfo.tips, 10102015, new CYDATO.FVector2(-185f,-168f), UIWidget.Pivot.Top).MaxWidth =380;       
    }
    /// <summary>
    /// Update handler of the countdown label. It computes interval - (now - tick) - start; once
    /// that is negative it asks CEquipment for fresh fashion info and shows 0.
    /// </summary>
    private void OnUpdate( object obj, object args,object backargs )
    {
        FUILabel obj2 = (FUILabel)obj;
        uint id = (uint)args;
        MFashion.Item item = LSingleton<MFashion>.Instance.mPackage[id];
        long tick = LUtil.GetTime();
        long remain = (long)(tick - item.tick);
        long time = (long)(item.interval - remain - item.start);
        if (time < 0)
        {
            LSingleton<CEquipment>.Instance.FashionInfo();
            time = 0;
        }
        string timeStr = SCommon.FormatTime(time);
        obj2.text = timeStr;
    }
    //  特效右侧
    private void RefreshFxMiddle(GameObject parent, uint id) {
        // The icons are recreated below, so no earlier enlarged slot remains.
        mPrevFxIndex = -1;
        string[] tipStr =null;
        int[] starRes = null;
        // FX id 0 covers the weapon. canAdvance needs a worn weapon whose type id has a hundreds
        // digit of 5 or more, and the star level is that weapon's level.
        if (id == 0)
        {
            //  玩家状态
            bool canAdvance = false;
            int startlevel = 0;
            EItem equip = LSingleton<CPackage>.Instance.FindEquipmentWithPart(SCommon.Equipment.weapons);
            if (equip != null)
            {
                // Hundreds digit of typeId: for 12567, 12567 - 12000 = 567 and 567 / 100 = 5,
                // which counts as advanced.
                int red = (equip.typeId / 1000) * 1000;
                int advance = (equip.typeId - red) / 100;
                if (advance >= 5)
                    canAdvance = true;
                startlevel = equip.level;
            }
            mFxButton = new CYDATO.FUIButton[4];
            // Four tips: the advance tip, then star tips for 20, 40 and 60. When advanced, the
            // first turns green, and so do the star tips up to the weapon's level, so level 45
            // greens 20 and 40.
            tipStr = new string[4] { LSingleton<MCsv>.Instance.Str("SuitText28"), string.Format(LSingleton<MCsv>.Instance.Str("SuitText10"), 20), string.Format(LSingleton<MCsv>.Instance.Str("SuitText10"), 40), string.Format(LSingleton<MCsv>.Instance.Str("SuitText10"), 60) };
            if( canAdvance ) {
                tipStr[0] = string.Format("[00ff00]{0}[-]", tipStr[0]);
                if(startlevel >= 60 ) {
                    tipStr[1] = string.Format("[00ff00]{0}[-]", tipStr[1]);
                    tipStr[2] = string.Format("[00ff00]{0}[-]", tipStr[2]);
                    tipStr[3] = string.Format("[00ff00]{0}[-]", tipStr[3]);
                }else if( startlevel >= 40 ) {
                    tipStr[1] = string.Format("[00ff00]{0}[-]", tipStr[1]);
                    tipStr[2] = string.Format("[00ff00]{0}[-]", tipStr[2]);
                }else if(startlevel >=20 ) {
                    tipStr[1] = string.Format("[00ff00]{0}[-]", tipStr[1]);
                }
            }
            starRes = new int[] { 6042, 6043, 6044, 6045 };
        } else {
            //  玩家状态
            bool canAdvance = true;
            bool canAdvanceEquip = false; ;
            int startlevel = LSingleton<CEquipment>.Instance.GetEquipmentStar();
            // FX id 1 covers parts from ring up to value 6. Every worn part must have a hundreds
            // digit of 5 or more, and at least one must be worn, for canAdvance to stay true.
            for ( SCommon.Equipment i= SCommon.Equipment.ring; (int)i <= 6;i++){
                EItem equip = LSingleton<CPackage>.Instance.FindEquipmentWithPart(i);
                if (equip != null)
                {
                    canAdvanceEquip = true;
                    int red = (equip.typeId / 1000) * 1000;
                    int advance = (equip.typeId - red) / 100;
                    if (advance < 5)
                        canAdvance = false;
                }
            }
            if (!canAdvanceEquip)
                canAdvance = false; ;
            mFxButton = new CYDATO.FUIButton[4];
            // Same scheme, with total equipment star thresholds of 100, 200 and 300.
            tipStr = new string[4] { LSingleton<MCsv>.Instance.Str("SuitText24"), string.Format(LSingleton<MCsv>.Instance.Str("SuitText11"), 100), string.Format(LSingleton<MCsv>.Instance.Str("SuitText11"), 200), string.Format(LSingleton<MCsv>.Instance.Str("SuitText11"), 300) };
            if (canAdvance)
            {
                tipStr[0] = string.Format("[00ff00]{0}[-]", tipStr[0]);
                if (startlevel >= 300)
                {
                    tipStr[1] = string.Format("[00ff00]{0}[-]", tipStr[1]);
                    tipStr[2] = string.Format("[00ff00]{0}[-]", tipStr[2]);
                    tipStr[3] = string.Format("[00ff00]{0}[-]", tipStr[3]);
                }
                else if (startlevel >= 200)
                {
                    tipStr[1] = string.Format("[00ff00]{0}[-]", tipStr[1]);
                    tipStr[2] = string.Format("[00ff00]{0}[-]", tipStr[2]);
                }
                else if (startlevel >= 100)
                {
                    tipStr[1] = string.Format("[00ff00]{0}[-]", tipStr[1]);
                }
            }
            starRes = new int[] { 6046, 6047, 6048, 6049 };
        }
        // Four star icons in a two-by-two grid, 200 apart across and 165 down, starting at (-100,
        // 125).
        float[] tmpPos = {-100f,125f};
        CYDATO.FVector2 curPos = new CYDATO.FVector2(tmpPos[0], tmpPos[1]);
        for(int i = 0; i < tipStr.Length;++i) {
            CYDATO.FUIButton button = new CYDATO.FUIButton(parent, starRes[i], 14503, "", -1);
            button.LocalPosition = new Vector3(curPos.X, curPos.Y);
            button.MiddleSprite.Active = false;
            // fx tips
            button.AddEvent(CYDATO.FEventType.OnPress, OnFxItemSelect, (uint)(id*10 + i ));
            // The click value packs FX id and slot as id * 10 + slot, and FxItemSelect splits it
            // back, so 13 means FX 1, slot 3.
            mFxButton[i] = button;
            CYDATO.FUILabel label = new CYDATO.FUILabel(button.GameObj, tipStr[i], 10101315, new CYDATO.FVector2(0f,-80f),UIWidget.Pivot.TopLeft);
            // English builds scale the tip label down to 18 by 21.
            if (SConfig.IsEN())
            {
                label.LocalScal = new Vector3(18f,21f);
            }

            if ( (i + 1) % 2 ==0 )
                curPos = new CYDATO.FVector2(tmpPos[0], tmpPos[1] - 165 * ((i + 1) / 2));
            else
                curPos += new CYDATO.FVector2(200f, 0);
        }

        string[] tmpStr = {LSingleton<MCsv>.Instance.Str("SuitText12"),LSingleton<MCsv>.Instance.Str("SuitText13")};
        string[] tmpStr2 ={LSingleton<MCsv>.Instance.Str("SuitText14"),LSingleton<MCsv>.Instance.Str("SuitText15")};

        // The star count comes from the weapon stars for FX 0 and the equipment stars for FX 1.
        // tmpStr[id] and tmpStr2[id] need id to be 0 or 1.
        int num = id == 0 ? LSingleton<CEquipment>.Instance.GetWeaponStar() : LSingleton<CEquipment>.Instance.GetEquipmentStar();
        new CYDATO.FUILabel(parent, tmpStr[id], 11101715, new CYDATO.FVector2(0f, 230f), UIWidget.Pivot.TopLeft);
        new CYDATO.FUILabel(parent, tmpStr2[id]+ " :[ffffff]"+string.Format(LSingleton<MCsv>.Instance.Str("fx_start_tips"),num), 10101815, new CYDATO.FVector2(-30f, -155f), UIWidget.Pivot.TopLeft);
        // 探讨修为
        CYDATO.FUIButton startbutton = new CYDATO.FUIButton(parent, 3072, LSingleton<MCsv>.Instance.Str("SuitText9"), 11102315);
        startbutton.LocalPosition = new Vector3(-105f, -230f);
        startbutton.BackSprite.LocalScal = new Vector3(170f, 68f);
        startbutton.AddEvent(CYDATO.FEventType.OnPress, OnGoStarup, id);
        // 探讨心境
        CYDATO.FUIButton advancebutton = new CYDATO.FUIButton(parent, 3072, LSingleton<MCsv>.Instance.Str("SuitText25"), 11102315);
        advancebutton.LocalPosition = new Vector3(105f, -230f);
        advancebutton.BackSprite.LocalScal = new Vector3(170f, 68f);
        advancebutton.AddEvent(CYDATO.FEventType.OnPress, OnGoAdvance, id);
    }
    // 特效图标点击
    public void OnFxItemSelect( object obj , object args ,object backargs ) {
        // Star icon press, where args carries the packed id * 10 + slot value.
        if (!(bool)backargs)
            return;
        uint index = (uint)args;
        FxItemSelect(index);
    }
    //  内功心法tips
    public void OnFxTips( object obj , object args ,object backargs ) {
        // Maps args 0 to reward tip 5, 1 to 9 and any other value to 13, then opens
        // UIStageRewardTip.
        if( !(bool)backargs ) {
            return;
        }
        int shuff = (int)args;
        int index = 5;
        if( shuff == 0 ) {
            index = 5;
        } else if( shuff == 1 ) {
            index = 9;
        } else {
            index = 13;
        }
        TipsSingleton<UIStageRewardTip>.Instance.CreateUI(index);
    }
    //  内功心法被选中
    public void FxItemSelect( uint value ) {
        // Splits the packed value, so 12 gives base0 1 and baseMask 2. Only baseMask is used here;
        // the full value goes to RefreshLeft, which splits it again.
        uint base0 = value / 10;
        uint baseMask = value - base0 * 10;

        // The previous slot's highlight is hidden first; the new one is set to 132 and then
        // tweened toward 110.
        if( mPrevFxIndex != -1 ) {
            mFxButton[mPrevFxIndex].MiddleSprite.Active = false;
        }
        mPrevFxIndex = (int)baseMask;
        mFxButton[baseMask].MiddleSprite.Active = true;

        mFxButton[baseMask].MiddleSprite.LocalScal = new Vector3(132f,132f);
        mFxButton[baseMask].MiddleSprite.TweenScale(new Vector3(110f,110f),0.3f,0f);

        RefreshLeft(Menu.FX, value);
    }

    /// <summary>
    /// Opens the equipment screen on its star-up page.
    /// </summary>
    public void OnGoStarup( object obj ,object args ,object backargs ) {
        if( !(bool)backargs ) {
            return;
        }       
        UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.starup;
        UISingleton<UIEquipment>.Instance.CreateUI();
    }
    /// <summary>
    /// Opens the equipment screen on its advance page.
    /// </summary>
    public void OnGoAdvance( object obj , object args ,object backargs ) {
        if( !(bool)backargs ) {
            return;
        }
        UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.advance;
        UISingleton<UIEquipment>.Instance.CreateUI();
    }

    public void OnGoToFetch( object obj, object args, object backargs ) {
        if( !(bool)backargs ) {
            return;
        }
        // Switches on avatar.access, the same value RefreshDressMiddle used to pick the button. 0
        // opens a recommendation tip, 1 the qualifying exchange, 2 activity 8, 5 a dress request,
        // 6 VIP page 10, 7 explore, 8 activity time state 2, and 9 and 10 dynamic activities; 3
        // and 4 return.
        uint id = (uint)args;
        ECsvAvatar avatar = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(id);

        //  是否开启，若是某个条件开启时
        if (avatar.access == 0)
        {
            TipsSingleton<UIEquipRecommend>.Instance.Show(id);
        }
        //  天梯兑换
        else if (avatar.access == 1)
        {
            // While qualifying is locked, SuitText27 is shown instead.
            if( !LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Qualifying)) {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("SuitText27"), true, 1.5f);
            }else {
                UISingleton<UIQualifying>.Instance.mStartIndex = UIQualifying.Header.exchange;
                UISingleton<UIQualifying>.Instance.CreateUI();
            }

        } else if (avatar.access == 2)
        {
            UISingleton<UIActivity>.Instance.ChooseId = 8;
            LSingleton<CActivity>.Instance.ReqActivity(EActivityPanelType.Activity);
        }else if(avatar.access == 3 ) {
            //  装备续费
            return;
        }else if(avatar.access ==4 ) {
            return;
        }
        else if (avatar.access == 5)
        {
            // The id is stored on UIRotateDress before DressInfoReq is sent.
            UISingleton<UIRotateDress>.Instance.dressChooseId = id;
            LSingleton<CEquipment>.Instance.DressInfoReq();
        }
        else if (avatar.access == 6)
        {
            UISingleton<UIVip>.Instance.mCurPage =10;
            UISingleton<UIVip>.Instance.Show();
        }
        else if (avatar.access == 7)
        {
            // Explore opens only when its function is unlocked; otherwise a locked message is
            // built from SuitText32.
            if (LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Explore))
            {
                UISingleton<UIExplore>.Instance.CreateUI();
                UISingleton<UIExplore>.Instance.SwitchToAdvanceOrNormal(avatar.id);
            }
            else
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("SuitText32") + LSingleton<MCsv>.Instance.Str("dailytask_label_lock"), true, 1.5f);
            }
        }
        else if (avatar.access == 8)
        {
            LSingleton<CActivity>.Instance.ActivityTimeState(2);
        }
        else if (avatar.access == 9)
        {
            // Group buy opens activity 103 only while that dynamic activity is in progress; a
            // missing activity or any other state shows SuitText35.
            EDynamicActInfo info = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Group_Buy);
            if (info != null && info.state == EDynamicActState.Progress)
            {
                UISingleton<UIActivity>.Instance.ChooseId = 103;
                LSingleton<CActivity>.Instance.ReqActivity(EActivityPanelType.Activity);
            }
            else
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("SuitText35"), true, 1.5f); 
            }
        }
        else if (avatar.access == 10)
        {
            // Same rule for Virgo_Box, which opens activity 108 on the RechargeBack panel.
            EDynamicActInfo info = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Virgo_Box);
            if (info != null && info.state == EDynamicActState.Progress)
            {
                UISingleton<UIActivity>.Instance.ChooseId = 108;
                LSingleton<CActivity>.Instance.ReqActivity(EActivityPanelType.RechargeBack);
            }
            else
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("SuitText35"), true, 1.5f);
            }
        }
    }
    //  福袋开启
    public void OnOpenFuDai( object obj , object args,object backargs ) {
        // Opens the batch-use tip for item 1307101305 if the package still holds one, and does
        // nothing otherwise.
        if (!(bool)backargs)
            return;
        EItem item;
        //  判断有没有剩余的
        item = LSingleton<CPackage>.Instance.GetItemWithId(1307101305);
        if (item != null)
        {
            TipsSingleton<UIItemCostBatch>.Instance.mItem = item;
            TipsSingleton<UIItemCostBatch>.Instance.CreateUI();
        }
    }
    //  福袋购买
    public void OnBuyFuDai( object obj , object args ,object backargs ) {
        if (!(bool)backargs)
            return;
        // Requests activity time state 1.
        LSingleton<CActivity>.Instance.ActivityTimeState(1);
    }
    //  获取玩具
    public void OnOpenWan(object obj, object args, object backargs)
    {
        // Same as OnOpenFuDai, for item 1307101310.
        if (!(bool)backargs)
            return;
        EItem item;
        //  判断有没有剩余的
        item = LSingleton<CPackage>.Instance.GetItemWithId(1307101310);
        if (item != null)
        {
            TipsSingleton<UIItemCostBatch>.Instance.mItem = item;
            TipsSingleton<UIItemCostBatch>.Instance.CreateUI();
        }
    }
    //  购买玩具
    public void OnBuyWan(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
            return;
        // Requests ActTmpOneInfo(1) only while Act_Tmp_One is in progress, and shows SuitText35
        // otherwise.
        EDynamicActInfo info = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Act_Tmp_One);
        if (info != null && info.state == EDynamicActState.Progress)
        {
            LSingleton<CActivity>.Instance.ActTmpOneInfo(1);
        }
        else
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("SuitText35"), true, 1.5f);  
        }
    }
        
    /// <summary>
    /// Rebuilds the confirm button and updates the preview for the current selection. The button
    /// gets OnConfirm or OnChangePartnerModel, with its middle sprite hidden, only when the choice
    /// is usable and differs from what is in use; otherwise it gets no handler and shows the middle
    /// sprite.
    /// </summary>
    public void RefreshLeft(Menu menu,uint id=0) {
        if( mConfirmButton != null && (UnityEngine.Object)mConfirmButton.GameObj != null ) {
            GameObject.DestroyImmediate(mConfirmButton.GameObj);
        }
        // MODEL uses background 13003 and a narrower panel, 290 against 360.
        if(menu == Menu.MODEL)//设置精灵的背包的背景图片
        {
            mLeftPanel.Sprite.IconId = 13003;
            mLeftPanel.LocalScal = new Vector3(290f, 465f);
        }
        else
        {
            mLeftPanel.Sprite.IconId = 9053;
            mLeftPanel.LocalScal = new Vector3(360f, 465f);
        }
        bool third = false;
        // The player preview is created lazily and reused. third marks a fresh one, which is
        // spawned below, while an existing one only gets UpdateAvatar.
        if( mPreviewActor == null ) {
            mPreviewActor = new EActor(LSingleton<MRole>.Instance.eRole);
            third = true;
        }
        uint head = 0;
        uint body = 0;
        uint rightHand = 0;
        uint leftHand = 0;
        bool effectSet = false;
        // On SUIT, confirm is enabled only for a complete suit that is not the suit in use. The
        // preview takes the suit's body and the player's current weapon and body levels.
        if (menu == Menu.SUIT) {
            mConfirmButton = CreateConfirmButton(mLeftPanel.GameObj);
            effectSet = false;
            if( id == LSingleton<MSuit>.Instance.mSuitId ) {
                effectSet = false;
            } else {
                MSuit.Suit suit = LSingleton<MSuit>.Instance.mSuitDetail[id];
                if( suit.totalNum != suit.fetchNum ) {
                    effectSet = false;
                } else
                    effectSet = true;
            }
            if( effectSet ) {
                mConfirmButton.AddEvent(CYDATO.FEventType.OnPress, OnConfirm, menu);
                mConfirmButton.MiddleSprite.Active = false;
            } else
                mConfirmButton.MiddleSprite.Active = true;
            ECsvFashion tmpEcsv = LSingleton<MCsv>.Instance.Get<ECsvFashion>(id);
            body = tmpEcsv.body;
            mPreviewActor.avatar.Body.id = body;
            //  应该是玩家的等级和进阶
            mPreviewActor.avatar.RWeapon.level = LSingleton<MRole>.Instance.eActor.avatar.RWeapon.level;
            mPreviewActor.avatar.LWeapon.level = LSingleton<MRole>.Instance.eActor.avatar.LWeapon.level;
            mPreviewActor.avatar.Body.level = LSingleton<MRole>.Instance.eActor.avatar.Body.level;
        } else if(menu == Menu.DRESS ||menu ==Menu.HEAD || menu == Menu.WEAPON) {
            // Starts from the preview's current parts, so changing one slot keeps the others as
            // last previewed.
            head = mPreviewActor.avatar.Head.id;
            body = mPreviewActor.avatar.Body.id;
            leftHand = mPreviewActor.avatar.LWeapon.id;
            rightHand = mPreviewActor.avatar.RWeapon.id;
            mConfirmButton = CreateConfirmButton(mLeftPanel.GameObj);
            effectSet = false;
            //  头盔和兵器的穿上与卸下
            if ( id ==(uint)DefaultFashion.HEAD || id ==(uint)DefaultFashion.WEAPON) {
                uint curItemId = 0;
                // A default row enables confirm only when something is worn on that part, because
                // confirm then resets it.
                LSingleton<MFashion>.Instance.mPuton.TryGetValue((MFashion.Part)id, out curItemId);
                if (curItemId != 0)
                    effectSet = true;
                else
                    effectSet = false;
            } else {
                // For other items, confirm needs the item to be owned, not expired (an interval of
                // 0 never expires) and not already worn on its part, which is the id's last digit.
                if( LSingleton<MFashion>.Instance.mPackage.ContainsKey(id) ) {
                    MFashion.Item item = LSingleton<MFashion>.Instance.mPackage[id];
                    long tick = LUtil.GetTime();
                    long remain = (long)(tick - item.tick);
                    // With interval 3600, start 600 and 3000 elapsed, 3000 + 600 >= 3600, so the
                    // item counts as expired.
                    if( item.interval > 0 && remain + item.start >= item.interval )
                        effectSet = false;
                    else {
                        uint key = id - ((id / 10) * 10);
                        if( LSingleton<MFashion>.Instance.mPuton.ContainsKey((MFashion.Part)key)) {
                            if( LSingleton<MFashion>.Instance.mPuton[(MFashion.Part)key] != id ) {
                                effectSet = true;
                            } else
                                effectSet = false;
                        } else
                            effectSet = true;
                    }
                } else
                    effectSet = false;
            }
            if( effectSet ) {
                mConfirmButton.AddEvent(CYDATO.FEventType.OnPress, OnConfirm, menu);
                mConfirmButton.MiddleSprite.Active = false;
            } else
                mConfirmButton.MiddleSprite.Active = true;
            //  设置新的预览值
            if (id == (uint)DefaultFashion.HEAD ||id == (uint)DefaultFashion.WEAPON) {
                //  如果是预览默认预览值，那么和原来的设定值要保持一致
                if( id == (uint)DefaultFashion.WEAPON) {
                    // Default weapon: both hands come from the career's base avatar row, and an
                    // empty head or body falls back to what the role wears.
                    ECsvActor actorInfo =LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)LSingleton<MRole>.Instance.eActor.career);
                    ECsvActorAvatar actorAvatar = LSingleton<MCsv>.Instance.Get<ECsvActorAvatar>(actorInfo.avatar);
                    rightHand = actorAvatar.right;
                    leftHand = actorAvatar.left;

                    head = head == 0 ? LSingleton<MRole>.Instance.eActor.avatar.Head.id : head;
                    body = body == 0 ? LSingleton<MRole>.Instance.eActor.avatar.Body.id : body;
                }
                if( id == (uint)DefaultFashion.HEAD) {
                    // Default head: the head comes from the career's base avatar, and other empty
                    // parts fall back to the role's own.
                    ECsvActor actorInfo = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)LSingleton<MRole>.Instance.eActor.career);
                    ECsvActorAvatar actorAvatar = LSingleton<MCsv>.Instance.Get<ECsvActorAvatar>(actorInfo.avatar);
                    head = actorAvatar.head;
                    body = body == 0 ? LSingleton<MRole>.Instance.eActor.avatar.Body.id : body;
                    leftHand = leftHand == 0 ? LSingleton<MRole>.Instance.eActor.avatar.LWeapon.id : leftHand;
                    rightHand = rightHand == 0 ? LSingleton<MRole>.Instance.eActor.avatar.RWeapon.id : rightHand;
                }
            } else {
                // Item preview: only the slot of the current tab is taken from the avatar row, and
                // any part still 0 falls back to what the role wears.
                ECsvAvatar fashionItem = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(id);
                if (menu == Menu.DRESS) {
                    body = fashionItem.body;
                } else if (menu == Menu.HEAD) {
                    head = fashionItem.head;
                } else if (menu == Menu.WEAPON) {
                    leftHand = fashionItem.lefthand;
                    rightHand = fashionItem.righthand;
                }
                
                head = head == 0 ? LSingleton<MRole>.Instance.eActor.avatar.Head.id : head;
                body = body == 0 ? LSingleton<MRole>.Instance.eActor.avatar.Body.id : body;
                leftHand = leftHand == 0 ? LSingleton<MRole>.Instance.eActor.avatar.LWeapon.id : leftHand;
                rightHand = rightHand == 0 ? LSingleton<MRole>.Instance.eActor.avatar.RWeapon.id : rightHand;
            }
            mPreviewActor.avatar.Head.id = head;
            mPreviewActor.avatar.Body.id = body;
            mPreviewActor.avatar.LWeapon.id = leftHand;
            mPreviewActor.avatar.RWeapon.id = rightHand;
            // Levels always follow the player's own, so the preview shows the fashion at the
            // player's weapon and body level.
            mPreviewActor.avatar.RWeapon.level = LSingleton<MRole>.Instance.eActor.avatar.RWeapon.level;
            mPreviewActor.avatar.LWeapon.level = LSingleton<MRole>.Instance.eActor.avatar.LWeapon.level;
            mPreviewActor.avatar.Body.level = LSingleton<MRole>.Instance.eActor.avatar.Body.level;

        } else if(menu ==Menu.FX) {
            // FX never enables confirm. The preview shows the selected star level at advance 6 on
            // the weapons (FX 0) or the body (FX 1), and keeps the player's values on the other
            // slots.
            mConfirmButton = CreateConfirmButton(mLeftPanel.GameObj);
            //  武学不让点击
            mConfirmButton.MiddleSprite.Active = true;
            //  0 为基础，以上为进阶
            uint index = id / 10;
            // Splits the packed value, so 13 gives index 1 and star level 3.
            uint starlevel = id - index * 10;
            //  武器
            if( index == 0 ) {
                mPreviewActor.avatar.RWeapon.level = starlevel;
                mPreviewActor.avatar.LWeapon.level = starlevel;
                mPreviewActor.avatar.RWeapon.advance = 6;
                mPreviewActor.avatar.LWeapon.advance = 6;
                mPreviewActor.avatar.Body.level = LSingleton<MRole>.Instance.eActor.avatar.Body.level;
                mPreviewActor.avatar.Body.advance = LSingleton<MRole>.Instance.eActor.avatar.Body.advance;
            } else {
                mPreviewActor.avatar.RWeapon.level = LSingleton<MRole>.Instance.eActor.avatar.RWeapon.level;
                mPreviewActor.avatar.LWeapon.level = LSingleton<MRole>.Instance.eActor.avatar.LWeapon.level;
                mPreviewActor.avatar.RWeapon.advance = LSingleton<MRole>.Instance.eActor.avatar.RWeapon.advance;
                mPreviewActor.avatar.LWeapon.advance = LSingleton<MRole>.Instance.eActor.avatar.LWeapon.advance;
                mPreviewActor.avatar.Body.level = starlevel;
                mPreviewActor.avatar.Body.advance = 6;
            }
        }
        else if(menu ==Menu.MODEL)
        {
            // On MODEL, confirm is enabled for the default model (sent as 0u) or for an owned
            // model, and only when that model is not already selected.
            mConfirmButton = CreateConfirmButton(mLeftPanel.GameObj);
            //  如果没有穿戴特殊时装或者与当前时装不同
            if (LSingleton<MRole>.Instance.ePartner.selectModel != id )
            {
                if(id == LSingleton<MRole>.Instance.ePartner.defaultModel )
                {
                    mConfirmButton.MiddleSprite.Active = false;
                    mConfirmButton.AddEvent(CYDATO.FEventType.OnPress, OnChangePartnerModel, 0u);
                }
                else
                {
                    if (LSingleton<MRole>.Instance.ePartner.item2model.ContainsValue(id) == true)
                    {
                        mConfirmButton.MiddleSprite.Active = false;
                        mConfirmButton.AddEvent(CYDATO.FEventType.OnPress, OnChangePartnerModel, id);
                    }else
                    {
                        mConfirmButton.MiddleSprite.Active = true;
                    }
                }
            }
            else
            {
                mConfirmButton.MiddleSprite.Active = true;
            }
        }
        // MODEL despawns both previews and spawns a new partner actor for id at 1.3 scale.
        // mPreviewActor is left null, so the next other tab creates and spawns a fresh player
        // preview.
        if(menu == Menu.MODEL )
        {
            if(mPreviewActor != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mPreviewActor);
                mPreviewActor = null;
            }
            if(mPreviewPartnerActor != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mPreviewPartnerActor);
                mPreviewPartnerActor = null;
            }
            mPreviewPartnerActor = new EActor(id, false);
            mPreviewPartnerActor.avatar.scale *= 1.3f;
            AssetManager<ActorManager>.Instance.UISpawn(mPreviewPartnerActor, mLeftPanel.transform, new Vector2(0f, -100f));
        }
        else
        {
            // Other tabs remove the partner preview first.
            if(mPreviewPartnerActor != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mPreviewPartnerActor);
                mPreviewPartnerActor = null;
            }
            if (third)
            {
                // A new preview is scaled by 1.3 once, at spawn; later calls only push the changed
                // avatar.
                mPreviewActor.avatar.scale *= 1.3f;
                AssetManager<ActorManager>.Instance.UISpawn(mPreviewActor, mLeftPanel.transform, this.UIPos);
            }
            else
                AssetManager<ActorManager>.Instance.UpdateAvatar(mPreviewActor);
        }
        return;
    }
    /// <summary>
    /// The nested object initializers set properties on the button's existing BackSprite and
    /// MiddleSprite rather than replacing them. The middle sprite starts hidden, and RefreshLeft
    /// decides whether to show it.
    /// </summary>
    private FUIButton CreateConfirmButton( GameObject parent ) {
        return new CYDATO.FUIButton(parent, 3072, 3075, LSingleton<MCsv>.Instance.Str("SuitText7"), 11102315) {
            BackSprite = { LocalScal = new Vector3(130f, 68f), },
            MiddleSprite = { LocalScal = new Vector3(130f,68f), Active = false },
            LocalPosition = new Vector3(75f, -310f),
        };
    }
    #endregion

    public void OnItem(object obj, object args,object backargs) {
        // Shows the item tip for the id bound when the icon was created, on the true press call
        // only.
        if (!(bool)backargs)
            return;
        uint id = (uint)args;
        TipsSingleton<UIHerosoulMarketTips>.Instance.mItemid = id;
        TipsSingleton<UIHerosoulMarketTips>.Instance.CreateUI();
    }
    /// <summary>
    /// Despawns both previews, drops the list root and the suit selection, resets the tab and the
    /// choice to 0 so the next open starts on the first tab, and sets RealActive on UIMain back to
    /// true.
    /// </summary>
    public void DestoryUI() {
        if( mPreviewActor!=null)AssetManager<ActorManager>.Instance.ReqDespawn(mPreviewActor);
        mPreviewActor = null;
        if(mPreviewPartnerActor!=null)AssetManager<ActorManager>.Instance.ReqDespawn(mPreviewPartnerActor);
        mPreviewPartnerActor = null;
        mSuitRoot = null;
        mSuitCacheButton.Clear();
        mSuitSelectIndex = 0;
        MainSingleton<UIMain>.Instance.RealActive = true;
        mMenu = 0;
        mChoose = 0;
    }
}
