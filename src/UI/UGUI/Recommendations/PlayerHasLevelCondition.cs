/*
 * A condition asset that passes once the player's level reaches a level set in the inspector.
 */
namespace UI.UGUI.Recommendations {
    using SolleTia.BackEnd;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "PlayerHasLevelCondition", menuName = "Configs/UI/RecommendationConditions/PlayerHasLevelCondition")]
    public class PlayerHasLevelCondition : RecommendationConditionConfig {
        [Header("Уровень (начиная с 1)")]
        [SerializeField] private int requiredLevel;

        public override bool ConditionPerformed() {
            // currentLevel is shifted by one before the comparison; e.g. currentLevel 4 with
            // requiredLevel 5 passes, because 4 + 1 >= 5.
            return PlayFabUserInfoCtrl.currentLevel + 1 >= requiredLevel;
        }
    }
}
