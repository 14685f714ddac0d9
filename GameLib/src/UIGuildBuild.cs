/*
 * Builds and runs the guild building window: a dimmed full-screen backdrop, a scrolling column of
 * four building icons, and four pages (item exchange and allocation tabs, a task list, a prayer
 * and buff page, and a skill upgrade page). OnCreateUI builds every page at once and hides each
 * one. A click on an icon, or a call to SelectGuildBuild by name, goes through
 * BuildIcon.SelectBuild to OnSelectGuild, which hides the previous page, shows the chosen one and
 * records it in m_nPageType. Most public refresh methods first check m_rootNode (and, for the
 * prayer page, m_nPageType) and then pass the call to a page object, which reads guild and role
 * data again from MGuild and table rows from MCsv. User actions on the pages end in
 * CGuild.SendBuildOp requests.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using CYDATO;
using SoulProtocol;

/// <summary>
/// 公会建筑界面
/// </summary>
public class UIGuildBuild : UISingleton<UIGuildBuild>
{
    /// <summary>
    /// 建筑类型
    /// </summary>
    public enum GUILD_BUILD_TYPE
    {
        /// <summary>
        /// CASTLE to PALACE are 0 to 3 and are cast straight to indexes into m_GuildBuildPage, into
        /// BuildIcon's icon and name arrays, and into the scroll-group child names, so their order
        /// must match those arrays.
        /// </summary>
        GUILD_BUILD_CASTLE = 0,     //议事厅
        GUILD_BUILD_CAMP,           //军营
        GUILD_BUILD_ALTAR,          //祭坛
        GUILD_BUILD_PALACE,         //公会殿
        /// <summary>
        /// Value 4 is the page count. Every index check compares against it, so both MAX and NULL
        /// (5) mean that no page is shown.
        /// </summary>
        GUILD_BUILD_MAX,      //建筑个数
        GUILD_BUILD_NULL,           //非建筑类型
    }

    /// <summary>
    /// Callback that BuildIcon uses to hand the chosen building back to the window; OnSelectGuild
    /// is the one passed in.
    /// </summary>
    protected delegate void FunSelectBuild ( GUILD_BUILD_TYPE nType );
    
    /// <summary>
    /// Creates the whole widget tree once per opening: the backdrop, the panel, the icon column,
    /// the close button and all four pages. Each page is hidden right after it is built, and the
    /// building names are read last.
    /// </summary>
    protected override void OnCreateUI()
    {
        // Everything the window owns hangs under this node. The public refresh methods take a
        // non-null m_rootNode to mean that the window is open.
        m_rootNode = FUITool.AddEmptyObject ( Center, "guild_build" );
        Vector3 ScreenScal = FUITool.GetScreenScal();
        // The backdrop is sized from FUITool.GetScreenScal so it spans the screen, and is then
        // drawn at half alpha behind the panel.
        FUISprite spBG = FUI.SpriteWithId ( m_rootNode, 5010, UIWidget.Pivot.TopLeft,
                                        new FVector4 ( ScreenScal.x, ScreenScal.y, 0, 0 ) );

        spBG.Alpha = 0.5f;

        m_spBg = FUI.SpriteWithId ( m_rootNode, 5009, UIWidget.Pivot.TopLeft, 
                                            new FVector4 ( 1089, 720, 0, 0 ) );

        // The icon column is built before the pages. It only stores OnSelectGuild and selects
        // nothing by itself, so no page is visible until a selection arrives.
        m_BuildIcon = new BuildIcon ( m_rootNode, OnSelectGuild );
        m_BuildIcon.CreateUI ();

        m_onClose = new FUIButton ( m_rootNode, 3222, "", -1 );
        m_onClose.transform.localPosition = new Vector3 ( 512, 317, m_onClose.transform.localPosition.z );
        m_onClose.AddEvent ( FEventType.OnClick, OnClose );
        
        //议事厅
        m_GuildBuildPage[0] = new CastleBuild ();
        // Each page builds its full widget tree at once, reading guild data as it is at this
        // moment, and is hidden straight away. Slot order must match the enum values, because
        // OnSelectGuild and the refresh methods index the array by them.
        m_GuildBuildPage[0].CreateUI ( m_rootNode );
        m_GuildBuildPage[0].Active ( false );

        //军营
        m_GuildBuildPage[1] = new CampBuild ();
        m_GuildBuildPage[1].CreateUI ( m_rootNode );
        m_GuildBuildPage[1].Active ( false );

        //祭坛
        m_GuildBuildPage[2] = new AlterBuild ();
        m_GuildBuildPage[2].CreateUI ( m_rootNode );
        m_GuildBuildPage[2].Active ( false );

        //公会殿
        m_GuildBuildPage[3] = new PalaceBuild ();
        m_GuildBuildPage[3].CreateUI ( m_rootNode );
        m_GuildBuildPage[3].Active ( false );

        // Loaded here for SelectGuildBuild. The '/'-separated table string needs at least four
        // names in enum order, because lookups walk indexes 0 to 3.
        sBuildNames = LSingleton<MCsv>.Instance.Str ( "Guild_Build_Model_Name" ).Split ( '/' );
    }

    /// <summary>
    /// Hides the page recorded in m_nPageType, shows the requested one, then records it. Example:
    /// choosing the task page (1) while the prayer page (2) is current deactivates slot 2 and
    /// activates slot 1. A value at or above GUILD_BUILD_MAX skips its step, so passing
    /// GUILD_BUILD_NULL only hides the current page.
    /// </summary>
    protected void OnSelectGuild ( GUILD_BUILD_TYPE nType )
    {
        // After DestoryUI the field holds GUILD_BUILD_NULL, so the first selection in a reopened
        // window skips the hide. In the very first window it still holds its initial
        // GUILD_BUILD_ALTAR, so that page, already hidden, is hidden again.
        if ( m_nPageType < GUILD_BUILD_TYPE.GUILD_BUILD_MAX )
        {
            m_GuildBuildPage[(int)m_nPageType].Active ( false );
        }

        if ( nType < GUILD_BUILD_TYPE.GUILD_BUILD_MAX )
        {
            m_GuildBuildPage[(int)nType].Active ( true );
        }

        m_nPageType = nType;
    }

    protected void OnClose ( object obj, object arg, object isPress )
    {
        base.DestoryUI ();
    }

    /// <summary>
    /// Adds one prayer record row, but only while the window is open and the prayer page is the
    /// recorded current page. Otherwise nothing is added; the record appears only after the list is
    /// rebuilt from EGuild.building_record_data, either when the page is created or through
    /// RefreshParyRecord.
    /// </summary>
    public void AddParyRecord ( guild_record_data tData )
    {
        if ( m_rootNode == null )
        {
            return;
        }

        if ( m_nPageType == GUILD_BUILD_TYPE.GUILD_BUILD_ALTAR )
        {
            // This cast relies on slot 2 holding the AlterBuild created in OnCreateUI.
            AlterBuild CurPage = (AlterBuild)m_GuildBuildPage[(int)m_nPageType];

            CurPage.AddRecord ( tData );
        }
    
    }

    /// <summary>
    /// Clears the prayer record list and rebuilds it from MGuild's current guild data, under the
    /// same conditions as AddParyRecord: the window is open and the prayer page is current.
    /// </summary>
    public void RefreshParyRecord ()
    {
        if ( m_rootNode == null )
        {
            return;
        }

        if ( m_nPageType == GUILD_BUILD_TYPE.GUILD_BUILD_ALTAR )
        {
            AlterBuild CurPage = (AlterBuild)m_GuildBuildPage[(int)m_nPageType];

            CurPage.RefreshRecord ( LSingleton<MGuild>.Instance.GetGuildData () );
        }
    }


    /// <summary>
    /// id is the role's active buff row. The default 0 makes the prayer page hide the personal buff
    /// panel and show the guild buff list (see AlterBuild.RefreshBuff).
    /// </summary>
    public void RefreshSelfBuff ( uint id = 0 )
    {
        if ( m_rootNode == null )
        {
            return;
        }

        if ( m_nPageType == GUILD_BUILD_TYPE.GUILD_BUILD_ALTAR )
        {
            AlterBuild CurPage = (AlterBuild)m_GuildBuildPage[(int)m_nPageType];
            
            CurPage.RefreshBuff ( id );
        }
    }

    /// <summary>
    /// Updates the task page whether or not it is the current page, because it reads slot 1
    /// directly. When the guild data has no entry for the id, nothing changes. Otherwise that
    /// task's row is redrawn and the finished and claimable totals are counted again.
    /// </summary>
    public void RefreshTask ( int id )
    {
        if ( m_rootNode == null )
        {
            return;
        }
        
        //军营
        CampBuild CurPage = (CampBuild)m_GuildBuildPage[1];
        ECsvGuildTask CsvSet = LSingleton<MCsv>.Instance.Get<ECsvGuildTask>((uint)id, true );
        EGuild tEGuild = LSingleton<MGuild>.Instance.GetGuildData ();

        // Checked after the table lookup but before anything is drawn, so an id missing from
        // guild_task_data leaves the page untouched.
        if ( tEGuild.guild_task_data.ContainsKey ( id ) == false )
        {
            return;
        }

        CurPage.RefreshLine ( CsvSet, tEGuild.guild_task_data[id] );
    }

    /// <summary>
    /// Nulling m_rootNode turns every refresh method that checks it into a no-op while the window
    /// is closed. GUILD_BUILD_NULL stops the next OnSelectGuild from hiding a page of the new
    /// window by a stale index.
    /// </summary>
    public override void DestoryUI()
    {
        m_rootNode = null;
        m_nPageType = GUILD_BUILD_TYPE.GUILD_BUILD_NULL;

        base.DestoryUI();
    }

    /// <summary>
    /// A value of 0 (the default) redraws the detail panel for the skill PalaceBuild last recorded
    /// as selected. Any other value redraws it for that skill without changing the selection.
    /// </summary>
    public void RefreshSkillDetail ( int nSkillId = 0 )
    {
        if ( m_rootNode == null )
        {
            return;
        }

        PalaceBuild Pac = ( PalaceBuild ) m_GuildBuildPage[3];

        if ( nSkillId == 0 )
        {
            Pac.RefreshCurSkillDetail ();

            return;
        }

        Pac.RefreshSkillDetail ( nSkillId );

    }

    /// <summary>
    /// Refreshes the UIRes display, then decides again which exchange buttons the guild's point
    /// total can afford. The 'as' cast gives null while slot 0 is empty, so the castle step is
    /// skipped before the window has been created.
    /// </summary>
    public void RefreshExchangePoint()
    {
        var cb = m_GuildBuildPage[0] as CastleBuild;
        UIRes.Refresh();
        if (cb != null) cb.RefreshExchangePoint();
    }

    /// <summary>
    /// Passes to AllocPage.Refresh, which rebuilds the allocation list only while that tab is
    /// visible. A hidden tab is rebuilt when it is next opened.
    /// </summary>
    public void RefreshAlloc()
    {
        var cb = m_GuildBuildPage[0] as CastleBuild;
        if (cb != null) cb.RefreshAlloc();
    }

    /// <summary>
    /// Adds one allocation record row to the castle's record tab. CastleBuild.AddRecord ignores the
    /// call until its scroll group exists, and also when the item id has no table row.
    /// </summary>
    public void AddAllocRecord(SoulProtocol.guild_alloc_record r)
    {
        var cb = m_GuildBuildPage[0] as CastleBuild;
        if (cb != null) cb.AddRecord(r);

    }

    /// <summary>
    /// Sets the level text on one skill tile from the role's current level for that skill.
    /// </summary>
    public void UpSkillLv ( int nSkill )
    {
        if ( m_rootNode == null )
        {
            return;
        }

        PalaceBuild Pac = ( PalaceBuild ) m_GuildBuildPage[3];

        Pac.UpSkillLv ( nSkill );
    }

    /// <summary>
    /// Brings the level text of every learned skill up to date, one UpSkillLv call per key of the
    /// role's dict_skill. Tiles of skills the role has no level for keep their text.
    /// </summary>
    public void UpSkillMax ()
    {
        if ( m_rootNode == null )
        {
            return;
        }

        PalaceBuild Pac = ( PalaceBuild ) m_GuildBuildPage[3];
        EGuildRole tSelfRole = LSingleton<MGuild>.Instance.GetRoleData ();

        foreach ( int id in tSelfRole.dict_skill.Keys )
        {
            Pac.UpSkillLv ( id );
        }


    }

    /// <summary>
    /// Opens the window if needed and selects the page whose table name equals buildName; returns
    /// false when no name matches. Example: if the table string splits into A/B/C/D and buildName
    /// is C, index 2 matches and the prayer page is shown. The selection goes through
    /// BuildIcon.SelectBuild, so the icon marker and the visible page stay in step.
    /// </summary>
    public bool SelectGuildBuild ( string buildName )
    {
        // sBuildNames starts as four null slots, so a null first entry means OnCreateUI has not
        // filled it yet. Loading the names here lets a lookup work before the window exists.
        if ( sBuildNames[0] == null )
        {
            sBuildNames = LSingleton<MCsv>.Instance.Str ( "Guild_Build_Model_Name" ).Split ( '/' );
        }

        for ( int index = 0; index < 4; index++ )
        {
            if ( buildName.CompareTo ( sBuildNames[index] ) == 0 )
            {
                // Opening the window here makes sure m_BuildIcon and the pages exist before
                // SelectBuild is called on them.
                if ( m_rootNode == null )
                {
                    CreateUI ( );
                }

                m_BuildIcon.SelectBuild ( (GUILD_BUILD_TYPE) index );

                return true;
            }
        }

        return false;
    }

    #region VARABLE

    /// <summary>
    /// 当前页面
    /// </summary>
    protected GUILD_BUILD_TYPE m_nPageType = GUILD_BUILD_TYPE.GUILD_BUILD_ALTAR;

    /// <summary>
    /// 关闭界面
    /// </summary>
    protected FUIButton m_onClose = null;

    /// <summary>
    /// 建筑界面根节点
    /// </summary>
    protected GameObject m_rootNode = null;

    /// <summary>
    /// One page per building, indexed by GUILD_BUILD_TYPE: 0 CastleBuild, 1 CampBuild, 2
    /// AlterBuild, 3 PalaceBuild. Several methods cast a fixed slot to its concrete type, so this
    /// layout must not change.
    /// </summary>
    protected GuildBuild[] m_GuildBuildPage = new GuildBuild[4];

    protected FUISprite m_spBg = null;

    protected BuildIcon m_BuildIcon = null;

    /// <summary>
    /// Building names in enum order. The four null slots it starts with are what SelectGuildBuild
    /// checks to decide whether the names still need loading.
    /// </summary>
    protected string[] sBuildNames = new string[4];
    #endregion

    #region EXCLASS

    /// <summary>
    /// 建筑图标
    /// </summary>
    protected class BuildIcon
    {
        /// <summary>
        /// Only stores the parent and the callback. Nothing is drawn until CreateUI runs, and
        /// SelectBuild uses m_btnSelect, so CreateUI must run first.
        /// </summary>
        public BuildIcon ( GameObject parent, FunSelectBuild fun )
        {
            m_parent = parent;
            m_funSelectBuild = fun;
        }

        #region function
        /// <summary>
        /// Builds a vertical scroll of four clickable icons with their names, plus a selection
        /// marker that starts unbound. There are two early returns: an empty name string stops
        /// before the scroll group exists, and fewer than four names stops before any icon or the
        /// marker is made.
        /// </summary>
        public void CreateUI ()
        {
            m_rootNode = FUITool.AddEmptyObject ( m_parent, "build_icon" );
            
            m_rootNode.transform.localPosition = new Vector3 ( -16, 0, m_rootNode.transform.localPosition.z );

            string buildStrName = string.Copy ( LSingleton<MCsv>.Instance.Str ( "Guild_Build_Name" ) );

            if ( buildStrName.Length <= 0 )
            {
                LUtil.Log ( "string:Guild_Build_Name is null" );

                return;
            }

            m_sGuildName = buildStrName.Split ( '/' );

            // Registers Update as this node's update handler with Times set to 0.02; Update
            // animates the selection marker's scale.
            var eventObj = ( IFOnUpdate ) FUITool.AddEvent ( m_rootNode, FEventType.OnUpdate, Update );
            eventObj.Times = 0.02f;
            
            m_spBuildIconBg = FUI.SpriteWithId ( m_rootNode, 5004, UIWidget.Pivot.Top, 
                                                        new FVector4 ( 156, 551, -479, 279 ) );

            m_sgIcon = new FUIScrollGroup (  m_rootNode, new Vector2 ( -476, 278 ), new Vector4 ( 76, -274, 156, 551 ),
                                            new Vector2 ( 0, 20 ), FUIScrollGroup.STYLE.VERTICLE );
            
            m_sgIcon.DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;


            if ( m_sGuildName == null || m_sGuildName.Length < 4 )
            {
                return;
            }

            GameObject pIcon = null;
            FUISprite pSp = null;

            // Each icon node is named by its index, so FUIScrollGroup.Bind can later attach the
            // marker to it by that name. Nodes are spaced 158 apart; for example, index 3 sits at
            // y = -474.
            for ( int index = 0; index < 4; index++ )
            {

                pIcon = FUITool.AddEmptyObject ( m_sgIcon.GameObj, index.ToString () );

                // The sprite id comes from m_nGuildBuildIcon, indexed by building type.
                pSp = FUI.SpriteWithId ( pIcon, m_nGuildBuildIcon[index], UIWidget.Pivot.Top );
                pSp.Pivot = UIWidget.Pivot.Top;
                pSp.transform.localPosition = new Vector3 ( 18, -28, pSp.transform.localPosition.z );
                
                FUITool.AddCollider ( pIcon );
                
                // The click argument is the building type itself, which SelectIcon casts back
                // before passing it on.
                FUITool.AddEvent ( pIcon, FEventType.OnClick, SelectIcon, (GUILD_BUILD_TYPE)index );

                new FUILabel ( pIcon, m_sGuildName[index], 10111510, new FVector2 ( 75, -137 ), UIWidget.Pivot.TopLeft );

                pIcon.transform.localPosition = new Vector3 ( 0, -158 * index, pIcon.transform.localPosition.z );

                m_sgIcon.AddObject ( pIcon );
            }

            // The marker is a button under the scroll content whose two sprites sit 63.5 units
            // either side of its centre, one of them turned 180 degrees about z. It is only shown
            // and bound to an icon by SelectBuild.
            m_btnSelect = new FUIButton ( m_sgIcon.GameObj, 14500, 14500, "", -1 );
            m_btnSelect.Pivot = UIWidget.Pivot.TopLeft;
            m_btnSelect.BottomSprite.transform.localPosition = new Vector3 ( -63.5f, 0, m_btnSelect.BottomSprite.transform.localPosition.z );
            m_btnSelect.BottomSprite.transform.Rotate ( new Vector3 ( 0, 0, 1 ), 180 );

            m_btnSelect.MiddleSprite.transform.localPosition = new Vector3 ( 63.5f, 0, m_btnSelect.MiddleSprite.transform.localPosition.z );

        }
        #endregion

        #region event

        /// <summary>
        /// Ignores clicks when no callback was supplied, because SelectBuild would otherwise call a
        /// null delegate.
        /// </summary>
        protected void SelectIcon ( object obj, object arg, object isPress )
        {
            if(m_funSelectBuild == null )
            {
                return;
            }

            SelectBuild ( (GUILD_BUILD_TYPE)arg );
        }

        /// <summary>
        /// Shows the marker, binds it to the icon node named by the type's index, places it at (74,
        /// -85) and then tells the window to switch pages. A value at or above GUILD_BUILD_MAX
        /// returns before anything changes.
        /// </summary>
        public void SelectBuild ( GUILD_BUILD_TYPE nType )
        {
            if ( nType >= GUILD_BUILD_TYPE.GUILD_BUILD_MAX )
            {
                return;
            }

            if ( m_btnSelect.Active == false )
            {
                m_btnSelect.Active = true;
            }

            // Bind gets the same index string used to name the icon nodes in CreateUI. The
            // marker's local position is set after Bind.
            m_sgIcon.Bind ( m_btnSelect, ( (int)nType ).ToString () );
            m_btnSelect.transform.localPosition = new Vector3 ( 74, -85, m_btnSelect.transform.localPosition.z );
            m_funSelectBuild ( nType );
        }

        /// <summary>
        /// Makes the marker's scale pulse between about 0.9 and 1.0 while it is visible. With a
        /// rate of 0.01 and m_scl starting at 1, the first call sees m_scl &gt;= 1, flips the rate
        /// to -0.01 and scales to 0.99. The scale keeps shrinking until m_scl drops below 0.9, and
        /// then the rate flips back to +0.01.
        /// </summary>
        protected void Update ( object obj, object arg, object isPress )
        {
            if ( m_btnSelect == null )
            {
                return;
            }

            if ( m_btnSelect.Active == false )
            {
                return;
            }

            // The limit test runs before the step, so the value turns one step after crossing a
            // limit.
            if ( m_scl >= 1.0f || m_scl < 0.9f )
            {
                m_sclRate *= -1;
            }

            m_scl = m_scl + m_sclRate;

            m_btnSelect.transform.localScale = m_vSelectedScl * m_scl;

        }
        #endregion
        #region variable

        protected FunSelectBuild m_funSelectBuild = null;

        /// <summary>
        /// 建筑图标根节点
        /// </summary>
        protected GameObject m_rootNode = null;

        /// <summary>
        /// 父节点
        /// </summary>
        protected GameObject m_parent = null;

        /// <summary>
        /// 建筑图样背景
        /// </summary>
        protected FUISprite m_spBuildIconBg = null;
        
        /// <summary>
        /// 建筑图标滚动界面
        /// </summary>
        protected FUIScrollGroup m_sgIcon = null;

        /// <summary>
        /// 选中页图标
        /// </summary>
        protected FUIButton m_btnSelect = null;
        
        /// <summary>
        /// Sprite ids for the four icons, indexed by building type; the first and last entries hold
        /// the same id.
        /// </summary>
        protected int[] m_nGuildBuildIcon = new int[4] { 14308, 14306, 14307, 14308 };

        /// <summary>
        /// Names split from the table string. CreateUI stops before building icons when there are
        /// fewer than four.
        /// </summary>
        protected string[] m_sGuildName = null;

        /// <summary>
        /// 选中状态缩放
        /// </summary>
        protected Vector3 m_vSelectedScl = new Vector3 ( 1, 1, 1 );

        /// <summary>
        /// 缩放比率
        /// </summary>
        protected float m_sclRate = 0.01f;

        /// <summary>
        /// 缩放量
        /// </summary>
        protected float m_scl = 1;

        #endregion

    }

    /// <summary>
    /// 建筑基类
    /// </summary>
    abstract protected class GuildBuild
    {

        #region function
        /// <summary>
        /// Each page must assign m_rootNode here; Active does nothing until it has.
        /// </summary>
        public abstract void CreateUI ( GameObject parent );

        /// <summary>
        /// Shows or hides the whole page. Before CreateUI has set m_rootNode, the call does
        /// nothing.
        /// </summary>
        public void Active ( bool bActive )
        {
            if ( m_rootNode == null )
            {
                return;
            }

            m_rootNode.SetActive ( bActive );
        }

        #endregion

        #region variable
        protected GameObject m_rootNode = null;
        #endregion
    }

    /// <summary>
    /// 军营页
    /// </summary>
    protected class CampBuild : GuildBuild
    {
        protected const int Row_Line = 4;

        #region function
        /// <summary>
        /// Lists one TaskLine for each task in the guild's task data that has a table row, and
        /// counts the finished tasks and the finished ones still unclaimed for the two totals at
        /// the bottom. Example: tasks at 5/5 unclaimed, 3/5, and 10/10 claimed give 2 finished and
        /// 1 claimable.
        /// </summary>
        public override void CreateUI ( GameObject parent )
        {
            // Both counters are summed into fields during the loop, so they start from zero here.
            m_nFinishNum = 0;
            m_nCanGet = 0;

            m_rootNode = FUITool.AddEmptyObject ( parent, "CampBuild" );

            m_spBg = FUI.SpriteWithId ( m_rootNode, 5004, UIWidget.Pivot.Top,
                                        new FVector4 ( 806, 551, -314, 278 ) );

            FUI.Label ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "guild_camp" ), 12101612, UIWidget.Pivot.TopRight, new FVector2 (  0, 344 ) );

            /////////////////////////////////////////////
            //任务行
            m_listView = new FUIScrollGroup ( m_rootNode, new Vector2 ( -309, 268 ), new Vector4 ( 397.5f, -267, 792, 536 ) ,
                                              new Vector2 ( 0, 10 ), FUIScrollGroup.STYLE.VERTICLE );

            // Only rows that get a TaskLine use up an index, so a skipped task id leaves no gap in
            // the 135-unit row spacing.
            int iIndex = 0;
            ECsvGuildTask CsvSet = null;
            TaskLine tTaskLine = null;

            EGuild tEGuild = LSingleton<MGuild>.Instance.GetGuildData();

            foreach ( guild_task_data tData in tEGuild.guild_task_data.Values )
            {
                CsvSet = LSingleton<MCsv>.Instance.Get<ECsvGuildTask> ( (uint)tData.task_id, true );

                if ( CsvSet == null )
                {
                    continue;
                }

                tTaskLine = new TaskLine();
                
                tTaskLine.CreateUI ( CsvSet, tData, m_listView.GameObj, iIndex++ );

                // Keyed by task_id. RefreshLine later looks the row up by the table row's id, so
                // the two must be equal for updates to reach it. Dictionary.Add throws on a
                // repeated key.
                m_tTaskLineDict.Add ( tData.task_id, tTaskLine );

                if ( tData.target_num >= CsvSet.target_num )
                {
                    ++m_nFinishNum;

                    // Claimed means bGet is greater than zero; zero or below counts as not yet
                    // claimed.
                    if ( tData.bGet <= 0 )
                        ++m_nCanGet;
                }
            }

            // The first pair creates the caption labels. The second pair reassigns m_lbFinish and
            // m_lbGet to the number labels, which are the ones RefreshLine rewrites; the caption
            // labels stay in the scene.
            m_lbFinish = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Task_Finish_Num" ), 10131510, new FVector2 ( -261, -294 ), UIWidget.Pivot.Top );
            m_lbGet = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Task_Get_Can" ), 10131510, new FVector2 ( -40, -294 ), UIWidget.Pivot.Top );
            
            m_lbFinish = new FUILabel ( m_rootNode, m_nFinishNum.ToString (), 10111810, new FVector2 ( -106, -299 ), UIWidget.Pivot.Top );
            m_lbGet = new FUILabel ( m_rootNode, m_nCanGet.ToString (), 10111810, new FVector2 ( 103, -299 ), UIWidget.Pivot.Top );
            
            // This button opens UIGuildCampRule through OnDetailRule.
            m_btnDetail = new FUIButton ( m_rootNode, 3060, "", -1 );
            m_btnDetail.transform.localPosition = new Vector3 ( -512, 319, m_btnDetail.transform.localPosition.z );
            m_btnDetail.AddEvent ( FEventType.OnClick, OnDetailRule );

            m_spBanner = FUI.SpriteWithId ( m_rootNode, 5006, UIWidget.Pivot.TopLeft,
                                        new FVector4 ( 751, 15, 94, 280 + 0.5f ) );
        }

        void OnDetailRule ( object obj, object arg, object isPress )
        {
            UIGuildCampRule.Instance.CreateUI ();
        }

        /// <summary>
        /// Redraws the one TaskLine keyed by the table row's id, if there is one. Both totals are
        /// then counted again over all guild tasks instead of being adjusted, so they match the
        /// data whatever changed.
        /// </summary>
        public void RefreshLine ( ECsvGuildTask tSet, guild_task_data tData )
        {
            m_nFinishNum = 0;
            m_nCanGet = 0;

            TaskLine CurPage;

            if ( m_tTaskLineDict.ContainsKey ( (int)tSet.id ) == true )
            {
                CurPage = m_tTaskLineDict[(int)tSet.id];

                CurPage.RereshLine ( tSet, tData );
            }

            EGuild tEGuild = LSingleton<MGuild>.Instance.GetGuildData ();

            // Every task in the guild data is tested against the target of its own table row.
            foreach ( guild_task_data tDataTmp in tEGuild.guild_task_data.Values )
            {
                ECsvGuildTask tSetTmp = LSingleton<MCsv>.Instance.Get<ECsvGuildTask> ( (uint)tDataTmp.task_id, true );

                if ( tSetTmp == null )
                {
                    continue;
                }

                if ( tDataTmp.target_num >= tSetTmp.target_num )
                {
                    ++m_nFinishNum;

                    if ( tDataTmp.bGet <= 0 )
                        ++m_nCanGet;
                }
            }
            
            // These are the number labels created second in CreateUI.
            m_lbFinish.text = m_nFinishNum.ToString ();
            m_lbGet.text = m_nCanGet.ToString ();
        }
        #endregion

        #region variable
        protected FUISprite m_spBg = null;
        
        protected FUISprite m_spTitle = null;
        protected FUILabel m_lbFinish = null;
        protected FUILabel m_lbGet = null;
        
        protected FUILabel m_lbFinishText = null;
        protected FUILabel m_lbGetText = null;

        protected FUIButton m_btnDetail = null;

        

        protected FUIScrollGroup m_listView = null;
        
        protected FUISprite m_lvTitleBg = null;
     
        protected FUISprite m_spBanner = null;

        protected int m_nFinishNum = 0;
        protected int m_nCanGet = 0;

        protected FUISprite m_lvBaseLine = null;

        protected Dictionary<int, TaskLine> m_tTaskLineDict = new Dictionary<int, TaskLine>();
        #endregion

        #region EXCLASS
        /// <summary>
        /// One task row: title, progress text and bar, reward values, reward item icons read from
        /// the row's JSON, and a claim button or a claimed label.
        /// </summary>
        protected class TaskLine
        {
           
            /// <summary>
            /// Row state worked out in RereshLine from bGet and progress; it only decides how the
            /// claim area is drawn.
            /// </summary>
            protected enum TASK_STATE
            {
                TASK_STATE_NOT_FINISH = 0,
                TASK_STATE_FINISHED,
                TASK_STATE_GET,
            }

            #region function
            /// <summary>
            /// Builds the row at y = -135 * nIndex (row 2 sits at -270) under the list, then fills
            /// it through RereshLine. m_nData keeps the task's table id for the claim request.
            /// </summary>
            public void CreateUI ( ECsvGuildTask tSet, guild_task_data tData, GameObject parent, int nIndex )
            {
                m_nData = (int)tSet.id;

                GameObject pRootNode = FUITool.AddEmptyObject ( parent, tSet.id.ToString () );
                pRootNode.transform.localPosition = new Vector3 ( 0, -nIndex * 135, pRootNode.transform.localPosition.z );

                // Split on '/'. Entry 0 is the button text for unfinished and finished tasks,
                // entry 1 the label text once claimed, so the string needs at least two parts.
                m_getText = LSingleton<MCsv>.Instance.Str ( "Guild_Task_State_Text" ).Split ( '/' );
                
                //line
                FUI.SpriteWithId ( pRootNode, 5008, UIWidget.Pivot.Top,
                                new FVector4 ( 785, 7, 5, -115 ) );

                //label
                new FUILabel ( pRootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Task_Pro" ), 10101815, new FVector2 ( 76, -60 ), UIWidget.Pivot.TopLeft );
                new FUILabel ( pRootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Task_Reward" ), 10101815, new FVector2 ( 76, -97 ), UIWidget.Pivot.TopLeft );

                new FUILabel ( pRootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Task_Num3" ), 10102315, new FVector2 ( 162, -97 ), UIWidget.Pivot.TopLeft );
                new FUILabel ( pRootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Task_Num2" ), 10102315, new FVector2 ( 313, -97 ), UIWidget.Pivot.TopLeft );

                m_lbTitle = new FUILabel ( pRootNode, ".", 10111510, new FVector2 ( 40, -23), UIWidget.Pivot.Center );
                m_lbPro = new FUILabel ( pRootNode, ".", 10111510, new FVector2 ( 250, -60 ), UIWidget.Pivot.TopLeft );
               
                m_lbDev = new FUILabel ( pRootNode, ".", 10102315, new FVector2 ( 204, -97 ), UIWidget.Pivot.Center );
                m_lbMoney = new FUILabel ( pRootNode, ".", 10102315, new FVector2 ( 211, -97 ), UIWidget.Pivot.Center );
                m_lbRole = new FUILabel ( pRootNode, ".", 10102315, new FVector2 ( 353, -97 ), UIWidget.Pivot.Center );

                // When SConfig.IsEN is true, the role-value label's LocalPosition is replaced with
                // (22, 0, 0).
                if ( SConfig.IsEN () )
                {
                    m_lbRole.LocalPosition = new Vector3(22,0,0);
                }

                //state
                m_btnGet = new FUIButton ( pRootNode, 3073, ".", 11102315 );
                m_btnGet.AddEvent ( FEventType.OnClick, OnGetReward );

                m_lbGet = new FUILabel ( pRootNode, ".", 10111010, new FVector2 ( 700, -60 ), UIWidget.Pivot.TopLeft );

                m_btnGet.transform.localPosition = new Vector3 ( 700, -57, m_btnGet.transform.localPosition.z );

                //progress
                m_proBack = FUISprite.Create ( pRootNode, 2073, new FVector2 ( 250, -60 ), UIWidget.Pivot.TopLeft );
                m_proBack.LocalScal = new Vector3 ( 280, 25 );


                // The front bar is a horizontally filled sprite placed over the back bar, so
                // RereshLine shows progress through FillAmount alone.
                m_proFront = FUISprite.Create ( pRootNode, 2074, new FVector2 ( 250, -60 ), UIWidget.Pivot.TopLeft );
                m_proFront.LocalScal = new Vector3 ( 268, 17 );
                m_proFront.Type = UISprite.Type.Filled;
                m_proFront.FillDirection = UISprite.FillDirection.Horizontal;

                //package

                m_pack = FUISprite.Create ( pRootNode, 10054, new FVector2 ( 450, -97 ), UIWidget.Pivot.TopLeft );
                m_packNum = new FUILabel ( pRootNode, " ", 15102315, new FVector2 ( 480, -97 ), UIWidget.Pivot.TopLeft );

                m_pack.Active = false;
                m_packNum.Active = false;

                ////奖励物品
                LitJson.JsonData file = tSet.task_reward;

                // The reward JSON is an object that maps item ids, stored as key strings, to
                // counts. Each reward gets a clickable icon and a count label, laid out left to
                // right from x = 445 in 30-unit steps; the third reward sits at x = 505, with its
                // count at x = 529.
                Vector3 iconPos = new Vector3 ( 445, -94, 0 );
                Vector3 iconOffset = new Vector3 ( 30, 0, 0 );

                int iItemId;
                int iItemNum;

                ECsvItem tItemSet;

                FUIButton spItemIcon;

                foreach ( string keyTmp in file.Inst_Object.Keys )
                {
                    // Convert.ToInt32 throws when a key is not an integer string.
                    iItemId = Convert.ToInt32( keyTmp );
                    iItemNum = file[keyTmp].ToInt32 ();

                    tItemSet = LSingleton<MCsv>.Instance.Get<ECsvItem> ( (uint)iItemId, true );
                    spItemIcon = new FUIButton ( pRootNode, tItemSet.icon, "", -1 );
                    spItemIcon.LocalScal = new Vector3 ( 55, 55 );

                    spItemIcon.LocalPosition = iconPos;

                    // The item id is the click argument, and OnItemInfo casts it back to uint.
                    spItemIcon.AddEvent ( FEventType.OnClick, OnItemInfo, tItemSet.id );

                    new FUILabel ( pRootNode, iItemNum.ToString (), 15102315, 
                                    new FVector2 ( iconPos.x + 24, iconPos.y - 3 ), UIWidget.Pivot.Center );

                    iconPos += iconOffset;

                }

                RereshLine ( tSet, tData );
            }

            /// <summary>
            /// Sets the item id on the tip window before creating it, so the tip is built for that
            /// item.
            /// </summary>
            public void OnItemInfo(object obj, object args, object backargs)
            {
                uint itemID = (uint)args;
                UIHerosoulMarketTips.Instance.mItemid = itemID;
                UIHerosoulMarketTips.Instance.CreateUI();
            }

            /// <summary>
            /// Returns when CreateUI has not built the labels yet. Otherwise it sets the title, the
            /// 'progress/target' text and the bar fill (3 of 5 gives '3/5' and 0.6), and the reward
            /// values. It then picks the state: claimed (bGet &gt; 0) wins over progress, progress
            /// &gt;= target means finished, and anything else is not finished. The dev value label
            /// is filled but kept hidden.
            /// </summary>
            public void RereshLine ( ECsvGuildTask tSet, guild_task_data tData )
            {
                if ( m_lbTitle == null )
                {
                    return;
                }

                string progressTxt = string.Format ( "{0}/{1}", tData.target_num, tSet.target_num );

                m_lbTitle.text = tSet.title;
                m_lbPro.text = progressTxt;

                m_proFront.FillAmount = tData.target_num / (float)tSet.target_num;

                m_lbDev.text = tSet.task_dev_value.ToString ();
                m_lbDev.Active = false;
                m_lbMoney.text = tSet.task_money.ToString ();
                m_lbRole.text = tSet.task_fortune_value.ToString ();

                TASK_STATE tState = TASK_STATE.TASK_STATE_NOT_FINISH;

                if ( tData.bGet > 0 )
                {
                    tState = TASK_STATE.TASK_STATE_GET;
                }
                else if ( tData.target_num >= tSet.target_num )
                {
                    tState = TASK_STATE.TASK_STATE_FINISHED;
                }

                // Unfinished and finished both show the button with text entry 0 and differ only
                // in its back sprite id. Claimed hides the button and shows entry 1 as a plain
                // label.
                switch ( tState )
                {
                    case TASK_STATE.TASK_STATE_NOT_FINISH:
                        m_btnGet.Active = true;
                        m_lbGet.Active = false;
                        m_btnGet.Text = m_getText[0];
                        m_btnGet.BackSprite.IconId = 3075;
                        break;
                    case TASK_STATE.TASK_STATE_FINISHED:
                        m_btnGet.Active = true;
                        m_lbGet.Active = false;
                        m_btnGet.Text = m_getText[0];
                        m_btnGet.BackSprite.IconId = 3073;
                        break;
                    case TASK_STATE.TASK_STATE_GET:
                        m_btnGet.Active = false;
                        m_lbGet.Active = true;
                        m_lbGet.text = m_getText[1];
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Sends the claim request for this row's task id. The row itself is not changed here;
            /// it is redrawn by RefreshLine.
            /// </summary>
            void OnGetReward(object obj, object arg, object isPress)
            {
                LSingleton<CGuild>.Instance.SendBuildOp(OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_GET_TASK_REWARD, m_nData);
            }
            #endregion

            #region variable
            protected GameObject m_rootNode = null;

            protected FUILabel m_lbTitle = null;
            protected FUILabel m_lbPro = null;

            protected FUILabel m_lbDev = null;
            protected FUILabel m_lbMoney = null;
            protected FUILabel m_lbRole = null;
            
            protected FUIButton m_btnGet = null;
            protected FUILabel m_lbGet = null;
            
            protected FUISprite m_proBack = null;
            protected FUISprite m_proFront = null;

            protected FUISprite m_pack = null;
            protected FUILabel m_packNum = null;
            
            protected string[] m_getText = null;
           
            protected int m_nData = 0;
            
            #endregion

        }
        #endregion
    }

    /// <summary>
    /// 祭坛页
    /// </summary>
    protected class AlterBuild : GuildBuild
    {
       
        #region function
        /// <summary>
        /// Builds the prayer page: a vertical scroll for prayer records that moves to the bottom
        /// when full, a horizontal scroll for guild buffs, labels for the personal buff's name,
        /// effect and countdown, the remaining prayer count, the cooldown countdown and the pray
        /// button. It ends by drawing the state for the role's current buff id and rebuilding the
        /// records from guild data.
        /// </summary>
        public override void CreateUI(GameObject parent)
        {
            m_rootNode = FUITool.AddEmptyObject(parent, "guild_alter_build");

            FUI.Label ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "guild_alter" ), 12101612, UIWidget.Pivot.TopRight, new FVector2 ( 0, 344 ) );

            //banner 
            m_spBg = FUI.SpriteWithId ( m_rootNode, 5004, UIWidget.Pivot.Top, new FVector4 ( 806, 551, -314, 278 ) ); 

            m_lbRecordTitle = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Alter_Pary_Record" ), 11111710, new FVector2 ( 70, 238 ), UIWidget.Pivot.TopLeft );

            m_sgRecordDetail = new FUIScrollGroup ( m_rootNode, new Vector2 ( -236, 199 ), new Vector4(319, -116, 754, 262), 
                                                    new Vector2(0,10), FUIScrollGroup.STYLE.VERTICLE );

            m_sgBuff = new FUIScrollGroup ( m_rootNode, new Vector2 ( -249, -94 ), new Vector4 ( 319, -44, 697, 119 ),
                                                    new Vector2 ( 0, 1), FUIScrollGroup.STYLE.HORIZONTAL );
            
            m_sgRecordDetail.DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
            m_sgRecordDetail.IsAutoMoveToBottomWhenFull = true;

            m_sgBuff.DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
          
            // The personal buff icon is created on first use in RefreshBuff, because its sprite id
            // comes from the buff's table row.
            m_spBuff = null;

            m_spBuffName = new FUILabel ( m_rootNode, "", 11111710, new FVector2 ( -164, -104 ), UIWidget.Pivot.Center );

            m_lbContinueTime = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Alter_Buff_Time" ), 10131510, new FVector2 ( -164, -184 ), UIWidget.Pivot.Center );
            
            m_lbContinueTimeText = new FUILabel ( m_rootNode, "00:00", 10111810, new FVector2 ( -64, -184 ), UIWidget.Pivot.Center );
            
            m_lbBuffFun = new FUILabel ( m_rootNode, " ", 10131510, new FVector2 ( -164, -142 ), UIWidget.Pivot.Center );

            m_lbDetail = new FUILabel ( m_rootNode, "", 10102010, new FVector2 ( 205, -231 ), UIWidget.Pivot.TopLeft );
            new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Pray_LeftTime" ), 10101710, new FVector2 ( -205, -231 ), UIWidget.Pivot.TopLeft );
            m_lbLeftTime = new FUILabel ( m_rootNode, " ", 10101510, new FVector2 ( -116, -231 ), UIWidget.Pivot.TopLeft );

            m_lbCDTips = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_pray_CDTime" ), 10101710, new FVector2 ( 42, -231 ), UIWidget.Pivot.TopLeft );
            m_lbCD = new FUILabel ( m_rootNode, " ", 10101310, new FVector2 ( 141, -231 ), UIWidget.Pivot.TopLeft );

            m_btnPary = new FUIButton ( m_rootNode, 3072, LSingleton<MCsv>.Instance.Str ( "qiDao" ), 12101612 );
            m_lbParied = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Paried_Detail" ), 10111310, new FVector2 ( 300.8f, -229.5f ), UIWidget.Pivot.TopLeft );
            m_btnPary.transform.localPosition = new Vector3 ( 392, -310, m_btnPary.transform.localPosition.z );
            m_btnPary.AddEvent ( CYDATO.FEventType.OnClick, OnPary );

            m_spBanner = FUI.SpriteWithId ( m_rootNode, 5006, UIWidget.Pivot.TopLeft,
                                                 new FVector4 ( 751, 15, 94, 280 + 0.5f ) );

            m_spDivide = FUI.SpriteWithId ( m_rootNode, 5008, UIWidget.Pivot.TopLeft,
                                                 new FVector4 ( 695, 7, 72, -65 ) );

            EGuild tEGuild = LSingleton<MGuild>.Instance.GetGuildData ();

            BuffData tBuffData = LSingleton<MGuild>.Instance.GetRoleData().tBuffData;

            // The buff state is drawn before the records; both read MGuild data as it is now.
            RefreshBuff ( tBuffData.buff_id );

            RefreshRecord ( tEGuild );
        }

        /// <summary>
        /// Clears the list and resets nIndex, so rows are numbered from 0 again. AddRecord uses
        /// nIndex++ to give each row its y position.
        /// </summary>
        public void RefreshRecord ( EGuild tEGuild )
        {
            m_sgRecordDetail.Clear ();
            nIndex = 0;
            foreach ( guild_record_data tData in tEGuild.building_record_data )
            {
                AddRecord ( tData );
            }
        }

        /// <summary>
        /// First sets the remaining prayer count to guild_pary_max minus pary_times (3 and 1 give
        /// 2), then picks one of two layouts. id 0 means no personal buff: the buff widgets hide,
        /// the guild buff list shows, and either the cooldown countdown (when tBuffCD.begin is set)
        /// or the altar detail text appears. A non-zero id shows the personal buff panel and hides
        /// the list, detail and cooldown caption. If that id has no buff table row, the list layout
        /// is used instead.
        /// </summary>
        public void RefreshBuff ( uint id )
        {
            EGuild tEGuild = LSingleton<MGuild>.Instance.GetGuildData ();
            EGuildRole tRoleData = LSingleton<MGuild>.Instance.GetRoleData ();

            LUtil.UseVariable ( tRoleData );
            BUffCD tBuffCD = tRoleData.tBuffCD;

            int nParyLeftTime = tEGuild.guild_pary_max - tRoleData.pary_times;

            m_lbLeftTime.text = nParyLeftTime.ToString ();


            if ( id == 0 )
            {
                if (m_spBuff != null)
                    m_spBuff.Active = false;
                m_spBuffName.Active = false;
                m_lbContinueTime.Active = false;
                m_lbContinueTimeText.Active = false;
                m_lbBuffFun.Active = false;

                m_sgBuff.Active = true;
                if(tBuffCD.begin)
                {
                    m_lbDetail.Active = false;
                    m_lbCDTips.Active = true;
                    m_lbCD.Active = true;

                    // Attaches the countdown handler, which rewrites m_lbCD from the role's
                    // tBuffCD on each update.
                    m_lbCD.AddEvent ( FEventType.OnUpdate, OnBuffCDUpdate );
                }
                else
                {
                    m_lbDetail.Active = true;
                    // The detail text inserts the fortune_value of the building row for the altar
                    // level into a format string. It is hidden again below when no prayers remain.
                    ECsvGuildBuilding tBuildSet = LSingleton<MCsv>.Instance.Get<ECsvGuildBuilding> ( (uint)tEGuild.guild_altar_lv, true );
                    m_lbDetail.text = string.Format ( LSingleton<MCsv>.Instance.Str ( "Guild_Alter_Buff_Detail" ), tBuildSet.fortune_value );

                    m_lbCDTips.Active = false;
                    m_lbCD.Active = false;

                    if ( nParyLeftTime == 0 )
                    {
                        m_lbDetail.Active = false;
                    }
                }

                RefreshGuildBuff ();
                return;
            }
            else
            {
                if ( m_spBuff != null)
                    m_spBuff.Active = true;
                m_spBuffName.Active = true;
                m_lbContinueTime.Active = true;
                m_lbContinueTimeText.Active = true;
                m_lbBuffFun.Active = true;

                // In this layout the guild buff list, the 'already prayed' label, the detail text
                // and the cooldown caption are all hidden.
                m_sgBuff.Active = false;
                m_lbParied.Active = false;
                m_lbDetail.Active = false;
                m_lbCDTips.Active = false;
            }

            ECsvBuffLv CsvBuffLvSet = LSingleton<MCsv>.Instance.Get<ECsvBuffLv> ( id, true );

            if ( CsvBuffLvSet == null )
            {
                if(m_spBuff != null)
                    m_spBuff.Active = false;
                m_spBuffName.Active = false;
                m_lbContinueTime.Active = false;
                m_lbContinueTimeText.Active = false;
                m_lbBuffFun.Active = false;

                m_sgBuff.Active = true;
                RefreshGuildBuff ();
                return;
            }

            // On later calls the existing sprite is reused and only its IconId is changed when the
            // buff's icon differs.
            if ( m_spBuff == null )
            {
                m_spBuff = FUI.SpriteWithId ( m_rootNode, CsvBuffLvSet.ico, UIWidget.Pivot.TopLeft,
                                                new FVector4 ( 70, 70, -232, -143 ) );
            }
            else
            {
                m_spBuff.Active = true;

                if(m_spBuff.IconId != CsvBuffLvSet.ico)
                    m_spBuff.IconId = CsvBuffLvSet.ico;
            }

            m_spBuffName.text = CsvBuffLvSet.title;
            m_lbBuffFun.text = CsvBuffLvSet.desc;

            // The buff id is passed as the event argument so OnBuffUpdate knows which buff it is
            // counting down.
            m_lbContinueTimeText.AddEvent ( FEventType.OnUpdate, OnBuffUpdate, id );
        }

        /// <summary>
        /// Remaining time = duration - (now - start). Both stored values go through
        /// UnixTime2DateTime, so DurTime minus the elapsed TimeSpan is still a date measured from
        /// the same base. Comparing it with UnixTime2DateTime(0) asks whether any time is left.
        /// Example: a 600 s buff started 100 s ago leaves 500 s, shown through the date's minute
        /// and second fields. Once no time is left, the label keeps its last text.
        /// </summary>
        public void OnBuffUpdate ( object obj, object arg, object isPress )
        {
            FUILabel label = (FUILabel)obj;
            uint id = (uint)arg;

            EGuildRole tEGuildRoleData = LSingleton<MGuild>.Instance.GetRoleData ();
            BuffData tBuffData = tEGuildRoleData.tBuffData;

            LSingleton<MCsv>.Instance.Get<ECsvBuffLv> ( id, true );

            DateTime StartTime = LUtil.UnixTime2DateTime ( (uint)tBuffData.buff_start_time );
            DateTime DurTime = LUtil.UnixTime2DateTime ( tBuffData.buff_dur_time );
            DateTime GoneTime = DurTime - ( DateTime.Now - StartTime );

            if ( GoneTime > LUtil.UnixTime2DateTime ( 0 ) )
            {
                label.text = GoneTime.ToString ( "mm:ss" );
            }

        }

        /// <summary>
        /// The same countdown as OnBuffUpdate, driven by the role's tBuffCD start time (statr_time)
        /// and length (last_time), and written into m_lbCD.
        /// </summary>
        public void OnBuffCDUpdate ( object obj, object arg, object isPress )
        {
            FUILabel label = (FUILabel)obj;

            EGuildRole tEGuildRoleData = LSingleton<MGuild>.Instance.GetRoleData ();
            BUffCD tBuffCD = tEGuildRoleData.tBuffCD;

            DateTime StartTime = LUtil.UnixTime2DateTime ( tBuffCD.statr_time );
            DateTime DurTime = LUtil.UnixTime2DateTime ( tBuffCD.last_time );
            DateTime GoneTime = DurTime - ( DateTime.Now - StartTime );

            if ( GoneTime > LUtil.UnixTime2DateTime ( 0 ) )
            {
                label.text = GoneTime.ToString ( "mm:ss" );
            }
        }

        /// <summary>
        /// Shows the 'already prayed' label when pary_times has reached guild_pary_max, then
        /// rebuilds the guild buff list in two rows. Entry n goes to column n/2 (245 units apart)
        /// and row n%2 (60 units apart), so entries 0, 1, 2 and 3 land at (0,0), (0,-60), (245,0)
        /// and (245,-60). Each title sits 57 units right of and 7 below its icon. Iteration stops
        /// at the first key 0.
        /// </summary>
        public void RefreshGuildBuff ( )
        {
            EGuild tEGuild = LSingleton<MGuild>.Instance.GetGuildData ();
            EGuildRole tRoleDat = LSingleton<MGuild>.Instance.GetRoleData ();

            // Returns when the guild data is null; the check comes before that data is used.
            if ( tEGuild == null )
            {
                return;
            }

            if ( tRoleDat.pary_times >= tEGuild.guild_pary_max )
            {
                m_lbParied.Active = true;
            }
            else
            {
                m_lbParied.Active = false;
            }


            m_sgBuff.Clear ();

            int iOffset = 0;
            ECsvBuffLv CsvBuffLvSet = null;
            FUISprite spBuffIcon = null;
            GameObject objTemp = null;

            foreach ( uint id in tEGuild.guild_buff_data.Keys )
            {
                if(id == 0)
                {
                    break;
                }

                CsvBuffLvSet = LSingleton<MCsv>.Instance.Get<ECsvBuffLv> ( id, true );

                objTemp = FUITool.AddEmptyObject ( m_sgBuff.GameObj, iOffset.ToString () );
                objTemp.transform.localPosition = new Vector3(-15, 15);
                spBuffIcon = FUI.SpriteWithId ( objTemp, CsvBuffLvSet.ico, UIWidget.Pivot.Top );

                spBuffIcon.transform.localPosition = new Vector3 ( ( iOffset / 2 ) * 245, ( iOffset % 2 ) * -60, spBuffIcon.transform.localPosition.z );

                StringBuilder strbd = new StringBuilder();
                strbd.Append(CsvBuffLvSet.title);

                new FUILabel ( objTemp, strbd.ToString(), 10101510, 
                                new FVector2 ( ( iOffset / 2 ) * 245 + 57, ( iOffset % 2 ) * -60 - 7 ), UIWidget.Pivot.Top );

                m_sgBuff.AddObject ( objTemp );

                ++iOffset;
            }
        }

       
        /// <summary>
        /// Adds a row at the next index. Rows are never removed one by one, only all at once by
        /// RefreshRecord's Clear.
        /// </summary>
        public void AddRecord ( guild_record_data tData )
        {
            new RecordLine ( m_sgRecordDetail, tData, nIndex++ );
        }

        /// <summary>
        /// Refuses locally with an error box while a buff is active or in cooldown; otherwise sends
        /// the pray request.
        /// </summary>
        public void OnPary ( object obj, object arg, object isPress )
        {
            GuildBuffState tGuildBuffState = LSingleton<MGuild>.Instance.GetRoleData().tBuffState;

            if ( tGuildBuffState == GuildBuffState.InBuff )
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox ( "Guild_Error_36", true );
                return;
            }

            if ( tGuildBuffState == GuildBuffState.InCD )
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox ( "Guild_Error_30", true );

                return;
            }

            LSingleton<CGuild>.Instance.SendBuildOp ( OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_PARY );
        }
        #endregion

        #region variable
        protected FUISprite m_spTitle = null;
        protected FUILabel m_lbRecordTitle = null;

        protected List<RecordLine> m_RecordList = new List<RecordLine>();
        protected FUISprite m_spBg = null;

      
        protected FUIScrollGroup m_sgRecordDetail = null;
        protected FUIScrollGroup m_sgBuff = null;

        protected FUISprite m_spBuff = null;
        protected FUILabel m_spBuffName = null;
        protected FUILabel m_lbContinueTime = null;
        protected FUILabel m_lbContinueTimeText = null;
        protected FUILabel m_lbBuffFun = null;

        protected FUILabel m_lbDetail = null;
        protected FUILabel m_lbLeftTime = null;
        protected FUILabel m_lbCDTips = null;
        protected FUILabel m_lbCD = null;
        protected FUIButton m_btnPary = null;
        protected FUISprite m_spBanner = null;
        protected FUISprite m_spDivide = null;
        protected FUILabel m_lbParied = null;

        /// <summary>
        /// Index of the next record row; only RefreshRecord resets it.
        /// </summary>
        protected int nIndex = 0;
        #endregion

        #region EXCLASS
        /// <summary>
        /// One record row at y = -30 * index (index 4 sits at -120): the date as yyyy/MM/dd, the
        /// role name in square brackets, then the buff title from table row data_value inserted
        /// into a format string. Each label's x is the previous label's x plus its LocalScal.x, so
        /// the three pieces sit end to end.
        /// </summary>
        protected class RecordLine
        {

            #region funciton
            public RecordLine(FUIScrollGroup sg, guild_record_data tData, int nIndex)
            {
                m_rootNode = FUITool.AddEmptyObject(sg.GameObj, nIndex.ToString());
                m_rootNode.transform.localPosition = new Vector3(-25, -30 * nIndex, m_rootNode.transform.localPosition.z);

                DateTime time = LUtil.UnixTime2DateTime((uint)tData.time);

                m_lbTime = new FUILabel(m_rootNode, string.Format("{0:yyyy/MM/dd}", time), 10101610, new FVector2(0, 0), UIWidget.Pivot.Top);

                m_lbName = new FUILabel(m_rootNode, "[" + tData.role_name + "]", 10111410, new FVector2(m_lbTime.transform.localPosition.x + m_lbTime.LocalScal.x, -4),
                                        UIWidget.Pivot.Top);

                ECsvBuffLv tBuffLvSet = LSingleton<MCsv>.Instance.Get<ECsvBuffLv>((uint)tData.data_value, true);

                m_lbDetail = new FUILabel(m_rootNode, string.Format(LSingleton<MCsv>.Instance.Str("Guild_Alter_Pary_Format"), tBuffLvSet.title), 10101610, new FVector2(m_lbName.transform.localPosition.x + m_lbName.LocalScal.x, 0),
                                                    UIWidget.Pivot.Top);

                sg.AddObject(m_rootNode);
            }
            #endregion

            #region varibale
            protected GameObject m_rootNode = null;

            protected FUILabel m_lbTime = null;
            protected FUILabel m_lbName = null;
            protected FUILabel m_lbDetail = null;
            
            #endregion

        }
        #endregion

    }

    /// <summary>
    /// 宫殿页
    /// </summary>
    protected class PalaceBuild : GuildBuild
    {
        #region function
        /// <summary>
        /// Builds the left detail panel (many of its labels are later hidden by
        /// RefreshSkillDetail), the right scroll of skill tiles, the upgrade button and a pulsing
        /// selection marker. It then lists the skills and selects the first one listed, if any.
        /// </summary>
        public override void CreateUI(GameObject parent)
        {
            m_rootNode = FUITool.AddEmptyObject(parent, "guild_build_palace");

            //skill dertail
            m_spDetailBg = FUI.SpriteWithId( m_rootNode, 5004, UIWidget.Pivot.Top,
                                        new FVector4( 452, 551, -320, 279 ) );

            m_spDetailIcon = null;
            m_lbDetailTitle = new FUILabel(m_rootNode, " ", 11111710, new FVector2(-165, 248), UIWidget.Pivot.Top);
            m_lbDetailLevel = new FUILabel(m_rootNode, " ", 11111710, new FVector2(-145, 214), UIWidget.Pivot.Top);
            m_lbDetailFun = new FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Palace_Skill_Fun"), 11111710, new FVector2(-145, 119), UIWidget.Pivot.Top);
            m_lbDetailProperty = new FUILabel(m_rootNode, " ", 10131510, new FVector2(-83.5f, 67), UIWidget.Pivot.TopLeft);
            m_lbFromNum = new FUILabel(m_rootNode, " ", 10111810, new FVector2(-183.5f, 34), UIWidget.Pivot.Top);
            m_lbToNum = new FUILabel(m_rootNode, " ", 10111810, new FVector2(-48, 36), UIWidget.Pivot.Top);
            
            m_spPoint = FUI.SpriteWithId( m_rootNode, 9089, UIWidget.Pivot.Top,
                                        new FVector4( 70,51, -153, 176 ) );
            
            m_lbIllustrate = new FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Palace_Skill_Illustrate"), 10101610, new FVector2(-285, -11), UIWidget.Pivot.Top);
            m_lbIllustrate.MaxWidth = 400;
            m_lbNeedLevel = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Palace_Skill_Need_Lv" ), 10131510, new FVector2 ( -280, -142 ), UIWidget.Pivot.Top );
            m_lbNeedLevelText = new FUILabel ( m_rootNode, " ", 10111810, new FVector2 ( -170, -149.5f ), UIWidget.Pivot.Top );

            m_lbNeedFortune = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Palace_Skill_Need_Ft" ), 10131510, new FVector2 ( -280, -178.6f ), UIWidget.Pivot.Top );
            m_lbNeedFortuneText = new FUILabel ( m_rootNode, " ", 10111810, new FVector2 ( -170, -187 ), UIWidget.Pivot.Top );

            m_lbCurFortune = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Palace_Skill_Cur_Ft" ), 10131510, new FVector2 ( -282, -214 ), UIWidget.Pivot.Top );
            m_lbCurFortuneText = new FUILabel ( m_rootNode, " ", 10111810, new FVector2 ( -170, -224.5f ), UIWidget.Pivot.Top );

            m_spDetailBanner = FUI.SpriteWithId ( m_rootNode, 5006, UIWidget.Pivot.TopLeft,
                                            new FVector4 ( 393, 15, -88, 280 ) );

            //明细
            m_lbCurrentSkillLevel = new FUILabel ( m_rootNode, ".", 11101715, new FVector2 ( -276, 243 ), UIWidget.Pivot.Center );
            m_lbNextSkillLevel = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Skill_Next_Level" ), 11101715, new FVector2 ( -276, 155 ), UIWidget.Pivot.Center );
            m_lbCurrentSkillEffect = new FUILabel ( m_rootNode, ".", 10102315, new FVector2 ( -276, 198 ), UIWidget.Pivot.Center );
            m_lbNextSkillEffect = new FUILabel ( m_rootNode, ".", 10102315, new FVector2 ( -276, 105 ), UIWidget.Pivot.Center );
            m_lbUpgradeSkillNeed = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Build_Upgrade_tip" ), 11101715, new FVector2 ( -160, 58 ), UIWidget.Pivot.Center );
            m_lbGuildContribution = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Skill_Upgrade_Contribution" ), 10101815, new FVector2 ( -273, 10 ), UIWidget.Pivot.Center );
            m_lbNeedContribution = new FUILabel ( m_rootNode, ".", 10102315, new FVector2 ( -159, 10 ), UIWidget.Pivot.Center );
            m_lbUpgradeSkillIntroduction = new FUILabel ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "Guild_Skill_Upgrade_Introduction" ), 10102315, new FVector2 ( -285, -193 ), UIWidget.Pivot.Center );
            m_lbUpgradeSkillIntroduction.MaxWidth = 400;

            FUI.Label ( m_rootNode, LSingleton<MCsv>.Instance.Str ( "guild_palace" ), 12101612, UIWidget.Pivot.TopRight, new FVector2 ( 0, 344 ) );

            //skill banner
            m_spAllSkillBg = FUI.SpriteWithId( m_rootNode, 5004, UIWidget.Pivot.Top,
                                   new FVector4( 333, 551, 159.5f, 279 ) );

            
            m_sgSkill = new FUIScrollGroup ( m_rootNode, new Vector2 ( 175, 265 ), new Vector4 ( 151.5f, -263.2f, 306, 530 ),
                                            new Vector2 ( 0, 3 ), FUIScrollGroup.STYLE.VERTICLE );
         
            m_spSkillBanner = FUI.SpriteWithId ( m_rootNode, 5006, UIWidget.Pivot.Top,
                                            new FVector4 ( 293, 15, 186, 290 ) );
            
            m_btnUpLevel = new FUIButton ( m_rootNode, 3072, LSingleton<MCsv>.Instance.Str ( "upLevel" ), 11102315 );
            m_btnUpLevel.transform.localPosition = new Vector3 ( -110, -87, m_btnUpLevel.transform.localPosition.z );

            m_btnUpLevel.LocalScal = new Vector3 ( 133, 66 );

            m_btnUpLevel.AddEvent ( FEventType.OnClick, OnUpLevel );

            // Drives OnUpdate, which makes the marker's back sprite pulse while the marker is
            // shown.
            var eventObj = ( IFOnUpdate ) FUITool.AddEvent ( m_sgSkill.GameObj, FEventType.OnUpdate, OnUpdate );
            eventObj.Times = 0.02f;

            // The marker starts hidden and is first shown by OnSelectSkill.
            m_btnSelect = new FUIButton ( m_sgSkill.GameObj, 12010, "", -1 );
            m_btnSelect.Active = false;

            //所有技能
            RefreshAllSkill ();

            // RefreshAllSkill sets bItem only when at least one skill was listed. With no unlocked
            // skills nothing is selected, and nSelectSkill stays 0.
            if(bItem == true )
            {
                OnSelectSkill ( nFirstId, nFirstIdx );
            }
        }

        /// <summary>
        /// Reads the skill row and the role's level for it (0 when not learned), then fills the
        /// current and next effect lines and the cost. The effects are att_value times the level
        /// and times level+1; when att_fun is 2, both are multiplied by 100, so att_value 0.5 at
        /// level 1 shows 50 and 100. Each value is wrapped in a colour tag and inserted into
        /// fun_detail as its {0}.
        /// </summary>
        public void RefreshSkillDetail( int nSkillId )
        {
            if ( m_rootNode == null )
            {
                return;
            }

            ECsvGuildSkill CsvSet = LSingleton<MCsv>.Instance.Get<ECsvGuildSkill> ( (uint)nSkillId, true );

            if ( CsvSet == null )
            {
                return;
            }

            // The icon sprite is made on the first call and only has its IconId changed after
            // that.
            if ( m_spDetailIcon == null )
            {
                m_spDetailIcon = FUI.SpriteWithId ( m_rootNode, CsvSet.icon, UIWidget.Pivot.Top,
                                                    new FVector4 ( 110, 110, -285, 252 ) );
            }
            else
            {
                m_spDetailIcon.IconId = CsvSet.icon;
            }

            m_lbDetailTitle.text = CsvSet.name;

            int nLevel = 0;
            EGuildRole tEGuildRole = LSingleton<MGuild>.Instance.GetRoleData ();

            if ( tEGuildRole.dict_skill.ContainsKey ( nSkillId ) == true )
            {
                nLevel = tEGuildRole.dict_skill[nSkillId];
            }

            EGuild tEGuild = LSingleton<MGuild>.Instance.GetGuildData ();

            // Shows 'level/limit', using the guild's guild_skill_data as the limit.
            m_lbDetailLevel.text = string.Format ( "({0}/{1})" , nLevel, tEGuild.guild_skill_data );
            
            m_lbDetailProperty.text = CsvSet.fun_detail;
            m_lbFromNum.text = ( CsvSet.att_value * nLevel ).ToString ();
            m_lbToNum.text = ( CsvSet.att_value * ( nLevel + 1 ) ).ToString ();

            m_lbNeedLevelText.text = ( nLevel + 1 ).ToString ();

            // These labels are filled above and then hidden; the visible panel is the set of
            // labels written from here on.
            m_lbNeedLevel.Active = false;
            m_lbNeedLevelText.Active = false;

            m_spDetailIcon.Active = false;
            m_lbDetailTitle.Active = false;

            m_lbDetailLevel.Active = false;
            m_lbDetailFun.Active = false;
            m_lbDetailProperty.Active = false;
            m_lbFromNum.Active = false;
            m_lbToNum.Active = false;
            m_lbIllustrate.Active = false;

            m_lbNeedFortuneText.text = CsvSet.learn_cost.ToString ();
            m_lbCurFortuneText.text = tEGuildRole.fortune_value.ToString ();

            m_lbNeedFortuneText.Active = false;
            m_lbCurFortuneText.Active = false;
            m_lbNeedFortune.Active = false;
            m_lbCurFortune.Active = false;


            m_lbCurrentSkillLevel.text = string.Format( LSingleton<MCsv>.Instance.Str("Guild_Skill_Current_Level"), nLevel );

            float flCurFun = CsvSet.att_value * nLevel;
            float flNexFun = CsvSet.att_value * ( nLevel + 1 );

            StringBuilder szCurFun = new StringBuilder();
            StringBuilder szNexFun = new StringBuilder();

            if(CsvSet.att_fun == 2)
            {
                szCurFun.AppendFormat ( "[10111015]{0}[-]", flCurFun * 100 );
                szNexFun.AppendFormat ( "[10111015]{0}[-]", flNexFun * 100 );
            }
            else
            {
                szCurFun.AppendFormat ( "[10111015]{0}[-]", flCurFun );
                szNexFun.AppendFormat ( "[10111015]{0}[-]", flNexFun );
            }

            m_lbCurrentSkillEffect.text = string.Format ( CsvSet.fun_detail, szCurFun );
            m_lbNextSkillEffect.text = string.Format ( CsvSet.fun_detail, szNexFun );

            // Cost to reach the next level: learn_init + learn_cost * (level + 1). Example: init
            // 100, cost 50 and level 2 give 250. With 200 fortune the current value gets the first
            // colour tag (not enough); with 250 or more it gets the second.
            int nNeedFunValue = CsvSet.learn_init + CsvSet.learn_cost * ( nLevel + 1 );

            if ( tEGuildRole.fortune_value < nNeedFunValue )
            {
                m_lbNeedContribution.text = string.Format ( "[10111315]{0}[-]/{1}", tEGuildRole.fortune_value.ToString (), nNeedFunValue.ToString () );
            }
            else
            {
                m_lbNeedContribution.text = string.Format ( "[10111015]{0}[-]/{1}", tEGuildRole.fortune_value.ToString (), nNeedFunValue.ToString () );
            }

        }

        /// <summary>
        /// Redraws the detail for nSelectSkill, the id stored by the last OnSelectSkill.
        /// </summary>
        public void RefreshCurSkillDetail()
        {
            if ( m_rootNode == null )
            {
                return;
            }

            RefreshSkillDetail ( nSelectSkill );
        }

        /// <summary>
        /// Updates a tile's text only for a skill that has a tile and a level in the role's
        /// dict_skill. The detail panel is not touched here.
        /// </summary>
        public void UpSkillLv ( int nSkillId )
        {
            if ( m_rootNode == null )
            {
                return;
            }
            if ( m_dict_line.ContainsKey ( nSkillId ) )
            {
                EGuild tEGuild = LSingleton<MGuild>.Instance.GetGuildData ();

                EGuildRole tEGuildRole = LSingleton<MGuild>.Instance.GetRoleData ();
                
                if ( tEGuildRole.dict_skill.ContainsKey ( nSkillId ) == false )
                {
                    return;
                }

                SkillLine skillLine = m_dict_line[ nSkillId ];

                skillLine.SetLevel ( tEGuildRole.dict_skill[nSkillId], tEGuild.guild_skill_data );
            }
        }

        /// <summary>
        /// Clears and refills the tile list and the id-to-tile map from the whole guild skill
        /// table, in the table's enumeration order. It stops at the first row whose open_level is
        /// above the palace level, so rows after it are not listed. The first listed row is
        /// remembered in bItem, nFirstIdx and nFirstId for the initial selection.
        /// </summary>
        protected void RefreshAllSkill ()
        {
            EGuild tEGuild = LSingleton<MGuild>.Instance.GetGuildData ();
            EGuildRole tEGuildRole = LSingleton<MGuild>.Instance.GetRoleData ();
            

            m_sgSkill.Clear ();
            m_dict_line.Clear ();

            int nIndex = 0;

            foreach ( ECsvGuildSkill skillSet in LSingleton<MCsv>.Instance.GetDict<ECsvGuildSkill>( null, null ).Values )
            {
                if ( tEGuild.guild_palace_lv < skillSet.open_level )
                {
                    break;
                }

                SkillLine scrollLine = new SkillLine ( m_sgSkill, skillSet, nIndex, OnSelectSkill );
                m_dict_line.Add ( (int)skillSet.id, scrollLine );

                if ( bItem == false )
                {
                    bItem = true;
                    nFirstIdx = nIndex;
                    nFirstId = (int)skillSet.id;
                }
                ++nIndex;
            }
        }

        /// <summary>
        /// Moves the marker onto the tile named by the index, refreshes the detail panel and
        /// records the id that the upgrade button and RefreshCurSkillDetail use.
        /// </summary>
        protected void OnSelectSkill(int nSkillId, int nIndex)
        {
            if ( m_btnSelect.Active == false )
            {
                m_btnSelect.Active = true;
            }

            m_sgSkill.Bind ( m_btnSelect, nIndex.ToString() );
            m_btnSelect.transform.localPosition = new Vector3 ( 55, -55, m_btnSelect.transform.localPosition.z );

            RefreshSkillDetail(nSkillId);

            nSelectSkill = nSkillId;
        }

        /// <summary>
        /// Makes the marker's back sprite scale pulse from (145, 145, 1). Unlike BuildIcon.Update,
        /// the step comes before the test, so the factor reaches about 1.01 before shrinking and
        /// turns back up just under 0.9.
        /// </summary>
        protected void OnUpdate ( object obj, object arg, object isPress )
        {
            if ( m_btnSelect.Active == false )
            {
                return;
            }

            m_fScal += m_fScalRate;

            m_btnSelect.BackSprite.LocalScal = m_vSourScal * m_fScal;

            if ( m_fScal > 1.0f || m_fScal < 0.9f )
            {
                m_fScalRate *= -1;
            }
        }

        /// <summary>
        /// Sends the upgrade request for nSelectSkill; nothing is checked locally.
        /// </summary>
        protected void OnUpLevel (object obj, object arg, object isPress )
        {
            LSingleton<CGuild>.Instance.SendBuildOp ( OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_UP_SELF_SKILL, nSelectSkill );
        }

        #endregion

        #region variable
        protected FUISprite m_spDetailBg = null;
        
        protected FUISprite m_spDetailIcon = null;
        protected FUILabel m_lbDetailTitle = null;
        protected FUILabel m_lbDetailLevel = null;
        protected FUILabel m_lbDetailFun = null;

        protected FUILabel m_lbDetailProperty = null;
        protected FUILabel m_lbFromNum = null;
        protected FUILabel m_lbToNum = null;
        protected FUISprite m_spPoint = null;
        protected FUILabel m_lbIllustrate = null;
        
        protected FUILabel m_lbNeedLevel = null;
        protected FUILabel m_lbNeedLevelText = null;
        
        protected FUILabel m_lbNeedFortune = null;
        protected FUILabel m_lbNeedFortuneText = null;

        protected FUILabel m_lbCurFortune = null;
        protected FUILabel m_lbCurFortuneText = null;

        protected FUISprite m_spDetailBanner = null;

        protected FUILabel m_lbCurrentSkillLevel = null;
        protected FUILabel m_lbNextSkillLevel = null;
        protected FUILabel m_lbCurrentSkillEffect = null;
        protected FUILabel m_lbNextSkillEffect = null;
        protected FUILabel m_lbUpgradeSkillNeed = null;
        protected FUILabel m_lbGuildContribution = null;
        protected FUILabel m_lbNeedContribution = null;
        protected FUILabel m_lbUpgradeSkillIntroduction = null;

        //skill banner
        protected FUISprite m_spTitle = null;
        protected FUISprite m_spAllSkillBg = null;
      
        protected FUIScrollGroup m_sgSkill = null;
        protected Dictionary<int, SkillLine> m_dict_line = new Dictionary<int,SkillLine> ();

        protected FUISprite m_spSkillBanner = null;

        protected FUIButton m_btnUpLevel = null;

        protected bool bItem = false;
        protected int nFirstIdx = 0;
        protected int nFirstId = 0;

        protected int nSelectSkill = 0;

        protected FUIButton m_btnSelect = null;
        protected Vector3 m_vSourScal = new Vector3 ( 145, 145, 1 );
        protected float m_fScalRate = 0.01f;
        protected float m_fScal = 1;

        #endregion

        #region exclass
        /// <summary>
        /// Callback a tile uses to report its skill id and grid index to PalaceBuild.OnSelectSkill.
        /// </summary>
        protected delegate void SelectSkill ( int nSkillId, int nIndex );

        /// <summary>
        /// One skill tile in a two-column grid. Index i goes to column i%2 and row i/2, at (141*col
        /// + 22, -190*row - 17), so index 3 sits at (163, -207). The node is named by the index so
        /// the marker can be bound to it.
        /// </summary>
        protected class SkillLine
        {

            public SkillLine ( FUIScrollGroup sg, ECsvGuildSkill skillSet, int iIndex, SelectSkill fun = null )
            {
                EGuildRole tRoleData = LSingleton<MGuild>.Instance.GetRoleData ();
                
                EGuild tEGuild = LSingleton<MGuild>.Instance.GetGuildData ();

                // A locked skill returns before any widget is made. m_lbSkillLevel then stays
                // null, so SetLevel does nothing for that tile.
                if ( tEGuild.guild_palace_lv < skillSet.open_level )
                {
                    return;
                }

                nSelectFun = fun;
                nIndex = iIndex;

                int nRow = iIndex / 2;
                int nCol = iIndex % 2;

                nSkill = (int)skillSet.id;

                m_rootNode = FUITool.AddEmptyObject ( sg.GameObj, iIndex.ToString () );

                m_rootNode.transform.localPosition = new Vector3 ( 141 * nCol + 22, -190 * nRow - 17 );

                if(skillSet == null)
                {
                    return;
                }

                m_spSkillIcon = new FUIButton ( m_rootNode, 12015, skillSet.icon, "", -1 );

                m_spSkillIcon.LocalPosition = new Vector3 ( 54, -60, 0 );

                m_lbSkillTitle = new FUILabel ( m_rootNode, skillSet.name, 10102315, new FVector2 ( 55, -134 ), UIWidget.Pivot.TopLeft );
                int nSkillLv = 0;

                if(tRoleData.dict_skill.ContainsKey((int)skillSet.id))
                {
                    nSkillLv = tRoleData.dict_skill[ (int)skillSet.id ];

                    if ( nSkillLv > tEGuild.guild_skill_data )
                        nSkillLv = tRoleData.dict_skill[ (int)skillSet.id ];
                }

                // The level text is 'level/limit', with the guild's guild_skill_data as the limit,
                // in the same form SetLevel writes later.
                m_lbSkillLevel = new FUILabel ( m_rootNode, string.Format("({0}/{1})", nSkillLv, tEGuild.guild_skill_data), 10102315, new FVector2 ( 55, -162 ), UIWidget.Pivot.TopLeft );

                
                FUITool.AddCollider ( m_rootNode );
                FUITool.AddEvent( m_rootNode, FEventType.OnClick, OnSelectSkill );

                sg.AddObject ( m_rootNode );
            }

            public void SetLevel ( int level, int max_lv )
            {
                if ( m_lbSkillLevel != null )
                {
                    m_lbSkillLevel.text = string.Format ( "({0}/{1})", level, max_lv );
                }
            }
            
            /// <summary>
            /// Reports this tile's skill id and index through the callback given to the
            /// constructor.
            /// </summary>
            public void OnSelectSkill( object obj, object arg, object isPress )
            {
                nSelectFun ( nSkill, nIndex );
            }


            protected SelectSkill nSelectFun;
            

            
            protected GameObject m_rootNode = null;

            protected FUIButton m_spSkillIcon = null;
            protected FUILabel m_lbSkillTitle = null;
            protected FUILabel m_lbSkillLevel = null;


            protected int nSkill = 0;
            protected int nIndex = 0;
        }
        #endregion
    }

    /// <summary>
    /// Tabbed page with four sub-pages: spending exchange points on items, giving guild items to
    /// members, allocation records, and a personal ranking from UIGuildWar_rank. m_objs holds each
    /// sub-page root indexed by PAGE, and m_btnTabs holds the matching tabs; SetPage shows one
    /// sub-page and hides the previous one.
    /// </summary>
    protected class CastleBuild : GuildBuild
    {
        /// <summary>
        /// SIZE is the number of tabs and sizes both arrays below, so new pages go before it.
        /// </summary>
        public enum PAGE
        {
            EXCHANGE,
            ALLOC,
            RECORD,
            RANK,
            SIZE,
        }

        private GameObject[] m_objs = new GameObject[(int)PAGE.SIZE];
        private FUIButton[] m_btnTabs = new FUIButton[(int)PAGE.SIZE];

        /// <summary>
        /// Builds one exchange card for a table row: item button, coloured name, point cost, count
        /// and an exchange button. The button's Name holds the cost as text for
        /// RefreshExchangePoint. The button starts enabled only when the guild's exchange total is
        /// at least the cost, so 120 points enable a 100-point card and disable a 150-point one.
        /// When the item row is missing, only the button is drawn and a warning is logged.
        /// </summary>
        private GameObject CreateExchangeGrid(GameObject parent, ECsvGuildwarExchange csvExchange, out FUIButton btnExchange)
        {
            var grid = FUITool.AddEmptyObject(parent, "grid");
            FUI.SpriteWithId(grid, 5004, UIWidget.Pivot.TopLeft, new FVector4(365, 225, 0, 0));

            //icon
            ECsvItem csvItem = null;
            if (LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>(csvExchange.itemid, out csvItem))
            {
                CYDATOEx.ButtonItem(csvItem, grid, new Vector2(-107, 29));

                //name
                var lbl = FUI.Label(grid, csvItem.name, 11101715, UIWidget.Pivot.Center, new FVector2(-38, 77));
                lbl.color = CPackage.GetItemColor(csvItem.color);

                //Title
                FUI.SpriteWithId(grid, 3024, UIWidget.Pivot.TopLeft, new FVector4(40, 40, -31 + 15.3f, 34));
                FUI.Label(grid, "X" + csvExchange.point, 10102315, UIWidget.Pivot.Center, new FVector2(-31 + 39.6f, 34));

                //num
                FUI.Label(grid, LSingleton<MCsv>.Instance.Str("ItemAmount") + "X" + csvExchange.count, 10102315, UIWidget.Pivot.Center, new FVector2(-107 + 76, -39 + 29));
            }
            else
            {
                LUtil.LogWarning("can not find item id , id = " + csvExchange.itemid, false);
            }

            //btn
            btnExchange = new FUIButton(grid, 3072, LSingleton<MCsv>.Instance.Str("cs_exchange"),11102315);
            btnExchange.Name = csvExchange.point.ToString();
            btnExchange.SetVector2Pos(107f - 81f, -10f - 60f);
            btnExchange.LocalScal = new Vector3(130, 68, 1);
            btnExchange.AddEvent(FEventType.OnClick, OnClickExchange, csvExchange);

            //condition
            var dat = LSingleton<MGuild>.Instance.GetGuildData();
            btnExchange.Enable = dat.exchange >= csvExchange.point;

            return grid;
        }

        /// <summary>
        /// Shows a tip and stops when MGuild.CanExchangeAlloc returns false. Otherwise it asks for
        /// confirmation with the cost, count and item name, passing the row id on to
        /// OnSureExchange.
        /// </summary>
        private void OnClickExchange(object ReceiveObj,
                                        object Arguments, object backArg)
        {
            if (!LSingleton<MGuild>.Instance.CanExchangeAlloc())
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("gw_36"), true, 1.5f);
                return;
            }

            var csv = Arguments as ECsvGuildwarExchange;
            if (csv == null) return;

            var csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(csv.itemid);

            UIHintWindow.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("gw_34", csv.point.ToString(), csv.count.ToString(), csvItem.name),
                    OnSureExchange,
                    csv.id, null, "", "", "", NoMoreTipType.GWExchange, false);
        }

        /// <summary>
        /// Does nothing when backArg is true. Otherwise it sends the exchange for the row id (a
        /// uint cast to int), disables every exchange button until RefreshExchangePoint enables the
        /// affordable ones again, and shows a tip.
        /// </summary>
        void OnSureExchange(object ReceiveObj, object Arguments, object backArg)
        {
            if ((bool)backArg) return;
            LSingleton<CGuild>.Instance.SendBuildOp(SoulProtocol.OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_EXCHANGE,
                     (int)((uint)Arguments));

            FUIButton btn;
            foreach (var b in m_btnExchange)
            {
                btn = b;
                btn.Enable = false;
            }

            LSingleton<UIErrorTips>.Instance.CreateMessageWindow ( LSingleton<MCsv>.Instance.Str ( "gw_40" ), false, 1.5f );
        }

        private FUIButton[] m_btnExchange;
        private FUILabel m_lbExchange;

        /// <summary>
        /// Lays out one card per exchange table row in a two-column grid. Index i sits at x = -106
        /// + 390*(i%2), y = 97 - 244*(i/2), so index 3 is at (284, -147). m_btnExchange is sized to
        /// the row count and filled in the same order through the out parameter.
        /// </summary>
        private GameObject CreateExchange(GameObject parent)
        {
            var ret = FUITool.AddEmptyObject(parent, "exchange");

            // Shows the GW_EXCHANGE resource display at (408, 264);
            // UIGuildBuild.RefreshExchangePoint refreshes it through UIRes.Refresh.
            new UIRes(ret,
                      new UIRes.EN_RES_TYPE[] { UIRes.EN_RES_TYPE.GW_EXCHANGE },
                      new Vector2(408, 264));

            var sg = new FUIScrollGroup(ret, new Vector2(0, 0), new Vector4(94, -35, 787, 509),
                                        new Vector2(1, 10), FUIScrollGroup.STYLE.VERTICLE, true);
            //items
            var dict1 = LSingleton<MCsv>.Instance.GetDict<ECsvGuildwarExchange>();
            int index = 0;
            m_btnExchange = new FUIButton[dict1.Count];
            foreach (var kvp in dict1)
            {
                GameObject grid = CreateExchangeGrid(sg.GameObj, kvp.Value as ECsvGuildwarExchange, out m_btnExchange[index]);
                grid.transform.localPosition = new Vector3(-106 + (index % 2) * 390, 97 + (-(index / 2)) * 244);
                ++index;

                sg.AddObject(grid);
            }
            return ret;
        }

        /// <summary>
        /// Enables each button whose Name parses as a cost no greater than the guild's exchange
        /// total. A Name that does not parse leaves its button disabled. This loops over
        /// m_btnExchange, so CreateExchange must have run first.
        /// </summary>
        public void RefreshExchangePoint()
        {
            uint point = LSingleton<MGuild>.Instance.GetGuildData().exchange;
            FUIButton exbtn;
            uint needpoint;
            foreach (var exb in m_btnExchange)
            {
                exbtn = exb;
                if (uint.TryParse(exbtn.Name, out needpoint)
                        && needpoint <= point)
                { exbtn.Enable = true; } else { exbtn.Enable = false; }
            }
        }

        private AllocPage mAllocPage;
        public void RefreshAlloc()
        {
            if (mAllocPage != null) mAllocPage.Refresh();
        }

        /// <summary>
        /// Allocation list holding one Line per entry in guild.alloc_item; each Refresh rebuilds it
        /// from scratch.
        /// </summary>
        private class AllocPage
        {
            public GameObject ret;
            private GameObject mObjLines;
            public AllocPage(GameObject parent)
            {
                ret = FUITool.AddEmptyObject(parent, "alloc");

                Refresh();
            }

            public void Refresh()
            {
                // Does nothing while the tab is hidden. SetPage activates the node before calling
                // Refresh, so opening the tab always rebuilds the list.
                if (!ret.activeSelf) return;
                // Destroying the old container first removes every previous row and divider before
                // new ones are made.
                if (mObjLines != null) GameObject.DestroyImmediate(mObjLines);
                mObjLines = FUITool.AddEmptyObject(ret, "lines");

                var sg = new FUIScrollGroup(mObjLines, new Vector2(0, -7), new Vector4(94, -28, 787, 509),
                                       new Vector2(1, 10), FUIScrollGroup.STYLE.VERTICLE, true);

                var guild = LSingleton<MGuild>.Instance.GetGuildData();
                int count = guild.alloc_item.Count;

                // Rows are 117 units apart starting at y = 175 (row 1 sits at 58). Every row after
                // the first gets a divider at 119 - 117*(i - 1), between the two rows it
                // separates: 119 for rows 0 and 1.
                for (int i = 0; i < count; ++i)
                {
                    var line = new Line(sg.GameObj, guild.alloc_item[i], i);
                    sg.AddObject(line.ret);

                    if (i > 0 && i < count)
                    {
                        //bottom line
                        FUI.SpriteWithId(sg.GameObj, 5008,
                                         UIWidget.Pivot.TopLeft,
                                         new FVector4(785f, 7, 90f, 119 + (i - 1) * -117));
                    }
                }
            }

            /// <summary>
            /// One item that can be given out: icon with amount, name, a number button that starts
            /// at 1, a member button, and the allocate button. The allocate button starts disabled
            /// until both choices are valid.
            /// </summary>
            private class Line
            {
                public GameObject ret;
                public uint memID;
                public string name;
                public uint itemID;

                public int num = 1;

                private FUIButton btnNum, btnAlloc, btnName;

                public Line(GameObject parent, SoulProtocol.guild_alloc_item data, int index)
                {
                    ret = FUITool.AddEmptyObject(parent, "alloc line");
                    ret.transform.localPosition = new Vector3(0, 175 + index * -117,0);

                    ECsvItem csvItem = null;
                    itemID = data.itemid;
                    if (LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>(data.itemid, out csvItem))
                    {
                        CYDATOEx.ButtonItem(csvItem, ret, new Vector2(-254, 0), 0.7f, (int)data.amount);
                        var lbl = FUI.Label(ret, csvItem.name, 11101715, UIWidget.Pivot.Center, new FVector2(-202, 0));
                        lbl.color = CPackage.GetItemColor(csvItem.color);

                        FUI.Label(ret, LSingleton<MCsv>.Instance.Str("ItemAmount") + "X", 10102315, UIWidget.Pivot.Center, new FVector2(- 60, 0));
                    
                        FUI.Label(ret, LSingleton<MCsv>.Instance.Str("gw_17"), 10102315, UIWidget.Pivot.Center, new FVector2(86, 0));
                        num = 1;
                        btnNum = new FUIButton(ret,5004,"1", 10102315);
                        btnNum.LocalScal = new Vector3(68, 68);
                        btnNum.SetVector2Pos(45,0);
                        // The item's available amount is passed to OnClickNumber as the upper
                        // bound of the number picker.
                        btnNum.AddEvent(FEventType.OnClick, OnClickNumber,data.amount);

                        btnName = new FUIButton(ret,5004,LSingleton<MCsv>.Instance.Str("gw_19"), 10102315);
                        btnName.LocalScal = new Vector3(181, 68);
                        btnName.SetVector2Pos(250,0);
                        btnName.AddEvent(FEventType.OnClick, OnClickName, null);

                        btnAlloc = new FUIButton(ret, 3072, LSingleton<MCsv>.Instance.Str("gw_18"),11102315);
                        btnAlloc.SetVector2Pos(412, 0);
                        btnAlloc.LocalScal = new Vector3(129, 68, 1);
                        btnAlloc.AddEvent(FEventType.OnClick, OnClickAlloc, data);
                        btnAlloc.Enable = false;
                    }
                    else
                    {
                        LUtil.LogWarning("can not find item id , id = " + data.itemid, false);
                    }

                }

                /// <summary>
                /// Enabled only when a member has been chosen (the text is neither empty nor the
                /// placeholder string) and the number text is neither empty nor '0'.
                /// </summary>
                private void UpdateAllocButton()
                {
                    if (btnName.Text != ""
                        && btnName.Text != LSingleton<MCsv>.Instance.Str("gw_19")
                        && btnNum.Text != ""
                        && btnNum.Text != "0")
                        btnAlloc.Enable = true;
                    else
                        btnAlloc.Enable = false;
                }

                /// <summary>
                /// Opens a number picker from 1 up to the amount, capped at 99: an amount of 150
                /// gives 99, and 40 gives 40.
                /// </summary>
                private void OnClickNumber(object ReceiveObj,
                                                object Arguments, object backArg)
                {
                    uint maxAmount = (uint)Arguments;
                    UISelecter.CreateNumberSelecter(ret,
                        new Rect(45, -122, 68, 200), 1, maxAmount < 100 ? (int)maxAmount : 99, OnSelectNumber, null);
                }

                /// <summary>
                /// Stores the picked count, shows it on the button and checks again whether the
                /// allocate button can be enabled.
                /// </summary>
                private void OnSelectNumber(int _num,object arg)
                {
                    num = _num;
                    btnNum.Text = num.ToString();
                    UpdateAllocButton();
                }

                /// <summary>
                /// Shows a tip and stops when allocation is not allowed. Otherwise it disables the
                /// clicked allocate button and asks for confirmation, showing the count, item name
                /// and member name.
                /// </summary>
                private void OnClickAlloc(object ReceiveObj,
                                                object Arguments, object backArg)
                {
                    if (!LSingleton<MGuild>.Instance.CanExchangeAlloc())
                    {
                         LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("gw_37"), true, 1.5f);
                        return;
                    }

                    var btn = ReceiveObj as FUIButton;
                    btn.Enable = false;

                    var csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemID);

                    CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
                        LSingleton<MCsv>.Instance.Str("gw_35", num.ToString(), csvItem.name, name),
                        OnSureAlloc, null, null, "", "", "", NoMoreTipType.GWAlloc, false);
                }

                /// <summary>
                /// Does nothing when backArg is true. Otherwise it sends the item id, the count and
                /// the member's role id as a string, then shows a tip.
                /// </summary>
                void OnSureAlloc(object ReceiveObj, object Arguments, object backArg)
                {
                    if ((bool)backArg) return;
                    LSingleton<CGuild>.Instance.SendBuildOp(SoulProtocol.OP_GUILD_BUILD_TYPE.OP_GUILD_BUILD_ALLOC,
                        (int)itemID, num, memID.ToString());
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("gw_41"), false, 1.5f);
                }
                /// <summary>
                /// Offers the role name of every guild member, in dict_mem enumeration order.
                /// </summary>
                private void OnClickName(object ReceiveObj,
                                                 object Arguments, object backArg)
                {
                    var dat = LSingleton<MGuild>.Instance.GetGuildData();

                    var cans = new List<string>();
                    foreach (var kvp in dat.dict_mem)
                    {
                        cans.Add(kvp.Value.role_name);
                    }
                    UISelecter.CreateStringSelecter(ret,
                        new Rect(250, -122, 181, 200), cans.ToArray(), OnSelectName, null);
                }

                /// <summary>
                /// Stores the picked name and looks up its role id. When names repeat, the first
                /// member in enumeration order wins; when none matches, memID keeps its previous
                /// value.
                /// </summary>
                private void OnSelectName(string _name,object arg)
                {
                    name= _name;
                    btnName.Text = _name;

                    var dat = LSingleton<MGuild>.Instance.GetGuildData();
                    foreach (var kvp in dat.dict_mem)
                    {
                        if (kvp.Value.role_name == name)
                        {
                            memID = kvp.Value.role_id;
                            break;
                        }
                    }
                    UpdateAllocButton();
                }
            }
        }

        /// <summary>
        /// The record list is filled from guild.alloc_record through AddRecord, so later records
        /// added one by one use the same layout.
        /// </summary>
        private GameObject CreateRecord(GameObject parent)
        {
            var ret = FUITool.AddEmptyObject(parent, "record");

            sgRecord = new FUIScrollGroup(ret, new Vector2(0, 194), new Vector4(94, -229, 787, 509),
                                       new Vector2(1, 10), FUIScrollGroup.STYLE.VERTICLE, true);

            var lst = LSingleton<MGuild>.Instance.GetGuildData().alloc_record;
            for (int i = 0, count = lst.Count; i < count;++i)
                AddRecord(lst[i]);
            return ret;
        }

        private FUIScrollGroup sgRecord;
        /// <summary>
        /// Adds one record entry below the existing ones at y = -100 * Count. With 3 entries, the
        /// new one sits at -300, its text at -330 and its divider at -360. It returns without
        /// adding anything before CreateRecord has run, or when the item has no table row. The time
        /// line puts localized year, month and day words between the numeric fields, and the item
        /// name is wrapped in its colour tag.
        /// </summary>
        public void AddRecord(SoulProtocol.guild_alloc_record record)
        {
            if (sgRecord == null || sgRecord.GameObj == null) return;

            ECsvItem csvItem= null;
            if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>(record.itemid, out csvItem))
                return;
            var time = LUtil.UnixTime2DateTime(record.time);

            var item = "[" + CPackage.GetItemColorToString(csvItem.color) + "]" + csvItem.name + "[-]";
            var txt = LSingleton<MCsv>.Instance.Str("gw_20",
                record.alcnick, record.memnick, item, record.amount.ToString());

            var y = sgRecord.Count * -(40 + 60);

            var line = FUITool.AddEmptyObject(sgRecord.GameObj, "line");

            FUI.Label(line, time.ToString(@"yyyy" + LSingleton<MCsv>.Instance.Str("year") + @"MM"
                + LSingleton<MCsv>.Instance.Str("month") + @"dd" + LSingleton<MCsv>.Instance.Str("day") + @"HH:mm:ss"),
                10102315, UIWidget.Pivot.Center, new FVector2(-280, y));

            FUI.Label(line, txt, 10102315, UIWidget.Pivot.Center, new FVector2(-280, y - 30));
            FUI.SpriteWithId(line, 5008, UIWidget.Pivot.TopLeft, new FVector4(600f, 7, 51f, y - 60f));
            sgRecord.AddObject(line);
        }

        private UIGuildWar_rank mRank;
        /// <summary>
        /// Creates four tabs 144 units apart starting at x = -229 (-229, -85, 59 and 203), each
        /// passing its PAGE to OnTab. It then builds all four sub-pages hidden and opens the
        /// exchange tab.
        /// </summary>
        public override void CreateUI(GameObject parent)
        {
            m_rootNode = FUITool.AddEmptyObject(parent, "castle");


            FUI.SpriteWithId(m_rootNode, 5004, UIWidget.Pivot.TopLeft, new FVector4(812, 548, 90, -35));

            // Tab caption keys in PAGE order.
            string[] tabkeys = new string[]{ "gw_13","gw_14","gw_15","gw_6" };
            for (int i = 0; i < (int)PAGE.SIZE; ++i)
            {
                m_btnTabs[i] = new FUIButton(m_rootNode, 6027, LSingleton<MCsv>.Instance.Str(tabkeys[i]),
                                    11102315);
                var t = m_btnTabs[i];
                t.LocalScal = new Vector3(144, 53, 1);
                t.SetVector2Pos(-229 + i * 144, 260);
                t.AddEvent(FEventType.OnClick, OnTab, (CastleBuild.PAGE)i);
            }


            m_objs[(int)PAGE.EXCHANGE] = CreateExchange(m_rootNode);
            m_objs[(int)PAGE.EXCHANGE].SetActive(false);

            mAllocPage = new AllocPage(m_rootNode);
            m_objs[(int)PAGE.ALLOC] = mAllocPage.ret;
            m_objs[(int)PAGE.ALLOC].SetActive(false);

            m_objs[(int)PAGE.RECORD] = CreateRecord(m_rootNode);
            m_objs[(int)PAGE.RECORD].SetActive(false);

            mRank = new UIGuildWar_rank(UIGuildWar.PAGE.PERSONAL_INSIDE,m_rootNode,800);
            var rankObj = mRank.GetObj();
            rankObj.transform.localPosition = new Vector3(-82, -24);
            m_objs[(int)PAGE.RANK] = rankObj;
            m_objs[(int)PAGE.RANK].SetActive(false);

            SetPage(PAGE.EXCHANGE);
        }

        private FUIButton m_btnLastTab;
        private GameObject m_objLastPage;
        /// <summary>
        /// Restores the previous tab's normal sprite id, gives the new tab the selected sprite id,
        /// hides the previous sub-page and shows the new one. The node is activated before the
        /// ALLOC refresh because that refresh needs it active, and the rank view is told to show
        /// each time its tab opens.
        /// </summary>
        private void SetPage(PAGE p)
        {
            // These checks skip the reset when the previous tab or its objects no longer exist.
            if (m_btnLastTab != null && m_btnLastTab.GameObj != null && m_btnLastTab.transform != null)
                m_btnLastTab.BackSprite.IconId = 6027;

            var t = m_btnTabs[(int)p];
            if (t != null && t.GameObj != null && t.transform != null)
            {
                t.BackSprite.IconId = 3021;
                m_btnLastTab = t;
            }

            if (m_objLastPage != null) m_objLastPage.SetActive(false);

            var pObj = m_objs[(int)p];
            if (pObj != null)
            {
                pObj.SetActive(true);
                m_objLastPage = pObj;
            }

            if (p == PAGE.ALLOC) mAllocPage.Refresh();

            if (p == PAGE.RANK) mRank.Show(true);
        }
        /// <summary>
        /// The click argument is the PAGE value registered for this tab in CreateUI.
        /// </summary>
        private void OnTab(object ReceiveObj,
                                    object Arguments, object backArg)
        {
            var p = (PAGE)Arguments;
            SetPage(p);

        }

    }
    #endregion
}
