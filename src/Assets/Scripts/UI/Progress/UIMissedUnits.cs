/*
 * Shows one icon per missed unit and keeps the count in step with a target given to
 * ChangeUnitsCounts. Icons come from a pool and are tinted with the inspector colour. Each added
 * icon also plays an animation and a commentator sound. Removing an icon returns the oldest one to
 * the pool.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Patterns;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Progress
{
    public class UIMissedUnits : MonoBehaviour
    {
        [SerializeField]
        private Color color;
        [SerializeField]
        private UIMissedUnit missedUnitIcon;
        [SerializeField]
        private RectTransform missedAnimationHolder;
        [SerializeField]
        private GameObject missedUnitAnimationPrefab;
        [SerializeField]
        private bool isAllyWidget;

        /// <summary>
        /// Created in Start with five pooled icons; ChangeUnitsCounts relies on it existing.
        /// </summary>
        private MonoBehaviourPool<UIMissedUnit> missedUnits;

        /// <summary>
        /// Mirrors units.Count, and ChangeUnitsCounts compares the target against it.
        /// </summary>
        private int missedUnitsCount;

        private List<Animator> cashedAnimators = new List<Animator>();
        private List<UIMissedUnit> units = new List<UIMissedUnit>();

        private void Start()
        {
            missedUnits = new MonoBehaviourPool<UIMissedUnit>(missedUnitIcon, transform, 5);
        }

        private void OnMonsterMissed(bool isMine)
        {
            units.Add(missedUnits.Take());
            units[units.Count - 1].Icon.color = color;

            ShowNewAnimation();
            missedUnitsCount++;

            Core.Client.Game.SoundFactory.GetCommentator().PlayMissedUnit(isMine);
        }

        /// <summary>
        /// Removes the oldest icon first, so icons leave in the order they arrived.
        /// </summary>
        private void OnMonsterPassed()
        {
            missedUnits.Release(units[0]);
            units.RemoveAt(0);

            missedUnitsCount--;
        }

        /// <summary>
        /// Reuses the first cached animator whose child Image is disabled, treating it as finished.
        /// A new animation is instantiated only when none is free.
        /// </summary>
        private void ShowNewAnimation()
        {
            foreach (var animator in cashedAnimators)
            {
                if (!animator.GetComponentInChildren<Image>().enabled)
                {
                    animator.SetTrigger("reset");
                    return;
                }
            }

            var newAnimationGo = Instantiate(missedUnitAnimationPrefab, missedAnimationHolder, false);
            var animation = newAnimationGo.GetComponent<Animator>();

            cashedAnimators.Add(animation);

            animation.SetTrigger("reset");
        }

        /// <summary>
        /// Adds or removes icons one at a time until the count matches. With 2 shown, a target of 5
        /// calls OnMonsterMissed three times, a target of 0 calls OnMonsterPassed twice, and an
        /// equal count does nothing.
        /// </summary>
        public void ChangeUnitsCounts(int unitsCount, bool isMine)
        {
            if (missedUnitsCount == unitsCount)
            {
                return;
            }

            if (unitsCount > missedUnitsCount)
            {
                for (var i = missedUnitsCount; i < unitsCount; i++)
                {
                    OnMonsterMissed(isMine);
                }
            }
            else
            {
                for (var i = missedUnitsCount; i > unitsCount; i--)
                {
                    OnMonsterPassed();
                }
            }
        }
    }
}
