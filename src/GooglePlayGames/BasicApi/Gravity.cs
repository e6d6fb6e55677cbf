namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Placement of popups on the screen.
    /// </summary>
    public enum Gravity
    {
        /// <summary>
        /// Values match Android Gravity constants and combine bitwise, for example TOP |
        /// CENTER_HORIZONTAL = 49.
        /// </summary>
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1,
    }
}
