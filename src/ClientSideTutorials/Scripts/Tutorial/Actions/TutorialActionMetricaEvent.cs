/*
 * Reports a tutorial analytics event through Metrica, named by the serialized Key, when the step
 * starts.
 */
using Core.Metrica;
using UnityEngine;
namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
	public class TutorialActionMetricaEvent : TutorialAction
	{
		[SerializeField] private string Key;

		public override void StartAction()
		{
			Metrica.ReportEventTutorial(Key);
		}
	}
}
