/// <summary>
/// Defines four tab pages of a helper window as subclasses of UIHelper_base. Each page supplies a
/// tab icon, a tab index, a row count, an object name, one label key per row, one unlock flag per
/// row and a click handler. In every class, StrButton and IsFunctionOpen return arrays with exactly
/// LineCount entries. The pages with several rows cast Arguments to the clicked row index, so
/// labels, flags and switch cases must stay in the same order. A row either path-finds to a battle
/// scene, opens another window that is given the UIHelper instance and its page, or transfers
/// scene, and only some rows close the helper afterwards.
/// </summary>
public class UIHelper_exp : UIHelper_base
{
    protected override string TabIcon { get { return "helper_exp"; } }

    /// <summary>
    /// Tab indexes across the four pages are 0 for strong, 1 for exp, 2 for gold and 3 for res.
    /// </summary>
    protected override int TabIndex { get { return 1; } }

    protected override int LineCount { get { return 1; } }

    protected override string ObjName { get { return "exp"; } }

    protected override string[] StrButton()
    {
        return new string[] { "helper_lilian" };
    }

    /// <summary>
    /// The single row is open only when the player's VIP level validates the PRACTISE_MAX
    /// privilege. The same check gates every helper_lilian row on these pages.
    /// </summary>
    protected override bool[] IsFunctionOpen()
    {
        return new bool[] { LSingleton<CVip>.Instance.Validate(MVip.VIP_PRIVILEGE.PRACTISE_MAX) };
    }

    /// <summary>
    /// With one row there is nothing to switch on, so Arguments is ignored. Any click path-finds to
    /// the last scene of the current level group with the EXP page, then closes the helper.
    /// </summary>
    protected override void OnClickItem(object ReceiveObj, object Arguments, object backArg)
    {
        {
            // The uint cast applies to CurLevel before the division by 10, so a CurLevel of 45
            // asks for group 4.
            LSingleton<CFindPath>.Instance.GoToScene(CYDATO.UISingleton<UIHelper>.Instance, UIHelper.EN_PAGE.EXP, LSingleton<MBattle>.Instance.GetTheLastScene((uint)LSingleton<MBattle>.Instance.CurLevel / 10), EStageDegree.None);
            CYDATO.UISingleton<UIHelper>.Instance.DestoryUI();
        }
    }

    public UIHelper_exp(UnityEngine.GameObject obj, CYDATO.FEventHandle OnTab) : base(obj, OnTab) { }
}

public class UIHelper_gold : UIHelper_base
{
    protected override string TabIcon { get { return "helper_gold"; } }

    protected override int TabIndex { get { return 2; } }

    protected override int LineCount { get { return 3; } }

    protected override string ObjName { get { return "gold"; } }

    protected override string[] StrButton()
    {
        return new string[] { "helper_lilian", "helper_starsoul", "helper_buygold" };
    }

    protected override bool[] IsFunctionOpen()
    {
        // The third flag is a constant true, so the buy-gold row always reports as open, while the
        // star soul row follows the StarsoulTask unlock.
        return new bool[] { LSingleton<CVip>.Instance.Validate(MVip.VIP_PRIVILEGE.PRACTISE_MAX), LSingleton<MTask>.Instance.FuncIsOpen(EFunction.StarsoulTask), true };
    }

    /// <summary>
    /// Every branch falls through to the DestoryUI call after the switch, so the helper closes
    /// whichever row was clicked, even for an index outside 0 to 2.
    /// </summary>
    protected override void OnClickItem(object ReceiveObj, object Arguments, object backArg)
    {
        int i = (int)Arguments;
        switch (i)
        {
            case 0:
                LSingleton<CFindPath>.Instance.GoToScene(CYDATO.UISingleton<UIHelper>.Instance, UIHelper.EN_PAGE.GOLD, LSingleton<MBattle>.Instance.GetTheLastScene((uint)LSingleton<MBattle>.Instance.CurLevel / 10), EStageDegree.None);
                break;
            case 1:
                CYDATO.UISingleton<UIStarSoulTask>.Instance.CreateUI();
                break;
            case 2:
                CYDATO.UISingleton<UIBuyGold>.Instance.Open(null, null);
                break;
        }
        CYDATO.UISingleton<UIHelper>.Instance.DestoryUI();
    }

    public UIHelper_gold(UnityEngine.GameObject obj, CYDATO.FEventHandle OnTab) : base(obj, OnTab) { }
}

public class UIHelper_res : UIHelper_base
{
    protected override string TabIcon { get { return "helper_res"; } }

    protected override int TabIndex { get { return 3; } }

    protected override int LineCount { get { return 6; } }

    protected override string ObjName { get { return "res"; } }

    /// <summary>
    /// Index 5 repeats index 0: it has the same label key, the same VIP gate in IsFunctionOpen and
    /// the same path-finding action in OnClickItem.
    /// </summary>
    protected override string[] StrButton() { return new string[] { "helper_lilian", "helper_lianyu", "helper_wanmo", "helper_hunter", "helper_paiwei", "helper_lilian" }; }

