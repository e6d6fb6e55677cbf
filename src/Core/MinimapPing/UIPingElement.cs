using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Core.MinimapPing
{
    /// <summary>
    /// One entry of the minimap ping menu; a click on it is reported to the controller, which
    /// sends the entry's ping.
    /// </summary>
    public class UIPingElement : MonoBehaviour, IPointerClickHandler
    {
        public event Action<UIPingElement> OnClick;

        /// <summary>
        /// A plain ping marks a place and asks for no attack.
        /// </summary>
        public virtual bool IsNeedToAttack()
        {
            return false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick?.Invoke(this);
        }
    }
}
