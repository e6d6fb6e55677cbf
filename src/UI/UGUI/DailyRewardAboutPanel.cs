/*
 * Shows a detail view for one daily reward card. Show copies the clicked card's object under
 * rewardPosition, removes its ads-bonus child, and fills the title and description from the
 * reward's catalog item. It then rebuilds the drop items grid, putting a marker over each drop
 * item that the inventory already holds. The copy is kept in _showedReward so the next Show
 * replaces it instead of stacking copies.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;
using SolleTia.BackEnd;

namespace UI.UGUI
{
    public class DailyRewardAboutPanel : MonoBehaviour
    {
        [SerializeField]
        protected Transform rewardPosition;

        [SerializeField]
        protected Text titleLabel;

        [SerializeField]
        protected Text descriptionLabel;

        [SerializeField]
        protected GameObject dropItemsGrid;

        [SerializeField]
        protected GameObject getedIcoPrefab;

        protected GameObject _showedReward;

        public void Show(DailyRewardPreviewUIHandler handler)
        {
            // Returns at once while the panel is already active, so a second click while it is
            // open keeps the shown reward; Close must run first.
            if (handler == null || gameObject.activeSelf)
            {
                return;
            }

            gameObject.SetActive(true);

            if (_showedReward)
            {
                Destroy(_showedReward);
            }
            _showedReward = Instantiate(handler.gameObject, rewardPosition, false);


            if (handler.AdsBonusObjectName != null)
            {
                // The clone keeps its children's names, so the name read from the source card
                // finds the matching child in the copy.
                var rewardAds = _showedReward.transform.FindDeepChild(handler.AdsBonusObjectName);

                if(rewardAds != null)
                    Destroy(rewardAds.gameObject);
            }

            // The copy's scale and position are reset so that the card's own layout in its grid
            // does not carry over into rewardPosition.
            _showedReward.transform.localScale = Vector3.one;
            _showedReward.transform.localPosition = Vector3.zero;

            var itemInfo = new PlayFabItemInfoParcer.ItemInfo(handler.Reward.catalogItem);

            if (titleLabel)
            {
                titleLabel.text = itemInfo.Title;
            }

            if (descriptionLabel)
            {
                descriptionLabel.text = itemInfo.Description;
            }

            dropItemsGrid.DestroyAllChilds();
            
            if (handler.Reward.dropList != null)
            {
                foreach (var catalogItem in handler.Reward.dropList)
                {
                    var item = UIFactory.CreateItem(catalogItem, dropItemsGrid, UIFactory.GraphicType.DailyReward);

                    // A marker is added only when the item was created, a marker prefab is set,
                    // and the inventory lookup by ItemId finds the item.
                    if (item && getedIcoPrefab && PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId) != null)
                    {
                        var geted = UIHelper.AddChild(dropItemsGrid, getedIcoPrefab);
                        geted.transform.parent = item.transform;
                        geted.transform.localPosition = Vector3.zero;
                    }
                }

                // The grid is sorted once, after all drop items and markers have been added.
                dropItemsGrid.SortChilds();
            }
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
