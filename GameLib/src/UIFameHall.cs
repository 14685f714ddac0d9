/*
 * Runs a four-tab fame hall window. Tabs 1 to 3 show paged cards of honoured players for one
 * category, each with an honor icon, name, worship count, worship button and a 3D model. Tab 4
 * shows the player's own honors in three class columns, where one honor per class can be picked
 * and saved. SelectTab only sends a request through CFameHall; the cards and the self panel are
 * built later, when the public refresh methods read the state held in MFameHall. mIndex, the
 * per-tab mPage entries, the model slots and MFameHall.mCurrentHonor are shared across these
 * steps. UIFameHallRule is a separate popup that shows the hall's rule text over a dimmed screen.
 */
using System.Collections.Generic;
using System.Text;
using SoulProtocol;
using UnityEngine;
using System;
using CYDATO;

internal class UIFameHall : UISingleton<UIFameHall>
{
    /// <summary>
    /// Marks the "no honor" choice for a class. HONOR_NONE_ID + class (1001, 1002 or 1003) stands
    /// for an empty slot in that class, and every id below this value is treated as a real honor
    /// id.
    /// </summary>
    private const uint HONOR_NONE_ID = 1000;
    /// <summary>
    /// Tab buttons keyed by tab number, 1 to 4.
    /// </summary>
    private Dictionary<int, FUIButton> mTabBtn = new Dictionary<int, FUIButton>();

    /// <summary>
    /// Current tab, from 1 to 4. Tab 4 is the self-info tab and the others are person categories.
    /// </summary>
    private int mIndex = 1;
    /// <summary>
    /// Current page per tab, indexed by tab number. Slot 0 is never used, and slots 1 to 4 are
    /// reset to 1 in OnDestoryUI.
    /// </summary>
    private int[] mPage = new int[] { -1, 1, 1, 1, 1 };
    /// <summary>
    /// One spawned model per card on the visible page, indexed by the card's position on that page.
    /// The array length caps a page at three models.
    /// </summary>
    private EActor[] mRoleInfo = new EActor[3];

    private FUIScrollGroup UI_RoleGroup = null;
    private FUILabel UI_WorshipTimesTip = null;
    private FUILabel UI_Page = null;
    private FUIButton UI_LeftPage = null;
    private FUIButton UI_RightPage = null;
    private FUILabel UI_WorshipTimes = null;

    private EActor mSelfInfo = null;
    /// <summary>
    /// Root of all tab 4 content. ClearSelfInfo destroys it as a whole.
    /// </summary>
    private GameObject UI_SelfInfo = null;
    private FUIPanel UI_HonorPic = null;
    /// <summary>
    /// Honor buttons on tab 4, keyed by honor id or by HONOR_NONE_ID + class, so SlectButton can
    /// find every button of a class.
    /// </summary>
    private Dictionary<uint, FUIButton> mHonorBtn = new Dictionary<uint, FUIButton>();
    private FUILabel UI_HonorDes = null;

    //默认打开标签
    private bool mOpenLabel = false;

