/*
 * Describes one currency's price block as set up in the inspector. OfferUIHandler picks the block
 * whose currency name matches the offer, puts the price text into it, and shows that block's
 * objects while hiding every other block's.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace UI.UGUI.Offers
{
    [Serializable]
    public class PriceUIDetails
    {
        [SerializeField]
        private string currencyName;
        [SerializeField]
        private GameObject button;
        [SerializeField]
        private GameObject icon;
        [SerializeField]
        private Text price;
        [SerializeField]
        private GameObject[] relatedObjects = new GameObject[0];

        /// <summary>
        /// Null references are skipped. The price Text is not toggled here.
        /// </summary>
        public void EnableObjects(bool value)
        {
            if (button != null)
            {
                button.SetActive(value);
            }

            if (icon != null)
            {
                icon.SetActive(value);
            }

            foreach (GameObject go in relatedObjects)
            {
                if (go != null)
                {
                    go.SetActive(value);
                }
            }
        }

        public void SetPrice(string priceString)
        {
            price.text = priceString;
        }

        /// <summary>
        /// Plain string equality, which is ordinal and case-sensitive, so "rm" does not match "RM".
        /// </summary>
        public bool CompareCurrency(string otherCurrencyName)
        {
            return currencyName == otherCurrencyName;
        }
    }
}
