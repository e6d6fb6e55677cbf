/*
 * Auto-complete search strategies: sorted array or Linq.
 */
namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType
    {
        ArraySort = 0,
        Linq = 1,
    }
}
