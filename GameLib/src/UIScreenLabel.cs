using UnityEngine;
using LitJson;
using CYDATO;

public class UIScreenLabel : UISingleton<UIScreenLabel>
{
    const float lineOffset = 10.0f;
    const int fontId = 13131513;
    const float tweenTime = 0.2f;
    const float endTweenTime = 0.8f;

    public bool isSharding = false;

    ETodoScreenLabel mScreenLabel = null;

    // 加判断怕动作中有沿OnDestoryUI函数退出的，导致回调重复
    CEffect.OnEvent mOnDone;
    public bool showOver = false;//当前界面是否已经显示完毕

    public override bool IsOpSound
    {
        get
        {
            return false;
        }
    }

    void PlayTween(GameObject obj, int index, UITweener.OnFinished onFinish = null, object arg = null)
    {
        float starttime = index * mScreenLabel.line_time / mScreenLabel.show_time;

        UITweener.BeginTweenAlpha(obj, 0.0f, 1.0f, false, onFinish, arg,
            mScreenLabel.show_time,  //specTime
            UITweener.Method.EaseOut, UITweener.Style.Once, 0,
           new Keyframe[] { new Keyframe(0, 0), new Keyframe(starttime, 0), new Keyframe(starttime + tweenTime, 1.0f), new Keyframe(endTweenTime, 1.0f), new Keyframe(1, 0) }
          );
    }

    public void Show(ETodoScreenLabel screenLabel, CEffect.OnEvent onDone = null)
    {
        // The old caption is torn down before the fields change, so its onDone receives its own
        // id.
        if (Center != null)
            DestoryUI();

        mScreenLabel = screenLabel;
        mOnDone = onDone;

        CreateUI();

        // Set after CreateUI, so UISceneName sees the flag only once this caption has started, and
        // only while its panel stands: a caption with no data is torn down within CreateUI.
        isSharding = WindowParent != null;
    }

    public void Show(JsonData param)
    {
        showOver = false;

        // Captions built from JSON report completion by setting showOver.
        ETodoScreenLabel screenLabel = new ETodoScreenLabel(param, 0);
        Show(screenLabel, new CEffect.OnEvent(OnShowOver));
    }

    void OnShowOver(int todoID)
    {
        showOver = true;
    }

    protected override void OnDestoryUI()
    {
        if (mOnDone != null && mScreenLabel != null)
        {
            mOnDone(mScreenLabel.toDoId);
        }

        isSharding = false;
    }

    protected override void OnRefresh()
    {
        base.OnRefresh();
    }

    protected override void OnCreateUI()
    {
        // With no caption data the window closes at once, and OnDestoryUI then skips onDone
        // because mScreenLabel is null.
        if (mScreenLabel == null)
        {
            DestoryUI();

            return;
        }

        ///屏蔽本窗口的拖拽
        if (mScreenLabel.can_move) Center.collider.enabled = false;

        Vector3 screenSca = FUITool.GetScreenScal();

        ///暗背景层              
        FUISprite undarControl = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, new FVector4(screenSca.x + lineOffset, screenSca.y + lineOffset, 0, 0));

        // The backdrop is lineOffset larger than the screen and starts transparent. It is passed
        // on to onDo and then onDel as the tween argument.
        undarControl.Alpha = 0;

        FUITool.UIAnimation(undarControl.transform, (uint)eUIAnimation.eUIAnimation_8, onDo, undarControl);
    }

    void onDo(UITweener tween, object arg)
    {
        //底框
        FUISprite back = FUI.SpriteWithId(Center, 3059, UIWidget.Pivot.Center, null);

        ///数字框
        GameObject numBase = FUITool.AddEmptyObject(Center, "label base");

        FUILabel[] labels = new FUILabel[mScreenLabel.line.Length];
        FVector2 pos = new FVector2(0, 0);

        int i = 0;
        for (; i < mScreenLabel.line.Length; ++i)
        {
            labels[i] = FUI.Label(numBase, mScreenLabel.line[i],
               fontId,
               UIWidget.Pivot.Top, pos);

            labels[i].Alpha = 0;

            // Lines stack downward from 0, each placed its own height plus lineOffset below the
            // previous one.
            pos.Y -= lineOffset;

            pos.Y -= labels[i].LabelScal.y;
        }

        Vector3 baseScal = FUITool.GetObjScal(numBase);

        back.LocalScal = baseScal + new Vector3(100.0f, 50.0f);

        back.Alpha = 0f;

        // Raises the block by half its height to centre it.
        numBase.transform.localPosition = new Vector3(0, baseScal.y / 2f, 0);

        // Only the frame's tween has a callback, so the frame's end, not the lines', starts the
        // exit.
        PlayTween(back.transform.gameObject, 0, onDel, arg);

        for (i = 0; i < labels.Length; ++i)
        {
            PlayTween(labels[i].Label.gameObject, i);
        }
    }

    void onDel(UITweener tween, object arg)
    {
        // arg is the backdrop sprite created in OnCreateUI.
        FUITool.UIAnimation(((FUISprite)arg).transform, (uint)eUIAnimation.eUIAnimation_9, onTweenDone, null);
    }

    void onTweenDone(UITweener tween, object arg)
    {
        DestoryUI();
    }
}
