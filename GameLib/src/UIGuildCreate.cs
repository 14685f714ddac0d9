/*
 * Shows a scrollable list of guilds, one row per entry in MGuild's guild list, with a join or
 * cancel-request button on each row while the player is not in a guild. OnCreateUI builds the
 * frame and header and asks the server for page 0. CustomRefresh then appends rows only for list
 * entries beyond those already in the scroll group. It stores each row in m_tDictLine by guild id
 * so that ChangeLine can later switch that row's button state and callback. When a drag with a
 * positive vertical direction ends and the spring settles, OnSpringEnd requests the next page.
 * Clicking a row moves a shared highlight sprite onto it and opens the guild info tip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using CYDATO;

public class UIGuildCreate : UISingleton<UIGuildCreate>
{
    /// <summary>
    /// Receives the guild id from a row's button; rows bind it to JoinGuild or QuitJoinGuild
    /// depending on whether a join request is pending.
    /// </summary>
    public delegate void OnJoinGuild(int nGuildId);
    /// <summary>
    /// Receives the guild id as a string from a row click; SelectGuild uses it both to find the row
    /// object and as the info tip key.
    /// </summary>
    public delegate void OnSelectGuild(string bindname);
    /// <summary>
    /// One list row: creates its own child object under the scroll group, fills in the labels and
    /// dividers, and forwards clicks to the callbacks with the stored guild id.
    /// </summary>
    protected class UIGuildLine
    {
        public FUILabel m_lbGuildRank;
        public FUILabel m_lbGuildName;
        public FUILabel m_lbGuildLevel;
        public FUILabel m_lbGuildMemCount;
        public FUILabel m_lbGuildPresident;

        public FUIButton m_btnJoin; 

        public FUISprite m_BlackBg;

        public OnJoinGuild funJoinGuild;
        public OnSelectGuild funSelectGuild;

        /// <summary>
        /// Guild id of this row, copied from guild.guild_id and passed to both callbacks.
        /// </summary>
        public int m_nData;
        /// <summary>
        /// The join button's click handler; ChangeState can swap funJoinGuild, so the same button
        /// can send either a join or a cancel request.
        /// </summary>
        public void OnJoin(object obj, object arg, object isPress)
        {
            if(funJoinGuild != null)
                funJoinGuild(m_nData); 
        }
        public void OnSelect(object obj, object arg, object isPress)
        {
            if (funSelectGuild != null)
            {
                funSelectGuild(m_nData.ToString());
            }
        }

        private GameObject go = null;
        /// <summary>
        /// Sprite ids for the join button; the constructor passes both to FUIButton, while
        /// ChangeState picks one by using the state's numeric value as the index.
        /// </summary>
        public int[] nIcon = { 3169,3170 };

        /// <summary>
        /// index is the row's position in the group, and the row object is named after the guild
        /// id, which is how SelectGuild later binds the highlight to it.
        /// </summary>
        public UIGuildLine(FUIScrollGroup sg,int index, EWorldGuild guild, OnJoinGuild cbOnJoinGuild, OnSelectGuild cbSelectGuild, JOIN_STATE_TYPE nType = JOIN_STATE_TYPE.JOIN_STATE_NULL)
        {
            funJoinGuild = cbOnJoinGuild;
            funSelectGuild = cbSelectGuild;

            m_nData = guild.guild_id;

            go = FUITool.AddEmptyObject(sg.GameObj,guild.guild_id.ToString());
            // Rows stack downward 73 units apart from y 203, so index 0 sits at 203 and index 3 at
            // 203 - 219 = -16.
            go.transform.localPosition = new Vector3(0,203-73*(index));

            // Odd rows get an 800-wide background and even rows a 790-wide one.
            if(index % 2 != 0)
                m_BlackBg = FUI.SpriteWithId(go, 5010, UIWidget.Pivot.TopLeft, new FVector4(800, 71.5f, 0, 11.8f));
            else
                m_BlackBg = FUI.SpriteWithId(go, 5010, UIWidget.Pivot.TopLeft, new FVector4(790, 71.5f, 0, 11.8f));

            m_lbGuildRank = new FUILabel(go, guild.guild_rank_place.ToString(), 10111510, new FVector2(-345, 12));

            m_lbGuildName = new FUILabel(go,guild.guild_name, 10111510, new FVector2(-215, 12));

            m_lbGuildLevel = new FUILabel(go, guild.guild_level.ToString(),10111510, new FVector2(-90, 12));

            m_lbGuildMemCount = new FUILabel(go, guild.mem_cur + "/" + guild.mem_max, 10111510, new FVector2(17f, 12));

            m_lbGuildPresident = new FUILabel(go,guild.president_name, 10111510, new FVector2(142, 12));

            // JOIN_STATE_NULL gives the row no button. Otherwise YES shows the button's back
            // sprite and any other state shows its middle sprite, so one button shows both states.
            if(nType != JOIN_STATE_TYPE.JOIN_STATE_NULL)
            {
                m_btnJoin = new FUIButton(go, nIcon[0], nIcon[1], "", -1);
                if (nType == JOIN_STATE_TYPE.JOIN_STATE_YES)
                {
                    m_btnJoin.BackSprite.Active = true;
                    m_btnJoin.MiddleSprite.Active = false;
                }
                else
                {
                    m_btnJoin.BackSprite.Active = false;
                    m_btnJoin.MiddleSprite.Active = true;
                }
            }

            // Placement and the click hook apply only when a button exists; a row without one
            // offers no join action.
            if (m_btnJoin != null)
            {
                m_btnJoin.transform.localPosition = new Vector3(304, 10);

                m_btnJoin.AddEvent(FEventType.OnClick, OnJoin, null);
            }


            // Only the first row draws the extra top rule. Each row draws vertical dividers at the
            // same x values as the header lines in OnCreateUI (-305, -142, -41, 60, 223), so the
            // columns line up.
            if(index == 0)
                FUI.SpriteWithId(go,14010,UIWidget.Pivot.TopLeft,new FVector4(790,2,0,52));

            FUI.SpriteWithId(go,14010,UIWidget.Pivot.TopLeft,new FVector4(2,75,-305,16));
            FUI.SpriteWithId(go, 14010, UIWidget.Pivot.TopLeft, new FVector4(2, 75, -142, 16));
            FUI.SpriteWithId(go, 14010, UIWidget.Pivot.TopLeft, new FVector4(2, 75, -41, 16));
            FUI.SpriteWithId(go, 14010, UIWidget.Pivot.TopLeft, new FVector4(2, 75, 60, 16));
            FUI.SpriteWithId(go, 14010, UIWidget.Pivot.TopLeft, new FVector4(2, 75, 223, 16));
            FUI.SpriteWithId(go, 14010, UIWidget.Pivot.TopLeft, new FVector4(790, 2, 0, -23));
            
            // The collider on the whole row object makes the row clickable for selection,
            // separately from its button.
            FUITool.AddCollider(go);
            FUITool.AddEvent(go, FEventType.OnClick, OnSelect);

            // Each constructed row adds one object to the group, and CustomRefresh reads sg.Count
            // to skip entries that already have rows.
            sg.AddObject(go);
        }
        /// <summary>
        /// NULL only hides an existing button and keeps funJoinGuild unchanged. Any other state
        /// creates the button if needed or re-shows it, then replaces the callback.
        /// </summary>
        public void ChangeState(JOIN_STATE_TYPE nType,OnJoinGuild cbOnJoinGuild = null)
        {
            if(nType == JOIN_STATE_TYPE.JOIN_STATE_NULL)
            {
                if (m_btnJoin != null)
                    m_btnJoin.Active = false;
            }
            else
            {
                if(m_btnJoin == null)
                {
                    // A button created here gets a single sprite id, chosen by the state's numeric
                    // value rather than the two-sprite toggle used below.
                    m_btnJoin = new FUIButton(go,nIcon[(int)nType],"",-1);
                    m_btnJoin.transform.localPosition = new Vector3(304, 10,m_btnJoin.transform.localPosition.z);
                    m_btnJoin.AddEvent(FEventType.OnClick, OnJoin, null);
                }
                else
                {
                    m_btnJoin.Active = true;
                    if(nType == JOIN_STATE_TYPE.JOIN_STATE_YES)
                    {
                        m_btnJoin.BackSprite.Active = true;
                        m_btnJoin.MiddleSprite.Active = false;
                    }
                    else
                    {
                        m_btnJoin.BackSprite.Active = false;
                        m_btnJoin.MiddleSprite.Active = true;
                    }

                    LUtil.Log("-------------按钮类型--------------------" + nIcon[(int)nType].ToString());
                }

                // ChangeLine passes QuitJoinGuild for NO and JoinGuild for YES, so the button
                // sends the request that matches its new state.
                funJoinGuild = cbOnJoinGuild;
            }
        }
           
    }

    protected FUISprite m_spBottomMap = null;
    protected FUIScrollGroup  m_sgWorldGuild = null;
    protected FUISprite m_spWorldGuildBg = null;
    protected FUISprite m_spWorldGuildBanner = null;
    protected FUISprite m_spVerticalLine1 = null;
    protected FUISprite m_spVerticalLine2 = null;
    protected FUISprite m_spVerticalLine3 = null;
    protected FUISprite m_spVerticalLine4 = null;
    protected FUISprite m_spVerticalLine5 = null;

    protected FUIButton m_btnClose = null;
    protected FUIButton m_btnCreate = null;

    protected FUISprite m_spTitle = null;
    protected FUILabel m_lbRank = null;
    protected FUILabel m_lbGuild = null;
    protected FUILabel m_lbLevel = null;
    protected FUILabel m_lbMem = null;
    protected FUILabel m_lbPresident = null;
    protected FUILabel m_lbJoinState = null;
    protected FUILabel m_lbJoinHint = null;
    protected FUISprite m_spSelect = null;

    /// <summary>
    /// Vertical component of the latest drag direction, read by OnSpringEnd to decide whether to
    /// load the next page.
    /// </summary>
    protected float dirction = 0;

    /// <summary>
    /// Rows by guild id, filled by CustomRefresh and read by ChangeLine. It is cleared together
    /// with the scroll group in ClearShowGuild.
    /// </summary>
    protected System.Collections.Generic.Dictionary<int, UIGuildLine> m_tDictLine = new System.Collections.Generic.Dictionary<int, UIGuildLine>();
    protected GameObject m_rootNode;
    /// <summary>
    /// Builds the static frame and the header labels at the same x positions as the row columns,
    /// plus a hidden highlight. It then asks the server for page 0; rows arrive later through
    /// CustomRefresh.
    /// </summary>
    protected override void OnCreateUI()
    {
        m_rootNode = FUITool.AddEmptyObject(Center, "Guild_Create");

        Vector3 vec = FUITool.GetScreenScal();
        // Full-screen half-transparent backdrop sized from the screen scale.
        FUISprite bg = FUI.SpriteWithId(m_rootNode, 5010, UIWidget.Pivot.TopLeft, new FVector4(vec.x, vec.y, 0, 0));
        bg.Alpha = 0.5f;

        m_spBottomMap = FUI.SpriteWithId(m_rootNode, 5009, UIWidget.Pivot.TopLeft, new FVector4(919, 720, 0, 0));

        m_btnClose = new FUIButton(m_rootNode, 3222, "", -1);
        m_btnClose.transform.localPosition = new Vector3(427, 319, m_btnClose.transform.localPosition.z);
        m_btnClose.AddEvent(FEventType.OnClick, OnClose, null);

        m_btnCreate = new FUIButton(m_rootNode, 3072,LSingleton<MCsv>.Instance.Str("guild_create"), 12102315);
        m_btnCreate.transform.localPosition = new Vector3(285, -310, m_btnCreate.transform.localPosition.z);
        m_btnCreate.AddEvent(FEventType.OnClick, CreatGuild, null);

        // title
        FUI.Label(m_rootNode, LSingleton<MCsv>.Instance.Str("union"), 12102315, UIWidget.Pivot.TopLeft, new FVector2(0, 323));

        // title vertical line
        m_spVerticalLine1 = FUI.SpriteWithId(m_rootNode, 14010, UIWidget.Pivot.TopLeft, new FVector4(2, 60, -305, 245));
        m_spVerticalLine2 = FUI.SpriteWithId(m_rootNode, 14010, UIWidget.Pivot.TopLeft, new FVector4(2, 60, -142, 245));
        m_spVerticalLine3 = FUI.SpriteWithId(m_rootNode, 14010, UIWidget.Pivot.TopLeft, new FVector4(2, 60, -41, 245));
        m_spVerticalLine4 = FUI.SpriteWithId(m_rootNode, 14010, UIWidget.Pivot.TopLeft, new FVector4(2, 60, 60, 245));
        m_spVerticalLine5 = FUI.SpriteWithId(m_rootNode, 14010, UIWidget.Pivot.TopLeft, new FVector4(2, 60, 223, 245));
        FUI.SpriteWithId(m_rootNode, 14010, UIWidget.Pivot.TopLeft, new FVector4(790, 2, 0, 213));

        m_spWorldGuildBg = FUI.SpriteWithId(m_rootNode,5004 ,UIWidget.Pivot.TopLeft , new FVector4(806,551,0,4));
        m_spWorldGuildBanner = FUI.SpriteWithId(m_rootNode,5006 ,UIWidget.Pivot.TopLeft , new FVector4(751,15,0,282));

        // Vertical scroll group. MomentumAndSpring lets the panel spring back after release, which
        // fires OnSpringEnd.
        m_sgWorldGuild = new FUIScrollGroup(m_rootNode, new Vector2(0, -41), new Vector4(0, 21, 798, 468), new Vector2(0, 0), FUIScrollGroup.STYLE.VERTICLE, true);
        m_sgWorldGuild.OnDragDirection = this.OnDragDirection;
        m_sgWorldGuild.OnSpringEnd = this.OnSpringEnd;

        m_sgWorldGuild.DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;

        /// title label
        m_lbRank = new FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Rank"), 11101710, new FVector2(-349, 239));
        m_lbGuild = new FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Name"), 11101710, new FVector2(-224, 239));
        m_lbLevel = new FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Level"), 11101710, new FVector2(-88, 239));
        m_lbMem = new FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Mem_Count"), 11101710, new FVector2(10, 239));
        m_lbPresident = new FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_President_Name"), 11101710, new FVector2(142, 239));
        m_lbJoinState = new FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Request_State"), 11101710, new FVector2(308, 239));

        m_lbJoinHint = new FUILabel(m_rootNode,LSingleton<MCsv>.Instance.Str("Guild_Join_Hint"),10102015,new FVector2(-238,-306));

        // Highlight is parented to Center rather than m_rootNode and stays hidden until a row is
        // selected; the scale makes it 796 by 76, close to one row.
        m_spSelect = FUISprite.Create(Center, 10042,null,UIWidget.Pivot.TopLeft);
        m_spSelect.transform.localScale = new Vector3(796, 76, 1);
        m_spSelect.Active = false;
        LSingleton<CGuild>.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_PAGE, 0, "");
    }
    protected override void OnDestoryUI()
    {
        base.OnDestoryUI();
        
        // Dropping the row references here matches the rows going away with the UI, so ChangeLine
        // finds nothing until rows are rebuilt.
        m_tDictLine.Clear();
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.CloseUi, 12);
    }

    protected void CreatGuild( object obj, object arg, object isPress )
    {
        UISingleton<UIGuildCreateWin>.Instance.CreateUI();
    }


    private void OnDragDirection(Vector3 direction, float power)
    {
        
        dirction = direction.y;
    }

    /// <summary>
    /// Requests the next page only when more pages remain and the last drag had a positive y. For
    /// example, with maxPage 3 and curPage 1, 1 &lt; 2 holds, so curPage becomes 2 and page 2 is
    /// requested; at curPage 2 nothing is sent.
    /// </summary>
    private void OnSpringEnd()
    {
        if (LSingleton<MGuild>.Instance.curPage < LSingleton<MGuild>.Instance.maxPage - 1 && dirction > 0)
        {
            // The pre-increment updates MGuild's curPage before the call, so the request carries
            // the new page number.
            LSingleton<CGuild>.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_PAGE, ++LSingleton<MGuild>.Instance.curPage, "");
        }

        LUtil.Log(dirction.ToString());
    }

    private void JoinGuild(int nGuildId)
    {
        LSingleton<CGuild>.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_JOIN, nGuildId, "");
    }
    private void QuitJoinGuild(int nGuildId)
    {
        LSingleton<CGuild>.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_CANEL_JOIN, nGuildId, "");
    }

    /// <summary>
    /// Binds the single highlight to the row object named sGuildId, then sets its offset relative
    /// to that row and opens the info tip for the same id.
    /// </summary>
    private void SelectGuild(string sGuildId)
    {
        if(!m_spSelect.Active)
        {
            m_spSelect.Active = true;
        }
        m_sgWorldGuild.Bind(m_spSelect,sGuildId);
       
        m_spSelect.transform.localPosition = new UnityEngine.Vector3(0, 13, -5);

        TipsSingleton<UIGuildInfo>.Instance.Show(sGuildId);
    }

    /// <summary>
    /// Clears the scroll group and the dictionary together so the row count and the lookup stay in
    /// step. Before the UI is built it does nothing.
    /// </summary>
    public void ClearShowGuild()
    {
        if (m_rootNode == null || m_sgWorldGuild == null) return;
       
        m_sgWorldGuild.Clear();
        m_tDictLine.Clear();
    }
    /// <summary>
    /// Recreates the highlight, destroying the old one, so no binding to a previous row survives
    /// the refresh. It then appends rows for new list entries.
    /// </summary>
    public void CustomRefresh()
    {
        if (m_rootNode == null) return;

		if (m_spSelect != null && m_spSelect.GameObj != null)
			UnityEngine.Object.Destroy(m_spSelect.GameObj);
		m_spSelect = FUISprite.Create(Center, 10042,null,UIWidget.Pivot.TopLeft);
		m_spSelect.transform.localScale = new Vector3(796, 76, 1);
		m_spSelect.Active = false;
		
        int nCount = 0;
        UIGuildLine a = null;

        // count is the 1-based position in tGuildList. Entries with count <= m_sgWorldGuild.Count
        // already have rows. Example: with 10 rows shown and 20 entries, the first 10 are skipped,
        // nCount reaches 10, and the new rows get indexes 10 to 19.
        int count = 0;
        foreach (EWorldGuild eworldGuild in LSingleton<MGuild>.Instance.tGuildList)
        {
            count++;
            if (count <= m_sgWorldGuild.Count)
            {
                nCount++;
                continue;
            }
            
            // Outside a guild, a pending request for this guild gives a cancel button wired to
            // QuitJoinGuild; otherwise the row gets a join button. Inside a guild, rows get no
            // button.
            if (!LSingleton<MGuild>.Instance.IsInGuild())
            {
                EGuildRole dd = LSingleton<MGuild>.Instance.GetRoleData();
                if (dd.request_join.ContainsKey(eworldGuild.guild_id))
                {
                    a = new UIGuildLine(m_sgWorldGuild,nCount, eworldGuild, QuitJoinGuild, SelectGuild, JOIN_STATE_TYPE.JOIN_STATE_NO);
                }
                else
                {
                    a = new UIGuildLine(m_sgWorldGuild, nCount, eworldGuild, JoinGuild, SelectGuild, JOIN_STATE_TYPE.JOIN_STATE_YES);
                }
            }
            else
            {
                a = new UIGuildLine(m_sgWorldGuild, nCount, eworldGuild, JoinGuild, SelectGuild, JOIN_STATE_TYPE.JOIN_STATE_NULL);
            }
            ++nCount;

            // Dictionary.Add throws if the guild id already has a row, so each guild must appear
            // once in the appended entries.
            m_tDictLine.Add(eworldGuild.guild_id, a);
        }

        if(LSingleton<MGuild>.Instance.tGuildList.Count > 10)//基本上超过了10需要下一页
        {
            m_sgWorldGuild.MoveToButtom();
        }
    }

    /// <summary>
    /// Applies a new join state to a shown row. It is ignored if the UI is not built or the guild
    /// has no row. NO wires cancel, YES wires join, and any other state hides the button.
    /// </summary>
    public void ChangeLine(int nGuildId,JOIN_STATE_TYPE nType)
    {
        if (m_rootNode == null) return;

        if (!m_tDictLine.ContainsKey(nGuildId))
        {
            return;
        }

        UIGuildLine p = m_tDictLine[nGuildId];
        if(p != null)
        {
            if(nType == JOIN_STATE_TYPE.JOIN_STATE_NO)
                p.ChangeState(nType, this.QuitJoinGuild);
            else if(nType == JOIN_STATE_TYPE.JOIN_STATE_YES)
                p.ChangeState(nType, this.JoinGuild);
            else
                p.ChangeState(nType,null);
        }
    }

    private void OnClose(object obj, object arg, object isPress)
    {
        DestoryUI();
    }
}
