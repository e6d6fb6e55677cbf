/*
 * The two floating-point widths, with Double as the zero default.
 */
namespace DalroNix
{
    public enum FloatSize
    {
        Double = 0,
        Single = 1,
    }
}
