/*
 * Serializable Inspector group of a sprite, a width and a value, exposed as read-only properties
 * and set only through serialization.
 */
namespace Assets.Scripts.UI.Healthbars
{
    using System;
    using UnityEngine;

    [Serializable]
    public class TiledSpriteSettings
    {
        public Sprite Sprite
        {
            get
            {
                return this.sprite;
            }
        }
        public float Value
        {
            get
            {
                return this.value;
            }
        }
        public float Width
        {
            get
            {
                return this.width;
            }
        }
        [SerializeField]
        private Sprite sprite;
        [SerializeField]
        private float width;
        [SerializeField]
        private float value;
    }
}
