/*
 * Sizes a tiled health bar to its maximum value by choosing a sprite tier from a table and scaling
 * the progress images. Each call to SetValue re-checks the maximum before the base bar applies the
 * value, and it skips re-tiling when the maximum is unchanged unless forced.
 */
using System;
using Assets.Scripts.UI.Common;
using UnityEngine;

namespace Assets.Scripts.UI.Healthbars
{
    public class UIHealthBar : UITiledProgressBar
    {
        [SerializeField] private TiledSpriteSettings[] sprites;

        /// <summary>
        /// Remembers the last maximum that was tiled, so an unchanged maximum skips sprite
        /// selection.
        /// </summary>
        private float previousMaxValue;

        public void Initialize(float value)
        {
            SelectSpriteForValueAndUpdateScale(value, true);
            // Initialize forces tiling for the given maximum, then starts both progress and change
            // bars at zero.
            SetProgressValue(0);
            SetChangesValue(0);
        }

        private void UpdateScale(float value, float countPerSprite)
        {
            // For example, a value of 1000 at 100 per tile gives 10 tiles. With a tile width of 10
            // that is 100 units, and a progressWidth of 200 gives a scale of 2.
            float count = value / countPerSprite;
            float width = spriteWidth * count;

            float scale = progressWidth / width;

            progressValue.transform.localScale = new Vector3(scale, 1f, 1f);
            if (changedValue != null)
                changedValue.transform.localScale = new Vector3(scale, 1f, 1f);
        }

        public override void SetValue(float value, float maxValue, bool force = false)
        {
            SelectSpriteForValueAndUpdateScale(maxValue, force);
            base.SetValue(value, maxValue, force);
        }

        private void SelectSpriteForValueAndUpdateScale(float value, bool force = false)
        {
            if (Math.Abs(previousMaxValue - value) < Mathf.Epsilon && !force)
                return;

            bool isSpriteFound = false;
            // Scans from the last entry down and takes the first sprite whose Value is strictly
            // below the maximum.
            for (int i = sprites.Length - 1; i >= 0; i -= 1)
            {
                if (value <= sprites[i].Value)
                    continue;

                spriteWidth = sprites[i].Width;
                UpdateScale(value, sprites[i].Value);
                progressValue.sprite = sprites[i].Sprite;
                previousMaxValue = value;
                isSpriteFound = true;
                break;
            }

            // If no entry is below the maximum, the first entry is used as the fallback.
            if (!isSpriteFound)
            {
                previousMaxValue = value;
                spriteWidth = sprites[0].Width;
                UpdateScale(value, sprites[0].Value);
                progressValue.sprite = sprites[0].Sprite;
            }
        }
    }
}
