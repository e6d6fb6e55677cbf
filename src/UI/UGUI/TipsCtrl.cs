/*
 * Holds an inspector list of tips and picks a random tip that fits the player's level. It collects
 * the indices of matching tips and chooses one uniformly.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class TipsCtrl : MonoBehaviour
    {
        /// <summary>
        /// A tip with its level window, its text and an optional image prefab.
        /// </summary>
        [System.Serializable]
        public class Tip
        {
            public string name;
            public int minPlayerLevel;
            public int maxPlayerLevel;
            public string text;
            public GameObject imagePrefab;
        }

        public Tip[] tips;

        #region pubic methods

        public Tip GetRandomTip()
        {
            if (tips == null)
                return null;

            var tipsNumbers = new List<int>();

            for (var i = 0; i < tips.Length; i++)
            {
                // The window is currentLevel + 1 >= min and currentLevel < max. For example, at
                // level 4 a tip with min 5 and max 10 matches (5 >= 5 and 4 < 10), but one with
                // max 4 does not.
                if (PlayFabUserInfoCtrl.currentLevel + 1 >= tips[i].minPlayerLevel
                    && PlayFabUserInfoCtrl.currentLevel < tips[i].maxPlayerLevel)
                    tipsNumbers.Add(i);
            }

            // The integer Random.Range excludes its upper bound, so the index is always valid; the
            // method returns null when no tip fits.
            return tipsNumbers.Count > 0
                ? tips[tipsNumbers[Random.Range(0, tipsNumbers.Count)]]
                : null;
        }

        #endregion
    }
}
