/*
 * Builds and drives the guild management window: a left panel of guild stats and notice, a tabbed
 * scrolling list of members, join requests or world guild rankings, plus close, auto-join and
 * build controls. OnCreateUI builds the window only when the player has member data and a positive
 * guild id; otherwise it sends a request op and builds nothing. Data is read from the MGuild
 * singleton, and actions go out as CGuild ops; the public Refresh methods re-read MGuild to redraw
 * after it changes. m_rootNode doubles as the open flag, and BeforeDestoryUI nulls it and resets
 * m_managePage so the next open starts clean. World guild results are paged: a finished drag with
 * positive y on that tab requests the next page, and new entries are appended below the rows
 * already shown.
 */
using System;
using UnityEngine;

public class UIGuildManage : CYDATO.UISingleton<UIGuildManage>
{
    /// <summary>
    /// Runs once per open, because a non-null m_rootNode means the window already exists. Member
    /// data is looked up by the actor id, and the guild id comes from the role data. A player
    /// without a positive guild id only gets a request op sent. The widgets are built in a set
    /// order because SelectPage at the end uses m_ListView and the auto-join label and checkbox, so
    /// those must exist before it is called.
    /// </summary>
    protected override void OnCreateUI()
    {
        if (m_rootNode != null)
            return;
        EGuildMemData member = LSingleton<MGuild>.Instance.GetMemData(LSingleton<MRole>.Instance.eActor.id);
        if (member == null)
            return;
        if (LSingleton<MGuild>.Instance.GetRoleData().guild_id <= 0)
        {
            LSingleton<CGuild>.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_REQUEST, 0, "");
            return;
        }
        
        // The main UI stays switched off while this window is up and is switched back on in
        // BeforeDestoryUI.
        CYDATO.MainSingleton<UIMain>.Instance.RealActive = false;
        m_rootNode = CYDATO.FUITool.AddEmptyObject(Center, "Guild_Manage");

        // The panel receives this same m_picRankGrade array reference, so the icon ids filled in
        // by the constructor are shared by both.
        m_baseInfo = new UIGuildBaseInfo(m_rootNode, m_picRankGrade);

        Vector3 screen_scal = CYDATO.FUITool.GetScreenScal();
        // The backdrop is sized to the screen scale and drawn half transparent over whatever lies
        // behind it.
        CYDATO.FUISprite sp_ground = CYDATO.FUI.SpriteWithId(m_rootNode, 5010, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(screen_scal.x, screen_scal.y, 0, 0));
        sp_ground.Alpha = 0.5f;

        m_ListView = new GuildListView(m_rootNode, new GuildListView.OnSelectPage(SelectPage));
        m_ListView.CreateUI();

        // The page type given to the list view depends on the job value compared in enum order.
        // The page actually shown first is set by SelectPage at the end of this method.
        if (member.jobs <= GUILD_JOB_TYPE.GUILD_JOB_VICE_PRESIDENT)
            m_ListView.SetPageType(GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER);
        else
            m_ListView.SetPageType(GUILD_MAMAGE_PAGE.MANAGE_PAGE_REQUEST);
        // These callbacks feed OnDragDirection and OnSpringEnd, which together request further
        // world guild pages.
        m_ListView.GetScrollGroup().OnDragDirection = new CYDATO.FUIScrollGroup.OnDragFinishedDirection(OnDragDirection);
        m_ListView.GetScrollGroup().OnSpringEnd = new CYDATO.FUIScrollGroup.OnSpringFinished(OnSpringEnd);


        m_spBg = CYDATO.FUI.SpriteWithId(m_rootNode, 5015, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(1179, 720));

        m_baseInfo.CreateUI(LSingleton<MGuild>.Instance.GetGuildData(), LSingleton<MGuild>.Instance.GetRoleData());

        m_bntClose = new CYDATO.FUIButton(m_rootNode, 3222);
        m_bntClose.Pivot = UIWidget.Pivot.Top;
        m_bntClose.transform.localPosition = new Vector3(556, 318, m_bntClose.transform.localPosition.z);
        m_bntClose.AddEvent(CYDATO.FEventType.OnClick, OnClose);

        // The auto-join label and checkbox are created for every player, but SelectPage shows them
        // only on the request page.
        m_lbAutoJoin = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Manage_Auto"), 10101613, UIWidget.Pivot.Top, new CYDATO.FVector2(267, -304));
        m_cbAutoJoin = new CYDATO.FUICheckBox(m_rootNode, 3141, 3138);
        m_cbAutoJoin.Pivot = UIWidget.Pivot.Top;
        m_cbAutoJoin.transform.localPosition = new Vector3(220, -320, m_cbAutoJoin.transform.localPosition.z);
        // The handler ignores the state it is passed and reads isChecked itself.
        m_cbAutoJoin.CheckBoxCom.onStateChange = OnAutoJoin;

