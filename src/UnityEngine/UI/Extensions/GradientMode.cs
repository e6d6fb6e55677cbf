/*
 * Gradient application scope: global or local.
 */
namespace UnityEngine.UI.Extensions
{
    public enum GradientMode
    {
        Global = 0,
        Local = 1,
    }
}
