/*
 * Shows one card that starts face down, is filled with an item or a season reward, and flips open
 * on click. FillCard and FillSeasonRewardCard build card-back graphics from a prefab chosen by
 * back type. They also set the titles, an optional progress counter and the virtual currencies the
 * item grants. ClickOn then plays the Open animation, credits those currencies to the currency
 * display and moves the state to Front. ShowDublicateWindow can replace the pending currencies
 * with an excess amount. An optional onClick delegate, given the placeholder set through
 * SetSeasonRewardPlaceholderHandler, can veto any click.
 */
using SolleTia.BackEnd;
using PlayFab.Json;
using PlayFab.ClientModels;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UI.UGUI
{
    public class CardUIHandler : MonoBehaviour
    {
    	/// <summary>
    	/// Lifecycle: BackEmpty and Hided accept FillCard, BackFilled is the only state ClickOn
    	/// opens from, and Front means the card is revealed.
    	/// </summary>
    	public enum State
    	{
            BackEmpty = 0,
            BackFilled = 100,
            Front = 200,
            Hided = 300
    	}

        /// <summary>
        /// Selects which card-back prefab is instantiated; a season reward item can override it
        /// through its CardBackType custom data, parsed by enum name.
        /// </summary>
        public enum CardBackType
    	{
            DefaultCard,
            SeasonRewardDefaultCard,
            SeasonRewardRandomCard,
            SeasonRewardUniqueCard
    	}

        [SerializeField]
        protected GameObject defaultCardGraphicsObject;
        /// <summary>
        /// Maps back types to prefabs; if several entries share a type the last one wins, and a
        /// type with no entry falls back to defaultCardGraphicsObject.
        /// </summary>
        [SerializeField]
        protected CardTypeGraphicInfo[] cardTypeGraphicInfo;
        [Serializable]
        public class CardTypeGraphicInfo
        {
            public CardBackType cardType;
            public GameObject cardGraphicsPrefab;
        }

        [Serializable]
        public class FillData
        {
        	public string name;
            public GameObject content;
        }

        protected CardBackType cardType;
        /// <summary>
        /// Created by ConfigureCardBackGraphics during a fill; ClickOn and ShowDublicateWindow
        /// dereference it, so a fill must run before them.
        /// </summary>
        protected CardBackGraphicHandler cardGraphicHandler;
        protected State state = State.BackEmpty;
        protected Animator animator;
        /// <summary>
        /// Called with rewardPlaceholderHandler on each click; if several handlers are combined,
        /// the last one's return value decides.
        /// </summary>
        public SeasonRewardPlaceholderHandler.OnClickDelegate onClick;
        private SeasonRewardPlaceholderHandler rewardPlaceholderHandler;

        /// <summary>
        /// Currencies credited when the card opens, keyed by code; only GD and MO are credited,
        /// other keys are skipped.
        /// </summary>
        private Dictionary<string, uint> virtualCurriencesForGrant;

        public State GetState()
        {
            return state;
        }

        public void HideCard()
        {
            state = State.Hided;
        }

        public void ClickOn()
        {
            // The delegate runs before the state check, so it sees clicks in every state; false
            // stops the click, and a null delegate lets all clicks through.
            if (onClick != null && onClick(rewardPlaceholderHandler) == false)
            {
                return;
            }

            // Only a filled, unopened card opens, so later clicks do nothing beyond calling the
            // delegate.
            if (state != State.BackFilled)
            {
                return;
            }
            animator.SetTrigger("Open");

            if (virtualCurriencesForGrant != null && state != CardUIHandler.State.Front)
            {
                if (CurrencyDisplay.This != null)
                {
                    foreach (string curName in virtualCurriencesForGrant.Keys)
                    {
                        // Each uint amount is cast to int; for example, a grant of GD 50 and MO
                        // 200 calls AddDetails(50, true) and AddMoney(200, true).
                        if (curName == "GD")
                            CurrencyDisplay.This.AddDetails((int)virtualCurriencesForGrant[curName], true);
                        else if (curName == "MO")
                            CurrencyDisplay.This.AddMoney((int)virtualCurriencesForGrant[curName], true);
                    }
                }
            }  
            // Set after crediting, so a repeat click returns at the BackFilled check and nothing
            // is credited twice.
            state = State.Front;
            
            RandomizedSound sound = gameObject.GetComponentInChildren<RandomizedSound>();
            
            if (sound != null)
            {
                sound.PlayRandomizedSound();
            }

            // The counter animates only if the fill activated it.
            if (cardGraphicHandler.counter.gameObject.activeSelf)
            {
                cardGraphicHandler.counter.Play();
            }
        }

        public void FillCard(ItemInstance item, CardBackType cardBackType = CardBackType.DefaultCard)
        {
            // to be sure it not re-filled
            if (state != State.BackEmpty && state != State.Hided)
                return;
            // Graphics must exist before InitItem and the label writes; the state is already
            // BackFilled before the try block, so an exception inside still leaves the card
            // openable.
            ConfigureCardBackGraphics(cardBackType);
            state = State.BackFilled;

            try
            {
                cardGraphicHandler.InitItem(item);

                CatalogItem catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);

                var itemInfo = new PlayFabItemInfoParcer.ItemInfo(catalogItem);

                cardGraphicHandler.label1.text = itemInfo.CardTitle;
                cardGraphicHandler.label2.text = itemInfo.DescriptionShort;

                // If deserialization returns null, an empty object is used so the key checks below
                // still run.
                var customData = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData) ?? new JsonObject();

                // The counter is considered only for items with a MaxCountLimit entry that also
                // carry one specific tag.
                bool showCounter = customData.ContainsKey("MaxCountLimit") && catalogItem.Tags != null && catalogItem.Tags.Contains("#$%#$%#");

                if (showCounter)
                {
                    if (customData.ContainsKey("RewardItem") && PlayFabInventoryCtrl.ConstainsItemId(customData["RewardItem"] as string))
                    {
                        showCounter = false;
                    }

                    int usesIncrement = item.UsesIncrementedBy ?? 0;

                    int maxCountLimit;
                    // A MaxCountLimit that is not a numeric string leaves maxCountLimit at 0.
                    int.TryParse(customData["MaxCountLimit"] as string, out maxCountLimit);

                    // Missing counts default to an increment of 0 and 10 remaining uses; with
                    // RemainingUses 4 and UsesIncrementedBy 1 the counter animates from 3 to 4.
                    int remainingUses = item.RemainingUses ?? 10;
                    int previousUses = remainingUses - usesIncrement;

                    cardGraphicHandler.counter.gameObject.SetActive(true);
                    cardGraphicHandler.counter.SetCounter(maxCountLimit, previousUses, remainingUses, 1.5f);
                }
                else
                {
                    cardGraphicHandler.counter.gameObject.SetActive(false);
                }

                if (catalogItem.Bundle != null && catalogItem.Bundle.BundledVirtualCurrencies != null)
                {
                    // The bundle's currencies are copied into a dictionary that this card owns.
                    virtualCurriencesForGrant = new Dictionary<string, uint>(catalogItem.Bundle.BundledVirtualCurrencies);
                }
                else
                {
                    virtualCurriencesForGrant = null;
                }

                // A refill hides any duplicate window left from an earlier fill; Unity's bool
                // check skips a missing object.
                if (cardGraphicHandler.dublicateWindow)
                    cardGraphicHandler.dublicateWindow.SetActive(false);
            }
            catch (Exception ex)
            {
                Debug.LogError("FillCard: " + ex);
            }
        }

        public void ShowDublicateWindow(KeyValuePair<string,uint> excessCurrency)
        {
            // A positive excess replaces the whole pending grant with that single currency, so
            // opening credits only the excess; zero just hides the window.
            if (excessCurrency.Value > 0)
            {
                virtualCurriencesForGrant = new Dictionary<string, uint>();
                virtualCurriencesForGrant.Add(excessCurrency.Key, excessCurrency.Value);
                
                if (cardGraphicHandler.dublicateWindow)
                {
                    cardGraphicHandler.dublicateWindow.SetActive(true);
                    if (cardGraphicHandler.dublicatePriceLabel != null)
                    {
                        cardGraphicHandler.dublicatePriceLabel.text = excessCurrency.Value.ToString();
                    }
                    // MO and GD each show one sprite; any other key hides both.
                    cardGraphicHandler.dublicateSpriteMO?.SetActive(excessCurrency.Key == "MO");
                    cardGraphicHandler.dublicateSpriteGD?.SetActive(excessCurrency.Key == "GD");
                }
            }
            else
            {
                if(cardGraphicHandler.dublicateWindow)
                    cardGraphicHandler.dublicateWindow.SetActive(false);
            }
        }

        public void FillSeasonRewardCard(CatalogItem ct, CardBackType cardBackType = CardBackType.DefaultCard)
        {
            // to be sure it not re-filled
            if (state != State.BackEmpty)
                return;
            
            // Unlike FillCard, only an empty card is filled here, and graphics are configured only
            // after the custom data is read.
            state = State.BackFilled;

            try
            {
                var customData = JsonWrapper.DeserializeObject<JsonObject>(ct.CustomData);
                
                if (customData.ContainsKey("CardBackType"))
                {
                    // Enum.Parse is case-sensitive and throws on an unknown name, which ends up in
                    // the catch block.
                    cardBackType = (CardUIHandler.CardBackType)Enum.Parse(typeof(CardUIHandler.CardBackType), customData["CardBackType"] as string);
                }
                ConfigureCardBackGraphics(cardBackType);

                UIFactory.CreateItem(ct, cardGraphicHandler.iconPos.gameObject, UIFactory.GraphicType.CardIcon);
                UIFactory.CreateItem(ct, cardGraphicHandler.contentPos.gameObject, UIFactory.GraphicType.CardContent);
                var itemInfo = new PlayFabItemInfoParcer.ItemInfo(ct);

                cardGraphicHandler.label1.text = itemInfo.CardTitle;

                // Cards tagged reward or unique-reward hide the short description label.
                bool groupRewardCard = ct.Tags != null && (ct.Tags.Contains("unique-reward") || ct.Tags.Contains("reward"));

                cardGraphicHandler.label2.gameObject.SetActive(!groupRewardCard);
                cardGraphicHandler.label2.text = itemInfo.DescriptionShort;

                cardGraphicHandler.counter.gameObject.SetActive(false);

                if (ct.Bundle != null && ct.Bundle.BundledVirtualCurrencies != null)
                {
                    // Here the bundle's dictionary is assigned without a copy, and nothing is
                    // assigned when the bundle is absent.
                    virtualCurriencesForGrant = ct.Bundle.BundledVirtualCurrencies;
                }


            }
            catch (Exception ex)
            {
                Debug.LogError("FillCard: " + ex);
                // If the failure came before any graphics were built, they are still created so
                // the card has a back to show.
                if(cardGraphicHandler == null)
                    ConfigureCardBackGraphics(cardBackType);
            }
        }

        public void SetSeasonRewardPlaceholderHandler(SeasonRewardPlaceholderHandler handler)
        {
            this.rewardPlaceholderHandler = handler;
        }

        /// <summary>
        /// The old child is deactivated, not destroyed, before a new one is instantiated. The new
        /// child's Animator gets a random loopOffcet between 0 and 1.
        /// </summary>
        private void ConfigureCardBackGraphics(CardBackType type)
        {
            // if card was not generated, or was of another type, re-generate graphics
            cardType = type;
            if (cardGraphicHandler != null)
            {
                if (type == cardGraphicHandler.CardBackType)
                {
                    return;
                }
                cardGraphicHandler.gameObject.SetActive(false);
            }

            GameObject graphicsPrefab = null;
            foreach (var info in cardTypeGraphicInfo)
            {
                if (info.cardType == cardType)
                {
                    graphicsPrefab = info.cardGraphicsPrefab;
                }
            }

            if (graphicsPrefab == null)
            {
                graphicsPrefab = defaultCardGraphicsObject;
            }

            GameObject obj = UIHelper.AddChild(gameObject, graphicsPrefab);

            cardGraphicHandler = obj.GetComponent<CardBackGraphicHandler>();
            cardGraphicHandler.SetCardBackType(type);
            animator = obj.GetComponent<Animator>();
            animator.SetFloat("loopOffcet", UnityEngine.Random.Range(0, 1f));
        }
    }
}
