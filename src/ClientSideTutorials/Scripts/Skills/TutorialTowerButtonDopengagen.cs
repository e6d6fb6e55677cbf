/*
 * Copies a BuyTowerButtonBehaviour onto this tutorial button each time it is enabled: its cost
 * goes into the text label and its image tints go onto the matching images.
 */
namespace ClientSideTutorials.Scripts.Skills
{
    using UnityEngine;
    using UnityEngine.UI;

    public class TutorialTowerButtonDopengagen : MonoBehaviour
    {
        [SerializeField]
        public BuyTowerButtonBehaviour ButtonBehaviour;

        [SerializeField]
        public Image[] towersImages;

        [SerializeField]
        private Text moneyCost;

        public void OnEnable()
        {
            var tmpBehavior = ButtonBehaviour;
            moneyCost.text = tmpBehavior.cost.ToString();
            // Both arrays are indexed by position, so the source towersImages needs at least as
            // many entries as this one.
            for (var i = 0; i < towersImages.Length; i++)
            {
                towersImages[i].color = tmpBehavior.towersImages[i].color;
            }
        }
    }
}
