/*
 * Shows a pop-up menu of actions on one guild member: set job, view info, add friend, kick out,
 * quit or dismiss, and impeach. CreateUI(pos, id, job) stores the position, member id and job that
 * OnCreateUI reads, so they must be set before the menu is built. OnCreateUI keeps only the
 * actions the rules allow, stacks them top to bottom and stretches the background to fit. A click
 * passes the action index to OnSelect, which either opens another tip, sends a request, or opens a
 * confirmation. For kick, quit and impeach, the confirmation's callback sends the guild request.
 */
using UnityEngine;
using CYDATO;
using FUIWidget = UIWidget;
public class UIMemberPopTips : TipsSingleton<UIMemberPopTips>
{
    protected FUISprite m_spBg = null;
    /// <summary>
    /// Indexed by MEM_OP_ITEM; hidden actions are left null, so callers must null-check entries.
    /// </summary>
    protected FUIButton[] m_btnOpItem = new FUIButton[(int)MEM_OP_ITEM.MEM_OP_ITEM_MAX];
    /// <summary>
    /// Width and per-button height of the background; the height is multiplied by the visible
    /// button count when the menu is built.
    /// </summary>
    protected Vector2 m_vSize = new Vector2(186, 60);
    protected string[] m_opText = null;
    public GameObject m_rootNode = null;
    protected Vector2 m_vPos;
    protected GUILD_JOB_TYPE m_nJob;
    protected uint m_nMemberID = 0;
    /// <summary>
    /// Count of visible buttons from the last build; it also selects each button's row while the
    /// menu is built.
    /// </summary>
    public int nNum = 0;

