/*
 * Links a season reward card to its placeholder. Configuration fills the card from a chests
 * catalog item and adds the click delegate; the reward counts as opened once the card is face up.
 */
using UI.UGUI;
using PlayFab.ClientModels;
using SolleTia.BackEnd;

namespace UI.UGUI
{
    public class SeasonRewardPlaceholderHandler : UnityEngine.MonoBehaviour
    {
        public delegate bool OnClickDelegate(SeasonRewardPlaceholderHandler handler);

        [UnityEngine.SerializeField]
        protected CardUIHandler seasonRewardCardHandler;

        protected bool isSelected;

        public int index = 0;

        public bool IsSelected
        {
            set { MakeCardHandlerSelected(value); }
            get { return isSelected; }
        }

        public void ConfigureSeasonRewardCard(string rewardItemId, OnClickDelegate onClick)
        {
            isSelected = false;
            seasonRewardCardHandler.SetSeasonRewardPlaceholderHandler(this);
            seasonRewardCardHandler.onClick += onClick;

            // The reward is looked up by id in the chests catalog and filled with the default back
            // type unless its custom data names another.
            var catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(rewardItemId, "chests");
            seasonRewardCardHandler.FillSeasonRewardCard(catalogItem);
        }

        public void MakeCardHandlerSelected(bool selected)
        {
        }

        public bool SeasonRewardOpened()
        {
            return seasonRewardCardHandler.GetState() == CardUIHandler.State.Front;
        }
    }
}
