/*
 * Builds and drives the explore screen, where the player spends free uses or diamonds on a one,
 * "more" or "most" explore in a normal or advanced stage. OnCreateUI creates every widget into
 * mCacheTarget with the action buttons disabled and asks CExplore to initialise. OnInit(true) then
 * enables the buttons, and updateByExploreStage fills costs and tips from the ECsvExplore row
 * whose id is the current stage; the Explore_Discount dynamic activity JSON overrides those values
 * while that activity is in progress. Releasing a button builds a SureArg and, where a cost
 * applies, confirms through UIHintWindow; OnExploreSure then blocks every button and sends
 * ReqExplore. OnReward later chains tweens that fly each returned item in, then fades them out and
 * unblocks the buttons, while a message panel shows either server-wide or the role's own reward
 * history.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;
using LitJson;
using Hashtable = System.Collections.Hashtable;

public class UIExplore : UISingleton<UIExplore> 
{
    /// <summary>
    /// Item ids of the normal stage, stored with key equal to value so the dictionary works as a
    /// set. preExtractNormalItems fills it from item_effect1 and item_effect2 of csv row 1 for the
    /// role's career at that moment. Because it is static and built only while null, every later
    /// instance reuses the first set. SwitchToAdvanceOrNormal reads it to pick a stage.
    /// </summary>
    static Dictionary<uint, uint> mNormalExploreItems = null;

    /// <summary>
    /// Holds every widget OnCreateUI builds, so that later refreshes can reach them. It is created
    /// at the start of OnCreateUI and set to null in OnDestoryUI, and many methods check
    /// IsDestory() before touching it.
    /// </summary>
    private class CacheTarget
    {
        public FUIButton oneExploreButton = null;
        public FUILabel oneCostLabel = null;
        public FUILabel oneExploreTips = null;
        public FUIButton oneExploreCorner = null;

        public FUIButton moreExploreButton = null;
        public FUILabel moreExploreTips = null;
        public FUILabel moreExploreButtonLabel = null;
        public FUILabel moreCostLabel = null;
        public FUIButton moreExploreCorner = null;

        public FUIButton mostExploreButton = null;
        public FUILabel mostExploreTips = null;
        public FUILabel mostExploreButtonLabel = null;
        public FUIButton mostExploreCorner = null;
        public FUISprite mostCountSprite = null;
        public FUILabel mostCostLabel = null;

        public FUILabel rewardTips = null;
        public FUISprite rewardIcon = null;

        public GameObject showItemBase = null;
        public FUISprite showItemBg = null;
        public FUIScrollGroup showSG = null;
        public FUIScrollGroup showSGAdvance = null;
        public GameObject showRewardBase = null;

        public FUIScrollGroup showMessagePanel = null;
        public GameObject showMessage = null;

        public FUIButton showItemButton = null;
        public FUISprite showItemIcon = null;

        /// <summary>
        /// Handle returned when OnOneCD is attached as an OnUpdate event on oneExploreTips. A
        /// non-null value means the countdown handler already exists, so updateByExploreStage never
        /// adds a second one.
        /// </summary>
        public IFOnUpdate freeCD = null;

        public FUIButton message_All_Tab = null;
        public FUIButton message_Main_Tab = null;

        public FUISprite rewardBgIcon = null;
        public FUISprite rewardBgIconAdvance = null;

        public FUIButton normalExploreTab = null;
        public FUIButton advanceExploreTab = null;
    }

    CacheTarget mCacheTarget = null;

    /// <summary>
    /// Nothing in this class sets this to true. When it is true, the next OnMore release makes that
    /// explore free with cost 0 and clears the flag.
    /// </summary>
    public bool isGuide = false;

    /// <summary>
    /// Creation handshake flag. OnCreateUI resets it to false; OnCreateDone then either runs
    /// OnInit(true) if it is already true, or sets it to true.
    /// </summary>
    public bool IsCanInit = false;

    /// <summary>
    /// Adds each item of the ECsvItemEffect row effectID to mNormalExploreItems. A repeated id only
    /// overwrites its own entry. The dictionary must already exist, which preExtractNormalItems
    /// ensures before calling this.
    /// </summary>
    private static void addItems(uint effectID)
    {
        ECsvItemEffect csvItemEffect = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>(effectID, true);
        foreach (ECsvWItems csvWItems in csvItemEffect.items)
        {
            mNormalExploreItems[(uint)csvWItems.Id] = (uint)csvWItems.Id;
        }
    }

    /// <summary>
    /// Stage whose row, costs, free counts, preview list and message history are shown. Its numeric
    /// value is also the ECsvExplore row id read by getCsv. Only onNormalExplore and
    /// onAdvancedExplore change it.
    /// </summary>
    private CExplore.ExploreStage mExploreStage = CExplore.ExploreStage.Normal;

    /// <summary>
    /// True from the moment an explore is confirmed until the reward animation ends.
    /// updateMostExploreButton reads it, so a refresh in that window does not re-enable the most
    /// button.
    /// </summary>
    private bool mBlockButtons = false;

    /// <summary>
    /// Drops the widget cache when the UI is destroyed; the static mNormalExploreItems is kept for
    /// the next opening.
    /// </summary>
    protected override void OnDestoryUI()
    {
        mCacheTarget = null;
    }

    /// <summary>
    /// Because OnCreateUI resets IsCanInit to false, OnInit(true) runs here only when the flag was
    /// set to true again between creation and this call. Otherwise the flag is raised to record
    /// that creation has finished.
    /// </summary>
    protected override void OnCreateDone()
    {
        if (IsCanInit == true)
        {
            OnInit(true);
        }
        else
        {
            IsCanInit = true;
        }
    }

    /// <summary>
    /// Switches to the stage that holds itemID. An id found in mNormalExploreItems selects normal;
    /// any other id, or a set that was never built, selects advanced. A switch and its refresh
    /// happen only when the stage actually differs. onAdvancedExplore can still refuse the advanced
    /// switch because of its level check.
    /// </summary>
    public void SwitchToAdvanceOrNormal(uint itemID)
    {
        uint itemIdInMap = 0;
        if (mNormalExploreItems != null && mNormalExploreItems.TryGetValue(itemID, out itemIdInMap))
        {
            if (mExploreStage != CExplore.ExploreStage.Normal)
                onNormalExplore();
        }
        else
        {
            if (mExploreStage != CExplore.ExploreStage.Advanced)
                onAdvancedExplore();
        }
    }

    /// <summary>
    /// Refreshes the screen. With isInit true it first enables the one and more buttons and both
    /// stage tabs, which OnCreateUI created disabled. The most button is enabled only when the VIP
    /// level reaches the current row's most_vip. A missing csv row stops the method before any
    /// change.
    /// </summary>
    public void OnInit(bool isInit)
    {
        if (IsDestory())
        {
            return;
        }

        ECsvExplore csv = getCsv();
        if (csv == null)
            return;

        if (isInit == true)
        {
            mCacheTarget.oneExploreButton.Enable = true;
            mCacheTarget.moreExploreButton.Enable = true;
            mCacheTarget.normalExploreTab.Enable = true;
            mCacheTarget.advanceExploreTab.Enable = true;

            if (LSingleton<MVip>.Instance.mLv >= csv.most_vip)
            {
                mCacheTarget.mostExploreButton.Enable = true;
            }
        }
        

        updateByExploreStage();
    }

    // calculate cost
    private int calculateOneCostAndAction(out bool isAct, out string actionTips)
    {
        // Returns the diamond price of one explore: the row's one_const, or the activity's price
        // for the current stage while Explore_Discount is in progress. isAct and actionTips hand
        // the activity state and its text to the caller, which uses them for the time-limited
        // suffix and the reward tip. A missing row returns 0 with isAct false.
        isAct = false;
        actionTips = string.Empty;

        ECsvExplore csv = getCsv();
        if (csv == null)
            return 0;

        // Every field starts at a neutral value, so keys that getDynamicAction does not find stay
        // 0, and IsAct stays false when no activity applies. Each calculate method below builds
        // the same fresh initialiser, including a new OneCost array sized for all stages.
        ExploreAction action = new ExploreAction()
            {
                IsAct = false,
                ActionContent = string.Empty,
                OneCost = new int[CExplore.ExploreStageCount],
                HasCorner = false,
                CornerTime = 0,
                NormalFreeTime = 0,
                AdvancedFreeTime = 0,
                NormalMoreNum = 0,
                NormalMoreFree = 0,
                AdvancedMoreNum = 0,
                AdvancedMoreFree = 0,
                NormalMostNum = 0,
                NormalMostFree = 0,
                AdvancedMostNum = 0,
                AdvancedMostFree = 0
            };
        getDynamicAction(ref action);

        int oneCost = csv.one_const;
        if (action.IsAct == true)
            oneCost = action.GetOneCost(mExploreStage);

        isAct = action.IsAct;
        actionTips = action.ActionContent;
        return oneCost;
    }

    /// <summary>
    /// Tells whether the corner badges should show. That needs an active activity with show_corner
    /// true, and an end time still at least a minute away. The end time is the activity's
    /// start_time plus CornerTime days in seconds; for example, CornerTime 3 adds 3*24*60*60 =
    /// 259200 seconds.
    /// </summary>
    private bool calculateCorner()
    {
        ExploreAction action = new ExploreAction()
            {
                IsAct = false,
                ActionContent = string.Empty,
                OneCost = new int[CExplore.ExploreStageCount],
                HasCorner = false,
                CornerTime = 0,
                NormalFreeTime = 0,
                AdvancedFreeTime = 0,
                NormalMoreNum = 0,
                NormalMoreFree = 0,
                AdvancedMoreNum = 0,
                AdvancedMoreFree = 0,
                NormalMostNum = 0,
                NormalMostFree = 0,
                AdvancedMostNum = 0,
                AdvancedMostFree = 0
            };
        getDynamicAction(ref action);

        if (action.IsAct == false)
        {
            return false;
        }

        if (action.HasCorner == false)
        {
            return false;
        }

        // This reads the same activity getDynamicAction used. It is non-null here, because IsAct
        // is set only after that lookup returned an activity.
        EDynamicActInfo activity = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Explore_Discount);
        DateTime time = LUtil.UnixTime2DateTime(activity.start_time + (uint)(action.CornerTime * 24 * 60 * 60));
        TimeSpan span = time - DateTime.Now;
        // Only whole days, hours or minutes count. With 40 seconds left, all three components are
        // 0 and the badge is off. Once the end time has passed, the components are negative, which
        // also yields false.
        if (span.Days > 0 || span.Hours > 0 || span.Minutes > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Today's free single-explore limit for the current stage. While the activity is on, this is
    /// its NormalFreeTime or AdvancedFreeTime, which is 0 when the JSON lacks that key. Otherwise
    /// it is the row's free_num, and 0 when the row is missing.
    /// </summary>
    private int calculateFreeTime()
    {
        bool isAct = false;
        ExploreAction action = new ExploreAction()
            {
                IsAct = false,
                ActionContent = string.Empty,
                OneCost = new int[CExplore.ExploreStageCount],
                HasCorner = false,
                CornerTime = 0,
                NormalFreeTime = 0,
                AdvancedFreeTime = 0,
                NormalMoreNum = 0,
                NormalMoreFree = 0,
                AdvancedMoreNum = 0,
                AdvancedMoreFree = 0,
                NormalMostNum = 0,
                NormalMostFree = 0,
                AdvancedMostNum = 0,
                AdvancedMostFree = 0
            };
        getDynamicAction(ref action);

        isAct = action.IsAct;
        if (action.IsAct)
        {
            if (mExploreStage == CExplore.ExploreStage.Normal)
            {
                return action.NormalFreeTime;
            }    
            else
            {
                return action.AdvancedFreeTime;
            }      
        }

        ECsvExplore csv = getCsv();
        if (csv != null)
        {
            return csv.free_num;
        }

        return 0;
    }

    /// <summary>
    /// Overload that returns only the activity's free limit and logs it. With no activity it
    /// returns 0 and isAct false; updateOneExploreTips then falls back to csv.free_num itself.
    /// </summary>
    private int calculateFreeTime(out bool isAct)
    {
        isAct = false;
        ExploreAction action = new ExploreAction()
        {
            IsAct = false,
            ActionContent = string.Empty,
            OneCost = new int[CExplore.ExploreStageCount],
            HasCorner = false,
            CornerTime = 0,
            NormalFreeTime = 0,
            AdvancedFreeTime = 0,
            NormalMoreNum = 0,
            NormalMoreFree = 0,
            AdvancedMoreNum = 0,
            AdvancedMoreFree = 0,
            NormalMostNum = 0,
            NormalMostFree = 0,
            AdvancedMostNum = 0,
            AdvancedMostFree = 0
        };
        getDynamicAction(ref action);

        isAct = action.IsAct;
        if (action.IsAct)
        {
            if (mExploreStage == CExplore.ExploreStage.Normal)
            {
                LUtil.Log("------------------------------calculateFreeTime normal free time--------------------------" + action.NormalFreeTime, LUtil.LogType.Normal, false);

                return action.NormalFreeTime;
            }
            else
            {
                LUtil.Log("------------------------------calculateFreeTime advanced free time--------------------------" + action.AdvancedFreeTime, LUtil.LogType.Normal, false);

                return action.AdvancedFreeTime;
            }
        }

        return 0;
    }

    /// <summary>
    /// Number of explores a batch button gives: more equal to 1 means the more button, and any
    /// other value the most button. While the activity is on, its NormalMoreNum/NormalMostNum or
    /// the advanced pair win, even when the key was absent and the value is still 0. Otherwise the
    /// row's more_num or most_num is used.
    /// </summary>
    private int calculateTotalTime(int more)
    {
        bool isAct = false;
        ExploreAction action = new ExploreAction()
        {
            IsAct = false,
            ActionContent = string.Empty,
            OneCost = new int[CExplore.ExploreStageCount],
            HasCorner = false,
            CornerTime = 0,
            NormalFreeTime = 0,
            AdvancedFreeTime = 0,
            NormalMoreNum = 0,
            NormalMoreFree = 0,
            AdvancedMoreNum = 0,
            AdvancedMoreFree = 0,
            NormalMostNum = 0,
            NormalMostFree = 0,
            AdvancedMostNum = 0,
            AdvancedMostFree = 0
        };
        getDynamicAction(ref action);
        isAct = action.IsAct;

        if (isAct == true)
        {
            if (mExploreStage == CExplore.ExploreStage.Normal)
            {
                if (more == 1)
                {
                    return action.NormalMoreNum;
                }
                else // most
                {
                    return action.NormalMostNum;
                }
            }
            else // advanced
            {
                if (more == 1)
                {
                    return action.AdvancedMoreNum;
                }
                else // most
                {
                    return action.AdvancedMostNum;
                }
            }
        }

        ECsvExplore csv = getCsv();
        if (csv == null)
            return 0;

        if (more == 1)
        {
            return csv.more_num;
        }
        else // most
        {
            return csv.most_num;
        }
    }

    /// <summary>
    /// Number of those explores given free, chosen the same way as calculateTotalTime; callers
    /// treat total minus this as the paid count. Example: more_num 10 and more_free 1 give 9 paid
    /// explores, so at a one-explore price of 20 the more button costs 180 diamonds.
    /// </summary>
    private int calculatePresentTime(int more)
    {
        bool isAct = false;
        ExploreAction action = new ExploreAction()
        {
            IsAct = false,
            ActionContent = string.Empty,
            OneCost = new int[CExplore.ExploreStageCount],
            HasCorner = false,
            CornerTime = 0,
            NormalFreeTime = 0,
            AdvancedFreeTime = 0,
            NormalMoreNum = 0,
            NormalMoreFree = 0,
            AdvancedMoreNum = 0,
            AdvancedMoreFree = 0,
            NormalMostNum = 0,
            NormalMostFree = 0,
            AdvancedMostNum = 0,
            AdvancedMostFree = 0
        };
        getDynamicAction(ref action);
        isAct = action.IsAct;

        if (isAct == true)
        {
            if (mExploreStage == CExplore.ExploreStage.Normal)
            {
                if (more == 1)
                {
                    return action.NormalMoreFree;
                }
                else // most
                {
                    return action.NormalMostFree;
                }
            }
            else // advanced
            {
                if (more == 1)
                {
                    return action.AdvancedMoreFree;
                }
                else // most
                {
                    return action.AdvancedMostFree;
                }
            }
        }

        ECsvExplore csv = getCsv();
        if (csv == null)
            return 0;

        if (more == 1)
        {
            return csv.more_free;
        }
        else // most
        {
            return csv.most_free;
        }
    }

    // ui update
    private void updateByExploreStage()
    {
        // Redraws everything that depends on the stage: tab sprites, reward background, tip texts,
        // the three cost labels, the visible preview list, the single-explore tip and the most
        // button. If the role level lies outside lv_limit[0]..lv_limit[1], it logs an error and
        // stops after only the tab and background swap; callers get no signal of this.
        if (IsDestory())
        {
            return;
        }

        uint lv = LSingleton<MRole>.Instance.eRole.level;

        if (mExploreStage == CExplore.ExploreStage.Normal)
        {
            // Sprite 3021 goes to the selected tab and 6027 to the other, the same pairing
            // OnCreateUI uses. The advanced branch swaps the pair.
            mCacheTarget.normalExploreTab.BottomSprite.IconId = 3021;
            mCacheTarget.advanceExploreTab.BottomSprite.IconId = 6027;

            mCacheTarget.rewardBgIcon.Active = true;
            mCacheTarget.rewardBgIconAdvance.Active = false;
        }
        else
        {
            mCacheTarget.rewardBgIcon.Active = false;
            mCacheTarget.rewardBgIconAdvance.Active = true;

            mCacheTarget.normalExploreTab.BottomSprite.IconId = 6027;
            mCacheTarget.advanceExploreTab.BottomSprite.IconId = 3021;
        }

        ECsvExplore csvExplore = getCsv();
        if (csvExplore == null)
            return;
        if (lv < csvExplore.lv_limit[0] || lv > csvExplore.lv_limit[1])
        {
            LUtil.LogError("Error open UIExplore, role level did not reach limit: " + lv, false);
            return;
        }

        // calculate cost
        bool isAct = false;
        string actionTips = string.Empty;
        // The price is fetched once and reused for all three buttons. While the activity is on,
        // every cost label also gets the time-limited suffix.
        int oneCost = calculateOneCostAndAction(out isAct, out actionTips);
        if (isAct == true)
        {
            mCacheTarget.rewardTips.text = actionTips;
            if (mCacheTarget.rewardIcon == null)
            {
                // The icon is created only once and kept in the cache; OnShowItem hides and shows
                // it together with rewardTips.
                mCacheTarget.rewardIcon = FUISprite.Create(Center, 3060, new FVector2(-490, 170), UIWidget.Pivot.TopLeft);
            }

            // Each corner badge is built at most once per button, guarded by its cache field, so
            // repeated refreshes never stack badges. Nothing in this class removes them while the
            // screen stays open.
            if (calculateCorner() == true)
            {
                // add corner to one button
                if (mCacheTarget.oneExploreButton != null && mCacheTarget.oneExploreCorner == null)
                {
                    FUIButton oneCorner = new FUIButton(mCacheTarget.oneExploreButton.GameObj, 2089, LSingleton<MCsv>.Instance.Str("dynamic_activity_tip"), 11102315);
                    oneCorner.LocalPosition = new Vector3(-66, 4);
                    oneCorner.LocalScal = new Vector3(50, 50);
                    oneCorner.Label.LocalPosition = new Vector3(-5, 6);
                    oneCorner.Label.LocalScal = new Vector3(20, 20);
                    oneCorner.Label.transform.Rotate(Vector3.forward, 40);
                    mCacheTarget.oneExploreCorner = oneCorner;
                }

                // add corner to more button
                if (mCacheTarget.moreExploreButton != null && mCacheTarget.moreExploreCorner == null)
                {
                    FUIButton moreCorner = new FUIButton(mCacheTarget.moreExploreButton.GameObj, 2089, LSingleton<MCsv>.Instance.Str("dynamic_activity_tip"), 11102315);
                    moreCorner.LocalPosition = new Vector3(-66, 4);
                    moreCorner.LocalScal = new Vector3(50, 50);
                    moreCorner.Label.LocalPosition = new Vector3(-5, 6);
                    moreCorner.Label.LocalScal = new Vector3(20, 20);
                    moreCorner.Label.transform.Rotate(Vector3.forward, 40);
                    mCacheTarget.moreExploreCorner = moreCorner;
                }

                // add corner to most button
                if (mCacheTarget.mostExploreButton != null && mCacheTarget.mostExploreCorner == null)
                {
                    FUIButton mostCorner = new FUIButton(mCacheTarget.mostExploreButton.GameObj, 2089, LSingleton<MCsv>.Instance.Str("dynamic_activity_tip"), 11102315);
                    mostCorner.LocalPosition = new Vector3(-66, 4);
                    mostCorner.LocalScal = new Vector3(50, 50);
                    mostCorner.Label.LocalPosition = new Vector3(-5, 6);
                    mostCorner.Label.LocalScal = new Vector3(20, 20);
                    mostCorner.Label.transform.Rotate(Vector3.forward, 40);
                    mCacheTarget.mostExploreCorner = mostCorner;
                }
            }
        }
        else
        {
            // With no activity, the tip shows the row's free_num, followed by the more button's
            // paid and free counts.
            mCacheTarget.rewardTips.text = LSingleton<MCsv>.Instance.Str("explore_tips", 
                csvExplore.free_num.ToString(), 
                (calculateTotalTime(1) - calculatePresentTime(1)).ToString(),
                calculatePresentTime(1).ToString());
        }

        mCacheTarget.moreExploreTips.text = LSingleton<MCsv>.Instance.Str("explore_more_tips", 
            (calculateTotalTime(1) - calculatePresentTime(1)).ToString(),
            calculatePresentTime(1).ToString());

        // Paid count times unit price, for example (10 - 1) * 20 = 180. OnMore charges by the same
        // formulas, so the label matches the confirm dialog.
        mCacheTarget.moreCostLabel.text = ((calculateTotalTime(1) - calculatePresentTime(1)) * oneCost).ToString();
        if (isAct == true)
        {
            mCacheTarget.moreCostLabel.text += LoadString.timeLimited;
        }

        mCacheTarget.moreExploreButtonLabel.text = LSingleton<MCsv>.Instance.Str("explore_button_more",
            calculateTotalTime(1).ToString());

        // Same formula for the most button, using calculateTotalTime(2) and
        // calculatePresentTime(2).
        mCacheTarget.mostCostLabel.text = ((calculateTotalTime(2) - calculatePresentTime(2)) * oneCost).ToString();
        if (isAct == true)
        {
            mCacheTarget.mostCostLabel.text += LoadString.timeLimited;
        }

        mCacheTarget.mostExploreButtonLabel.text = LSingleton<MCsv>.Instance.Str("explore_button_more",
            calculateTotalTime(2).ToString());


        // Only the current stage's preview list is visible; OnCreateUI filled both lists up front.
        if (mExploreStage == CExplore.ExploreStage.Normal)
        {
            mCacheTarget.showSG.Active = true;
            mCacheTarget.showSGAdvance.Active = false;
        }
        else
        {
            mCacheTarget.showSG.Active = false;
            mCacheTarget.showSGAdvance.Active = true;
        }

        updateOneExploreTips();

        // The single explore has three cases. If the cooldown runs and free uses remain, the label
        // shows the price and the countdown handler is attached. If there is no cooldown and free
        // uses remain, it shows the free text. If the free uses are spent, it shows the price.
        // OnOne follows the same split when charging.
        if (LSingleton<CExplore>.Instance.GetFreeCDTime(mExploreStage) > 0 &&
            LSingleton<CExplore>.Instance.GetTodayFreeNum(mExploreStage) < calculateFreeTime())
        {
            // still in the cd, show cost
            mCacheTarget.oneCostLabel.text = oneCost.ToString();
            if (isAct == true)
            {
                mCacheTarget.oneCostLabel.text += LoadString.timeLimited;
            }

            if (mCacheTarget.freeCD == null)
            {
                // Attached only once for the lifetime of the widgets. OnOneCD ignores the stage
                // passed as its argument and counts down both stages, so one handler serves either
                // tab.
                mCacheTarget.freeCD = mCacheTarget.oneExploreTips.AddEvent(FEventType.OnUpdate, OnOneCD, mExploreStage) as IFOnUpdate;
            }
        }
        else
        {
            if (LSingleton<CExplore>.Instance.GetTodayFreeNum(mExploreStage) < calculateFreeTime())
            {
                mCacheTarget.oneCostLabel.text = LSingleton<MCsv>.Instance.Str("explore_button_free");
            }
            else
            {
                // more than free num, will cost
                mCacheTarget.oneCostLabel.text = oneCost.ToString();
                if (isAct == true)
                {
                    mCacheTarget.oneCostLabel.text += LoadString.timeLimited;
                }
            }
        }

        // Called last, so the most button reflects both the VIP level and mBlockButtons.
        updateMostExploreButton();
    }

    /// <summary>
    /// Fills exploreAction from the Explore_Discount activity's JSON, but only when the activity is
    /// in progress and its info is non-null; otherwise the caller's defaults stay. content,
    /// one_cost_normal and one_cost_advanced are read unconditionally, so a failing lookup lands in
    /// the catch, which only logs. All remaining keys are optional and keep their defaults when
    /// absent.
    /// </summary>
    private void getDynamicAction(ref ExploreAction exploreAction)
    {
        EDynamicActInfo activity = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Explore_Discount);
        if (activity != null && 
            activity.state == EDynamicActState.Progress &&
            activity.info != null)
        {
            JsonData json = activity.jsonOfInfo;
            if (json != null)
            {
                try
                {
                    exploreAction.ActionContent = json["content"].ToString();
                    exploreAction.OneCost[0] = json["one_cost_normal"].ToInt32();
                    exploreAction.OneCost[1] = json["one_cost_advanced"].ToInt32();
                    // IsAct is set after the required reads and before the optional ones. An
                    // exception in an optional value therefore leaves IsAct true, together with
                    // the fields read so far.
                    exploreAction.IsAct = true;

                    // Corner settings are read only when both keys exist; either key alone leaves
                    // HasCorner false.
                    if (json.Contains("show_corner") && json.Contains("show_time"))
                    {
                        exploreAction.HasCorner = json["show_corner"].ToBool();
                        exploreAction.CornerTime = json["show_time"].ToInt32();
                    }

                    if (json.Contains("normal_free_time"))
                    {
                        exploreAction.NormalFreeTime = json["normal_free_time"].ToInt32();
                    }

                    if (json.Contains("advanced_free_time"))
                    {
                        exploreAction.AdvancedFreeTime = json["advanced_free_time"].ToInt32();
                    }

                    if (json.Contains("normal_more_num"))
                    {
                        exploreAction.NormalMoreNum = json["normal_more_num"].ToInt32();
                    }

                    if (json.Contains("normal_more_free"))
                    {
                        exploreAction.NormalMoreFree = json["normal_more_free"].ToInt32();
                    }

                    if (json.Contains("advanced_more_num"))
                    {
                        exploreAction.AdvancedMoreNum = json["advanced_more_num"].ToInt32();
                    }

                    if (json.Contains("advanced_more_free"))
                    {
                        exploreAction.AdvancedMoreFree = json["advanced_more_free"].ToInt32();
                    }

                    if (json.Contains("normal_most_num"))
                    {
                        exploreAction.NormalMostNum = json["normal_most_num"].ToInt32();
                    }

                    if (json.Contains("normal_most_free"))
                    {
                        exploreAction.NormalMostFree = json["normal_most_free"].ToInt32();
                    }

                    if (json.Contains("advanced_most_num"))
                    {
                        exploreAction.AdvancedMostNum = json["advanced_most_num"].ToInt32();
                    }

                    if (json.Contains("advanced_most_free"))
                    {
                        exploreAction.AdvancedMostFree = json["advanced_most_free"].ToInt32();
                    }
                }
                catch (Exception e)
                {
                    LUtil.LogError(e.ToString(), false);
                }
            }
        }
    }

    /// <summary>
    /// Shows the most button and its cost widgets only when the VIP level reaches the current row's
    /// most_vip. Otherwise it disables them and turns the tip into the VIP requirement text. In the
    /// VIP case the button still stays disabled while an explore is in flight (mBlockButtons).
    /// </summary>
    public void updateMostExploreButton()
    {
        if (IsDestory())
        {
            return;
        }

        ECsvExplore csvExplore = getCsv();
        if (csvExplore == null)
            return;

        if (LSingleton<MVip>.Instance.mLv >= csvExplore.most_vip)
        {
            if (mBlockButtons)
            {
                mCacheTarget.mostExploreButton.Enable = false;
            }
            else
            {
                mCacheTarget.mostExploreButton.Enable = true;
            }

            mCacheTarget.mostCountSprite.Enable = true;
            mCacheTarget.mostCostLabel.Enable = true;
            mCacheTarget.mostExploreTips.Enable = true;
            mCacheTarget.mostExploreTips.text = LSingleton<MCsv>.Instance.Str("explore_more_tips", 
                (calculateTotalTime(2) - calculatePresentTime(2)).ToString(),
                calculatePresentTime(2).ToString());
        }
        else
        {
            mCacheTarget.mostExploreButton.Enable = false;
            mCacheTarget.mostCountSprite.Enable = false;
            mCacheTarget.mostCostLabel.Enable = false;
            mCacheTarget.mostExploreTips.Enable = false;
            mCacheTarget.mostExploreTips.text = LSingleton<MCsv>.Instance.Str("explore_most_tip", 
                csvExplore.most_vip.ToString());
        }
    }

    /// <summary>
    /// Receives explore results for a stage; an empty list is ignored. It switches the message
    /// panel to the role's own history, hides the preview list and replaces any earlier reward
    /// container with a new one. It then plays a UI animation on that stage's background sprite,
    /// whose completion starts the item fly-in with the same list.
    /// </summary>
    public void OnReward(List<SoulProtocol.PExploreItem> items, CExplore.ExploreStage stage)
    {
        if (IsDestory())
        {
            return;
        }

        if (items.Count <= 0)
        {
            return;
        }

        LUtil.Log("Explore OK, Stage: " + stage.ToString(), LUtil.LogType.Normal, false);

        OnMainMessage(null, null, null);

        mCacheTarget.showItemBase.SetActive(false);

        if (mCacheTarget.showRewardBase != null)
        {
            // Removes a container left by an earlier reward run before the new one is created.
            UnityEngine.Object.DestroyImmediate(mCacheTarget.showRewardBase);
        }

        mCacheTarget.showRewardBase = FUITool.AddEmptyObject(Center, "reward list");
        mCacheTarget.showRewardBase.transform.localPosition = new Vector3(-180, 30);

        if (stage == CExplore.ExploreStage.Normal)
        {
            FUITool.UIAnimation(mCacheTarget.rewardBgIcon.transform, 54, OnShowRewardHead, items);
        }
        else
        {
            FUITool.UIAnimation(mCacheTarget.rewardBgIconAdvance.transform, 54, OnShowRewardHead, items);
        }  
    }

    /// <summary>
    /// Wraps the item list in a shared OnShowRewardParams. The original count is kept because
    /// OnShowReward removes items as it places them, yet picks its layout from that count.
    /// </summary>
    private void OnShowRewardHead(UITweener tween, object arg)
    {
        if (IsDestory())
        {
            return;
        }

        List<SoulProtocol.PExploreItem> items = arg as List<SoulProtocol.PExploreItem>;
        if (items == null)
            return;

        OnShowRewardParams param = new OnShowRewardParams();
        param.Items = items;
        param.OriginItemCount = items.Count;
        param.itemFlayIndex = 0;

        OnShowReward(tween, param);
    }

    /// <summary>
    /// Places one reward per call and chains itself. Each item's position tween ends by calling
    /// OnShowReward again with the same param, so items appear one after another. When the list is
    /// empty, the container fades out and OnRewardShowTweenDone restores the screen. The list
    /// OnReward received is emptied along the way.
    /// </summary>
    private void OnShowReward(UITweener tween, object arg)
    {
        if (IsDestory())
        {
            return;
        }

        OnShowRewardParams param = arg as OnShowRewardParams;
        if (param == null || param.Items == null)
            return;

        List<SoulProtocol.PExploreItem> items = param.Items;
        if (items.Count > 0)
        {
            FUIButton itemButton = CYDATOEx.ButtonItem(items[0].id, mCacheTarget.showRewardBase, Vector2.zero, 0.2f, items[0].num, true);
            items.RemoveAt(0);

            // More than 10 items use a smaller scale and rows of 8, spaced 82 apart. Indices 0-7
            // go to y 100, 8-15 to y -100, and 16 onward to y 0. Example: index 9 lands at (-290 +
            // 1*82, -100) = (-208, -100). Indices past 23 keep extending the y 0 row to the right.
            if (param.OriginItemCount > 10)
            {
                UITweener.BeginTweenScale(itemButton.GameObj, Vector3.zero, new Vector3(0.64f, 0.64f, 1), true, null, null, 0.1f, UITweener.Method.EaseIn, UITweener.Style.Once, false, 0, false, 0);

                Vector3 targetPos = Vector3.zero;

                if (param.itemFlayIndex < 8)
                {
                    targetPos = new Vector3(-290 + param.itemFlayIndex * 82, 100, 0);
                }
                else if (param.itemFlayIndex >= 8 && param.itemFlayIndex < 16)
                {
                    targetPos = new Vector3(-290 + (param.itemFlayIndex - 8) * 82, -100, 0);
                }
                else
                {
                    targetPos = new Vector3(-290 + (param.itemFlayIndex - 16) * 82, 0, 0);
                }

                UITweener.BeginTweenPosition(itemButton.GameObj, Vector3.zero, targetPos, true, OnShowReward, param, 0.08f, UITweener.Method.EaseIn, UITweener.Style.Once, 0.1f, false, 0);
            }
            else
            {
                // Up to 10 items use rows of 5, spaced 100 apart: indices 0-4 at y 100 and the
                // rest at y -100. For example, index 7 lands at (-200 + 2*100, -100) = (0, -100).
                UITweener.BeginTweenScale(itemButton.GameObj, Vector3.zero, new Vector3(0.8f, 0.8f, 1), true, null, null, 0.1f, UITweener.Method.EaseIn, UITweener.Style.Once, false, 0, false, 0);

                UITweener.BeginTweenPosition(itemButton.GameObj, 
                    Vector3.zero, 
                    param.itemFlayIndex < 5 ? new Vector3(-200 + param.itemFlayIndex * 100, 100, 0) : new Vector3(-200 + (param.itemFlayIndex - 5) * 100, -100, 0), 
                    true, 
                    OnShowReward, param, 
                    0.1f, 
                    UITweener.Method.EaseIn, 
                    UITweener.Style.Once, 
                    0.12f, 
                    false, 
                    0);
            }

            // Advanced after both tweens start; the chained call reads the new value when it
            // places the next item.
            ++param.itemFlayIndex;
        }
        else
        {
            // The fade's completion callback ends the sequence and lets the buttons work again.
            UITweener.BeginTweenAlpha(mCacheTarget.showRewardBase, 1, 0, true, OnRewardShowTweenDone, null, 0.2f, UITweener.Method.EaseIn, UITweener.Style.Loop, 0.3f, null, false, 0);
        }
    }

    /// <summary>
    /// Ends the reward sequence. It destroys the reward container, shows the preview list again,
    /// clears mBlockButtons and re-enables the buttons and tabs that OnExploreSure disabled. The
    /// most button goes through updateMostExploreButton, so the VIP rule still applies.
    /// </summary>
    private void OnRewardShowTweenDone(UITweener tween, object arg)
    {
        if (IsDestory())
        {
            return;
        }

        if (mCacheTarget.showRewardBase != null)
        {
            UnityEngine.Object.DestroyImmediate(mCacheTarget.showRewardBase);
        }

        mCacheTarget.showItemBase.SetActive(true);

        mBlockButtons = false;
        mCacheTarget.oneExploreButton.Enable = true;
        mCacheTarget.moreExploreButton.Enable = true;
        mCacheTarget.normalExploreTab.Enable = true;
        mCacheTarget.advanceExploreTab.Enable = true;
        updateMostExploreButton();
    }

    /// <summary>
    /// Rebuilds the server-wide list only when message_All_Tab's back sprite has id 3021; otherwise
    /// the panel keeps the role's own history.
    /// </summary>
    public void OnItemMessage(string name, SoulProtocol.PExploreItem item)
    {
        if (IsDestory())
        {
            return;
        }

        if (mCacheTarget.message_All_Tab.BackSprite.IconId == 3021)
        {
            doShowServerMessage();
        }
    }

    // callback
    private void OnOneCD(object obj, object arg, object n)
    {
        // Countdown tick for the free cooldowns. It lowers both stages' cooldowns through
        // updateCD, whichever stage is shown, then redraws the single-explore tip.
        if (IsDestory())
        {
            return;
        }

        updateCD(CExplore.ExploreStage.Normal);
        updateCD(CExplore.ExploreStage.Advanced);
        updateOneExploreTips();
    }

    /// <summary>
    /// Decrements a stage's free cooldown only while it is positive, so the value stops at 0.
    /// </summary>
    private void updateCD(CExplore.ExploreStage stage)
    {
        if (LSingleton<CExplore>.Instance.GetFreeCDTime(stage) > 0)
        {
            LSingleton<CExplore>.Instance.FreeCDTimeMinusOne(stage);
        }
    }

    /// <summary>
    /// Writes the tip under the single button. While the cooldown runs and free uses remain, it
    /// shows the remaining time as minutes and seconds; otherwise it shows the free uses left for
    /// today. Example: cd 125 gives minute 2 and second 5, shown as "02: 05".
    /// </summary>
    private void updateOneExploreTips()
    {
        ECsvExplore csv = getCsv();
        if (csv == null)
            return;

        int cd = LSingleton<CExplore>.Instance.GetFreeCDTime(mExploreStage);
        if (cd > 0 && LSingleton<CExplore>.Instance.GetTodayFreeNum(mExploreStage) < calculateFreeTime())
        {
            int minute = cd / 60;
            int second = cd % 60;
            // Single digits get a leading zero, while minutes above 99 simply print more digits;
            // for example, 6000 seconds shows "100: 00".
            string showStr = (minute > 9 ? minute.ToString() : "0" + minute) + ": " + (second > 9 ? second.ToString() : "0" + second);
            mCacheTarget.oneExploreTips.text = LSingleton<MCsv>.Instance.Str("explore_one_cd", showStr);
        }
        else
        {
            if (csv != null)
            {
                bool isAct = false;
                // Free uses left are the limit minus today's count, where the limit is the
                // activity value while it is on and free_num otherwise.
                int freeTime = calculateFreeTime(out isAct);
                if (isAct == true)
                {
                    mCacheTarget.oneExploreTips.text = LSingleton<MCsv>.Instance.Str("explore_free_tips",
                        (freeTime - LSingleton<CExplore>.Instance.GetTodayFreeNum(this.mExploreStage)).ToString());
                }
                else
                {
                    mCacheTarget.oneExploreTips.text = LSingleton<MCsv>.Instance.Str("explore_free_tips",
                        (csv.free_num - LSingleton<CExplore>.Instance.GetTodayFreeNum(this.mExploreStage)).ToString());
                }
            }
        }
    }

    // callback
    private void OnClose(object obj, object arg, object isPress)
    {
        // A press plays the button animation. A release records a player-made close through
        // mIsPlayerClose and destroys the UI.
        if ((bool)isPress)
        {
            FUITool.UIAnimation((obj as FUIButton).transform, 7);
        }
        else
        {
            mIsPlayerClose = true;
            DestoryUI();
        }
    }

    // callback
    private void OnExploreSure(object obj, object arg, object isPress)
    {
        // Runs the explore once it is confirmed, either from UIHintWindow or directly for a free
        // single explore. On release it disables every button and tab and sets mBlockButtons until
        // OnRewardShowTweenDone. It then sends ReqExplore for the chosen type and stage, and for
        // paid explores shows the negative diamond cost at the pressed button's position. A press
        // event does nothing.
        if (IsDestory())
        {
            return;
        }

        if (false == (bool)isPress)
        {
            mCacheTarget.oneExploreButton.Enable = false;
            mCacheTarget.moreExploreButton.Enable = false;
            mCacheTarget.mostExploreButton.Enable = false;
            mCacheTarget.normalExploreTab.Enable = false;
            mCacheTarget.advanceExploreTab.Enable = false;
            mBlockButtons = true;

            // arg is the boxed SureArg built by OnOne, OnMore or OnMost.
            SureArg sureArg = (SureArg)arg;
            LSingleton<CExplore>.Instance.ReqExplore(sureArg.type, sureArg.exploreStage);

            if (sureArg.isFree == false)
            {
                Vector3 pos = Vector3.zero;
                switch (sureArg.type)
                {
                    case CExplore.ExploreType.One:
                        {
                            pos = mCacheTarget.oneExploreButton.LocalPosition;
                        }
                        break;
                    case CExplore.ExploreType.More:
                        {
                            pos = mCacheTarget.moreExploreButton.LocalPosition;
                        }
                        break;
                    case CExplore.ExploreType.Most:
                        {
                            pos = mCacheTarget.mostExploreButton.LocalPosition;
                        }
                        break;
                }

                LSingleton<UIExpendTips>.Instance.Show(UIExpendTips.ExpendType.Diamond, -sureArg.cost, pos);
            }
        }
    }

    // callback
    private void OnOne(object obj, object arg, object isPress)
    {
        // Handles a single explore on release. With the cooldown over and today's free uses at the
        // limit, it asks the player to pay oneCostDiamond; with free uses left, it explores at
        // once without a dialog. With the cooldown running, it asks to pay and shows free_cd in
        // minutes, so 600 seconds shows 10. A paid dialog appears only when MoneyCostEnough
        // passes.
        if (IsDestory())
        {
            return;
        }

        FUIButton button = (FUIButton)obj;
        if (true == (bool)isPress)
        {
            FUITool.UIAnimation(button.transform, 7);
        }
        else
        {
            ECsvExplore csv = getCsv();
            if (csv == null)
                return;

            SureArg sureArg = new SureArg();
            sureArg.type = CExplore.ExploreType.One;
            sureArg.exploreStage = mExploreStage;
            sureArg.isFree = false;
            sureArg.cost = 0;
            bool isAct = false;
            string actionTips = string.Empty;
            int oneCostDiamond = calculateOneCostAndAction(out isAct, out actionTips);

            if (LSingleton<CExplore>.Instance.GetFreeCDTime(mExploreStage) <= 0)
            {
                if (LSingleton<CExplore>.Instance.GetTodayFreeNum(mExploreStage) >= calculateFreeTime())
                {
                    // need cost diamond

                    // check if diamond enough
                    if (SCommon.MoneyCostEnough(SCommon.Money.diamond, oneCostDiamond))
                    {
                        sureArg.cost = oneCostDiamond;

                        CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("explore_one_diam",
                            sureArg.cost.ToString()),
                            OnExploreSure,
                            sureArg, null, "", "", "", NoMoreTipType.Explore_One);
                    }
                }
                else
                {
                    sureArg.isFree = true;
                    // Calls the confirm handler directly with isPress false, so it behaves like a
                    // release.
                    OnExploreSure(null, sureArg, false);
                }
            }
            else
            {
                // check if diamond enough
                if (SCommon.MoneyCostEnough(SCommon.Money.diamond, oneCostDiamond))
                {
                    // free cd, need cost diamond
                    sureArg.cost = oneCostDiamond;

                    CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("explore_one_diam1",
                        (csv.free_cd / 60).ToString(),
                        sureArg.cost.ToString()), 
                        OnExploreSure, 
                        sureArg, null, "", "", "", NoMoreTipType.Explore_One);
                }
            }
        }
    }

    // callback
    private void OnMore(object obj, object arg, object isPress)
    {
        // Handles a more-explore on release. The price is unit price times paid count, the same
        // formula moreCostLabel shows. The confirm dialog is used on every path, including a
        // guide-made free explore with cost 0.
        FUIButton button = (FUIButton)obj;
        if (true == (bool)isPress)
        {
            FUITool.UIAnimation(button.transform, 7);
        }
        else
        {
            ECsvExplore csv = getCsv();
            if (csv == null)
                return;

            SureArg sureArg = new SureArg();
            sureArg.type = CExplore.ExploreType.More;
            sureArg.exploreStage = mExploreStage;
            sureArg.isFree = false;
            sureArg.cost = 0;

            // The guide flag is consumed here, so only the first more-explore after it is set is
            // free.
            if (isGuide == true)
            {
                isGuide = false;
                sureArg.isFree = true;
            }
            else
            {
                // cost diamond
                bool isAct = false;
                string actionTips = string.Empty;
                int oneCostDiamond = calculateOneCostAndAction(out isAct, out actionTips);
                sureArg.cost = oneCostDiamond * (calculateTotalTime(1) - calculatePresentTime(1));
            }

            // check if diamond enough
            if (SCommon.MoneyCostEnough(SCommon.Money.diamond, sureArg.cost))
            {
                CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("explore_more_diam",
                    sureArg.cost.ToString()),
                    OnExploreSure,
                    sureArg, null, "", "", "", NoMoreTipType.Explore_More);
            }
        }
    }

    // callback
    private void OnMost(object obj, object arg, object isPress)
    {
        // Handles a most-explore on release. The price is unit price times calculateTotalTime(2)
        // minus calculatePresentTime(2), and the dialog opens only when the diamonds suffice.
        // updateMostExploreButton enables the button only at the required VIP level.
        FUIButton button = (FUIButton)obj;
        if (true == (bool)isPress)
        {
            FUITool.UIAnimation(button.transform, 7);
        }
        else
        {
            ECsvExplore csv = getCsv();
            if (csv == null)
                return;

            SureArg sureArg = new SureArg();
            sureArg.type = CExplore.ExploreType.Most;
            sureArg.exploreStage = mExploreStage;
            sureArg.isFree = false;

            // cost diamond
            bool isAct = false;
            string actionTips = string.Empty;
            int oneCostDiamond = calculateOneCostAndAction(out isAct, out actionTips);
            sureArg.cost = oneCostDiamond * (calculateTotalTime(2) - calculatePresentTime(2));

            // check if diamond enough
            if (SCommon.MoneyCostEnough(SCommon.Money.diamond, sureArg.cost))
            {
                CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("explore_more_diam",
                    sureArg.cost.ToString()),
                    OnExploreSure,
                    sureArg, null, "", "", "", NoMoreTipType.Explore_Most);
            }
        }
    }

    /// <summary>
    /// Adds one history row under showMessage at nextPos. The row has a label with the item name,
    /// coloured by CPackage.GetItemColor and written in NGUI [RRGGBB]...[-] markup, followed by
    /// *num. A background sprite is sized from the label's width, and a collider sends clicks to
    /// CYDATOEx.OnClickItem with the item id.
    /// </summary>
    private void createItemButton(uint ItemId, int num, FVector2 nextPos)
    {
        ECsvItem itemBase = LSingleton<MCsv>.Instance.Get<ECsvItem>(ItemId, true);

        GameObject itemButtonBase = FUITool.AddEmptyObject(mCacheTarget.showMessage, "button item");
        itemButtonBase.transform.localPosition = new Vector3(nextPos.X, nextPos.Y, 0);

        Color itemColor = CPackage.GetItemColor(itemBase.color);
        string hexColor = NGUITools.EncodeColor(itemColor);

        FUILabel contentLabel = FUI.Label(itemButtonBase,
            LSingleton<MCsv>.Instance.Str("explore_item", "[" + hexColor + "]" + itemBase.name + "[-]") + "*" + num,
            10102315, UIWidget.Pivot.Center, new FVector2(-10, 0));

        FUI.SpriteWithId(itemButtonBase, 3085, UIWidget.Pivot.Center,
            new FVector4(contentLabel.LocalScal.x - 46, 3, 0, -15));

        FUITool.AddCollider(itemButtonBase);

        ItemPressCallArg callArg = new ItemPressCallArg(ItemId, null, null);
        FUITool.AddEvent(itemButtonBase, FEventType.OnClick, CYDATOEx.OnClickItem, callArg, null);
    }

    /// <summary>
    /// Rebuilds the message panel with the server-wide rewards for the current stage, reading the
    /// list from its last element to its first. Each entry takes an item row of 30 units, then a
    /// nick label of 46 more. Building stops once y reaches 480, so at most 7 item rows and 6
    /// labels appear: the 7th row sits at 456 and pushes y to 486 before its label.
    /// </summary>
    private void doShowServerMessage()
    {
        if (IsDestory())
        {
            return;
        }

        // The old content object is destroyed and the panel cleared before rebuilding, so tab or
        // stage switches never stack lists.
        if (mCacheTarget.showMessage != null)
        {
            UnityEngine.Object.DestroyImmediate(mCacheTarget.showMessage);
        }

        mCacheTarget.showMessagePanel.Clear();

        List<CExplore.Message> messages = LSingleton<CExplore>.Instance.GetServerRewardedItems(mExploreStage);
        if (messages.Count > 0)
        {
            mCacheTarget.showMessage = FUITool.AddEmptyObject(mCacheTarget.showMessagePanel.GameObj, "messages");
            mCacheTarget.showMessage.transform.localPosition = new Vector3(-140, -220, 0);

            FVector2 nextPos = new FVector2(0, 0);
            for (int i = messages.Count; i > 0; --i)
            {
                CExplore.Message message = messages[i - 1];

                // create item
                createItemButton(message.item.id, message.item.num, nextPos);

                // create label
                nextPos.Y += 30;
                // This check runs between an item row and its label, so the last entry can show
                // its item without the nick label.
                if (nextPos.Y >= 480)
                {
                    break;
                }
                FUI.Label(mCacheTarget.showMessage,
                    LSingleton<MCsv>.Instance.Str("explore_all_message", message.nick), 10102315,
                    UIWidget.Pivot.Center, nextPos);
                nextPos.Y += 46;
            }

            // Short content is shifted by the unused height. For example, 3 entries end at y 228,
            // so the content moves by 252 on y.
            if(nextPos.Y < 480)
            {
                mCacheTarget.showMessage.transform.localPosition += new Vector3(0,480 - nextPos.Y, 0);
            }

            mCacheTarget.showMessagePanel.AddObject(mCacheTarget.showMessage);
        }
    }

    // callback
    private void OnNormalExplore(object obj, object arg, object isPress)
    {
        // Tab callback that ignores its event arguments.
        onNormalExplore();
    }

    /// <summary>
    /// Switches to the normal stage without any level check, redraws the screen, and rebuilds
    /// whichever message list the all-tab's back sprite marks as shown.
    /// </summary>
    private void onNormalExplore()
    {
        if (IsDestory())
        {
            return;
        }

        mExploreStage = CExplore.ExploreStage.Normal;

        updateByExploreStage();

        if (mCacheTarget.message_All_Tab.BackSprite.IconId == 3021)
        {
            doShowServerMessage();
        }
        else
        {
            doShowRoleRewarded();
        }
    }

    // callback
    private void OnAdvancedExplore(object obj, object arg, object isPress)
    {
        onAdvancedExplore();
    }

    /// <summary>
    /// Switches to the advanced stage only when the role level reaches the advanced row's
    /// lv_limit[0]. Otherwise it shows a message box naming that level and keeps the current stage.
    /// Exceptions from the refresh are logged, not rethrown.
    /// </summary>
    private void onAdvancedExplore()
    {
        try
        {
            if (IsDestory())
            {
                return;
            }

            uint lv = LSingleton<MRole>.Instance.eRole.level;
            ECsvExplore csv = getAdvanceExploreCsv();
            if (csv == null)
                return;
            // Only the lower bound is checked here; updateByExploreStage later logs and stops for
            // levels above lv_limit[1].
            if (lv < csv.lv_limit[0])
            {
                ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(string.Format(LSingleton<MCsv>.Instance.Str("explore_level_unreach"),
                csv.lv_limit[0]));
                return;
            }

            mExploreStage = CExplore.ExploreStage.Advanced;

            updateByExploreStage();

            if (mCacheTarget.message_All_Tab.BackSprite.IconId == 3021)
            {
                doShowServerMessage();
            }
            else
            {
                doShowRoleRewarded();
            }
        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString(), false);
        }
    }

    // callback
    private void OnShowServerMessages(object obj, object arg, object isPress)
    {
        // Selects the server-wide tab by swapping both tabs' bottom sprites, then rebuilds the
        // list.
        if (IsDestory())
        {
            return;
        }

        mCacheTarget.message_Main_Tab.BottomSprite.IconId = 6027;
        mCacheTarget.message_All_Tab.BottomSprite.IconId = 3021;
        doShowServerMessage();
    }

    /// <summary>
    /// Rebuilds the panel with the role's own reward batches for the stage, from the last batch to
    /// the first, drawing each batch's items in reverse order. A single-item batch takes 30 units.
    /// In a larger batch each item takes 38, except the last one drawn, which takes 30; one shared
    /// label then adds 46. Example: a 3-item batch puts items at y 0, 38 and 76, the label at 106,
    /// and ends at 152.
    /// </summary>
    private void doShowRoleRewarded()
    {
        if (IsDestory())
        {
            return;
        }

        if (mCacheTarget.showMessage != null)
        {
            UnityEngine.Object.DestroyImmediate(mCacheTarget.showMessage);
        }

        mCacheTarget.showMessagePanel.Clear();

        List<SoulProtocol.PExploreItem[]> messages = LSingleton<CExplore>.Instance.GetRoleRewardedItems(mExploreStage);
        if (messages.Count > 0)
        {
            mCacheTarget.showMessage = FUITool.AddEmptyObject(mCacheTarget.showMessagePanel.GameObj, "messages");
            mCacheTarget.showMessage.transform.localPosition = new Vector3(-140, -220, 0);

            FVector2 nextPos = new FVector2(0, 0);
            for (int i = messages.Count; i > 0; --i)
            {
                SoulProtocol.PExploreItem[] items = messages[i - 1];
                if (items.Length == 1)
                {
                    createItemButton(items[0].id, items[0].num, nextPos);
                    nextPos.Y += 30;
                }
                else
                {
                    int count = items.Length;
                    // create item
                    for (int itemIndex = count - 1; itemIndex >= 0; --itemIndex)
                    {
                        createItemButton(items[itemIndex].id, items[itemIndex].num, nextPos);
                        if (itemIndex == 0)
                        {
                            nextPos.Y += 30;
                        }
                        else
                        {
                            nextPos.Y += 38;
                        }
                    }
                }

                // create label
                if (nextPos.Y >= 1600)
                {
                    break;
                }
                FUI.Label(mCacheTarget.showMessage,
                    LSingleton<MCsv>.Instance.Str("explore_main_message"), 10102315,
                    UIWidget.Pivot.Center, nextPos);
                nextPos.Y += 46;
                if (nextPos.Y >= 1600)
                {
                    break;
                }
            }

            // Same bottom-alignment shift as the server list, applied only when the content ends
            // below 480.
            if (nextPos.Y < 480)
            {
                mCacheTarget.showMessage.transform.localPosition += new Vector3(0, 480 - nextPos.Y, 0);
            }

            mCacheTarget.showMessagePanel.AddObject(mCacheTarget.showMessage);
        }
    }

    // callback
    private void OnMainMessage(object obj, object arg, object isPress)
    {
        // Selects the role's own tab and rebuilds that list. OnReward calls this with null
        // arguments, so every reward switches the panel to this tab.
        if (IsDestory())
        {
            return;
        }

        mCacheTarget.message_All_Tab.BottomSprite.IconId = 6027;
        mCacheTarget.message_Main_Tab.BottomSprite.IconId = 3021;
        doShowRoleRewarded();
    }

    // callback
    private void OnShowItem(object obj, object arg, object n)
    {
        // Toggles the reward preview between collapsed and expanded. A local y above 10 means
        // expanded, because expanding tweens the panel to y 200 and collapsing tweens it back to
        // 0. Collapsing restores the small clip range and the reward tip at once. Expanding hides
        // the tip and icon, and enlarges the clip only when the background scale tween ends, in
        // OnTweenDone.
        if (IsDestory())
        {
            return;
        }

        if (mCacheTarget.showItemBase.transform.localPosition.y > 10)
        {
            UITweener.BeginTweenPosition(mCacheTarget.showItemBase, Vector3.zero, new Vector3(0, 0, -30), true, null, null, 0.2f, UITweener.Method.EaseIn, UITweener.Style.Loop, 0, false, 0);

            UITweener.BeginTweenScale(mCacheTarget.showItemBg.transform.gameObject, Vector3.zero, new Vector3(550, 122, 1), true, null, null, 0.2f, UITweener.Method.EaseIn, UITweener.Style.Loop, false, 0, false, 0);

            mCacheTarget.showSG.transform.localPosition = new Vector3(-185, -102, -40);
            mCacheTarget.showSGAdvance.transform.localPosition = new Vector3(-185, -102, -40);
            mCacheTarget.showItemIcon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
            mCacheTarget.showSG.ClipRange = new Vector4(0, 0, 600, 110);
            mCacheTarget.showSGAdvance.ClipRange = new Vector4(0, 0, 600, 110);

            mCacheTarget.rewardTips.Active = true;
            if(mCacheTarget.rewardIcon != null)
                mCacheTarget.rewardIcon.Active = true;
        }
        else
        {
            UITweener.BeginTweenPosition(mCacheTarget.showItemBase, Vector3.zero, new Vector3(0, 200, -30), true, null, null, 0.2f, UITweener.Method.EaseIn, UITweener.Style.Loop, 0, false, 0);

            UITweener.BeginTweenScale(mCacheTarget.showItemBg.transform.gameObject, Vector3.zero, new Vector3(550, 326, 1), true, OnTweenDone, null, 0.2f, UITweener.Method.EaseIn, UITweener.Style.Loop, false, 0, false, 0);

            mCacheTarget.rewardTips.Active = false;
            if(mCacheTarget.rewardIcon != null)
                mCacheTarget.rewardIcon.Active = false;
        }
    }

    /// <summary>
    /// Runs when the expand scale tween ends. It applies the tall clip range and flips the arrow
    /// icon only if the panel's position still reads as expanded.
    /// </summary>
    private void OnTweenDone(UITweener tween, object arg)
    {
        if (IsDestory())
        {
            return;
        }

        if (mCacheTarget.showItemBase.transform.localPosition.y > 10)
        {
            mCacheTarget.showSG.transform.localPosition = new Vector3(-185, -102, -40);
            mCacheTarget.showSGAdvance.transform.localPosition = new Vector3(-185, -102, -40);
            mCacheTarget.showItemIcon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
            mCacheTarget.showSG.ClipRange = new Vector4(0, -100, 600, 314);
            mCacheTarget.showSGAdvance.ClipRange = new Vector4(0, -100, 600, 314);
        }
    }

    /// <summary>
    /// Builds the whole screen: it sends CExplore.ReqInit, then creates the background, stage tabs,
    /// reward background, both stages' preview lists by career, the three action buttons (disabled
    /// until OnInit(true)), the message tabs and panel, and the normal-item set. Exceptions are
    /// logged, and the server message list is drawn last.
    /// </summary>
    protected override void OnCreateUI()
    {
        IsCanInit = false;

        LSingleton<CExplore>.Instance.ReqInit();

        mBlockButtons = false;

        try
        {
            uint lv = LSingleton<MRole>.Instance.eRole.level;
            mCacheTarget = new CacheTarget();
            // Title
            FUI.SpriteWithId(Center, 5009, 0, new FVector4(1212, 720, 0, 0));
            FUI.Label(Center, LSingleton<MCsv>.Instance.Str("explore_title"), 12102315, 0, new FVector2(0, 325));

            // Close Button
            FUIButton closeButton = FUI.OneSpriteButtonWidthId(Center, 3222, new FVector4(0, 0, 573, 319));
            if (closeButton != null)
            {
                closeButton.BoxCollider.size = new Vector3(80, 80, 0);
                closeButton.AddEvent(FEventType.OnPress, OnClose);
            }

            FUI.SpriteWithId(Center, 5004, 0, new FVector4(750, 535, -185, -52));
            FUI.SpriteWithId(Center, 5004, 0, new FVector4(336, 535, 390, -52));

            UIRes res = new UIRes(Center, 
                new UIRes.EN_RES_TYPE[] { UIRes.EN_RES_TYPE.DIA}, 
                new UnityEngine.Vector2(98, 240));

            // tab status
            int normalSpriteId = 3021;
            int advanceSpriteId = 6027;
            // The tabs start with sprites for whatever stage mExploreStage still holds, since this
            // method does not reset it.
            if (mExploreStage == CExplore.ExploreStage.Advanced)
            {
                normalSpriteId = 6027;
                advanceSpriteId = 3021;
            }
            // Normal Tab
            mCacheTarget.normalExploreTab = FUI.OneSpriteButtonWidthId(Center, normalSpriteId, new FVector4(180, 53, -455, 236));
            FUI.AddLabelToButton(mCacheTarget.normalExploreTab, LSingleton<MCsv>.Instance.Str("explore_normal"), 11102315, new FVector2(0, 0));
            mCacheTarget.normalExploreTab.AddEvent(FEventType.OnClick, OnNormalExplore);

            // Advanced Tab
            mCacheTarget.advanceExploreTab = FUI.OneSpriteButtonWidthId(Center, advanceSpriteId, new FVector4(180, 53, -273, 236));
            FUI.AddLabelToButton(mCacheTarget.advanceExploreTab, LSingleton<MCsv>.Instance.Str("explore_advance"), 11102315, new FVector2(0, 0));
            mCacheTarget.advanceExploreTab.AddEvent(FEventType.OnClick, OnAdvancedExplore);

            // advanced level limit
            ECsvExplore csv = getAdvanceExploreCsv();
            if (csv != null)
            {
                // When the level is outside the advanced range, an extra sprite button is placed
                // on the advanced tab. The tab stays clickable, and onAdvancedExplore does the
                // real level check.
                if (lv < csv.lv_limit[0] || lv > csv.lv_limit[1])
                {
                    FUI.OneSpriteButtonWidthId(mCacheTarget.advanceExploreTab.GameObj, 16001, new FVector4(23, 30, 75, -2));
                }
            }

            // up message
            mCacheTarget.rewardTips = FUI.Label(Center, string.Empty, 10102315, UIWidget.Pivot.Center, new FVector2(-460, 170));
            // set word max width
            mCacheTarget.rewardTips.MaxWidth = 700;

            // up reward item list base
            UIPanel itemListPanel = FUITool.GetAPanel(Center, "bg base");
            itemListPanel.transform.localPosition = new Vector3(-180, 30, 0);
            itemListPanel.clipping = UIDrawCall.Clipping.SoftClip;
            itemListPanel.clipRange = new Vector4(0, 0, 564, 358);
            itemListPanel.clipSoftness = new Vector2(40, 40);
            mCacheTarget.rewardBgIcon = FUI.SpriteWithId(itemListPanel.gameObject, 3013, UIWidget.Pivot.TopLeft, new FVector4(554, 348, 0, 0));
            mCacheTarget.rewardBgIconAdvance = FUI.SpriteWithId(itemListPanel.gameObject, 3012, UIWidget.Pivot.TopLeft, new FVector4(554, 348, 0, 0));

            // item list base
            mCacheTarget.showItemBase = FUITool.GetAPanel(Center, "item list").gameObject;
            mCacheTarget.showItemBase.transform.localPosition = new Vector3(0, 0, -30);

            // item list content base
            mCacheTarget.showItemBg = FUI.SpriteWithId(mCacheTarget.showItemBase, 5004, UIWidget.Pivot.TopRight, new FVector4(550, 122, -185, -40));

            // item list button and icon
            mCacheTarget.showItemButton = FUI.OneSpriteButtonWidthId(mCacheTarget.showItemBase, 3021, new FVector4(146, 53, -373, -20));
            FUI.AddLabelToButton(mCacheTarget.showItemButton, LSingleton<MCsv>.Instance.Str("explore_list_button"), 11102315, new FVector2(0, 0));
            mCacheTarget.showItemIcon = FUI.SpriteWithId(mCacheTarget.showItemButton.GameObj, 3139, UIWidget.Pivot.TopLeft, new FVector4(23, 30, 94, 0));
            mCacheTarget.showItemIcon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
            mCacheTarget.showItemButton.AddCollider();
            mCacheTarget.showItemButton.AddEvent(FEventType.OnClick, OnShowItem);

            // show item list
            try
            {
                // Row 1 feeds the normal preview list here, as in preExtractNormalItems. Returning
                // here leaves OnCreateUI entirely, which skips the action buttons, message tabs,
                // preExtractNormalItems and the final doShowServerMessage.
                var csvExplore = LSingleton<MCsv>.Instance.Get<ECsvExplore>(1, true);
                if (csvExplore == null)
                    return;

                int career = (int)LSingleton<MRole>.Instance.eRole.career;
                // scroll group
                if (csvExplore != null)
                {
                    mCacheTarget.showSG = new FUIScrollGroup(mCacheTarget.showItemBase, Vector2.zero, new Vector4(0, 0, 600, 110), new Vector2(0, 10), FUIScrollGroup.STYLE.VERTICLE, true);
                    mCacheTarget.showSG.transform.localPosition = new Vector3(-185, -102, -40);
                    // item_effect1 is keyed by the career number written as text.
                    ECsvItemEffect itemEffect = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>(csvExplore.item_effect1[career.ToString()].ToUInt32(), true);
                    GameObject itemList = FUITool.AddEmptyObject(mCacheTarget.showSG.GameObj, "item base");
                    createItemButtons(itemEffect, itemList);
                    mCacheTarget.showSG.AddObject(itemList);
                }

                ECsvExplore advanceExplore = getAdvanceExploreCsv();
                if (advanceExplore != null)
                {
                    mCacheTarget.showSGAdvance = new FUIScrollGroup(mCacheTarget.showItemBase, Vector2.zero, new Vector4(0, 0, 600, 110), new Vector2(0, 10), FUIScrollGroup.STYLE.VERTICLE, true);
                    mCacheTarget.showSGAdvance.transform.localPosition = new Vector3(-185, -102, -40);
                    ECsvItemEffect itemEffect = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>(advanceExplore.item_effect1[career.ToString()].ToUInt32(), true);
                    GameObject itemList = FUITool.AddEmptyObject(mCacheTarget.showSGAdvance.GameObj, "item base");
                    createItemButtons(itemEffect, itemList);
                    mCacheTarget.showSGAdvance.AddObject(itemList);
                }
            }
            catch (Exception e)
            {
                LUtil.LogError(e.ToString(), false);
            }

            // buttons
            GameObject buttonPanel = FUITool.GetAPanel(Center, "buttons").gameObject;
            buttonPanel.transform.localPosition = new Vector3(0, 0, -80);

            FUI.SpriteWithId(buttonPanel, 3023, 0, new FVector4(34, 34, -435, -188));
            mCacheTarget.oneCostLabel = FUI.Label(buttonPanel, string.Empty, 10102315, UIWidget.Pivot.Center, new FVector2(-415, -188));
            mCacheTarget.oneExploreButton = FUI.OneSpriteButtonWidthId(buttonPanel, 3072, new FVector4(0, 0, -415, -245));
            FUI.AddLabelToButton(mCacheTarget.oneExploreButton, LSingleton<MCsv>.Instance.Str("explore_button_one"), 11102315);
            mCacheTarget.oneExploreButton.AddEvent(FEventType.OnPress, OnOne);
            mCacheTarget.oneExploreTips = FUI.Label(buttonPanel, string.Empty, 10101015, UIWidget.Pivot.TopLeft, new FVector2(-415, -290));
            // Stays disabled until OnInit(true) enables it, so no explore can start before
            // initialisation.
            mCacheTarget.oneExploreButton.Enable = false;

            FUI.SpriteWithId(buttonPanel, 3023, 0, new FVector4(34, 34, -207, -188));
            mCacheTarget.moreCostLabel = FUI.Label(buttonPanel, string.Empty, 10102315, UIWidget.Pivot.Center, new FVector2(-184, -188));
            mCacheTarget.moreExploreButton = FUI.OneSpriteButtonWidthId(buttonPanel, 3072, new FVector4(0, 0, -184, -245));
            mCacheTarget.moreExploreButtonLabel = FUI.AddLabelToButton(mCacheTarget.moreExploreButton, string.Empty, 11102315);
            mCacheTarget.moreExploreButton.AddEvent(FEventType.OnPress, OnMore);
            mCacheTarget.moreExploreTips = FUI.Label(buttonPanel, string.Empty, 10101015, UIWidget.Pivot.TopLeft, new FVector2(-184, -290));
            mCacheTarget.moreExploreButton.Enable = false;

            mCacheTarget.mostCountSprite = FUI.SpriteWithId(buttonPanel, 3023, 0, new FVector4(34, 34, 22, -188));
            mCacheTarget.mostCostLabel = FUI.Label(buttonPanel, string.Empty, 10102315, UIWidget.Pivot.Center, new FVector2(44, -188));
            mCacheTarget.mostExploreButton = FUI.OneSpriteButtonWidthId(buttonPanel, 3072, new FVector4(0, 0, 44, -245));
            mCacheTarget.mostExploreButtonLabel = FUI.AddLabelToButton(mCacheTarget.mostExploreButton, string.Empty, 11102315);
            mCacheTarget.mostExploreButton.AddEvent(FEventType.OnPress, OnMost);
            mCacheTarget.mostExploreTips = FUI.Label(buttonPanel, string.Empty, 10101015, UIWidget.Pivot.TopLeft, new FVector2(44, -290));
            mCacheTarget.mostExploreButton.Enable = false;

            // show messages
            mCacheTarget.message_All_Tab = FUI.OneSpriteButtonWidthId(Center, 3021, new FVector4(0, 0, 288, 236));
            FUI.AddLabelToButton(mCacheTarget.message_All_Tab, LSingleton<MCsv>.Instance.Str("explore_all_tab"), 11102315, new FVector2(0, 0));
            mCacheTarget.message_All_Tab.AddEvent(FEventType.OnClick, OnShowServerMessages);
            mCacheTarget.message_Main_Tab = FUI.OneSpriteButtonWidthId(Center, 6027, new FVector4(0, 0, 390, 236));
            FUI.AddLabelToButton(mCacheTarget.message_Main_Tab, LSingleton<MCsv>.Instance.Str("explore_main_tab"), 11102315, new FVector2(0, 0));
            mCacheTarget.message_Main_Tab.AddEvent(FEventType.OnClick, OnMainMessage);
            mCacheTarget.showMessagePanel = new FUIScrollGroup(Center, new Vector2(387, -50), new Vector4(0, 0, 300, 500), new Vector2(0, 30), FUIScrollGroup.STYLE.VERTICLE, true);

            // preextract normal items
            preExtractNormalItems();

        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString(), false);
        }

        doShowServerMessage();
    }

    /// <summary>
    /// Fills the static normal-item set once per process from both item effects of row 1 for the
    /// role's career; later calls do nothing. If a lookup throws after the dictionary is created,
    /// the set stays partly filled and is not rebuilt.
    /// </summary>
    private void preExtractNormalItems()
    {
        try
        {
            var csvExplore = LSingleton<MCsv>.Instance.Get<ECsvExplore>(1, true);
            if (csvExplore == null)
                return;

            int career = (int)LSingleton<MRole>.Instance.eRole.career;
            if (mNormalExploreItems == null)
            {
                mNormalExploreItems = new Dictionary<uint, uint>();
                addItems(csvExplore.item_effect1[career.ToString()].ToUInt32());
                addItems(csvExplore.item_effect2[career.ToString()].ToUInt32());
            }
        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString(), false);
        }
    }

    /// <summary>
    /// Lays the effect's items out in rows of 5, 102 units apart, starting at x -204. For example,
    /// item 7 sits in row 1, column 2, at (0, -102). A null effect or item array leaves itemBase
    /// empty.
    /// </summary>
    private void createItemButtons(ECsvItemEffect itemEffect, GameObject itemBase)
    {
        Vector2 showPos = new Vector2(0, 0);
        if (itemEffect != null && itemEffect.items != null)
        {
            for (int i = 0, count = itemEffect.items.Length; i < count; ++i)
            {
                var item = itemEffect.items[i];
                
                showPos.y = -(i / 5) * 102;
                showPos.x = -204 + (i % 5) * 102;
                CYDATOEx.ButtonItem((uint)item.Id, itemBase, showPos, 0.8f, item.Num);
            }
        }
    }

    /// <summary>
    /// Reads the ECsvExplore row whose id is the current stage's numeric value and logs when it is
    /// absent; every caller treats null as a reason to stop.
    /// </summary>
    private ECsvExplore getCsv()
    {
        ECsvExplore csv = LSingleton<MCsv>.Instance.Get<ECsvExplore>((uint)mExploreStage, true);
        if (csv == null)
             LUtil.LogError("Can't get explore", false);
        return csv;
    }

    /// <summary>
    /// Returns the advanced stage's row whatever mExploreStage is, and only when lv_limit has at
    /// least two entries, so callers can index [0] and [1].
    /// </summary>
    private ECsvExplore getAdvanceExploreCsv()
    {
        ECsvExplore csv =  LSingleton<MCsv>.Instance.Get<ECsvExplore>((uint)CExplore.ExploreStage.Advanced, true);
        if (csv == null)
            LUtil.LogError("Can't get advanced explore csv", false);

        if (csv != null && csv.lv_limit.Length < 2)
        {
            LUtil.LogError("Explore csv, lv limit error", false);
            csv = null;
        }
        return csv;
    }

    /// <summary>
    /// Activity overrides read by getDynamicAction. Being a struct, it is passed by ref so the
    /// filled copy reaches the caller. Any field without a matching JSON key keeps the
    /// initialiser's 0.
    /// </summary>
    private struct ExploreAction
    {
        public bool IsAct;
        public string ActionContent;
        public int[] OneCost;

        public bool HasCorner;
        public int CornerTime;

        public int NormalFreeTime;
        public int AdvancedFreeTime;
        public int NormalMoreNum;
        public int NormalMoreFree;
        public int AdvancedMoreNum;
        public int AdvancedMoreFree;
        public int NormalMostNum;
        public int NormalMostFree;
        public int AdvancedMostNum;
        public int AdvancedMostFree;

        public int GetOneCost(CExplore.ExploreStage stage)
        {
            // The stage's numeric value must lie between 1 and OneCost.Length. Position 0 holds
            // one_cost_normal and position 1 holds one_cost_advanced.
            return OneCost[(int)stage - 1];
        }
    }

    /// <summary>
    /// A class rather than a struct, so every chained OnShowReward call changes the same list and
    /// index.
    /// </summary>
    private class OnShowRewardParams
    {
        public List<SoulProtocol.PExploreItem> Items;
        public int OriginItemCount = 0;
        /// <summary>
        /// Index of the next item to place, which decides its target slot.
        /// </summary>
        public int itemFlayIndex = 0;
    }

    /// <summary>
    /// Confirm payload passed as object through UIHintWindow to OnExploreSure. cost is the diamond
    /// total shown there, and isFree skips the cost display.
    /// </summary>
    private struct SureArg
    {
        public CExplore.ExploreType type;
        public CExplore.ExploreStage exploreStage;
        public int cost;
        public bool isFree;
    }
};
