/*
 * Shows one task button over a darkened screen and freezes play until it is pressed. Show stores
 * the callback, tears down any earlier button, and stops actors, AI, role movement and finger
 * events. OnCreate then starts a dimming tween and an effect spawn in parallel, and the button
 * with its bouncing arrow appears only after both have finished. Releasing the button calls the
 * stored callback and plays a closing animation, after which OnDestory restores movement and frees
 * the effect.
 */
using System;
using UnityEngine;
using CYDATO;

public class UITaskButton : LSingleton<UITaskButton>
{
    const int arrowsIconId = 1039;
    const float darkTime = 0.8f;
    const float darkDepth = 0.8f;

    GameObject WindowParent = null;

    /// <summary>
    /// true resumes actors and AI and calls SetActiveEventToLastList. false pauses them, stops the
    /// role's movement and sets an empty finger event list.
    /// </summary>
    void SetMoveEnable(bool state)
    {
        if (state)
        {
            AssetManager<ActorManager>.Instance.SetActive(true);
            LSingleton<CAI>.Instance.PauseAll(false);

            Finger.Instance.SetActiveEventToLastList();
        }
        else
        {
            AssetManager<ActorManager>.Instance.SetActive(false);
            LSingleton<CAI>.Instance.PauseAll(true);

            LSingleton<MRole>.Instance.eRole.ctrl.StopMove(true);

            Finger.Instance.SetActiveEvent(new FINGER_EVENT[0]);
        }
    }

    GameObject showBase = null;
    TaskButtonType mButtonType = TaskButtonType.Shovel;
    CYDATO.FEventHandle mButtonPressCallBack = null;
    object mCallBackArg = null;

    public void Show(TaskButtonType type, FEventHandle pressCallBack, object arg = null)
    {
        mButtonType = type;
        mButtonPressCallBack = pressCallBack;
        mCallBackArg = arg;

        // Tearing down an earlier button resumes movement, so it must happen before the freeze
        // below.
        if (WindowParent != null) OnDestory(null, null);

        WindowParent = FUITool.AddEmptyObject(FUITool.MainBase, "task button");

        SetMoveEnable(false);

        OnCreate();
    }

    void OnCreate()
    {
        Vector3 screenSca = FUITool.GetScreenScal();
        darkIcon = FUI.SpriteWithId(WindowParent, 5010, UIWidget.Pivot.Center,
            new FVector4(screenSca.x + 10.0f, screenSca.y + 10.0f, 0, 0));

        darkIcon.Alpha = 0f;

        isDarkAndFxShow = false;

        showBase = FUITool.AddEmptyObject(WindowParent, "showBase");

        //按钮        
        FUIButton button = FUI.OneSpriteButtonWidthId(showBase, (int)mButtonType);

        button.AddEvent(FEventType.OnPress, OnPress);

        //箭头 
        FUISprite arrows = FUI.SpriteWithId(showBase, arrowsIconId, UIWidget.Pivot.Center, new FVector4(0, 0, 0, 50));
        arrows.TweenPosition(new Vector3(0, 100, 0), 0.6f, 0, null, null, UITweener.Style.PingPong);

        // Kept hidden until both the dim tween and the effect have arrived.
        showBase.SetActive(false);

        //fx   
        fxHanlder = AssetManager<FxManager>.Instance.ReqEasySpawn((uint)UIFxModelId.TaskButtonStar, Vector3.zero, Vector3.zero, WindowParent.transform, OnFxShow);

        //黑背景
        darkIcon.TweenAlpha(0.8f, 0.8f, 0, OnDark, null, UITweener.Style.Once);
    }

    void DoShowIcon()
    {
        showBase.SetActive(true);
    }

    void OnDark(UITweener tween, object arg)
    {
        // isDarkAndFxShow is a two-way latch: whichever of OnDark and OnFxShow runs first only
        // sets it, and the second shows the button. If the effect loads first, it stays hidden
        // until the dim finishes, and then OnDark shows it again.
        if (isDarkAndFxShow)
        {
            fxHanlder.GO.SetActive(true);

            DoShowIcon();
        }

        isDarkAndFxShow = true;
    }

    void OnFxShow(AssetHandler hanlder)
    {
        if (isDarkAndFxShow)
        {
            DoShowIcon();
        }
        else
        {
            hanlder.GO.SetActive(false);

            isDarkAndFxShow = true;
        }
    }

    bool isDarkAndFxShow = false;

    FUISprite darkIcon = null;
    AssetHandler fxHanlder = null;

    void OnPress(object obj, object arg, object isPress)
    {
        // Press down disables a TweenPosition on the pressed button. Release fires the callback
        // with the stored arg and the button type.
        if ((bool)isPress)
        {
            ((FUIButton)obj).GetComponent<TweenPosition>().enabled = false;
        }
        else
        {
            if (mButtonPressCallBack != null)
            {
                mButtonPressCallBack(null, mCallBackArg, mButtonType);
            }

            FUITool.UIAnimation(WindowParent.transform, (uint)eUIAnimation.eUIAnimation_24, OnDestory);

            //屏蔽输入
            ((FUIButton)(obj)).BoxCollider.enabled = false;
        }
    }

    void OnDestory(UITweener tween, object arg)
    {
        // References are cleared so a new Show starts fresh; a null WindowParent means no button
        // is open.
        SetMoveEnable(true);

        if (fxHanlder != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(fxHanlder);
            fxHanlder = null;
        }

        UnityEngine.Object.DestroyImmediate(WindowParent);
        WindowParent = null;
        showBase = null;
        darkIcon = null;
    }
}
