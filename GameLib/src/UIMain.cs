/*
 * Builds and maintains the main-screen HUD: role portrait, experience bar, VIP digits, combat
 * power, two task trackers, a chat preview strip, a top-right row and a slide-out panel of
 * function buttons, and buttons for timed events. OnCreateUI builds the widgets into the widgets
 * and funcs tables and snaps the panel and chat into their closed layout. OnRefresh then rereads
 * role, VIP, task, chat and event state from the game singletons and adds or removes the optional
 * buttons. Press, enable and unactive handlers are attached with a Widget or EFunction argument
 * and dispatched through switches, so each handler reads back the widget it needs from the tables.
 * The static mChatState survives rebuilds and decides whether chat starts open, and OnCreateDone
 * runs one-shot checks such as reopening flagged windows, handling a failed battle and offering
 * new equipment.
 */
using CYDATO;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using Utility;

/// <summary>
/// Main-screen HUD singleton. Widgets are built in OnCreateUI and kept by role in `widgets`, and
/// feature buttons by function in `funcs`. OnRefresh re-reads role, task, chat and event state and
/// adds or removes the optional buttons.
/// </summary>
public class UIMain : CYDATO.MainSingleton<UIMain>
{
    /// <summary>
    /// Slide durations in seconds passed to TweenPosition. Each open slide takes 0.2 and each close
    /// slide 0.1, so changing one value changes every slide that reads it.
    /// </summary>
    const float openLeftTweenTime = 0.2f;
    const float closeLeftTweenTime = 0.1f;
    const float openTopRightTweenTime = 0.2f;
    const float closeTopRightTweenTime = 0.1f;
    const float openRightTweenTime = 0.2f;
    const float closeRightTweenTime = 0.1f;
    const float openBottomTweenTime = 0.2f;
    const float closeBottomTweenTime = 0.1f;
    /// <summary>
    /// main_pos values 1..6 are laid out in the top-right row, and larger values go into the
    /// slide-out panel on the right.
    /// </summary>
    public const int TopRightMaxPos = 6;
    /// <summary>
    /// Number of chat preview rows. RefChat sizes its row array with it and draws at most the two
    /// newest messages.
    /// </summary>
    const int COUNT_CHAT_SIMPLE_INFO = 2;

    protected override void BeforeDestoryUI()
    {
        // Effects go back to the FxManager before the UI is destroyed, while the handles are still
        // valid.
        if (mVipTasteFx != null) {
            AssetManager<FxManager>.Instance.ReqDespawn(mVipTasteFx);
        }
        // funcCastFx is the effect that CreateFuncCast spawns on the function preview button.
        if (funcCastFx != null) {
            AssetManager<FxManager>.Instance.ReqDespawn(funcCastFx);
        }
    }

    /// <summary>
    /// Drops references after destruction so that a new OnCreateUI starts from empty state.
    /// </summary>
    protected override void OnDestoryUI()
    {
        // Emptying the tables matters beyond memory: OnRefresh returns while widgets is empty, so
        // refreshes do nothing until the UI is created again.
        widgets.Clear();
        newList.Clear();
        funcs.Clear();
        maxFuncPos = 0;
        // Nulling showChatBase means the next RefChat does not try to destroy an object that
        // belonged to the destroyed window.
        showChatBase = null;
        mVipTasteFx = null;
        funcCastFx = null;
        // These update components and effect handles sat on widgets that no longer exist. Nulling
        // them keeps CreateFuncCast and OnVipTestUpdate from acting on them later.
        testVipUpdate = null;
        newEquipmentPanel = null;
        funcCastUpdate = null;
        csvFuncCast = null;
    }

    /// <summary>
    /// Local positions of the main task tracker's drag button. OnCreateUI builds the tracker at
    /// LeftFarPos, so it starts out, and TaskState moves it between the two.
    /// </summary>
    Vector3 LeftNearPos = new Vector3(43f, 0f, 0f);
    Vector3 LeftFarPos = new Vector3(342f, 0f, 0f);

    /// <summary>
    /// Same pair for the target-task tracker, 109 units higher so the two trackers stack on the
    /// left edge.
    /// </summary>
    Vector3 NtLeftNearPos = new Vector3(43f, 109f, 0f);
    Vector3 NtLeftFarPos = new Vector3(342f, 109f, 0f);
    
    /// <summary>
    /// Chat root positions. OnEnable raises the root to BottomFarPos (y 78) and doChatUnActive
    /// lowers it to BottomNearPos (y -12), which is also the y that OnCreateUI gives the chat root.
    /// </summary>
    Vector3 BottomNearPos = new Vector3(0f, -12f, 0f);
    Vector3 BottomFarPos = new Vector3(0f, 78f, 0f);

    /// <summary>
    /// Highest main_pos among the function buttons created so far. It is 0 after a create or
    /// destroy and only grows inside doCreateFunc.
    /// </summary>
    int maxFuncPos = 0;

    /// <summary>
    /// Sentinel values that no real level matches, so the first call to fullExp always looks up the
    /// table. 100000000 is also the fallback divisor.
    /// </summary>
    uint lastLevel = 100000000;
    uint lastFullExp = 100000000;

    /// <summary>
    /// Clipped preview panel that RefChat builds under ChatBase. It stays null while there are no
    /// chat messages.
    /// </summary>
    GameObject showChatBase = null;


    /// <summary>
    /// Keys for the widgets table. Vip holds the inner digit button, not the frame that takes
    /// presses. Keys from MoonCake onward, and Challenge, Exchange, Level, MinMap, GuideTask1,
    /// zalmeviaBind and Icon, exist only when their feature was built.
    /// </summary>
    enum Widget
    {
        Role,
        Exp,
        Vip,
        Combat,
        CombatAdd,
        Level,
        TraceDrag,
        ShowTask,
        TaskLine,
        TaskDes,

        NtTraceDrag,
        NtShowTask,
        NtTaskLine,
        NtTaskDes,
        NtTaskIcon,
        NtTaskResLabel,

        FuncDrag,
        FuncBase,
        FuncRoot,
        
        ChatBase, 
        ChatDrag,

        TopRightFunc,
        FuncFlicker,
        GuideTask1,

        ChatRoot,

        MinMap,

        Exchange,

        FuncCast,
        FuncCastDes,

        MoonCake,
        NationlActivity,
        NationlActivity_ext,

        Challenge,

        ActTmpOne,

        VirgoBox, //处女座活动
        StoneSale, //闪闪发光的灵魂出售

        zalmeviaBind,

        Icon,
    }

    /// <summary>
    /// Widget-to-element table. Code casts entries back to the concrete type they were stored as
    /// (FUIButton, FUIPanel, FUILabel, FUISprite, UIFontSprite), so a key must keep holding that
    /// type. Event buttons that were removed can leave a null value under their key.
    /// </summary>
    Dictionary<Widget, FUIBase> widgets = new Dictionary<Widget, FUIBase>();

    /// <summary>
    /// Function buttons keyed by EFunction. doCreateFunc adds entries and SetFuncNotOpen removes
    /// them, so a function that was closed gets its button again if its row opens later.
    /// </summary>
    Dictionary<EFunction, FUIButton> funcs = new Dictionary<EFunction, FUIButton>();

    /// <summary>
    /// Last VIP rank drawn by SetVip. OnCreateUI sets it to -1 before the first draw.
    /// </summary>
    int lastVip = 0;

    void SetVip(int currentVip)
    {
        // Redraws only when the rank changes. OnCreateUI resets lastVip to -1 so that the first
        // call always draws.
        if (lastVip == currentVip) return;

        lastVip = currentVip;

        // This is the child button stored under Vip in OnCreateUI. Its BottomSprite and TopSprite
        // draw the digits.
        FUIButton temp = (FUIButton)widgets[Widget.Vip];

        // Two-digit ranks are drawn as two digit sprites, with icon ids 1000 + digit. Example: VIP
        // 12 shows icon 1001 at x -4 and icon 1002 at x 14. Only the tens and units digits are
        // drawn.
        if (currentVip >= 10) {
            int bottomVip = currentVip / 10;
            int topVip = currentVip % 10;

            temp.BottomSprite.IconId = 1000 + bottomVip;
            temp.TopSprite.IconId = 1000 + topVip;
            temp.BottomSprite.transform.localPosition = new Vector3(-4.0f, 0.0f, temp.BottomSprite.transform.localPosition.z);
            temp.TopSprite.transform.localPosition = new Vector3(14.0f, 0.0f, temp.TopSprite.transform.localPosition.z);
            temp.TopSprite.Active = true;
        }
        else {
            // Single-digit ranks show one sprite at x 4 and hide the second one.
            temp.BottomSprite.IconId = 1000 + currentVip;
            temp.BottomSprite.transform.localPosition = new Vector3(4.0f, 0.0f, temp.BottomSprite.transform.localPosition.z);
            temp.TopSprite.Active = false;
        }
    }

    /// <summary>
    /// Passes value through to Tween for each of the eight anchors other than Right, each aimed at
    /// its own anchor position for the current MaxScale. Right is tweened only when isAll is true.
    /// </summary>
    void doActive(bool value, bool isAll)
    {
        Tween(TopLeft, FUITool.GetAnchorPos(UIAnchor.Side.TopLeft, MaxScale), value);
        Tween(Top, FUITool.GetAnchorPos(UIAnchor.Side.Top, MaxScale), value);
        Tween(TopRight, FUITool.GetAnchorPos(UIAnchor.Side.TopRight, MaxScale), value);
        Tween(Left, FUITool.GetAnchorPos(UIAnchor.Side.Left, MaxScale), value);
        Tween(Center, FUITool.GetAnchorPos(UIAnchor.Side.Center, MaxScale), value);
        Tween(Bottom, FUITool.GetAnchorPos(UIAnchor.Side.Bottom, MaxScale), value);
        Tween(BottomLeft, FUITool.GetAnchorPos(UIAnchor.Side.BottomLeft, MaxScale), value);
        Tween(BottomRight, FUITool.GetAnchorPos(UIAnchor.Side.BottomRight, MaxScale), value);
        // Right is offset to z -1200 to match DoSetRightZ. doActive(..., false) leaves Right where
        // it is, which is how Active differs from RealActive.
        if (isAll) Tween(Right, FUITool.GetAnchorPos(UIAnchor.Side.Right, MaxScale) + new Vector3(0, 0, -1200), value);

        // On hide, new package items are marked old unless the last UI was UIStory. The minimap is
        // always closed.
        if (!value) {
            // mLastUI is the last UI that FUIManage recorded. A null value counts as not UIStory,
            // so the package items are marked old.
            if (FUIManage.mLastUI == null || FUIManage.mLastUI.UIName != "UIStory") {
                LSingleton<CPackage>.Instance.SetAllOld();
            }

            LSingleton<UIMinMap>.Instance.DestoryUI();
        }
    }

    /// <summary>
    /// Passing false returns at once, so hiding Bottom has to go through doActive.
    /// </summary>
    public void SetBottomActive(bool isActive)
    {
        if (!isActive) return;
        if (Bottom == null) return;
        // Only showing is handled. Bottom is tweened to its anchor at z -1200, the same depth
        // DoSetBottomZ gives it.
        Tween(Bottom, FUITool.GetAnchorPos(UIAnchor.Side.Bottom, MaxScale) + new Vector3(0, 0, -1200), isActive);
    }

    /// <summary>
    /// Reading returns the stored flag. Setting it shows or hides every anchor except Right, and
    /// content is refreshed before the anchors slide back in.
    /// </summary>
    public bool Active
    {
        get
        {
            return isActive;
        }
        set
        {
            // Ignored until the window exists and creation has finished.
            if (WindowParent == null || isCreating) return;
            isActive = value;

            if (isActive) {
                Refresh();
            }
            else {
                // Hiding also collapses the function panel.
                FUIPanel temp = (FUIPanel)widgets[Widget.FuncBase];
                temp.Active = false;
            }

            doActive(isActive, false);
        }
    }

    /// <summary>
    /// Same as Active, but it also tweens the Right anchor, and on hide it leaves the function
    /// panel's own Active state alone.
    /// </summary>
    public bool RealActive
    {
        get
        {
            return isActive;
        }
        set
        {
            if (WindowParent == null || isCreating) return;
            isActive = value;
            if (isActive) Refresh();

            doActive(isActive, true);
        }
    }

    /// <summary>
    /// Starts true, so the chat strip is open on the first create. OnFuncPress, OnPress and the
    /// swipe handler write it.
    /// </summary>
    static bool mChatState = true;

    /// <summary>
    /// Destroys the bind button if one was built. A second call does nothing because the stored
    /// value is then null.
    /// </summary>
    public void OnZalmeviaBindOK()
    {
        if (widgets.ContainsKey(Widget.zalmeviaBind)) {
            FUIButton button = (FUIButton)widgets[Widget.zalmeviaBind];
            if (button != null && button.GameObj != null) {
                GameObject.DestroyImmediate(button.GameObj);
                // The entry is kept with a null value, so ContainsKey stays true and nothing
                // recreates the button.
                widgets[Widget.zalmeviaBind] = null;
            }
        }
    }

    protected override void OnRefresh()
    {
        // Nothing to refresh before OnCreateUI has filled the widget table.
        if (widgets.Count == 0) return;

        // Level is missing when the exchange button replaced it, so its text is updated only while
        // the key exists.
        if (widgets.ContainsKey(Widget.Level)) {
            FUIButton levelButton = (FUIButton)widgets[Widget.Level];
            levelButton.Text = LSingleton<MRole>.Instance.eActor.level.ToString();
        }

        if (widgets.ContainsKey(Widget.Exchange)) {
            FUIButton exchangeButton = (FUIButton)widgets[Widget.Exchange];
            // An expExchangeClick of 1 hides the exchange button's top sprite, and any other value
            // shows it.
            if (LSingleton<CRole>.Instance.expExchangeClick == 1)
                exchangeButton.TopSprite.Active = false;
            else
                exchangeButton.TopSprite.Active = true;
        }
        

        // Combat is cast without a key check. OnCreateUI always stores it, so this holds for any
        // refresh after a create.
        UIFontSprite combatLabel = (UIFontSprite)widgets[Widget.Combat];

        if (combatLabel.Content != LSingleton<MRole>.Instance.eActor.combat.ToString()) {
            // The "+" button follows the combat number's width. It is moved only when the text
            // changes.
            combatLabel.Content = LSingleton<MRole>.Instance.eActor.combat.ToString();
            ((FUIButton)widgets[Widget.CombatAdd]).transform.localPosition = new Vector3(220 + FUITool.GetObjScal(combatLabel.GameObj).x, -97, 0);
        }

        // When MOONCAKE is absent from mDynamicActs, the button is neither added nor removed.
        if (LSingleton<MDynamicAct>.Instance.mDynamicActs.ContainsKey(EDynamicActType.MOONCAKE)) {
            EDynamicActInfo eDynamicActInfo = LSingleton<MDynamicAct>.Instance.mDynamicActs[EDynamicActType.MOONCAKE];
            if (eDynamicActInfo.state == EDynamicActState.Progress) {
                if (!widgets.ContainsKey(Widget.MoonCake)) {
                    FUIButton moonButton = new FUIButton(widgets[Widget.TopRightFunc].GameObj, 1214, "中秋福利", 10102315);
                    moonButton.LocalPosition = new Vector3(-60, -160);
                    moonButton.Label.LocalPosition = new Vector3(0, -55);
                    widgets[Widget.MoonCake] = moonButton;
                    moonButton.AddEvent(FEventType.OnPress, OnPress, Widget.MoonCake);
                    LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.mooncake, moonButton as FUIButton, 35, 28, 3060);//设置一行弹出的提示
                }
            }
            else {
                // The entry is set to null rather than removed. While the event stays out of
                // Progress, the key still exists, so the button is not rebuilt.
                if (widgets.ContainsKey(Widget.MoonCake)) {
                    FUIButton moonButton = (FUIButton)widgets[Widget.MoonCake];
                    if (moonButton != null && moonButton.GameObj != null) {
                        GameObject.DestroyImmediate(moonButton.GameObj);
                        widgets[Widget.MoonCake] = null;
                    }
                }
            }
        }

