namespace CYDATO
{
    /// <summary>
    /// Preset button looks; each value is the index of its builder in FUIStyleButtons.ButtonList,
    /// and None uses no preset.
    /// </summary>
    public enum FButtonStyles
    {
        None = -1,
        MianButtons = 0,
        LoginReturnBtn = 1,
        Btn_3072 = 2,
        BtnSamll_3072 = 3,
        CheckRoleBtn = 4,
        CheckServerBtn = 5,
        ChecknullRoleBtn = 6,
        BattleBtn = 7,
        GreenBtn = 8,
        CheckCareerBtn = 9,
        BtnList_3065 = 10,
    }
}
