/*
 * Shows, hides and colors a fixed row of spawn indicator images, marking how many of them count as
 * spawned.
 */
namespace Assets.Scripts.UI.Reinforcements
{
    using UnityEngine;
    using UnityEngine.UI;

    public class SpawnIndicatorsController : MonoBehaviour
    {
        [SerializeField]
        private Image[] spawnIndicators;
        [SerializeField]
        private Color spawnedIndicatorColor = Color.green;
        [SerializeField]
        private Color defaultStateIndicatorColor = Color.white;


        public void Show()
        {
            for (int i = 0; i < spawnIndicators.Length; i++)
            {
                spawnIndicators[i].gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            for (int i = 0; i < spawnIndicators.Length; i++)
            {
                spawnIndicators[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Colors the first count indicators as spawned and the rest as default, capping count at
        /// the array length: with 5 indicators, a count of 2 colors 0 and 1 and resets 2 to 4, and
        /// a count of 7 colors all 5.
        /// </summary>
        public void EnableSpawnedIndicators(int count)
        {
            count = Mathf.Min(count, spawnIndicators.Length);

            for (int i = 0; i < count; i++)
            {
                spawnIndicators[i].color = spawnedIndicatorColor;
            }

            for (int i = count; i < spawnIndicators.Length; i++)
            {
                spawnIndicators[i].color = defaultStateIndicatorColor;
            }
        }
    }
}
