/*
 * Shows a window for renaming an existing role, with a button that asks for a generated name. Show
 * stores the role id, the name shown in the prompt and the career, then builds the window; it
 * ignores the call when the role-selection UI is destroyed or the id is not positive. The input
 * component kept in mInput is shared by OnSureName, which checks and submits the name, and
 * RefreshName, which fills in a name sent back after CreateNameOnClick. BeforeDestoryUI resets
 * every field, so each Show starts clean.
 */
using CYDATO;
using UnityEngine;

public class UIReRoleName : TipsSingleton<UIReRoleName>
{
    int mId = 0;
    string mLastName = "";
    int mCareer = 0;
    /// <summary>
    /// The name last filled in by RefreshName. Submitting exactly this name skips the ContainSheild
    /// check.
    /// </summary>
    string mNameFromServer = "";
    UIInput mInput = null;

    protected override void BeforeDestoryUI()
    {
        mId = 0;
        mLastName = "";
        mCareer = 0;
        mNameFromServer = "";
        mInput = null;
    }

    public void Show(int id, string lastName, int career)
    {
        // An invalid call leaves the existing state untouched and builds nothing.
        if (UISelectedRole.Instance.IsDestory()
            || id <= 0)
        { }
        else
        {
            mId = id;
            mLastName = lastName;
            mCareer = career;

            CreateUI();
        }
    }

    protected override void OnCreateUI()
    {
        FUI.SpriteWithId(WindowParent, 5016, UIWidget.Pivot.TopLeft, new FVector4(558, 400, 0, 0));
        FUI.Label(WindowParent, LSingleton<MCsv>.Instance.Str("change_name_tips", mLastName), 10102015, UIWidget.Pivot.Top, new FVector2(-200, 150));

        FUIInput input = new FUIInput(WindowParent, 7002, 11102315, LSingleton<MCsv>.Instance.Str("inputName"));
        input.LocalPosition = new Vector3(0, 26, 0);
        input.Label.LocalPosition = new Vector3(10, -5, 0);
        mInput = input.InputComponent;

        // The collider is shifted 37 units left and sized 313 by 79, independent of the input
        // sprite.
        BoxCollider box = input.AddCollider();
        box.center = new Vector3(-37, 0, box.center.z);
        box.size = new Vector3(313, 79);

        FUIButton createBtn = FUI.OneSpriteButtonWidthId(input.GameObj, 3064, new FVector4(0, 0, 163, 0));
        // The 0 passed as Arguments is not read by CreateNameOnClick.
        createBtn.AddEvent(FEventType.OnClick, CreateNameOnClick, 0);


        FUIButton btn = new FUIButton(WindowParent, 3072, LSingleton<MCsv>.Instance.Str("change_sure"), 11102315);
        btn.LocalPosition = new Vector3(0, -100);
        btn.AddEvent(FEventType.OnPress, OnSureName, null);
    }

    /// <summary>
    /// Acts on release (backArg false). The checks run in order and each stops at its first
    /// failure: empty name, length within SdkFunc.NameLength bounds, characters, then the shield
    /// list.
    /// </summary>
    private void OnSureName(object ReceiveObj, object Arguments, object backArg)
    {
        if (!(bool)backArg)
        {
            if (mInput != null)
            {
                string name = mInput.text;
                if (name == null || name == "")
                {
                    LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10003);
                    return;
                }
                int res = 0;
                uint[] len = SdkFunc.Instance.NameLength();
                // CheckNameLen returns 1 or -1 for a length out of bounds, each with its own error
                // box; any other result passes.
                res = LUtil.CheckNameLen(name, len[0], len[1]);
                if (res == 1)
                {
                    LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10007);
                    return;
                }
                else if (res == -1)
                {
                    LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10016);
                    return;
                }
                // CheckNameChar can change name through ref. The changed text is written back to
                // the input before the error is shown.
                if (!LUtil.CheckNameChar(ref name))
                {
                    mInput.text = name;
                    LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10008);
                    return;
                }
                if (name != mNameFromServer && LUtil.ContainSheild(name))
                {
                    LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10027);
                    return;
                }
                LSingleton<CRole>.Instance.ReName(mId, name);
            }
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)ReceiveObj).transform, (uint)FUITweenType.Scale);
        }
    }

    private void CreateNameOnClick(object ReceiveObj, object Arguments, object backArg)
    {
        FUIButton btn = ReceiveObj as FUIButton;
        FUITool.UIAnimation(btn.transform, (uint)FUITweenType.ColorRandom);
        // The generated name comes back through RefreshName, which also records it in
        // mNameFromServer.
        LSingleton<CRole>.Instance.CreateName((uint)mCareer);
    }

    public void RefreshName(string name)
    {
        // Does nothing when the window is closed, because BeforeDestoryUI clears mInput.
        if (mInput != null)
        {
            mInput.text = name;
            mNameFromServer = name;
        }
    }

}
