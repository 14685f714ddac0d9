/*
 * Runs a gift window for the goddess chosen by id. OnCreateUI looks up the player's goddess state
 * and CSV row and builds the friend label, six hearts and the gift, sure and diamond controls.
 * Refresh(heartCount) redraws the hearts and the friend preview, and while the diamond gift button
 * is active it switches out of gift mode into a mode that spends GoodMenCount or diamonds. OnGift
 * either calls CGoddess.Gift directly or first asks to confirm a diamond cost. Closing commits any
 * recorded hearts through CGoddess.SureGift.
 */
using UnityEngine;
using CYDATO;

public class UIGoddessGift : TipsSingleton<UIGoddessGift>
{
    /// <summary>
    /// Must be set before the window is created, because OnCreateUI uses it for both the state
    /// lookup and the CSV row.
    /// </summary>
    public uint id = 0;

    /// <summary>
    /// True while in gift mode. Refresh sets it false on the mode switch, OnDestoryUI restores it,
    /// and it is passed as the mode flag to CGoddess.Gift.
    /// </summary>
    bool mIsGift = true;

    private const int MAX_HEART = 6;
    private FUIButton[] mBtnHeart = new FUIButton[MAX_HEART];

    /// <summary>
    /// Holds the heart count from the last Refresh and is reset on creation. A value above zero
    /// makes OnDestoryUI call SureGift.
    /// </summary>
    private int mCurHeartCount = 0;

    /// <summary>
    /// Stays null when the player has no entry for this id, and the friend value then shows as 0.
    /// </summary>
    private EGoddess mGoddessInfo;
    private ECsvGoddess mCsvGoddess;

    private FUILabel mLbFriend;
    private FUILabel mLbGiftCount;
    private GameObject mObjDiamond;
    private GameObject mObjGoodmenDiamond;
    private FUILabel mLbGoodMenCount;
    private FUIButton mBtnGift;
    private FUIButton mBtnSure;
    private FUIButton mBtnGiftDiamond;

