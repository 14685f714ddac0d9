namespace CYDATO
{
    /// <summary>
    /// Named UI animation ids (rows of the ui animation table) used by the login windows. Scale is
    /// the button-press animation (id 7) the other windows pass as a number; the others are the
    /// opening animations of those windows.
    /// </summary>
    public enum FUITweenType
    {
        ColorToAlpha = 1,
        ExplodeTowards = 3,
        Scale = 7,
        ColorRandom = 40,
    }
}
