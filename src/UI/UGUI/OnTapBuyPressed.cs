/*
 * A callback delegate for a tap on buy, taking no arguments.
 */
namespace UI.UGUI
{
    public delegate void OnTapBuyPressed();
}
