namespace CYDATO
{
    /// <summary>
    /// Digit-sprite set of a UIFontSprite. The value times 1000000 plus the character code is the
    /// icon id (Hurt is the combat-power set 2000048..2000057 that UIScrollGs also names); Vip uses
    /// the ids 1000 + digit instead.
    /// </summary>
    public enum EFontSpriteStyle
    {
        Common = 1,
        Hurt = 2,
        IHurt = 3,
        HPGood = 4,
        MPGood = 5,
        Combo = 6,
        Vip = 8,
    }
}
