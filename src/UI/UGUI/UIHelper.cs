/*
 * Static UI helpers shared by screens: choosing a catalog item's display text by item class,
 * instantiating prefabs under a parent with a reset local transform, playing one-shot sound
 * effects, and building localized item descriptions that embed a buy price from the game configs.
 * Audio state is cached in two static fields, so repeated calls reuse one listener and one source.
 */
using Core;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace UI.UGUI
{
    public static class UIHelper
    {
        /// <summary>
        /// Cached between PlayAudioClip calls; the source is kept on the listener's GameObject.
        /// </summary>
        private static AudioSource audioSource;
        private static AudioListener audioListener;

        public static void SetItemDescription(this CatalogItem catalogItem, Text targetText)
        {
            var itemClass = catalogItem.ItemClass;
            var itemInfo = new PlayFabItemInfoParcer.ItemInfo(catalogItem);
            
            // A bundle with no class of its own takes the class and info of its first bundled
            // item; if there is none, the empty class falls through to the default branch.
            if (string.IsNullOrEmpty(catalogItem.ItemClass) && catalogItem.IsBundle())
            {
                var firstBundledItem = catalogItem.GetFirstBundledItem();
                if (firstBundledItem != null)
                {
                    itemClass = firstBundledItem.ItemClass;
                    itemInfo = new PlayFabItemInfoParcer.ItemInfo(firstBundledItem);
                }
            }

            string text;

            switch (itemClass)
            {
                case "character":
                    // Character names are localized from the outer item's ItemId, even when the
                    // class came from a bundled item.
                    text = Localization.Get(GameplayItemInfo.GetCharacterNameKey(catalogItem.ItemId));
                    break;

                case "clothes":
                    text = $"{itemInfo.DescriptionShort}";
                    break;

                case "currency":
                    // Currency shows the raw CustomData string without localization.
                    text = catalogItem.CustomData;
                    break;

                case "premium":
                    text = $"{itemInfo.Title} {Localization.Get("common_days")}";
                    break;

                case "PersonalChip":
                    text = $"{itemInfo.CardTitle} {itemInfo.DescriptionShort}";
                    break;

                case "GunPerk":
                    text = $"{itemInfo.DescriptionShort}";
                    break;

                case "ConsumItem":
                    text = $"{itemInfo.CardTitle}";
                    break;
                
                case "Miner":
                    text = $"{itemInfo.DescriptionShort}";
                    break;
                default:
                    text = $"{itemInfo.CardTitle}";
                    break;
            }

            // The text component is enabled even when the chosen text is empty or null.
            targetText.enabled = true;
            targetText.text = text;
        }

        public static GameObject AddChild(GameObject parent, GameObject childToAdd)
        {
            var itemObj = Object.Instantiate(childToAdd, parent.transform);
            // Instantiate with a parent keeps the prefab's local values, so resetting them puts
            // the clone at the parent's origin with unit scale.
            itemObj.SetCommonAnchors();
            return itemObj;
        }

        public static GameObject AddChild(Transform parent, GameObject childToAdd)
        {
            var itemObj = Object.Instantiate(childToAdd, parent);
            itemObj.SetCommonAnchors();
            return itemObj;
        }

        public static GameObject AddFirstChild(GameObject parent, GameObject childToAdd)
        {
            var itemObj = Object.Instantiate(childToAdd, parent.transform);
            // As the first sibling, the clone is drawn behind its siblings and placed first by
            // layout groups.
            itemObj.transform.SetAsFirstSibling();
            itemObj.SetCommonAnchors();
            return itemObj;
        }

        public static void PlayAudioClip(AudioClip audioClip)
        {
            if (audioClip == null)
            {
                Debug.Log("AudioClip is null! Nothing to play");
                return;
            }

            // The cached listener is reused only while it is enabled and active in the hierarchy;
            // otherwise, the first enabled and active listener found becomes the new cache.
            if (!audioListener || audioListener == null || !audioListener.enabled || !audioListener.gameObject.activeInHierarchy)
            {
                var listener = Object.FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
                if (listener != null)
                {
                    foreach (var t in listener)
                    {
                        if (!t.enabled || !t.gameObject.activeInHierarchy)
                        {
                            continue;
                        }

                        audioListener = t;
                        break;
                    }
                }
            }

            if (audioListener == null)
            {
                Core.Debug.LogErrorUI("Don't find audio listener! Maybe find it by cameras?");
                return;
            }

            // The source is rebound whenever the listener has moved to another GameObject, and one
            // is added there if none exists, so the source sits on the current listener.
            if (!audioSource || audioSource.gameObject != audioListener.gameObject)
            {
                audioSource = audioListener.GetComponent<AudioSource>();
                if (audioSource == null)
                {
                    audioSource = audioListener.gameObject.AddComponent<AudioSource>();
                }
            }

            // PlayOneShot lets clips overlap on the one source, scaled by the shared effects
            // volume.
            audioSource.PlayOneShot(audioClip, VolumeCtrl.fxVolume);
        }


        public static string GetInventoryItemDescription(string localizationKey, string itemId = null)
        {
            if (itemId != null)
            {
                var itemPrice = GetSellableItemBuyPrice(itemId);
                if (itemPrice != null)
                {
                    // The price fills the {0} slot: for example, a localized "Sells for {0}" with
                    // price 150 gives "Sells for 150". With no price, the text is returned
                    // unformatted.
                    return string.Format(Localization.Get(localizationKey), itemPrice);
                }
            }

            return Localization.Get(localizationKey);
        }

        public static int? GetSellableItemBuyPrice(string itemId)
        {
            if (itemId != null)
            {
                var config = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(itemId);
                var buyInfo = config?.TryGetAspectConfig<SellObjectAspectConfig>();
                if (buyInfo != null)
                {
                    // Null is returned when there is no config or the config lacks the sell
                    // aspect; the int cast drops any fractional part of the base value.
                    return (int) buyInfo.BuyPrice.BaseValue;
                }
            }

            return null;
        }
    }
}
