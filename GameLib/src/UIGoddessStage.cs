/*
 * Builds and drives one page of the goddess window. It has a scrolling list with one button per
 * goddess CSV row on the left, a model panel in the middle and an info panel on the right. The
 * constructor creates every widget once. SelectGoddess then fills the panels from the goddess
 * runtime state and the stage CSV rows. For an inactive goddess it shows the gift section; for an
 * active one it shows the ML section or the wish section, depending on stars and stage. Button
 * handlers read mISelectedGoddess, mCsvCurStage and mCsvCurGoddess as the last SelectGoddess call
 * left them, so a goddess has to be selected before those buttons do anything useful.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDATO;

public class UIGoddessStage : UIGoddessPageBase
{
    /// <summary>
    /// Id of the goddess last passed to SelectGoddess, 0 until the first selection. Every request
    /// sent from the handlers uses it.
    /// </summary>
    private uint mISelectedGoddess = 0;
    /// <summary>
    /// List buttons keyed by goddess CSV id, filled in CreateList. SelectGoddess indexes this
    /// directly, so any id it receives must be one of these keys, or the indexer throws.
    /// </summary>
    private Dictionary<uint, FUIButton> mBtnGoddesses = new Dictionary<uint, FUIButton>();

    /// <summary>
    /// Highlight sprite that is reparented onto whichever list button is selected; hidden until the
    /// first selection.
    /// </summary>
    private FUISprite mSprSelection;
    
    /// <summary>
    /// Current model sprite; SelectGoddess destroys it and builds a new one on every call.
    /// </summary>
    private FUISprite mSprModel;
    private FUILabel mLbModelName;
    private FUILabel mLbModelState;
    private FUIButton mBtnModelAttr;
    private GameObject mObjModel;

    /// <summary>
    /// Handle to the last effect spawned by ShowUpstageFX; each call replaces it.
    /// </summary>
    private AssetHandler mStageUpFx;

    private FUISprite mSprInfoStage;
    private FUILabel mLbInfoStage;
    private FUILabel mLbInfoName;
    private UIFontSprite mFSInfoForce;
    /// <summary>
    /// Ten star sprites; SelectGoddess sets each to icon 3068 or 3069 by comparing its index with
    /// the star count.
    /// </summary>
    private FUISprite[] mSprInfoStar = new FUISprite[10];
    /// <summary>
    /// Two attribute rows, paired by index with mLbInfoAttrVal, one row for each non-zero key
    /// column of the stage row.
    /// </summary>
    private FUILabel[] mLbInfoAttrKey;
    private FUILabel[] mLbInfoAttrVal;
    /// <summary>
    /// Stage row for the selected goddess's current stage. It is set only when an active goddess is
    /// selected, and the wish handlers read it.
    /// </summary>
    private ECsvGoddessStage mCsvCurStage = null;
    /// <summary>
    /// Goddess row cached only when an inactive goddess is selected; the gift handlers and
    /// OnCheck10Gift read it. Selecting an active goddess leaves the earlier value in place.
    /// </summary>
    private ECsvGoddess mCsvCurGoddess = null;

    private FUIButton mBtnInfoHeart;
    private FUIButton mBtnInfoGift;
    private FUILabel mLbInfoFriend;
    private FUILabel mLbInfoGiftTip;
    /// <summary>
    /// Third divider line, shown for active goddesses and hidden in gift mode.
    /// </summary>
    private FUISprite mSprInfoThrid5008;
    /// <summary>
    /// One checkbox serves two modes. In gift mode it offers ten gifts at once; in ML mode it
    /// offers a multi-count ML request. Its label text is rebuilt on each selection.
    /// </summary>
    private FUICheckBox mCbInfo10FullHeart;
    private GameObject mObjInfoML;
    private GameObject mObjInfoGift;
    private GameObject mObjInfoWish;

    private FUILabel mLbInfoCredit;
    private FUISprite mSprInfoMlValue;
    private FUIButton mBtnInfoML;
    private FUILabel mLbInfoMlValue;

    private FUIButton mBtnInfoWishItem;
    private FUIButton mBtnInfoWish;
    private FUILabel mLbInfoWishCost;
    private FUISprite mSprInfoWish;
    private FUILabel mLbInfoWishValue;

    private List<SoulProtocol.GoddessSingleMsg> mListUpgrade = new List<SoulProtocol.GoddessSingleMsg>();

    public UIGoddessStage(UIGoddess.EN_PAGE page, GameObject WindowParent)
        :base(page, WindowParent)
    {
        mListUpgrade = new List<SoulProtocol.GoddessSingleMsg>();
        // All widgets are built here, before Refresh or SelectGoddess can touch them, because both
        // methods dereference the fields without checks.
        CreateUI();
    }

    private void CreateUI()
    {
        CreateList();
        CreateModel();
        CreateInfo();
    }

    private void CreateList()
    {
        GameObject LeftList = FUITool.AddEmptyObject(WindowParent, "list");
        LeftList.transform.localPosition = new Vector3(-437, -40, 0);

        FUI.SpriteWithId(LeftList, 5004, UIWidget.Pivot.Left, new FVector4(335, 570, 0, 0));
        
        FUIScrollGroup GoddesslistSG = new FUIScrollGroup(LeftList, new Vector2(0, 42), new Vector4(0, -6.49f, 320, 470), new Vector2(1, 10), FUIScrollGroup.STYLE.VERTICLE);
        mBtnGoddesses = new Dictionary<uint, FUIButton>();
        {
            int n = 0;
            // Walks every goddess CSV row in dictionary order; n is the row's position in the
            // list.
            Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvGoddess>();
            foreach (KeyValuePair<uint, ECsvBase> item in dict)
            {
                ECsvGoddess csv = item.Value as ECsvGoddess;
        
                FUIButton button = new FUIButton(GoddesslistSG.GameObj, 10041, csv.icon, csv.name, 10102315);
                // Each button sits 100 units below the previous one: n = 0 at y 185, n = 2 at y
                // -15.
                button.SetVector2Pos(-10, 185-100*n);
                // The CSV key is registered as the click argument, and OnSelectGoddess unboxes it
                // back to uint.
                button.AddEvent(FEventType.OnClick, OnSelectGoddess, item.Key);
                button.Label.SetVector2Pos(40, 0);
                button.TopSprite.SetVector2Pos(-80, 0);
                button.TopSprite.LocalScal = new Vector3(70, 70);
                mBtnGoddesses[item.Key] = button;

                GoddesslistSG.AddObject(button.GameObj);
                n++;
            }
        }

        // Created hidden; the first SelectGoddess call shows it and moves it onto a button.
        mSprSelection = FUI.SpriteWithId(LeftList, 10042, UIWidget.Pivot.Left, new FVector4(278, 86, 0, 0));
        mSprSelection.Active = false;
    }

    private void CreateModel()
    {
        mObjModel = FUITool.AddEmptyObject(WindowParent, "model");
        mObjModel.transform.localPosition = new Vector3(-6.5f, -40, 0);

        // Stays disabled until a SelectGoddess call finds that at least one goddess is active.
        mBtnModelAttr = new FUIButton(WindowParent, 17019, "", -1);
        mBtnModelAttr.SetVector2Pos(-215, 200);
        mBtnModelAttr.AddEvent(FEventType.OnClick, OnAttr);
        mBtnModelAttr.Enable = false;

        FUI.SpriteWithId(mObjModel, 5004, UIWidget.Pivot.Left, new FVector4(500, 570, 0, 0));
        FUI.SpriteWithId(mObjModel, 3059, UIWidget.Pivot.Left, new FVector4(350, 56, 0, 250));
        mLbModelName = FUI.Label(mObjModel, "", 11101415, UIWidget.Pivot.Left, new FVector2(-13, 250));
        // Positioned later by SelectGoddess, to the right of the name label.
        mLbModelState = FUI.Label(mObjModel, "", 15102015, UIWidget.Pivot.Center);
    }

    private void CreateInfo()
    {
        GameObject RightContent = FUITool.AddEmptyObject(WindowParent, "info");
        RightContent.transform.localPosition = new Vector3(430, -40, 0);

        FUI.SpriteWithId(RightContent, 5004, UIWidget.Pivot.Left, new FVector4(340, 570, 0, 0));

        // Three divider lines at y 165, 62 and -103; only the third is kept in a field so it can
        // be toggled.
        FUI.SpriteWithId(RightContent, 5008, UIWidget.Pivot.Left, new FVector4(300, 7, 0, 165));
        FUI.SpriteWithId(RightContent, 5008, UIWidget.Pivot.Left, new FVector4(300, 7, 0, 62));
        mSprInfoThrid5008 = FUI.SpriteWithId(RightContent, 5008, UIWidget.Pivot.Left, new FVector4(300, 7, 0, -103));

        mSprInfoStage = FUI.SpriteWithId(RightContent, 2091, UIWidget.Pivot.Left);
        mSprInfoStage.SetVector2Pos(-134, 243);
        mLbInfoStage = FUI.Label(RightContent, "", 11111415, UIWidget.Pivot.Left, new FVector2(-136, 236));

        // Stars are 26 units apart starting at x -95, so the tenth star sits at x 139.
        for (int i = 0; i < 10; i++)
        {
            FUISprite star = FUI.SpriteWithId(RightContent, 3069, UIWidget.Pivot.Left, new FVector4(0, 0, -95 + i * 26, 229));
            mSprInfoStar[i] = star;
        }

        FUI.SpriteWithId(RightContent, 1052, UIWidget.Pivot.Left, new FVector4(0, 0, -52, 189));
        mFSInfoForce = new UIFontSprite(RightContent, "0", EFontSpriteStyle.Hurt, EFrontSprite.None);
        mFSInfoForce.SetVector2Pos(0,189);

        mLbInfoAttrKey = new FUILabel[2];
        mLbInfoAttrVal = new FUILabel[2];
        // Attribute rows are 30 units apart: row 0 at y 142 and row 1 at y 112.
        for (int i = 0; i < 2; i++)
        {
            mLbInfoAttrKey[i] = FUI.Label(RightContent, "", 10101815, UIWidget.Pivot.Right, new FVector2(1.5f, 142-i*30));
            mLbInfoAttrVal[i] = FUI.Label(RightContent, "", 10102315, UIWidget.Pivot.Center, new FVector2(1.5f, 142 - i * 30));
        }

        // Gift section, activated only for inactive goddesses.
        mObjInfoGift = FUITool.AddEmptyObject(RightContent, "gift");

        FUI.SpriteWithId(mObjInfoGift, 15005, UIWidget.Pivot.Left, new FVector4(0, 0, 0, 6));
        // The heart button's back sprite works as a vertical fill gauge of friend value. It starts
        // empty and SelectGoddess sets the fraction.
        mBtnInfoHeart = new FUIButton(mObjInfoGift, 15003, "0/999", 15102315);
        mBtnInfoHeart.BackSprite.Type = UIBasicSprite.Type.Filled;
        mBtnInfoHeart.BackSprite.FillDirection = UISprite.FillDirection.Vertical;
        mBtnInfoHeart.BackSprite.FillAmount = 0;
        mBtnInfoHeart.Label.SetVector2Pos(30, -50);
        mBtnInfoHeart.SetVector2Pos(0, 6);

        mLbInfoFriend = FUI.Label(mObjInfoGift, LSingleton<MCsv>.Instance.Str("gd_friend"), 10101815,  UIWidget.Pivot.Left, new FVector2(-46, -44));

        mBtnInfoGift = new FUIButton(mObjInfoGift, 17020, LSingleton<MCsv>.Instance.Str("gd_gift"), 11102315);
        mBtnInfoGift.SetVector2Pos(0, -132);
        mBtnInfoGift.AddEvent(FEventType.OnClick, OnGift);

        mLbInfoGiftTip = FUI.Label(mObjInfoGift, LSingleton<MCsv>.Instance.Str("gd_gift_tip"), 15102015, UIWidget.Pivot.Left, new FVector2(0, -200));

        // ML section, hidden until SelectGoddess shows it for an active goddess below ten stars.
        mObjInfoML = FUITool.AddEmptyObject(RightContent, "ml");

        CYDATOEx.ButtonRes(SCommon.Money.credit, mObjInfoML, new Vector2(-108,7), 0.7f);

        FUI.Label(mObjInfoML,LSingleton<MCsv>.Instance.Str("Cost")+" : ", 10101815, UIWidget.Pivot.Right, new FVector2(10, 13));
        FUI.Label(mObjInfoML, LSingleton<MCsv>.Instance.Str("QualifyingCredit") + " : ", 10102315, UIWidget.Pivot.Right, new FVector2(10, -18));
 

        mLbInfoCredit = FUI.Label(mObjInfoML, "", 10102315, UIWidget.Pivot.Center, new FVector2(13, -18));

        FUI.Label(mObjInfoML, LSingleton<MCsv>.Instance.Str("gd_ml_value"), 10101815, UIWidget.Pivot.Left, new FVector2(-115, -53));
        FUI.SpriteWithId(mObjInfoML, 2073, UIWidget.Pivot.Center, new FVector4(227, 28, -78, -53));
        mSprInfoMlValue = FUI.SpriteWithId(mObjInfoML, 1014, UIWidget.Pivot.Center, new FVector4(217,19, -73, -53));
        mSprInfoMlValue.Type = UIBasicSprite.Type.Filled;
        mSprInfoMlValue.FillAmount = 0.5f;
        mSprInfoMlValue.FillDirection = UISprite.FillDirection.Horizontal;
        mLbInfoMlValue = FUI.Label(mObjInfoML, "", 10102315, UIWidget.Pivot.Left, new FVector2(38, -53));

        mBtnInfoML = new FUIButton(mObjInfoML, 17021, LSingleton<MCsv>.Instance.Str("gd_ml"), 11102315);
        mBtnInfoML.Label.SetVector2Pos(0, -26);
        mBtnInfoML.SetVector2Pos(0, -180);
        mBtnInfoML.LocalScal *= 0.75f;
        mBtnInfoML.AddEvent(FEventType.OnClick, OnML);

        mObjInfoML.SetActive(false);


        // Wish section, hidden until SelectGoddess shows it for an active goddess at ten stars
        // below stage ten.
        mObjInfoWish = FUITool.AddEmptyObject(RightContent, "wish");
        FUI.Label(mObjInfoWish, LSingleton<MCsv>.Instance.Str("Cost") + " : ", 10101815, UIWidget.Pivot.Right, new FVector2(10, 13));
        mLbInfoWishCost = FUI.Label(mObjInfoWish, "", 10102315, UIWidget.Pivot.Center, new FVector2(-53, -18));

        FUI.Label(mObjInfoWish, LSingleton<MCsv>.Instance.Str("bless"), 10101815, UIWidget.Pivot.Left, new FVector2(-115, -53));
        FUI.SpriteWithId(mObjInfoWish, 2073, UIWidget.Pivot.Center, new FVector4(227, 28, -78, -53));
        mSprInfoWish = FUI.SpriteWithId(mObjInfoWish, 1014, UIWidget.Pivot.Center, new FVector4(217, 19, -73, -53));
        mSprInfoWish.Type = UIBasicSprite.Type.Filled;
        mSprInfoWish.FillAmount = 0.5f;
        mSprInfoWish.FillDirection = UISprite.FillDirection.Horizontal;
        mLbInfoWishValue = FUI.Label(mObjInfoWish, "", 10102315, UIWidget.Pivot.Left, new FVector2(38, -53));
        FUI.Label(mObjInfoWish, LSingleton<MCsv>.Instance.Str("gd_wish_tip"), 15102015, UIWidget.Pivot.Left, new FVector2(0, -83)).MaxWidth = 300;

        mBtnInfoWish = new FUIButton(mObjInfoWish, 17021, LSingleton<MCsv>.Instance.Str("up_stage"), 11102315);
        mBtnInfoWish.Label.SetVector2Pos(0, -26);
        mBtnInfoWish.SetVector2Pos(0, -180);
        mBtnInfoWish.LocalScal *= 0.75f;
        mBtnInfoWish.AddEvent(FEventType.OnClick, OnWish);

        mObjInfoWish.SetActive(false);
        
        //using 10 check box
        mCbInfo10FullHeart = new FUICheckBox(RightContent, 3141, 3158, " ", 10102015, 5f);
        mCbInfo10FullHeart.CheckMark.LocalScal *= 0.6f;
        mCbInfo10FullHeart.Label.MaxLineCount = 2;
        mCbInfo10FullHeart.CheckBoxCom.isChecked = false;
        mCbInfo10FullHeart.SetVector2Pos(-149, -247);
        // State changes go to OnCheck10Gift, which can untick the box again in gift mode.
        mCbInfo10FullHeart.CheckBoxCom.onStateChange = OnCheck10Gift;
    }

    /// <summary>
    /// Only recolours the list buttons by active state; the right-hand panels are refreshed through
    /// SelectGoddess. It expects MGoddess to return a goddess for every listed id.
    /// </summary>
    public override void Refresh()
    {
        foreach (KeyValuePair<uint, FUIButton> item in mBtnGoddesses)
        {
            EGoddess goddess = LSingleton<MGoddess>.Instance.GetGoddess(item.Key);
            if (goddess.IsActive)
            {
                item.Value.BackSprite.Color = Color.white;
                item.Value.TopSprite.Color = Color.white;
                item.Value.Label.color = Color.white;
            }
            else
            {
                // Inactive rows get a tinted colour on both sprites and a grey label; active rows
                // get plain white.
                item.Value.BackSprite.Color = new Color(0, 1, 1);
                item.Value.TopSprite.Color = new Color(0, 1, 1);
                item.Value.Label.color = Color.grey;
            }
        }
    }

    /// <summary>
    /// Fills the model and info panels for one goddess. There are two branches: for an inactive
    /// goddess it previews the values at full stage and stars and shows the gift section; for an
    /// active goddess it shows the current stage values and the ML or wish section. Calling it
    /// again for the same id is how the page reflects new data.
    /// </summary>
    public void SelectGoddess(uint id)
    {
        mISelectedGoddess = id;

        ECsvGoddess csvGoddess = LSingleton<MCsv>.Instance.Get<ECsvGoddess>(mISelectedGoddess);

        mSprSelection.Active = true;
        // Reparenting puts the highlight under the button itself, so it scrolls along with the
        // list.
        mSprSelection.Parent = mBtnGoddesses[mISelectedGoddess].GameObj;
        mSprSelection.SetVector2Pos(10, 0);

        // The old model is destroyed first, so that only one model sprite sits under mObjModel.
        if (mSprModel !=null &&  mSprModel.transform != null)
            mSprModel.Destroy();

        mSprModel = FUI.SpriteWithId(mObjModel, csvGoddess.model);
        mSprModel.LocalScal *= 0.8f;
        mLbModelName.text = csvGoddess.name;
        // Default state text. The active branch replaces it once the stage row is found.
        mLbModelState.text = "( " + LSingleton<MCsv>.Instance.Str("vipbadge1") + " )";
        // Places the state label after the name label, shifted right by half of the name label's x
        // scale.
        mLbModelState.SetVector2Pos(mLbModelName.LocalPosition.x + mLbModelName.LocalScal.x / 2, mLbModelName.LocalPosition.y);


        EGoddess goddess = LSingleton<MGoddess>.Instance.GetGoddess(mISelectedGoddess);
        // Force is shown for active and inactive goddesses alike.
        mFSInfoForce.Content = CGoddess.GetForce(goddess).ToString();
        mSprModel.Enable = goddess.IsActive;
        if (goddess.IsActive)
        {
            mObjInfoGift.SetActive(false);
            mSprInfoThrid5008.Active = true;
            // The checkbox text is the ML count string. It is empty when the credit can pay for no
            // ML at all, and then the box is hidden.
            mCbInfo10FullHeart.text = GetMLCheckStr(this.mISelectedGoddess);
            mCbInfo10FullHeart.Active = mCbInfo10FullHeart.text == "" ? false : true;
            mCbInfo10FullHeart.SetVector2Pos(-113, -247);
            mLbInfoStage.text = LSingleton<MCsv>.Instance.Str("PartnerAdvance3", LSingleton<MCsv>.Instance.Str("num_" + goddess.Stage)+"\n ");
            // For example, with Star = 3, stars 0 to 2 get icon 3068 and stars 3 to 9 get icon
            // 3069.
            for (int i = 0; i < 10; i++)
            {
                if (i < goddess.Star)
                    mSprInfoStar[i].IconId = 3068;
                else
                    mSprInfoStar[i].IconId = 3069;
            }

            
            // Cleared first, so that a failed lookup leaves null instead of the previous goddess's
            // row.
            mCsvCurStage = null;

            uint stageId = CGoddess.MakeStageID(mISelectedGoddess, goddess.Stage);
            if (LSingleton<MCsv>.Instance.TryGetValue(stageId, out mCsvCurStage))
            {
                int n = 0;
                // Collects up to two non-zero attribute keys into consecutive rows, with n as the
                // next free row. If key_1 is 0 and key_2 is set, row 0 shows key_2.
                for (int i = 0; i < 2; i++)
                {
                    int key = 0;
                    float value = 0;
                    float star = 0;

                    if (i == 0)
                    {
                        key = mCsvCurStage.key_1;
                        value = mCsvCurStage.value_1;
                        star = mCsvCurStage.star_step_1;
                    }
                    else if (i == 1)
                    {
                        key = mCsvCurStage.key_2;
                        value = mCsvCurStage.value_2;
                        star = mCsvCurStage.star_step_2;
                    }
                    if (key == 0)
                        continue;

                    mLbInfoAttrKey[n].text = LSingleton<MCsv>.Instance.Str("gd_attr_key", LSingleton<MCsv>.Instance.Str("num_" + goddess.Stage), LSingleton<MCsv>.Instance.Str(((SCommon.Attr)key).ToString()+"ex"))+" : ";
                    // Value at the current star count is base plus step times stars, truncated;
                    // for example 100 + 5 × 4 = 120.
                    int s = (int)(value + star * goddess.Star);
                    mLbInfoAttrVal[n].text = s.ToString();
                    n++;
                }
                // Rows left unused are blanked, so that text from an earlier selection does not
                // stay on screen.
                if (n < 2)
                {
                    for (int i = n; i < 2; i++)
                    {
                        mLbInfoAttrKey[i].text = "";
                        mLbInfoAttrVal[i].text = "";
                    }
                }

                // Ten is the maximum for both stars and stage; the max state text appears only
                // when both are reached.
                bool isfullStar = goddess.Star >= 10;
                bool isfullStage = goddess.Stage >= 10;

                mLbModelState.color = isfullStar && isfullStage ? LSingleton<MFont>.Instance.GetFont(10111310).color :LSingleton<MFont>.Instance.GetFont(10102015).color ;
                mLbModelState.text = isfullStar && isfullStage ? "("+LSingleton<MCsv>.Instance.Str("gd_Max")+")"  : "(" + LSingleton<MCsv>.Instance.Str("vipbadge2") + ")";
          
                // ML section and checkbox appear only below ten stars. Ten stars below stage ten
                // shows the wish section, and full stars at full stage shows neither.
                mObjInfoML.SetActive(!isfullStar);
                mCbInfo10FullHeart.Active = !isfullStar && mCbInfo10FullHeart.text != "";
                
                if (isfullStar)
                {
                    mObjInfoWish.SetActive(!isfullStage);
                }
                else
                    mObjInfoWish.SetActive(false);

                if (mObjInfoWish.activeSelf)
                {
                    // The cost item button is rebuilt on every refresh, so the old one is
                    // destroyed first.
                    if (mBtnInfoWishItem != null && mBtnInfoWishItem.GameObj != null)
                        mBtnInfoWishItem.Destroy();

                    ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(mCsvCurStage.upstage_item);
                    mBtnInfoWishItem = CYDATOEx.ButtonItem(csvItem, mObjInfoWish, new Vector2(-108, 7), 0.75f, -1, false, 10102315);
                    // Pressing the item button hands the item id, the window and the goddess id to
                    // CTrackItem.
                    CTrackItem.TrackArg Arg = new CTrackItem.TrackArg(mCsvCurStage.upstage_item, UIGoddess.Instance, this.mISelectedGoddess);
                    mBtnInfoWishItem.AddEvent(FEventType.OnPress, LSingleton<CTrackItem>.Instance.OnTrackIitemPress, Arg);

                    int hasitemNum = LSingleton<CPackage>.Instance.GetItemNum((int)mCsvCurStage.upstage_item);
                    // Shows required/owned, for example "3/1". The text gets the colour of font
                    // 10111310 when owned is below required.
                    mLbInfoWishCost.text = csvItem.name + "(" + mCsvCurStage.upstage_item_num + "/" + hasitemNum + ")";
                    if (hasitemNum < mCsvCurStage.upstage_item_num)
                    {
                        mLbInfoWishCost.color = LSingleton<MFont>.Instance.GetFont(10111310).color;
                    }
                    else
                    {
                        mLbInfoWishCost.color = LSingleton<MFont>.Instance.GetFont(10102015).color;
                    }

                    // Wish gauge fraction: WishValue 40 against upstage_value 100 gives 0.4.
                    mSprInfoWish.FillAmount = (float)goddess.WishValue / (float)mCsvCurStage.upstage_value;
                    mLbInfoWishValue.text = goddess.WishValue + "/" + mCsvCurStage.upstage_value;
                }


                // Appends the gain to each attribute value. Below ten stars the gain is the
                // per-star steps; otherwise it is the next stage's base values, and it stays 0 if
                // that row is missing.
                if (mObjInfoML.activeSelf)
                {
                    if (!isfullStage || !isfullStar)
                    {
                        int[] skrength = new int[2];
                        if (goddess.Star < 10)
                            skrength = new int[]{ (int)mCsvCurStage.star_step_1, (int)mCsvCurStage.star_step_2 };
                        else
                        {
                            ECsvGoddessStage nextStageCsv = null;
                            uint nextSatgeId = CGoddess.MakeStageID(mISelectedGoddess, goddess.Stage + 1);
                            if (LSingleton<MCsv>.Instance.TryGetValue(nextSatgeId, out nextStageCsv))
                            {
                                skrength[0] = (int)nextStageCsv.value_1;
                                skrength[1] = (int)nextStageCsv.value_2;
                            }
                        }
            
                        for (int i = 0; i < 2; i++)
                        {
                            // A zero gain adds nothing to that row.
                            if (skrength[i] == 0)
                                continue;
                            FUILabel label = mLbInfoAttrVal[i];
                            // The gain is appended inside a markup tag: "120" becomes
                            // "120[10101010] +5[-]".
                            label.text = label.text + "[10101010]" + " +" + skrength[i] + "[-]";                   
                        }
                    }

                    // Shows cost/owned credit, red when the role's credit is below the stage cost.
                    mLbInfoCredit.text = mCsvCurStage.credit + "/" + LSingleton<MRole>.Instance.eEconomy.credit;
                    if (LSingleton<MRole>.Instance.eEconomy.credit < mCsvCurStage.credit)
                        mLbInfoCredit.color = Color.red;
                    else
                        mLbInfoCredit.color = Color.white;

                    // ML gauge is MlValue over CGoddess.GetMLValue for this goddess; for example
                    // 30 over 60 fills half.
                    mSprInfoMlValue.FillAmount = (float)goddess.MlValue / (float)CGoddess.GetMLValue(goddess);
                    mLbInfoMlValue.text = goddess.MlValue + "/" + CGoddess.GetMLValue(goddess);
                }
 
            }
            else
            {
                // When the stage row is missing, the error is logged and the info widgets keep
                // whatever an earlier selection put there.
                LUtil.LogError("not find goddess stage , id = " + CGoddess.MakeStageID(mISelectedGoddess,goddess.Stage));
            }
        }
        else
        {
            //如果没有激活
            mObjInfoGift.SetActive(true);
            // Gift mode: the checkbox is always visible and shifted back to x -149, because the
            // active branch moves it to -113.
            mObjInfoML.SetActive(false);
            mObjInfoWish.SetActive(false);
            mCbInfo10FullHeart.Active = true;
            mSprInfoThrid5008.Active = false;
            mCbInfo10FullHeart.SetVector2Pos(-149, -247);
            // Caches the goddess row that the gift handlers and OnCheck10Gift read later.
            mCsvCurGoddess = LSingleton<MCsv>.Instance.Get<ECsvGoddess>(mISelectedGoddess, false);
            // The label quotes the price of ten gifts: gift_diamond 20 gives "200".
            mCbInfo10FullHeart.text = LSingleton<MCsv>.Instance.Str("gd_10_gift", (10 * mCsvCurGoddess.gift_diamond).ToString(), "10");
            mLbModelState.text = "(" + LSingleton<MCsv>.Instance.Str("vipbadge1") + ")";
            mLbModelState.color = LSingleton<MFont>.Instance.GetFont(10102015).color;

            // The tip text includes the current GiftCount.
            mLbInfoGiftTip.text = LSingleton<MCsv>.Instance.Str("gd_gift_tip", LSingleton<MGoddess>.Instance.GiftCount.ToString());


            //根据id获取csv的技能数值
            mLbInfoStage.text = LSingleton<MCsv>.Instance.Str("PartnerAdvance3", LSingleton<MCsv>.Instance.Str("num_10") + "\n ");
            // An inactive goddess is previewed fully grown, with all ten stars lit and stage 10
            // values.
            foreach (FUISprite star in mSprInfoStar)
                star.IconId = 3068;

            ECsvGoddessStage stageOut = null;
            if (LSingleton<MCsv>.Instance.TryGetValue(CGoddess.MakeStageID(mISelectedGoddess, 10), out stageOut))//stagecsv, max
            {
                int n = 0;
                for (int i = 0; i < 2; i++)
                {
                    int key = 0;
                    float value = 0;
                    float star = 0;

                    if (i == 0)
                    {
                        key = stageOut.key_1;
                        value = stageOut.value_1;
                        star = stageOut.star_step_1;
                    }
                    else if (i == 1)
                    {
                        key = stageOut.key_2;
                        value = stageOut.value_2;
                        star = stageOut.star_step_2;
                    }
                    if (key == 0)
                        continue;

                    mLbInfoAttrKey[n].text = LSingleton<MCsv>.Instance.Str("gd_attr_key", LSingleton<MCsv>.Instance.Str("full"), LSingleton<MCsv>.Instance.Str(((SCommon.Attr)key).ToString()+"ex", null))+" : ";
                    // Full-star value is base plus step times ten; for example 100 + 5 × 10 = 150.
                    int s = (int)(value + star * 10);
                    mLbInfoAttrVal[n].text = s.ToString();
                    n++;
                }
                if (n < 2)
                {
                    for (int i = n; i < 2; i++)
                    {
                        mLbInfoAttrKey[i].text = "";
                        mLbInfoAttrVal[i].text = "";
                    }
                }

                //友情值
                string str = "";

                if (goddess != null)
                    str = goddess.FriendValue + "/" + csvGoddess.friend;
                else
                    str = "0/" + csvGoddess.friend;

                mBtnInfoHeart.Text = str;
                // Heart gauge fraction is friend value over required friend; for example 30 / 120
                // = 0.25.
                mBtnInfoHeart.BackSprite.FillAmount = (float)goddess.FriendValue / (float)csvGoddess.friend;

                // Gifting is disabled once GiftCount drops to zero or below.
                mBtnInfoGift.Enable = LSingleton<MGoddess>.Instance.GiftCount <= 0 ? false : true;
            }
            else
            {
                LUtil.LogError("goddess not find stage, id = " + CGoddess.MakeStageID(mISelectedGoddess, 10));
            }
          
        }

        // The attribute button is enabled as soon as any goddess is active, whichever goddess is
        // selected.
        mBtnModelAttr.Enable = CGoddess.IsAnyGoddessActive();
    }

    /// <summary>
    /// Spawns effect asset 85 under the window at z -317 through FxManager.
    /// </summary>
    public void ShowUpstageFX()
    {
        mStageUpFx = AssetHandler.Create(85, new Vector3(0f, 0f, -317f), Vector3.zero, WindowParent.transform, -1.0f);
        AssetManager<FxManager>.Instance.ReqSpawn (this.mStageUpFx);
    }

    /// <summary>
    /// Unboxes the CSV key that CreateList registered for this button.
    /// </summary>
    private void OnSelectGoddess(object ReceiveObj, object Arguments, object backArg)
    {
        uint id = (uint)Arguments;
        SelectGoddess(id);
    }
    
    /// <summary>
    /// If the player owns fewer stage-up items than the current stage row requires, it asks for
    /// confirmation of the diamond cost and routes the answer to OnSureDiamondWish. Otherwise it
    /// sends Wish with mode 0. It relies on mCsvCurStage from the last selection of an active
    /// goddess.
    /// </summary>
    private void OnWish(object ReceiveObj, object Arguments, object backArg)
    {
    
        EGoddess goddess = LSingleton<MGoddess>.Instance.GetGoddess(mISelectedGoddess);
        uint stageId = CGoddess.MakeStageID(goddess.ID, goddess.Stage);
        int hasitemNum = LSingleton<CPackage>.Instance.GetItemNum((int)mCsvCurStage.upstage_item);
        if (hasitemNum < mCsvCurStage.upstage_item_num)
        {
            ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(mCsvCurStage.upstage_item);
            CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("gd_wish_diamond", mCsvCurStage.upstage_cost.ToString(), csvItem.name), OnSureDiamondWish, null, null, "", "", "", NoMoreTipType.GODDESS_WISH);
        }
        else
            LSingleton<CGoddess>.Instance.Wish(mISelectedGoddess, 0);


    }

    /// <summary>
    /// Returns when the hint window passes true as backArg, or when diamonds cannot cover
    /// upstage_cost. Otherwise it sends Wish with mode 1, where OnWish uses 0.
    /// </summary>
    private void OnSureDiamondWish(object ReceiveObj, object Arguments, object backArg)
    {
        if ((bool)backArg)
            return;
        if (!SCommon.MoneyCostEnough(SCommon.Money.diamond, (int)mCsvCurStage.upstage_cost))
            return;
     
        LSingleton<CGoddess>.Instance.Wish(mISelectedGoddess, 1);
    }
    /// <summary>
    /// With the checkbox visible and ticked, it asks for confirmation of ten gifts, passing 10 as
    /// the argument that OnSure10Full reads. Otherwise it opens the single gift window for the
    /// selected goddess.
    /// </summary>
    private void OnGift(object ReceiveObj, object Arguments, object backArg)
    {
        
        //check 10 gift
        if (mCbInfo10FullHeart.Active && mCbInfo10FullHeart.CheckBoxCom.isChecked)
        {
            CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("gd_gift_10_full", 
                                                                        (10 * mCsvCurGoddess.gift_diamond).ToString(), 
                                                                        "10"), OnSure10Full, 10,null, "", "", "", NoMoreTipType.GODDESS_10_GIFT);
            return;
        }
        else
        {
            CYDATO.TipsSingleton<UIGoddessGift>.Instance.id = mISelectedGoddess;
            CYDATO.TipsSingleton<UIGoddessGift>.Instance.CreateUI();
        }
    }

    /// <summary>
    /// Cost is count times gift_diamond, for example 10 × 20 = 200 diamonds. It is checked again
    /// here before GiftBy10Full is sent.
    /// </summary>
    private void OnSure10Full(object ReceiveObj, object Arguments, object backArg)
    {
        if ((bool)backArg)
            return;
        int count = (int)Arguments;
        int cost = count * mCsvCurGoddess.gift_diamond;
        if (!SCommon.MoneyCostEnough(SCommon.Money.diamond, (int)cost))
            return;

        LSingleton<CGoddess>.Instance.GiftBy10Full(mISelectedGoddess, count);

    }

    /// <summary>
    /// Opens the attribute window; no goddess id is passed to it.
    /// </summary>
    private void OnAttr(object ReceiveObj, object Arguments, object backArg)
    {
        CYDATO.TipsSingleton<UIGoddessAttr>.Instance.CreateUI();
    }

    private void OnML(object ReceiveObj, object Arguments, object backArg)
    {
  
        // When ticked, the affordable count shown on the label is requested, which is capped at
        // 10.
        if(mCbInfo10FullHeart.Active && mCbInfo10FullHeart.CheckBoxCom.isChecked)
        {
            // The count is recomputed from the credit held at click time, so it can differ from
            // the number shown on the label if the credit changed after the last selection.
            LSingleton<CGoddess>.Instance.ML(mISelectedGoddess, GetMutilMLCount(mISelectedGoddess));
        }
        else
            LSingleton<CGoddess>.Instance.ML(mISelectedGoddess, 1);
    }

    /// <summary>
    /// Returns how many ML steps the current credit pays for at the goddess's current stage, capped
    /// at 10. For example, credit 2500 against a stage cost of 300 gives 8, and credit 5000 gives
    /// 10. Returns 0 when the goddess or its stage row is not found.
    /// </summary>
    private int GetMutilMLCount(uint id)
    {
        int count = 0;
        EGoddess goddess = null;
        if (LSingleton<MGoddess>.Instance.Goddesses.TryGetValue(id, out goddess))
        {

            uint stageId = CGoddess.MakeStageID(goddess.ID, goddess.Stage);
            ECsvGoddessStage stageCsv = null;
            if (LSingleton<MCsv>.Instance.TryGetValue(stageId, out stageCsv))
            {
                count = (int)(LSingleton<MRole>.Instance.eEconomy.credit / stageCsv.credit);
                if (count > 10)
                    count = 10;
            }
            else
            {
                LUtil.LogWarning("(goddess.getmlcount)not find stage, id =" + stageId);
            }
        }

        return count;
    }

    /// <summary>
    /// Returns an empty string when the count is 0, and SelectGoddess hides the checkbox in that
    /// case. Otherwise it returns the gd_10_ml text with the count filled in.
    /// </summary>
    private string GetMLCheckStr(uint id)
    {
        string str = "";
        int count = this.GetMutilMLCount(id);
        if (count > 0)
            str = LSingleton<MCsv>.Instance.Str("gd_10_ml", count.ToString());
        return str;

    }

    /// <summary>
    /// Checks apply only in gift mode and only when the box is ticked. It unticks the box, with a
    /// message, if fewer than ten gifts remain, and unticks it if diamonds cannot cover ten times
    /// gift_diamond. Unticking, and any change in ML mode, pass through unchecked.
    /// </summary>
    private void OnCheck10Gift(bool isCheck)
    {
        if (mObjInfoGift.activeSelf)
        {
            if (isCheck)
            {
                if (LSingleton<MGoddess>.Instance.GiftCount < 10)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("gd_GiftCountNotEnough"), true);
                    mCbInfo10FullHeart.CheckBoxCom.isChecked = false;
                    return;
                }
                int cost = this.mCsvCurGoddess.gift_diamond * 10;
                if (!SCommon.MoneyCostEnough(SCommon.Money.diamond, (int)cost))
                {
                    mCbInfo10FullHeart.CheckBoxCom.isChecked = false;
                    return;
                }
            }
        }
    }
}