    #region
    protected enum MEM_OP_ITEM
    {
        MEM_OP_ITEM_SET_JOB = 0,
        MEM_OP_ITEM_INFO,
        MEM_OP_ITEM_JOIN_FRIEND,
        MEM_OP_ITEM_KICK_OUT,
        MEM_OP_ITEM_QUIT,
        MEM_OP_ITEM_IMPEACH,
		MEM_OP_ITEM_MAX
    }
    #endregion
    public void CreateUI(Vector2 pos,uint nMemId,GUILD_JOB_TYPE nType)
    {
        m_vPos = pos;
        m_nJob = nType;
        m_nMemberID = nMemId;
        CreateUI();
    }
    protected override void OnCreateUI()
    {
        m_rootNode = FUITool.AddEmptyObject(Center, "Guild_Member_Manager_Tips");
        m_rootNode.transform.localPosition = new Vector3(m_vPos.x,m_vPos.y,m_rootNode.transform.localPosition.z);
        // Labels are taken from a '/'-split string by action index, plus one extra entry at index
        // 6 for the dismiss variant of quit, so the string needs at least seven entries.
        m_opText = MCsv.Instance.Str("Guild_Manage_Member_Op", null).Split('/');
 
        m_spBg = FUISprite.Create(m_rootNode, 3057, new FVector2(0, 0), FUIWidget.Pivot.Center);
        // Reset so each build starts its rows and its background height from zero.
        nNum = 0; 
        for(int i = 0; i < (int)MEM_OP_ITEM.MEM_OP_ITEM_MAX; ++i)
        {

            // Set job is hidden for any job value above GUILD_JOB_PRESIDENT in the enum.
            if(m_nJob > GUILD_JOB_TYPE.GUILD_JOB_PRESIDENT && i == (int)MEM_OP_ITEM.MEM_OP_ITEM_SET_JOB)
            {
                m_btnOpItem[i] = null;
                continue;
            }
            // Kick out is hidden for any job value above GUILD_JOB_VICE_PRESIDENT.
            if(m_nJob > GUILD_JOB_TYPE.GUILD_JOB_VICE_PRESIDENT && i == (int)MEM_OP_ITEM.MEM_OP_ITEM_KICK_OUT)
            {
                m_btnOpItem[i] = null;
                continue;
            }
            // Quit is offered only when the menu is for the local player's own member entry.
            if(m_nMemberID != MRole.Instance.eRole.id && i == (int)MEM_OP_ITEM.MEM_OP_ITEM_QUIT)
            {
                m_btnOpItem[i] = null;
                continue;
            }
            // On one's own entry only quit and, if allowed, impeach remain; actions aimed at
            // another member are hidden.
            if(m_nMemberID == MRole.Instance.eRole.id && (i == (int)MEM_OP_ITEM.MEM_OP_ITEM_SET_JOB || i == (int)MEM_OP_ITEM.MEM_OP_ITEM_INFO || i == (int)MEM_OP_ITEM.MEM_OP_ITEM_JOIN_FRIEND || i == (int)MEM_OP_ITEM.MEM_OP_ITEM_KICK_OUT))
            {
                m_btnOpItem[i] = null;
                continue;
            }
            // Impeach needs two things: the target must be president and the local player's guild
            // role must be vice president; otherwise it is hidden.
            if (i == (int)MEM_OP_ITEM.MEM_OP_ITEM_IMPEACH)
            {
                EGuildMemData data = MGuild.Instance.GetMemData(m_nMemberID);
                if (data == null || data.jobs != GUILD_JOB_TYPE.GUILD_JOB_PRESIDENT)
                {
                    m_btnOpItem[i] = null;
                    continue;
                }
                data = MGuild.Instance.GetMemData(MGuild.Instance.GetRoleData().role_id);
                if (data == null || data.jobs != GUILD_JOB_TYPE.GUILD_JOB_VICE_PRESIDENT)
                {
                    m_btnOpItem[i] = null;
                    continue;
                }
            }
            if(i == (int)MEM_OP_ITEM.MEM_OP_ITEM_QUIT && m_nMemberID == MRole.Instance.eRole.id)
            {
                EGuildMemData pData = MGuild.Instance.GetMemData(m_nMemberID);
                EGuild data = MGuild.Instance.GetGuildData();
                // A president who is the only member sees the dismiss label instead of quit;
                // OnSelect makes the same check to pick the matching confirmation text.
                if (data != null &&  pData != null && pData.jobs == GUILD_JOB_TYPE.GUILD_JOB_PRESIDENT && data.guild_mem_cur == 1)
                {
                    m_btnOpItem[i] = new FUIButton(m_rootNode, 3058, m_opText[6], 11111710);
                }
                else
                {
                    m_btnOpItem[i] = new FUIButton(m_rootNode, 3058, m_opText[i], 11111710);
                }
            }
            else
            {
                m_btnOpItem[i] = new FUIButton(m_rootNode, 3058, m_opText[i], 11111710);
            }
            
            m_btnOpItem[i].Pivot = FUIWidget.Pivot.Center;
            // Rows are 63 apart starting 37 below the root; for example, the third visible button
            // (nNum 2) sits at y = -(37 + 126) = -163.
            m_btnOpItem[i].transform.localPosition = new Vector3(92, -(37 + 63 * nNum), m_btnOpItem[i].transform.localPosition.z);
            m_btnOpItem[i].BackSprite.LocalScal = new Vector3(180, 60, 1);
            // The action index is passed as the event argument, which OnSelect unboxes to pick the
            // branch.
            m_btnOpItem[i].AddEvent(FEventType.OnClick, OnSelect, i);
            nNum++;
        }
        // The background grows with the visible button count; three buttons give a height of 14 +
        // 60 × 3 = 194.
        m_spBg.transform.localScale = new Vector3(m_vSize.x, 14 + m_vSize.y * nNum, m_spBg.transform.localScale.z);
    }
    private void OnSelect(object obj, object arg, object isPress)
    {
        // Every branch closes this menu after acting; the confirmation callbacks run later and
        // read m_nMemberID then.
        if ((int)MEM_OP_ITEM.MEM_OP_ITEM_SET_JOB == (int)arg)
        {
            EGuildMemData data = MGuild.Instance.GetMemData(m_nMemberID);
            // If the member's data can't be found, the job dialog is not opened but the menu still
            // closes.
            if (data != null)
                TipsSingleton<UISetJobTips>.Instance.CreateUI(m_nMemberID, data.jobs);
            DestoryUI();
        }
        else if ((int)MEM_OP_ITEM.MEM_OP_ITEM_JOIN_FRIEND == (int)arg)
        {
            if (0 == MFriend.Instance.mFriendMax)//没取得好友信息所以第一次没加反而Say Yes!
                CFriend.Instance.FriendList();

            // If no friend maximum is known yet, the friend list is requested first and the join
            // request is sent right after in the same call.
            CFriend.Instance.JoinFriend(m_nMemberID);
            DestoryUI();
        }
        else if ((int)MEM_OP_ITEM.MEM_OP_ITEM_KICK_OUT == (int)arg)
        {
            EGuildMemData data = MGuild.Instance.GetMemData(m_nMemberID);
            if (data != null)
            {
                // The confirmation text is formatted with the target's role name.
                string text = string.Format(MCsv.Instance.Str("Guild_Confirm_KickOut_Guild", null),data.role_name);
                ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(text, KickOut,
                    null, null, "", "", "", NoMoreTipType.Default, false);
            }
            DestoryUI();
        }
        else if ((int)MEM_OP_ITEM.MEM_OP_ITEM_QUIT == (int)arg)
        {
            if (m_nMemberID == MRole.Instance.eRole.id)
            {
                EGuildMemData pData = MGuild.Instance.GetMemData(m_nMemberID);
                EGuild data = MGuild.Instance.GetGuildData();
                // Same sole-president test as when the menu was built, so the dismiss confirmation
                // matches the dismiss label; both texts lead to the same quit request.
                if (data != null && pData != null && pData.jobs == GUILD_JOB_TYPE.GUILD_JOB_PRESIDENT && data.guild_mem_cur == 1)
                {
                    ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(MCsv.Instance.Str("Guild_Confirm_Dismiss_Guild",null), QuitGuild,
                    null, null, "", "", "", NoMoreTipType.Default, false);
                }
                else
                {
                    ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(MCsv.Instance.Str("Guild_Confirm_Quit_Guild", null), QuitGuild,
                    null, null, "", "", "", NoMoreTipType.Default, false);
                }
            }
            else
            {
                ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(MCsv.Instance.Str("Guild_Confirm_Quit_Guild", null), QuitGuild,
                    null, null, "", "", "", NoMoreTipType.Default, false);
            }
            DestoryUI();
        }
        else if ((int)MEM_OP_ITEM.MEM_OP_ITEM_IMPEACH == (int)arg)
        {
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(MCsv.Instance.Str("Guild_Impeach_Prisent", null), ImpeachGuild,
                null, null, "", "", "", NoMoreTipType.Default,false);
            DestoryUI();
        }
        else if ((int)arg == (int)MEM_OP_ITEM.MEM_OP_ITEM_INFO)
        {
            EGuildMemData data = MGuild.Instance.GetMemData(m_nMemberID);
            // Looks up the member's role id from guild data and requests that role's details.
            CFriend.Instance.RoleDetail(data.role_id, null);
            DestoryUI();
        }
    }
    private void KickOut(object obj, object arg, object isPress)
    {
        // The hint window passes a bool in isPress; the kick request is sent only when it is
        // false, and it targets m_nMemberID as it stands at that moment.
        if (!(bool)isPress)
            CGuild.Instance.SendMemOp(OP_GUILD_MEM_TYPE.OP_GUILD_MEM_TYPE_KICK, (int)m_nMemberID, 0);
    }
    private void QuitGuild(object obj, object arg, object isPress)
    {
        // Sends the quit request with no target; the server-side request type is the same whether
        // the label read quit or dismiss.
        if(!(bool)isPress)
        CGuild.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_QUIT, 0, "");
    }
    private void ImpeachGuild(object obj, object arg, object isPress)
    {
        if (!(bool)isPress)
        {
            CGuild.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_IMPEACH, 0, "");
        }
    }
    public Vector2 GetSize()
    {
        return m_vSize;
    }

}
