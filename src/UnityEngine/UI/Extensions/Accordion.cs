/*
 * Stores an accordion group's transition mode, instant or tween, and its duration, defaulting to
 * instant and 0.3. Adding it also requires a vertical layout group, a content size fitter and a
 * toggle group on the same object.
 */
using UnityEngine.UI;
namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group"), RequireComponent(typeof(VerticalLayoutGroup)), RequireComponent(typeof(ContentSizeFitter)), RequireComponent(typeof(ToggleGroup))]
    public class Accordion : MonoBehaviour
    {

        public enum Transition
        {
            Instant,
            Tween
        };
        [SerializeField]
        private Transition m_Transition = Transition.Instant;
        [SerializeField]
        private float m_TransitionDuration = 0.3f;


        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }

    }
}
