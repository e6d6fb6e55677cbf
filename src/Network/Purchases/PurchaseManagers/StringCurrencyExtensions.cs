/*
 * Extension checks that compare a currency code string exactly with fixed codes; the real-money
 * code comes from PurchaseModule.
 */
namespace Network.Purchases.PurchaseManagers
{
    public static class StringCurrencyExtensions
    {
        public static bool IsRealMoney(this string currency) => currency == PurchaseModule.REAL_MONEY_CODE;
        public static bool IsHardCurrency(this string currency) => currency == "MO";
        public static bool IsSoftCurrency(this string currency) => currency == "GD";
    }
}
