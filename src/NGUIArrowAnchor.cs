/*
 * Registers this object's transform as tutorial arrow arrowId while enabled, and removes that
 * registration when disabled.
 */
using UnityEngine;

public class NGUIArrowAnchor : MonoBehaviour
{
	[SerializeField] protected string arrowId;

	private void OnEnable()
	{
		Tutorial.UGUI.UGUITutorialCtrl.AddTutorialArrow(arrowId, transform);
	}

	private void OnDisable()
	{
		Tutorial.UGUI.UGUITutorialCtrl.RemoveTutorialArrow(arrowId);
	}
}
