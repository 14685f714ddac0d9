/// <summary>
/// Shows a panel with the role's current combat value, a target combat value and, for one
/// improvement category at a time, its description, a count string, a status label under each
/// equipped item and a jump button. OnCreateUI picks the category, builds every widget once and
/// keeps the ones that change in a CacheWidget. The arrow handlers move to the previous or next
/// category and start a tween whose callback, DoRef, rewrites those cached widgets for the new
/// category. The window closes itself when there is no role, no category or no table line for the
/// category.
/// </summary>
public class UIUpAblity : CYDATO.UISingleton<UIUpAblity> {
    protected override void OnDestoryUI() {
        // Clearing the cache makes any DoRef callback that fires after destruction close the
        // window instead of touching dead widgets; resetting type makes the next open ask
        // GetNextType again.
        m_cache = null;
        type = MUpAblity.UpAblityType.None;
    }

    protected override void OnCreateUI() {

        // The combat label further down reads eRole.combat, so without a role nothing is built.
        if (LSingleton<MRole>.Instance.eRole == null) {
            DestoryUI();
            return;
        }

        // A category is chosen only on the first open or after a destroy; if GetNextType still
        // returns None from None, no category exists and the window closes.
        if (type == MUpAblity.UpAblityType.None) {
            type = LSingleton<MUpAblity>.Instance.GetNextType(type, 0);
            if (type == MUpAblity.UpAblityType.None) {
                DestoryUI();
                return;
            }
        }

        ECsvUpAblity line = LSingleton<MUpAblity>.Instance.GetLine(type);

        if (line == null) {
            DestoryUI();
            return;
        }

        // The cache is created only after every early exit, so a window that closed early leaves
        // m_cache null and DoRef will not run on it.
        m_cache = new CacheWidget();

        CYDATO.FUI.SpriteWithId(WindowParent, 5009, UIWidget.Pivot.Center, new CYDATO.FVector4(940, 598, 0, 18));

        CYDATO.FUI.SpriteWithId(Center, 5004, UIWidget.Pivot.Center, new CYDATO.FVector4(840, 132, 0f, 178f));
        CYDATO.FUI.SpriteWithId(Center, 5004, UIWidget.Pivot.Center, new CYDATO.FVector4(840, 348, 0f, -69f));

        //分割线
        CYDATO.FUI.SpriteWithId(Center, 5008, UIWidget.Pivot.Center, new CYDATO.FVector4(800, 7, 0f, -136f));
        CYDATO.FUI.SpriteWithId(Center, 5007, UIWidget.Pivot.Center, new CYDATO.FVector4(800, 37, 0f, 101f));
        CYDATO.FUI.SpriteWithId(Center, 5007, UIWidget.Pivot.Center, new CYDATO.FVector4(800, 37, 0f, 238f));

        CYDATO.FUI.Label(WindowParent, LSingleton<MCsv>.Instance.Str("helper_title"), 12101612, UIWidget.Pivot.Center, new CYDATO.FVector2(0, 282));

        // The close button's collider is set to 80 by 80, independent of its sprite.
        CYDATO.FUIButton close = new CYDATO.FUIButton(WindowParent, 3222, "", -1);
        close.BoxCollider.size = new UnityEngine.Vector3(80, 80, 0);
        close.LocalPosition = new UnityEngine.Vector3(438, 276);
        close.AddEvent(CYDATO.FEventType.OnClick, OnClose);

        CYDATO.FUI.Label(Center, LSingleton<MCsv>.Instance.Str("upAblity_1"), 10101715, UIWidget.Pivot.Left, new CYDATO.FVector2(-374, 196));
        // currCombat and toCombat are set only here; DoRef never updates them, so they keep the
        // values from when the window opened.
        m_cache.currCombat = new UIFontSprite(Center, LSingleton<MRole>.Instance.eRole.combat.ToString(), CYDATO.EFontSpriteStyle.Combo, CYDATO.EFrontSprite.None, 0);
        m_cache.currCombat.LocalPosition = new UnityEngine.Vector3(-240, 196);

        CYDATO.FUI.Label(Center, LSingleton<MCsv>.Instance.Str("upAblity_2"), 10101715, UIWidget.Pivot.Left, new CYDATO.FVector2(110, 196));
        m_cache.toCombat = new UIFontSprite(Center, LSingleton<MUpAblity>.Instance.GetToCombat().ToString(), CYDATO.EFontSpriteStyle.Combo, CYDATO.EFrontSprite.None, 0);
        m_cache.toCombat.LocalPosition = new UnityEngine.Vector3(240, 196);

        m_cache.deslabel = CYDATO.FUI.Label(Center, line.des, 10102015, UIWidget.Pivot.Left, new CYDATO.FVector2(-374, 144));

        m_cache.stringCount = CYDATO.FUI.Label(Center, LSingleton<MUpAblity>.Instance.GetCountString(line), 10101715, UIWidget.Pivot.Left, new CYDATO.FVector2(-374, 70));
        // targetTip and combatTip share position (110, 70); the count check below shows either
        // targetTip or the combatTip plus upCombat pair, never both.
        m_cache.targetTip = CYDATO.FUI.Label(Center, LSingleton<MCsv>.Instance.Str("upAblity_tip_done"), 10101415, UIWidget.Pivot.Left, new CYDATO.FVector2(110, 70));
        m_cache.combatTip = CYDATO.FUI.Label(Center, LSingleton<MCsv>.Instance.Str("upAblity_3"), 10101715, UIWidget.Pivot.Left, new CYDATO.FVector2(110, 70));

        m_cache.upCombat = new UIFontSprite(Center, LSingleton<MUpAblity>.Instance.GetUpCombat(line).ToString(), CYDATO.EFontSpriteStyle.MPGood, CYDATO.EFrontSprite.None, 0);
        m_cache.upCombat.LocalPosition = new UnityEngine.Vector3(246, 70);

        // A count of 6 or more shows the done tip: count 6 shows only targetTip, count 5 shows
        // combatTip and upCombat. DoRef applies the same threshold and must stay in sync.
        if (LSingleton<MUpAblity>.Instance.GetCount(line) >= 6) {
            m_cache.targetTip.Active = true;
            m_cache.combatTip.Active = false;
            m_cache.upCombat.Active = false;
        }
        else {
            m_cache.targetTip.Active = false;
            m_cache.combatTip.Active = true;
            m_cache.upCombat.Active = true;
        }

        EItem[] items = LSingleton<MPackage>.Instance.equip;
        UnityEngine.Vector2 pos = new UnityEngine.Vector2(-315, -20);
        float labelY = -100;
        // Only occupied slots get a button, placed left to right from x = -315 in steps of 128, so
        // empty slots leave no gap: the third occupied item sits at -59 whatever its slot index.
        // Each item's label sits below it at y = -100.
        for (int i = 0; i < items.Length; i++) {
            if (items[i] != null) {
                CYDATO.FUIButton e = CYDATOEx.ButtonItem((uint)items[i].typeId, Center, pos, 1, -1, false, 10102315);
                // The item itself is the event argument, which OnPressEqui casts back to EItem.
                e.AddEvent(CYDATO.FEventType.OnClick, OnPressEqui, items[i]);
                // Labels are keyed by typeId, so if two equipped items share a typeId, only the
                // later label stays in the cache for DoRef to refresh.
                m_cache.itemLabel[items[i].typeId] = CYDATO.FUI.Label(Center, LSingleton<MUpAblity>.Instance.GetItemString(items[i], line), 10101015, UIWidget.Pivot.Center, new CYDATO.FVector2(pos.x, labelY));
                pos.x += 128;
            }
        }

        // The arrows sit at x = -432 and 432 and listen to OnPress rather than OnClick; their
        // handlers use backArg to separate the press animation from the action.
        CYDATO.FUIButton arrowLeft = CYDATO.FUI.OneSpriteButtonWidthId(Center, 3062, new CYDATO.FVector4(36, 42, -432, -16));
        arrowLeft.BoxCollider.size += new UnityEngine.Vector3(25, 25, 0);
        arrowLeft.AddEvent(CYDATO.FEventType.OnPress, OnLeft);
        CYDATO.FUIButton arrowRight = CYDATO.FUI.OneSpriteButtonWidthId(Center, 3063, new CYDATO.FVector4(36, 42, 432, -16));
        arrowRight.BoxCollider.size += new UnityEngine.Vector3(25, 25, 0);
        arrowRight.AddEvent(CYDATO.FEventType.OnPress, OnRight);

        CYDATO.FUIButton toGet = new CYDATO.FUIButton(Center, 3072, "", -1);
        toGet.LocalPosition = new UnityEngine.Vector3(6, -195, 0);
        toGet.AddEvent(CYDATO.FEventType.OnPress, OnToGet);
        CYDATO.FUI.SpriteWithId(toGet.GameObj, 1070, UIWidget.Pivot.Center, new CYDATO.FVector4(45, 45, -60, 0));
        // The jump button's caption depends on the category and is rewritten by DoRef after every
        // category change.
        m_cache.buttonLabel = CYDATO.FUI.Label(toGet.GameObj, LSingleton<MUpAblity>.Instance.GetButtonString(type), 11102315, UIWidget.Pivot.Center, new CYDATO.FVector2(15, 0));

    }

