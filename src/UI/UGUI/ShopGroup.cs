/*
 * Shop groups. None is 11, leaving a gap after Other = 1.
 */
namespace UI.UGUI
{
    public enum ShopGroup
    {
        Clothes = 0,
        Other = 1,
        None = 11,
    }
}