    protected override void OnCreateUI()
    {
        mCurHeartCount = 0;

        FUISprite block = FUI.SpriteWithId(Center, 5010);
        block.LocalScal = FUITool.GetScreenScal();
        block.Alpha = 0.5f;

        FUI.SpriteWithId(WindowParent, 5015, (UIWidget.Pivot)(0),
            new FVector4(1140f * 0.5f, 790f * 0.5f, -44f * 0.5f, -44f * 0.5f)).AddCollider();

        FUIButton close = new FUIButton(WindowParent, 3056, "");
        close.SetVector2Pos(450.0f * 0.5f, 270.0f * 0.5f);
        close.LocalScal = new Vector3(60, 60, 1);
        close.AddEvent(FEventType.OnClick, OnClose);

        mGoddessInfo = null;
        LSingleton<MGoddess>.Instance.Goddesses.TryGetValue(id, out mGoddessInfo);
        mCsvGoddess = LSingleton<MCsv>.Instance.Get<ECsvGoddess>(id);

        FUI.Label(WindowParent, LSingleton<MCsv>.Instance.Str("gd_friend") + " : ", 11101715, (UIWidget.Pivot)(5), new FVector2(-36, 90.0f));

        string strfriend = "";
        if (mGoddessInfo == null)
            strfriend = "0/" + mCsvGoddess.friend;
        else
            strfriend = mGoddessInfo.FriendValue + "/" + mCsvGoddess.friend;

        mLbFriend = FUI.Label(WindowParent, strfriend, 11102315, (UIWidget.Pivot)(4), new FVector2(-36, 90.0f));

        for (int i = 0; i < MAX_HEART; i++)
        {
            // The initial heart labels use keys "gd_6_0" through "gd_6_5". Refresh later rebuilds
            // these keys from the hearts that are still empty.
            FUIButton btn = new FUIButton(WindowParent, 12022, 15003, LSingleton<MCsv>.Instance.Str("gd_" + MAX_HEART + "_" + i), 11102015);
            btn.TopSprite.LocalScal *= 0.55f;
            btn.SetVector2Pos(-175 + 62 * i, -10.8f);
            btn.TopSprite.Active = false;
            mBtnHeart[i] = btn;
        }

        mBtnGift = new FUIButton(WindowParent, 3072, SCommon.MoneyIcon(SCommon.Money.diamond), LSingleton<MCsv>.Instance.Str("gd_gift_button"), 11102315);
        mBtnGift.LocalScal = new Vector3(160 * 1, 68 * 1);
        mBtnGift.SetVector2Pos(-127, -130);
        mBtnGift.TopSprite.Active = false;
        // The last argument reaches OnGift as its type: 0 here, and 1 on the diamond gift button.
        mBtnGift.AddEvent(FEventType.OnClick, OnGift, 0);

        // Sure takes the gift button's spot and starts hidden. Refresh shows it and moves the gift
        // button to the right when the mode switches.
        mBtnSure = new FUIButton(WindowParent, 3072, LSingleton<MCsv>.Instance.Str("sure_qr"), 11102315);
        mBtnSure.LocalScal = new Vector3(160 * 1, 68 * 1);
        mBtnSure.SetVector2Pos(-127, -130);
        mBtnSure.AddEvent(FEventType.OnClick, OnSure);
        mBtnSure.Active = false;

        mLbGiftCount = FUI.Label(WindowParent, LSingleton<MCsv>.Instance.Str("gd_gift_tip", new string[] { LSingleton<MGoddess>.Instance.GiftCount.ToString() }), 10102015, (UIWidget.Pivot)0, new FVector2(-127, -172));
        mLbGoodMenCount = FUI.Label(WindowParent, LSingleton<MCsv>.Instance.Str("gd_gift_tip", new string[] { LSingleton<MGoddess>.Instance.GoodMenCount.ToString() }), 10102015, (UIWidget.Pivot)0, new FVector2(80, -172));
        mLbGoodMenCount.Active = false;

        mObjDiamond = FUITool.AddEmptyObject(WindowParent, "diamond");
        FUI.Label(mObjDiamond, LSingleton<MCsv>.Instance.Str("gd_gift_diamond_tip"), 10102015, (UIWidget.Pivot)0, new FVector2(80, -172));
        FUI.SpriteWithId(mObjDiamond, SCommon.MoneyIcon(SCommon.Money.diamond), (UIWidget.Pivot)0, new FVector4(36, 36, 68, -80));
        FUI.Label(mObjDiamond, mCsvGoddess.gift_diamond.ToString(), 10102315, (UIWidget.Pivot)0, new FVector2(101, -80));

        mObjGoodmenDiamond = FUITool.AddEmptyObject(WindowParent, "goodmenDiamond");
        FUI.SpriteWithId(mObjGoodmenDiamond, SCommon.MoneyIcon(SCommon.Money.diamond), (UIWidget.Pivot)0, new FVector4(36, 36, 68, -80));
        FUI.Label(mObjGoodmenDiamond, mCsvGoddess.goodmen_diamond.ToString(), 10102315, (UIWidget.Pivot)0, new FVector2(101, -80));
        mObjGoodmenDiamond.SetActive(false);

        mBtnGiftDiamond = new FUIButton(mObjDiamond, 3072, LSingleton<MCsv>.Instance.Str("gd_gift_button_diamond"), 11102315);
        mBtnGiftDiamond.SetVector2Pos(80, -130);
        mBtnGiftDiamond.AddEvent(FEventType.OnClick, OnGift, 1);
    }