    /// <summary>
    /// CacheWidget holds the widgets whose content depends on the role or the category, so DoRef
    /// can rewrite them without rebuilding the panel.
    /// </summary>
    class CacheWidget {
        public UIFontSprite currCombat = null;
        public UIFontSprite toCombat = null;
        public UIFontSprite upCombat = null;
        public CYDATO.FUILabel combatTip = null;
        public CYDATO.FUILabel targetTip = null;

        public CYDATO.FUILabel deslabel = null;
        public CYDATO.FUILabel stringCount = null;
        /// <summary>
        /// Created inline so OnCreateUI can add entries directly.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, CYDATO.FUILabel> itemLabel = new System.Collections.Generic.Dictionary<int, CYDATO.FUILabel>();
        public CYDATO.FUILabel buttonLabel = null;
    }
    CacheWidget m_cache = null;
    /// <summary>
    /// type is the category currently shown; None means none has been chosen yet.
    /// </summary>
    MUpAblity.UpAblityType type = MUpAblity.UpAblityType.None;

    /// <summary>
    /// 刷新
    /// </summary>
    void DoRef(UITweener tween, object arg) {

        // DoRef runs as a tween callback, so the window may have been destroyed, or the category
        // cleared, since the tween started.
        if (WindowParent == null ||
            m_cache == null ||
            type == MUpAblity.UpAblityType.None) {
            DestoryUI();
            return;
        }

        ECsvUpAblity line = LSingleton<MUpAblity>.Instance.GetLine(type);

        if (line == null) {
            DestoryUI();
            return;
        }

        if (LSingleton<MUpAblity>.Instance.GetCount(line) >= 6) {
            m_cache.targetTip.Active = true;
            m_cache.combatTip.Active = false;
            m_cache.upCombat.Active = false;
        }
        else {
            m_cache.targetTip.Active = false;
            m_cache.combatTip.Active = true;
            m_cache.upCombat.Active = true;
        }

        m_cache.upCombat.Content = LSingleton<MUpAblity>.Instance.GetUpCombat(line).ToString();

        m_cache.deslabel.text = line.des;
        m_cache.stringCount.text = LSingleton<MUpAblity>.Instance.GetCountString(line);

        // For each cached label, DoRef looks up the currently equipped item with the same typeId;
        // if none is equipped now, the label keeps its old text.
        foreach (System.Collections.Generic.KeyValuePair<int, CYDATO.FUILabel> sl in m_cache.itemLabel) {
            int eqType = sl.Key;
            CYDATO.FUILabel fuilabel = sl.Value;
            EItem ee = null;

            foreach (EItem e in LSingleton<MPackage>.Instance.equip) {
                if (e != null && e.typeId == eqType) {
                    ee = e;
                    break;
                }
            }

            if (ee != null) {
                fuilabel.text = LSingleton<MUpAblity>.Instance.GetItemString(ee, line);
            }
        }

        m_cache.buttonLabel.text = LSingleton<MUpAblity>.Instance.GetButtonString(type);

        // Negates Center's x and zeroes y and z, so the panel starts mirrored on the other side
        // before easing back to the origin, e.g. x = 300 becomes -300.
        Center.transform.localPosition = new UnityEngine.Vector3(-Center.transform.localPosition.x, 0, 0);

        UITweener.BeginTweenPosition(Center, UnityEngine.Vector3.zero, UnityEngine.Vector3.zero, true, null, null, 0.2f, UITweener.Method.EaseOut);

    }

