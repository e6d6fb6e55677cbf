/*
 * A serializable percent value bundled with a set of images and a text element.
 */
using System;
using UnityEngine.UI;

namespace UI.UGUI
{
    [Serializable]
    internal struct MinerProgress
    {
        public int ProgressPercent;
        public Image[] activateImages;
        public Text activatedText;
    }
}