    public void Refresh(int heartCount)
    {
        mCurHeartCount = heartCount;
        // Re-enables the gift button that OnGift and the confirm handlers disable after sending,
        // so it stays off until the next Refresh.
        mBtnGift.Enable = true;

        if (mBtnGiftDiamond.Active)
        {
            mIsGift = false;
            mObjDiamond.SetActive(false);
            mBtnGift.SetVector2Pos(80, -130);
            mBtnSure.Active = true;
            mLbGiftCount.Active = false;
            mLbGoodMenCount.Active = true;
        }

        // The friend text previews the gain: the current value, then +CalcPoint(heartCount) in a
        // tagged segment, then the CSV maximum.
        if (mGoddessInfo == null)
            this.mLbFriend.text = "0[11101010](+" + CGoddess.CalcPoint(heartCount) + ")[-]/" + mCsvGoddess.friend;
        else
            this.mLbFriend.text = mGoddessInfo.FriendValue + "[11101010](+" + CGoddess.CalcPoint(heartCount) + ")[-]/" + mCsvGoddess.friend;

        mLbGoodMenCount.text = LSingleton<MCsv>.Instance.Str("gd_good_mem_tip", new string[] { LSingleton<MGoddess>.Instance.GoodMenCount.ToString() });

        // Filled hearts show their top sprite, and empty ones are relabelled by remaining count
        // and offset. For example, heartCount 2 gives i_temp 4 and keys gd_4_0 to gd_4_3 on hearts
        // 2 to 5.
        int i_temp = MAX_HEART - heartCount;
        for (int i = 0; i < MAX_HEART; i++)
        {
            FUIButton btn = mBtnHeart[i];

            if (i < heartCount)
            {
                btn.TopSprite.Active = true;
                btn.Label.Active = false;
            }
            else
            {
                btn.TopSprite.Active = false;
                btn.Label.Active = true;
                btn.Label.text = LSingleton<MCsv>.Instance.Str("gd_" + i_temp + "_" + (i - heartCount));
            }
        }

        // At six or more hearts the gift button stays disabled. Otherwise its text and the
        // visibility of the goodmen diamond cost depend on whether GoodMenCount has reached zero.
        if (MAX_HEART <= heartCount)
        {
            mBtnGift.Enable = false;
            mBtnGift.Text = LSingleton<MCsv>.Instance.Str("gd_full_heart");
        }
        else
        {
            if (LSingleton<MGoddess>.Instance.GoodMenCount <= 0)
            {
                mBtnGift.Text = LSingleton<MCsv>.Instance.Str("gd_good_mem_diamond");
                mObjGoodmenDiamond.SetActive(true);
            }
            else
            {
                mBtnGift.Text = LSingleton<MCsv>.Instance.Str("gd_good_mem");
                mObjGoodmenDiamond.SetActive(false);
            }
        }
    }

    void OnGift(object ReceiveObj, object Arguments, object backArg)
    {
        // Type 1 always asks to confirm the gift_diamond cost. Outside gift mode with GoodMenCount
        // at zero or below, the goodmen_diamond cost is confirmed instead. Any other case sends
        // the gift at once.
        int type = (int)Arguments;

        if (type == 1)
        {
            UIHintWindow.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("gd_gift_diamond_cost_tip", new string[] { mCsvGoddess.gift_diamond.ToString() }), OnSureDiamondGift, null, null, "", "", "", NoMoreTipType.GODDESS_GIFT, false);
        }
        else if (mIsGift == false && LSingleton<MGoddess>.Instance.GoodMenCount <= 0)
        {
            UIHintWindow.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("gd_good_mem_diamond_cost_tip", new string[] { mCsvGoddess.goodmen_diamond.ToString() }), OnSureDiamondGoodmen, null, null, "", "", "", NoMoreTipType.GODDESS_GOODMEM, false);
        }
        else
        {
            LSingleton<CGoddess>.Instance.Gift(id, mIsGift, type);
            mBtnGift.Enable = false;
        }
    }

    void OnSureDiamondGift(object ReceiveObj, object Arguments, object backArg)
    {
        // Does nothing when backArg is true or when diamonds fall short of gift_diamond. Otherwise
        // it sends type 1 in gift mode.
        if ((bool)backArg) return;

        if (false == SCommon.MoneyCostEnough(SCommon.Money.diamond, mCsvGoddess.gift_diamond))
            return;

        LSingleton<CGoddess>.Instance.Gift(id, true, 1);
        mBtnGift.Enable = false;
    }

    void OnSureDiamondGoodmen(object ReceiveObj, object Arguments, object backArg)
    {
        // Applies the same checks against goodmen_diamond, then sends type 1 with the mode flag
        // false.
        if ((bool)backArg) return;

        if (false == SCommon.MoneyCostEnough(SCommon.Money.diamond, mCsvGoddess.goodmen_diamond))
            return;

        LSingleton<CGoddess>.Instance.Gift(id, false, 1);
        mBtnGift.Enable = false;
    }

    /// <summary>
    /// Sure and close both end in OnDestoryUI, so either path commits the recorded hearts.
    /// </summary>
    void OnSure(object ReceiveObj, object Arguments, object backArg)
    {
        DestoryUI();
    }

    void OnClose(object ReceiveObj, object Arguments, object backArg)
    {
        DestoryUI();
    }

    protected override void OnDestoryUI()
    {
        base.OnDestoryUI();

        // SureGift runs only if a Refresh recorded at least one heart. mIsGift is reset so the
        // next opening starts in gift mode.
        if (mCurHeartCount > 0)
        {
            LSingleton<CGoddess>.Instance.SureGift();
        }
        mIsGift = true;
    }
}
