/*
 * Shows a two-pane soul picker for one partner slot, given by mIndex. The right pane is a
 * scrolling grid of souls from MHerosoul's package, with a star-grade dropdown; it is filtered by
 * SoulFilter and sorted by combat. The left pane is rebuilt for whichever soul is highlighted,
 * showing its stats, 3D model, skills and a put-on/take-down button. Control flows from OnCreateUI
 * to CreatePackage, then ChangeStar, then SoulSelect and RefreshLeft. Clicks on grid buttons come
 * back through OnSoulSelect. The action button goes to OnOp, which calls CPartner. RefreshUI
 * re-syncs the highlight and the equipped marker afterwards. mSelect must be set before the grid
 * is built, because the filter reads it.
 */
using System;
using System.Collections.Generic;
using CYDATO;
using UnityEngine;

public class UIPartnerHerosoulTips : TipsSingleton<UIPartnerHerosoulTips> {
    private FUIPanel mTipsPanel = null;
    private FUIPanel mLeftPanel = null;
    private Dictionary<int, FUIButton> mSoulBtn = null;
    /// <summary>
    /// Package position of the soul whose details the left pane currently shows; its grid button
    /// has its FrontSprite turned on.
    /// </summary>
    private int mSoulIndex = 0;
    public int mIndex = 0;
    /// <summary>
    /// Package position of the soul equipped in slot mIndex, with 0 treated as "none". Its grid
    /// button shows the MiddleSprite marker.
    /// </summary>
    public int mSelect = 0;
    private int mSoulStar = 0;
    /// <summary>
    /// Package position of the first soul that passed the filter in the last ChangeStar. It is used
    /// as the default selection when the slot is empty, and it keeps its old value if nothing
    /// passed.
    /// </summary>
    private int mSoulFirst = 0;

    private FUIScrollGroup mPackageGroup = null;
    private FEventHandle mSoulHandle = null;

    private Dictionary<int, FUIButton> mBtnDic = null;
    private CanShow mCanShow = null;
    /// <summary>
    /// Filter for the grid: it gets a package position and returns true to show that soul.
    /// </summary>
    public delegate bool CanShow(int index);

    private FUILabel mHerosoulText = null;
    /// <summary>
    /// Dropdown captions indexed by star filter, where 0 is the "all" entry and 1 to 5 are grades.
    /// mHerosoulColor and mHerosoulFonts use the same index.
    /// </summary>
    string[] mHerosoulTexts = new string[]{
        LSingleton<MCsv>.Instance.Str("PartnerHerosoul1"),
        LSingleton<MCsv>.Instance.Str("PartnerHerosoul2"),
        LSingleton<MCsv>.Instance.Str("PartnerHerosoul3"),
        LSingleton<MCsv>.Instance.Str("PartnerHerosoul4"),
        LSingleton<MCsv>.Instance.Str("PartnerHerosoul5"),
        LSingleton<MCsv>.Instance.Str("PartnerHerosoul6")
    };

    /// <summary>
    /// Color tags placed in front of the dropdown caption; ChangeStar closes each one with "[-]".
    /// </summary>
    string[] mHerosoulColor = new string[]{
        "[ffffff]",
        "[52fe9c]",
        "[49f4fe]",
        "[e368ff]",
        "[fe1e1c]",
        "[ff7723]"
    };
    public static int[] mHerosoulFonts = new int[]{
        11102315,
        11101015,
        11101115,
        11101215,
        11101315,
        11101715
    };

    public EActor mActor;

    /// <summary>
    /// Model scale factors keyed by actor id (soul id divided by 100). They are filled only when
    /// SConfig.IsEN() is true, and only the first time, so in other locales the dictionary stays
    /// null and models keep their scale.
    /// </summary>
    Dictionary<int, float> bigIds;
    private GameObject mLeftObj;
    protected override void OnCreateUI() {
        if (SConfig.IsEN() && bigIds == null) {
            bigIds = new Dictionary<int, float>();
            bigIds[7052] = 0.7f;
            bigIds[7034] = 0.8f;
            bigIds[7039] = 0.7f;
            bigIds[7028] = 0.8f;
        }
        Vector3 screenScal = FUITool.GetScreenScal();
        FUISprite back = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, new FVector4(screenScal.x, screenScal.y, 0, 0));

