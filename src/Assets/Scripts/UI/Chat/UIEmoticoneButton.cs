/*
 * Picker button that shows one emoticone icon and reports its id to a callback when clicked.
 */
#region

using Assets.Scripts.UI.Common;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#endregion

namespace Assets.Scripts.UI.Chat
{
    public class UIEmoticoneButton : MonoBehaviour, IPointerClickHandler
    {
        public delegate void OnEmoticoneClickDelegate(string emoticoneId);

        private string emoticoneId;
        private OnEmoticoneClickDelegate onClick;

        [UsedImplicitly, SerializeField]
        private Image emoticoneIcon;

        /// <summary>
        /// Stores the id and the callback and assigns the loaded sprite even when it is null.
        /// Returns false when no icon was found, which UIBattleChat uses to hide the button.
        /// </summary>
        public bool SetEmoticone(string emoticoneId, OnEmoticoneClickDelegate onClickDelegate)
        {
            this.emoticoneId = emoticoneId;
            var icon = UIResourceLoader.LoadEmoticoneIcon(emoticoneId);
            this.emoticoneIcon.sprite = icon;
            this.onClick = onClickDelegate;

            return icon != null;
        }

        /// <summary>
        /// Uses the id and callback stored by SetEmoticone, so that call must come first.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            this.onClick(emoticoneId);
        }
    }
}
