/*
 * Shows one news item. A title or body that starts with playfab_news_ is treated as a localization
 * key and looked up; any other text is shown as it is.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class TitleNewsUnit : MonoBehaviour 
    {
        public Text dataLabel;
        public Text titleLabel;

        public void SetNews(string title, string data) 
        {
            titleLabel.text = title.StartsWith("playfab_news_") ? Localization.Get(title) : title;
            dataLabel.text = data.StartsWith("playfab_news_") ? Localization.Get(data) : data;
        }
    }
}