    protected override bool[] IsFunctionOpen()
    {
        // Rows 1 to 4 follow the PurgatoryMap, Team, Hunter and Qualifying unlocks, in the same
        // order as their label keys.
        return new bool[] { LSingleton<CVip>.Instance.Validate(MVip.VIP_PRIVILEGE.PRACTISE_MAX), LSingleton<MTask>.Instance.FuncIsOpen(EFunction.PurgatoryMap), LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Team), LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Hunter), LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Qualifying), LSingleton<CVip>.Instance.Validate(MVip.VIP_PRIVILEGE.PRACTISE_MAX) };
    }

    /// <summary>
    /// Only the path-finding rows 0 and 5 close the helper. Row 1 transfers straight to scene 6,
    /// and rows 2 to 4 open a window given the helper and the RES page, all leaving the helper
    /// open.
    /// </summary>
    protected override void OnClickItem(object ReceiveObj, object Arguments, object backArg)
    {
        int i = (int)Arguments;
        switch (i)
        {
            case 0:
                // Like the other tabs, this goes to the last scene of the level group (CurLevel / 10,
                // so 37 gives 3) through GetTheLastScene.
                LSingleton<CFindPath>.Instance.GoToScene(CYDATO.UISingleton<UIHelper>.Instance, UIHelper.EN_PAGE.RES, LSingleton<MBattle>.Instance.GetTheLastScene((uint)LSingleton<MBattle>.Instance.CurLevel / 10), EStageDegree.None);
                CYDATO.UISingleton<UIHelper>.Instance.DestoryUI();
                break;
            case 1:
                {
                    {
                        LSingleton<CScene>.Instance.TransferScene(6);
                    }
                }
                break;
            case 2:
                CYDATO.UISingleton<UIHuntdevil>.Instance.CreateUI(CYDATO.UISingleton<UIHelper>.Instance, UIHelper.EN_PAGE.RES);
                break;
            case 3:
                CYDATO.UISingleton<UIHunter>.Instance.CreateUI(CYDATO.UISingleton<UIHelper>.Instance, UIHelper.EN_PAGE.RES);
                break;
            case 4:
                CYDATO.UISingleton<UIQualifying>.Instance.CreateUI(CYDATO.UISingleton<UIHelper>.Instance, UIHelper.EN_PAGE.RES);
                break;
            case 5:
                LSingleton<CFindPath>.Instance.GoToScene(CYDATO.UISingleton<UIHelper>.Instance, UIHelper.EN_PAGE.RES, LSingleton<MBattle>.Instance.GetTheLastScene((uint)LSingleton<MBattle>.Instance.CurLevel / 10), EStageDegree.None);
                CYDATO.UISingleton<UIHelper>.Instance.DestoryUI();
                break;
        }
    }

    public UIHelper_res(UnityEngine.GameObject obj, CYDATO.FEventHandle OnTab) : base(obj, OnTab) { }
}

public class UIHelper_strong : UIHelper_base
{
    protected override string TabIcon { get { return "helper_strong"; } }

    protected override int TabIndex { get { return 0; } }

    protected override int LineCount { get { return 4; } }

    protected override string ObjName { get { return "strong"; } }

    protected override string[] StrButton()
    {
        return new string[] { "helper_EqAdd", "helper_SkillAdd", "helper_HeAdd", "helper_ParAdd" };
    }

    protected override bool[] IsFunctionOpen()
    {
        // Each of the four rows follows its own function unlock: Equipment, Skill, Heroine and
        // Partner, in label order.
        return new bool[] { LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Equipment), LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Skill), LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Heroine), LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Partner) };
    }

    /// <summary>
    /// No branch closes the helper; each opens a feature window with the UIHelper instance and the
    /// STRONG page, the same pair GoToScene receives on the other pages. An index outside 0 to 3
    /// does nothing.
    /// </summary>
    protected override void OnClickItem(object ReceiveObj, object Arguments, object backArg)
    {
        {
            int i = (int)Arguments;
            switch (i)
            {
                case 0:
                    CYDATO.UISingleton<UIEquipment>.Instance.CreateUI(CYDATO.UISingleton<UIHelper>.Instance, UIHelper.EN_PAGE.STRONG);
                    break;
                case 1:
                    CYDATO.UISingleton<UIRoleSkill>.Instance.CreateUI(CYDATO.UISingleton<UIHelper>.Instance, UIHelper.EN_PAGE.STRONG);
                    break;
                case 2:
                    CYDATO.UISingleton<UIHerosoulEx>.Instance.CreateUI(CYDATO.UISingleton<UIHelper>.Instance, UIHelper.EN_PAGE.STRONG);
                    break;
                case 3:
                    CYDATO.UISingleton<UIPartner>.Instance.CreateUI(CYDATO.UISingleton<UIHelper>.Instance, UIHelper.EN_PAGE.STRONG);
                    break;
            }
        }
    }

    public UIHelper_strong(UnityEngine.GameObject obj, CYDATO.FEventHandle OnTab) : base(obj, OnTab) { }
}
