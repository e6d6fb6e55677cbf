/*
 * Swaps the main texture on a gun's renderers according to its rank: ranks 0 and 1 use Rusted, 2
 * uses Metal, and 3 and 4 use Golden.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Core.GameLogic.Aspects.Visuals
{
    [Serializable]
    public class GunQualityVisual
    {
        public Renderer[] ElementRenderers;
        public GunQualityElement[] Qualities;

        /// <summary>
        /// Any other rank, or a null renderer array, leaves the materials unchanged.
        /// </summary>
        public void SetMaterials(int rank)
        {
            if (ElementRenderers == null)
                return;

            switch (rank)
            {
                case 0:
                case 1:
                    SetTexturesToRenderers(GunQualityEnum.Rusted);
                    break;
                case 2:
                    SetTexturesToRenderers(GunQualityEnum.Metal);
                    break;
                case 3:
                case 4:
                    SetTexturesToRenderers(GunQualityEnum.Golden);
                    break;
            }
        }

        private void SetTexturesToRenderers(GunQualityEnum qualityElement)
        {
            // Uses the first Qualities entry with the matching quality, and does nothing if none
            // matches. Every material of every renderer then gets that texture.
            var element = Qualities.FirstOrDefault(e => e.Quality == qualityElement);
            if (element != null)
            {
                foreach (var renderer in ElementRenderers)
                {
                    foreach (var material in renderer.materials)
                    {
                        material.mainTexture = element.ElementTexture;
                    }
                }
            }
        }
    }

    /// <summary>
    /// One serialized pairing of a quality level with its texture.
    /// </summary>
    [Serializable]
    public class GunQualityElement
    {
        public Texture ElementTexture;
        public GunQualityEnum Quality;
    }
}
