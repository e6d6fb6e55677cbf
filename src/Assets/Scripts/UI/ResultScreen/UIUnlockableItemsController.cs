/*
 * Builds the row of level markers along a progress bar. One marker is created for each level from
 * 1 to maxLevel + 1, and each marker is placed at a fixed horizontal step. Later, a single marker
 * can be unlocked through OpenLevel.
 */
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using SolleTia.BackEnd;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIUnlockableItemsController : MonoBehaviour
    { 
        [SerializeField]
        private UIUnlockableLevelInformation unlockableLevelInformationPrefab = null;
        [SerializeField]
        private RectTransform progressBar = null;
  
        private List<UIUnlockableLevelInformation> unlockableLevelItems = new List<UIUnlockableLevelInformation>();
        /// <summary>
        /// Markers are marked opened when i - 1 &lt;= startLevel. With startLevel 2, levels 1–3
        /// start open. The x position is offset + (i - 1) * spacing, so offset 20 and spacing 50
        /// put level 3 at 120.
        /// </summary>
        public void Initialize(float offsetFromProgressEdge, float distanceBetweenLevelCircles, int startLevel)
        {
            float distance = offsetFromProgressEdge;
            for (int i = 1; i <= PlayFabUserInfoCtrl.maxLevel + 1; i++)
            {
                var items = Instantiate(this.unlockableLevelInformationPrefab);
                items.Initialize(i, i-1<=startLevel);
                // Passing false keeps the prefab's local layout, so the anchored position set next
                // is relative to the progress bar.
                items.RectTransform.SetParent(this.progressBar, false);
                items.RectTransform.anchoredPosition = new Vector2(distance, 0);
                distance += distanceBetweenLevelCircles;              
                this.unlockableLevelItems.Add(items);
            }
            
        }
        /// <summary>
        /// The list is zero-based while labels start at 1, so OpenLevel(n) unlocks the marker
        /// labelled n + 1.
        /// </summary>
        public void OpenLevel(int level)
        {
            this.unlockableLevelItems[level].Open();
        }
    }
}
