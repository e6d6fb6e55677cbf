/*
 * Turns the object each frame in proportion to its smoothed per-frame movement: the Rotations
 * vector is turned into the movement direction and scaled by the speed magnitude. OnEnable resets
 * the tracked position so re-enabling does not count a jump as movement.
 */
using UnityEngine;

namespace Core.Visual.Animations
{
	public partial class SimpleOnMoveRotation : MonoBehaviour
	{
		[SerializeField]
		private Vector3 Rotations;
		private Vector3 currentSpeed;
		private Vector3 lastPosition;
		private Vector3 velocity;

		[SerializeField]
		public float smoothTime = 2f;

		protected void OnEnable()
		{
			Reset();
		}

		protected void Update()
		{
			OnMove();
			lastPosition = transform.position;
		}

		private void Reset()
		{
			lastPosition = transform.position;
			currentSpeed = Vector3.zero;
			velocity = Vector3.zero;
		}

		private void OnMove()
		{
			var distance = transform.position - lastPosition;
			// The smoothing time is scaled by deltaTime, making it a count of frames rather than
			// seconds.
			currentSpeed = Vector3.SmoothDamp(currentSpeed, distance, ref velocity, smoothTime * Time.deltaTime);
			// A zero vector has no look direction, so no rotation is applied when nothing has
			// moved.
			if (currentSpeed != Vector3.zero)
				transform.Rotate(Quaternion.LookRotation(currentSpeed) * Rotations * currentSpeed.magnitude);
		}
	}
}
