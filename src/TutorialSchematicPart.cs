/*
 * Forwards OnPlayed with this GameObject, and finish-button requests, to the TutorialSchematicCtrl
 * on this object or a parent.
 */
using UnityEngine;

public class TutorialSchematicPart : MonoBehaviour
{
    public void OnPlayed()
    {
        GetComponentInParent<UI.UGUI.TutorialSchematicCtrl>().OnPlayed(gameObject);
    }

    public void EnableExitButton()
    {
        GetComponentInParent<UI.UGUI.TutorialSchematicCtrl>().ShowFinishButton();
    }
}
