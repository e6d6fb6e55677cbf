/*
 * UI zone kinds: the abilities zone or the common zone.
 */
namespace UI.UGUI
{
    public enum ZoneType
    {
        AbilitiesZone = 0,
        CommonZone = 1,
    }
}
