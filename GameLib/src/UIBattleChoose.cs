/*
 * Builds and drives a stage-selection window for one NPC's entry scenes, with per-scene icons,
 * difficulty tabs, a detail panel, rewards, challenge counts and enter/buy flows. OnCreateUI
 * builds the fixed widgets and keeps their handles in a fresh RefTargets; OnRefresh waits until
 * MBattleChoose reports IsNetBack, then once per window picks a valid CurrentStageId, builds the
 * icons through UIBattleIconChoose and the star total, and calls DoRef. DoRefIconInfo repaints
 * every icon and fills the detail panel for the chosen scene. OnPress routes button releases: the
 * battle path checks EP, challenge count and recommended combat before DoEnter shows an expense
 * tip whose callback ChangeScene requests the stage. MBattleChoose.CurrentStageId is the state
 * that all of these read and write.
 */
using System;
using System.Collections.Generic;
using CYDATO;
using UnityEngine;
using Utility;

/// <summary>
/// A singleton window; refTargets is non-null only between OnCreateUI and OnDestoryUI, so methods
/// called from outside must tolerate it being null.
/// </summary>
public class UIBattleChoose: UISingleton<UIBattleChoose>
{    
    /// <summary>
    /// Font style ids passed to FUILabel and FUI.AddLabelToButton: NumlabelFontId for numeric
    /// values, TitleLabelFontId for the window title, ButtonLabelFontId for button captions and
    /// TipsTitleFontId for section captions.
    /// </summary>
    private  const int NumlabelFontId = 10102315;    
    private  const int TitleLabelFontId = 13102315;   
    private  const int ButtonLabelFontId = 11102315;
    private  const int TipsTitleFontId = 10101815;
    /// <summary>
    /// Color tag placed before the VIP bonus part of the gold and exp reward labels; each such
    /// label closes it with "[-]".
    /// </summary>
    private const string VipAddARG = "[52fe9c]";
    /// <summary>
    /// Each button passes one of these values as its event argument, so the single OnPress handler
    /// can tell which button fired.
    /// </summary>
    private enum ButtonType
    {
        Battle,
        Close,
        Hook,
        Hard1,
        Hard2,
        Hard3,
        LeftArrow,
        RightArrow,
    }

    /// <summary>
    /// Handles to the widgets this window must update later; a new instance is made in each
    /// OnCreateUI and dropped in OnDestoryUI.
    /// </summary>
    private class RefTargets
    {
        public FUILabel Label_Title = null;

        public FUILabel Label_StarNum = null;
        /// <summary>
        /// Created in OnRefresh, not OnCreateUI, because it is built together with the star total
        /// after the icons exist; clicking it opens the task window's Section tab.
        /// </summary>
        public FUIButton AllStarCountStar = null;

        public FUIButton Button_Battle = null;

        public FUIButton Button_Hook = null;
        public FUILabel Label_LimitHook = null;

        public FUIButton Button_Hard1 = null;
        public FUIButton Button_Hard2 = null;
        public FUIButton Button_Hard3 = null;

        /// <summary>
        /// Shows remaining/max challenges for stages with a count limit and is cleared to an empty
        /// string when maxCount is zero or less.
        /// </summary>
        public FUILabel Label_BattleCnt = null;

        public UIFontSprite FontSprite_Combat = null;

        public FUILabel Label_RewardGold = null;
        public FUILabel Label_RewardExp = null;
        /// <summary>
        /// Horizontal scroll that holds ItemDropBase; ItemDropBase is destroyed and rebuilt each
        /// time a scene is selected.
        /// </summary>
        public FUIScrollGroup Scroll_Item = null;
        public GameObject ItemDropBase = null;

        /// <summary>
        /// Star sprites of the detail panel; each is reset to icon 3069 and set to 3068 only for
        /// the targets the stage reports as achieved.
        /// </summary>
        public FUISprite Sprite_Star1 = null;
        public FUISprite Sprite_Star2 = null;
        public FUISprite Sprite_Star3 = null;

        public FUILabel Label_Target1 = null;
        public FUILabel Label_Target2 = null;
        public FUILabel Label_Target3 = null;

        public FUILabel Label_UseEpCnt = null;

        /// <summary>
        /// Shows the selected scene's stage_no over the number of icons, for example "3/10".
        /// </summary>
        public FUILabel Label_CurrentChooseCnt = null;

        //scene id - one item
        public Dictionary<uint, UIBattleIconChoose.OneItem> iconChoose = null;
        public  GameObject IconPanel = null;

        /// <summary>
        /// Shown only for a passed three-star stage when the Hook condition fails, in place of the
        /// normal Hook look.
        /// </summary>
        public FUILabel Label_Vip3Tip = null;
    }
    private RefTargets refTargets;
    /// <summary>
    /// Reset to false whenever OnRefresh builds the icon set.
    /// </summary>
    public bool IsTaskTarck = false;
    /// <summary>
    /// Alternative to the VIP level check that enables Hook; cleared in OnDestoryUI, so it must be
    /// set again after each reopen.
    /// </summary>
    public bool IsMustCanLiLian = false;

    /// <summary>
    /// Movement-stop callback: task tracing is always turned off and IsWaitingLevelInfo always
    /// cleared, but only a real stop reopens the UI stored in CFindPath.
    /// </summary>
    public void OnStopMoveCallBack(bool isStop, bool isFromFinger)
    {
        LSingleton<CTask>.Instance.SetTaskTraceStateFalse();
        if (isStop)
        {
            // The stored UI is skipped while UIWarFameMainWait is waiting, yet the stored values
            // are still cleared below, so that return target is dropped rather than kept for
            // later.
            if (!LSingleton<UIWarFameMainWait>.Instance.IsWaiting())
            {
                CreateUI(LSingleton<CFindPath>.Instance.mBackUi, LSingleton<CFindPath>.Instance.mBackUiArg);
            }
            // Clearing both fields keeps a later stop from reopening the same UI a second time.
            LSingleton<CFindPath>.Instance.mBackUi = null;
            LSingleton<CFindPath>.Instance.mBackUiArg = null;
        }
        LSingleton<CFight>.Instance.IsWaitingLevelInfo = false;
    }

