namespace UI.UGUI
{
    /// <summary>
    /// Shop entry of the menu; Categories names the shop section that a redirect to the shop opens.
    /// </summary>
    public static class ShopBtn
    {
        public enum Categories
        {
            Bundles
        }
    }
}
