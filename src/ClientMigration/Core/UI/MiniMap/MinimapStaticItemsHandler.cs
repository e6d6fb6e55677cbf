/*
 * Hides every serialized minimap element on Awake and lets callers show or hide one element by its
 * id through a static instance. Awake publishes this object as the shared instance, and OnDestroy
 * clears it. Both public methods use one lookup that stops at the first element whose id matches.
 * Later entries with the same id are never touched, and an unknown id does nothing.
 */
using UnityEngine;

namespace ClientMigration.Core.UI.MiniMap {
    public class MinimapStaticItemsHandler : MonoBehaviour {
        [SerializeField]
        private MinimapUIElement[] minimapElements;

        /// <summary>
        /// Set in Awake, so the most recently awakened handler replaces any earlier one.
        /// </summary>
        public static MinimapStaticItemsHandler Instance;
        
        private void Awake() {
            Instance = this;
            
            foreach (var element in minimapElements) {
                element.Element.SetActive(false);
            }
        }

        private void OnDestroy() {
            // Instance is cleared only if it still refers to this handler.
            if (Instance == this) {
                Instance = null;
            }
        }

        public void ActivateElement(string id) {
            SetElementState(id, true);  
        }

        public void Deactivate(string id) {
            SetElementState(id, false);
        }

        private void SetElementState(string id, bool state) {
            foreach (var element in minimapElements) {
                if (element.Id != id) {
                    continue;
                }

                // Returning here means only the first element with a matching id changes state.
                element.Element.SetActive(state);
                return;
            }
        }
    }
}