    /// <summary>
    /// Effect spawned on the star-total button in OnRefresh; kept so OnDestoryUI can return it to
    /// FxManager.
    /// </summary>
    AssetHandler m_SectionRewardFx=null;    
    /// <summary>
    /// Releases the spawned effect and drops every widget handle; with refTargets null, a late
    /// DoRefIconInfo call returns early instead of touching destroyed widgets.
    /// </summary>
    protected override void OnDestoryUI()
    {
        if (m_SectionRewardFx!=null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(m_SectionRewardFx);
            m_SectionRewardFx = null;
        }

        refTargets = null;
        IsMustCanLiLian = false;
    }

    /// <summary>
    /// Builds only the fixed layout; Button_Battle and Button_Hook start inactive and the labels
    /// start as a single space until DoRefIconInfo fills them for a chosen scene.
    /// </summary>
    protected override void OnCreateUI()
    {
        refTargets = new RefTargets();

        FUI.SpriteWithId(Center, 100001, UIWidget.Pivot.TopLeft, new FVector4(1280, 720, 0, 0));
        FUI.SpriteWithId(Top, 100002, UIWidget.Pivot.TopRight, new FVector4(1280, 84, 0, 0));
        CreateUiFrame();
        // Close button in the top-right corner, with its collider widened to 100 by 100 so it is
        // easier to hit.
        FUIButton button = new FUIButton(TopRight, 3056);
        button.LocalPosition = new Vector3(-45, -45);
        button.BoxCollider.size = new Vector3(100, 100, 0);
        button.AddEvent(FEventType.OnPress, OnPress, ButtonType.Close);

        // Resource bar of the EV type placed in the upper-right of the center area.
        new UIRes(Center, new UIRes.EN_RES_TYPE[] { UIRes.EN_RES_TYPE.EV }, new Vector2(430, 317));

        refTargets.Label_Title = new FUILabel(Top, " ", TitleLabelFontId, new FVector2(0, -44), UIWidget.Pivot.TopLeft);
        // Filled with "stage_no/icon count" by DoRefIconInfo.
        refTargets.Label_CurrentChooseCnt = new FUILabel(Center, " ", NumlabelFontId, new FVector2(0, 260), UIWidget.Pivot.TopLeft);
        // Left and right arrows only forward to UIBattleIconChoose.LeftRef and RightRef, which
        // move through the icons.
        FUIButton buttonL = new FUIButton(Center, 3062);
        buttonL.LocalPosition = new Vector3(-575, 137, 0);
        buttonL.AddEvent(FEventType.OnPress, OnPress, ButtonType.LeftArrow);

        FUIButton buttonR = new FUIButton(Center, 3063);
        buttonR.LocalPosition = new Vector3(575, 137, 0);
        buttonR.AddEvent(FEventType.OnPress, OnPress, ButtonType.RightArrow);

        // Empty parent object into which OnRefresh has UIBattleIconChoose create the scene icons.
        refTargets.IconPanel = FUITool.AddEmptyObject(Center, "iconPanel");
        refTargets.IconPanel.transform.localPosition = new Vector3(0, 135);

        //section
        FUI.SpriteWithId(Center, 5003, UIWidget.Pivot.TopLeft, new FVector4(1204, 375, 0, -170));

        // inner box
        FUI.SpriteWithId(Center, 5004, UIWidget.Pivot.TopLeft, new FVector4(1050, 323, 44, -162));
        FUI.SpriteWithId(Center, 4007, UIWidget.Pivot.TopLeft, new FVector4(3, 300, 52, -165));

        // Three difficulty tabs stacked at y -69, -165 and -263; DoRefIconInfo turns on the
        // MiddleSprite of the tab matching the selected degree and hides tabs for degrees the
        // scene lacks.
        refTargets.Button_Hard1 = FUI.TwoSpriteButtonWidthId(Center, 3218, 3217, new FVector4(0, 0, -530, -69));
        FUI.AddLabelToButton(refTargets.Button_Hard1, LSingleton<MCsv>.Instance.Str("LevelDegree1"), ButtonLabelFontId);
        refTargets.Button_Hard1.AddEvent(FEventType.OnPress, OnPress, ButtonType.Hard1);

        refTargets.Button_Hard2 = FUI.TwoSpriteButtonWidthId(Center, 3218, 3217, new FVector4(0, 0, -530, -165));
        FUI.AddLabelToButton(refTargets.Button_Hard2, LSingleton<MCsv>.Instance.Str("LevelDegree2"), ButtonLabelFontId);
        refTargets.Button_Hard2.AddEvent(FEventType.OnPress, OnPress, ButtonType.Hard2);

        refTargets.Button_Hard3 =  FUI.TwoSpriteButtonWidthId(Center, 3218, 3217, new FVector4(0, 0, -530, -263));
        FUI.AddLabelToButton(refTargets.Button_Hard3, LSingleton<MCsv>.Instance.Str("LevelDegree3"), ButtonLabelFontId);
        refTargets.Button_Hard3.AddEvent(FEventType.OnPress, OnPress, ButtonType.Hard3);

        new FUILabel(Center, LSingleton<MCsv>.Instance.Str("re_combat") + " " +  LSingleton<MCsv>.Instance.Str("colon"), TipsTitleFontId, new FVector2(-465,-39), UIWidget.Pivot.Center);
        // Sprite-font number for the recommended combat value; starts at "0" and is set from the
        // stage row's recommand_force.
        refTargets.FontSprite_Combat = new UIFontSprite(Center, "0", EFontSpriteStyle.Hurt, EFrontSprite.None, 0);
        refTargets.FontSprite_Combat.LocalPosition = new Vector3(-323, -40, 0);
        new FUILabel(Center, LSingleton<MCsv>.Instance.Str("pass_reward"), TipsTitleFontId, new FVector2(-465, -90), UIWidget.Pivot.Center);
        FUI.SpriteWithId(Center, 2068, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -454, -134));
        // Gold and exp reward labels sit to the right of their icons and get an extra VIP bonus
        // part when the matching privilege is valid.
        refTargets.Label_RewardGold = new FUILabel(Center, " ", NumlabelFontId, new FVector2(-421, -134), UIWidget.Pivot.Center);
        FUI.SpriteWithId(Center, 3140, UIWidget.Pivot.TopLeft, new FVector4(50,26,-223,-134));
        refTargets.Label_RewardExp = new FUILabel(Center, " ", NumlabelFontId, new FVector2(-186, -134), UIWidget.Pivot.Center);
        new FUILabel(Center, LSingleton<MCsv>.Instance.Str("partice_reward") + " :", TipsTitleFontId, new FVector2(-327, -176));
        // Horizontal scroll group for the drop item list, anchored at (-470, -254).
        refTargets.Scroll_Item = new FUIScrollGroup(Center, new Vector2(-470, -254), new Vector4(265, 0, 530, 141), new Vector2(10, 0), FUIScrollGroup.STYLE.HORIZONTAL, true);

