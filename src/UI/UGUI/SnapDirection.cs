/*
 * Snap axis for a scroll view: horizontal or vertical.
 */
namespace UI.UGUI
{
    public enum SnapDirection
    {
        Horizontal = 0,
        Vertical = 1,
    }
}
