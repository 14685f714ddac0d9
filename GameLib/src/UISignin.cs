/*
 * Shows a daily sign-in calendar with 15 reward slots per cycle, plus a sign-in button and a
 * make-up button. OnCreateUI hides the main UI and builds the frame and both buttons. RefreshIcon
 * must run after it, since it writes to those buttons, and it rebuilds the slot icons on every
 * call. The sign-in button calls CSignin's ToSignin and a slot click calls its TrySignin.
 * OnDestoryUI shows the main UI again and clears isFromEnterScene.
 */
using System;
using CYDATO;
using UnityEngine;
using LitJson;
using Pivot = UIWidget.Pivot;

public class UISignin : UISingleton<UISignin>
{
    protected override void OnCreateUI()
    {
        MainSingleton<UIMain>.Instance.RealActive = false;
        Vector3 Size = FUITool.GetScreenScal();
        FUISprite tBackBG = FUI.SpriteWithId(WindowParent, 5010, Pivot.Left, new FVector4(Size.x, Size.y));
        tBackBG.Alpha = 0.7f;
        FUIPanel tBack = FUI.SpritePanelWidthId(WindowParent, 5009, new FVector4(918, 680));

        FUITool.AddCollider(tBack.GameObj);

        FUIButton tBtnClose = new FUIButton(Center, 3222, "", -1);
        tBtnClose.LocalPosition = new Vector3(427, 300);
        tBtnClose.AddEvent(FEventType.OnClick, OnClose, null);
        tBtnClose.BoxCollider.size = new Vector3(80f, 80f, 0f);

        FUI.SpriteWithId(WindowParent, 3091, Pivot.Left, new FVector4(50, 50, 427, 302));
        FUI.SpriteWithId(WindowParent, 5004, Pivot.BottomRight, new FVector4(640, 480, -109, 245));
        FUI.SpriteWithId(WindowParent, 5004, Pivot.BottomRight, new FVector4(165, 480, 343, 245));
        FUI.SpriteWithId(WindowParent, 5008, Pivot.Left, new FVector4(0, 0, -104, 84));
        FUI.SpriteWithId(WindowParent, 5008, Pivot.Left, new FVector4(0, 0, -104, -80));

        FUI.Label(WindowParent, MCsv.Instance.Str("signin_1"), 12102315, Pivot.Left, new FVector2(-16, 305));

        // Its text and enabled state are set by RefreshIcon.
        mBtnSignin = new FUIButton(WindowParent, 3072, ".", 12101612);
        mBtnSignin.LocalScal = new Vector3(120, 68, 1);
        mBtnSignin.AddEvent(FEventType.OnClick, OnClickSignin, null);
        mBtnSignin.SetVector2Pos(-100, -281);

        mBtnCompensation = new FUIButton(WindowParent, 3072, MCsv.Instance.Str("signin_makeup"), 12101612);
        mBtnCompensation.AddEvent(FEventType.OnClick, OnCompensation, null);
        mBtnCompensation.SetVector2Pos(343, -281);
        mBtnCompensation.LocalScal = new Vector3(158, 68, 1);
        // Starts disabled; RefreshIcon or EnableCompensation turns it on.
        mBtnCompensation.Enable = false;
    }

