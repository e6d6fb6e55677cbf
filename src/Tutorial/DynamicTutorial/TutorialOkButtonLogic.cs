/*
 * Base for actions that tutorial buttons and steps run through Execute.
 */
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
	public abstract class TutorialOkButtonLogic : MonoBehaviour
	{
		public abstract void Execute();
	}
}
