/*
 * Implements an on-screen joystick that exposes a normalized Direction and a Pressed flag.
 * Pressing fades the background out and optionally sets a direction at once; dragging updates the
 * direction only after the pointer moves more than 5% of the collision area's width from the press
 * point, so 400 px gives a 20 px threshold. Direction is always measured from the joystick's
 * position at Start, not from the press point. Releasing zeroes the direction, fades the
 * background back, and OnDown reports each press and release.
 */
using System;
using Assets.Scripts.UI.Effects;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.PlayerControll
{
	using UnityEngine.UI;

	public class Joystick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler, IJoystick
	{
		[SerializeField]
		private RectTransform collisionArea;

		[SerializeField]
		private bool calculateDirectionOnPressDown;

		[SerializeField]
		private Image joystickBackground;

		private float startAlpha;

		[SerializeField]
		private float alphaLerpTime = 0.3f;

		private Vector2 startPosition;

		private Vector2 downPosition;

		private const float thresholdPercent = 0.05f;

		private float thresholdDistance;

		public Vector2 Direction { get; private set; }

		public bool Pressed { get; private set; }

		public Action<bool> OnDown;

		void Start()
		{
			this.startAlpha = this.joystickBackground.color.a;
			this.startPosition = this.transform.position;
			this.thresholdDistance = this.collisionArea.rect.width * thresholdPercent;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			this.Pressed = true;
			this.downPosition = eventData.position;
			this.Direction = this.calculateDirectionOnPressDown
				? (eventData.position - this.startPosition).normalized
				: Vector2.zero;

			// Stopping running fades first keeps a quick press and release from leaving two alpha
			// lerps fighting.
			this.StopAllCoroutines();
			this.StartCoroutine(UIEffects.LerpAlpha(this.joystickBackground, this.startAlpha, 0, this.alphaLerpTime));

			if (this.OnDown == null)
			{
				return;
			}

			this.OnDown(true);
		}

		public void OnDrag(PointerEventData eventData)
		{
			// Once the pointer is within the threshold, drags leave the last direction unchanged.
			if (this.thresholdDistance < Vector2.Distance(this.downPosition, eventData.position))
			{
				this.Direction = (eventData.position - this.startPosition).normalized;
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			this.Pressed = false;
			this.StopAllCoroutines();
			this.Direction = Vector2.zero;
			this.StartCoroutine(UIEffects.LerpAlpha(this.joystickBackground, 0, this.startAlpha, this.alphaLerpTime));

			if (this.OnDown == null)
			{
				return;
			}

			this.OnDown(false);
		}
	}
}
