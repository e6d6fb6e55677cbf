/*
 * Popup that shows an unlockable item's title and description; whether it is shown depends only on
 * its GameObject being active.
 */
using UnityEngine;
using UI.UGUI;

namespace Assets.Scripts.UI.RoadMap
{
    using UnityEngine.UI;

    public class UnlockableItemInfoHandler : MonoBehaviour
    {
        [SerializeField]
        protected Text titleLabel;
        [SerializeField]
        protected Text descriptionLabel;

        public void InitializeWithUnlockableItemInfo(GameplayItemInfo item)
        {
            // A null item leaves the labels showing whatever text they held before.
            if (item != null)
            {
                string description = UIHelper.GetInventoryItemDescription(item.GetItemDescriptionKey(), item.itemId);
                titleLabel.text = item.GetItemTitle();
                descriptionLabel.text = description;
            }
        }

        public bool IsPresented()
        {
            return gameObject.activeSelf;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
