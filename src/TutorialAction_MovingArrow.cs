/*
 * Tutorial step that shows or hides a pointer object. When showing, it sets the pointer's local
 * rotation and restarts its PositionTweenerReplace between two configured positions over the
 * configured duration.
 */
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UI.UGUI;

public partial class TutorialAction_MovingArrow : TutorialAction 
{
	[System.Serializable]
	public partial class ArrowSettings
	{
		public GameObject cursor;
		public float duration;
		public Vector3 rotation;
		public Vector3 fromPosition;
		public Vector3 toPosition;
	}

	public ArrowSettings arrow;

	public bool activate;
	public bool deactivate;

	public override void StartAction()
	{
		// With both flags set the arrow is shown and then hidden in the same call, ending hidden.
		if (activate)
			ActivateMovingArrow(true);
		if (deactivate)
			ActivateMovingArrow(false);
	}

	void ActivateMovingArrow(bool active)
	{
		// A missing settings block or cursor makes the call do nothing.
		if (arrow == null || arrow.cursor == null)
			return;

		arrow.cursor.SetActive(active);

		if (!active)
			return;

	    // Rotation is applied before the tweener check, so it takes effect even when the cursor
	    // has no PositionTweenerReplace.
	    arrow.cursor.transform.localEulerAngles = arrow.rotation;
	    
		PositionTweenerReplace positionTweenerReplace = arrow.cursor.GetComponent<PositionTweenerReplace>();
		if (positionTweenerReplace == null)
			return;

		
		positionTweenerReplace.from = arrow.fromPosition;
		positionTweenerReplace.to = arrow.toPosition;
		positionTweenerReplace.duration = arrow.duration;

		positionTweenerReplace.Play(true);

	}
}
