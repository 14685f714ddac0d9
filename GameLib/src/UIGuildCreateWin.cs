/*
 * Builds the guild creation popup: a name input capped at 10 characters, up to three condition
 * lines and a create button. The condition lines come from one slash-separated string, and their
 * label style reflects the level and gold checks. CreatGuild runs the name through a chain of
 * checks, shows the error box for the first failure and sends the create request only if all pass.
 * The return button reopens the guild list window.
 */
using System;
using UnityEngine;
using CYDATO;

public class UIGuildCreateWin : UISingleton<UIGuildCreateWin>
{
    protected FUISprite m_spBottomMap = null;
    protected FUISprite m_spCreateTitle = null;

    protected FUILabel m_lbGuildName = null;
    protected FUISprite m_spGuildNameBg = null;
    protected FUIInput m_ipGuildNameText = null;

    protected FUILabel m_lbGuildCreateCon = null;
    protected FUILabel[] m_lbGuildConditon = new FUILabel[3];

    protected FUIButton m_btnGuildCreate = null;
    protected FUIButton m_btnGuildCanle = null;
    protected GameObject m_rootNode = null;
    protected FUIButton m_btnReturn = null;

    protected override void OnCreateUI()
    {
        CreateUI();
        m_rootNode = FUITool.AddEmptyObject(Center, "Guild_Create_Win");

        Vector3 vec = FUITool.GetScreenScal();
        FUISprite bg = FUI.SpriteWithId(m_rootNode, 5010, UIWidget.Pivot.TopLeft, new FVector4(vec.x, vec.y, 0, 0));
        bg.Alpha = 0.5f;

        // Enlarges the return button's hit area to 80 by 80.
        m_btnReturn = new FUIButton(m_rootNode, 3223, "", -1);
        m_btnReturn.BoxCollider.size = new Vector3(80, 80, 1);
        m_btnReturn.AddEvent(FEventType.OnClick, OnReturn, null);
        m_btnReturn.transform.localPosition = new Vector3(257, 151, m_btnReturn.transform.localPosition.z);

        m_spBottomMap = FUI.SpriteWithId(m_rootNode, 5009, UIWidget.Pivot.TopLeft, new FVector4(579, 385, 0, 0));

        FUILabel lbl = FUI.Label(m_rootNode, LSingleton<MCsv>.Instance.Str("guild_create"), 12102315, UIWidget.Pivot.TopLeft, new FVector2(0 ,155));

        m_lbGuildName = new FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Name_Title"), 11101815, new FVector2(-132, 74));

        m_ipGuildNameText = new FUIInput(m_rootNode, 3125, 11102315,LSingleton<MCsv>.Instance.Str("Guild_Create_Input_Text"));

        // Moves and resizes the input's collider to 255 by 72 around the shifted input box, so
        // taps on the visible field register.
        BoxCollider bc = m_ipGuildNameText.GetComponent<BoxCollider>();
        bc.center = new Vector3(120, 4.64f, bc.center.z);
        bc.size = new Vector3(255, 72, bc.size.z);

        m_ipGuildNameText.Sprite.Pivot = UIWidget.Pivot.Center;
        m_ipGuildNameText.Label.Pivot = UIWidget.Pivot.Center;
        // The typed text and the default hint share one position, x 15, so the hint is replaced in
        // place.
        m_ipGuildNameText.DefauleTextLabel.transform.localPosition = m_ipGuildNameText.Label.transform.localPosition = new Vector3(15, 0, m_ipGuildNameText.Label.transform.localPosition.z);
        m_ipGuildNameText.LocalPosition = new Vector3(-67, 74, m_ipGuildNameText.LocalPosition.z);
        // Caps typed length at 10 characters; the length rules from NameLength are checked
        // separately in CreatGuild.
        m_ipGuildNameText.InputComponent.maxChars = 10;
        m_ipGuildNameText.Sprite.transform.localScale = new Vector3(241, 58);
        m_ipGuildNameText.Label.MaxWidth = 210;

        m_lbGuildCreateCon = new FUILabel(m_rootNode, LSingleton<MCsv>.Instance.Str("Guild_Create_Condition"), 10101815, new FVector2(-126, 14));

        // Fewer than three slash-separated pieces stop the loop early. Piece 0 uses the passing
        // style only if CreateGuild_Level holds, piece 1 only if CreateGuild_Gold holds, and piece
        // 2 always uses the passing style.
        string[] strs = LSingleton<MCsv>.Instance.Str("Guild_Create_Condition_Text").Split('/');
        int nCon = 10102315;
        
        for(int nIndex = 0; nIndex < 3;++nIndex)
        {
            if(nIndex >= strs.Length || strs[nIndex] == null)
            {
                break;
            }

            if(nIndex == 0)
            {
                if (!LSingleton<CGuild>.Instance.CreateGuild_Level())
                {
                    nCon = 10101310;
                }
                else
                {
                    nCon = 10102315;
                }
            }
            else if(nIndex == 1)
            {
                if (!LSingleton<CGuild>.Instance.CreateGuild_Gold())
                {
                    nCon = 10101310;
                }
                else
                {
                    nCon = 10102315;
                }
            }
            else if(nIndex == 2)
            {
                nCon = 10102315;
            }

            // Lines step down 30 units each, at y 14, -16 and -46.
            m_lbGuildConditon[nIndex] = new FUILabel(m_rootNode, strs[nIndex], nCon, new FVector2(-69, 14-nIndex*30),UIWidget.Pivot.Center);
        }
        

        m_btnGuildCreate = new FUIButton(m_rootNode, 3072,LSingleton<MCsv>.Instance.Str("chuangjian"), 12102315);
        m_btnGuildCreate.transform.localPosition = new Vector3(0, -120, m_btnGuildCreate.transform.localPosition.z);
        m_btnGuildCreate.AddEvent(FEventType.OnClick, CreatGuild, null);
    }
    private void OnClose(object obj, object arg, object isPress)
    {
        DestoryUI();
    }
    /// <summary>
    /// Checks run in order: empty name, then length against the two bounds from NameLength (retCode
    /// 1 and -1 give different errors), then characters, then shielded words. Only a name passing
    /// every check is sent.
    /// </summary>
    protected void CreatGuild(object obj, object arg, object isPress)
    {
        string cmd = m_ipGuildNameText.text;
        if (cmd == "" || cmd == null)
        {
            LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10056);
        }
        else
        {
            int retCode;
            uint[] a;
            a = SdkFunc.Instance.NameLength();
            retCode = LUtil.CheckNameLen(cmd, a[0], a[1]);
            if (retCode == 1)
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10033);
            }
            else if (retCode == -1)
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10016);
            }else if(!LUtil.CheckNameChar(ref cmd))
            {
                m_ipGuildNameText.text = cmd;
                LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10008);
            }else if(LUtil.ContainSheild(cmd))
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10027);
            }
            else
                LSingleton<CGuild>.Instance.SendGuildOp(OP_GUILD_TYPE.OP_GUILD_TYPE_CREATE, 0, m_ipGuildNameText.text);
        }
    }
    /// <summary>
    /// Opens the guild list again without destroying this window.
    /// </summary>
    private void OnReturn(object obj, object arg, object isPress)
    {
        UISingleton<UIGuildCreate>.Instance.CreateUI();
    }
    protected override void OnDestoryUI()
    {
        base.OnDestoryUI();

    }
}
