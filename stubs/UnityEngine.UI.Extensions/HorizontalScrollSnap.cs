// Stand-in for the Unity UI Extensions library (UnityEngine.UI.Extensions.HorizontalScrollSnap): pages added and removed as children of the content.
namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// A horizontal scroll snap.
    /// </summary>
    public class HorizontalScrollSnap : ScrollSnapBase
    {
        /// <summary>
        /// Adds a page at the end.
        /// </summary>
        public void AddChild(GameObject GO)
        {
            GO.transform.SetParent(ScreensContainer, false);
            InitialiseChildObjectsFromScene();
        }

        /// <summary>
        /// Detaches every page, hands them back and goes to the first page.
        /// </summary>
        public void RemoveAllChildren(out GameObject[] ChildrenRemoved)
        {
            Transform container = ScreensContainer;
            int screenCount = container.childCount;
            ChildrenRemoved = new GameObject[screenCount];
            for (int i = screenCount - 1; i >= 0; i--)
            {
                ChildrenRemoved[i] = container.GetChild(i).gameObject;
                ChildrenRemoved[i].transform.SetParent(null);
            }
            InitialiseChildObjectsFromScene();
            CurrentPage = 0;
        }

        /// <summary>
        /// Lays the pages out again; only the page list is refreshed here.
        /// </summary>
        public void UpdateLayout()
        {
            InitialiseChildObjectsFromScene();
        }
    }
}
