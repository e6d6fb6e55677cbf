/*
 * A callback delegate that takes no arguments and returns nothing.
 */
namespace UI.UGUI
{
    public delegate void CheckEquipmentAction();
}
