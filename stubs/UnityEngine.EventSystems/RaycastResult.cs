// Stand-in for the Unity UI module (UnityEngine.EventSystems.RaycastResult): one hit of a UI raycast.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// One object hit by a UI raycast.
    /// </summary>
    public struct RaycastResult
    {
        private GameObject m_GameObject;

        /// <summary>
        /// The object that was hit.
        /// </summary>
        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }
    }
}
