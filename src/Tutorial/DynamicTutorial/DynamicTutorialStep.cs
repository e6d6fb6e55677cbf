/*
 * Base for one tutorial step: subclasses implement full showing, hiding and showing only extras,
 * while DynamicTutorial orders steps by array position and matches them by the enum name of
 * stepId.
 */
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
	public abstract class DynamicTutorialStep : MonoBehaviour
	{
		public string StepId => stepId.ToString();
		public DynamicTutorialStepType StepIdType => stepId;
		public bool IsActive { get; protected set; } = false;

		public DynamicTutorialStep StepOnFirstLaunch => stepOnFirstLaunch;

		public bool CanBeSpeachAgain => canBeSpeachAgain;
		public float WaitToBecomeSpeachOffset => waitToBecomeSpeachOffset;

		[SerializeField] private DynamicTutorialStepType stepId;

		/// <summary>
		/// Step raised in place of this one when the tutorial is first shown while saved at this
		/// step.
		/// </summary>
		[SerializeField] public DynamicTutorialStep stepOnFirstLaunch;

		[Header("Speach Again Info")]
		[SerializeField] private bool canBeSpeachAgain;
		[SerializeField] private float waitToBecomeSpeachOffset = 3600; // 1hour

		[Header("Transitive Info")]
		[SerializeField] protected bool canBeTransitive;
		[SerializeField] protected GameObject[] transitiveAdditinalObjects;
		[SerializeField] protected string[] transitiveAdditinalObjectsNames;

		public abstract void Raise();

		public abstract void ShutDown();

		public abstract void TransitiveRaise();
	}
}
