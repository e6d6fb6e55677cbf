/*
 * Shows one pooled icon per distinct icon sprite name and counts how many shown affectors share
 * it. Show raises the count and takes an icon from the pool only for the first affector with that
 * name. Hide lowers the count and removes and releases the icon only when the last one goes. Each
 * Show must therefore be paired with one Hide for the same affector.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Patterns;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.Healthbars.AffectorsIcon
{
    public class UIPlayerAffectorIcon : MonoBehaviour
    {
        [SerializeField] [UsedImplicitly] private UIAffectorIcon affectorIcon;

        private MonoBehaviourPool<UIAffectorIcon> affectorsPool;
        private List<UIAffectorIcon> currentAffectors = new List<UIAffectorIcon>();
        /// <summary>
        /// Maps each icon name to the number of shown affectors using it. For example, two
        /// affectors with the same icon give 2, and the icon stays until both are hidden.
        /// </summary>
        private Dictionary<string, int> affectorCounts = new Dictionary<string, int>();
        [JetBrains.Annotations.UsedImplicitly]
        private void Awake()
        {
            this.affectorsPool = new MonoBehaviourPool<UIAffectorIcon>(this.affectorIcon, this.transform, 2);
        }

        [JetBrains.Annotations.UsedImplicitly]
        private void OnDestroy()
        {
        }

        public void Show(IAffector affectorShow)
        {
            // Null affectors are neither counted nor shown.
            if (affectorShow == null)
            {
				return;
			}

            var config = affectorShow.Config;
            int shownCount;
            // TryGetValue leaves shownCount at 0 for a new name, so the first Show stores 1.
            this.affectorCounts.TryGetValue(config.IconAffector.IconAffector.name, out shownCount);
            this.affectorCounts[config.IconAffector.IconAffector.name] = shownCount + 1;
            // The count is raised before this check, so a repeat only adds to it. Find returns
            // null when no icon matches, and UnityEngine.Object's bool conversion reads that as
            // false.
            if (this.currentAffectors.Find(affector => affector.AffectorId == affectorShow.Config.IconAffector.IconAffector.name))
            {
				return;
			}

            var affectorIcon = this.affectorsPool.Take();
            // The Negative tag selects negativeColor for the icon.
            var isNegative = config.AffectorTags.Contains(AffectorTag.Negative);
            affectorIcon.Show(config.IconAffector.IconAffector.name, isNegative, config.IconAffector.IconAffector);
            this.currentAffectors.Add(affectorIcon);
        }

        /// <summary>
        /// Assumes the affector was shown and that its config and icon are not null. When the last
        /// shown effect with a matching name is hidden, its icon is removed and returned to the pool.
        /// </summary>
        public void Hide(IAffector affectorHide)
        {
            var iconName = affectorHide.Config.IconAffector.IconAffector.name;
            int shownCount;
            // A count of 2 drops to 1 here and the icon stays visible. Only a count of 1 or less
            // reaches the removal below.
            if (this.affectorCounts.TryGetValue(iconName, out shownCount) && shownCount > 1)
            {
                this.affectorCounts[iconName] = shownCount - 1;
                return;
            }
            this.affectorCounts.Remove(iconName);
            var affector = this.currentAffectors.Find(a => a.AffectorId == affectorHide.Config.IconAffector.IconAffector.name);
            this.currentAffectors.Remove(affector);
            this.affectorsPool.Release(affector);
        }
    }
}
