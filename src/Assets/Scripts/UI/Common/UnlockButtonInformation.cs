/*
 * Serializable description of an unlockable item: id, required level, title, text and a category
 * name. The parameterless constructor serves entries made in the inspector, while the other
 * constructor copies the values from a GameplayItemInfo.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    [Serializable]
    public class UnlockButtonInformation
    {
        [SerializeField]
        private string id;
        [SerializeField]
        private int level;
        [SerializeField]
        private string title;
        [SerializeField]
        private string text;

        /// <summary>
        /// Lacking SerializeField, this private field is not saved by Unity serialization, so it
        /// holds a value only when set at run time through the constructor or the property.
        /// </summary>
        private string name;

        public UnlockButtonInformation()
        {

        }

        public UnlockButtonInformation(global::UI.UGUI.GameplayItemInfo itemInfo)
        {
            id = itemInfo.itemId;
            level = itemInfo.requiredLevel;
            // Text and Title take the results of the item's description key and title key methods.
            text = itemInfo.GetItemDescriptionKey();
            title = itemInfo.GetItemTitleKey();
            name = itemInfo.GetItemCategoryName();
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }
    }
}
