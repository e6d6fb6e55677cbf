using System;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// The image and the text of one tab that are tinted together to show whether the tab is
    /// active.
    /// </summary>
    [Serializable]
    public class ComponentsToColoring
    {
        public Image Image;
        public Text Text;
    }
}
