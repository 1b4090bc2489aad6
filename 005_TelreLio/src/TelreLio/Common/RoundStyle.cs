namespace TelreLio.Common
{
    /// <summary>
    /// Which corners GraphicsPathHelper.CreatePath rounds.
    /// </summary>
    public enum RoundStyle
    {
        None,
        All,
        Left,
        Right,
        Top,
        Bottom,
        BottomLeft,
        BottomRight
    }
}
