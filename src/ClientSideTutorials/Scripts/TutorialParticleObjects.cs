/*
 * Plays the attached particle system each time the object is enabled and deactivates the object
 * once timeToSleep seconds have passed, so enabling it again restarts the cycle.
 */
using UnityEngine;

namespace ClientSideTutorials.Scripts
{
	public class TutorialParticleObjects : MonoBehaviour
	{
		[SerializeField]
		private float timeToSleep = 2;

		private float nextSleepTimeToSleep;

		private void OnEnable()
		{
			nextSleepTimeToSleep = Time.time + timeToSleep;
			GetComponent<ParticleSystem>().Play();
		}

		private void Update()
		{
			if (nextSleepTimeToSleep > Time.time) return;

			gameObject.SetActive(false);
		}
	}
}
