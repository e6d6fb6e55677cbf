/*
 * Workshop handler states numbered 0 to 7, running from Empty through locks and production to
 * Hide.
 */
namespace UI.UGUI
{
    public enum WorkshopHandlerState
    {
        Empty = 0,
        SlotLocked = 1,
        ContentLocked = 2,
        ReadyForProduction = 3,
        InProduction = 4,
        Produced = 5,
        InProductionReady = 6,
        Hide = 7,
    }
}
