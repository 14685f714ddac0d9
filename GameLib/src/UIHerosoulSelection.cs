/*
 * Builds a scrollable grid of hero soul buttons from the soul package held by the MHerosoul
 * singleton, with a star-filter pop list above it, and tracks which buttons are selected. Create
 * tears down any earlier panel through Clear, builds the panel, label and pop list, stores the
 * caller's filter and callbacks, then fills the grid through createButtons. Picking a star in the
 * pop list, or calling RecreateAndFilterByStar, rebuilds only the grid. Each button is keyed by
 * its soul's pos in mBtnDic, and a button counts as selected only while its FrontSprite is active,
 * which is what GetSelection and ClearSelection read. Releasing a click moves or toggles the
 * selection and then calls the caller's handler, while a long press opens the soul tips window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

/// <summary>
/// 英魂选择界面 只提供UI的生成，不包括其他逻辑
/// </summary>
public class UIHerosoulSelection
{
    /// <summary>
    /// 创建界面需要传递的参数封装
    /// </summary>
    public struct CreateParam
    {
        /// <summary>
        /// 主界面
        /// </summary>
        public GameObject RootObject;
        /// <summary>
        /// 英魂显示额外的过滤条件，如果返回false,不进行显示
        /// </summary>
        public UIHerosoulSelection.ShowButtonFilter ShowButtonFilter;
        /// <summary>
        /// 英魂选择回调，具体参照FEventHandle
        /// </summary>        
        public FEventHandle ButtonHandler;
        /// <summary>
        /// 是否允许多选
        /// </summary>
        public bool MultiSelection;
        /// <summary>
        /// 改变星级的时候触发的消息
        /// </summary>
        public UIHerosoulSelection.OnChangeStarFilter OnChangeStarFilter;
        /// <summary>
        /// 父节点
        /// </summary>
        public FUIManage Parent;
        /// <summary>
        /// 是否恢复滚动条
        /// </summary>
        public bool RestoreScroll;
        /// <summary>
        /// 面板位置
        /// </summary>
        public Vector3 PanelPos;
    }

    // 品质ID 
    public static int[] mHerosoulFonts = {
       11102315,11101015,11101115,11101215,11101315,11101715 };
    // 英魂背景
    public static int[] FONTS = new int[] {  10101015, 10101115, 10101215, 10101315, 10101715,10101415 };

    // 英魂背景副标些 这个地方做了调整，加了列表，而mAltasMainSoulSubSoulIndicator 对应的是特殊装备了主英魂和副英魂的图标    
    private static readonly int[] mAltasMainSoulSubSoulIndicator = new int[] { 
        2079/*Atlas:HeroSoulInfoband 12 第一个*/, 2077/*Atlas:HeroSoulInfoband 12 第二个 */};

    
    /// <summary>
    /// 创建界面
    /// </summary>
    /// <param name="cp">创建参数</param>
    public void Create(CreateParam cp)
    {
        // Read the cached scroll state before Clear, because Clear nulls mCacheScrollGroupArg;
        // with the steps reversed nothing would ever be restored.
        CYDATO.CacheScrollGroupArg cScroll = null;
        if (cp.RestoreScroll) cScroll = mCacheScrollGroupArg; 

        // Destroys any panel left by an earlier Create and resets state, including mSoulStar to 0,
        // so the grid built below always starts unfiltered.
        Clear();

        // 右边部分 2个部分
        float x = 0;
        // Root of every object this class builds; Clear destroys it as a whole.
        mMergeRight = new FUIPanel(cp.RootObject, "right", 5004);
        mMergeRight.LocalScal = new Vector3(560f, 540f);
        mMergeRight.LocalPosition = cp.PanelPos;


        // 英魂星标渲染 
        FUIButton ButtonRight1 = new FUIButton(mMergeRight.GameObj, 9083, 3065, "", -1);
        ButtonRight1.BackSprite.LocalScal = new Vector3(205, 64);
        ButtonRight1.MiddleSprite.LocalPosition = new Vector3(75f, 0);
        ButtonRight1.LocalPosition = new Vector3(x, 225);
        // 拥有的英魂
        new FUILabel(ButtonRight1.GameObj, LSingleton<MCsv>.Instance.Str("herosoul_record10")+":", 11101715, new FVector2(-165, 0f), UIWidget.Pivot.TopLeft);
        mHerosoulText = new FUILabel(ButtonRight1.GameObj, mHerosoulTexts[0], mHerosoulFonts[0],
               new FVector2(-40, 0), UIWidget.Pivot.TopLeft);

        // Each entry gets its index string as the first argument, and onChangeStar converts the
        // chosen button's Name into the star filter, so the two are expected to match, with entry
        // 0 meaning no filter.
        FUIPop pop = new FUIPop(ButtonRight1, 3057, 3058, -1, 185, onChangeStar, Direction.Down);
        pop.LocalPosition = new Vector3(-5f, -34f, -300f);
        for (int i = 0; i < mHerosoulTexts.Length; i++)
        {
            pop.AddButton(i.ToString(), 3058, new FVector2(175, 60), -1, mHerosoulTexts[i], mHerosoulFonts[i]);
        }

        

        mSoulHandle = cp.ButtonHandler;

        mBtnDic = new Dictionary<int, FUIButton>();
        mCanShow = cp.ShowButtonFilter;        
        mOnChangeStarFilter = cp.OnChangeStarFilter;

        // Runs before any soul button exists, while mBtnDic is still empty.
        if(mOnChangeStarFilter != null) mOnChangeStarFilter();

        // Holds every soul button; createButtons clears and refills it on each rebuild.
        mPackageGroup = new FUIScrollGroup(mMergeRight.GetAnchor(UIWidget.Pivot.TopLeft), new Vector2(x-265, 289), new Vector4(267.28f, -317, 600, 445), new Vector2(5, 5), FUIScrollGroup.STYLE.VERTICLE);

        // 参数传递
        mMultiSelection = cp.MultiSelection;
        mParentWindow = cp.Parent;



        // mSoulStar is 0 here after Clear, so this lists every soul that passes mCanShow.
        createButtons(mSoulStar);        

        // createButtons has just hooked OnCacheScrollArg, so the saved state is applied again and
        // then read back as the new cache.
        if(cp.RestoreScroll)
        {
            mPackageGroup.SetScrollGroupArg(cScroll);
            mCacheScrollGroupArg = mPackageGroup.GetScrollGroupArg();
        }

    }


    /// <summary>
    /// 过滤后重新生成
    /// </summary>
    public void RecreateAndFilterByStar(int star)
    {
        // 过滤后要重新生成
        mCacheScrollGroupArg = null;
        // Needs a prior Create, since createButtons uses mPackageGroup and mHerosoulText without
        // null checks; star indexes six-entry arrays, so only 0 to 5 are valid.
        createButtons(star);
    }

    /// <summary>
    /// Leaves mHerosoulText, mOnChangeStarFilter, mMultiSelection and mSoulFirst as they are; the
    /// next Create replaces them.
    /// </summary>
    public void Clear()
    {
        if(mMergeRight != null) { UnityEngine.GameObject.DestroyImmediate(mMergeRight.GameObj); mMergeRight = null; }
        mSoulStar = 0;
        mPackageGroup = null;
        mSoulHandle = null;
        mBtnDic = null;
        mCanShow = null;
        mCacheScrollGroupArg = null;
        mCreateSouls.Clear();
        mSingleSeleted = -1;
        mParentWindow = null;
    }

    /// <summary>
    /// 选择
    /// </summary>
    /// <param name="selectIndex"></param>
    public void Select(int selectIndex)
    {
        onSelect(selectIndex);
    }

	public int FirstSoulPos
	{
		// pos of the first soul that passed the filter in the latest build; if none passed, it
		// keeps its earlier value.
		get { return mSoulFirst; }
	}

    public int SoulStarFilter { get { return mSoulStar; } }
    /// <summary>
    /// -1 when nothing is selected in single mode; not kept up to date in multi mode.
    /// </summary>
    public int SelectedIndex { get { return mSingleSeleted; } }

    /// <summary>
    /// Souls actually shown, in grid order; the same list is refilled on each rebuild, so its
    /// contents change under any caller holding it.
    /// </summary>
    public IEnumerable<Soul> FiltedSoul { get { return mCreateSouls; } }

    /// <summary>
    /// 清理选择
    /// </summary>
    public void ClearSelection()
    {
        // Multi mode hides every front sprite; single mode hides only the current one and resets
        // the index to -1.
        if(mBtnDic == null) return;
        if(mMultiSelection)
        {
            foreach(FUIButton btn in mBtnDic.Values)
            {
                btn.FrontSprite.Active = false;
            }
            
        }
        else
        {            
            FUIButton btn = null;
            if(mBtnDic.TryGetValue(mSingleSeleted,out btn)) btn.FrontSprite.Active = false;
            mSingleSeleted = -1;
        }
    }
    /// <summary>
    /// 获取选择的部分 返回一个迭代器
    /// </summary>
    /// <returns></returns>
    public IEnumerable<int> GetSelection()
    {
        // Runs lazily as an iterator. Multi mode yields the pos key of each button whose front
        // sprite is active, in dictionary order; single mode yields exactly one value, which is -1
        // when nothing is selected.
        if(mMultiSelection)
        {
            IEnumerator<KeyValuePair<int, FUIButton>> ier = mBtnDic.GetEnumerator();
            while(ier.MoveNext())
            {
                KeyValuePair<int, FUIButton> item = ier.Current;
                if(item.Value.FrontSprite.Active)
                {
                    yield return item.Key;
                }
            }
        }
        else
        {
            yield return mSingleSeleted;
        }
    }
    void onChangeStar(string index, FUIButton selectButton)
    {
        // Called before the rebuild, so the callback still sees the old grid and mSoulStar.
        if(mOnChangeStarFilter != null) mOnChangeStarFilter();

        // 星级
        int star = Convert.ToInt32(selectButton.Name);       
        // Convert.ToInt32 throws on a non-numeric name. Example: entry "3" rebuilds with star 3
        // and sets the label to mHerosoulColor[3] + mHerosoulTexts[3] + "[-]".
        RecreateAndFilterByStar(star);
    }

    /// <summary>
    /// 创建选择列表
    /// </summary>
    /// <param name="filterStar"></param>
    void createButtons(int filterStar)
    {
        if(mBtnDic != null) mBtnDic.Clear();
        mPackageGroup.Clear();

        bool first = false;
        // Lets the scroll group report its state into mCacheScrollGroupArg, which the restore step
        // in Create reads.
        mPackageGroup.OnToCacheScrollArg = OnCacheScrollArg;

        // NGUI colour tags wrap the label text; a filterStar above 5 throws here, before any soul
        // is listed.
        mHerosoulText.text = mHerosoulColor[filterStar] + mHerosoulTexts[filterStar] + "[-]";

        // 星级记录
        mSoulStar = filterStar;

        List<Soul> _Soullist = new List<Soul>();

        mCreateSouls.Clear();

        // 0 means no star filter; any other value keeps only souls whose star equals it.
        if(filterStar == 0)
        {
            _Soullist.AddRange(LSingleton<MHerosoul>.Instance.mSoulPackage.Values);
        }
        else
        {
            foreach(Soul _Soul in LSingleton<MHerosoul>.Instance.mSoulPackage.Values)
            {
                if(_Soul.star != filterStar) continue;
                _Soullist.Add(_Soul);
            }
        }



        //combat > level > star
        // 已装备>combat,>level,>star 排名
        _Soullist.Sort(delegate(Soul s1, Soul s2) {
           // Order is state descending, then combat descending, then level descending, and star
           // ascending on a full tie. Example: equal state and combat with levels 10 and 8 puts
           // the level-10 soul first.
           if(s1.state > s2.state) return -1;
           else if(s1.state < s2.state) return 1;
           else
           {
                if(s1.combat > s2.combat) return -1;
                else if(s1.combat < s2.combat) return 1;
                else
                {
                    if (s1.level > s2.level) return -1;
                    else if (s1.level < s2.level) return 1;
                    else return s1.star.CompareTo(s2.star);
                }
           }
        });
        // 位置全部都是重ButtonLeft开始
        Vector3 _Position = new Vector3(87f, -189f);
        // 创建
        int count = 0;
        foreach(Soul _Soul in _Soullist)
        {
            // mCanShow receives the soul's pos; rejected souls take no grid slot and cannot become
            // mSoulFirst.
            if(mCanShow != null && !mCanShow(_Soul.pos)) continue;
            if(!first)
            {
                first = true;
                // Recorded before the button is built, so a soul whose button fails below can
                // still be the first.
                mSoulFirst = _Soul.pos;
            }

			int unselectIndex = 14503;
			if(mMultiSelection)
			{
                unselectIndex = 9052;
            }



            FUIButton _Button = CreateOneSoulButton(mPackageGroup.GameObj, _Soul, unselectIndex, _Position);

            // CreateOneSoulButton returns null after logging an exception; that soul gets no slot,
            // no dictionary entry and no place in mCreateSouls.
            if(_Button == null) continue;

			if(mMultiSelection)
			{
                _Button.FrontSprite.LocalScal = new Vector3(144, 144, 1);
                _Button.FrontSprite.LocalPosition = new Vector3(0f, 28, 0);
            }
            else
            {
                _Button.FrontSprite.LocalScal = new Vector3(220,220);
            }

            _Button.FrontSprite.Active = false; // 未选择状态 显示未选择
            // 添加事件
            IFOnLongAndClick _Temp = _Button.AddEvent(FEventType.OnLongAndClick, OnSoulClick, _Soul) as IFOnLongAndClick;
            // 滚动条可以点击事件
            _Temp.gap = 0.5f;
            _Temp.changePosAnchor = mPackageGroup.transform;

            // Keyed by pos, so when two souls share a pos only the later button can be reached for
            // selection.
            if(mBtnDic != null)mBtnDic[_Soul.pos] = _Button;
            mPackageGroup.AddObject(_Button.GameObj);
            // Three columns. x starts at 87 and steps by 181, and every third button resets x and
            // drops one row of 193. Example: counts 0, 1 and 2 sit at x 87, 268 and 449 on y -189;
            // count 3 starts at (87, -382); count 6 at (87, -575).
            if((count + 1) % 3 == 0) _Position = new Vector3(87f, (float)(-189 - 193 * ((count+1) / 3))); 
            else _Position += new Vector3(181f, 0);
            ++count;

            mCreateSouls.Add(_Soul);
        }
    }

    /// <summary>
    /// Builds one soul tile under parent at pos: icon and name, a level badge, a main or sub-soul
    /// marker, a bar and combat labels. Any exception during the build is logged and returns null
    /// instead of propagating.
    /// </summary>
    public static FUIButton CreateOneSoulButton(GameObject parent, Soul soul, int chooseIcon, Vector3 pos)
    {
        try
        {
            // 最外面的图标
            FUIButton button = new FUIButton(parent, 5004, soul.icon, chooseIcon,
            soul.name, starToFontID(soul));
             
            button.BackSprite.LocalScal = new Vector3(165, 175);
            button.MiddleSprite.LocalPosition = new Vector3(0, 28);
            button.Label.LocalPosition = new Vector3(0, -38);
            button.LocalPosition = pos;
            // 等级
            FUIButton levelButton = new FUIButton(button.GameObj, 3100, soul.level.ToString(), 10102315);
            levelButton.LocalPosition = new Vector3(35f, -10f, 0);        
            levelButton.BoxCollider.enabled = false;
            // 0：未装备 1：主魂 2：副魂
            if(soul.state != Soul.STATE.NORMAL)
            {
                // STATE.MAIN picks the first marker, and every other non-normal state picks the
                // second, each with matching MainSoul or ViceSoul text.
                int IconID = soul.state == Soul.STATE.MAIN ? mAltasMainSoulSubSoulIndicator[0] : mAltasMainSoulSubSoulIndicator[1];
                string StateText = soul.state == Soul.STATE.MAIN ? LSingleton<MCsv>.Instance.Str("MainSoul") : LSingleton<MCsv>.Instance.Str("ViceSoul");
                FUIButton coverButton = new FUIButton(button.GameObj, IconID, StateText, 10101415);
                coverButton.BackSprite.LocalScal = new Vector3(80, 80);
                coverButton.LocalPosition = new Vector3(-40f, 47f, 0);
                coverButton.Label.LocalPosition = new Vector3(-7f, 12f, 0f);            
                coverButton.Label.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,45f));
                coverButton.BoxCollider.enabled = false;
            }

            LUtil.UseVariable(soul.star);

            //等级 ，星级显示
            FUISprite sprite = FUISprite.Create(button.GetAnchor(UIWidget.Pivot.TopRight), 5006);
            sprite.LocalScal = new Vector3(button.BackSprite.LocalScal.x - 20, 15f);
            sprite.LocalPosition = new Vector3(0, 25f);
            // 战斗力
            new FUILabel(button.GameObj, LSingleton<MCsv>.Instance.Str("force")+":", 10101815, new FVector2(-40, -63), UIWidget.Pivot.TopLeft);
            // 战斗力具体数值
            new FUILabel(button.GameObj, soul.combat.ToString(), 10102315,new FVector2(-10, -65),UIWidget.Pivot.Center);

            Vector3 _Scale = FUITool.GetObjScal(button.GameObj);        
            // The collider takes the tile's measured scale, with its centre x moved to 10 and its
            // z kept.
            button.BoxCollider.size = _Scale;
            button.BoxCollider.center = new Vector3(10, 0, button.BoxCollider.center.z);
            
            return button;
        }
        catch(System.Exception e)
        {
            LUtil.LogError(e.ToString());
            return null;
        }
    }

    // 滚动条里面缓存
    void OnCacheScrollArg(CacheScrollGroupArg arg)
    {
        mCacheScrollGroupArg = arg;
    }

    // 英魂选择回调
    void OnSoulClick(object obj, object args, object backargs)
    {
        
        // backargs carries the press kind; kinds other than TimeOut and Up are ignored.
        switch((LongAndClickType)backargs)
        {
            // Long press shows the tips for the soul's pos unless isHerosoulRonghe is set, and
            // leaves the selection unchanged. A parent that is a UITipsWindowBase becomes the
            // window the tips jump back to.
            case LongAndClickType.TimeOut:
            {
                // 剧情中屏蔽所有的英魂tips 3星过后，在英魂融合战中有该功能， 因此此处先屏蔽融合中的tips
                if(!LSingleton<UINewbieGuide>.Instance.isHerosoulRonghe)
                {
                    Soul _Data = (Soul)args;
                    TipsSingleton<UIHerosoulTips>.Instance.ShowWithIndex(_Data.pos, -1);
                    if(mParentWindow is UITipsWindowBase)
                    { 
                        TipsSingleton<UIHerosoulTips>.Instance.SetJumpBackUI(mParentWindow); 
                    }
                }
            }
            break;
            case LongAndClickType.Up: 
            {
                // A release while the tips are open only closes them, so releasing after a long
                // press neither selects nor calls the handler.
                if (TipsSingleton<UIHerosoulTips>.Instance.IsActive == true)
                {
                    TipsSingleton<UIHerosoulTips>.Instance.DestoryUI();
                }
                else
                {
                    Soul _Data = args as Soul;
                    if(_Data != null)
                    {
                        // Selection changes before mSoulHandle runs, so the handler can read it
                        // through GetSelection or SelectedIndex.
                        onSelect(_Data.pos);
                    }
                    mSoulHandle(obj, args, backargs);
                }
            }
            break;
        }
    }
    // soul 的唯一键
    void onSelect(int soulPos)
    {
        // Does nothing before Create or after Clear.
        if(mBtnDic == null) return;
        
        FUIButton button = null;
        if(mMultiSelection)
        {
            if(mBtnDic.TryGetValue(soulPos, out button))
            {
                // Multi mode toggles the button; a pos with no button is ignored.
                if(button.FrontSprite.Active)button.FrontSprite.Active = false;
                else button.FrontSprite.Active = true;
            }
        }
        else
        {
            FUIButton unButton = null;
            // 单选模式下把之前的选择取消了
            if(mBtnDic.TryGetValue(mSingleSeleted, out unButton)) unButton.FrontSprite.Active = false;

            // The previous highlight is already off at this point, so an unknown pos logs an error
            // and leaves nothing lit while mSingleSeleted keeps its old value.
            if(!mBtnDic.TryGetValue(soulPos, out button))
            {
                LUtil.LogError("button Null:" + soulPos);
                return;
            }
            mSingleSeleted = soulPos;
            // Resets the scale before the tween, so each selection starts at 220 and ping-pongs
            // toward 180 over 0.3 seconds.
            button.FrontSprite.LocalScal = new Vector3(220, 220);
            button.FrontSprite.Active = true;
            button.FrontSprite.TweenScale(new Vector3(180, 180), 0.3f, 0.0f, null, null, UITweener.Style.PingPong);
        }
    }

    /// <summary>
    /// Maps star 1 to 6 to FONTS[star - 1]; for example star 3 gives index 2, which is 10101215. A
    /// star outside that range logs an error and falls back to FONTS[0].
    /// </summary>
    static int starToFontID(Soul soul)
    {
        int star = soul.star;
        if(star -1 < 0 || star-1 >= FONTS.Length)
        {
            LUtil.LogError("Error soul star: " + star);
            return FONTS[0];
        }
        return FONTS[star - 1];
    }

    // 当前过滤条件星级
    private int mSoulStar = 0;
    private int mSoulFirst = 0;
    /// <summary>
    /// Overwritten by Create from CreateParam.
    /// </summary>
    private bool mMultiSelection = true;


    // 收纳堆
    private FUIScrollGroup mPackageGroup = null;
    private FEventHandle mSoulHandle = null;
    /// <summary>
    /// Maps soul pos to its button in the current grid; Create replaces it and Clear nulls it.
    /// </summary>
    private Dictionary<int, FUIButton> mBtnDic = null;
    private ShowButtonFilter mCanShow = null;
    private FUILabel mHerosoulText = null;
    /// <summary>
    /// Read from MCsv when the instance is constructed, not on each Create; index 0 is the label
    /// for no star filter.
    /// </summary>
    private string[] mHerosoulTexts = {
LSingleton<MCsv>.Instance.Str("PartnerHerosoul1"),
LSingleton<MCsv>.Instance.Str("PartnerHerosoul2"), 
LSingleton<MCsv>.Instance.Str("PartnerHerosoul3"),
LSingleton<MCsv>.Instance.Str("PartnerHerosoul4"), 
LSingleton<MCsv>.Instance.Str("PartnerHerosoul5"),
LSingleton<MCsv>.Instance.Str("PartnerHerosoul6")};
    /// <summary>
    /// NGUI hex colour prefixes, each used with the mHerosoulTexts entry at the same index.
    /// </summary>
    private string[] mHerosoulColor = { "[ffffff]", "[52fe9c]", "[49f4fe]", "[e368ff]", "[fe1e1c]", "[ff7723]" };

    // 生成的数据
    private List<Soul> mCreateSouls = new List<Soul>();

    // 缓存滚动条
    private CacheScrollGroupArg mCacheScrollGroupArg = null;
    // 改变星级的时候过滤 点击点击按钮的时候是在此处面板中打开提示框的
    public delegate void OnChangeStarFilter();
    private OnChangeStarFilter mOnChangeStarFilter = null;


    private FUIManage mParentWindow = null;

    // 右边的滚动条
    FUIPanel mMergeRight = null;

    /// <summary>
    /// pos of the highlighted soul in single mode, or -1 for none.
    /// </summary>
    int mSingleSeleted = -1;

    /// <summary>
    /// 返回true表示显示当前物品
    /// </summary>
    public delegate bool ShowButtonFilter(int index);

}
