/*
 * Forwards animation events from a schematic part to the nearest TutorialSchematicCtrl above it,
 * passing along its own GameObject.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class TutorialSchematicPart : MonoBehaviour
    {
        public void OnPlayed()
        {
            GetComponentInParent<TutorialSchematicCtrl>().OnPlayed(gameObject);
        }

        public void EnableExitButton()
        {
            GetComponentInParent<TutorialSchematicCtrl>().ShowFinishButton();
        }
    }
}
