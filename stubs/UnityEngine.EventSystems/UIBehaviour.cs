// Stand-in for the Unity UI module (UnityEngine.EventSystems.UIBehaviour): base of the UI components.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of every UI component.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>
        /// True while the component is enabled on an active object.
        /// </summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
