using System;
using Assets.Scripts.UI.Extensions;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.UGUI
{
	/// <summary>
	/// Area for executing drop events
	/// </summary>
	public class DragAndDropArea : MonoBehaviour, IDropHandler
	{
		/// <summary>
		/// The event execucor
		/// </summary>
		public event Action<GameObject> OnDropped;

		/// <summary>
		/// Handle the event
		/// </summary>
		/// <param name="eventData"></param>
		public void OnDrop(PointerEventData eventData)
		{
			// pointerDrag is the object being dragged onto this area, or null when nothing is.
			OnDropped.SafeInvoke(eventData.pointerDrag);
		}
	}
}
