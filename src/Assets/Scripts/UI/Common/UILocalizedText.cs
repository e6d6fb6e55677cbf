/*
 * Shows a localized string on a Text. Start looks up LocalizationKey and writes the result once,
 * so changing the key afterwards does not refresh the label.
 */
using JetBrains.Annotations;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    public class UILocalizedText : MonoBehaviour
    {
        [SerializeField] private Text label;

        [SerializeField] private string localizationKey;

        public Text Label
        {
            get
            {
                // Falls back to the Text on the same GameObject when none was assigned, and caches
                // it.
                if (label == null)
                    label = GetComponent<Text>();
                return label;
            }
            set { label = value; }
        }

        public string LocalizationKey
        {
            get { return localizationKey; }
            set { localizationKey = value; }
        }

        [UsedImplicitly]
        private void Start()
        {
            Label.text = Localization.Get(localizationKey);
        }
    }
}
