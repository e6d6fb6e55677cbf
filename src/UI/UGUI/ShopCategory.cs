/*
 * Serializable description of one shop category, filled in the Inspector, plus runtime links built
 * by Init. Init needs the complete category list: it matches SubCategoriesNames against category
 * names, adds the matches to SubCategories, records this category in each child's ParentCategories
 * and caches the button's ButtonSelector.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

namespace UI.UGUI
{
    [Serializable]
    public class ShopCategory
    {
        [SerializeField] public string Name;
        [SerializeField] public ShopGroup ShopGroup;
        [SerializeField] public GameObject Button;
        [SerializeField] public bool ShowRank;

        [HideInInspector] public ButtonSelector ButtonSelector;
        [SerializeField] public List<TypedPrefab> SpecialObjects = new List<TypedPrefab>();
        [SerializeField] public List<string> DisplayItemsWithTags = new List<string>();
        [SerializeField] public List<GameObject> Prefabs = new List<GameObject>();
        [SerializeField] public List<string> SubCategoriesNames = new List<string>();
        /// <summary>
        /// These runtime lists are not serialized and start empty. Init and other runtime code fill
        /// them.
        /// </summary>
        [NonSerialized] public List<ShopProductUIHandler> Handlers = new List<ShopProductUIHandler>();
        [NonSerialized] public List<ShopCategory> SubCategories = new List<ShopCategory>();
        [NonSerialized] public List<ShopCategory> ParentCategories = new List<ShopCategory>();

        /// <summary>
        /// Names are matched exactly, and the lists are appended to rather than reset, so each
        /// category should be initialised once.
        /// </summary>
        public void Init(List<ShopCategory> allCategories)
        {
            if (SubCategoriesNames.Count > 0)
            {
                foreach (var category in allCategories)
                {
                    if (SubCategoriesNames.Contains(category.Name))
                    {
                        SubCategories.Add(category);
                        category.ParentCategories.Add(this);
                    }
                }
            }

            // Button must be assigned. If it has no ButtonSelector component, ButtonSelector ends
            // up null.
            ButtonSelector = Button.GetComponent<ButtonSelector>();
        }
    }
}
