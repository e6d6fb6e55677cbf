/*
 * Each frame turns this arrow to face the destination given to SetDestination. While farther than
 * minDistance it shows disabledObjects; within minDistance it hides them and keeps its last
 * facing. Before any SetDestination call the destination is the world origin.
 */
using UnityEngine;

namespace InGameTutorialsAssistants.CapturePointsAssistants
{
	public partial class NavigationArrowAssistant : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] disabledObjects;

		[SerializeField]
		private float minDistance = 4f;
		private Vector3 destinationPosition;

		public void SetDestination(Vector3 destPosition)
		{
			destinationPosition = destPosition;
		}

		private void Update()
		{
			var distance = Vector3.Distance(transform.position, destinationPosition);
			// The distance test also guards the normalization, since at the destination the
			// direction would be a zero vector.
			if (distance > minDistance)
			{
				Vector3 forward = (destinationPosition - transform.position).normalized;
				transform.forward = forward;

				foreach (var ob in disabledObjects)
				{
					// activeSelf checks avoid calling SetActive every frame when nothing changes.
					if (!ob.activeSelf)
					{
						ob.SetActive(true);
					}
				}
			}
			else
			{
				foreach (var ob in disabledObjects)
				{
					if (ob.activeSelf)
					{
						ob.SetActive(false);
					}
				}
			}
		}
	}
}
