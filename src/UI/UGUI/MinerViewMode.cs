/*
 * Miner display modes: for sale, active miner, or popup.
 */
namespace UI.UGUI
{
    public enum MinerViewMode
    {
        ViewForSale = 0,
        ViewForActiveMiner = 1,
        ViewForPopup = 2,
    }
}
