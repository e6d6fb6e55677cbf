/*
 * Which insufficient-funds window to show: Details = 0 or Money = 1.
 */
namespace UI.UGUI
{
    public enum InsufficientFundsWindowType
    {
        Details = 0,
        Money = 1,
    }
}