    /// <summary>
    /// Builds the fixed frame: background, close and rule buttons, title, the four tab buttons, the
    /// card scroll group, the paging controls and the remaining-worship counter. It ends by
    /// selecting the current tab, which sends the first data request.
    /// </summary>
    protected override void OnCreateUI()
    {
        FUIPanel mBase = new FUIPanel(Center, "BK", 5009);
        mBase.LocalScal = new Vector3(1280, 720);

        FUIButton closeBtn = new FUIButton(Center, 3222, "", -1);
        closeBtn.LocalPosition = new Vector3(608, 319);
        closeBtn.AddEvent(FEventType.OnClick, OnClose);

        FUIButton tipBtn = new FUIButton(Center, 3060, "", -1);
        tipBtn.LocalPosition = new Vector3(-604, 319);
        tipBtn.AddEvent(FEventType.OnClick, OnShowTip);

        FUILabel title = new FUILabel(Center, LSingleton<MCsv>.Instance.Str("famehall_tip1"), 11102315,
            new FVector2(0, 322), UIWidget.Pivot.TopLeft);

        FUIPanel bk = new FUIPanel(Center, "left_bk", 5004);
        bk.LocalPosition = new Vector3(-508, 54);
        bk.LocalScal = new Vector3(190, 442);

        Vector3 temPos = new Vector3(-508, 184);
        Vector3 gap = new Vector3(0, -80);
        // Tab i gets the text key famehall_tab1 to famehall_tab4 and passes i to OnTab. The
        // buttons are stacked 80 units apart, starting at y 184.
        for (int i = 1; i < 5; i++)
        {
            StringBuilder sb = new StringBuilder("famehall_tab");
            sb.Append(i);
            FUIButton button = new FUIButton(Center, 3218, 3217, LSingleton<MCsv>.Instance.Str(sb.ToString()),
                11102315);
            button.LocalPosition = temPos;
            button.LocalScal = new Vector3(150, 70);
            button.BackSprite.Active = true;
            button.MiddleSprite.Active = true;
            button.AddEvent(FEventType.OnClick, OnTab, i);
            mTabBtn.Add(i, button);

            temPos += gap;
        }

        UI_RoleGroup = new FUIScrollGroup(Center, new Vector2(88, 45), new Vector4(0, 0, 1056, 705),
            new Vector2(3, 3), FUIScrollGroup.STYLE.HORIZONTAL, true);

        UI_Page = new FUILabel(Center, "-", 11102315, new FVector2(94, -323), UIWidget.Pivot.TopLeft);

        UI_LeftPage = new FUIButton(Center, 3062, "", -1);
        UI_LeftPage.LocalPosition = new Vector3(38, -323);
        // The page arrows stay disabled until SlectPage knows how many pages the category has.
        UI_LeftPage.Enable = false;
        UI_RightPage = new FUIButton(Center, 3063, "", -1);
        UI_RightPage.LocalPosition = new Vector3(149, -323);
        UI_RightPage.Enable = false;

        // The argument is the paging direction, -1 for back and 1 for forward.
        UI_LeftPage.AddEvent(FEventType.OnClick, OnTurnPage, -1);
        UI_RightPage.AddEvent(FEventType.OnClick, OnTurnPage, 1);

        UI_WorshipTimesTip = new FUILabel(Center, LSingleton<MCsv>.Instance.Str("famehall_worship_tip"),
            10102015, new FVector2(-251, -323), UIWidget.Pivot.TopLeft);
        // Shows how many worships are left, computed as the maximum minus the number already used.
        UI_WorshipTimes = new FUILabel(Center,
            (LSingleton<MFameHall>.Instance.mMaxWorshipTimes - LSingleton<MFameHall>.Instance.mWorshipTimes).ToString()
            , 11102315, new FVector2(-155, -323), UIWidget.Pivot.Center);

        // Set before the first request so that the first RefreshFameHallPanel after opening shows
        // a random page instead of page 1.
        mOpenLabel = true;
        SelectTab(mIndex);
    }

    /// <summary>
    /// Highlights the chosen tab (its BackSprite off, its MiddleSprite on) and resets the others.
    /// It then switches content and asks the server for that tab's data; nothing is drawn here.
    /// </summary>
    private void SelectTab(int index)
    {
        mIndex = index;
        foreach (var one in mTabBtn)
        {
            if (one.Key == mIndex)
            {
                one.Value.BackSprite.Active = false;
                one.Value.MiddleSprite.Active = true;
            }
            else
            {
                one.Value.BackSprite.Active = true;
                one.Value.MiddleSprite.Active = false;
            }
        }

        // Tab 4 removes the cards and models and hides the paging and worship widgets before it
        // asks for the player's own honor info.
        if (index == 4)
        {
            ClearRoleModel();
            UI_RoleGroup.Clear();

            UI_WorshipTimesTip.Active = false;
            UI_Page.Active = false;
            UI_LeftPage.Active = false;
            UI_RightPage.Active = false;
            UI_WorshipTimes.Active = false;
            LSingleton<CFameHall>.Instance.GetFameHallSelfInfo();
        }
        else
        {
            // Person tabs drop the self panel and its model before they request the category list
            // for mIndex.
            ClearSelfInfo();

            UI_WorshipTimesTip.Active = true;
            UI_Page.Active = true;
            UI_LeftPage.Active = true;
            UI_RightPage.Active = true;
            UI_WorshipTimes.Active = true;
            LSingleton<CFameHall>.Instance.GetFameHallPerson((uint) mIndex);
        }
    }

