/*
 * Keeps a static list of emoticon item ids. SplitEmoticones rebuilds it from an inventory, keeping
 * items whose catalog entry has the emoticone tag, and then appends the inspector default ids of
 * the instance registered in Awake.
 */
using Core;
using PlayFab.ClientModels;
using UnityEngine;
using UI.UGUI;

using System;
using System.Collections.Generic;
using System.Linq;



namespace SolleTia.BackEnd
{
    public class PlayFabEmoticonesCtrl : MonoBehaviour
    {
        protected const string EMOTICONE_TAG = "emoticone";

        protected static List<string> _emoticones = new List<string>();
        public static List<string> emoticones
        {
            get { return _emoticones; }
        }

        protected static PlayFabEmoticonesCtrl This;

        [SerializeField]
        protected List<string> defaultEmoticonesIds = new List<string>();

        /// <summary>
        /// Items that carry the second tag checked are kept only when
        /// ShopCollectedProductUIHandler.ItemIsCreated accepts them. Defaults are appended after
        /// the inventory ids without removing duplicates, and an exception leaves the list partly
        /// filled.
        /// </summary>
        public static void SplitEmoticones(List<ItemInstance> items)
        {
            try
            {
                _emoticones.Clear();
                foreach (var item in items)
                {
                    var catItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);
                    if (catItem == null)
                    {
                        continue;
                    }

                    if (catItem.Tags == null)
                        continue;

                    if (!catItem.Tags.Contains(EMOTICONE_TAG))
                        continue;

                    if (catItem.Tags.Contains("#$%#$%#") && !ShopCollectedProductUIHandler.ItemIsCreated(item))
                        continue;

                    _emoticones.Add(item.ItemId);
                }

                if (This != null)
                {
                    _emoticones.AddRange(This.defaultEmoticonesIds);
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("SplitEmoticones: " + e);
            }

        }

        public static List<string> GetDefaultEmoticones()
        {
            // Returns the serialized list itself, so changes made by callers affect it; with no
            // live instance, a new empty list is returned.
            if (This)
            {
                return This.defaultEmoticonesIds;
            }

            return new List<string>();
        }

        private void Awake()
        {
            This = this;
        }
    }
}
