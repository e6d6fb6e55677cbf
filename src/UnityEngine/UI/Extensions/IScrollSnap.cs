/*
 * Internal contract for a paging scroll view: change or read the current page, toggle lerping, and
 * begin a screen change.
 */
namespace UnityEngine.UI.Extensions
{
    internal interface IScrollSnap
    {
        void ChangePage(int page);

        void SetLerp(bool value);

        int CurrentPage();

        void StartScreenChange();
    }
}