    /// <summary>
    /// Ignores any page outside 1..page count. Otherwise it sets the arrows, stores the page and
    /// redraws the cards. Example: with 3 pages, page 1 disables left and enables right, and the
    /// label reads "1/3". With a single page, both arrows are disabled.
    /// </summary>
    private void SlectPage(int page)
    {
        int maxPage = LSingleton<MFameHall>.Instance.GetPageNum((uint) mIndex);
        if (page < 1 || page > maxPage)
        {
            return;
        }

        if (page == 1)
        {
            UI_LeftPage.Enable = false;
        }
        else
        {
            UI_LeftPage.Enable = true;
        }

        if (page == maxPage)
        {
            UI_RightPage.Enable = false;
        }
        else
        {
            UI_RightPage.Enable = true;
        }

        mPage[mIndex] = page;
        UI_Page.text = string.Format("{0}/{1}", mPage[mIndex], maxPage);
        RefreshFameHallItem(page);
    }

    /// <summary>
    /// Called with the tab whose data has arrived. It does nothing when that tab is no longer
    /// shown, or when the window has been destroyed (UI_RoleGroup null). Any refresh after the
    /// first one goes back to page 1.
    /// </summary>
    public void RefreshFameHallPanel(int index)
    {
        if(mIndex != index)
            return;

        if (UI_RoleGroup == null)
            return;

        int temPage = 1;
        if (mOpenLabel)
        {
            mOpenLabel = false;
            // The int overload of Random.Range leaves out the upper bound, so this gives 1, 2 or
            // 3. The check below falls back to 1 when the category has fewer pages than the pick.
            temPage = UnityEngine.Random.Range(1, 4);
            int maxPage = LSingleton<MFameHall>.Instance.GetPageNum((uint) mIndex);
            if (temPage < 1 || temPage > maxPage)
                temPage = 1;
        }
        SlectPage(temPage);
    }

    /// <summary>
    /// Clears the old models and cards, then lays out one card per person on the given page, 345
    /// units apart starting at x -342. If the page is out of range, the group is left empty.
    /// </summary>
    public void RefreshFameHallItem(int page)
    {
        ClearRoleModel();
        UI_RoleGroup.Clear();

        int maxPage = LSingleton<MFameHall>.Instance.GetPageNum((uint) mIndex);
        if (page < 1 || page > maxPage)
            return;

        mPage[mIndex] = page;

        Vector3 temGap = new Vector3(345, 0);
        Vector3 temPos = new Vector3(-342, 17);
        // Turns the page into an inclusive index range in the category list. Example: ItemNum 3
        // and page 2 give start 3 and end 5.
        int start = (LSingleton<MFameHall>.Instance.ItemNum) * (mPage[mIndex] - 1);
        int end = (LSingleton<MFameHall>.Instance.ItemNum) * mPage[mIndex] - 1;

        // Clamps the range on the last, partly filled page. With 5 persons, end 5 becomes 4, so
        // cards 3 and 4 are drawn in positions 0 and 1 at x -342 and 3. An empty category gives
        // end -1 and no cards.
        if (end > LSingleton<MFameHall>.Instance.GetTypeNum((uint) mIndex) - 1)
        {
            end = LSingleton<MFameHall>.Instance.GetTypeNum((uint) mIndex) - 1;
        }

        for (int i = start, j = 0; i <= end; i++, j++)
        {
            // Each cell is named after its global index in the category list.
            GameObject cell = FUITool.AddEmptyObject(UI_RoleGroup.GameObj, i.ToString());
            cell.transform.localPosition = temPos;
            CreateRoleItem(cell, i, j);
            UI_RoleGroup.AddObject(cell);

            temPos = temPos + temGap;
        }
    }
    /// <summary>
    /// Redraws the stored page of the current tab without a range check and then updates the
    /// remaining-worship counter. It returns at once if the window is not built.
    /// </summary>
    public void RefreshFameHallItem()
    {
        if (UI_RoleGroup == null)
            return;
        ClearRoleModel();
        UI_RoleGroup.Clear();
        Vector3 temGap = new Vector3(340, 0);
        Vector3 temPos = new Vector3(-342, 17);
        int start = (LSingleton<MFameHall>.Instance.ItemNum) * (mPage[mIndex] - 1);
        int end = (LSingleton<MFameHall>.Instance.ItemNum) * mPage[mIndex] - 1;

        if (end > LSingleton<MFameHall>.Instance.GetTypeNum((uint)mIndex) - 1)
        {
            end = LSingleton<MFameHall>.Instance.GetTypeNum((uint)mIndex) - 1;
        }

        for (int i = start, j = 0; i <= end; i++, j++)
        {
            GameObject cell = FUITool.AddEmptyObject(UI_RoleGroup.GameObj, i.ToString());
            cell.transform.localPosition = temPos;
            CreateRoleItem(cell, i, j);
            UI_RoleGroup.AddObject(cell);

            temPos = temPos + temGap;
        }
        UI_WorshipTimes.text = (LSingleton<MFameHall>.Instance.mMaxWorshipTimes - 
            LSingleton<MFameHall>.Instance.mWorshipTimes).ToString();
    }