        //star part
        new FUILabel(Center, LSingleton<MCsv>.Instance.Str("pass_star") + " " + LSingleton<MCsv>.Instance.Str("colon"), TipsTitleFontId, new FVector2(70, -37), UIWidget.Pivot.Center);          
        // Three star sprites and target labels are laid out in rows 40 units apart, at y -69, -109
        // and -149.
        refTargets.Sprite_Star1 = FUISprite.Create(Center, 3069, UIWidget.Pivot.Center, new FVector2(74, -69));
        refTargets.Sprite_Star2 = FUISprite.Create(Center, 3069, UIWidget.Pivot.Center, new FVector2(74, -109));
        refTargets.Sprite_Star3 = FUISprite.Create(Center, 3069, UIWidget.Pivot.Center, new FVector2(74, -149));
        refTargets.Label_Target1 = new FUILabel(Center, " ", NumlabelFontId, new FVector2(118, -69), UIWidget.Pivot.Center);
        refTargets.Label_Target2 = new FUILabel(Center, " ", NumlabelFontId, new FVector2(118, -109), UIWidget.Pivot.Center);
        refTargets.Label_Target3 = new FUILabel(Center, " ", NumlabelFontId, new FVector2(118, -149), UIWidget.Pivot.Center);

        //battle part
        refTargets.Label_BattleCnt = new FUILabel(Center, " ", TipsTitleFontId, new FVector2(76, -207), UIWidget.Pivot.Center);
        new FUILabel(Center, LSingleton<MCsv>.Instance.Str("use_ep") + " " + LSingleton<MCsv>.Instance.Str("colon"), TipsTitleFontId, new FVector2(391, -210));
        FUI.SpriteWithId(Center, 3090, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 455, -210));
        // Shows the EP cost of the selected stage, read from the row's "ep" field.
        refTargets.Label_UseEpCnt = FUI.Label(Center, " ", NumlabelFontId, UIWidget.Pivot.Center, new FVector2(473, -210));
      
        refTargets.Button_Battle = FUI.OneSpriteButtonWidthId(Center, 3072, new FVector4(0, 0, 440, -272));
        FUI.AddLabelToButton(refTargets.Button_Battle, LSingleton<MCsv>.Instance.Str("tiaozhan"), ButtonLabelFontId);
        refTargets.Button_Battle.AddEvent(FEventType.OnPress, OnPress, ButtonType.Battle);
        // Kept hidden until DoRefIconInfo selects a stage and sets its enabled look from the stage
        // state.
        refTargets.Button_Battle.Active = false;

        refTargets.Button_Hook = FUI.OneSpriteButtonWidthId(Center, 3072, new FVector4(0, 0, 175, -272));
        FUI.AddLabelToButton(refTargets.Button_Hook, LSingleton<MCsv>.Instance.Str("lilian"), ButtonLabelFontId);
        refTargets.Button_Hook.AddEvent(FEventType.OnPress, OnPress, ButtonType.Hook);
        // Hook stays hidden unless the selected stage is passed with three stars.
        refTargets.Button_Hook.Active = false;

        // Label_LimitHook sits next to Button_Hook's spot and DoRefIconInfo shows one or the
        // other; Label_Vip3Tip sits one row higher.
        refTargets.Label_LimitHook = new FUILabel(Center, "(" + LSingleton<MCsv>.Instance.Str("partice_tip") + ")", 10102010 , new FVector2(190, -272));
        refTargets.Label_Vip3Tip = new FUILabel(Center, "(" + LSingleton<MCsv>.Instance.Str("battle_vip") + ")", 10102010 , new FVector2(190, -210));

        // Loading overlay that DoRefIconInfo dismisses once icon data arrives; DoEnter shows it
        // again when entering a stage.
        LSingleton<UIMomentLoad>.Instance.Create(5f);

        // Fires the OpenUi trigger with argument 2 after the layout is complete.
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.OpenUi, 2, null);
        
    }

    /// <summary>
    /// Done callback of the expense tip in DoEnter; CurrentStageId is read when the tip finishes,
    /// not when DoEnter ran.
    /// </summary>
    public void ChangeScene()
    {
        LSingleton<CScene>.Instance.ReqEnterStage(LSingleton<MBattleChoose>.Instance.CurrentStageId);
    }

    /// <summary>
    /// Hint-window callback that does nothing when backargs is true and otherwise opens the VIP
    /// window.
    /// </summary>
    public void ShowVip(object obj, object args, object backargs)
    {
        if ((bool)backargs) return;

        UISingleton<UIVip>.Instance.Show();
    }

    /// <summary>
    /// First callback of the low-combat warning in OnPress; args is the ECsvInstance that OnPress
    /// passed to CreateHintWindow, and nothing happens when backargs is true.
    /// </summary>
    public void OnEnterSure(object obj, object args, object backargs)
    {
        if ((bool)backargs) return;
        DoEnter((ECsvInstance)args);
    }

    /// <summary>
    /// Greys out and disables the battle button so repeated presses cannot request the stage twice,
    /// shows the loading overlay, then plays the EP expense tip with a negative amount and enters
    /// the stage when it finishes.
    /// </summary>
    private void DoEnter(ECsvInstance stageLine)
    {

        // refTargets can be null here because this also runs from a hint-window callback, which
        // may fire after the window was destroyed.
        if (refTargets != null && refTargets.Button_Battle != null)
        {
            refTargets.Button_Battle.BackSprite.IconId = 3075;
            refTargets.Button_Battle.BoxCollider.enabled = false;
            refTargets.Button_Battle.Label.Alpha = 0.6f;
        }

        LSingleton<UIMomentLoad>.Instance.Create(5f);

        LSingleton<UIExpendTips>.Instance.Show(
            UIExpendTips.ExpendType.EP,
            -stageLine.ep, 
           new Vector3(440, -230, 0),
           new UIExpendTips.OnExpendTipsDone(ChangeScene)
        );
    }
    
    /// <summary>
    /// Second callback of the low-combat warning; when backargs is false it opens the ability
    /// screen through OnBattleFail.
    /// </summary>
    private void OnEnterPass(object obj, object args, object backargs)
    {
        if ((bool)backargs) return;

        OnBattleFail();
    }

    /// <summary>
    /// Opens UIUpAblity only when the current scene type is City; in any other scene it does
    /// nothing.
    /// </summary>
    public void OnBattleFail()
    {
        if (LSingleton<MScene>.Instance.SceneType == ESceneType.City)
        {
            UISingleton<UIUpAblity>.Instance.CreateUI();
        }
    }

    /// <summary>
    /// Buy button next to the challenge count; DoRefIconInfo destroys and recreates it on every
    /// selection of a limited stage, and destroys it for stages without a limit.
    /// </summary>
    private FUIButton btnEliteBuy = null; 

    /// <summary>
    /// Single handler for every button: isPress is true on press down and false on release; actions
    /// run on release, while press down only plays the press animation.
    /// </summary>
    private void OnPress(object obj, object arg, object isPress)
    {
        ButtonType buttontype = (ButtonType)arg;
        FUIButton button = (FUIButton)obj;
        //released
        if (!(bool)isPress)
        {
            switch (buttontype)
            {
                case ButtonType.Battle:
                    {
                       // Battle checks run in a fixed order, and each failing check returns before
                       // the next: EP, then challenge count, then recommended combat.
                       ECsvInstance stageLine = LSingleton<MCsv>.Instance.Get<ECsvInstance>(LSingleton<MBattleChoose>.Instance.CurrentStageId);
                       // For example, with 5 EP and a stage cost of 6, the EV buy tip opens,
                       // EPNotEnough fires, and nothing else happens.
                       if (LSingleton<MRole>.Instance.eEconomy.ep < stageLine.ep)
                        {
                            UIRes.UISingleRes.ShowEVBuyTips();
                            LSingleton<CTrigger>.Instance.Trigger(ETriggerType.EPNotEnough, 0, null);
                            return;
                        }
                       MBattleChoose.StageInfo stageIf = LSingleton<MBattleChoose>.Instance.GetStageInfo(LSingleton<MBattleChoose>.Instance.CurrentStageId);
                       // maxCount of zero or less means no limit; with maxCount 3 and count 3 the
                       // stage is full, and with buyEliteCountMax 2 and buyEliteCount 1 one more
                       // purchase is offered.
                       if (stageIf.maxCount>0 && stageIf.maxCount <= stageIf.count)
                       {
                            int canBuyCnt = stageIf.buyEliteCountMax - stageIf.buyEliteCount;
                            if (canBuyCnt > 0)
                            {

                                string comfirm = LSingleton<MCsv>.Instance.Str("eliteBuy1", LSingleton<MCsv>.Instance.Cost(10018u).ToString(),
                                    LSingleton<MCsv>.Instance.Cost(10019u).ToString(),
                                    canBuyCnt.ToString(),
                                    stageIf.buyEliteCountMax.ToString()
                                    );
                                // The stage id is passed as the hint argument, and OnEliteBuyReq
                                // casts it back to uint.
                                ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow((string)comfirm, OnEliteBuyReq, stageIf.id);
                                return;
                            }
                            // No purchases left: a message shows for 1.5 and the battle is not
                            // started.
                            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("battle_count_full"), true, 1.5f);
                            return;
                       }

                       // Combat is cast to long before the compare; when the recommended force is
                       // higher, the player chooses between OnEnterSure (enter anyway) and
                       // OnEnterPass (raise ability); otherwise the stage is entered at once.
                       if (stageLine.recommand_force > (long)LSingleton<MRole>.Instance.eRole.combat)
                            {
                                ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("battle_combat_notEn"), OnEnterSure, stageLine,
                                    OnEnterPass ,"" , LSingleton<MCsv>.Instance.Str("battle_continue"), LSingleton<MCsv>.Instance.Str("up_force"));
                            }
                            else
                            {
                                DoEnter(stageLine);
                            }
                    }
                    break;                    
                case ButtonType.Close:
                    mIsPlayerClose = true;
                    DestoryUI();
                    break;
                // Selecting the degree already shown does nothing; otherwise the current stage is
                // mapped to its scene and the Common stage of that scene becomes current. With
                // CurrentStageId 0 the degree check is skipped and scene lookup gets 0.
                case ButtonType.Hard1:
                    if (LSingleton<MBattleChoose>.Instance.CurrentStageId != 0)
                    {
                        ECsvInstance stageLine = LSingleton<MCsv>.Instance.Get<ECsvInstance>(LSingleton<MBattleChoose>.Instance.CurrentStageId);
                        if (stageLine.degree == EStageDegree.Common)
                        {
                            return;
                        }
                    }
                    LSingleton<MBattleChoose>.Instance.CurrentStageId = LSingleton<MBattleChoose>.Instance.StageByScene(
                        LSingleton<MBattleChoose>.Instance.SceneByStage(LSingleton<MBattleChoose>.Instance.CurrentStageId), EStageDegree.Common);
                    // OnHardChange tells the icon list that the degree changed.
                    LSingleton<UIBattleIconChoose>.Instance.OnHardChange();
                    break;
                // Same flow as Hard1, switching the scene to its Hard stage.
                case ButtonType.Hard2:
                    if (LSingleton<MBattleChoose>.Instance.CurrentStageId != 0)
                    {
                        ECsvInstance stageLine = LSingleton<MCsv>.Instance.Get<ECsvInstance>(LSingleton<MBattleChoose>.Instance.CurrentStageId);
                        if (stageLine.degree == EStageDegree.Hard)
                        {
                            return;
                        }
                    }
                    LSingleton<MBattleChoose>.Instance.CurrentStageId = LSingleton<MBattleChoose>.Instance.StageByScene(
                        LSingleton<MBattleChoose>.Instance.SceneByStage(LSingleton<MBattleChoose>.Instance.CurrentStageId), EStageDegree.Hard);
                    LSingleton<UIBattleIconChoose>.Instance.OnHardChange();
                    break;
                // Same flow as Hard1, switching the scene to its Elite stage.
                case ButtonType.Hard3:
                    if (LSingleton<MBattleChoose>.Instance.CurrentStageId != 0)
                    {
                        ECsvInstance stageLine = LSingleton<MCsv>.Instance.Get<ECsvInstance>(LSingleton<MBattleChoose>.Instance.CurrentStageId);
                        if (stageLine.degree == EStageDegree.Elite)
                        {
                            return;
                        }
                    }
                    LSingleton<MBattleChoose>.Instance.CurrentStageId = LSingleton<MBattleChoose>.Instance.StageByScene(
                        LSingleton<MBattleChoose>.Instance.SceneByStage(LSingleton<MBattleChoose>.Instance.CurrentStageId), EStageDegree.Elite);
                    LSingleton<UIBattleIconChoose>.Instance.OnHardChange();
                    break;
                case ButtonType.Hook:
                    // Uses the same condition DoRefIconInfo uses to pick Hook's enabled sprite,
                    // then sends a PracticeInfo request for the current stage.
                    if (LSingleton<MVip>.Instance.mLv >= 0 || IsMustCanLiLian) 
                       LSingleton<CRole>.Instance.PracticeInfo(LSingleton<MBattleChoose>.Instance.CurrentStageId);
                    break;
                case ButtonType.LeftArrow:
                    LSingleton<UIBattleIconChoose>.Instance.LeftRef();
                    break;
                case ButtonType.RightArrow:
                    LSingleton<UIBattleIconChoose>.Instance.RightRef();
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Difficulty tabs skip the press animation; every other button plays animation 7 on
            // press down.
            switch (buttontype)
            {
                case ButtonType.Hard1:
                case ButtonType.Hard2:
                case ButtonType.Hard3:
                    break;
                default:
                    {
                        FUITool.UIAnimation(button.transform, 7, null, null);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Does nothing until MBattleChoose reports network data back. The first refresh with data
    /// builds the icons and star total once; every refresh that gets past the check ends with
    /// DoRef.
    /// </summary>
    protected override void OnRefresh()
    {
        if (!LSingleton<MBattleChoose>.Instance.IsNetBack)//not network back
        {
            return; 
        }
        // A null or empty icon map means the icons are not built yet, so this block runs once per
        // window.
        if (refTargets.iconChoose == null || refTargets.iconChoose.Count <= 0)
        {
            IsTaskTarck = false;
            //init the room
            List<MCsv.NoToScene> EnterScenes = LSingleton<MCsv>.Instance.GetEnterDoorScenes(MBattleChoose.NPC_ID);
            // A remembered stage is kept only if its scene shares enter_id with the NPC's first
            // entry scene and the stage is still open; otherwise it is reset to 0 and chosen again
            // below.
            if (LSingleton<MBattleChoose>.Instance.CurrentStageId != 0)
            {
                if (EnterScenes.Count > 0)
                {
                    ECsvScene scene = LSingleton<MCsv>.Instance.Get<ECsvScene>(LSingleton<MBattleChoose>.Instance.SceneByStage(LSingleton<MBattleChoose>.Instance.CurrentStageId));

                    ECsvScene enterScene = LSingleton<MCsv>.Instance.Get<ECsvScene>(EnterScenes[0].Id);
                    if (scene.enter_id != enterScene.enter_id)
                    {
                        LSingleton<MBattleChoose>.Instance.CurrentStageId = 0;
                    }
                    else
                    {
                        if (!LSingleton<MBattleChoose>.Instance.CheckStageOpen(LSingleton<MBattleChoose>.Instance.CurrentStageId))
                        {
                            LSingleton<MBattleChoose>.Instance.CurrentStageId = 0;
                        }
                    }
                }
                else
                {
                    // No entry scenes while a stage is remembered: the error is logged and the
                    // refresh stops without building icons or calling DoRef.
                    LUtil.LogError("Scene enter door Error!!!!," + MBattleChoose.NPC_ID);
                    return;
                }
            }
            // Picks the Common stage of a scene whose state is not Pass, LvlLimit or Close; the
            // loop does not break, so the last such scene wins. With scenes A (Pass), B (Open), C
            // (Open), C is chosen.
            if (LSingleton<MBattleChoose>.Instance.CurrentStageId == 0)
            {
                foreach (MCsv.NoToScene senceNo in EnterScenes)
                {
                    Dictionary<EStageDegree, uint> stages = LSingleton<MCsv>.Instance.GetSceneInstance(senceNo.Id);
                    MBattleChoose.StageInfo stageInfo = LSingleton<MBattleChoose>.Instance.GetStageInfo(stages[EStageDegree.Common]);
                    if (stageInfo.state != ELevelState.Pass && stageInfo.state != ELevelState.LvlLimit && stageInfo.state != ELevelState.Close)
                    {
                        LSingleton<MBattleChoose>.Instance.CurrentStageId = stages[EStageDegree.Common];
                    }
                }
            }
            // Every scene passed or blocked: falls back to the Common stage of the first entry
            // scene.
            if (LSingleton<MBattleChoose>.Instance.CurrentStageId == 0)
            {

                LSingleton<MBattleChoose>.Instance.CurrentStageId = LSingleton<MBattleChoose>.Instance.StageByScene(
                        EnterScenes[0].Id, EStageDegree.Common);
            }
            // The icons are created under IconPanel, with the scene of the current stage marked as
            // the chosen one.
            refTargets.iconChoose = LSingleton<UIBattleIconChoose>.Instance.CreateIcon(refTargets.IconPanel,
                EnterScenes, LSingleton<MBattleChoose>.Instance.SceneByStage(LSingleton<MBattleChoose>.Instance.CurrentStageId));

            refTargets.Label_Title.text = LSingleton<MBattleChoose>.Instance.NpcTitle();

            // Every stage of every scene counts 3 possible stars and adds its achieved target
            // count; two scenes with two stages each whose targets have lengths 3, 1, 0, 0 give
            // "4/12".
            int starNum = 0;
            int allStarNum = 0;
            foreach (KeyValuePair<uint, UIBattleIconChoose.OneItem> item in refTargets.iconChoose)
            {
                Dictionary<EStageDegree, uint> tempStages = LSingleton<MBattleChoose>.Instance.StageByScene(item.Key);
                foreach (KeyValuePair<EStageDegree, uint> stagekv in tempStages)
                {
                    MBattleChoose.StageInfo tempStageInfo = LSingleton<MBattleChoose>.Instance.GetStageInfo(stagekv.Value);
                    allStarNum += 3;
                    starNum += tempStageInfo.target.Length;
                }
            }


            // The star-total button is made here because it is built only once with the icons; its
            // collider center is moved to match the sprite's new position.
            refTargets.AllStarCountStar = FUI.OneSpriteButtonWidthId(Center, 3068, null);
            refTargets.AllStarCountStar.BackSprite.transform.localPosition = new Vector3(-577, 260, -100);
            refTargets.AllStarCountStar.BoxCollider.center = new Vector3(-547, 260, -100); ;
            refTargets.AllStarCountStar.BoxCollider.size = new Vector3(100, 60,0);
            refTargets.Label_StarNum = new FUILabel(Center, starNum + "/" + allStarNum, NumlabelFontId, new FVector2(-551, 260), UIWidget.Pivot.Center);

            //add section reward
            if (LSingleton<MTask>.Instance.FuncIsOpen(EFunction.TaskSection))
            {
                if (UITask.CheckSectionReward(MBattleChoose.NPC_ID))
                {
                    m_SectionRewardFx = AssetManager<FxManager>.Instance.ReqEasySpawn(
                         74, Vector3.back, Vector3.zero, refTargets.AllStarCountStar.BackSprite.transform);
                }

                refTargets.AllStarCountStar.AddEvent(FEventType.OnClick, OnClickAllStar, null);
            }
        }
        // Runs on every refresh that got past the network check, including ones after the icons
        // are built.
        LSingleton<UIBattleIconChoose>.Instance.DoRef();
    }

    /// <summary>
    /// Closes this window first, then sets InitOpenType before CreateUI so the task window opens on
    /// its Section tab.
    /// </summary>
    private void OnClickAllStar(object obj, object args, object backargs)
    {
        DestoryUI();

        UISingleton<UITask>.Instance.InitOpenType = UITask.TableType.Section;
        UISingleton<UITask>.Instance.CreateUI();
    }

    /// <summary>
    /// Always dismisses the loading overlay, even when refTargets is null. Every icon is repainted
    /// for the current degree, and only the icon whose key equals sceneId also drives the detail
    /// panel.
    /// </summary>
    public void DoRefIconInfo(uint sceneId)
    {
        LSingleton<UIMomentLoad>.Instance.DestoryUI();
        if (refTargets == null)
        {
            return;
        }
        // The degree of the current stage is applied to every scene, and scenes lacking it fall
        // back below.
        EStageDegree currenthandDegree = LSingleton<MBattleChoose>.Instance.StageDegreeByStage(LSingleton<MBattleChoose>.Instance.CurrentStageId);

        foreach (KeyValuePair<uint, UIBattleIconChoose.OneItem> Item in refTargets.iconChoose)
        {

           Dictionary<EStageDegree, uint> tempStages = LSingleton<MBattleChoose>.Instance.StageByScene(Item.Key);
            EStageDegree useStageType = currenthandDegree;            
            // Steps the degree's integer value down until the scene has it. If value 0 is also
            // missing, this logs an error and returns, leaving the remaining icons and the detail
            // panel as they were.
            while (!tempStages.ContainsKey(useStageType))
            {
                if ((int)useStageType <= 0)
                {
                    LUtil.LogError("EStageDegree Error!!!" + Item.Key);
                    return;
                }
                useStageType = (EStageDegree)((int)useStageType - 1);
            }
            uint stageId = LSingleton<MBattleChoose>.Instance.StageByScene(Item.Key, useStageType);

            MBattleChoose.StageInfo stageInfo = LSingleton<MBattleChoose>.Instance.GetStageInfo(stageId);
            ECsvInstance eCsvInstance = LSingleton<MCsv>.Instance.Get<ECsvInstance>(stageId);
            // The icon's middle sprite shows the degree of the stage actually used after the
            // fallback.
            switch (eCsvInstance.degree)
            {
                case EStageDegree.Common:
                    Item.Value.button.MiddleSprite.IconId = 4002;
                    break;
                case EStageDegree.Elite:
                    Item.Value.button.MiddleSprite.IconId = 4003;
                    break;
                case EStageDegree.Hard:
                    Item.Value.button.MiddleSprite.IconId = 4004;
                    break;
            }
            // Lights one icon star per achieved target; a target list of length 2 sets star1 and
            // star2 to 3068 and star3 to 3069.
            int star = stageInfo.target.Length;
            if (star >= 1)
            {
                Item.Value.star1.IconId = 3068;
            }
            else
            {
                Item.Value.star1.IconId = 3069;
            }
            if (star >= 2)
            {
                Item.Value.star2.IconId = 3068;
            }
            else
            {
                Item.Value.star2.IconId = 3069;
            }
            if (star >= 3)
            {
                Item.Value.star3.IconId = 3068;
            }
            else
            {
                Item.Value.star3.IconId = 3069;
            }
            // The front sprite is shown on icons whose stage CheckStageOpen reports as not open.
            if (!LSingleton<MBattleChoose>.Instance.CheckStageOpen(stageId))
            {
                Item.Value.button.FrontSprite.Active = true;
            }
            else
            {
                Item.Value.button.FrontSprite.Active = false;
            }
            // Level-limited stages show the limit text plus the required level on the icon.
            if (stageInfo.state == ELevelState.LvlLimit)
            {
                Item.Value.button.Label.text = LSingleton<MCsv>.Instance.Str("stage_lvl_limit") + stageInfo.lvlLimit;
            }
            // CurrentStageId follows the fallback degree, so for this scene it always points to a
            // stage that exists.
            if (Item.Key == sceneId)
            {
                LSingleton<MBattleChoose>.Instance.CurrentStageId = stageId;

                Dictionary<uint, int> dropItems = LSingleton<MBattleChoose>.Instance.CurrentStageDropList();

                ECsvScene eScene = LSingleton<MCsv>.Instance.Get<ECsvScene>(sceneId);

                // For example, the fourth scene of ten shows "4/10".
                refTargets.Label_CurrentChooseCnt.text = eScene.stage_no + "/" + refTargets.iconChoose.Count;
               
                // The selected degree's tab gets its MiddleSprite. On Common, Hard and Elite tabs
                // appear only if the scene has those stages; on Hard, only the Elite tab is
                // checked; on Elite, only the sprites change.
                switch (useStageType)
                {
                    case EStageDegree.Common:
                        refTargets.Button_Hard1.MiddleSprite.Active = true;
                        if (tempStages.ContainsKey(EStageDegree.Hard))
                        {
                            refTargets.Button_Hard2.Active = true;
                            refTargets.Button_Hard2.MiddleSprite.Active = false;
                        }
                        else
                        {
                            refTargets.Button_Hard2.Active = false;
                        }
                        if (tempStages.ContainsKey(EStageDegree.Elite))
                        {
                            refTargets.Button_Hard3.Active = true;
                            refTargets.Button_Hard3.MiddleSprite.Active = false;
                        }
                        else
                        {
                            refTargets.Button_Hard3.Active = false;
                        }
                        break;
                    case EStageDegree.Hard:
                        refTargets.Button_Hard1.MiddleSprite.Active = false;
                        refTargets.Button_Hard2.MiddleSprite.Active = true;
                        if (tempStages.ContainsKey(EStageDegree.Elite))
                        {
                            refTargets.Button_Hard3.Active = true;
                            refTargets.Button_Hard3.MiddleSprite.Active = false;
                        }
                        else
                        {
                            refTargets.Button_Hard3.Active = false;
                        }
                        break;
                    case EStageDegree.Elite:
                        refTargets.Button_Hard1.MiddleSprite.Active = false;
                        refTargets.Button_Hard2.MiddleSprite.Active = false;
                        refTargets.Button_Hard3.MiddleSprite.Active = true;
                        break;
                    default:
                        break;
                }
                // An optional VIP drop row found by vip_drop becomes a single-entry item-to-count
                // map for the reward list; when no row is found, vipItems stays null.
                ECsvVipDrop vipdrop;
                LSingleton<MCsv>.Instance.TryGetValue<ECsvVipDrop>((uint)eCsvInstance.vip_drop, out vipdrop);
                Dictionary<uint, int> vipItems = null;
                if (vipdrop != null)
                {
                    uint itemid = vipdrop.item;
                    uint itemnum = vipdrop.num;
                    vipItems = new Dictionary<uint, int>();
                    vipItems[itemid] = (int)itemnum;
                }
                // The previous reward list is destroyed at once before building a new one, so
                // lists from earlier selections do not pile up in the scroll.
                if (refTargets.ItemDropBase != null)
                {
                    GameObject.DestroyImmediate(refTargets.ItemDropBase);
                }

                // A reward list is built only when there are normal drops or a VIP drop.
                if (dropItems.Count > 0 || vipItems != null)
                {
                    refTargets.ItemDropBase = LSingleton<UIBattleRefReward>.Instance.CreateRewardList(refTargets.Scroll_Item.GameObj, dropItems, Vector3.zero, 10, vipItems);
                    refTargets.Scroll_Item.AddObject(refTargets.ItemDropBase);
                }

                // Stages without a limit show no count and lose the buy button; limited stages
                // show remaining/max in white and get a new buy button.
                if (stageInfo.maxCount <= 0)
                {
                    refTargets.Label_BattleCnt.text = "";
                    if (btnEliteBuy != null) btnEliteBuy.Destroy();
                }
                else
                {
                    refTargets.Label_BattleCnt.text = LSingleton<MCsv>.Instance.Str("ChallengeCount")+ " " +
                     LSingleton<MCsv>.Instance.Str("colon") + " [ffffff]" + (stageInfo.maxCount - stageInfo.count) + "/" + stageInfo.maxCount + "[-]";
                    if (btnEliteBuy != null) btnEliteBuy.Destroy();
                    // Each two-digit number in the count moves the buy button 11 units right:
                    // maxCount 10 with count 2 gives remaining 8, so x = 288, and count 0 gives x
                    // = 299.
                    var padding = 0;
                    if(stageInfo.maxCount >= 10)
                    {
                        padding = padding + 11;
                    }
                    if(((stageInfo.maxCount - stageInfo.count) >= 10)){
                        padding = padding + 11;
                    }
                     btnEliteBuy = FUI.OneSpriteButtonWidthId(Center, 1054, new FVector4(0, 0, 277 + padding, -209));
                    // The StageInfo of this selection is bound as the button's argument and read
                    // by OnPressEliteBuy.
                    btnEliteBuy.AddEvent(FEventType.OnPress, OnPressEliteBuy, stageInfo);
                }

                // Fills up to three target texts from the stage row and blanks the rest; a row
                // with one target shows only Label_Target1.
                uint len = (uint)eCsvInstance.target.Length;
                if (len >= 1)
                {
                    refTargets.Label_Target1.text = eCsvInstance.target[0];
                }
                else
                {
                    refTargets.Label_Target1.text = "";
                }
                if (len >= 2)
                {
                    refTargets.Label_Target2.text = eCsvInstance.target[1];
                }
                else
                {
                    refTargets.Label_Target2.text = "";
                }
                if (len >= 3)
                {
                    refTargets.Label_Target3.text = eCsvInstance.target[2];
                }
                else
                {
                    refTargets.Label_Target3.text = "";
                }
                // All three stars are reset here; only the Pass case below sets any of them to
                // 3068.
                refTargets.Sprite_Star1.IconId = 3069;
                refTargets.Sprite_Star2.IconId = 3069;
                refTargets.Sprite_Star3.IconId = 3069;
                refTargets.Button_Battle.Active = true;
                // Close and LvlLimit show a greyed battle button with its collider off; Open
                // enables battle but hides Hook; Pass enables battle, and Hook appears only with
                // three stars.
                switch (stageInfo.state)
                {
                    case ELevelState.Close:
                        refTargets.Button_Battle.BottomSprite.IconId = 3075;
                        refTargets.Button_Battle.BoxCollider.enabled = false;
                        refTargets.Button_Battle.Label.Alpha = 0.6f;
                        refTargets.Button_Hook.Active = false;
                        refTargets.Label_LimitHook.Active = true;
                        refTargets.Label_Vip3Tip.Active = false;
                        break;
                    case ELevelState.LvlLimit:
                        refTargets.Button_Battle.BottomSprite.IconId = 3075;
                        refTargets.Button_Battle.BoxCollider.enabled = false;
                        refTargets.Button_Battle.Label.Alpha = 0.6f;
                        refTargets.Button_Hook.Active = false;
                        refTargets.Label_LimitHook.Active = true;
                        refTargets.Label_Vip3Tip.Active = false;
                        break;
                    case ELevelState.Open:
                        refTargets.Button_Battle.BottomSprite.IconId = 3072;
                        refTargets.Button_Battle.BoxCollider.enabled = true;
                        refTargets.Button_Battle.Label.Alpha = 1f;
                        refTargets.Button_Hook.Active = false;
                        refTargets.Label_LimitHook.Active = true;
                        refTargets.Label_Vip3Tip.Active = false;
                        break;
                    case ELevelState.Pass:
                        refTargets.Button_Battle.BottomSprite.IconId = 3072;
                        refTargets.Button_Battle.BoxCollider.enabled = true;
                        refTargets.Button_Battle.Label.Alpha = 1f;
                        if (star >= 3)
                        {
                            refTargets.Button_Hook.Active = true;
                            refTargets.Label_LimitHook.Active = false;
                            // Hook's sprite is 3072 when the VIP condition holds and 3075 with the
                            // tip otherwise; the press handler checks the same condition.
                            if (LSingleton<MVip>.Instance.mLv >= 0 || IsMustCanLiLian)
                            {
                                refTargets.Button_Hook.BottomSprite.IconId = 3072;
                                refTargets.Label_Vip3Tip.Active = false;
                            }
                            else
                            {
                                refTargets.Button_Hook.BottomSprite.IconId = 3075;
                                refTargets.Label_Vip3Tip.Active = true;
                            }
                            refTargets.Sprite_Star1.IconId = 3068;
                            refTargets.Sprite_Star2.IconId = 3068;
                            refTargets.Sprite_Star3.IconId = 3068;
                        }
                        else
                        {
                            refTargets.Button_Hook.Active = false;
                            refTargets.Label_LimitHook.Active = true;
                            refTargets.Label_Vip3Tip.Active = false;
                            // The target values are indexes 0 to 2 of achieved targets; targets
                            // [0, 2] light star1 and star3, and any other value is logged as an
                            // error.
                            foreach (int t in stageInfo.target)
                            {
                                switch (t)
                                {
                                    case 0:
                                        refTargets.Sprite_Star1.IconId = 3068;
                                        break;
                                    case 1:
                                        refTargets.Sprite_Star2.IconId = 3068;
                                        break;
                                    case 2:
                                        refTargets.Sprite_Star3.IconId = 3068;
                                        break;
                                    default:
                                        LUtil.LogError("Error stageInfo.target " + t);
                                        break;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }

                // Recommended force and EP cost are read by field name from the stage row.
                refTargets.FontSprite_Combat.Content = eCsvInstance["recommand_force"].ToString();
                refTargets.Label_UseEpCnt.text = eCsvInstance["ep"].ToString();

                //通关奖励
                ECsvItemEffect effect = LSingleton<MCsv>.Instance.Get<ECsvItemEffect>((uint)eCsvInstance.pass_reward);
                // Gold and exp come from index 1 of the pass-reward effect's arrays.
                uint goldNum = effect.gold[1];
                // The VIP bonus is ceil(gold × (rate − 1)): 7 gold with rate 1.5 gives ceil(3.5) =
                // 4, shown as "7 (VIP +4)" in the VIP color.
                bool hasGoldVip = LSingleton<CVip>.Instance.Validate(MVip.VIP_PRIVILEGE.STAGE_GOLD_RATE);
                if (hasGoldVip)
                {
                    float rate = LSingleton<CVip>.Instance.GetRate(MVip.VIP_PRIVILEGE.STAGE_GOLD_RATE);
                    int plus = Mathf.CeilToInt((float)goldNum * (rate - 1));
                   
                    refTargets.Label_RewardGold.text = goldNum.ToString() + VipAddARG + " (VIP +" + plus + ")[-]";
                }
                else
                {

                    refTargets.Label_RewardGold.text = goldNum.ToString();
                }
                
                
                // Exp uses the same bonus formula with the STATE_EXP_RATE privilege.
                uint expNum = effect.exp[1];
                bool hasExpVip = LSingleton<CVip>.Instance.Validate(MVip.VIP_PRIVILEGE.STATE_EXP_RATE);
                if (hasExpVip)
                {
                    float rate = LSingleton<CVip>.Instance.GetRate(MVip.VIP_PRIVILEGE.STATE_EXP_RATE);
                    int plus = Mathf.CeilToInt((float)expNum * (rate - 1));
                    
                    refTargets.Label_RewardExp.text = expNum.ToString() + VipAddARG  + " (VIP +" + plus + ")[-]";
                }
                else
                {
                    refTargets.Label_RewardExp.text = expNum.ToString();
                }
            }
        }
    }
    

    /// <summary>
    /// Returns the fixed value 12 to the base class as this window's tween value.
    /// </summary>
    protected override uint OnActiveTween()
    {
        return 12;
    }



    /// <summary>
    /// Buy button handler: when purchases remain, it opens the same confirm window as the battle
    /// path with the stage id as argument; otherwise it shows the eliteBuyMax message box.
    /// </summary>
    private void OnPressEliteBuy(object obj, object arg, object backargs)
    {
        MBattleChoose.StageInfo stage = (MBattleChoose.StageInfo)arg;
        // For example, buyEliteCountMax 3 with buyEliteCount 3 gives 0, so the max message is
        // shown.
        int canBuyCnt = stage.buyEliteCountMax - stage.buyEliteCount;
        if (canBuyCnt > 0)
        {

            string comfirm = LSingleton<MCsv>.Instance.Str("eliteBuy1", LSingleton<MCsv>.Instance.Cost(10018u).ToString(),
                LSingleton<MCsv>.Instance.Cost(10019u).ToString(),
                canBuyCnt.ToString(),
                stage.buyEliteCountMax.ToString()
                );
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow((string)comfirm, OnEliteBuyReq, stage.id);
        }
        else
        {
            ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("eliteBuyMax"), null, null);
        }
    }

    /// <summary>
    /// Runs only when backargs is true. It checks diamonds against the cost for 10018, the same
    /// cost shown in the confirm text, then requests the purchase for the stage id passed in arg.
    /// </summary>
    private void OnEliteBuyReq(object obj, object arg, object backargs)
    {
        if (!(bool)backargs) return;

        uint id = (uint)arg;
        int cost = LSingleton<MCsv>.Instance.Cost(10018u);

        // The request is sent only when the diamond check passes; otherwise the not-enough-diamond
        // message is shown and nothing is sent.
        if (SCommon.MoneyCostEnough(SCommon.Money.diamond, cost))
        {
            LSingleton<CRole>.Instance.ReqBuyElite(id);
        }
        else
        {
            ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("eliteBuyDiamondNotEnough"), null, null);
        }
    }
}
