/*
 * Which workshop content to show: chips or resources.
 */
namespace UI.UGUI
{
    public enum WorkshopShowOption
    {
        Chips = 0,
        Resources = 1,
    }
}