    /// <summary>
    /// Builds one card. place indexes the current category's person id list, and num is the model
    /// slot and position on the page. The method stops with an empty cell when the category or the
    /// CSV row is missing. When no person record exists yet, it draws only the static parts, with
    /// no click, worship button or model.
    /// </summary>
    private void CreateRoleItem(GameObject parent, int place, int num)
    {
        if(!LSingleton<MFameHall>.Instance.mFameHallType.ContainsKey((uint)mIndex))
            return;

        List<uint> temPerson = LSingleton<MFameHall>.Instance.mFameHallType[(uint) mIndex];

        // This id is the CSV row key and also the key into mFameHallPerson and mWorshipPerson.
        uint temValue = temPerson[place];
        ECsvFameHall temData = null;
        if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvFameHall>(temValue, out temData))
        {
            return;
        }

        //背景
        FUIButton bk = new FUIButton(parent, 13003, "");
        bk.LocalScal = new Vector3(301, 457);

        //内容父节点
        GameObject nodeParent = FUITool.GetAPanel(parent, "cover").gameObject;
        // The cover panel's content is moved to local z -250, which puts it at a different depth
        // from the card's other children.
        nodeParent.transform.localPosition = new Vector3(0, 0, -250);

        //称号背景
        FUIPanel hornorBk = new FUIPanel(nodeParent, "honor_bk", 3059);
        hornorBk.LocalScal = new Vector3(300, 60);
        hornorBk.LocalPosition = new Vector3(0, 181);

        //称号图片
        FUIPanel honorHead = new FUIPanel(hornorBk.GameObj, "honor_new", temData.honor_icon);

        //角色名称背景
        FUIPanel nameBk = new FUIPanel(parent, "name_bk", 3059);
        nameBk.LocalScal = new Vector3(235, 48);
        nameBk.LocalPosition = new Vector3(0, -255);

        //角色名称
        FUILabel roleName = new FUILabel(nameBk.GameObj, LSingleton<MCsv>.Instance.Str("famehall_person_tip"),
            10102315, null, UIWidget.Pivot.TopLeft);

        FUILabel value = new FUILabel(parent, temData.honor_des, 15102015, new FVector2(0, -345), UIWidget.Pivot.TopLeft);
        // In English, the description wraps at 330 units wide.
        if (SConfig.IsEN())
        {
            value.MaxWidth = 330;
        }
        // The title button appears only when the row has a non-empty honor_title. English shifts
        // its label and widens its back sprite.
        if (temData.honor_title != null && temData.honor_title != "")
        {
            FUIButton titleBtn = new FUIButton(parent, 3229, temData.honor_title, 10102315);
            titleBtn.LocalPosition = new Vector3(0, -302);
            titleBtn.Label.Pivot = UIWidget.Pivot.Center;
            titleBtn.Label.LocalPosition = new Vector3(-46, 0);
            if (SConfig.IsEN())
            {
                titleBtn.Label.LocalPosition = new Vector3(-20, 0);
                titleBtn.BackSprite.LocalScal = new Vector3(280, 40, 1);
            }
                
        }

        if (!LSingleton<MFameHall>.Instance.mFameHallPerson.ContainsKey(temValue))
        {
            return;
        }

        //角色信息
            PFameHallPerson personData = LSingleton<MFameHall>.Instance.mFameHallPerson[temValue];

        roleName.FontID = 10101415;
        roleName.text = personData.nick;

        // Clicking the card background opens this player's details. OnPressPlayer ignores id 0.
        bk.AddEvent(FEventType.OnClick, OnPressPlayer, personData.id);

        FUILabel worshipTimes = new FUILabel(nodeParent, LSingleton<MCsv>.Instance.Str("famehall_worship_tip2"),
            10102015, new FVector2(-82, -197), UIWidget.Pivot.TopLeft);

