using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.UI.Extensions;
using SolleTia.BackEnd;
using PlayFab;

namespace UI.UGUI
{
	/// <summary>
	/// The draggable skill button,
	/// Notification: All buttons should contain this component
	/// </summary>
	public class DraggableButton : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		/// <summary>
		/// Is the button draggable
		/// </summary>
		public bool DragEnabled;

		/// <summary>
		/// The current prefab windows
		/// </summary>
		private static Canvas parentCanvas;

		/// <summary>
		/// The draggable button copy
		/// </summary>
		private GameObject draggableButton;

		/// <summary>
		/// Last saved object's position
		/// </summary>
		private Vector2 lastSavedPos;

		/// <summary>
		/// The external execution event
		/// </summary>
		public event Action<GameObject> OnBeginDragSuccesful;

		/// <summary>
		/// Get the current parent canvas windows
		/// </summary>
		[UsedImplicitly]
		private void Awake()
		{
			// The canvas is static, so the first button's canvas serves every button.
			if (parentCanvas == null)
			{
				parentCanvas = GetComponentInParent<Canvas>();
			}
		}

		/// <summary>
		/// Start dragging event
		/// </summary>
		/// <param name="eventData">Pointer event</param>
		public void OnBeginDrag(PointerEventData eventData)
		{
			// Dragging only starts from a button whose parent is a drop area; otherwise later drag
			// events are ignored.
			var areaTest = transform.parent.GetComponent<DragAndDropArea>();
			if (areaTest == null) 
			{
				DragEnabled = false;
				return;
			}

			DragEnabled = true;
			// A copy is dragged and the original stays in place.
			draggableButton = EquipmentSelectorGrid.CoppyButtonTo(gameObject, transform.gameObject, false);

			var uiHandler = draggableButton.GetComponent<UIHandler>();
			uiHandler.OnClick();

			draggableButton.transform.SetSiblingIndex(transform.GetSiblingIndex());

			var canvasGroup = draggableButton.AddComponent<CanvasGroup>();
			// The copy must not block raycasts, or the drop area under the pointer would never get
			// OnDrop.
			canvasGroup.blocksRaycasts = false;

			draggableButton.transform.localPosition = transform.localPosition;

			// Invoke fails if no listener has subscribed.
			OnBeginDragSuccesful.Invoke(draggableButton);
		}

		/// <summary>
		/// Drag methjod caller
		/// </summary>
		/// <param name="eventData">Current pointer event</param>
		public void OnDrag(PointerEventData eventData)
		{
			if (!DragEnabled)
			{
				return;
			}

			// Turns the screen point into a canvas point, then into world space for the copy.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform,
				eventData.position, parentCanvas.worldCamera, out lastSavedPos);
			draggableButton.transform.position = parentCanvas.transform.TransformPoint(lastSavedPos);
		}

		/// <summary>
		/// End drag event
		/// </summary>
		/// <param name="eventData">Current pointer event</param>
		public void OnEndDrag(PointerEventData eventData)
		{
			if (!DragEnabled)
			{
				return;
			}

			Destroy(draggableButton);
		}
	}
}
