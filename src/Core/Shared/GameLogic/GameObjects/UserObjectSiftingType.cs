namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Which object of the user a position is taken from: the unit the user controls or the
    /// user's own object.
    /// </summary>
    public enum UserObjectSiftingType
    {
        UserControledUnit = 0,
        UserObject = 1,
    }
}