        back.Alpha = 0.7f;

        mTipsPanel = new FUIPanel(Center, "tipsObj", 5009);
        mTipsPanel.LocalScal = new Vector3(1170, 685);
        mTipsPanel.AddCollider();

        FUIButton closeTips = new FUIButton(mTipsPanel.GameObj, 3223, "", -1);
        closeTips.LocalPosition = new Vector3(552, 302);
        closeTips.AddEvent(FEventType.OnPress, OnClose);

        mLeftPanel = new FUIPanel(mTipsPanel.GameObj, "left", 5004);
        mLeftPanel.LocalScal = new Vector3(545, 565);
        mLeftPanel.LocalPosition = new Vector3(-284, -20);

        FUISprite ls = FUISprite.Create(mLeftPanel.GetAnchor(UIWidget.Pivot.Bottom), 5006, null);
        ls.LocalScal = new Vector3(mLeftPanel.LocalScal.x - 20, 15);

        // Read before CreatePackage so that SoulFilter, running inside ChangeStar, keeps this
        // slot's own equipped soul in the grid even though it is marked isPutOn.
        mSelect = LSingleton<MRole>.Instance.ePartner.souls[mIndex];

        FUIPanel rightPanel = new FUIPanel(mTipsPanel.GameObj, "right", 5004);
        rightPanel.LocalScal = new Vector3(560, 565);
        rightPanel.LocalPosition = new Vector3(275, -20);

        FUISprite fs = FUISprite.Create(rightPanel.GetAnchor(UIWidget.Pivot.Bottom), 5006, null);
        fs.LocalScal = new Vector3(rightPanel.LocalScal.x - 20, 15);