        UIFontSprite times = new UIFontSprite(nodeParent, personData.worship_times.ToString(),
            EFontSpriteStyle.MPGood, EFrontSprite.None, 0);
        times.LocalPosition = new Vector3(-11, -198);

        FUIButton worshop;
        // A person already worshipped gets another sprite, whose click only shows a message.
        // Otherwise the click sends a worship request with the honor row id, not the player id.
        if (LSingleton<MFameHall>.Instance.mWorshipPerson.Contains(temValue))
        {
            worshop = new FUIButton(nodeParent, 100601002, "");
            worshop.LocalPosition = new Vector3(102, -191);
            worshop.AddEvent(FEventType.OnClick, OnWorshipClose, temValue);
        }
        else
        {
            worshop = new FUIButton(nodeParent, 100601003, "");
            worshop.LocalPosition = new Vector3(102, -191);
            worshop.AddEvent(FEventType.OnClick, OnWorship, temValue);
        }

        //模型
        if (mRoleInfo[num] != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mRoleInfo[num]);
            mRoleInfo[num] = null;
        }
        // The model is built from the career, dressed with the avatar and then spawned under the
        // card at offset (10, -154).
        mRoleInfo[num] = new EActor(personData.career, false);

        LSingleton<CActor>.Instance.UpdateAvatar(mRoleInfo[num], personData.avatar);
        AssetManager<ActorManager>.Instance.UISpawn(mRoleInfo[num],
            parent.transform, new Vector2(10, -154));
    }

    /// <summary>
    /// First rebuilds MFameHall.mCurrentHonor from what the role wears. Each class 1 to 3 starts at
    /// its none id, and every worn honor overwrites its class slot. Example: wearing honor 7 of
    /// class 2 gives {1:1001, 2:7, 3:1003}. This step runs even when tab 4 is not shown. Only on
    /// tab 4 is the panel rebuilt: own model, current honor picture, save button, description, and
    /// one column per class.
    /// </summary>
    public void RefreshSelfInfoPanel()
    {
        for (uint i = 1; i < 4; i++)
        {
            LSingleton<MFameHall>.Instance.mCurrentHonor[i] = HONOR_NONE_ID + i;
        }

        foreach (var one in LSingleton<MRole>.Instance.eActor.honorId)
        {
            ECsvFameHall honorData = null;
            if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvFameHall>(one, out honorData))
            {
                continue;
            }

            // Honors with a class below 1 belong to no column and are skipped. If two worn honors
            // share a class, the later one in honorId wins.
            if(honorData.class_id < 1)
                continue;

            LSingleton<MFameHall>.Instance.mCurrentHonor[honorData.class_id] = one;
        }

        if (mIndex != 4)
            return;

        // The panel is always rebuilt from scratch, so repeated refreshes do not stack content.
        ClearSelfInfo();

        UI_SelfInfo = FUITool.AddEmptyObject(Center, "self_info");

        FUIPanel UI_Bk = new FUIPanel(UI_SelfInfo, "self_bk", 5004);
        UI_Bk.LocalScal = new Vector3(1028, 605);
        UI_Bk.LocalPosition = new Vector3(100, - 23);

        //模型底板
        FUIPanel modelBack = new FUIPanel(UI_SelfInfo, "role_bk", 9053);
        modelBack.LocalPosition = new Vector3(-274, 26);
        modelBack.LocalScal = new Vector3(296, 405);

        //自身模型
        mSelfInfo = new EActor(LSingleton<MRole>.Instance.eRole);
        AssetManager<ActorManager>.Instance.UISpawn(mSelfInfo,
            modelBack.transform, new Vector2(10, -154));
        
        GameObject node = FUITool.GetAPanel(UI_SelfInfo, "cover").gameObject;
        node.transform.localPosition = new Vector3(-8, 0, -250);

        //当前称号
        UI_HonorPic = new FUIPanel(node, "honor_pic", 2101001);
        UI_HonorPic.LocalPosition = new Vector3(-262, 231);
        // Stays hidden until SlectButton shows a real honor.
        UI_HonorPic.Active = false;

        //保存
        FUIButton endBtn = new FUIButton(UI_SelfInfo, 3072, LSingleton<MCsv>.Instance.Str("SuitText7"), 11102315);
        endBtn.LocalScal = new Vector3(132, 64);
        endBtn.LocalPosition = new Vector3(-270, -193);
        endBtn.AddEvent(FEventType.OnClick, OnSaveHonor);

        FUILabel title = new FUILabel(UI_SelfInfo, LSingleton<MCsv>.Instance.Str("famehall_person_tip1"), 10102015,
            new FVector2(-354, -236), UIWidget.Pivot.TopLeft);
        FUIPanel titleLine = new FUIPanel(UI_SelfInfo, "line", 5008);
        titleLine.LocalScal = new Vector3(250, 5);
        titleLine.LocalPosition = new Vector3(-275, -258);
        UI_HonorDes = new FUILabel(UI_SelfInfo, "-", 15102015, new FVector2(-275, -279), UIWidget.Pivot.TopLeft);
        UI_HonorDes.MaxWidth = 270;

        Vector3 temPos = new Vector3(-25, 0);
        Vector3 gap = new Vector3(245, 0);
        // One column per class i from 1 to 3, 245 units apart from x -25. Each column's header
        // uses the tab text famehall_tab{i} and sits over a vertical scroll list.
        for (int i = 1; i < 4; i++)
        {
            GameObject achorPanel = FUITool.AddEmptyObject(UI_SelfInfo, "achor");
            achorPanel.transform.localPosition = temPos;

            FUIButton achorBtn = new FUIButton(achorPanel, 3229,
                LSingleton<MCsv>.Instance.Str(string.Format("famehall_tab{0}", i)), 10102315);
            achorBtn.LocalPosition = new Vector3(0, 231);
            achorBtn.Label.Pivot = UIWidget.Pivot.Center;
            achorBtn.Label.LocalPosition = new Vector3(-40, 0);

            FUIPanel honorBk = new FUIPanel(achorPanel, "honor_bk", 5004);
            honorBk.LocalPosition = new Vector3(0, -51);
            honorBk.LocalScal = new Vector3(230, 520);

            FUIScrollGroup store = new FUIScrollGroup(achorPanel, new Vector2(0, -51), new Vector4(0, 0, 230, 520),
                new Vector2(3, 3), FUIScrollGroup.STYLE.VERTICLE, true);

            Vector3 honorPos = new Vector3(0, 215);
            Vector3 gapPos = new Vector3(0, -80);
            // Scans CSV ids 1..mMaxPersonNum and lists a row only if its class matches this column
            // and the player owns it (mSelfPerson). Entries go down 80 units at a time from y 215.
            for (uint j = 1; j <= LSingleton<MFameHall>.Instance.mMaxPersonNum; j++)
            {
                ECsvFameHall honor = null;
                if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvFameHall>(j, out honor))
                {
                    continue;
                }

                if (honor.class_id != i)
                {
                    continue;
                }

                if (!LSingleton<MFameHall>.Instance.mSelfPerson.Contains(honor.id))
                {// 非自己拥有称号
                    continue;
                }
                
                GameObject cell = FUITool.AddEmptyObject(store.GameObj, "honor_achor");
                cell.transform.localPosition = honorPos;

                FUIButton temHonorBtn = new FUIButton(cell, honor.honor_icon,
                    14500, 14500, "");
                // Places the two selection markers at x -96 and 96 and turns the right one by 180
                // degrees. Both stay hidden until SlectButton marks this button as chosen.
                temHonorBtn.MiddleSprite.transform.localPosition = new Vector3(-96, 0, temHonorBtn.BottomSprite.transform.localPosition.z);
                temHonorBtn.FrontSprite.transform.localPosition = new Vector3(96, 0, temHonorBtn.BottomSprite.transform.localPosition.z); ;
                temHonorBtn.FrontSprite.transform.Rotate(new Vector3(0, 0, 1f), 180f);
                temHonorBtn.MiddleSprite.Active = false;
                temHonorBtn.FrontSprite.Active = false;
                mHonorBtn[honor.id] = temHonorBtn;
                store.AddObject(cell);

                temHonorBtn.AddEvent(FEventType.OnClick, OnSelect, honor.id);

                FUIPanel cellline = new FUIPanel(cell, "line", 5008);
                cellline.LocalScal = new Vector3(230, 8);
                cellline.LocalPosition = new Vector3(0, -40);
                honorPos = honorPos + gapPos;
            }
            //取消按钮
            GameObject noneCell = FUITool.AddEmptyObject(store.GameObj, "honor_none_anchor");
            noneCell.transform.localPosition = honorPos;

            FUIButton noneHonorBtn = new FUIButton(noneCell, -1, 14500, 14500, LSingleton<MCsv>.Instance.Str("strnone"),
                10102315);
            noneHonorBtn.MiddleSprite.transform.localPosition = new Vector3(-96, 0, noneHonorBtn.BottomSprite.transform.localPosition.z);
            noneHonorBtn.FrontSprite.transform.localPosition = new Vector3(96, 0, noneHonorBtn.BottomSprite.transform.localPosition.z);
            noneHonorBtn.FrontSprite.transform.Rotate(new Vector3(0, 0, 1f), 180f);
            noneHonorBtn.MiddleSprite.Active = false;
            noneHonorBtn.FrontSprite.Active = false;
            mHonorBtn[HONOR_NONE_ID + (uint)i] = noneHonorBtn;
            store.AddObject(noneCell);
            noneHonorBtn.AddEvent(FEventType.OnClick, OnSelect, HONOR_NONE_ID + (uint)i);
            temPos = temPos + gap;
        }

        // Marks the stored choice of each class. A real honor also fills the picture and the
        // description.
        for (int i = 1; i < 4; i++)
        {
            SlectButton(LSingleton<MFameHall>.Instance.mCurrentHonor[i]);
        }
    }

    private void OnSelect(object obj, object arg, object isPress)
    {
        uint id = (uint)arg;
        SlectButton(id);
    }

    /// <summary>
    /// Finds the class of id. A real id must be owned and in the CSV, or nothing changes, and it
    /// updates the picture and description. A none id gives class id - 1000 and leaves the picture
    /// and description as they were. Only buttons of that class are touched: the matching one gets
    /// its markers and the rest lose them. Example: id 1002 gives class 2.
    /// </summary>
    private void SlectButton(uint id)
    {
        uint selClass = 0;
        if (id < HONOR_NONE_ID)
        {
            if (!LSingleton<MFameHall>.Instance.mSelfPerson.Contains(id))
            {
                return;
            }


            ECsvFameHall honor = null;
            if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvFameHall>(id, out honor))
            {
                return;
            }

            UI_HonorPic.Active = true;
            UI_HonorPic.Sprite.IconId = honor.honor_icon;
            UI_HonorDes.text = honor.honor_des;
            selClass = honor.class_id;
        }
        else
        {
            selClass = id - HONOR_NONE_ID;
        }

        foreach (var one in mHonorBtn)
        {
            if (one.Key < HONOR_NONE_ID)
            {//玩家称号
                ECsvFameHall temData = null;
                if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvFameHall>(one.Key, out temData))
                {
                    continue;
                }

                if (temData.class_id != selClass)
                {//职位不同
                    continue;
                }
            }
            else
            {//取消按钮
                if (one.Key - HONOR_NONE_ID != selClass)
                {//职位不同
                    continue;
                }
            }

            if (one.Key == id)
            {
                one.Value.MiddleSprite.Active = true;
                one.Value.FrontSprite.Active = true;
            }
            else
            {
                one.Value.MiddleSprite.Active = false;
                one.Value.FrontSprite.Active = false;
            }
        }
        // Only records the choice. It reaches the server when OnSaveHonor runs.
        LSingleton<MFameHall>.Instance.mCurrentHonor[(int)selClass] = id;
    }

    //崇拜
    private void OnWorship(object obj, object arg, object isPress)
    {
        uint id = (uint)arg;

        // Only sends the request. The cards change once a refresh method runs.
        LSingleton<CFameHall>.Instance.WorshipFamehallPerson(id);
    }
    //提示已经崇拜过
    private void OnWorshipClose(object obj, object arg, object isPress)
    {
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("famehall_worship_tip4"),
            true, 1.5f);
    }

    private void OnSaveHonor(object obj, object arg, object isPress)
    {
        // Sends the per-class choices built by RefreshSelfInfoPanel and SlectButton.
        LSingleton<CFameHall>.Instance.SaveFameHallSelInfo(LSingleton<MFameHall>.Instance.mCurrentHonor, 4);
    }

    /// <summary>
    /// Moves the stored page of the current tab by one in place, then SlectPage checks the new
    /// value and redraws.
    /// </summary>
    private void OnTurnPage(object obj, object arg, object isPress)
    {
        int page = (int)arg;

        if (page == -1)
        {
            SlectPage(--mPage[mIndex]);
        }
        else if (page == 1)
        {
            SlectPage(++mPage[mIndex]);
        }
    }

    private void OnTab(object obj, object arg, object isPress)
    {
        int index = (int)arg;
        // Clicking the tab already shown does nothing, so no repeat request is sent.
        if (mIndex == index)
        {
            return;
        }

        SelectTab(index);
    }

    private void OnClose(object obj, object arg, object isPress)
    {
        DestoryUI();
    }

    // 打开角色详情
    private void OnPressPlayer(object obj, object arg, object isPress)
    {
        // Id 0 means there is no player to show, so no detail request is made.
        uint charId = (uint)arg;
        if (charId == 0)
            return;
        LSingleton<CFriend>.Instance.RoleDetail(charId);
    }

    private void OnShowTip(object obj,object arg,object isPress)
    {
        UIFameHallRule.Instance.CreateUI();
    }

    /// <summary>
    /// Resets the tab to 1 and every page to 1 so the next opening starts fresh. It despawns the
    /// models, removes the self panel and drops widget references. The null UI_RoleGroup makes
    /// later refresh calls return early.
    /// </summary>
    protected override void OnDestoryUI()
    {
        mIndex = 1;
        for (int i = 1; i < mPage.Length; i++)
        {
            mPage[i] = 1;
        }
        ClearRoleModel();
        UI_RoleGroup.Clear();
        mTabBtn.Clear();


        ClearSelfInfo();
        UI_RoleGroup = null;
        UI_WorshipTimesTip = null;
        UI_Page = null;
        UI_LeftPage = null;
        UI_RightPage = null;
        UI_WorshipTimes = null;
        mSelfInfo = null;
        UI_SelfInfo = null;
        mHonorBtn.Clear();
        UI_HonorPic = null;
        UI_HonorDes = null;
        mOpenLabel = false;
    }

    /// <summary>
    /// Despawns every card model and empties its slot. It runs before each card rebuild so no model
    /// outlives its card.
    /// </summary>
    private void ClearRoleModel()
    {
        for (int i = 0; i < mRoleInfo.Length; i++)
        {
            if (mRoleInfo[i] != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mRoleInfo[i]);
                mRoleInfo[i] = null;
            }
        }
    }

    /// <summary>
    /// Despawns the player's own model and destroys the tab 4 root at once, together with the honor
    /// buttons under it. It then clears the references and the button map so SlectButton finds
    /// nothing stale.
    /// </summary>
    private void ClearSelfInfo()
    {
        if (mSelfInfo != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mSelfInfo);
            mSelfInfo = null;
        }
        if (UI_SelfInfo != null)
        {
            GameObject.DestroyImmediate(UI_SelfInfo);
            UI_SelfInfo = null;
        }
        UI_HonorPic = null;
        mHonorBtn.Clear();
        UI_HonorDes = null;
    }
}


