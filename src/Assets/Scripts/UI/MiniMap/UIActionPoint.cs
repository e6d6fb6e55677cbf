/*
 * Minimap marker for an action point: on wake it starts its Idle animation, and callers then show
 * it tinted as an attack or defence target, or hide it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MiniMap
{
    public class UIActionPoint : MonoBehaviour
    {
        [SerializeField] private Color[] pointColors;
        [SerializeField] private Image  selfImage;
        [SerializeField] private Animator selfAnimator;
        public string ActionPointName;
        
        private void Awake()
        {
            selfAnimator.Play("Idle", -1, 0);
        }
        
        /// <summary>
        /// Requires pointColors to hold at least two entries; index 1 is the attack colour and
        /// index 0 the defence colour.
        /// </summary>
        public void SetAsAttackTarget()
        {
            gameObject.SetActive(true);
            selfImage.color = pointColors[1];
        }
        
        public void SetAsDefenceTarget()
        {
            gameObject.SetActive(true);
            selfImage.color = pointColors[0];
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