    private GameObject mGoIcons = null;
    public void RefreshIcon(int cycle, int dayIndex, int nextFresh, bool isGot, int compensation, bool isNeedChangeSelected = true)
    {
        // All slot icons sit under one child object, so a refresh destroys the previous set before
        // building a new one.
        if (mGoIcons != null) GameObject.DestroyImmediate(mGoIcons);
        mGoIcons = FUITool.AddEmptyObject(WindowParent, "icons");
        // nextFresh is in seconds, and the label shows whole days plus one, so 90000 seconds (one
        // day and one hour) reads as 2.
        TimeSpan span = new System.TimeSpan(TimeSpan.TicksPerSecond * nextFresh);
        FUI.Label(WindowParent, MCsv.Instance.Str("signin_2", (span.Days + 1).ToString()), 10102015, Pivot.Left, new FVector2(-9, 258));
        mBtnSignin.Text = MCsv.Instance.Str("activity_done");
        // The button stays disabled with the done text unless the loop finds today's slot
        // unclaimed.
        mBtnSignin.Enable = false;
        mBtnCompensation.Enable = compensation > 0 ? true : false;
        // Each cycle covers 15 table rows with 1-based ids, so cycle 2, slot 0 reads row 16. A row
        // missing from the table leaves its slot empty.
        uint startIndex = (uint)(cycle - 1) * 15;
        uint endIndex = 0;
        for (int i = 0; i < 15; i++)
        {
            endIndex = (uint)i + startIndex;
            ECsvSignin csvSignin = null;
            if (!MCsv.Instance.TryGetValue<ECsvSignin>((uint)(endIndex + 1), out csvSignin))
            {
                continue;
            }
            // Rewards are keyed by the role's career number as a string. The first of item, gold,
            // diamond or credit found decides the slot's button.
            JsonData jsonData = csvSignin.item[((int)(LSingleton<MRole>.Instance.eRole.career)).ToString()];
            // Slots form five columns 158 apart and rows 163 apart, starting from (-348, 182), so
            // slot 7 (column 2, row 1) lands at (-32, 19). The fifth column is pushed a further 63
            // to the right.
            Vector2 pos = new Vector2(-348 + (uint)i % 5 * 158, 182 + (uint)i / 5 * -163);
            if ((uint)i % 5 == 4)
                pos.x += 63; FUIButton btnItem = null;
            uint itemId = 0;
            if (jsonData.Contains("item"))
            {
                itemId = jsonData["item"].ToUInt32();

                btnItem = CYDATOEx.ButtonItem(itemId, mGoIcons, pos,
                    0.8f, jsonData["num"].ToInt32());
            }
            else if (jsonData.Contains("gold"))
                btnItem = CYDATOEx.ButtonRes(SCommon.Money.gold, mGoIcons, pos, 0.8f, jsonData["gold"].ToInt32());
            else if (jsonData.Contains("diamond"))
                btnItem = CYDATOEx.ButtonRes(SCommon.Money.diamond, mGoIcons, pos, 0.8f, jsonData["diamond"].ToInt32());
            else if (jsonData.Contains("credit"))
                btnItem = CYDATOEx.ButtonRes(SCommon.Money.credit, mGoIcons, pos, 0.8f, jsonData["credit"].ToInt32());

            // Slots with a nonzero vip value get sprite 2089 and a label turned 45 degrees.
            if (csvSignin.vip != 0 && btnItem != null)
            {
                FUI.SpriteWithId(btnItem.GameObj, 2089, Pivot.Left, new FVector4(70, 70, -23.7f, 23.7f));
                FUILabel vipLabel = FUI.Label(btnItem.GameObj, MCsv.Instance.Str("signin_vip", csvSignin.vip.ToString()), 10101415, Pivot.Left, new FVector2(-31f, 33));
                vipLabel.transform.localRotation = Quaternion.Euler(0, 0, 45);
            }

            if (btnItem != null)
            {
                string tString = MCsv.Instance.Str("di") + (i + 1).ToString() + MCsv.Instance.Str("tian");
                FUI.Label(btnItem.GameObj, tString, 10102315, Pivot.Left, new FVector2(0, -86));
                // Earlier days get sprite 3158. Today's slot, if not yet taken, gets effect 99 and
                // enables the sign-in button.
                if (i < dayIndex)
                    FUI.SpriteWithId(btnItem.GameObj, 3158, Pivot.Left, new FVector4(0, 0, 0, -23));
                else if (i == dayIndex && !isGot)
                {
                    AssetManager<FxManager>.Instance.ReqEasySpawn(99, new Vector3(0f, 0f, -20), Vector3.zero, btnItem.transform, null, null);
                    mBtnSignin.Text = MCsv.Instance.Str("partner_get");
                    mBtnSignin.Enable = true;
                }
                // Passes the 1-based day and the item id, which stays 0 for currency rewards.
                btnItem.AddEvent(FEventType.OnClick, OnClickItem, new uint[] { (uint)i + 1, itemId });
            }
        }
    }

    /// <summary>
    /// 开启或者关闭 补偿按钮
    /// </summary>
    public void EnableCompensation(bool enable)
    {
        // Ignored while the window is not shown.
        if (!isActive) return;
        mBtnCompensation.Enable = enable;
    }

    #region
    FUIButton mBtnSignin = null;
    FUIButton mBtnCompensation = null;

    void OnClickSignin(object ReceiveObj, object Arguments, object backArg)
    {
        // Disabled before the request is sent; only RefreshIcon enables it again.
        mBtnSignin.Enable = false;
        LSingleton<CSignin>.Instance.ToSignin();
    }

    void OnCompensation(object ReceiveObj, object Arguments, object backArg)
    {
        TipsSingleton<UICompensation>.Instance.CreateUI();
    }

    void OnClickItem(object ReceiveObj, object Arguments, object backArg)
    {
        uint[] tData = Arguments as uint[];
        uint dayIndex = tData[0];
        uint itemid = tData[1];
        // Item tips open only when TrySignin returns false and the slot holds an item.
        if (!LSingleton<CSignin>.Instance.TrySignin((int)dayIndex))
        {
            if(itemid != 0)
            {
                TipsSingleton<UIItemTips>.Instance.mItemid = itemid;
                TipsSingleton<UIItemTips>.Instance.CreateUI();
            }
        }
    }

    void OnClose(object ReceiveObj, object Arguments, object backArg)
    {
        // The flag is copied before DestoryUI, as OnDestoryUI sets isFromEnterScene to false.
        bool isFromEnter = isFromEnterScene;
        DestoryUI();
        if (isFromEnter)
        {
            LSingleton<CScene>.Instance.OnEnterCityTrriger();
        }
    }

    protected override void OnDestoryUI()
    {
        base.OnDestoryUI();
        MainSingleton<UIMain>.Instance.RealActive = true;
        isFromEnterScene = false;
    } 

    #endregion
    /// <summary>
    /// When set, closing the window also calls CScene's OnEnterCityTrriger; it is cleared on
    /// destroy.
    /// </summary>
    public bool isFromEnterScene = false;
}
