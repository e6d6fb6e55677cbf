/*
 * States of a capturable element: empty, under capture, captured, locked, defending or contesting.
 */
namespace Core.Shared.GameLogic.Aspects.CaptureAspects
{
    public enum CapturableElementState
    {
        Empty,
        UnderCapturing,
        FullyCaptured,
        Locked,
        Defending,
        Contesting
    }
}
