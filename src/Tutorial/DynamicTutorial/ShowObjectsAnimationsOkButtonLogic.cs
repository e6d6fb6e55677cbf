/*
 * Schedules StartAnimations through CoroutinesController with timeToStart, which plays
 * animationsName from its start on every GameObject named objectsName that has an Animator.
 */
using System.Linq;
using UnityEngine;

using static Core.SharedSingletons;

namespace Tutorial.DynamicTutorial
{
	public class ShowObjectsAnimationsOkButtonLogic : TutorialOkButtonLogic
	{
		[SerializeField] private string objectsName;
		[SerializeField] private string animationsName;
		[SerializeField] private float timeToStart;

		public override void Execute()
		{
			CoroutinesController.StartSimpleTimeOffsetCoroutine(StartAnimations, timeToStart);
		}

		private void StartAnimations()
		{
			// FindObjectsOfTypeAll also returns inactive objects, so hidden objects with this name
			// are animated too.
			var allObjects = Resources.FindObjectsOfTypeAll<GameObject>().Where((obj) => { return obj.name == objectsName; });

			foreach (var gameObject in allObjects)
			{
				Animator anim = gameObject.GetComponent<Animator>();
				if (anim is null)
				{
					continue;
				}

				anim.Play(animationsName, -1, 0f);
			}
		}
	}
}
