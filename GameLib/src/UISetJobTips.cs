/*
 * Shows a dialog for choosing a guild member's job from six check boxes, with the member's current
 * job checked at the start. CreateUI(id, job) stores the member and job that OnCreateUI reads, and
 * OnSelectEvent tracks the picked job in m_cbxSelect. OnConfirm sends the job change at once.
 * Choosing president first asks for confirmation, and SetPresident then sends the same request.
 */
using UnityEngine;
using CYDATO;
using FUIWidget = UIWidget;
public class UISetJobTips : TipsSingleton<UISetJobTips>
{
    protected GameObject m_rootNode = null;
    protected FUISprite m_spBg = null;
    /// <summary>
    /// One box per job, indexed by job value, so the job enum values used here must fall in 0 to 5.
    /// </summary>
    protected FUICheckBox[] m_cbxJob = new FUICheckBox[6];
    protected int m_cbxSelect = 0;
    protected FUILabel m_btnTitle = null;
    protected FUIButton m_btnConfirm = null;
    protected FUIButton m_btnCancel = null;
    protected string[] m_jobString = null;
    protected uint m_nMemId = 0;
    private GUILD_JOB_TYPE m_nType = GUILD_JOB_TYPE.GUILD_JOB_MAX;

    public void CreateUI(uint nMemId,GUILD_JOB_TYPE nType)
    {
        m_nMemId = nMemId;
        m_nType = nType;
        CreateUI();
    }
    protected override void OnCreateUI()
    {
        m_rootNode = FUITool.AddEmptyObject(Center, "Guild_Set_Job_Tips");
        Vector3 scal = FUITool.GetScreenScal();
        FUISprite mask = FUI.SpriteWithId(m_rootNode, 5010, FUIWidget.Pivot.TopLeft, new FVector4(scal.x, scal.y, 0, 0));
        mask.Alpha = 0.5f;

        // Job names come from a '/'-split string and must have at least six entries, one per box.
        m_jobString = MCsv.Instance.Str("Guild_Jobs_Text", null).Split('/');
        m_spBg = FUI.SpriteWithId(m_rootNode, 3070, FUIWidget.Pivot.TopLeft, new FVector4(561, 339, 0, 0));
        m_spBg.AddCollider();
        m_btnTitle = new FUILabel(m_rootNode, MCsv.Instance.Str("Guild_Set_job", null), 12111710, null, FUIWidget.Pivot.TopLeft);
        m_btnTitle.transform.localPosition = new Vector3(0, 108, m_btnTitle.transform.localPosition.z);
        for (int i = 0; i < 6; ++i )
        {
            m_cbxJob[i] = new FUICheckBox(m_rootNode, 3066, 3067, m_jobString[i], 10101610, 5);
            // Two columns and three rows: x = -213 + (i % 2) × 232 and y = 56 - (i / 2) × 43; for
            // example, box 3 sits at (19, 13).
            m_cbxJob[i].transform.localPosition = new Vector3(-213+(i % 2) * 232, 56 - (i /2)*43, m_cbxJob[i].transform.localPosition.z);
            m_cbxJob[i].CheckBoxCom.isChecked = false;
            m_cbxSelect = i;
            FUITool.AddEvent(m_cbxJob[i].CheckBoxCom.gameObject, FEventType.OnClick, OnSelectEvent, i);
        }
        // Overrides the value the loop left in m_cbxSelect; the stored job must be a valid box
        // index here.
        m_cbxJob[(int)m_nType].CheckBoxCom.isChecked = true;
        m_cbxSelect = (int)m_nType;
        m_btnConfirm = new FUIButton(m_rootNode, 3072, MCsv.Instance.Str("sure", null), 12101612);
        m_btnConfirm.transform.localPosition = new Vector3(-117, -107);
        m_btnConfirm.AddEvent(FEventType.OnClick, OnConfirm, null);

        m_btnCancel = new FUIButton(m_rootNode, 3072, MCsv.Instance.Str("quxiao", null), 12101612);
        m_btnCancel.transform.localPosition = new Vector3(115, -108, m_btnCancel.transform.localPosition.z);
        m_btnCancel.AddEvent(FEventType.OnClick, OnCancel, null);
    }
    private void OnConfirm(object obj, object arg, object isPress)
    {
        // Choosing president keeps the dialog open behind a confirmation; any other job is sent
        // and the dialog closes at once.
        if (m_cbxSelect == (int)GUILD_JOB_TYPE.GUILD_JOB_PRESIDENT)
        {
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(MCsv.Instance.Str("Guild_Confirm_Set_President", null), SetPresident
                , null, null, "", "", "", NoMoreTipType.Default, false);
        }
        else
        {
            CGuild.Instance.SendMemOp(OP_GUILD_MEM_TYPE.OP_GUILD_MEM_TYPE_JOB, (int)m_nMemId, (int)m_cbxSelect);
            DestoryUI();
        }
    }
    private void SetPresident(object obj, object arg, object isPress)
    {
        // Sends only when the hint window reports isPress as false, using whatever m_cbxSelect
        // holds at that moment, and does not close this dialog itself.
        if (!(bool)isPress)
            CGuild.Instance.SendMemOp(OP_GUILD_MEM_TYPE.OP_GUILD_MEM_TYPE_JOB, (int)m_nMemId, (int)m_cbxSelect);
    }
    private void OnCancel(object obj, object arg, object isPress)
    {
        DestoryUI();
    }
    private void OnSelectEvent(object obj, object arg, object isPress)
    {
        int temp = (int)arg;
        // Inverts the box recorded as the current pick before switching to the clicked one;
        // clicking the current pick again inverts that same box.
        m_cbxJob[m_cbxSelect].CheckBoxCom.isChecked = !m_cbxJob[m_cbxSelect].CheckBoxCom.isChecked;//防止没有点到CheckBox
        m_cbxSelect = temp;
    }
}
