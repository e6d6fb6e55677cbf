/*
 * Pairs one panel object with the recommendation assets that use it.
 */
namespace UI.UGUI.Recommendations {
    using System;
    using UnityEngine;

    [Serializable]
    public class RecommendationPanelInfo {
        [SerializeField] public GameObject RecomendationPanel;
        public ScriptableObject[] RecomendationConfigs;
    }
}