        m_btnBuild = new CYDATO.FUIButton(m_rootNode, 3072, LSingleton<MCsv>.Instance.Str("lianmengjianzhu"), 12101612);
        m_btnBuild.Pivot = UIWidget.Pivot.Top;
        m_btnBuild.transform.localPosition = new Vector3(-360, -314, m_btnBuild.transform.localPosition.z);
        m_btnBuild.AddEvent(CYDATO.FEventType.OnClick, BuildWindow);

        CYDATO.FUILabel guildRank = CYDATO.FUI.Label(m_rootNode, LSingleton<MCsv>.Instance.Str("wodeLianmeng"), 12101612, UIWidget.Pivot.TopLeft, new CYDATO.FVector2(-369, 296));
        // m_managePage is MANAGE_PAGE_NULL on a fresh open, so this call counts as a page change
        // and fills the member list. It also hides the auto-join widgets.
        SelectPage(GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER);
        // Any non-zero guild_auto_join counts as on.
        SelectAutoJoin(LSingleton<MGuild>.Instance.GetGuildData().guild_auto_join != 0 ? true : false);
    }

    protected override void OnCreateDone()
    {
        // The rename prompt appears only when all of these hold: the trigger call for OpenUi with
        // argument 15 returns an empty list, the guild data exists, the current role is the
        // president, and the guild name contains a dot.
        if (LSingleton<CTrigger>.Instance.Trigger(ETriggerType.OpenUi, 15).Count == 0)
        {
            EGuild guilddata = LSingleton<MGuild>.Instance.GetGuildData();
            if (guilddata != null)
            {
                if (guilddata.guild_president_id == LSingleton<MRole>.Instance.eRole.id)
                {
                    string name = guilddata.guild_name;
                    if (name.Contains("."))
                    {
                        CYDATO.TipsSingleton<UIGuildReName>.Instance.Show(name);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The main UI is re-enabled first. Nulling m_rootNode turns every guarded public method into a
    /// no-op until the next OnCreateUI. Resetting the page to MANAGE_PAGE_NULL makes the next
    /// open's SelectPage(MANAGE_PAGE_MEMBER) count as a change, so the list is rebuilt.
    /// </summary>
    protected override void BeforeDestoryUI()
    {
        base.BeforeDestoryUI();

        CYDATO.MainSingleton<UIMain>.Instance.RealActive = true;
        base.OnDestoryUI();
        m_rootNode = null;
        m_managePage = GUILD_MAMAGE_PAGE.MANAGE_PAGE_NULL;
    }

    public void ClearShowGuild()
    {
        // Does nothing while the window is closed or before the list view is built.
        if (m_rootNode == null || m_ListView == null)
            return;
        m_ListView.ClearScrollGroup();
    }

    /// <summary>
    /// Builds the rows for one page inside the list view's scroll group. Every page places row n at
    /// y = -(n * 70) and passes nCount % 2 != 0, so odd rows get the alternate flag. For example,
    /// the third row (n = 2) sits at y = -140 with the flag false. Each row is keyed by an id
    /// string, and that same string comes back to SelectViewItem as both item and data.
    /// </summary>
    protected void RefreshListViewItem(GUILD_MAMAGE_PAGE nType)
    {
        if (m_rootNode == null)
            return;

        CYDATO.FUIScrollGroup scrollGroup = m_ListView.GetScrollGroup();

        // The list view is told which page is showing before any rows are built.
        m_ListView.SelectPage(nType);

        // NULL, member and request pages are rebuilt whole; the world page appends what is new.
        if (nType == GUILD_MAMAGE_PAGE.MANAGE_PAGE_NULL || nType == GUILD_MAMAGE_PAGE.MANAGE_PAGE_REQUEST || nType == GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER)
        {
            m_ListView.ClearScrollGroup();
        }

        if (nType == GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER)
        {
            EGuild GuildData = LSingleton<MGuild>.Instance.GetGuildData();
            if (GuildData == null)
            {
                return;
            }

            GameObject objItem = null;
            int nCount = 0;

            EGuildRole guildRole = LSingleton<MGuild>.Instance.GetRoleData();

            //公会成员根据职务等级排序
            EGuild.BubbleSort(GuildData.list_mem);

            // Rows have five columns with widths 167, 98, 103, 165 and 164, which total 697 inside
            // the 701-wide row. bMeSelf marks the row whose role_id matches the player's own role
            // data so it can be drawn differently.
            foreach (EGuildMemData mem in GuildData.list_mem)
            {
                EGuildMemData memdata = (EGuildMemData)mem;
                bool bMeSelf = false;

                if (memdata.role_id == guildRole.role_id)
                {
                    bMeSelf = true;
                }

                objItem = CYDATO.FUITool.AddEmptyObject(scrollGroup.GameObj, memdata.role_id.ToString());
                objItem.transform.localPosition = new Vector3(0, -(nCount * 70), objItem.transform.localPosition.z);

                GuildListViewItem item = new GuildListViewItem(memdata.role_id.ToString(), memdata.role_id.ToString());
                item.CreateUI(objItem, 5, new Vector2(701, 70), SelectViewItem, (nCount % 2 != 0 ? true : false));
                item.SetRow(0, 167, memdata.role_name, true, bMeSelf);
                item.SetRow(1, 98, LSingleton<MGuild>.Instance.ConvertJobsString(memdata.jobs), true, bMeSelf);
                item.SetRow(2, 103, memdata.level.ToString(), true, bMeSelf);
                item.SetRow(3, 165, memdata.fortune.ToString(), true, bMeSelf);
                // An off_line_time of 0 shows the online text. Any other value is read as Unix
                // time and shown as a yyyy/MM/dd date with no time part.
                if (memdata.off_line_time == 0)
                {
                    item.SetRow(4, 164, LSingleton<MCsv>.Instance.Str("Guild_Manage_OnLine"), true, bMeSelf);
                }else
                {
                    DateTime dateTime = LUtil.UnixTime2DateTime(memdata.off_line_time);
                    item.SetRow(4, 164, string.Format("{0:yyyy/MM/dd}", dateTime), true, bMeSelf);
                }
                
                scrollGroup.AddObject(objItem);

                nCount++;
            }
        }
        else if (nType == GUILD_MAMAGE_PAGE.MANAGE_PAGE_REQUEST)
        {
            EGuild GuildData = LSingleton<MGuild>.Instance.GetGuildData();
            if (GuildData == null)
            {
                return;
            }

            GameObject objItem = null;
            int nCount = 0;

            // Join requests are sorted with ResBubbleSort before display. Each request row has six
            // columns: four text cells, then accept and reject buttons, with widths adding up to
            // 698.
            EGuild.ResBubbleSort(GuildData.list_req_mem);

            foreach (EGuildMemData mem in GuildData.list_req_mem)
            {
                EGuildMemData memdata = (EGuildMemData)mem;


                objItem = CYDATO.FUITool.AddEmptyObject(scrollGroup.GameObj, memdata.role_id.ToString());
                objItem.transform.localPosition = new Vector3(0, -(nCount * 70), objItem.transform.localPosition.z);

                GuildListViewItem item = new GuildListViewItem(memdata.role_id.ToString(), memdata.role_id.ToString());
                item.CreateUI(objItem, 6, new Vector2(701, 70), SelectViewItem, (nCount % 2 != 0 ? true : false));
                item.SetRow(0, 167, memdata.role_name, true);
                item.SetRow(1, 98, LSingleton<MGuild>.Instance.ConvertJobsString(memdata.jobs), true);
                item.SetRow(2, 103, memdata.level.ToString(), true);
                item.SetRow(3, 165, memdata.battle_power.ToString(), true);

                // The accept button hangs under a child object pushed to z = -20, while the reject
                // button is parented straight to the row.
                GameObject obj = CYDATO.FUITool.AddEmptyObject(objItem, "achor");
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -20);
                CYDATO.FUIButton Allow = new CYDATO.FUIButton(obj, 7033);
                // The role_id is boxed as the click argument. AgreeJoin and NotAgreeJoin unbox it
                // as uint, which succeeds only if role_id is exactly uint.
                Allow.AddEvent(CYDATO.FEventType.OnClick, AgreeJoin, memdata.role_id);
                item.SetWidget(4, 83, Allow, new Vector3(567, -33, Allow.transform.localPosition.z), false);

                CYDATO.FUIButton NotAllow = new CYDATO.FUIButton(objItem, 3170);
                NotAllow.AddEvent(CYDATO.FEventType.OnClick, NotAgreeJoin, memdata.role_id);
                item.SetWidget(5, 82, NotAllow, new Vector3(639, -33, NotAllow.transform.localPosition.z), false);

                scrollGroup.AddObject(objItem);

                nCount++;
            }
        }
        else if (nType == GUILD_MAMAGE_PAGE.MANAGE_PAGE_WORLD_GUILD)
        {
            // The world page is not cleared, so it appends rows. The first scrollGroup.Count
            // entries of tGuildList are skipped while nCount still advances, which keeps new rows
            // below the old ones. For example, with 10 rows shown and 20 guilds held, entries 11
            // to 20 land at y = -700 through y = -1330. This needs tGuildList to keep its earlier
            // entries at the front, in the same order.
            GameObject objItem = null;
            int nCount = 0;
            int tempCount = 0;
            foreach (EWorldGuild worldGuild in LSingleton<MGuild>.Instance.tGuildList)
            {
                tempCount++;
                if(tempCount <= scrollGroup.Count){
                    nCount++;
                    continue;
                }
                bool bMeSelf = false;
                // GetGuildData is called on every entry to spot the player's own guild by guild
                // id.
                if (worldGuild.guild_id == LSingleton<MGuild>.Instance.GetGuildData().guild_id)
                {
                    bMeSelf = true;
                }

                objItem = CYDATO.FUITool.AddEmptyObject(scrollGroup.GameObj, worldGuild.guild_id.ToString());
                objItem.transform.localPosition = new Vector3(0, -(nCount * 70), objItem.transform.localPosition.z);

                GuildListViewItem item = new GuildListViewItem(worldGuild.guild_id.ToString(), worldGuild.guild_id.ToString());
                item.CreateUI(objItem, 5, new Vector2(701, 70), SelectViewItem, (nCount % 2 != 0 ? true : false));

                // Rank places 1 to 3 show a medal sprite from m_picRankLevel[place - 1], turned 30
                // degrees about z. Place 0, or any place above 3, shows the number as text.
                if (worldGuild.guild_rank_place <= 3 && worldGuild.guild_rank_place > 0)
                {
                    CYDATO.FUISprite m_spPlace = CYDATO.FUI.SpriteWithId(objItem, m_picRankLevel[worldGuild.guild_rank_place - 1], UIWidget.Pivot.TopLeft);
                    m_spPlace.transform.Rotate(new Vector3(0, 0, 1), 30);
                    item.SetWidget(0, 94, m_spPlace, new Vector3(47, -37, m_spPlace.transform.localPosition.z), true);
                }
                else
                {
                    item.SetRow(0, 94, worldGuild.guild_rank_place.ToString(), true, bMeSelf);
                }

                item.SetRow(1, 165, worldGuild.guild_name, true, bMeSelf);

                // Grades from 1 up to the length of m_picRankGrade (5) show an icon scaled to 40
                // by 40; any other grade leaves column 2 blank. The five column widths, 94, 165,
                // 101, 167 and 174, fill the full 701.
                if (worldGuild.guild_rank_grade > 0 && (worldGuild.guild_rank_grade - 1) < m_picRankGrade.Length)
                {
                    CYDATO.FUISprite m_spGrade = CYDATO.FUI.SpriteWithId(objItem, m_picRankGrade[worldGuild.guild_rank_grade - 1], UIWidget.Pivot.TopLeft);
                    m_spGrade.transform.localScale = new Vector3(40, 40, 1);
                    item.SetWidget(2, 101, m_spGrade, new Vector3(311, -38, m_spGrade.transform.localPosition.z), true);
                }
                else
                {
                    item.SetRow(2, 101, "", true);
                }

                item.SetRow(3, 167, worldGuild.guild_rank_point.ToString(), true, bMeSelf);

                item.SetRow(4, 174, worldGuild.mem_cur.ToString(), true, bMeSelf);

                scrollGroup.AddObject(objItem);

                nCount++;
            }
            // When more than 10 guilds are held, the view jumps to the bottom so the last rows are
            // in view.
            if (LSingleton<MGuild>.Instance.tGuildList.Count > 10)
            {
                scrollGroup.MoveToButtom();
            }
        }
    }

    /// <summary>
    /// Switches the visible tab. Choosing the page already shown logs "same type" and skips the
    /// rebuild, but the branches below still run. So the auto-join checkbox is re-synced, and the
    /// world page sends its page 0 request again. On the world page, the list is built at once from
    /// whatever tGuildList holds at that moment.
    /// </summary>
    public void SelectPage(GUILD_MAMAGE_PAGE nType)
    {
        if (m_rootNode == null)
            return;
        if (m_managePage == nType)
        {
            LUtil.Log("same type");
        }
        //判断是否为世界联盟界面===================================
        if (nType == GUILD_MAMAGE_PAGE.MANAGE_PAGE_REQUEST)
        {
            EGuild GuildData = LSingleton<MGuild>.Instance.GetGuildData();
            m_lbAutoJoin.Active = true;
            m_cbAutoJoin.Active = true;

            // Only a positive guild_auto_join ticks the box here.
            m_cbAutoJoin.CheckBoxCom.isChecked = (GuildData.guild_auto_join > 0 ? true : false);
        }
        else if (nType == GUILD_MAMAGE_PAGE.MANAGE_PAGE_WORLD_GUILD)
        {
            LSingleton<CGuild>.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_PAGE, 0, "");
            m_lbAutoJoin.Active = false;
            m_cbAutoJoin.Active = false;
        }
        else
        {
            m_lbAutoJoin.Active = false;
            m_cbAutoJoin.Active = false;
        }
        // The comparison runs before m_managePage is updated, which is what makes a repeat
        // selection skip RefreshListViewItem.
        if (nType != m_managePage)
            RefreshListViewItem(nType);
        m_managePage = nType;
    }

    //刷新当前页面~~支持当前
    public void RefreshSelectPage(GUILD_MAMAGE_PAGE nType)
    {
        // Rebuilds only when the given page is the one showing, so data updates for a hidden tab
        // never switch tabs. Unlike SelectPage, it rebuilds even though the page has not changed.
        if (m_rootNode == null)
            return;
        if (nType == m_managePage)
        {
            RefreshListViewItem(nType);
        }
    }

    /// <summary>
    /// Handles a row click, where item and data are the row's id string. On the world page it opens
    /// the guild info tip for that guild id. On the member page it opens a member popup for the
    /// clicked role, passes the viewer's own job, and places the popup at the mouse. Other pages
    /// only mark the row as selected.
    /// </summary>
    public void SelectViewItem(string item, string data)
    {
        if (m_rootNode == null)
            return;

        m_ListView.OnSelectItem(item);

        if (m_managePage == GUILD_MAMAGE_PAGE.MANAGE_PAGE_WORLD_GUILD)
        {
            CYDATO.TipsSingleton<UIGuildInfo>.Instance.Show(item);
        }
        if (m_managePage == GUILD_MAMAGE_PAGE.MANAGE_PAGE_MEMBER)
        {
            // The viewer's own member data is looked up by eRole.id; without it, no popup appears.
            EGuildMemData m_memData = LSingleton<MGuild>.Instance.GetMemData(LSingleton<MRole>.Instance.eRole.id);
            if (m_memData == null)
                return;
            // uint.Parse throws on a non-numeric string. Member rows avoid this because they use
            // role_id.ToString() as their data.
            CYDATO.TipsSingleton<UIMemberPopTips>.Instance.CreateUI(new Vector2(0, 0), uint.Parse(data), m_memData.jobs);

            Vector3 m_vPos = m_ListView.ConvetPosInView(Input.mousePosition, CYDATO.TipsSingleton<UIMemberPopTips>.Instance.GetSize());

            Vector3 screen_scal = CYDATO.FUITool.GetScreenScal();

            // Keeps the popup above the screen bottom at -screen_scal.y / 2. If its lower edge (y
            // minus height times nNum) falls below that line, y is raised so the edge sits 10
            // units above it. For example, with screen height 720, height 40 and nNum 4, a y of
            // -250 gives an edge of -410. That is below -360, so y becomes -360 + 160 + 10 = -190.
            if ((m_vPos.y - CYDATO.TipsSingleton<UIMemberPopTips>.Instance.GetSize().y * CYDATO.TipsSingleton<UIMemberPopTips>.Instance.nNum) < (-screen_scal.y / 2))
            {
                m_vPos.y = -screen_scal.y / 2 + CYDATO.TipsSingleton<UIMemberPopTips>.Instance.GetSize().y * CYDATO.TipsSingleton<UIMemberPopTips>.Instance.nNum + 10;
            }
            CYDATO.TipsSingleton<UIMemberPopTips>.Instance.m_rootNode.transform.localPosition = m_vPos;
        }
    }

    public void SelectAutoJoin(bool bAuto)
    {
        if (m_rootNode == null)
            return;

        // Sets only the checkbox; the server value is sent from OnAutoJoin.
        m_cbAutoJoin.CheckBoxCom.isChecked = bAuto;
    }

    public void RefreshBaseInfo()
    {
        // Redraws the left panel from MGuild; both the window and the panel must exist.
        if (m_rootNode == null)
            return;

        if (m_baseInfo == null)
        {
            return;
        }

        m_baseInfo.RefreshBaseInfo();
    }

    public void SetJobPage(GUILD_MAMAGE_PAGE nType)
    {
        // Changes only the list view's page type, not the page shown or m_managePage.
        if (m_rootNode != null)
            m_ListView.SetPageType(nType);
    }

    //联盟职务为正副盟主才出现
    void AgreeJoin(object obj, object arg, object isPress)
    {
        LUtil.Log("同意加入--------------------------------------");
        // Unboxes the click argument as uint and casts it to int for the op. In C#'s default
        // unchecked context, a value above int.MaxValue becomes negative.
        uint dataId = (uint)arg;
        LSingleton<CGuild>.Instance.SendMemOp(OP_GUILD_MEM_TYPE.OP_GUILD_MEM_TYPE_AGREE_JOIN, (int)dataId);
    }

    void NotAgreeJoin(object obj, object arg, object isPress)
    {
        // Uses the same unboxing and cast as AgreeJoin, sent with the reject op.
        uint dataId = (uint)arg;
        LSingleton<CGuild>.Instance.SendMemOp(OP_GUILD_MEM_TYPE.OP_GUILD_MEM_TYPE_NOT_AGREE_JOIN, (int)dataId);
    }

    void OnAutoJoin(bool bState)
    {
        // The checkbox's isChecked at call time decides whether 1 or 0 is sent, whatever bState
        // says.
        LSingleton<CGuild>.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_AUTO_JOIN, (m_cbAutoJoin.CheckBoxCom.isChecked ? 1 : 0), "");
    }

    void BuildWindow(object obj, object arg, object isPress)
    {
        LSingleton<CScene>.Instance.TransferScene(5);
    }

    void OnClose(object obj, object arg, object isPress)
    {
        // The notice is sent first, while the panel's input still exists. Then the close flag is
        // set and the window is destroyed.
        m_baseInfo.ChangeNotice();
        mIsPlayerClose = true;
        DestoryUI();
    }
    #region 世界联盟翻页
    /// <summary>
    /// Holds the y part of the last drag direction, which OnSpringEnd reads to decide whether to
    /// fetch another page.
    /// </summary>
    protected float dirction = 0f;
    private void OnDragDirection(Vector3 direction, float power)
    {
        dirction = direction.y;
    }
    /// <summary>
    /// Fetches the next world page only when three things hold: the list springs back on the world
    /// page, the last drag had positive y, and curPage is below maxPage - 1. curPage is incremented
    /// before the request goes out, so pages count from 0. For example, with maxPage 3, curPage 0
    /// asks for page 1, while curPage 2 asks for nothing.
    /// </summary>
    private void OnSpringEnd()
    {
        if (LSingleton<MGuild>.Instance.curPage < LSingleton<MGuild>.Instance.maxPage - 1
            && dirction > 0
            && m_managePage == GUILD_MAMAGE_PAGE.MANAGE_PAGE_WORLD_GUILD
                )
        {
            LSingleton<CGuild>.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_PAGE, ++LSingleton<MGuild>.Instance.curPage, "");
        }
        LUtil.Log(dirction.ToString());
    }
    #endregion

    
    /// <summary>
    /// Left-hand panel showing the guild name, castle level, member count, rank points, money, the
    /// player's fortune, the notice and the rank grade icon. CreateUI builds it once from the given
    /// data, and RefreshBaseInfo later rewrites its labels from MGuild, so CreateUI must run first.
    /// </summary>
    protected class UIGuildBaseInfo
    {
        public UIGuildBaseInfo(GameObject parent,int[] picRankGrade)
        {
            m_parentNode = parent;
            // This replaces the field's default array, so the panel reads the owner's icon ids.
            m_picRankGrade = picRankGrade;
        }

        public void CreateUI(EGuild tGuild,EGuildRole tGuildRole)
        {
            if (m_parentNode == null)
                return;

            m_rootNode = CYDATO.FUITool.AddEmptyObject(m_parentNode, "Guild_Base_Info");
            m_rootNode.transform.localPosition = new Vector3(-532, 272, m_rootNode.transform.localPosition.z);

            m_spGuildInfoBg = CYDATO.FUI.SpriteWithId(m_rootNode, 5004, UIWidget.Pivot.Top, new CYDATO.FVector4(336, 551, 0, 3));

            m_spBanner = CYDATO.FUI.SpriteWithId(m_rootNode, 5006, UIWidget.Pivot.Top ,new CYDATO.FVector4(380, 24, -35, 22));

            m_lbBaseTitle = new CYDATO.FUILabel(m_rootNode, tGuild.guild_name, 11111710,new CYDATO.FVector2(113,-22),UIWidget.Pivot.Top);

            // Each stat row sits nOs = 38 below the last, starting at y = -57, and each value
            // label drops a further 4.9. For example, the money row puts its title at -57 - 114 =
            // -171 and its value at -175.9.
            int nOs = 38;

            m_lbCastleLv = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Manage_Castle_Level"), 10131510, new CYDATO.FVector2(38.6f,-57), UIWidget.Pivot.Top);
            m_lbCastleLvText = new CYDATO.FUILabel(m_rootNode, tGuild.guild_castle_lv.ToString(), 10111810, new CYDATO.FVector2(142f, -57 - 4.9f), UIWidget.Pivot.Top);

            m_lbMem = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Manage_Mem_Count"), 10131510, new CYDATO.FVector2(38.6f, -57 - nOs), UIWidget.Pivot.Top);
            m_lbMemText = new CYDATO.FUILabel(m_rootNode, tGuild.guild_mem_cur.ToString() + "/" + tGuild.guild_mem_max.ToString(), 10111810, new CYDATO.FVector2(142f, -57 - 4.9f - nOs), UIWidget.Pivot.Top);
            //废弃开发度
            m_lbDev = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Manage_Dev_Value"), 10131510, new CYDATO.FVector2(60, -144), UIWidget.Pivot.Top);
            // The development labels are still built and refreshed, but they stay hidden; rank
            // points take their row.
            m_lbDevText = new CYDATO.FUILabel(m_rootNode, tGuild.guild_develop.ToString(), 10111810, new CYDATO.FVector2(142f, -148), UIWidget.Pivot.Top);
            m_lbDev.Active = false;
            m_lbDevText.Active = false;
            //开发度取消 改为显示 本盟联盟分数
            m_lbRankPointTip = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Manage_Point"), 10131510, new CYDATO.FVector2(38.6f, -57 - 2 * nOs ), UIWidget.Pivot.Top);
            m_lbRankPoint = new CYDATO.FUILabel(m_rootNode, tGuild.guild_rank_point.ToString(), 10111810, new CYDATO.FVector2(142f, -57 - 4.9f - 2 * nOs ), UIWidget.Pivot.Top);

            m_lbMoney = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Manage_Money"), 10131510, new CYDATO.FVector2(38.6f, -57 - 3 * nOs), UIWidget.Pivot.Top);
            m_lbMoneyText = new CYDATO.FUILabel(m_rootNode, tGuild.guild_money.ToString(), 10111810, new CYDATO.FVector2(142f, -57 - 4.9f - 3 * nOs), UIWidget.Pivot.Top);

            m_lbFortune = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Manage_Role_Fortune"), 10131510, new CYDATO.FVector2(38.6f, -57 - 4 * nOs), UIWidget.Pivot.Top);
            m_lbFortuneText = new CYDATO.FUILabel(m_rootNode, tGuildRole.fortune_value.ToString(), 10111810, new CYDATO.FVector2(142f, -57 - 4.9f - 4 * nOs), UIWidget.Pivot.Top);

            m_lbNotice = new CYDATO.FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Manage_Notice"), 11111710, new CYDATO.FVector2(121, -335), UIWidget.Pivot.Top);

            m_ipNoticeText = new CYDATO.FUIInput(m_rootNode, 7054, 10131610, "");
            // The input's sprite is fully transparent, so only its text shows. Submitting goes to
            // OnNotice, which sends the text with no job check.
            m_ipNoticeText.Sprite.Alpha = 0;
            m_ipNoticeText.InputComponent.onSubmit = OnNotice;
            //可编辑区域
            BoxCollider bc = m_ipNoticeText.GetComponent<BoxCollider>();
            bc.center = new Vector3(125,-68,bc.center.z);
            bc.size = new Vector3(321,162,bc.size.z);
            m_ipNoticeText.Label.Pivot = UIWidget.Pivot.Top;
            // Input is capped at 55 characters and shown in up to 5 lines of 255 width.
            m_ipNoticeText.InputComponent.maxChars = 55;
            m_ipNoticeText.text = tGuild.guild_public_notice;
            m_ipNoticeText.LocalPosition = new Vector3(47, -382, m_ipNoticeText.LocalPosition.z);
            m_ipNoticeText.Label.MaxWidth = 255;
            m_ipNoticeText.Label.MaxLineCount = 5;

            LUtil.Log("-------------联盟评级----------------------" + tGuild.guild_rank_grade);
            // The grade button exists only for grades 1 to 5 and uses m_picRankGrade[grade - 1].
            // If the grade is 0 at creation, no button is made, and RefreshBaseInfo will not add
            // one later.
            if (tGuild.guild_rank_grade - 1 < 5 && tGuild.guild_rank_grade != 0)
            {
                LUtil.Log("-------------联盟评级----------------------" + tGuild.guild_rank_grade);
                m_btnRankGrade = new CYDATO.FUIButton(m_rootNode, m_picRankGrade[tGuild.guild_rank_grade-1]);
                m_btnRankGrade.transform.localPosition = new Vector3(264f, -100f, m_btnRankGrade.transform.localPosition.z);
                m_btnRankGrade.AddEvent(CYDATO.FEventType.OnClick, GuildRandGrade);
            }

            m_btnPresent = new CYDATO.FUIButton(m_rootNode, 3073, LSingleton<MCsv>.Instance.Str("Guild_Manage_Present"), 11101511);
            m_btnPresent.transform.localPosition = new Vector3(166, -290, m_btnPresent.transform.localPosition.z);
            m_btnPresent.AddEvent(CYDATO.FEventType.OnClick, GuildPresent);
        }

        public void OnNotice(string str)
        {
            LUtil.Log("-------------修改联盟公告-------------------------");
            LSingleton<CGuild>.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_NOTICE, 0, str);
        }

        public void ChangeNotice()
        {
            // Called on close. It sends the current notice text again for players whose job is at
            // or below GUILD_JOB_VICE_PRESIDENT in enum order, whether or not the text was edited.
            // Empty text, or a player without member data, sends nothing.
            if(m_ipNoticeText != null && m_ipNoticeText.text != ""){
                EGuildMemData member = LSingleton<MGuild>.Instance.GetMemData(LSingleton<MGuild>.Instance.GetRoleData().role_id);
                if (member == null)
                        return;
                if(member.jobs <= GUILD_JOB_TYPE.GUILD_JOB_VICE_PRESIDENT && m_ipNoticeText.text != ""){
                    LSingleton<CGuild>.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_NOTICE, 0, m_ipNoticeText.text);
                }
            }
        }

        protected void GuildRandGrade(object obj, object arg, object isPress)
        {
            CYDATO.TipsSingleton<UIGuildRankRule>.Instance.CreateUI();
        }

        protected void GuildPresent(object obj, object arg, object isPress)
        {
            CYDATO.UISingleton<UIGuildPresent>.Instance.CreateUI();
        }

        public void RefreshBaseInfo()
        {
            // Re-reads the guild and role data on each call and overwrites the label texts and the
            // notice. The grade icon is swapped only when the button was created.
            EGuild tGuild = LSingleton<MGuild>.Instance.GetGuildData();
            EGuildRole tGuildRole = LSingleton<MGuild>.Instance.GetRoleData();
            m_lbCastleLvText.text = tGuild.guild_castle_lv.ToString();
            m_lbMemText.text = tGuild.guild_mem_cur.ToString() + "/" + tGuild.guild_mem_max.ToString();
            m_lbDevText.text = tGuild.guild_develop.ToString();
            m_lbMoneyText.text = tGuild.guild_money.ToString();
            m_lbFortuneText.text = tGuildRole.fortune_value.ToString();
            m_ipNoticeText.text = tGuild.guild_public_notice;
            if (tGuild.guild_rank_grade - 1 < 5 && tGuild.guild_rank_grade > 0 && m_btnRankGrade != null)
            {
                m_btnRankGrade.BackSprite.IconId = m_picRankGrade[tGuild.guild_rank_grade - 1];
            }
        }

        protected GameObject m_rootNode = null;
        protected GameObject m_parentNode = null;

        protected CYDATO.FUISprite m_spGuildInfoBg = null;
        protected CYDATO.FUISprite m_spBanner = null;
        protected CYDATO.FUILabel m_lbBaseTitle = null;
        protected CYDATO.FUILabel m_lbCastleLv = null;
        protected CYDATO.FUILabel m_lbCastleLvText = null;
        protected CYDATO.FUILabel m_lbMem = null;
        protected CYDATO.FUILabel m_lbMemText = null;
        protected CYDATO.FUILabel m_lbDev = null;
        protected CYDATO.FUILabel m_lbDevText = null;
        protected CYDATO.FUILabel m_lbMoney = null;
        protected CYDATO.FUILabel m_lbMoneyText = null;
        protected CYDATO.FUILabel m_lbFortune = null;
        protected CYDATO.FUILabel m_lbFortuneText = null;
        protected CYDATO.FUIButton m_btnPresent = null;
        protected CYDATO.FUILabel m_lbNotice = null;
        protected CYDATO.FUIInput m_ipNoticeText = null;
        protected CYDATO.FUIButton m_btnRankGrade = null;

        protected int[] m_picRankGrade = new int[5];

        protected CYDATO.FUILabel m_lbRankPointTip = null;
        protected CYDATO.FUILabel m_lbRankPoint = null;
    }

    /// <summary>
    /// Root of the whole window. It also serves as the open flag checked at the top of the public
    /// page and refresh methods.
    /// </summary>
    GameObject m_rootNode = null;
    /// <summary>
    /// The page currently built; MANAGE_PAGE_NULL means no page is built yet.
    /// </summary>
    GUILD_MAMAGE_PAGE m_managePage = GUILD_MAMAGE_PAGE.MANAGE_PAGE_NULL;
    protected CYDATO.FUISprite m_spBg = null;
    protected UIGuildBaseInfo m_baseInfo = null;
    protected GuildListView m_ListView = null;
    protected CYDATO.FUIButton m_bntClose = null;
    protected CYDATO.FUICheckBox m_cbAutoJoin = null;
    protected CYDATO.FUILabel m_lbAutoJoin = null;
    protected CYDATO.FUIButton m_btnBuild = null;
    protected CYDATO.FUISprite m_spGuildTitle = null;
    /// <summary>
    /// Icon ids indexed by grade - 1 and by rank place - 1, filled in by the constructor.
    /// </summary>
    protected int[] m_picRankGrade = new int[5];
    protected int[] m_picRankLevel = new int[3];
    /// <summary>
    /// Fills the icon tables with consecutive ids. Grades 1 to 5 map to 14301 through 14305, and
    /// rank places 1 to 3 map to 10076 through 10078.
    /// </summary>
    public UIGuildManage()
    {
        for (int i = 0; i < 5;i++ )
        {
            m_picRankGrade[i] = 14301 + i;
        }
        for (int i = 0; i < 3; i++)
        {
            m_picRankLevel[i] = 10076 + i;
        }
    }
}