        mSoulBtn = new Dictionary<int, FUIButton>();
        CreatePackage(rightPanel, OnSoulSelect, mSoulBtn, SoulFilter);
        // When no soul passed the filter, nothing is selected and the left pane stays empty.
        // Otherwise the equipped soul is selected if there is one, else the first one listed.
        if(mSoulBtn.Count != 0){
            if(mSelect != 0)
                SoulSelect(mSelect);
            else
                SoulSelect(mSoulFirst);
        }
    }

    /// <summary>
    /// Re-renders the left pane for the current selection, so the action button text matches the
    /// new state. It then moves the equipped marker: the old holder's MiddleSprite is hidden, and
    /// if op is true pos becomes mSelect and gets the marker; if op is false mSelect is cleared to
    /// 0. It does nothing when the UI is not open.
    /// </summary>
    public void RefreshUI(bool op, int pos){
        if(mTipsPanel == null || mTipsPanel.GameObj == null)return;
        SoulSelect(mSoulIndex);
        FUIButton last;
        if(mSelect != 0){
            if(mSoulBtn.TryGetValue(mSelect,out last)){
                last.MiddleSprite.Active = false;
            }
        }
        if(op){
            mSelect = pos;
            if(mSoulBtn.TryGetValue(mSelect,out last)){
                last.MiddleSprite.Active = true;
            }
        }else{
            mSelect = 0;
        }
    }

    /// <summary>
    /// Click handler for grid buttons; args is the Soul attached to the button in ChangeStar.
    /// </summary>
    public void OnSoulSelect(object obj, object args, object backargs) {
        Soul soul = (Soul)args;
        SoulSelect(soul.pos);



    }

    /// <summary>
    /// Moves the FrontSprite highlight from the old mSoulIndex to index, then rebuilds the left
    /// pane. TryGetValue means an index with no button (for example, one filtered out) simply gets
    /// no highlight.
    /// </summary>
    public void SoulSelect(int index) {
        FUIButton btn = null;
        if (mSoulBtn.TryGetValue(mSoulIndex, out btn)) btn.FrontSprite.Active = false;

        btn = null;
        if (mSoulBtn.TryGetValue(index, out btn)) btn.FrontSprite.Active = true;

        mSoulIndex = index;

        RefreshLeft(mSoulIndex);
    }

    /// <summary>
    /// Keeps this slot's equipped soul and every soul that is not worn, and hides souls worn
    /// elsewhere.
    /// </summary>
    public bool SoulFilter(int pos) {
        if (pos == mSelect) return true;

        Soul soul = LSingleton<MHerosoul>.Instance.mSoulPackage[pos];

        if (soul.isPutOn ) return false;

        return true;
    }

    public void OnClose(object obj, object args, object backargs) {
        // Closes only when backargs is false.
        if ((bool)backargs) return;
        DestoryUI();
    }

    /// <summary>
    /// Rebuilds the whole left pane for the soul at package position index.
    /// </summary>
    public void RefreshLeft(int index) {
        Soul soul = LSingleton<MHerosoul>.Instance.mSoulPackage[index];

        int[] values = new int[5];
        SCommon.Attr[] attrs = new SCommon.Attr[]{
            SCommon.Attr.patk,
            SCommon.Attr.pdef,
            SCommon.Attr.matk,
            SCommon.Attr.mdef,
            SCommon.Attr.hp
        };

        string v = soul.name;

        Dictionary<uint, ECsvBase> dic = LSingleton<MCsv>.Instance.GetDict<ECsvRoleAttr>();
        ECsvRoleAttr soulAttr = dic[(uint)soul.id] as ECsvRoleAttr;
        for (int i = 0; i < attrs.Length; ++i) {
            string attr = attrs[i].ToString();
            // The hp stat's table columns are named with "hpmax". The label below still uses "hp"
            // as its text key.
            if (attr == "hp") attr = "hpmax";
            float vale = soulAttr[attr].ToFloat();
            float step = soulAttr[attr + "_step"].ToFloat();
            // The value is base plus level times step, truncated to int. For example, base 100,
            // step 12.5 and level 4 give 100 + 50 = 150.
            int num = (int)(vale + soul.level * step);

            values[i] = num;

        }

        int stage = soul.GetStage();
        v = string.Format(LSingleton<MCsv>.Instance.Str("kr_soul_tips"), stage, v, soul.level);

        // The previous pane's root is destroyed at once, with every child under it, so each
        // selection starts from an empty container.
        if (mLeftObj != null) UnityEngine.GameObject.DestroyImmediate(mLeftObj);
        mLeftObj = FUITool.AddEmptyObject(mLeftPanel.GameObj, "obj");
        mLeftObj.transform.localPosition = new Vector3(22, 5);
        new FUILabel(mLeftObj, v, UIHerosoulEx.mHerosoulFonts[soul.star], new FVector2(-285, 225), UIWidget.Pivot.Left);

        FUI.SpriteWithId(mLeftObj, 1052, UIWidget.Pivot.Center, new FVector4(0, 0, 90, 225));
        UIFontSprite fontSprite = new UIFontSprite(mLeftObj, soul.combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
        fontSprite.LocalPosition = new Vector3(142, 224);

        FUISprite.Create(mLeftObj, 5008, new FVector2(0, 200), UIWidget.Pivot.Center).LocalScal = new Vector3(500, 4);

        FUIPanel stagePanel = new FUIPanel(mLeftObj,"stage", 13003);
        stagePanel.LocalScal = new Vector3(225, 385);
        stagePanel.LocalPosition = new Vector3(-155, -15);

        // The previous model is despawned before the new one is spawned, so only one actor lives
        // in the stage panel. The actor id is the soul id divided by 100.
        if (mActor != null) AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
        mActor = new EActor((uint)soul.id / 100, false);
        // The scale factor applies only in the English configuration. For example, a soul id of
        // 705203 gives actor 7052, and its avatar scale is multiplied by 0.7.
        if (bigIds != null && bigIds.ContainsKey(soul.id / 100)) {
            mActor.avatar.scale *= bigIds[soul.id / 100];
        }
        AssetManager<ActorManager>.Instance.UISpawn(mActor, stagePanel.transform, new Vector2(-0.68f, -150));


        new FUILabel(mLeftObj, LSingleton<MCsv>.Instance.Str("herosoul_text17"), 10101715, new FVector2(13, 170));

        FVector2 pos = new FVector2(25, 132);
        // Two stat columns 150 apart with rows 30 apart. Five stats fill rows at y=132, 102 and
        // 72, and the last row holds only hp.
        for (int i = 0; i < attrs.Length; ++i) {
            new FUILabel(mLeftObj, LSingleton<MCsv>.Instance.Str(attrs[i].ToString()) + "：" + values[i], 10101815, pos, UIWidget.Pivot.Center);

            if ((i + 1) % 2 == 0) pos = new FVector2(25, 132 - 30 * ((i + 1) / 2));
            else pos += new FVector2(150, 0);
        }

        new FUILabel(mLeftObj, LSingleton<MCsv>.Instance.Str("herosoul_text18"), 10101715, new FVector2(13, 25));

        // Skill ids hold the skill row in all but their last two digits: id/100 picks the
        // ECsvSkill row for the icon, and the full id picks the level row for the description. A
        // zero id draws a placeholder sprite instead.
        if (soul.skill != 0) {
            ECsvSkill csvSkill = LSingleton<MCsv>.Instance.Get<ECsvSkill>((uint)soul.skill / 100);
            ECsvSkillLv csvSkillLv = LSingleton<MCsv>.Instance.Get<ECsvSkillLv>((uint)soul.skill, true);


            string str = csvSkillLv.desc;
            // An empty description is replaced by a fixed placeholder text.
            if (string.IsNullOrEmpty(str)) str = "无";


            FUIButton btn = new FUIButton(mLeftObj, 12015, csvSkill.ico, str, 10102315);
            btn.LocalPosition = new Vector3(0, -45);
            btn.BackSprite.LocalPosition = new Vector3(20, 0);
            btn.MiddleSprite.LocalPosition = new Vector3(20, 0);
            btn.Label.Pivot = UIWidget.Pivot.Left;
            btn.Label.LocalPosition = new Vector3(80, 0);
            btn.Label.MaxWidth = 160;


            if (SConfig.IsEN()) {
                btn.Label.LabelScal = new Vector3(18, 18);
            }
        }
        else {
            FUISprite.Create(mLeftObj, 12017, new FVector2(25, -45), UIWidget.Pivot.Center);
        }

        new FUILabel(mLeftObj, LSingleton<MCsv>.Instance.Str("herosoul_text19"), 10101715, new FVector2(13, -120));

        // The extra skill follows the same id split and layout as the main skill, 145 units lower.
        if (soul.skillex != 0) {
            ECsvSkill csvSkillex = LSingleton<MCsv>.Instance.Get<ECsvSkill>((uint)soul.skillex / 100);
            ECsvSkillLv csvSkillLvex = LSingleton<MCsv>.Instance.Get<ECsvSkillLv>((uint)soul.skillex, true);

            string str = csvSkillLvex.desc;
            if(string.IsNullOrEmpty(str)) str = "null";

            FUIButton btn = new FUIButton(mLeftObj, 12015, csvSkillex.ico, str, 10102315);
            btn.LocalPosition = new Vector3(0, -190);
            btn.BackSprite.LocalPosition = new Vector3(20,0);
            btn.MiddleSprite.LocalPosition = new Vector3(20, 0);
            btn.Label.Pivot = UIWidget.Pivot.Left;
            btn.Label.LocalPosition = new Vector3(80, 0);
            btn.Label.MaxWidth = 160;


            if (SConfig.IsEN()) {
                btn.Label.LabelScal = new Vector3(18, 18);
            }
        }
        else {
            FUISprite.Create(mLeftObj, 12017, new FVector2(25, -190), UIWidget.Pivot.Center);
        }

        string txt;
        bool il;

        // il travels to OnOp as args: true means the button equips this soul, false means it
        // removes the soul worn in this slot.
        if (soul.isPutOn) {
            txt = LSingleton<MCsv>.Instance.Str("takedown_soul");
            il = false;
        }
        else {
            txt = LSingleton<MCsv>.Instance.Str("puton_soul");
            il = true;
        }

        FUIButton putOn = new FUIButton(mLeftObj, 3072, txt, 11102315);
        putOn.BackSprite.LocalScal = new Vector3(136, 68);
        putOn.LocalPosition = new Vector3(-155, -250);
        putOn.AddEvent(FEventType.OnPress, OnOp, il);

    }

    /// <summary>
    /// Acts only when backargs is true. It equips the highlighted package soul into the slot, or
    /// takes the slot's soul off. The slot is sent as mIndex + 1, while souls[] is read with
    /// mIndex.
    /// </summary>
    public void OnOp(object obj, object args, object backargs) {
        bool allow = (bool)backargs;
        if (!allow) return;
        bool op = (bool)args;
        if (op) {
            LSingleton<CPartner>.Instance.PutOnSoul(mSoulIndex, mIndex + 1);
        }
        else {
            LSingleton<CPartner>.Instance.TakeDownSoul(mIndex + 1);
        }

    }

    /// <summary>
    /// Remembers the click handler, the button map and the filter for later ChangeStar calls. It
    /// then builds the star dropdown and the scroll group, and fills the grid with the "all"
    /// filter. It must run before ChangeStar, which uses mPackageGroup and mHerosoulText.
    /// </summary>
    public void CreatePackage(FUIPanel root, FEventHandle handle, Dictionary<int, FUIButton> btnDic = null, CanShow canshow = null) {
        mSoulHandle = handle;
        mBtnDic = btnDic;
        mCanShow = canshow;
        mSoulStar = 0;

        FUIButton back = new FUIButton(root.GameObj, 9083, 3065, "", -1);

        back.BackSprite.LocalScal = new Vector3(205, 64);
        back.MiddleSprite.LocalPosition = new Vector3(75, 0);
        back.LocalPosition = new Vector3(-18, 225);

        new FUILabel(back.GameObj, LSingleton<MCsv>.Instance.Str("herosoul_record10") + ":", 11101715, new FVector2(-165, 0), UIWidget.Pivot.Center);
        mHerosoulText = new FUILabel(back.GameObj, mHerosoulTexts[0], mHerosoulFonts[0], new FVector2(-40, 0), UIWidget.Pivot.Center);

        FUIPop levelPop = new FUIPop(back, 3057, 3058, -1, 185, OnChangeStar, Direction.Down);
        levelPop.LocalPosition = new Vector3(-5, -34, -300);
        // Dropdown buttons are named "0" to "5" after their index; OnChangeStar parses the Name
        // back into the star filter.
        for (int i = 0; i < mHerosoulTexts.Length; ++i) {
            levelPop.AddButton(i.ToString(), 3058, new FVector2(175, 60), -1, mHerosoulTexts[i], mHerosoulFonts[i]);
        }

        mPackageGroup = new FUIScrollGroup(root.GetAnchor(UIWidget.Pivot.Center), new Vector2(-265, 289), new Vector4(267.28f,-317,600,445), new Vector2(5, 5), FUIScrollGroup.STYLE.VERTICLE, true);
        ChangeStar(mSoulStar);
    }

    public void OnChangeStar(string index, FUIButton selectButton) {
        int star = Convert.ToInt32(selectButton.Name);
        ChangeStar(star);
    }

    /// <summary>
    /// Clears the button map and the grid, then rebuilds both for one star filter.
    /// </summary>
    public void ChangeStar(int star) {
        if (mBtnDic != null) mBtnDic.Clear();
        mPackageGroup.Clear();
        bool first = false;

        mHerosoulText.text = mHerosoulColor[star] + mHerosoulTexts[star] + "[-]";

        mSoulStar = star;
        List<Soul> list = new List<Soul>();

        if (star == 0) list.AddRange(LSingleton<MHerosoul>.Instance.mSoulPackage.Values);
        else {
            foreach (Soul info in LSingleton<MHerosoul>.Instance.mSoulPackage.Values) {
                Soul soul = info as Soul;
                if (soul.star != star)
                    continue;
                list.Add(soul);
            }
        }

        // Order: higher combat first, then higher level, then lower star among equal ones.
        list.Sort(delegate(Soul s1, Soul s2) {
            if (s1.combat > s2.combat)
                return -1;
            else if (s1.combat < s2.combat)
                return 1;
            else {
                if (s1.level > s2.level)
                    return -1;
                else if (s1.level < s2.level)
                    return 1;
                else
                    return s1.star.CompareTo(s2.star);
            }
        });

        Vector3 pos = new Vector3(87, -189);
        int curCount = 0;

        foreach (Soul info in list) {
            Soul soul = info as Soul;

            // Filtered souls are skipped before curCount grows, so the grid has no gaps.
            if (mCanShow != null && !mCanShow(soul.pos)) {
                continue;
            }

            if (!first) {
                first = true;
                mSoulFirst = soul.pos;
            }

            FUIButton btn = new FUIButton(mPackageGroup.GameObj, 5004, 3108, 14502, soul.name, UIHerosoulEx.FONTS[soul.star-1]);

            btn.BackSprite.LocalScal = new Vector3(165, 175);
            btn.MiddleSprite.LocalPosition = new Vector3(-45, 60);
            btn.MiddleSprite.Active = false;
            btn.FrontSprite.LocalScal = new Vector3(220, 230);
            btn.FrontSprite.Active = false;
            btn.Label.LocalPosition = new Vector3(0, -38);
            btn.LocalPosition = pos;


            // The MiddleSprite marks any worn soul. RefreshUI later turns it on or off for this
            // slot's soul.
            if (soul.isPutOn) btn.MiddleSprite.Active = true; 

            FUIButton active = new FUIButton(btn.GameObj,  soul.icon, "", -1);
            active.LocalPosition = new Vector3(0, 28);
            active.BoxCollider.enabled = false;

            FUIButton level = new FUIButton(btn.GameObj, 3100, soul.level.ToString(), 10102315);
            level.LocalPosition = new Vector3(35, -10);
            level.BoxCollider.enabled = false;

            FUISprite line = FUISprite.Create(btn.GetAnchor(UIWidget.Pivot.Bottom), 5006, null);
            line.LocalScal = new Vector3(btn.BackSprite.LocalScal.x - 20, 15);
            line.LocalPosition = new Vector3(0, 20);

            new FUILabel(btn.GameObj, LSingleton<MCsv>.Instance.Str("force") + ":", 10101815, new FVector2(-40, -63), UIWidget.Pivot.Center);
            new FUILabel(btn.GameObj, soul.combat.ToString(), 10102315, new FVector2(-10, -65), UIWidget.Pivot.Left);

            btn.AddCollider();
            // The Soul is attached as args, which OnSoulSelect casts back to read its package
            // position.
            btn.AddEvent(FEventType.OnClick, mSoulHandle, soul);

            if (mBtnDic != null) mBtnDic[soul.pos] = btn;

            mPackageGroup.AddObject(btn.GameObj);
            // Three columns 181 apart with rows 193 apart. For example, after the third button
            // (curCount 2) pos wraps to (87, -382).
            if ((curCount + 1) % 3 == 0) pos = new Vector3(87, -189 - (193) * ((curCount + 1) / 3));
            else pos += new Vector3(181, 0);
            curCount++;
        }

        // In the "all" view only, empty tiles fill the grid up to mMaxSoulCount. Because curCount
        // counts only shown souls, each soul the filter hides adds one more empty tile. The tiles
        // open the soul screen only when the Heroine function is open.
        if (star == 0) {
            for (; curCount < MHerosoul.mMaxSoulCount; ++curCount) {
                FUIButton btn = new FUIButton(mPackageGroup.GameObj, 5004, 10026, "", -1);
                btn.BackSprite.LocalScal = new Vector3(166,174);
                btn.LocalPosition = pos;

                if(LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Heroine)){
                    btn.AddCollider();
                    btn.AddEvent(FEventType.OnClick,OnGoUIHerosoul);
                }

                FUISprite line = FUISprite.Create(btn.GetAnchor(UIWidget.Pivot.Bottom), 5006, null);
                line.LocalScal = new Vector3(btn.BackSprite.LocalScal.x - 20, 15);
                line.LocalPosition = new Vector3(0, 59);

                if ((curCount + 1) % 3 == 0) pos = new Vector3(87, -189 - (193) * ((curCount + 1) / 3));
                else pos += new Vector3(181, 0);

                mPackageGroup.AddObject(btn.GameObj);
            }
        }
    }

    /// <summary>
    /// Checks again that the function is open. If it is not, an error message is shown instead of
    /// the soul screen.
    /// </summary>
    public void OnGoUIHerosoul(object obj,object args,object backargs){
        if(!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Heroine)){
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("PartnerHerosoul14"), true, 1.5f);
        }
        else UISingleton<UIHerosoulEx>.Instance.Show(UIHerosoulEx.Page.REEL);
    }

    /// <summary>
    /// The model is despawned here because it lives outside the panel hierarchy. bigIds is kept for
    /// the next opening.
    /// </summary>
    protected override void OnDestoryUI() {
        mTipsPanel = null;
        mLeftPanel = null;
        mSoulBtn = null;
        if (mActor != null) AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
        mActor = null;
    }

}
