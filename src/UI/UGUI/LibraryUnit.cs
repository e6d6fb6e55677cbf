/*
 * Fills in one glossary entry. The entry has a localized name, a description built by UIHelper
 * from text and an optional item id, an optional display-only image placed under one of two
 * anchors, and a divider line that can be toggled. LibraryPanel calls SetImage before
 * SetDescription, so IconHandler can supply the item id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class LibraryUnit : MonoBehaviour 
    {
        public Text nameLabel;
        public Text descriptionLabel;
        public Transform imagePos;
        public Transform imagePos_sub;
        public Image subcategory;
        public GameObject line;
        public VerticalLayoutGroup verticalLayoutGroup;
        

        /// <summary>
        /// The instance created by SetImage; the next call to SetImage destroys it.
        /// </summary>
        private GameObject image;
        public int leftTextPaddingWithImage = 230;

        /// <summary>
        /// Looks only on the root of the image. SetImage, by contrast, configures the first
        /// UIHandler found in the image or any of its children.
        /// </summary>
        public UIHandler IconHandler => image != null ? image.GetComponent<UIHandler>() : null;

        public void SetName(string name, string sortingName)
        {
            // The object name is sortingName when one is given, and otherwise the localized name.
            // The label always shows the localized name.
            gameObject.name = string.IsNullOrEmpty(sortingName) ? Localization.Get(name) : sortingName;
            nameLabel.text = Localization.Get(name);
        }

        public void SetDescription(string description, string itemId = null)
        {
            descriptionLabel.text = UIHelper.GetInventoryItemDescription(description, itemId);
        }
        
        public void SetImage(GameObject imagePrefab, bool subCategory = false)
        {
            Transform parent = subCategory ? imagePos_sub : imagePos;
            
            if (image != null)
            {
                Destroy(image);
            }
            
            if (imagePrefab == null)
            {
                return;
            }

            // The text padding moves right to make room only when an image is actually added.
            verticalLayoutGroup.padding.left = leftTextPaddingWithImage;
            image = UIHelper.AddChild(parent.gameObject, imagePrefab);
            UIHandler handler = image.GetComponentInChildren<UIHandler>();
            if (handler != null)
            {
                handler.ConfigureForExternalPreview();
            }

            // The image's button, if it has one, is disabled so the preview cannot be clicked.
            Button imageButton = image.GetComponentInChildren<Button>();
            if (imageButton != null)
            {
                imageButton.interactable = false;
            }
        }

        public bool ShowLine
        {
            get { return line.activeSelf; }
            set { line.SetActive(value); }
        }
    }
}
