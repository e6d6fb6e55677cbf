/*
 * Lets the player spin the menu character by dragging, and treats short presses as taps. Pointer
 * events start and stop tracking. Update adds up the drag distance each frame. Once it passes
 * tapEdge, horizontal mouse movement drives a smoothed speed that rotates charAnimCtrl's model
 * around the up axis. A release within tapEdge opens the upgrades panel for the local player's
 * slot, or clicks the first consumable card under the pointer for another player's slot.
 */
using System.Collections.Generic;
using Core;
using Core.Visuals;
using SolleTia.BackEnd;
using Shared;
using UI.UGUI;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class MenuCharacterRotator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	List<RaycastResult> raycastResultBuffer = new List<RaycastResult> ();

	public float speed = 1;

	public float tapEdge = 16;
	bool _track;

	float _currentSpeed;
	float dragDistance;

	[HideInInspector]
	public MenuCharacterAnimCtrl charAnimCtrl;

	public string onClickShopCategory = "Hats";

	#region IPointerDownHandler implementation

	public void OnPointerDown (PointerEventData eventData)
	{
		OnPress (true, eventData);
	}

	#endregion

	#region IPointerUpHandler implementation

	public void OnPointerUp (PointerEventData eventData)
	{
		OnPress (false, eventData);
	}

	#endregion

	void OnPress(bool isPressed, PointerEventData eventData)
	{
		// During a tutorial, presses are ignored unless it is the character upgrade tutorial.
		if(TutorialManager.IsTutorialInProgress() && !TutorialManager.IsTutorialInProgress(TutorialType.TutorialCharacterUpgrade))
			return;

		if (isPressed)
		{
			dragDistance = 0;
		}
		else if (dragDistance <= tapEdge)
		{
			var matchGamePanel = WindowManager.GetWindow<MatchGamePanel>();
			var slotView = GetComponentInParent<MatchSlotsCharacterUIHandler>();
			if (matchGamePanel && slotView)
			{
				if (slotView.PlayFabId == PlayFabCtrl.PlayFabId)
				{
					matchGamePanel.ShowUpgradesPanel(false);
				}
				else
				{
					var e = WindowManager.EventSystem;
					e?.RaycastAll(eventData, raycastResultBuffer);
					foreach (var raycastResult in raycastResultBuffer)
					{
						var consumableCardView = raycastResult.gameObject.GetComponent<ConsumableItemUIHandler>();
						if(consumableCardView)
						{
							consumableCardView.OnClick();
							break;
						}
					}
				}
			}

			_track = false;
			_currentSpeed = 0;
		}

		if (!_track && isPressed)
		{
			_track = true;
			_lastMousePos = Input.mousePosition;
		}
	}

	void Update()
	{
		if (Input.GetMouseButtonUp (0))
			_track = false;

		var delta = Input.mousePosition - _lastMousePos;

		if (_track)
			dragDistance += delta.magnitude;

		// Drags no longer than tapEdge add no spin. Past that, a 10 pixel move to the right gives
		// a target of -10.
		var speedTarget = _track && dragDistance > tapEdge ? -delta.x : 0;
		Mathf.SmoothDamp (_currentSpeed, speedTarget, ref _currentSpeed, _track ? 1f : 2.75f);
		_lastMousePos = Input.mousePosition;

		// When not assigned, the controller is looked up from the parent slot view.
		if(charAnimCtrl == null)
		{
			var slotView = GetComponentInParent<MatchSlotsCharacterUIHandler>();
			charAnimCtrl = slotView.GetMenuCharacterAnimCtrl();
		}

		if (!float.IsNaN(_currentSpeed) && charAnimCtrl != null && charAnimCtrl.PlayerObject)
		{
			charAnimCtrl.PlayerObject.transform.Rotate(Vector3.up, _currentSpeed * speed);
		}
	}
}
