/*
 * Turns pointer events into onClick and onDoubleClick callbacks that receive this GameObject.
 * onClick fires on every press, and a click within 0.2 seconds of the previous click also fires
 * onDoubleClick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.UGUI {
  
	public class UIClickHandler : MonoBehaviour, IPointerDownHandler, IPointerClickHandler {

		public Action<GameObject>		onClick;
		public Action<GameObject>		onDoubleClick;

		private const float				doubleClickInterval = 0.2f;
		private float					lastClickTime;

		public virtual void OnClick() { 
			if (onClick == null) return;
			onClick(gameObject);
		}

		public virtual void OnDoubleClick() { 
			if (onDoubleClick == null) return;
			onDoubleClick(gameObject);
		}

    #region IPointerDownHandler
    public virtual void OnPointerDown(PointerEventData eventData) {
			OnClick();
		}
		#endregion

		#region IPointerClickHandler
		public virtual void OnPointerClick(PointerEventData eventData) {
			// Example: clicks at 5.00 and 5.15 seconds fire a double click on the second. Every
			// click updates lastClickTime, so a third click at 5.30 fires another.
			if (Time.time <= lastClickTime + doubleClickInterval) {
				OnDoubleClick();
			}
			lastClickTime = Time.time;
		}
		#endregion
	}
}
