/*
 * Tutorial step that enables or disables an assigned Animator. With both flags set it enables then
 * disables, ending disabled, and a missing animator is skipped.
 */
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Actions;

public class TutorialAction_Animator : TutorialAction
{
	public Animator animator;

	public bool activate;
	public bool deactivate;

	public override void StartAction()
	{
		if (activate)
			ActivateAnimator(true);
		if (deactivate)
			ActivateAnimator(false);
	}

	void ActivateAnimator(bool active)
	{
		if (animator == null)
			return;

		animator.enabled = active;
	}
}
