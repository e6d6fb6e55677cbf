/*
 * Shows an arrow, attached to the player unit, that points toward a destination. SetState(true,
 * ...) parents the arrow to the unit at localOffset, while SetState(false, ...) hides it. Update
 * turns the arrow toward the destination each frame. It shows the arrow only while the unit is
 * farther than minDistance and the waitOffset delay has run out.
 */
using UnityEngine;


namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
	public partial class TutorialArrowController : MonoBehaviour
	{
		[SerializeField]
		private GameObject arrow;


		[SerializeField]
		private float minDistance = 1;
		[SerializeField]
		private Vector3 localOffset;
		private Vector3 destination;
		private bool state;
		/// <summary>
		/// Counts down only while the unit is far from the destination, and SetState does not reset
		/// it, so the 0.2 second delay applies once.
		/// </summary>
		private float waitOffset = 0.2f;

		public static TutorialArrowController Instance;

		private void Awake()
		{
			Instance = this;
		}

		public void SetState(bool newState, Vector3 newDestination)
		{
			state = newState;
			if (state) {
				arrow.transform.parent = TutorialControlHandler.Instance.Unit.transform;
				arrow.transform.localPosition = localOffset;
			}
			destination = newDestination;

			if (!state)
			{
				arrow.gameObject.SetActive(false);
			}
		}

		private void Update()
		{
			if (!state)
			{
				return;
			}

			var distance = Vector3.Distance(TutorialControlHandler.Instance.Unit.transform.position, destination);

			if (distance > minDistance)
			{
				var direction = (destination - TutorialControlHandler.Instance.Unit.transform.position).normalized;
				arrow.transform.forward = direction;
				waitOffset -= Time.deltaTime;
				if (waitOffset <= 0)
				{
					arrow.gameObject.SetActive(true);
				}
			}
			else
			{
				arrow.gameObject.SetActive(false);
			}
		}
	}
}
