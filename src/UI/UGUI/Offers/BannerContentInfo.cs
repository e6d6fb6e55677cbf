/*
 * A serializable pairing of a banner content kind with a UI Image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI.Offers
{
    [Serializable]
    public struct BannerContentInfo
    {
        [SerializeField]
        public BannerContent contentType;

        [SerializeField]
        public Image targetImage;
    }
}
