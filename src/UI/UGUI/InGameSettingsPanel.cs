/*
 * On each enable, chooses which buttons the settings panel shows based on game state. In a
 * tutorial only the skip-tutorial group shows; in other in-game states the leave and forfeit
 * groups show and skip is hidden. The tutorial check comes first, so it wins if both states hold.
 * If neither holds, the groups keep their previous states.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using UnityEngine;

namespace UI.UGUI {
    public class InGameSettingsPanel : MonoBehaviour {
        public GameObject leaveButtonUIGroup;
        public GameObject forfeitButtonUIGroup; 
        public GameObject skipTutorialButtonUIGroup;
        
        private void OnEnable() {
            if (GameState.AnyTutorialState()) {
                leaveButtonUIGroup.SetActive(false);
                forfeitButtonUIGroup.SetActive(false);
                skipTutorialButtonUIGroup.SetActive(true);
            }
            else if (GameState.AnyIngameState()) {
                leaveButtonUIGroup.SetActive(true);
                forfeitButtonUIGroup.SetActive(true);
                skipTutorialButtonUIGroup.SetActive(false);
            }
        }
    }
}
