/*
 * Plays floating tips, one at a time, that each show a currency icon, an optional sign sprite and
 * the digits of an amount. Show puts a request on showQue and starts doShow only when the queue
 * was empty before. The head item stays queued while its animation runs, so later calls simply
 * wait. When the animation ends, OnShowDone dequeues that item, runs its callback, and then shows
 * the next item or hides the tween root. The panel, icon, sign and digit sprites are built once
 * and reused across tips until Clear destroys them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using CYDATO;

public class UIExpendTips : LSingleton<UIExpendTips>
{
    public class OneItem
    {
        public ExpendType Type;
        public int Num;
        public Vector3 Pos;
        public OnExpendTipsDone OnDone;
        public OneItem(ExpendType type, int num, Vector2 pos, OnExpendTipsDone onDone)
        {
            Type = type;
            Num = num;
            // pos arrives as a Vector2, so Pos keeps only x and y and its z is 0. Any z in the
            // Vector3 passed to Show is dropped here.
            Pos = pos;
            OnDone = onDone;
        }
    }
    /// <summary>
    /// Each value is used directly as an icon id: doShow sets Icon.IconId to the cast value, and
    /// None hides the icon instead.
    /// </summary>
    public enum ExpendType : int
    {
        None = 0,
        Gold = 3022,
        Diamond = 3023,
        EP = 3090,
        Credit = 16003,    //白银货币
        Starsoul = 15004,   //将魂
        Crit = 3068,
    }
    public delegate void OnExpendTipsDone();

    private Queue<OneItem> showQue = new Queue<OneItem>();

    private GameObject baseObj = null;
    private GameObject tweenBase = null;
    private List<FUISprite> contents = new List<FUISprite>();
    private FUISprite Icon = null;
    private FUISprite Div = null;

    public void Show(ExpendType expendType, int expentNum, Vector3 showPos, OnExpendTipsDone onDone = null)
    {
        OneItem one = new OneItem(expendType, expentNum, showPos, onDone);
        showQue.Enqueue(one);
        // Count is 1 only if the queue was empty before this call. Otherwise an animation is
        // already running, and OnShowDone will reach this item later.
        if (showQue.Count == 1)
        {
            doShow();
        }
    }

    public void Clear()
    {
        showQue.Clear();
        // Resets every cached object, so the next doShow rebuilds the panel and all sprites from
        // scratch.
        if (baseObj != null)
        {
            GameObject.DestroyImmediate(baseObj);
        }
        baseObj = null;
        tweenBase = null;
        contents = new List<FUISprite>();
        Icon = null;
        Div = null;
    }
    void doShow()
    {
        // Peek rather than Dequeue: the item must stay queued during its animation so that Show
        // sees a nonzero count. OnShowDone removes it.
        OneItem one = showQue.Peek();
        if (baseObj == null)
        {
            baseObj = FUITool.GetAPanel(FUITool.PanelBase, "expend base").gameObject;
        }
        baseObj.transform.localPosition = one.Pos + new Vector3(0, 0, -1510);//动效放在要加特效面板的前方

        if (tweenBase == null)
        {
            tweenBase = FUITool.AddEmptyObject(baseObj, "tween base");
            FUI.SpriteWithId(tweenBase, 2064, UIWidget.Pivot.TopLeft, new FVector4(280, 56, 0, 0));
            Icon = FUI.SpriteWithId(tweenBase, 3022, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -70, 0));

            if (one.Type != ExpendType.None)
            {
                Icon.Active = true;
                Icon.IconId = (int)one.Type;
            }
            else
            {
                Icon.Active = false;
            }
            Div = FUI.SpriteWithId(tweenBase, 7000000, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -20, 0));
            // The sign sprite shows only for negative amounts. The digits below always show the
            // absolute value.
            Div.Active = one.Num < 0;
        }
        else
        {
            if (one.Type != ExpendType.None)
            {
                Icon.Active = true;
                Icon.IconId = (int)one.Type;
            }
            else
            {
                Icon.Active = false;
            }
            Div.Active = one.Num < 0;
            tweenBase.SetActive(true);
        }

        string str = Mathf.Abs(one.Num).ToString();
        int cnt = contents.Count;//现有的长度
        FVector2 pos;
        if (cnt <= 0)
        {
            pos = new FVector2(0, 0);
            for (int i = 0; i < str.Length; ++i)
            {
                // Convert.ToInt32 on a char returns its character code, so the digit '5' gives 53
                // and the icon id 7000053.
                int num = Convert.ToInt32(str[i]);
                contents.Add(FUISprite.Create(tweenBase, num + 7000000, pos, UIWidget.Pivot.TopLeft));
                pos.X += 20;
            }
        }
        else
        {
            int ct = cnt - 1;
            // New sprites go after the last existing one. For example, 120 creates digits at x 0,
            // 20 and 40. Showing 4567 next reuses those three and adds one at x 60. Showing 8
            // after that reuses the first and hides the other three.
            pos = new FVector2(contents[ct].LocalPosition.x + 20, 0);
            int i = 0;
            for (; i < str.Length; ++i)
            {
                int num = Convert.ToInt32(str[i]);
                if (i > ct)
                {
                    contents.Add(FUISprite.Create(tweenBase, num + 7000000, pos, UIWidget.Pivot.TopLeft));
                    pos.X += 20;
                }
                else
                {
                    if (!contents[i].Active)
                    {
                        contents[i].Active = true;
                    }
                    contents[i].IconId = num + 7000000;
                }
            }

            if (i < cnt)
            {
                for (; i < cnt; ++i)
                {
                    contents[i].Active = false;
                }
            }
        }

        FUITool.UIAnimation(tweenBase.transform, 49, OnShowDone);
    }

    void OnShowDone(UITweener tweener, object arg)
    {
        OneItem one = showQue.Dequeue();
        if (one.OnDone != null)
        {
            one.OnDone();
        }
        if (showQue.Count > 0)
        {
            doShow();
        }
        else
        {
            // Only the tween root is hidden. Its sprites stay in place for reuse by the next Show.
            tweenBase.SetActive(false);
        }
    }
}