        FUISprite expSprite = (FUISprite)widgets[Widget.Exp];
        // Fill ratio of the experience bar. Example: 450 exp against a full value of 1000 gives
        // 0.45.
        expSprite.FillAmount = (float)LSingleton<MRole>.Instance.eActor.exp / (float)fullExp();

        
        // mLv is cast to int. SetVip compares it with lastVip and redraws only on a change.
        SetVip((int)LSingleton<MVip>.Instance.mLv);

        // Function buttons are created on every refresh, so functions that opened since the last
        // one get buttons, while existing buttons are skipped.
        doCreateFunc();

        // RefTask also refreshes the target tracker. RefChat rebuilds the preview and decides
        // isPrivate.
        RefTask();

        RefChat();

        // Each Create call adds its button while its event runs and removes it otherwise.
        // OnCreateUI calls the same five in the same order.
        CreateFuncCast();

        CreateZenusAct();

        CreateActTmpOne();

        CreateStoneSale();

        CreateVirgoBox();
    }

    /// <summary>
    /// Turns on the chat drag highlight only if it is off and the chat strip is hidden. OnEnable
    /// for ChatBase clears it through doRemoveChatFlicker.
    /// </summary>
    public void ChatFlicker()
    {
        FUIBase temp = null;

        if (widgets.TryGetValue(Widget.ChatDrag, out temp)) {
            FUIButton chatDragButton = (FUIButton)temp;
            if (chatDragButton.transform != null && !chatDragButton.TopSprite.Active) {
                FUIBase chatBaseTemp = null;

                if (widgets.TryGetValue(Widget.ChatBase, out chatBaseTemp)) {
                    FUIButton chatBase = (FUIButton)chatBaseTemp;
                    if (chatBase.GameObj != null && !chatBase.Active) {
                        chatDragButton.TopSprite.Active = true;
                    }
                }
            }
        }
    }

    void doRemoveChatFlicker()
    {
        FUIBase temp = null;

        if (widgets.TryGetValue(Widget.ChatDrag, out temp)) {
            FUIButton chatDragButton = (FUIButton)temp;
            if (chatDragButton.transform != null && chatDragButton.TopSprite.Active) {
                chatDragButton.TopSprite.Active = false;
            }
        }
    }

    //功能 lable 闪动
    public void FuncFlicker()
    {
        // Same rule for the function panel: the flicker sprite turns on only while FuncBase is
        // inactive. OnEnable for FuncBase clears it through doRemoveFuncFlicker.
        FUIBase temp = null;

        if (widgets.TryGetValue(Widget.FuncFlicker, out temp)) {
            FUISprite funcLabelSprite = (FUISprite)temp;
            if (funcLabelSprite.transform != null && !funcLabelSprite.Active) {
                FUIBase funcBaseTemp = null;

                if (widgets.TryGetValue(Widget.FuncBase, out funcBaseTemp)) {
                    FUIPanel funcBase = (FUIPanel)funcBaseTemp;
                    if (funcBase.GameObj != null && !funcBase.Active) {
                        funcLabelSprite.Active = true;
                    }
                }
            }
        }
    }

    void doRemoveFuncFlicker()
    {
        FUIBase temp = null;

        if (widgets.TryGetValue(Widget.FuncFlicker, out temp)) {
            FUISprite funcLabelSprite = (FUISprite)temp;
            if (funcLabelSprite.transform != null && funcLabelSprite.Active) {
                funcLabelSprite.Active = false;
            }
        }
    }

    /// <summary>
    /// Returns null when no button exists for func, since TryGetValue leaves temp as null.
    /// </summary>
    public FUIButton GetFuncButton(EFunction func)
    {
        FUIButton temp = null;

        funcs.TryGetValue(func, out temp);

        return temp;
    }

    /// <summary>
    /// Caches the level-up experience per level. A missing row, or a row of 0, yields 100000000, so
    /// the fill ratio never divides by zero and shows as nearly empty.
    /// </summary>
    uint fullExp()
    {
        if (LSingleton<MRole>.Instance.eActor.level == lastLevel) return lastFullExp;
        
        lastLevel = LSingleton<MRole>.Instance.eActor.level;
        ECsvExpLvl csv = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(lastLevel);

        if (csv == null) {
            LUtil.LogError("can't find the ExpLvl csv");
            return 100000000;
        }
        lastFullExp = csv.role_exp;
        if (lastFullExp == 0) lastFullExp = 100000000;
        return lastFullExp;
    }


    /// <summary>
    /// Builds the colored line for one task: a bracketed type prefix, then the title, then a state
    /// suffix. Each colored segment opens with a bracketed tag and closes with [-], the label
    /// markup used throughout this class. Bracket and status words come from the string table by
    /// key.
    /// </summary>
    string getTaskText(TaskProgress first, ECsvTask t)
    {
        string preStr = "";

        switch (t.type) {
        case ETaskType.Main:
            preStr = "[10101715]" + LSingleton<MCsv>.Instance.Str("left_bracket") + LSingleton<MCsv>.Instance.Str("task_main") + LSingleton<MCsv>.Instance.Str("right_bracket") + "[-]";
            break;
        case ETaskType.Side:
            preStr = "[10101715]" + LSingleton<MCsv>.Instance.Str("left_bracket") + LSingleton<MCsv>.Instance.Str("task_side") + LSingleton<MCsv>.Instance.Str("right_bracket") + "[-]";
            break;
        case ETaskType.Today:
            preStr = "[10101715]" + LSingleton<MCsv>.Instance.Str("left_bracket") + LSingleton<MCsv>.Instance.Str("task_today") + LSingleton<MCsv>.Instance.Str("right_bracket") + "[-]";
            break;
        }

        // The title always follows the prefix. Types other than Main, Side and Today, such as
        // Target, get no prefix.
        preStr += t.title;

        // Accept and Level_limit append a status in parentheses, and Finish appends one after a
        // space. Progress and Story append GetProgressString except for Target tasks. Any other
        // state appends nothing. Example: a Side task in Accept state reads prefix, title, then
        // the accept text in parentheses.
        switch (first.state) {
        case ETaskState.Accept:
            preStr += "[10102315](" + LSingleton<MCsv>.Instance.Str("task_accept") + ")[-]";
            break;
        case ETaskState.Finish:
            preStr += " [10101015](" + LSingleton<MCsv>.Instance.Str("task_finish") + ")[-]";
            break;
        case ETaskState.Progress:
        case ETaskState.Story:
            if (t.type != ETaskType.Target) {
                preStr += "[10102315](" + LSingleton<CTask>.Instance.GetProgressString(first) + ")[-]";
            }
            break;
        case ETaskState.Level_limit:
            preStr += "[10102315](" + LSingleton<MCsv>.Instance.Str("task_limit_lvel", new string[] { t.level_limit.ToString() }) + ")[-]";
            break;
        }

        return preStr;
    }

    /// <summary>
    /// Task that a short tap on the main tracker traces. 0 means none. RefTask sets it, and
    /// OnLongTaskPress reads it and can reset it.
    /// </summary>
    public int lastTaskId = 0;
    public int ntLastTaskId = 0;

    /// <summary>
    /// 刷新任务显示
    /// </summary>
    void RefTask()
    {
        // The target tracker is refreshed first, whatever happens to the main tracker below.
        RefTargetTask();

        FUIBase temp = null;
        if (widgets.TryGetValue(Widget.ShowTask, out temp)) {
            // The order of this list decides which task the tracker shows.
            List<TaskProgress> list = LSingleton<MTask>.Instance.GetCurrentTask(false);

            TaskProgress lockTask = null;

            FUIButton taskButton = (FUIButton)temp;
            FUILabel taskLineLabel = (FUILabel)widgets[Widget.TaskLine];
            FUILabel taskDesLabel = (FUILabel)widgets[Widget.TaskDes];
            // The first task that is not level-limited and has a table row is shown. The first
            // level-limited task is kept as a fallback for when nothing else qualifies.
            foreach (TaskProgress task in list) {
                if (task.state == ETaskState.Level_limit) {
                    if (lockTask == null) lockTask = task;
                    continue;
                }

                ECsvTask t = LSingleton<MTask>.Instance.GetTask(task.task_id);
                if (t == null) {
                    LUtil.LogError("task id error!!!!:" + task.task_id);
                    continue;
                }

                taskLineLabel.text = getTaskText(task, t);
                taskDesLabel.text = t.name;

                // Remembered so that a short tap traces the task shown.
                lastTaskId = task.task_id;

                // Enable is written only when it changes.
                if (!taskButton.Enable) {
                    taskButton.Enable = true;
                }

                return;
            }
            //没找到
            taskButton.Enable = false;
            // The tracker is disabled, but still shows the locked task's text so the player can
            // see the level requirement.
            if (lockTask != null) {
                ECsvTask t = LSingleton<MTask>.Instance.GetTask(lockTask.task_id);
                if (t != null) {
                    ((FUILabel)widgets[Widget.TaskLine]).text = getTaskText(lockTask, t);
                    ((FUILabel)widgets[Widget.TaskDes]).text = t.name;
                    return;
                }
                LUtil.LogError("task id error!!!!:" + lockTask.task_id);
            }

            //任务都完成了
            taskLineLabel.text = "";
            taskDesLabel.text = "";

            // With no task to show, a later tap on the tracker does nothing.
            lastTaskId = 0;
        }
    }

    /// <summary>
    /// Fills the target-task tracker from MTask.TargetTask: the title, the name with a progress or
    /// finished suffix, and the count of the first reward. It does nothing unless NtShowTask was
    /// built.
    /// </summary>
    void RefTargetTask()
    {
        FUIBase temp = null;
        if (widgets.TryGetValue(Widget.NtShowTask, out temp)) {
            // The drag button is fetched before the state check because both the hide path and the
            // show path use it.
            FUIButton ntTraceDrag = widgets[Widget.NtTraceDrag] as FUIButton;
            TaskProgress task = LSingleton<MTask>.Instance.TargetTask;
            // The target tracker is hidden when there is no target task or it is Done.
            if (task == null || task.state == ETaskState.Done) {
                ntTraceDrag.Active = false;
                return;
            }

            ECsvTask t = null;
            // A missing table row logs and returns, leaving the tracker's visibility and labels as
            // they were.
            if (!LSingleton<MCsv>.Instance.TryGetValue((uint)task.task_id, out t) || t == null) {
                LUtil.LogError("task id error!!!!:" + task.task_id);
                return;
            }

            // The tracker is shown again whenever a valid target task is present, even if it was
            // hidden earlier.
            ntTraceDrag.Active = true;

            FUILabel ntTaskLineLabel = widgets[Widget.NtTaskLine] as FUILabel;
            ntTaskLineLabel.text = t.title;

            FUILabel ntTaskDesLabel = widgets[Widget.NtTaskDes] as FUILabel;
            ntTaskDesLabel.text = t.name;
            // Any state other than Progress and Done, for example Finish, gets the finished
            // suffix.
            if (task.state == ETaskState.Progress)
                ntTaskDesLabel.text += " (" + LSingleton<CTask>.Instance.GetProgressString(task) + ")";
            else
                ntTaskDesLabel.text += " [10101015](" + LSingleton<MCsv>.Instance.Str("task_finish") + ")[-]";

            JsonData reward = null;
            // Careers map to reward1, reward2 and reward4; any other career leaves the reward
            // label unchanged.
            if (LSingleton<MRole>.Instance.eRole.career == CareerType.Knight)
                reward = t.reward1;
            else if (LSingleton<MRole>.Instance.eRole.career == CareerType.Runner)
                reward = t.reward2;
            else if (LSingleton<MRole>.Instance.eRole.career == CareerType.Warrior)
                reward = t.reward4;

            if (reward != null) {
                if (reward.Count > 0) {
                    // Only the first reward entry is read, and the label shows diamond[0] from its
                    // item effect row.
                    JsonData itemJson = reward[0];
                    if (itemJson != null) {
                        uint itemID = itemJson["id"].ToUInt32();
                        int itemCount = itemJson["num"].ToInt32();
                        ECsvItemEffect itemEffectCsv = null;
                        if (LSingleton<MCsv>.Instance.TryGetValue(itemID, out itemEffectCsv) && itemEffectCsv != null) {
                            FUILabel ntTaskResLabel = widgets[Widget.NtTaskResLabel] as FUILabel;
                            ntTaskResLabel.text = "x" + itemEffectCsv.diamond[0].ToString();
                        }
                    }
                }
            }
        }
    }

    void RefChat()
    {
        // oidayaSimpleCount is the total number of sorted messages. Only the last one or two are
        // drawn.
        List<EChat> chatList = LSingleton<MChat>.Instance.GetSortInfos(CChat.CHANNEL_TYPE.all);
        int oidayaSimpleCount = chatList.Count;
        FUILeftRowLayout[] chatSimpleLine = new FUILeftRowLayout[COUNT_CHAT_SIMPLE_INFO];

        // The preview panel is rebuilt from scratch on every refresh.
        if (showChatBase != null) UnityEngine.GameObject.Destroy(showChatBase);

        if (oidayaSimpleCount > 0) {
            // The preview panel is a child of ChatBase, so it hides and shows with the chat strip.
            UIPanel scrollview = FUITool.GetAPanel(widgets[Widget.ChatBase].GameObj, "show chat");
            showChatBase = scrollview.gameObject;
            showChatBase.transform.localPosition = new Vector3(0, 50f, 0);
            scrollview.clipping = UIDrawCall.Clipping.SoftClip;
            // Soft clipping of 670 x 100 around y -70 limits the preview to the two line rows.
            scrollview.clipRange = new Vector4(0, -70f, 670, 100f);
            scrollview.clipSoftness = new Vector2(20f, 0f);

            if (chatSimpleLine[0] != null) {
                chatSimpleLine[0].Destroy();
            }

            if (chatSimpleLine[1] != null) {
                chatSimpleLine[1].Destroy();
            }

            // The rows sit at y -55 and y -95, 40 units apart, inside the clip range set above.
            chatSimpleLine[0] = new FUILeftRowLayout(showChatBase, "chat simple line0", new Vector3(-325, -55), Vector2.zero, Direction.Up, false, 0, 0);
            chatSimpleLine[1] = new FUILeftRowLayout(showChatBase, "chat simple line0", new Vector3(-325, -95), Vector2.zero, Direction.Up, false, 0, 0);
        }

        if (oidayaSimpleCount > 1) {
            // The newest message goes on the lower line and the one before it on the upper line. A
            // single message uses only the lower line.
            LSingleton<CChat>.Instance.Make_Line(chatSimpleLine[1], chatList[oidayaSimpleCount - 1]);
            LSingleton<CChat>.Instance.Make_Line(chatSimpleLine[0], chatList[oidayaSimpleCount - 2]);
        }
        else if (oidayaSimpleCount > 0) {
            LSingleton<CChat>.Instance.Make_Line(chatSimpleLine[1], chatList[oidayaSimpleCount - 1]);
        }

        // The chat area opens private chat when the newest message is private, and world chat
        // otherwise.
        if (oidayaSimpleCount > 0) {
            if (chatList[oidayaSimpleCount - 1].type == CChat.CHANNEL_TYPE.private_talk) {
                isPrivate = true;
            }
            else {
                isPrivate = false;
            }
        }
        else {
            isPrivate = false;
        }
    }

    /// <summary>
    /// With isShow true, it adds the Challenge button 210 units above the Bottom anchor if it is
    /// missing. With false, it destroys the button.
    /// </summary>
    public void RefreshChallenge(bool isShow)
    {
        FUIBase temp;
        if (isShow) {
            if (!widgets.TryGetValue(Widget.Challenge, out temp))
            {
                FUIButton btn = new FUIButton(Bottom, 1067);
                btn.LocalPosition = new Vector3(0f, 210f, 0f);
                btn.AddEvent(FEventType.OnPress, OnPress, Widget.Challenge);
                widgets[Widget.Challenge] = btn;
            }
        }
        else {
            // Destroy runs only when the entry and its object both exist.
            if (widgets.TryGetValue(Widget.Challenge, out temp) && temp != null && temp.GameObj != null)
                temp.Destroy();

            // The key is removed, so a later RefreshChallenge(true) builds the button again.
            widgets.Remove(Widget.Challenge);
        }
    }

    /// <summary>
    /// pos indexes mainFuncPos, so it must be 1..16. Only x and y change, and z is kept. Example:
    /// pos 3 with state false puts the button at x 726 (-274 + 1000), y -40.
    /// </summary>
    public void SetOneFuncState(EFunction func, int pos, bool state)
    {
        if (funcs.ContainsKey(func) && funcs[func].GameObj != null) {
            Vector3 pos1 = funcs[func].transform.localPosition;
            if (state) {
                pos1.x = mainFuncPos[pos].Z;
                pos1.y = mainFuncPos[pos].W;
            }
            else {
                // Shifting x by 1000 moves the button off screen while it keeps its slot. Setting
                // state true restores the table position.
                pos1.x = mainFuncPos[pos].Z + 1000;
                pos1.y = mainFuncPos[pos].W;
            }
            funcs[func].transform.localPosition = pos1;
        }
    }

    /// <summary>
    /// Example: main_pos 4 is parented to the top-right row, and main_pos 9 to the slide-out panel.
    /// </summary>
    GameObject GetFuncParent(int pos)
    {
        // Positions up to TopRightMaxPos are parented to the top-right row, all others to the
        // slide-out panel.
        if (pos <= UIMain.TopRightMaxPos) {
            return widgets[Widget.TopRightFunc].GameObj;
        } else {
            
            return widgets[Widget.FuncBase].GameObj;
        }
    }

    /// <summary>
    /// Indexed directly by main_pos, so entry 0 is an unused placeholder and valid positions are
    /// 1..16. Z and W are the local x and y. Positions 1..6 form a row stepping 107 to the left.
    /// Positions 7..11 and 12..16 form two columns at x -177 and x -57.
    /// </summary>
    static FVector4[] mainFuncPos = new FVector4[]{
        null,
        new FVector4(0f, 0f, -60f, -40f),
        new FVector4(0f, 0f, -167f, -40f),
        new FVector4(0f, 0f, -274f, -40f),
        new FVector4(0f, 0f, -381f, -40f),
        new FVector4(0f, 0f, -488f, -40f),
        new FVector4(0f, 0f, -595f, -40f),
        new FVector4(0f, 0f, -177f, 245f),
        new FVector4(0f, 0f, -177f, 123f),
        new FVector4(0f, 0f, -177f, 0f),
        new FVector4(0f, 0f, -177f, -123f),
        new FVector4(0f, 0f, -177f, -245f),
        new FVector4(0f, 0f, -57f, 245f),
        new FVector4(0f, 0f, -57f, 123f),
        new FVector4(0f, 0f, -57f, 0f),
        new FVector4(0f, 0f, -57f, -123f),
        new FVector4(0f, 0f, -57f, -245f),
    };

    /// <summary>
    /// There is no range check. Callers pass 1..16, since 0 returns the null placeholder and larger
    /// values fall outside the array.
    /// </summary>
    public FVector4 GetFuncPos(int pos)
    {
        return mainFuncPos[pos];
    }

    /// <summary>
    /// Local position of the function panel's drag button inside FuncRoot. Being public and static,
    /// it can be read without an instance.
    /// </summary>
    public static FVector4 funcDragPos = new FVector4(0, 0, -272, 0);
    /// <summary>
    /// The flicker label sits 4 units further left than the drag button, over the same spot.
    /// </summary>
    static FVector4 funcFlickerDragPos = new FVector4(0, 0, -276, 0);

    /// <summary>
    /// Slide offset for the function panel. The closed (near) position is 246. When open, it moves
    /// to 117 if no function uses a slot above 11, since only the x -177 column is populated.
    /// Otherwise it moves to 0 to reveal both columns.
    /// </summary>
    public Vector3 GetFuncPanelPos(bool isNear)
    {
        if (isNear) return RightTweenPos[0];

        if (maxFuncPos <= 11) return RightTweenPos[1];
        
        return RightTweenPos[2];
    }

    /// <summary>
    /// Indexed by GetFuncPanelPos: 0 is closed, 1 shows one column, 2 shows both columns.
    /// </summary>
    static Vector3[] RightTweenPos = new Vector3[]
    {
        new Vector3(246, 0, 0),
        new Vector3(117, 0, 0),
        new Vector3(0, 0, 0)
    };

    /// <summary>
    /// Labels under panel buttons sit 5 units lower than labels under top-row buttons.
    /// </summary>
    FVector2 GetFuncLablePos(int pos)
    {
        // Example: pos 3 gives (0, -40), and pos 9 gives (0, -45).
        if (pos <= UIMain.TopRightMaxPos)
            return new FVector2(0, -40f + 0);

        return new FVector2(0, -40f + -5);
    }

    /// <summary>
    /// Effect spawned on the VIP trial button. SetFuncNotOpen and BeforeDestoryUI despawn it.
    /// </summary>
    AssetHandler mVipTasteFx = null;
    /// <summary>
    /// Update component on the trial countdown label. OnVipTestUpdate destroys it when the time
    /// reaches 0.
    /// </summary>
    IFOnUpdate testVipUpdate = null;

    //处理体会vip倒计时显示
    void OnVipTestUpdate(object obj, object arg, object n)
    {
        // When the remaining time reaches 0, the update component is destroyed, which stops the
        // countdown.
        if (LSingleton<MVip>.Instance.testTime == 0)
        {
            LSingleton<MVip>.Instance.testTime = 0;
            if (testVipUpdate != null)
            {
                GameObject.DestroyImmediate(testVipUpdate);
            }
        }
        else
        {
            // Each invocation of the update event subtracts one from testTime.
            LSingleton<MVip>.Instance.testTime -= 1;
            // Negative remaining time is clamped to 0 before formatting.
            int time = (int)((int)LSingleton<MVip>.Instance.testTime < 0 ? 0 : LSingleton<MVip>.Instance.testTime);
            int hour = time / 3600;
            int min = (time % 3600) / 60;
            int sec = time % 60;
            // Formats as zero-padded "hh: mm: ss". Example: 3725 seconds shows as "01: 02: 05".
            string testTimer = (hour > 9 ? hour.ToString() : "0" + hour) + ": " + (min > 9 ? min.ToString() : "0" + min) + ": " + (sec > 9 ? sec.ToString() : "0" + sec);
            // obj is the label that the update event was attached to. Its text is rewritten on
            // each call while time remains.
            FUILabel lab = (FUILabel)obj;
            lab.text = testTimer;
        }
    }

    /// <summary>
    /// Adds a button for each open function that has no button yet. Calling it repeatedly creates
    /// nothing twice, because `funcs` is checked first.
    /// </summary>
    void doCreateFunc()
    {
        // Set when this pass created at least one labelled button. It decides whether the open
        // panel is re-tweened at the end.
        bool isAct = false;

        // Walks every function row. Each row is checked against funcs first, so existing buttons
        // are kept as they are and are not updated from the row.
        foreach (ECsvBase item in LSingleton<MCsv>.Instance.GetDict<ECsvFunction>().Values) {
            ECsvFunction csv = (ECsvFunction)item;

            // Battle is handled apart from the others: a single-sprite button fixed at the bottom
            // left, with no label, and no main_pos or icon gating.
            if (!funcs.ContainsKey((EFunction)csv.id) && csv.id == (uint)EFunction.Battle && csv.isOpen) {
                // The Battle button goes on BottomLeft at x 56, y 180.
                FUIButton funcButton = FUI.OneSpriteButtonWidthId(BottomLeft, csv.icon,
                    new FVector4(0, 0, 56, 180));
                funcButton.AddEvent(FEventType.OnPress, OnFuncPress, (EFunction)(int)csv.id);
                funcs[(EFunction)csv.id] = funcButton;
            }
            else if (!funcs.ContainsKey((EFunction)csv.id) && csv.isOpen && csv.main_pos > 0 && csv.icon > 0) {
                FUIButton funcButton = FUI.TwoSpriteButtonWidthId(GetFuncParent(csv.main_pos),
                    csv.main_pos <= UIMain.TopRightMaxPos ? -1 : 1047, csv.icon, GetFuncPos(csv.main_pos));
                
                if (csv.id == (uint)EFunction.VipTest) {
                    // Negative remaining time is clamped to 0. The countdown updater is attached
                    // only while time is left.
                    int time = (int)((int)LSingleton<MVip>.Instance.testTime < 0 ? 0 : LSingleton<MVip>.Instance.testTime);
                    int hour = time / 3600;
                    int min = (time % 3600) / 60;
                    int sec = time % 60;
                    string testTimer = (hour > 9 ? hour.ToString() : "0" + hour) + ": " + (min > 9 ? min.ToString() : "0" + min) + ": " + (sec > 9 ? sec.ToString() : "0" + sec);
                    FUILabel lab = FUI.Label(funcButton.GameObj, testTimer, 10102315, UIWidget.Pivot.Top, GetFuncLablePos(csv.main_pos));
                    if (time > 0) {
                        testVipUpdate = lab.AddEvent(FEventType.OnUpdate, OnVipTestUpdate, funcButton) as IFOnUpdate;
                    }
                    // The trial effect is spawned on the button at z -20, with the same id used
                    // for the function preview effect, and kept in mVipTasteFx for despawning.
                    mVipTasteFx = AssetManager<FxManager>.Instance.ReqEasySpawn(68, new Vector3(0, 0, -20), Vector3.zero, funcButton.transform,
                                             null, null, null, null, true);
                }
                else {
                    FUILabel lab = FUI.Label(funcButton.GameObj, csv.title, 10102315, UIWidget.Pivot.Top, GetFuncLablePos(csv.main_pos));
                    // English builds shrink the function label to a scale of 17 by 17.
                    if (SConfig.IsEN()) {
                        lab.LocalScal = new Vector3(17f, 17f);
                    }
                }

                // Panel buttons get a collider 10 units larger than their sprite to make them
                // easier to tap.
                if (csv.main_pos > UIMain.TopRightMaxPos) {
                    funcButton.BoxCollider.size = funcButton.BottomSprite.LocalScal + new Vector3(10f, 10f, 0f);
                }

                // The button is stored under its id before the press handler and tip mappings are
                // attached.
                funcs[(EFunction)(int)csv.id] = funcButton;

                funcButton.AddEvent(FEventType.OnPress, OnFuncPress, (EFunction)(int)csv.id);

                // Each tip type or group is mapped to the new button through CTip.Map. Functions
                // not listed here get no tip mapping on their button.
                if (csv.id == (uint)EFunction.mail) LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.mail, funcButton, 27, 30, 3060);
                else if (csv.id == (uint)EFunction.Activity)
                    LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[] { EN_TIP_TYPE.activity_2,
                    EN_TIP_TYPE.activity_3,EN_TIP_TYPE.activity_4,EN_TIP_TYPE.activity_5,
                    EN_TIP_TYPE.activity_6,EN_TIP_TYPE.activity_7,EN_TIP_TYPE.activity_9,
                    EN_TIP_TYPE.activity_10,EN_TIP_TYPE.activity_14,EN_TIP_TYPE.activity_15
                    ,EN_TIP_TYPE.activity_16,EN_TIP_TYPE.activity_17,EN_TIP_TYPE.activity_18,
                    EN_TIP_TYPE.activity_19,EN_TIP_TYPE.activity_20,EN_TIP_TYPE.activity_21,
                    EN_TIP_TYPE.activity_22,EN_TIP_TYPE.activity_23,EN_TIP_TYPE.activity_24,
                    EN_TIP_TYPE.activity_25,EN_TIP_TYPE.activity_26,EN_TIP_TYPE.activity_27,
                    EN_TIP_TYPE.activity_28,EN_TIP_TYPE.activity_29,EN_TIP_TYPE.activity_30,                     
                    EN_TIP_TYPE.activity_100
                    },
                                          funcButton, 35, 28);
                else if (csv.id == (uint)EFunction.Friend)
                    LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[]{EN_TIP_TYPE.activity_8,
                        EN_TIP_TYPE.activity_11,EN_TIP_TYPE.activity_12,EN_TIP_TYPE.activity_13,
                        EN_TIP_TYPE.activity_15}, funcButton, 35, 28);
                else if (csv.id == (uint)EFunction.Skill)
                    LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[] { EN_TIP_TYPE.skill, EN_TIP_TYPE.exskill }, funcButton, 27, 30);
                else if (csv.id == (uint)EFunction.Section) LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.section, funcButton, 27, 30, 3060);
                else if (csv.id == (uint)EFunction.Task) 
                    LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[] { EN_TIP_TYPE.daily ,
                        EN_TIP_TYPE.venus,EN_TIP_TYPE.starsoul_task,EN_TIP_TYPE.compensation}, funcButton, 35, 28);
                else if (csv.id == (uint)EFunction.PkModel)
                    LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[] { EN_TIP_TYPE.explore }, funcButton, 35, 28);
                else if (csv.id == (uint)EFunction.Union)
                    LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[] { EN_TIP_TYPE.guild_request }, funcButton, 35, 28);
                else if (csv.id == (uint)EFunction.Qualifying) { 
                    LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.qualifying_credit, funcButton, 35, 28, 3060);
                    LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.war_fame, funcButton, 35, 28, 3060);
                }
                else if (csv.id == (uint)EFunction.Partner) LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.partner_train, funcButton, 35, 28, 3060);
                else if (csv.id == (uint)EFunction.Equipment) {
                    LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[] { 
                        EN_TIP_TYPE.equip_1_1, EN_TIP_TYPE.equip_1_2, EN_TIP_TYPE.equip_1_3 ,
                        EN_TIP_TYPE.equip_1_4, EN_TIP_TYPE.equip_1_5, EN_TIP_TYPE.equip_1_6, 
                        EN_TIP_TYPE.equip_6_1, EN_TIP_TYPE.equip_6_2, EN_TIP_TYPE.equip_6_3 ,
                        EN_TIP_TYPE.equip_6_4, EN_TIP_TYPE.equip_6_5, EN_TIP_TYPE.equip_6_6, 
                        EN_TIP_TYPE.equip_7_1, EN_TIP_TYPE.equip_7_2, EN_TIP_TYPE.equip_7_3 ,
                        EN_TIP_TYPE.equip_7_4, EN_TIP_TYPE.equip_7_5, EN_TIP_TYPE.equip_7_6, 
                        EN_TIP_TYPE.equip_8_1, EN_TIP_TYPE.equip_8_2, EN_TIP_TYPE.equip_8_3 ,
                        EN_TIP_TYPE.equip_8_4, EN_TIP_TYPE.equip_8_5, EN_TIP_TYPE.equip_8_6, }, funcButton, 27, 30);
                }
                // maxFuncPos records the highest slot in use, which GetFuncPanelPos reads to
                // choose how far the panel opens.
                if (maxFuncPos < csv.main_pos) maxFuncPos = (int)csv.main_pos;
                isAct = true;
            }
		}

        // If new buttons appeared while the panel is open, it is tweened again, because the open
        // width may have changed.
        if (isAct && ((FUIPanel)widgets[Widget.FuncBase]).Active) {
            FUIPanel temp = (FUIPanel)widgets[Widget.FuncRoot];
            temp.TweenPosition(GetFuncPanelPos(false), openLeftTweenTime, 0, null, null, UITweener.Style.Once);
        }
    }

    /// <summary>
    /// Destroys and forgets a function's button. The next doCreateFunc rebuilds it if the row is
    /// open again. Unknown functions are ignored.
    /// </summary>
    public void SetFuncNotOpen(EFunction func)
    {        
        FUIButton temp = null;

        if (funcs.TryGetValue(func, out temp)) {
            if (func == EFunction.VipTest) {
                // The VIP trial effect is despawned along with its button.
                if (mVipTasteFx != null) AssetManager<FxManager>.Instance.ReqDespawn(mVipTasteFx);
            }
            temp.Destroy();
            funcs.Remove(func);
        }
    }

    /// <summary>
    /// Only sets FuncBase's Active flag. The slide tweens come from the OnEnable and OnUnActive
    /// handlers that OnCreateUI registers on FuncBase.
    /// </summary>
    public void FunctionState(bool state)
    {
        if (widgets.ContainsKey(Widget.FuncBase)) {
            ((FUIPanel)widgets[Widget.FuncBase]).Active = state;
        }
    }

    public void TaskState(bool state)
    {
        // Returns before the window exists, so calls from other windows at that time have no
        // effect.
        if (WindowParent == null) return;

        // The tracker slides out to LeftFarPos to open and back to LeftNearPos to close.
        if (widgets.ContainsKey(Widget.ShowTask)) {//如果用外面的就显示，里面的就隐藏
            if (state) {
                FUIButton temp = (FUIButton)widgets[Widget.TraceDrag];
                if (temp == null || temp.GameObj == null) return;
                temp.TweenPosition(LeftFarPos, openLeftTweenTime, 0, null, null, UITweener.Style.Once);
            }
            else {
                FUIButton temp = (FUIButton)widgets[Widget.TraceDrag];
                if (temp == null || temp.GameObj == null) return;
                temp.TweenPosition(LeftNearPos, closeLeftTweenTime, 0, null, null, UITweener.Style.Once);
            }
        }
    }

    /// <summary>
    /// Same slide for the target tracker, between NtLeftFarPos and NtLeftNearPos. Only the presence
    /// of NtShowTask is checked before the drag button is used.
    /// </summary>
    public void NtTaskState(bool state)
    {
        if (widgets.ContainsKey(Widget.NtShowTask)) {//如果用外面的就显示，里面的就隐藏
            if (state) {
                FUIButton temp = (FUIButton)widgets[Widget.NtTraceDrag];
                temp.TweenPosition(NtLeftFarPos, openLeftTweenTime, 0, null, null, UITweener.Style.Once);
            }
            else {
                FUIButton temp = (FUIButton)widgets[Widget.NtTraceDrag];
                temp.TweenPosition(NtLeftNearPos, closeLeftTweenTime, 0, null, null, UITweener.Style.Once);
            }
        }
    }

    /// <summary>
    /// Sets ChatBase's Active flag directly. Its enable and unactive handlers raise or lower the
    /// chat root.
    /// </summary>
    public void ChatState(bool state)
    {
        if (widgets.ContainsKey(Widget.ChatBase)) {//如果用外面的就显示，里面的就隐藏
            widgets[Widget.ChatBase].Active = state;
        }
    }

    public void OnFuncPress(object obj, object arg, object isPress)
    {
        // arg carries the EFunction bound when the button was made, and isPress is true on
        // press-down and false on release.
        EFunction func = (EFunction)arg;

        // Press-down only animates. On release, a press with a sender closes the function panel
        // and chat before the feature opens.
        if ((bool)isPress) {
            if (obj != null)
            {
                FUITool.UIAnimation(((FUIButton)obj).transform, 7);
            }
        }
        else {
            if (obj != null)
            {
                widgets[Widget.FuncBase].Active = false;
                widgets[Widget.ChatBase].Active = false;
                mChatState = false;
            }
            // Functions not listed, and max, do nothing on release.
            switch (func) {
                case EFunction.Activity: 
                    LSingleton<CActivity>.Instance.ReqActivity(EActivityPanelType.Activity); 
                    break;
                case EFunction.RechargeBack:
                    LSingleton<CActivity>.Instance.ReqActivity(EActivityPanelType.RechargeBack);
                    break;
                case EFunction.PurgatoryMap:
                    LSingleton<CScene>.Instance.TransferScene(6);
                    break;
                case EFunction.Battle:
                    UIBattleEnter.Instance.CreateUI();
                    break;
                case EFunction.Hunter:
                    UIHunter.Instance.CreateUI();
                    break;
                case EFunction.Equipment:
                    UIEquipment.Instance.CreateUI();
                    break;
                case EFunction.Friend:
                    LSingleton<CFriend>.Instance.AttetionRate();
                    UIInteraction.Instance.CreateUI();
                    break;
                case EFunction.ActivityEnter:
                    UIActivityEnter.Instance.CreateUI();
                    break;
                case EFunction.Heroine: 
                    UIHerosoulEx.Instance.CreateUI(); 
                    break;
                case EFunction.Package:
                    UIBaseSystem.Instance.SystemTab = BaseSystemTabType.BSPackTab;
                    UIBaseSystem.Instance.CreateUI();
                    break;
                case EFunction.Partner:
                    // Partner needs an existing partner; without one, a tip is shown and nothing
                    // opens.
                    if (LSingleton<MRole>.Instance.ePartner == null) {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow("Tips: 先打开侍魂界面,召唤一个侍魂吧", true, 1.5f);
                        break;
                    }

                    UIPartner.Instance.Show(UIPartner.Page.PARTNER);
                    break;
                case EFunction.Shop: 
                    LSingleton<CShop>.Instance.EnterShop();
                    break;
                case EFunction.Skill: UIRoleSkill.Instance.CreateUI(); break;
                case EFunction.System: UISystem.Instance.CreateUI(); break;
                case EFunction.Qualifying: UIQualifying.Instance.CreateUI(); break;
                case EFunction.Task: UITask.Instance.CreateUI(); break;
                case EFunction.Union:
                    // Guild members get the management window, and others get the creation window.
                    if (LSingleton<MGuild>.Instance.IsInGuild()) UIGuildManage.Instance.CreateUI(); else UIGuildCreate.Instance.CreateUI();
                    break;
                case EFunction.UpAblity: UIUpAblity.Instance.CreateUI(); break;
                case EFunction.Team:UIHuntdevil.Instance.CreateUI();break;
                case EFunction.Pata:
                    LSingleton<CPata>.Instance.ToShowUI();
                    break;
                case EFunction.Guildwar:
                    LSingleton<CGuildWar>.Instance.ToShowUI();
                    break;
                case EFunction.Explore:
                    UIExplore.Instance.CreateUI();
                    break;
                case EFunction.VipTest:
                    LSingleton<CVip>.Instance.OpenTasteVip();
                    break;
                case EFunction.MakeTeam:
                    LSingleton<CMakeTeam>.Instance.ReqInit(null, null, EMakeTeam.TeamType.Purgatory);
                    break;
                case EFunction.HeroSoulRaid:
                    LSingleton<CHeroSoulRaid>.Instance.RequestCreateUI();
                    break;
                case EFunction.WarFame:
                    UIWarFame.Instance.CreateUI();
                    break;
                case EFunction.HerosoulStage:
                    UIHerosoulStage.Instance.Show(UIHerosoulStage.Page.CHOOSE);
                    break;
                case EFunction.max: break;
            }
        }
    }

    /// <summary>
    /// Long-and-click handler for both task trackers. arg names which tracker was pressed, and
    /// isPress carries a LongAndClickType. Down does nothing.
    /// </summary>
    void OnLongTaskPress(object obj, object arg, object isPress)
    {
        Widget w = (Widget)arg;

        switch ((LongAndClickType)isPress) {
        case LongAndClickType.Down:
            break;
        // A long press opens the task window, while a short release traces the task.
        case LongAndClickType.TimeOut:
            UITask.Instance.CreateUI();
            break;
        case LongAndClickType.Up:
            if (w == Widget.ShowTask)
            {
                if (lastTaskId > 0){
                    // If tracing fails, lastTaskId is reset to 0, and further taps do nothing
                    // until RefTask sets it again.
                    if (!LSingleton<CTask>.Instance.TraceTask(lastTaskId)) 
                        lastTaskId = 0;
                }
            }
            else if (w == Widget.NtShowTask)
            {
                // Trace state is cleared first so that only the target task is traced.
                if (LSingleton<MTask>.Instance.TargetTask != null && LSingleton<MTask>.Instance.TargetTask.task_id > 0)
                {
                    LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
                    LSingleton<CTask>.Instance.TraceTask(LSingleton<MTask>.Instance.TargetTask.task_id);
                }
                
            }
            break;
        }
    }

    /// <summary>
    /// Press handler for the HUD widgets registered with a Widget argument. Function buttons use
    /// OnFuncPress instead.
    /// </summary>
    void OnPress(object obj, object arg, object isPress)
    {
        Widget w = (Widget)arg;
        
        // obj is cast to FUIButton before the switch. The minimap branch uses it to rotate the
        // icon.
        FUIButton temp = (FUIButton)obj;

        if ((bool)isPress) {
            // Drag handles, the chat area, the portrait and the minimap do not play the press
            // animation.
            if (w != Widget.ChatBase && w != Widget.TraceDrag && w != Widget.FuncDrag 
                && w != Widget.ChatDrag && w != Widget.Role && w != Widget.MinMap)
            {
                FUITool.UIAnimation(temp.transform, 7);
            }
        }
        else {
            // Actions run on release only; the press-down branch above only animates.
            switch (w) {
            case Widget.ChatBase://点聊天区可以直接进入聊天
                // isPrivate comes from the most recent RefChat, so the window opens on the channel
                // of the newest message.
                if (isPrivate) {
                    UIChat.Instance.CreateUI(CChat.CHANNEL_TYPE.private_talk, CChat.CHANNEL_TYPE.private_talk, 0, "", 0, this);
                }
                else {
                    UIChat.Instance.CreateUI(CChat.CHANNEL_TYPE.world, CChat.CHANNEL_TYPE.world);
                }
                // Same closing as a function press: the panel and chat strip close, and chat is
                // remembered as closed for the next create.
                widgets[Widget.FuncBase].Active = false;
                widgets[Widget.ChatBase].Active = false;
                mChatState = false;

                break;
            case Widget.ChatDrag:
                //聊天区滑动功能
                FUIButton chatBase = (FUIButton)(widgets[Widget.ChatBase]);
                // mChatState is static, so the open or closed chat choice carries over when the UI
                // is rebuilt.
                mChatState = !chatBase.Active;
                chatBase.Active = mChatState;

                LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.OP_UI_AF_DRAG);
                break;
            case Widget.FuncDrag:
                //功能区滑动功能
                FUIPanel funcBase = (FUIPanel)(widgets[Widget.FuncBase]);
                // Flipping FuncBase.Active fires its enable or unactive handler, which slides the
                // panel and the top-right row.
                funcBase.Active = !funcBase.Active;

                LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.OP_UI_AF_DRAG);
                break;
            case Widget.Role:
                //打开角色信息
                UIBaseSystem.Instance.SystemTab = BaseSystemTabType.BSRoleTab;
                UIBaseSystem.Instance.CreateUI();
                break;
            case Widget.TraceDrag:
                FUIButton taskBase = (FUIButton)(widgets[Widget.TraceDrag]);
                // The drag handle is either at the far position (x 342) or the near position (x
                // 43). Above 300 means it is open, so a press closes it, and otherwise it opens.
                bool taskLeft = taskBase.LocalPosition.x > 300;
                TaskState(taskLeft ? false : true);

                LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.OP_UI_AF_DRAG);
                break;
            case Widget.NtTraceDrag:
                FUIButton ntTaskBase = widgets[Widget.NtTraceDrag] as FUIButton;
                // Uses the same x threshold as the main task tracker, against NtLeftFarPos and
                // NtLeftNearPos.
                bool ntTaskLeft = ntTaskBase.LocalPosition.x > 300;
                NtTaskState(ntTaskLeft ? false : true);

                LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.OP_UI_AF_DRAG);
                break;
            case Widget.Vip:
                LSingleton<CVip>.Instance.VipInfo(false);
                break;
            case Widget.MinMap:
                // Opening the minimap first collapses both task trackers and the function panel,
                // and rotates the minimap icon by -45°. SetMinMapClose turns it back.
                if (LSingleton<UIMinMap>.Instance.IsActive)
                {
                    LSingleton<UIMinMap>.Instance.DestoryUI();
                    LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.CLOSE_UI);
                }
                else
                {
                    TaskState(false);
                    NtTaskState(false);
                    FunctionState(false);
                    temp.MiddleSprite.TweenRotation(Quaternion.Euler(new Vector3(0f, 0f, -45f)), .3f, 0f, null, null, UITweener.Style.Once);
                    LSingleton<UIMinMap>.Instance.CreateUI(Center);
                    LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.OP_UI);
                }
                break;
            case Widget.Exchange:
                //打开经验换侍魂界面
                UIExpExchange.Instance.CreateUI();
                break;
            case Widget.MoonCake:
                LSingleton<CActivity>.Instance.MookCakeInfo();
                break;
            case Widget.NationlActivity:
                LSingleton<CActivity>.Instance.GetNationalInfo(1);
                break;
            case Widget.NationlActivity_ext:
                UIZenus.Instance.CreateUI();
            break;
            case Widget.Challenge:
            {
                TipsSingleton<UIAnswerChallenge>.Instance.CreateUI();
                break;//答题应用介入点
            }
            case Widget.ActTmpOne:
                LSingleton<CActivity>.Instance.ActTmpOneInfo(1);
            break;
            case Widget.VirgoBox:
            // ChooseId is set on UIActivity before the panel request, for both VirgoBox and
            // StoneSale.
            UIActivity.Instance.ChooseId = 108;
            LSingleton<CActivity>.Instance.ReqActivity(EActivityPanelType.RechargeBack);
            break;
            case Widget.StoneSale:
            UIActivity.Instance.ChooseId = 107;
            LSingleton<CActivity>.Instance.ReqActivity(EActivityPanelType.Activity);
            break;
            case Widget.zalmeviaBind:
            SdkFunc.Instance.BindAccount();
            break;
            case Widget.Icon:
            // SDKMainBtnGo returns a delegate that is invoked at once. OnCreateUI builds the Icon
            // button only when that delegate is not null.
            SdkFunc.Instance.SDKMainBtnGo()();
            break;
            // Widgets that have no press action fall through to a no-op.
            case Widget.Exp:
            case Widget.NtShowTask:
            case Widget.NtTaskLine:
            case Widget.NtTaskDes:
            case Widget.NtTaskIcon:
            case Widget.NtTaskResLabel:
            case Widget.FuncBase:
            case Widget.FuncRoot:
            case Widget.TopRightFunc:
            case Widget.FuncFlicker:
            case Widget.GuideTask1:
            case Widget.ChatRoot:
            case Widget.FuncCast:
            case Widget.FuncCastDes:
            break;
            }
        }
    }

    /// <summary>
    /// Turns the minimap icon back from the -45° rotation applied when the minimap opens. It
    /// assumes MinMap was built, which happens only in City scenes.
    /// </summary>
    public void SetMinMapClose()
    {
        ((FUIButton)widgets[Widget.MinMap]).MiddleSprite.TweenRotation(Quaternion.identity, .3f, 0f, null, null, UITweener.Style.Once);
    }

    /// <summary>
    /// Enable handler attached in OnCreateUI to FuncBase and ChatBase. arg names the one that was
    /// enabled.
    /// </summary>
    void OnEnable(object obj, object arg, object n)
    {
        switch ((Widget)arg) {
        case Widget.FuncBase:
            // The flicker is cleared and missing buttons are created before the panel slides, so
            // GetFuncPanelPos reads an up-to-date maxFuncPos.
            doRemoveFuncFlicker();
            doCreateFunc();
            // Opening the panel slides the top-right row 1000 units out to the right and flips the
            // drag arrow.
            FUIPanel funcBase = (FUIPanel)(widgets[Widget.TopRightFunc]);
            funcBase.TweenPosition(new Vector3(1000, 0, 0), closeTopRightTweenTime, 0, null, null, UITweener.Style.Once);

            FUIButton funcDragButton = (FUIButton)widgets[Widget.FuncDrag];
            funcDragButton.TopSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 180f, 0));

            FUIPanel temp = (FUIPanel)widgets[Widget.FuncRoot];
            temp.TweenPosition(GetFuncPanelPos(false), openRightTweenTime, 0, null, null, UITweener.Style.Once);

            break;
        case Widget.ChatBase:
            // Opening chat clears its flicker, rebuilds the preview, and raises the chat root to
            // BottomFarPos.
            doRemoveChatFlicker();
            RefChat();
            FUIPanel temp1 = (FUIPanel)widgets[Widget.ChatRoot];
            temp1.TweenPosition(BottomFarPos, openBottomTweenTime, 0, null, null, UITweener.Style.Once);
            break;
        }

    }

    /// <summary>
    /// Closes the function panel: the top-right row returns to x 0, FuncRoot moves to the closed
    /// offset, and the drag arrow is unflipped.
    /// </summary>
    void doFuncUnActive(bool isTween)
    {
        FUIPanel funcBase = (FUIPanel)(widgets[Widget.TopRightFunc]);
        FUIButton funcDragButton = (FUIButton)widgets[Widget.FuncDrag];
        FUIPanel temp = (FUIPanel)widgets[Widget.FuncRoot];
        if (isTween)
        {
            funcBase.TweenPosition(Vector3.zero, openTopRightTweenTime, 0, null, null, UITweener.Style.Once);
            // The close tween calls FuncBase.OnTweenDisable when it finishes, so the panel is
            // deactivated only after it has slid shut.
            temp.TweenPosition(GetFuncPanelPos(true), closeRightTweenTime, 0, widgets[Widget.FuncBase].OnTweenDisable, null, UITweener.Style.Once);
        }
        else
        {
            // Without a tween, positions snap immediately; OnCreateUI uses this to start in the
            // closed layout.
            funcBase.transform.localPosition = Vector3.zero;
            temp.transform.localPosition = GetFuncPanelPos(true);
        }
        // The arrow is reset on both the tween path and the snap path.
        funcDragButton.TopSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
    }

    /// <summary>
    /// Lowers the chat root to BottomNearPos, with a tween when isTween is true or by setting the
    /// position directly.
    /// </summary>
    void doChatUnActive(bool isTween)
    {
        FUIPanel temp = (FUIPanel)widgets[Widget.ChatRoot];
        // Returns when ChatRoot holds null.
        if (temp == null) return;
        if (isTween)
        {
            // ChatBase is disabled when the slide-down finishes.
            temp.TweenPosition(BottomNearPos, closeBottomTweenTime, 0, widgets[Widget.ChatBase].OnTweenDisable, null, UITweener.Style.Once);
        }
        else
        {
            temp.transform.localPosition = BottomNearPos;
        }
    }

    /// <summary>
    /// Unactive handler paired with OnEnable. It starts the closing tweens whose end callbacks
    /// disable FuncBase or ChatBase.
    /// </summary>
    void OnUnActive(object obj, object arg, object n)
    {
        switch ((Widget)arg) {
        case Widget.FuncBase:
            doFuncUnActive(true);
            break;
            case Widget.ChatBase:
            doChatUnActive(true);
            break;
        }
    }

    /// <summary>
    /// Returns 0 and logs when the actor row is missing. OnCreateUI then builds the portrait with
    /// icon 0.
    /// </summary>
    public int GetActorCsvIcon(uint id)
    {
        ECsvActor csv = LSingleton<MCsv>.Instance.Get<ECsvActor>(id);

        if (csv == null) {
            LUtil.LogError("can't find the Actor csv" + id);
            return 0;
        }

        return csv.ico;
    }

    /*------------------------------------------------------------------主任务进行选中效果------------------------------------------------------------------*/
    public void UIMainTaskCreateAddChoose()
    {
        // Shows a finger press guide over the main task tracker. It is built on first use and only
        // reactivated afterwards, and nothing happens without the tracker.
        if (widgets.ContainsKey(Widget.ShowTask)) {
            if (widgets.ContainsKey(Widget.GuideTask1)) {
                widgets[Widget.GuideTask1].Active = true;
            } else {
                // The guide panel is a child of ShowTask, so it moves and hides with the tracker.
                FUIPanel funcBase = FUI.NoSpritePanel(widgets[Widget.ShowTask].GameObj, "press fx", new FVector4(1, 1, 0, 0));
                UIFinger fx = new UIFinger();
                fx.Create(funcBase.GameObj, UIFinger.FingerType.FingerPress, new Vector3(0, 0, 0), Vector3.zero);

                widgets[Widget.GuideTask1] = funcBase;
            }
        }
    }

    public void UIMainTaskCreateDelChoose()
    {
        // Hides the guide if it was built and its object still exists.
        if (widgets.ContainsKey(Widget.GuideTask1) && widgets[Widget.GuideTask1].GameObj != null) {
            widgets[Widget.GuideTask1].Active = false;
        }
    }
    /*------------------------------------------------------------------主任务进行选中效果------------------------------------------------------------------*/
    
    void DoSetRightZ()
    {
        // Right and Bottom each get their own UIPanel and z -1200, which places them in front of
        // the other anchors.
        UIPanel p = Right.AddComponent<UIPanel>();
        // localPosition returns a struct copy, so z is changed on the copy and written back.
        Vector3 temp = Right.transform.localPosition;
        temp.z = -1200;
        Right.transform.localPosition = temp;
    }

    void DoSetBottomZ()
    {
        UIPanel p = Bottom.AddComponent<UIPanel>();
        Vector3 temp = Bottom.transform.localPosition;
        temp.z = -1200;
        Bottom.transform.localPosition = temp;
    }


    //聊天专用        
    public void JustShowChat()
    {
        // The loop changes only each widget's Active flag, never the table, so iterating the keys
        // is not disturbed.
        foreach (Widget w in widgets.Keys) {
            switch (w) {
            case Widget.ChatBase:
            case Widget.ChatRoot:
            case Widget.ChatDrag:
                break;
            default:
                // Null entries left by removed event buttons are skipped.
                if (widgets[w] != null)
                    widgets[w].Active = false;
                break;
            }
        }
    }

    //时限转兑
    public void changelevel2exchange()
    {
        // Does nothing once the window is destroyed.
        if (IsDestory())
            return;
        
        // Runs only when expExchangeFlag is set, and otherwise changes nothing.
        if (LSingleton<CRole>.Instance.expExchangeFlag) {
            
            if (widgets.ContainsKey(Widget.Level)) {
                if (widgets[Widget.Level] != null) {
                    widgets[Widget.Level].Destroy();
                    widgets.Remove(Widget.Level);
                }
            }

            // The exchange button is built the same way as in OnCreateUI and gets the same press
            // handler.
            if (!widgets.ContainsKey(Widget.Exchange)) {
                FUIButton expExchange = new FUIButton(TopLeft, 10089, 10090, "");
                expExchange.LocalPosition = new Vector3(107.4f, -60.8f, 0);
                // The exchange button replaces the level button at the same position, so Level is
                // destroyed first.
                widgets[Widget.Exchange] = expExchange;
                FUITool.UIAnimation(expExchange.TopSprite.transform, 40);
                // When expExchangeClick is 1, the highlight sprite starts hidden. OnRefresh keeps
                // it in step.
                if (LSingleton<CRole>.Instance.expExchangeClick == 1)
                    expExchange.TopSprite.Active = false;
                expExchange.AddEvent(FEventType.OnPress, OnPress, Widget.Exchange);
            }
        }
    }

    /// <summary>
    /// Builds the HUD in this order: left-side status widgets, the optional bind and SDK icon
    /// buttons, the currency display, the top-right row, both task trackers, the right-hand
    /// function panel, the minimap, and the chat strip. Later steps depend on earlier ones:
    /// doCreateFunc needs TopRightFunc and FuncBase, RefChat needs ChatBase, and the closing snaps
    /// need the handlers attached first. It ends with the five event-button Create calls that
    /// OnRefresh repeats.
    /// </summary>
    protected override void OnCreateUI()
    {
        // Right and Bottom are pushed to z -1200 before anything is parented under them. doActive
        // and SetBottomActive tween them back to that same depth.
        DoSetRightZ();
        DoSetBottomZ();

        // Clears leftovers from a previous instance before the tables are filled again.
        funcs.Clear();
        // Clearing here as well as in OnDestoryUI means a create never sees stale keys. This
        // matters because most Create methods add a widget only when its key is missing.
        widgets.Clear();

        maxFuncPos = 0;

        // Background art for the top-left block. It is not stored, so only its anchor controls it.
        FUI.SpriteWithId(TopLeft, 1034, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, -16));

        // The portrait icon comes from the actor table row of the current actor id.
        FUIButton roleButton = FUI.OneSpriteButtonWidthId(TopLeft, 
            GetActorCsvIcon(LSingleton<MRole>.Instance.eActor.actorId), new FVector4(0, 0, 52, -58));
        roleButton.AddEvent(FEventType.OnPress, OnPress, Widget.Role);
        widgets[Widget.Role] = roleButton;
        // The experience bar is a horizontally filled sprite. OnRefresh sets its FillAmount from
        // exp and fullExp.
        FUISprite expSprite = FUI.SpriteWithId(TopLeft, 1014, UIWidget.Pivot.Left, new FVector4(0, 0, 130, -60));
        expSprite.Type = UISprite.Type.Filled;
        expSprite.FillDirection = UISprite.FillDirection.Horizontal;
        widgets[Widget.Exp] = expSprite;
        // vipButton is the frame that receives presses. Its child vip0Button, 5 units to the
        // right, carries the digit sprites and is what widgets[Vip] holds.
        FUIButton vipButton = FUI.TwoSpriteButtonWidthId(TopLeft, 1017, 1015, new FVector4(0, 0, 51, -125));
        vipButton.MiddleSprite.LocalPosition = new Vector3(-18.0f, 0.0f, 0.0f);
        // The digit button's collider is disabled so that it does not take the tap meant for the
        // frame.
        FUIButton vip0Button = FUI.TwoSpriteButtonWidthId(vipButton.GameObj, 1000, 1000, new FVector4(0, 0, 5, 0));
        vip0Button.BoxCollider.enabled = false;
        vipButton.AddEvent(FEventType.OnPress, OnPress, Widget.Vip);
        widgets[Widget.Vip] = vip0Button;
        // -1 never equals a real rank, so the SetVip call that follows always draws the new
        // sprites.
        lastVip = -1;
        SetVip((int)LSingleton<MVip>.Instance.mLv);
        
        //战斗力背景条
        FUISprite combatBase = FUI.SpriteWithId(TopLeft, 2064, UIWidget.Pivot.Center,
                                                        new FVector4(240, 35, 220, -97));
        // The combat row: the icon sits at x 160 and the number at x 200, both at y -97.
        FUI.SpriteWithId(TopLeft, 1052, UIWidget.Pivot.Center,
                                                        new FVector4(0, 0, 160, -97));
        // The combat number is drawn with a font sprite. Its width, read by GetObjScal, decides
        // where CombatAdd goes.
        UIFontSprite combatLabel = new UIFontSprite(TopLeft, LSingleton<MRole>.Instance.eActor.combat.ToString(),
                                                    EFontSpriteStyle.Hurt, EFrontSprite.None);
        combatLabel.LocalPosition = new Vector3(200, -97, 0);
        widgets[Widget.Combat] = combatLabel;

        // CombatAdd starts 220 units plus the number's width from the anchor. Example: a number 60
        // units wide puts the button at x 280.
        FUIButton combatAdd = FUI.OneSpriteButtonWidthId(TopLeft, 1054, 
                                                        new FVector4(0, 0, 220 + FUITool.GetObjScal(combatLabel.GameObj).x, -97));
        widgets[Widget.CombatAdd] = combatAdd;
        combatAdd.AddEvent(FEventType.OnPress, OnAddButnPress, null);
        // Exactly one of Exchange and Level is created, both at (107.4, -60.8). expExchangeFlag at
        // create time decides which.
        if (LSingleton<CRole>.Instance.expExchangeFlag) {
            FUIButton expExchange = new FUIButton(TopLeft, 10089, 10090, "");
            expExchange.LocalPosition = new Vector3(107.4f, -60.8f, 0);
            widgets[Widget.Exchange] = expExchange;
            FUITool.UIAnimation(expExchange.TopSprite.transform, 40);
            if (LSingleton<CRole>.Instance.expExchangeClick == 1)
                expExchange.TopSprite.Active = false;
            expExchange.AddEvent(FEventType.OnPress, OnPress, Widget.Exchange);
        }
        else {
            // The level text set here is updated by OnRefresh while Level stays in the table.
            FUIButton level = new FUIButton(TopLeft, 3100, LSingleton<MRole>.Instance.eActor.level.ToString(), 
                10101614);
            level.LocalPosition = new Vector3(107.4f, -60.8f, 0);
            widgets[Widget.Level] = level;
        }
		
        // The bind button is added only when the SDK enables it and the account is a guest.
        // OnZalmeviaBindOK destroys it later.
        if (SdkFunc.Instance.IsMainBindOn()) {
            if (SdkFunc.Instance.IsGuest()) {
                FUIButton vipButton3 = FUI.OneSpriteButtonWidthId(TopLeft, 1017, new FVector4(0, 0, 51, -175));
                vipButton3.AddEvent(FEventType.OnPress, OnPress, Widget.zalmeviaBind);
                FUILabel label = FUI.Label(vipButton3.GameObj, LSingleton<MCsv>.Instance.Str("zalmevia_bind"), 15101415);
                label.LocalScal  = new Vector3(13f, 16f);
                widgets[Widget.zalmeviaBind] = vipButton3;
            }
        }
        
        // The SDK icon button is added only when SDKMainBtnGo returns a delegate. It uses the same
        // spot, (51, -175), as the bind button.
        if (SdkFunc.Instance.SDKMainBtnGo() != null) {
            FUIButton mainBtnIconButton = new FUIButton(TopLeft);
            mainBtnIconButton.LocalPosition = new Vector3(51, -175);
            mainBtnIconButton.BoxCollider.size = new Vector3(60, 60);
            // The texture comes from AppConf.MainIconEx, falling back to the local MainIcon/Icon
            // resource. If both fail, the button keeps no sprite, handler or table entry.
            Texture tex = AppConf.MainIconEx as Texture;
            if (tex == null) tex = FUITool.cydaToBase.LoadLocalUI("MainIcon/Icon", typeof(Texture)) as Texture;
            
            if (LUtil.Verify(tex != null, "can not load MainIcon/Icon")) {
                FUISprite mainBtnIconSp = FUISprite.Create(mainBtnIconButton.GameObj, tex, UIWidget.Pivot.Center);
                mainBtnIconSp.LocalScal = new Vector3(60, 60);
                mainBtnIconButton.AddEvent(FEventType.OnPress, OnPress, Widget.Icon);
                widgets[Widget.Icon] = mainBtnIconButton;
            }
        }
        #region 资源
        // The currency display is parented to TopLeft and not kept in the table, so it lives and
        // dies with the anchor.
        UIRes res = new UIRes(TopLeft, new UIRes.EN_RES_TYPE[] { UIRes.EN_RES_TYPE.EV, UIRes.EN_RES_TYPE.GOLD,UIRes.EN_RES_TYPE.DIA}, new Vector2(180f, -22f));
        #endregion
        
        // TopRightFunc parents the top-row function buttons and the event buttons. OnEnable for
        // FuncBase slides it 1000 units to the right, and doFuncUnActive returns it to x 0.
        FUIPanel funcRoot = FUI.NoSpritePanel(TopRight, "right func", new FVector4(1, 1, 0, 0));

        widgets[Widget.TopRightFunc] = funcRoot;

        // The main tracker is a drag button at LeftFarPos, with the clickable task panel as a
        // child 195 units to its left.
        FUIButton taskDragButton = FUI.TwoSpriteButtonWidthId(Left, 1047, 1051);
        taskDragButton.LocalPosition = LeftFarPos;
        widgets[Widget.TraceDrag] = taskDragButton;
        taskDragButton.AddEvent(FEventType.OnPress, OnPress, Widget.TraceDrag);

        // Taps on this panel go through OnLongTaskPress rather than OnPress, so a short tap traces
        // the task and a hold opens the task window.
        FUIButton taskButton = FUI.OneSpriteButtonWidthId(taskDragButton.GameObj, 1019, new FVector4(304, 92, 0, 0));
        taskButton.LocalPosition = new Vector3(-195f, 0f, 0f);
        widgets[Widget.ShowTask] = taskButton;
        (taskButton.AddEvent(FEventType.OnLongAndClick, OnLongTaskPress, Widget.ShowTask) as IFOnLongAndClick).timeOutStillCallDown = false;

        // BoxCollider.center returns a struct copy, so x is changed on the copy and written back.
        Vector3 temp1 = taskButton.BoxCollider.center;
        // The collider is shifted 7 units to the left to line up with the sprite.
        temp1.x = -7;
        taskButton.BoxCollider.center = temp1;

        FUILabel taskLineLabel = FUI.Label(taskButton.GameObj, " ", 10101815, UIWidget.Pivot.Left, new FVector2(-145, 18));
        widgets[Widget.TaskLine] = taskLineLabel;
        FUILabel taskDesLabel = FUI.Label(taskButton.GameObj, " ", 10102315, UIWidget.Pivot.Left, new FVector2(-135, -13));
        widgets[Widget.TaskDes] = taskDesLabel;

        // The target tracker repeats the main tracker's structure with a different icon, plus a
        // reward icon and a count label. RefTargetTask fills it.
        FUIButton ntTaskDragButton = FUI.TwoSpriteButtonWidthId(Left, 1047, 1120);
        ntTaskDragButton.MiddleSprite.LocalScal = new Vector3(70f, 72f, 1f);
        ntTaskDragButton.LocalPosition = NtLeftFarPos;
        widgets[Widget.NtTraceDrag] = ntTaskDragButton;
        ntTaskDragButton.AddEvent(FEventType.OnPress, OnPress, Widget.NtTraceDrag);

        FUIButton taskButton1 = FUI.OneSpriteButtonWidthId(ntTaskDragButton.GameObj, 1019, new FVector4(304, 92, 0, 0));
        taskButton1.LocalPosition = new Vector3(-195f, 0f, 0f);
        widgets[Widget.NtShowTask] = taskButton1;
        (taskButton1.AddEvent(FEventType.OnLongAndClick, OnLongTaskPress, Widget.NtShowTask) as IFOnLongAndClick).timeOutStillCallDown = false;

        Vector3 temp2 = taskButton1.BoxCollider.center;
        temp2.x = -7;
        taskButton1.BoxCollider.center = temp2;

        FUILabel taskLineLabel1 = FUI.Label(taskButton1.GameObj, " ", 10101815, UIWidget.Pivot.Left, new FVector2(-145, 18));
        widgets[Widget.NtTaskLine] = taskLineLabel1;
        FUILabel taskDesLabel1 = FUI.Label(taskButton1.GameObj, " ", 10102315, UIWidget.Pivot.Left, new FVector2(-135, -13));
        widgets[Widget.NtTaskDes] = taskDesLabel1;
        // The reward icon and the count label beside it. RefTargetTask writes "x" followed by the
        // amount.
        FUISprite taskIconSprite = FUI.SpriteWithId(taskButton1.GameObj, 3023, UIWidget.Pivot.Center, new FVector4(35, 35, 75, 23));
        widgets[Widget.NtTaskIcon] = taskIconSprite;
        FUILabel resLabel = FUI.Label(taskButton1.GameObj, "x", 10102315, UIWidget.Pivot.Left, new FVector2(95, 23));
        widgets[Widget.NtTaskResLabel] = resLabel;

        // English builds move the task labels and cap each description at 280 wide and two lines.
        if (SConfig.IsEN()) {
            taskLineLabel1.LocalPosition = new Vector3(0f, 12);
            taskLineLabel.LocalPosition = new Vector3(0f, 12);
            taskDesLabel1.LocalPosition = new Vector3(0f, 5);
            taskDesLabel.LocalPosition = new Vector3(0f, 5);
            taskDesLabel1.LocalScal = new Vector3(17f, 21f);
            taskDesLabel.LocalScal = new Vector3(17f, 21f);
            taskDesLabel1.MaxWidth = 280;
            taskDesLabel.MaxWidth = 280;
            taskDesLabel1.MaxLineCount = 2;
            taskDesLabel.MaxLineCount = 2;
        }

        // The target tracker starts hidden when there is no target task or it is done.
        if (LSingleton<MTask>.Instance.TargetTask == null || LSingleton<MTask>.Instance.TargetTask.state == ETaskState.Done)
            ntTaskDragButton.Active = false;

        // FuncRoot is the right-hand panel backdrop, pivoted on its right edge. GetFuncPanelPos
        // gives the x it moves to when opening and closing.
        FUIPanel funcBase = FUI.SpritePanelWidthId(Right, 1032, new FVector4(313, 720, 0, 0));
        funcBase.Sprite.Pivot = UIWidget.Pivot.Right;
        widgets[Widget.FuncRoot] = funcBase;
        // The drag button is a child of FuncRoot at funcDragPos, so it slides with the panel.
        FUIButton funcDragButton = FUI.OneSpriteButtonWidthId(funcBase.GameObj, 1049,
                                                              funcDragPos);
        widgets[Widget.FuncDrag] = funcDragButton;
        funcDragButton.AddEvent(FEventType.OnPress, OnPress, Widget.FuncDrag);
        Vector3 funcTemp = funcDragButton.BoxCollider.center;
        funcTemp.x = -27;
        funcDragButton.BoxCollider.center = funcTemp;
        // The drag collider is enlarged to 123 by 200 and centered 27 units left of the button.
        funcDragButton.BoxCollider.size = new Vector3(123, 200, 0);

        // The flicker label starts hidden. FuncFlicker shows it while the panel is closed.
        FUISprite funcLabel = FUI.SpriteWithId(funcBase.GameObj, 1048, UIWidget.Pivot.Center,
                                               funcFlickerDragPos);
        FUITool.UIAnimation(funcLabel.transform, 40, null, null);
        funcLabel.Active = false;
        widgets[Widget.FuncFlicker] = funcLabel;

        // FuncBase is an empty child panel of FuncRoot. Panel function buttons are parented to it,
        // and changing its Active flag opens or closes the panel through the handlers attached
        // below.
        FUIPanel temp = FUI.NoSpritePanel(funcBase.GameObj, "func objs", new FVector4(1, 1, 0, 0));
        widgets[Widget.FuncBase] = temp;

        // The tip types of the panel's buttons are also mapped to the drag button, so it carries
        // their badges too.
        LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[]{EN_TIP_TYPE.mail,EN_TIP_TYPE.skill,EN_TIP_TYPE.exskill,
                                                            EN_TIP_TYPE.section,EN_TIP_TYPE.partner_train,
                                                            EN_TIP_TYPE.equip_1_1,
EN_TIP_TYPE.equip_1_2,
EN_TIP_TYPE.equip_1_3,
EN_TIP_TYPE.equip_1_4,
EN_TIP_TYPE.equip_1_5,
EN_TIP_TYPE.equip_1_6,
EN_TIP_TYPE.equip_6_1,
EN_TIP_TYPE.equip_6_2,
EN_TIP_TYPE.equip_6_3,
EN_TIP_TYPE.equip_6_4,
EN_TIP_TYPE.equip_6_5,
EN_TIP_TYPE.equip_6_6,
EN_TIP_TYPE.equip_7_1,
EN_TIP_TYPE.equip_7_2,
EN_TIP_TYPE.equip_7_3,
EN_TIP_TYPE.equip_7_4,
EN_TIP_TYPE.equip_7_5,
EN_TIP_TYPE.equip_7_6,
EN_TIP_TYPE.equip_8_1,
EN_TIP_TYPE.equip_8_2,
EN_TIP_TYPE.equip_8_3,
EN_TIP_TYPE.equip_8_4,
EN_TIP_TYPE.equip_8_5,
EN_TIP_TYPE.equip_8_6,
                                                        }, funcDragButton, 5, 37);

        // The panel collider is centered 118 units left of the panel's origin.
        BoxCollider tempCollider = temp.AddCollider();
        Vector3 collidTemp = tempCollider.center;
        collidTemp.x = -118;
        tempCollider.center = collidTemp;
        // The panel's collider spans the full screen height to catch taps over the open panel.
        tempCollider.size = new Vector3(220, FUITool.GetScreenScal().y);

        // doCreateFunc runs before FuncBase is deactivated, so the panel buttons exist and
        // maxFuncPos is known when the panel first tweens.
        doCreateFunc();

        // The minimap button exists only in City scenes. OnPress and SetMinMapClose read
        // widgets[MinMap].
        if (LSingleton<MScene>.Instance.CurScene.type == ESceneType.City) {
            FUIButton minMapButton = FUI.TwoSpriteButtonWidthId(BottomLeft, 1118, 1119, new FVector4(0, 0, 56, 56));
            widgets[Widget.MinMap] = minMapButton;
            minMapButton.AddEvent(FEventType.OnPress, OnPress, Widget.MinMap);
        }

        // The chat root starts at y -12, the same value as BottomNearPos.
        FUIPanel chatRootPanel = FUI.NoSpritePanel(Bottom, "chat root", new FVector4(1, 1, 0, -12));
        widgets[Widget.ChatRoot] = chatRootPanel;

        // ChatBase is a 694 by 100 button. Its collider is moved 20 units lower below.
        FUIButton chatBase = FUI.OneSpriteButtonWidthId(chatRootPanel.GameObj, 1010, new FVector4(694, 100, 0, -30));

        widgets[Widget.ChatBase] = chatBase;
        Vector3 chatTemp = chatBase.BoxCollider.center;
        chatTemp.x = 0;
        chatTemp.y = -20;
        chatBase.BoxCollider.center = chatTemp;
        chatBase.BoxCollider.size = new Vector3(694, 100, 0);

        //聊天
        chatBase.AddEvent(FEventType.OnPress, OnPress, Widget.ChatBase);

        // A sprite rotated 270 degrees sits 35 units above the chat root.
        FUISprite chatBaseSprite = FUI.SpriteWithId(chatRootPanel.GameObj, 1032, UIWidget.Pivot.Center, new FVector4(0, 0, 0, 35));
        chatBaseSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270f));

        // The chat drag button toggles the strip. Its top sprite is the flicker highlight,
        // animated and hidden until ChatFlicker shows it.
        FUIButton chatDragButton = new FUIButton(chatRootPanel.GameObj, 1016, 1057, "");
        chatDragButton.LocalPosition = new Vector3(-1f, 40, 0.0f);
        widgets[Widget.ChatDrag] = chatDragButton;
        chatDragButton.BoxCollider.size = new Vector3(200f, 80f, 0.0f);
        //聊天(功能)滑动
        chatDragButton.AddEvent(FEventType.OnPress, OnPress, Widget.ChatDrag);
        FUITool.UIAnimation(chatDragButton.TopSprite.transform, 40, null, null);
        chatDragButton.TopSprite.Active = false;

        // RefChat can build the preview now that ChatBase exists.
        RefChat();

        // Enable and unactive handlers are attached before the panel and chat are deactivated
        // below. The snap calls then set the closed positions without tweens.
        temp.AddEvent(FEventType.OnEnable, OnEnable, Widget.FuncBase);
        temp.AddEvent(FEventType.OnUnActive, OnUnActive, Widget.FuncBase);

        chatBase.AddEvent(FEventType.OnEnable, OnEnable, Widget.ChatBase);
        chatBase.AddEvent(FEventType.OnUnActive, OnUnActive, Widget.ChatBase);

        // The chat object and the function panel object are switched off directly, and FuncBase's
        // Active flag is cleared as well.
        chatBase.GameObj.SetActive(false);
        temp.Active = false;
        temp.GameObj.SetActive(false);

        // doFuncUnActive(false) snaps the panel shut without tweens or OnTweenDisable callbacks.
        doFuncUnActive(false);
        // Trace state is cleared on every create.
        LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
        // Restores the chat visibility saved in static mChatState; when it is closed, the chat is
        // snapped shut.
        chatBase.Active = mChatState;
        if (!mChatState) doChatUnActive(false);

        // Event buttons are created last, after TopRightFunc exists to parent them.
        CreateFuncCast();

        CreateZenusAct();

        CreateActTmpOne();

        CreateStoneSale();

        CreateVirgoBox();
    }

    /// <summary>
    /// Runs once after creation. It opens windows that other code flagged to open, resumes pending
    /// UI, handles a failed battle, offers new equipment, and opens the war fame window after a
    /// real-time scene.
    /// </summary>
    public void OnCreateUIMainDoneTrigger(){// 创建UIMain的时候需要执行的代码
        if(LSingleton<CQualifying>.Instance.mMustOpen)
        {
            UIQualifying.Instance.CreateUI();
            LSingleton<CTrigger>.Instance.Trigger(ETriggerType.OpenUi, 14);
        }

        if (UIHerosoulStage.Instance.mMustOpen) {
            UIHerosoulStage.Instance.Show(UIHerosoulStage.Page.CHOOSE);
        }

        UIHeroSoulAltar.Instance.CreatedIfRaided();
        onBattleFail();
        LSingleton<UIBanner>.Instance.Continue();

        // The equipment check runs only when CPackage flagged it.
        if (LSingleton<CPackage>.Instance.mNeedCheck) CheckNewEquipment();

        // All three conditions must hold: a previous scene exists, it was RealTime, and mIsToFight
        // is set.
        if (LSingleton<MScene>.Instance.PreScene != null && 
            LSingleton<MScene>.Instance.PreScene.type == ESceneType.RealTime && 
            LSingleton<MWarFame>.Instance.mIsToFight) {

            UIWarFame.Instance.CreateUI();
        }

        // The flag is cleared whether or not the war fame window opened, so it fires once per
        // return.
        LSingleton<MWarFame>.Instance.mIsToFight = false;
    }

    /// <summary>
    /// Called after creation finishes, which is when the done trigger runs.
    /// </summary>
    protected override void OnCreateDone()
    {
        OnCreateUIMainDoneTrigger();
    }

    /// <summary>
    /// True when the newest chat message is private. RefChat writes it, and the ChatBase press
    /// reads it.
    /// </summary>
    bool isPrivate = false;

    /// <summary>
    /// Swipe handler. obj is cast to FingerDirection, and swipes are ignored while the HUD is
    /// hidden. Each handled swipe plays the drag sound, whether or not a zone matched. Example:
    /// with a screen width of 1280, a left swipe starting at x 1000 (above 896) opens the function
    /// panel.
    /// </summary>
    void OnFingerEventCallBack(FingerEvent obj)     
    {
        FingerDirection fingerDirection = obj as FingerDirection;
    
        if (Active) {
            switch (fingerDirection.direction) {
            case FingerDirection.DIRECTION.DOWN:
                // Swipe zones are measured against fractions of Screen.width.
                if (fingerDirection.startPos.y > Screen.width * 0.7f) {
                    // Down and up swipes store the new chat state in mChatState before applying
                    // it, so the choice also carries into the next create.
                    mChatState = false;
                    widgets[Widget.ChatBase].Active = mChatState;
                }
                break;
            case FingerDirection.DIRECTION.LEFT:
                // A left swipe near the right edge opens the panel, and one near the left edge
                // tucks both task trackers in.
                if (fingerDirection.startPos.x > Screen.width * 0.7f) {
                    widgets[Widget.FuncBase].Active = true;
                }
                else if (fingerDirection.startPos.x < Screen.width * 0.3f) {
                    TaskState(false);
                    NtTaskState(false);
                }
                break;
            case FingerDirection.DIRECTION.UP:
                if (fingerDirection.startPos.y > Screen.width * 0.8f) {
                    mChatState = true;
                    widgets[Widget.ChatBase].Active = mChatState;
                }
                break;
            case FingerDirection.DIRECTION.RIGHT:
                if (fingerDirection.startPos.x > Screen.width * 0.7f) {
                    widgets[Widget.FuncBase].Active = false;
                }
                else if (fingerDirection.startPos.x < Screen.width * 0.3f) {
                    LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
                }

                break;
            }

            LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.OP_UI_AF_DRAG);
        }
    }


    /// <summary>
    /// Update component on the preview label. CreateFuncCast destroys it before rebuilding or
    /// removing the preview.
    /// </summary>
    IFOnUpdate funcCastUpdate = null;
    /// <summary>
    /// Current preview row, read by OnFuncCastUpdate on each update.
    /// </summary>
    ECsvFuncCast csvFuncCast = null;
    /// <summary>
    /// Effect on the preview button. BeforeDestoryUI and CreateFuncCast despawn it.
    /// </summary>
    AssetHandler funcCastFx = null;

    /// <summary>
    /// beginTime is the realtime of the last text swap, and gapTime the realtime read on the
    /// current update.
    /// </summary>
    float beginTime = 0;
    float gapTime = 0;
    /// <summary>
    /// Alternates the label between func_des and open_des, switching every csvFuncCast.time seconds
    /// of real time.
    /// </summary>
    void OnFuncCastUpdate(object obj, object arg, object n){
        // obj is the label the update event was attached to.
        FUILabel lab = (FUILabel)obj;
        if (csvFuncCast != null) {
            gapTime = Time.realtimeSinceStartup;
            if (gapTime - beginTime > csvFuncCast.time) {
                beginTime = gapTime;
                string str = csvFuncCast.func_des;
                if (lab.text == str) {
                    str = csvFuncCast.open_des;
                }
                lab.text = str;
            }
        }
    }

    /// <summary>
    /// Rebuilds the function preview button and label on every call. When there is no preview
    /// function, it removes the button, label, effect and updater.
    /// </summary>
    public void CreateFuncCast()
    {
        // Reads the current preview row. Null means no preview, which takes the removal branch.
        csvFuncCast = LSingleton<MTask>.Instance.GetCastFunction();
        if (csvFuncCast != null) {
            // The old updater, effect, button and label are removed first, so each call starts the
            // preview fresh.
            if (funcCastUpdate != null) {
                GameObject.DestroyImmediate(funcCastUpdate);
            }

            if (funcCastFx != null) {
                AssetManager<FxManager>.Instance.ReqDespawn(funcCastFx);
                funcCastFx = null;
            }

            if (widgets.ContainsKey(Widget.FuncCast)) {
                FUIButton funcbtn = (FUIButton)widgets[Widget.FuncCast];
                funcbtn.Destroy();
                widgets.Remove(Widget.FuncCast);
            }

            if (widgets.ContainsKey(Widget.FuncCastDes)) {
                FUILabel funcDes = (FUILabel)widgets[Widget.FuncCastDes];
                funcDes.Destroy();
                widgets.Remove(Widget.FuncCastDes);
            }

            if (!widgets.ContainsKey(Widget.FuncCast)) {
                // The new button goes on the TopRight anchor with the row's icon.
                FUIButton funcbtn = new FUIButton(TopRight, (int)csvFuncCast.icon_id);
                // Placed at the same spot as the top-row position 6 (-595, -40).
                funcbtn.LocalPosition = new Vector3(-595f, -40f, 0);
                widgets[Widget.FuncCast] = funcbtn;
                if (funcCastFx != null) {
                    AssetManager<FxManager>.Instance.ReqDespawn(funcCastFx);
                    funcCastFx = null;
                }
                else {
                    funcCastFx = AssetManager<FxManager>.Instance.ReqEasySpawn(68, new Vector3(0, 0, -20), Vector3.zero, funcbtn.transform,
                                         null, null, null, null, true);
                }
            }
            else {
                FUIButton funcbtn = (FUIButton)widgets[Widget.FuncCast];
                funcbtn.BackSprite.IconId = (int)csvFuncCast.icon_id;
            }

            if (!widgets.ContainsKey(Widget.FuncCastDes)) {
                // The label starts with open_des, 20 units below the top row's y. OnFuncCastUpdate
                // then alternates it with func_des.
                FUILabel funcDes = new FUILabel(TopRight, csvFuncCast.open_des, 10102315, new FVector2(0f, -75f), UIWidget.Pivot.Center);
                funcDes.LocalPosition = new Vector3(-595f, -20f, 0);
                widgets[Widget.FuncCastDes] = funcDes;
                funcCastUpdate = funcDes.AddEvent(FEventType.OnUpdate, OnFuncCastUpdate) as IFOnUpdate;
            }
            else {
                FUILabel funcDes = (FUILabel)widgets[Widget.FuncCastDes];
                funcDes.text = csvFuncCast.func_des;
            }
        }
        else {
            if (funcCastUpdate != null) {
                GameObject.DestroyImmediate(funcCastUpdate);
            }

            if (funcCastFx != null) {
                AssetManager<FxManager>.Instance.ReqDespawn(funcCastFx);
                funcCastFx = null;
            }

            if (widgets.ContainsKey(Widget.FuncCast)) {
                FUIButton funcbtn = (FUIButton)widgets[Widget.FuncCast];
                funcbtn.Destroy();
                widgets.Remove(Widget.FuncCast);
            }
            if (widgets.ContainsKey(Widget.FuncCastDes)) {
                FUILabel funcDes = (FUILabel)widgets[Widget.FuncCastDes];
                funcDes.Destroy();
                widgets.Remove(Widget.FuncCastDes);
            }
        }
    }

    /// <summary>
    /// Overrides the base property and always returns false for this window.
    /// </summary>
    public override bool IsOpSound
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Reason for the last battle outcome, read by onBattleFail. Any value other than Default after
    /// a PVE or Hunter scene leads into that check.
    /// </summary>
    public FailReason BattleFailReason = FailReason.Default;
    /// <summary>
    /// Acts only after a PVE or Hunter scene with a reason other than Default. It re-enables the UI
    /// camera before looking at the reason.
    /// </summary>
    private void onBattleFail(){

        if (LSingleton<MScene>.Instance.PreScene != null &&
            (LSingleton<MScene>.Instance.PreScene.type == ESceneType.PVE
            || LSingleton<MScene>.Instance.PreScene.type == ESceneType.Hunter)
            && BattleFailReason != FailReason.Default) {                
            if (!FUITool.UICamera.enabled) 
                FUITool.UICamera.enabled = true;

            // The reasons listed here only reset the field. Any other reason, after a PVE or
            // Hunter scene, goes on to UIBattleChoose.OnBattleFail.
            switch (BattleFailReason){
            case FailReason.Exit:
            case FailReason.Join:
            case FailReason.Fail:
            case FailReason.Success:
            case FailReason.Default:
                BattleFailReason = FailReason.Default;
                return;
            }
            
            // Reached only for reasons not listed above.
            UIBattleChoose.Instance.OnBattleFail();
        }
        // The reason is consumed on every call, so it applies to one return to the main screen
        // only.
        BattleFailReason = FailReason.Default;
    }

    /// <summary>
    /// The current scene-name banner, or null.
    /// </summary>
    GameObject sceneTips = null;
    public void ShowSceneTips(string showCon = ""){
        // Only one scene-name banner exists at a time; a new call replaces the old one.
        if (sceneTips != null) GameObject.Destroy(sceneTips);

        // The banner is parented to FUITool.CacheBase, not to any HUD anchor, so it stays out of
        // the anchor tweens.
        sceneTips = FUITool.AddEmptyObject(FUITool.CacheBase, "scene name");

        // Placed 70 units below the top anchor.
        sceneTips.transform.localPosition = new Vector3(0, FUITool.GetAnchorPos(UIAnchor.Side.Top, FUITool.GetScreenScal()).y - 70f, 0);

        // The background sprite is top-pivoted, so the banner hangs down from its y.
        FUISprite sc_bg = FUI.SpriteWithId(sceneTips, 1056, UIWidget.Pivot.Top);

        int bigsize_name_id = 12102315;

        // The text is centred vertically on the background sprite.
        FUI.Label(sceneTips, showCon, bigsize_name_id, UIWidget.Pivot.Center, new FVector2(0, -sc_bg.LocalScal.y / 2f));

        // Plays animation 51 on the banner root.
        FUITool.UIAnimation(sceneTips.transform, 51, null, null);
    }
    /// <summary>
    /// Removes the banner if one exists. The field still refers to the destroyed object, and a
    /// later ShowSceneTips destroys that reference again before making a new one.
    /// </summary>
    public void DestorySceneTips(){
        if (sceneTips != null) GameObject.Destroy(sceneTips);
    }

    #region 临时特效展示功能

    /// <summary>
    /// Shows an effect at the UI centre, and OnCreateTestFx resets its scale once it is created.
    /// </summary>
    public void OnPressTestFxButton(uint fxId)
    {
        // An id of 0 shows nothing.
        if (fxId != 0) {
            CYDATOEx.ShowFxAtUiCenter(fxId, OnCreateTestFx);
        }
    }

    /// <summary>
    /// Sets the spawned effect's scale to one.
    /// </summary>
    void OnCreateTestFx(Transform tran, object obj)
    {
        tran.localScale = Vector3.one;
    }

    #endregion

    /// <summary>
    /// The new-equipment prompt currently shown, destroyed before the next one is built.
    /// </summary>
    FUIPanel newEquipmentPanel = null;
    /// <summary>
    /// Candidate equipment grouped by 0-based slot. CheckNewEquipment fills it, and
    /// OnPutonEquipment reads it to offer the next slot.
    /// </summary>
    Dictionary<int, List<EItem>> newList = new Dictionary<int, List<EItem>>();
    #region 检查是否有新装备
    /// <summary>
    /// Scans the package for newly obtained wearable equipment, groups it by slot in newList, and
    /// shows a prompt for the first slot whose best candidate beats the equipped item.
    /// </summary>
    public void CheckNewEquipment()
    {
        // Returns before anything when BottomRight does not exist, leaving mNeedCheck set.
        if (BottomRight == null) return;

        // The flag is cleared before scanning, so a later create of the main UI does not repeat
        // the check unless something sets it again.
        LSingleton<CPackage>.Instance.mNeedCheck = false;
        newList.Clear();
        Dictionary<uint, ECsvBase> csv = LSingleton<MCsv>.Instance.GetDict<ECsvItem>();
        // Iterates the package's items, one candidate check each.
        foreach (EItem item in LSingleton<MPackage>.Instance.pack.Values) {
            // Each item is guarded on its own, so an exception on one item is logged and the scan
            // continues with the rest.
            try {
                // Items without a table row are skipped.
                ECsvItem s = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
                if (s == null) {
                    continue;
                }

                // Candidates must be equipment, not yet marked old, no higher in level than the
                // actor, and made for the actor's career.
                if (item.IsEquipment() && !item.old && s.lv <= LSingleton<MRole>.Instance.eActor.level &&
                        SCommon.GetItemCareer(item.typeId) == (int)LSingleton<MRole>.Instance.eActor.career) {
                    // GetItemPart is 1-based, while newList keys are 0-based and match the loop
                    // over 0..5 below.
                    int part = SCommon.GetItemPart(item.typeId) - 1;
                    List<EItem> list = null;
                    newList.TryGetValue(part, out list);
                    if (list == null) {
                        newList[part] = new List<EItem>();
                        list = newList[part];
                    }
                    list.Add(item);
                }
            }
            catch (Exception e) {
                LUtil.LogError(e.ToString());
            }

        }
        // Nothing qualifies, so no prompt is shown.
        if (newList.Count == 0) return;

        // Slots are tried in order 0..5 and only the first one that builds a panel is shown. The
        // remaining slots are reached later through OnPutonEquipment.
        for (int i = 0; i < 6; i++) {
            List<EItem> list = null;
            newList.TryGetValue(i, out list);
            if (list != null) {
                bool act = ShowNewEquipment(list, i);
                if (act) return;
            }
        }
    }

    /// <summary>
    /// Shows the prompt for one slot's best candidate and returns true, or returns false when the
    /// equipped item is as good or better. Any previous prompt is destroyed first, even when false
    /// is returned.
    /// </summary>
    public bool ShowNewEquipment(List<EItem> list, int index)
    {
        if (newEquipmentPanel != null && newEquipmentPanel.GameObj != null) GameObject.DestroyImmediate(newEquipmentPanel.GameObj);

        // Lookups below index this dictionary directly, so each item's typeId must have a row.
        Dictionary<uint, ECsvBase> csv = LSingleton<MCsv>.Instance.GetDict<ECsvItem>();

        // Orders the slot's candidates by item level, highest first. Items of equal level are
        // ordered by color descending, and list[0] becomes the one offered.
        list.Sort(
            delegate(EItem i1, EItem i2) {
                ECsvItem s1 = (ECsvItem)csv[(uint)i1.typeId];
                int c1 = s1.color;
                int l1 = s1.lv;
                ECsvItem s2 = (ECsvItem)csv[(uint)i2.typeId];
                int c2 = s2.color;
                int l2 = s2.lv;
                if (l1 > l2) {
                    return -1;
                }
                else if (l1 < l2) {
                    return 1;
                }
                else {
                    return c2.CompareTo(c1);
                }
            });

        // The best candidate after sorting. The sort reorders the caller's list in place.
        EItem equipment = list[0];

        // pos is the 1-based slot from the item type.
        int pos = SCommon.GetItemPart(equipment.typeId); // 装备位置
        
        // `equip` is indexed by part - 1, the same 0-based slot used for newList.
        EItem oldEquipment = LSingleton<MPackage>.Instance.equip[pos - 1];

        bool isOver = true;

        // The new piece is offered only if it beats the equipped one: a higher level, or the same
        // level with a strictly higher color. An empty slot always qualifies.
        if (oldEquipment != null) {
            int oldLvl = ((ECsvItem)csv[(uint)oldEquipment.typeId]).lv;
            int newLvl = ((ECsvItem)csv[(uint)equipment.typeId]).lv;
            if (oldLvl > newLvl) return false;

            if (oldLvl == newLvl) {
                int oldColor = ((ECsvItem)csv[(uint)oldEquipment.typeId]).color;
                int newColor = ((ECsvItem)csv[(uint)equipment.typeId]).color;
                if (oldColor >= newColor) return false;
            }
        }

        int oldCombat = 0;

        if (oldEquipment != null) oldCombat = (int)oldEquipment.combat;

        if (equipment.combat >= oldCombat) {
            isOver = true;
        }

        ECsvItem s = (ECsvItem)csv[(uint)equipment.typeId];
        int color = s.color;

        // The prompt panel is parented to BottomRight at x -220, y 255.
        newEquipmentPanel = FUI.NoSpritePanel(BottomRight, "new equipmnet", new FVector4(1, 1, 0, 0));
        newEquipmentPanel.AddComponent<UIPanel>();
        // z -1500 with its own UIPanel places this prompt in front of the other bottom-right
        // widgets.
        newEquipmentPanel.transform.localPosition = new Vector3(-220, 255, -1500);

        FUI.SpriteWithId(newEquipmentPanel.GameObj, 15015, UIWidget.Pivot.Center, new FVector4(155, 260, 0, 0));

        // A title line from the string table at the top of the prompt.
        new FUILabel(newEquipmentPanel.GameObj, LSingleton<MCsv>.Instance.Str("get_new_equipment"), 10102315, new FVector2(0, 105), UIWidget.Pivot.Center);

        // Color is 1-based, so color 1 selects EQUIPMENT_BOTTOM[0].
        int bottomSp = UIBaseSystem.EQUIPMENT_BOTTOM[color - 1];

        int topSpIcon = s.icon;

        // The item button combines the color's bottom sprite with the item's icon, 35 units up.
        new FUIButton(newEquipmentPanel.GameObj, bottomSp, topSpIcon).LocalPosition = new Vector3(0, 35);

        FUISprite.Create(newEquipmentPanel.GameObj, 1052, new FVector2(-32, -45), UIWidget.Pivot.Center).LocalScal = new Vector3(48, 30);

        // The combat value is left-pivoted at x -3, so its width sets where the arrow sprite goes.
        FUILabel combat = new FUILabel(newEquipmentPanel.GameObj, equipment.combat.ToString(), 10101015, new FVector2(-3, -43), UIWidget.Pivot.Left);

        // Example: a combat label 40 units wide at x -3 puts the arrow at x 52.
        Vector3 scal = FUITool.GetObjScal(combat.transform.gameObject);

        if (isOver)
            FUISprite.Create(newEquipmentPanel.GameObj, 10069, new FVector2(combat.LocalPosition.x + scal.x + 15, -43), UIWidget.Pivot.Center);
        else
            FUISprite.Create(newEquipmentPanel.GameObj, 10070, new FVector2(combat.LocalPosition.x + scal.x + 15, -43), UIWidget.Pivot.Center);
        
        // The put-on button is 92 units below the panel centre. OnPutonEquipment receives the
        // packed argument built below.
        FUIButton putOnButton = new FUIButton(newEquipmentPanel.GameObj, 3073, LSingleton<MCsv>.Instance.Str("up_new_equipment"), 11102315);
        putOnButton.LocalPosition = new Vector3(0, -92);

        // Packs two values into one event argument as packageId * 10 + slot index. The slot index
        // is 0..5, so it always fits in the last decimal digit. Example: packageId 37 and slot 2
        // give 372.
        int args = equipment.packageId * 10 + index;

        putOnButton.AddEvent(FEventType.OnPress, OnPutonEquipment, args);
        
        return true;
    }
    
    void OnPutonEquipment(object ReceiveObj, object Arguments, object backArg)
    {
        // backArg is true on press-down, so the equip-next logic runs only on release.
        if ((bool)backArg) return;

        // Arguments is the int packed by ShowNewEquipment.
        int arg = (int)Arguments;

        // Unpacks the argument built in ShowNewEquipment. Example: 372 gives packageId 37 and
        // index 372 - 370 = 2.
        int packageId = arg / 10;
        int index = arg - (packageId * 10);

        // Equips the shown item before looking for the next slot.
        LSingleton<CPackage>.Instance.PutOnEquipment(packageId);

        // Resumes the scan at the slot after the one just shown and stops at the first slot that
        // produces a panel. When none is left, the panel is removed below.
        for (int i = index + 1; i < 6; i++) {
            List<EItem>list = null;
            newList.TryGetValue(i, out list);

            if (list != null) {
                bool isShow = ShowNewEquipment(list, i);
                if (isShow) return;
            }
        }

        // Reached when no later slot shows a prompt.
        if (newEquipmentPanel != null && newEquipmentPanel.GameObj != null) GameObject.DestroyImmediate(newEquipmentPanel.GameObj);
    }
    #endregion
    /// <summary>
    /// Press handler of CombatAdd, attached with a null argument.
    /// </summary>
    void OnAddButnPress(object ReceiveObj, object Arguments, object backArg)
    {
        // Press-down only animates; the upgrade window opens on release.
        if ((bool)backArg) {
            if (ReceiveObj != null) {
                FUITool.UIAnimation(((FUIButton)ReceiveObj).transform, 7, null, null);
            }
        } else {
            // The upgrade window opens on release.
            UIUpAblity.Instance.CreateUI();
        }
    }
    #region 定时清理内存的csv,正式版不用开，在ios上用
    //清理csv
    public void TestCleanCSV() {
        // Clears the loaded table, icon, battle-choose and loading-tip caches.
        LSingleton<MCsv>.Instance.Clear();
        // Each singleton's Clear is called in turn, and nothing in this class reloads the tables.
        LSingleton<MIcon>.Instance.Clear();
        LSingleton<MBattleChoose>.Instance.Clear();
        LSingleton<MCsvLoadingTips>.Instance.Clear();
    }
    #endregion

    /// <summary>
    /// Adds or removes the Act_Tmp_One button by the event's state. Its label comes from act_name
    /// in the event's JSON.
    /// </summary>
    public void CreateActTmpOne()
    {
        // When the event is absent from mDynamicActs, the button is neither added nor removed.
        if(LSingleton<MDynamicAct>.Instance.mDynamicActs.ContainsKey(EDynamicActType.Act_Tmp_One))
        {
            EDynamicActInfo eDynamicActInfo = LSingleton<MDynamicAct>.Instance.mDynamicActs[EDynamicActType.Act_Tmp_One];
            if(eDynamicActInfo.state == EDynamicActState.Progress)
            {
                if(!widgets.ContainsKey(Widget.ActTmpOne))
                {
                    // ActTmpOne, NationlActivity and VirgoBox share position (-173, -160).
                    // MoonCake, NationlActivity_ext and StoneSale share (-60, -160).
                    FUIButton tofuButton = new FUIButton(widgets[Widget.TopRightFunc].GameObj, 1215, 1707001, eDynamicActInfo.jsonOfInfo["act_name"].ToString() , 10102315);
                    // The label sits 55 units below the button, and the icon is scaled to 80 by
                    // 80, as with the other event buttons.
                    tofuButton.LocalPosition = new Vector3(-173, -160);
                    tofuButton.Label.LocalPosition = new Vector3(0, -55);
                    tofuButton.MiddleSprite.LocalScal = new Vector3(80, 80);
                    widgets[Widget.ActTmpOne] = tofuButton;
                    tofuButton.AddEvent(FEventType.OnPress, OnPress, Widget.ActTmpOne);

                    LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[] { EN_TIP_TYPE.act_tmp_one }, tofuButton as FUIButton, 35, 28);//设置一行弹出的提示
                
                }
            }
            else
            {
                if(widgets.ContainsKey(Widget.ActTmpOne))
                {
                    FUIButton button = (FUIButton)widgets[Widget.ActTmpOne];
                    if (button != null && button.GameObj != null) {
                        // As with the other event buttons, the entry remains as null, so the
                        // button is not rebuilt.
                        GameObject.DestroyImmediate(button.GameObj);
                        widgets[Widget.ActTmpOne] = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles the National_Activity event with two buttons, the main one and an extra one. Only
    /// the main one gets a tip mapping.
    /// </summary>
    public void CreateZenusAct()
    {
        if(LSingleton<MDynamicAct>.Instance.mDynamicActs.ContainsKey(EDynamicActType.National_Activity))
        {
            EDynamicActInfo eDynamicActInfo = LSingleton<MDynamicAct>.Instance.mDynamicActs[EDynamicActType.National_Activity];
            if(eDynamicActInfo.state == EDynamicActState.Progress)
            {
                if(!widgets.ContainsKey(Widget.NationlActivity))
                {
                    // The main button's label comes from the string table, not from the event's
                    // JSON.
                    FUIButton mihoBtn = new FUIButton(widgets[Widget.TopRightFunc].GameObj, 1215, 1707001, LSingleton<MCsv>.Instance.Str("national_tittle"), 10102315);
                    widgets[Widget.NationlActivity] = mihoBtn;
                    mihoBtn.LocalPosition = new Vector3(-173, -160);
                    mihoBtn.Label.LocalPosition = new Vector3(0, -55);
					mihoBtn.MiddleSprite.LocalScal = new Vector3(80, 80);
                    mihoBtn.AddEvent(FEventType.OnPress, OnPress, Widget.NationlActivity);

                    LSingleton<CTip>.Instance.Map(new EN_TIP_TYPE[] { EN_TIP_TYPE.national }, mihoBtn as FUIButton, 35, 28);//设置一行弹出的提示
                
                }
                // The extra button is checked on its own key, so it is built even when the main
                // one already exists.
                if(!widgets.ContainsKey(Widget.NationlActivity_ext))
                {
                    FUIButton autumnBtn = new FUIButton(widgets[Widget.TopRightFunc].GameObj, 1215, 1823301, LSingleton<MCsv>.Instance.Str("national_tittle1"), 10102315);
                    widgets[Widget.NationlActivity_ext] = autumnBtn;
                    autumnBtn.LocalPosition = new Vector3(-60, -160);
					autumnBtn.MiddleSprite.LocalScal = new Vector3(80, 80);
                    autumnBtn.Label.LocalPosition = new Vector3(0, -55);
                    autumnBtn.AddEvent(FEventType.OnPress, OnPress, Widget.NationlActivity_ext);
                }
            }
            else
            {
                // Both buttons are removed when the event leaves Progress, each leaving a null
                // entry.
                if(widgets.ContainsKey(Widget.NationlActivity))
                {
                    FUIButton button = (FUIButton)widgets[Widget.NationlActivity];
                    if (button != null && button.GameObj != null) {
                        GameObject.DestroyImmediate(button.GameObj);
                        widgets[Widget.NationlActivity] = null;
                    }
                }
                if(widgets.ContainsKey(Widget.NationlActivity_ext))
                {
                    FUIButton button = (FUIButton)widgets[Widget.NationlActivity_ext];
                    if (button != null && button.GameObj != null) {
                        GameObject.DestroyImmediate(button.GameObj);
                        widgets[Widget.NationlActivity_ext] = null;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Adds or removes the Virgo_Box button by the event's state. The label comes from btn_name in
    /// the event's JSON.
    /// </summary>
    public void CreateVirgoBox()
    {
        if(LSingleton<MDynamicAct>.Instance.mDynamicActs.ContainsKey(EDynamicActType.Virgo_Box))
        {
            EDynamicActInfo eDynamicActInfo = LSingleton<MDynamicAct>.Instance.mDynamicActs[EDynamicActType.Virgo_Box];
            if(eDynamicActInfo.state == EDynamicActState.Progress)
            {
                if(!widgets.ContainsKey(Widget.VirgoBox))
                {
                    FUIButton tofuButton = new FUIButton(widgets[Widget.TopRightFunc].GameObj, 1215, 1233013, eDynamicActInfo.jsonOfInfo["btn_name"].ToString(), 10102315);
                    tofuButton.LocalPosition = new Vector3(-173, -160);
                    tofuButton.Label.LocalPosition = new Vector3(0, -55);
                    tofuButton.MiddleSprite.LocalScal = new Vector3(80, 80);
                    widgets[Widget.VirgoBox] = tofuButton;
                    tofuButton.AddEvent(FEventType.OnPress, OnPress, Widget.VirgoBox);
                }
            }
            else
            {
                if(widgets.ContainsKey(Widget.VirgoBox))
                {
                    FUIButton button = (FUIButton)widgets[Widget.VirgoBox];
                    if (button != null && button.GameObj != null) {
                        GameObject.DestroyImmediate(button.GameObj);
                        widgets[Widget.VirgoBox] = null;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Adds or removes the Stone_Sale button by the event's state, following the same pattern as
    /// CreateVirgoBox at (-60, -160).
    /// </summary>
    public void CreateStoneSale()
    {
        if(LSingleton<MDynamicAct>.Instance.mDynamicActs.ContainsKey(EDynamicActType.Stone_Sale))
        {
            EDynamicActInfo eDynamicActInfo = LSingleton<MDynamicAct>.Instance.mDynamicActs[EDynamicActType.Stone_Sale];
            if(eDynamicActInfo.state == EDynamicActState.Progress)
            {
                if(!widgets.ContainsKey(Widget.StoneSale))
                {
                    FUIButton tofuButton = new FUIButton(widgets[Widget.TopRightFunc].GameObj, 1215, 1707004, eDynamicActInfo.jsonOfInfo["btn_name"].ToString(), 10102315);
                    tofuButton.LocalPosition = new Vector3(-60, -160);
                    tofuButton.Label.LocalPosition = new Vector3(0, -55);
                    tofuButton.MiddleSprite.LocalScal = new Vector3(80, 80);
                    widgets[Widget.StoneSale] = tofuButton;
                    tofuButton.AddEvent(FEventType.OnPress, OnPress, Widget.StoneSale);
                }
            }
            else
            {
                if(widgets.ContainsKey(Widget.StoneSale))
                {
                    FUIButton button = (FUIButton)widgets[Widget.StoneSale];
                    if (button != null && button.GameObj != null) {
                        GameObject.DestroyImmediate(button.GameObj);
                        widgets[Widget.StoneSale] = null;
                    }
                }
            }
        }
    }
            
}
