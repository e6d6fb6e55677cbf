/*
 * Tutorial button action whose Execute deactivates every GameObject in the serialized objects
 * array.
 */
using UnityEngine;
using UI.UGUI;

using static Core.SharedSingletons;

namespace Tutorial.DynamicTutorial
{
	public class DisableGameObjectsTutorialOkButtonLogic : TutorialOkButtonLogic
	{
		[SerializeField] private GameObject[] objects;

		public override void Execute()
		{
			foreach (var obj in objects)
			{
				obj.SetActive(false);
			}
		}
	}
}
