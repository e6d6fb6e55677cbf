/*
 * Pairs an inventory item with its own use counter that can be reduced by a given amount.
 */
using PlayFab.ClientModels;

namespace SolleTia.BackEnd
{
    internal class ItemWithUses
    {
        public int Uses;
        public ItemInstance Item;

        public void SubstractUses(int value)
        {
            Uses -= value;
        }
    }
}
