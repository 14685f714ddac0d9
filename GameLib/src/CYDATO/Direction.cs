namespace CYDATO
{
    /// <summary>
    /// Direction a layout grows in or a scroll button moves.
    /// </summary>
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right,
    }
}