    void OnPressEqui(object obj, object Arguments, object backArg) {
        EItem item = Arguments as EItem;
        // The item is assigned before CreateUI so the tips window builds with it.
        CYDATO.TipsSingleton<UIEquipmentTips>.Instance.mItem = item;
        CYDATO.TipsSingleton<UIEquipmentTips>.Instance.CreateUI();
    }

    /// <summary>
    /// 上
    /// </summary>
    void OnLeft(object obj, object Arguments, object backArg) {
        // backArg is cast to bool. When it is true, only button animation 7 plays and nothing else
        // happens; the category changes on the call where it is false.
        if ((bool)backArg) {
            CYDATO.FUITool.UIAnimation((obj as CYDATO.FUIButton).transform, (uint)7);
            return;
        }

        MUpAblity.UpAblityType prev = LSingleton<MUpAblity>.Instance.GetPrevType(type, 0);

        // Getting the same category back means there is nothing else to step to, so nothing
        // happens; None closes the window instead.
        if (prev == type)
            return;

        if (prev == MUpAblity.UpAblityType.None) {
            DestoryUI();
            return;
        }

        type = prev;

        // The category is changed before the tween, so DoRef reads the new type when the tween
        // ends and redraws the widgets.
        UITweener.BeginTweenPosition(Center, UnityEngine.Vector3.zero, new UnityEngine.Vector3(0, 0, 0), true, DoRef, null, 0.2f, UITweener.Method.EaseOut);

    }
    /// <summary>
    /// 下
    /// </summary>
    void OnRight(object obj, object Arguments, object backArg) {

        if ((bool)backArg) {
            CYDATO.FUITool.UIAnimation((obj as CYDATO.FUIButton).transform, (uint)7);
            return;
        }

        MUpAblity.UpAblityType next = LSingleton<MUpAblity>.Instance.GetNextType(type, 0);

        // Same rule as in OnLeft: an unchanged result is ignored and None closes the window.
        if (next == type)
            return;

        if (next == MUpAblity.UpAblityType.None) {
            DestoryUI();
            return;
        }

        type = next;

        UITweener.BeginTweenPosition(Center, UnityEngine.Vector3.zero, new UnityEngine.Vector3(0, 0, 0), true, DoRef, null, 0.2f, UITweener.Method.EaseOut);
    }
    /// <summary>
    /// 关闭
    /// </summary>
    void OnClose(object ReceiveObj, object Arguments, object backArg) {
        // Only the destroy runs here; OnDestoryUI then clears the cache and category.
        DestoryUI();
    }
    /// <summary>
    /// 系统跳转
    /// </summary>
    void OnToGet(object ReceiveObj, object Arguments, object backArg) {

        // Same press and release split as the arrow buttons: true only animates the button.
        if ((bool)backArg) {
            CYDATO.FUITool.UIAnimation((ReceiveObj as CYDATO.FUIButton).transform, (uint)7);
            return;
        }

        // Every category except None opens the equipment window on the matching tab, with
        // mStartIndex set before CreateUI; Unban opens the advance tab, and None does nothing.
        switch (type) {
            case MUpAblity.UpAblityType.None:
                break;

            case MUpAblity.UpAblityType.Forge:
                CYDATO.UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.forge;
                CYDATO.UISingleton<UIEquipment>.Instance.CreateUI();
                break;

            case MUpAblity.UpAblityType.Refine:
                CYDATO.UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.refine;
                CYDATO.UISingleton<UIEquipment>.Instance.CreateUI();
                break;

            case MUpAblity.UpAblityType.StarUp:
                CYDATO.UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.starup;
                CYDATO.UISingleton<UIEquipment>.Instance.CreateUI();
                break;

            case MUpAblity.UpAblityType.Unban:
                CYDATO.UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.advance;
                CYDATO.UISingleton<UIEquipment>.Instance.CreateUI();
                break;
        }
    }


}
