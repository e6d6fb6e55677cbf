/*
 * Navigation setup: automatic or manual.
 */
namespace UnityEngine.UI.Extensions
{
    public enum NavigationMode
    {
        Auto = 0,
        Manual = 1,
    }
}
