/*
 * Shows a workshop preview in one of two forms: a currency graphic with its amount, or a catalog
 * item graphic with its description. Both forms write into the same text field, and centering is
 * skipped when UIFactory returns no graphic.
 */
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI.Workshop
{
	public class WorkshopCurrencyPreview : MonoBehaviour
	{
		[SerializeField] private GameObject currencyGraphicHolder;
		[SerializeField] private GameObject otherGraphicHolder;
		[SerializeField] private Text currencyAmountText;

        public void CreateGraphic(string currency, int currencyAmount)
		{
            GameObject currencyGraphic = UIFactory.CreateCurrencyVisual(currency, currencyAmount, currencyGraphicHolder);
            currencyGraphic?.SetImageOnCenter();
			currencyAmountText.text = currencyAmount.ToString();
		}

        public void CreateGraphic(CatalogItem catalogItem)
        {
            GameObject itemGraphic = UIFactory.CreateItem(catalogItem, otherGraphicHolder, UIFactory.GraphicType.Workshop);
            itemGraphic?.SetImageOnCenter();
            catalogItem.SetItemDescription(currencyAmountText);
        }
	}
}