/// <summary>
/// Rule popup: a root node holding a half-transparent backdrop sized to the screen, a 580 by 338
/// panel, and the hall's rule text wrapped at 500 units.
/// </summary>
public class UIFameHallRule : TipsSingleton<UIFameHallRule>
{
    protected GameObject m_rootNode = null;
    protected FUISprite m_ScreenBg = null;
    protected FUISprite m_spBg = null;
    protected FUILabel m_lbRuleTitle = null;
    protected FUILabel m_lbDetail = null;
    protected override void OnCreateUI()
    {
        m_rootNode = FUITool.AddEmptyObject(Center, "famehall_rule");

        Vector3 pScreenVolume = FUITool.GetScreenScal();
        m_ScreenBg = FUI.SpriteWithId(m_rootNode, 5010, UIWidget.Pivot.Top, new FVector4(
            pScreenVolume.x,
            pScreenVolume.y,
            -1.0f * (pScreenVolume.x / 2),
            1.0f * (pScreenVolume.y / 2)));
        m_ScreenBg.Alpha = 0.5f;

        m_spBg = FUI.SpriteWithId(m_rootNode, 3070, UIWidget.Pivot.TopLeft, new FVector4(580, 338, 0, 0));
        
        m_lbDetail = new FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("famehall_rule"), 10101610, UIWidget.Pivot.Top, new FVector2(-228.0f, 47.0f));
        m_lbDetail.MaxWidth = 500;
    }
}
