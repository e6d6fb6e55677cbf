/*
 * Holds a gun's default skin and its alternative skins, and picks one skin from a list of clothes
 * ids.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;
using JetBrains.Annotations;
using System.Linq;
using UnityEngine.Serialization;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(fileName = "GunVisualConfig", menuName = "Configs/GunsConfigs/GunVisualConfig", order = 0)]
    [System.Serializable]
    public class GunVisualConfig : UnionConfig
    {
        [SerializeField]
        [UsedImplicitly] protected GunSkinConfig DefaultSkin;

        [FormerlySerializedAs("Skins")] [UsedImplicitly] [SerializeField] protected GunSkinConfig[] skins;
        public GunSkinConfig[] Skins => skins;

        /// <summary>
        /// Walks the clothes in order and returns the first skin whose PlayFabId equals an entry,
        /// so the earliest matching id wins. A missing skin list, no clothes or no match returns
        /// DefaultSkin. For example, clothes "", "b" with skins a and b returns skin b.
        /// </summary>
        public GunSkinConfig GetSkin(string[] clothes = null)
        {
            if (Skins == null || Skins.Length <= 0 || clothes == null || clothes.Length <= 0)
            {
                return DefaultSkin;
            }

            foreach (string clothe in clothes)
            {
                if (string.IsNullOrEmpty(clothe))
                    continue;

                // Null skin entries are skipped because of the ?. operator together with the ==
                // true comparison.
                GunSkinConfig visual = Skins.FirstOrDefault(config => config?.PlayFabId.Equals(clothe) == true);
                if (visual != null)
                    return visual;
            }
            return DefaultSkin;
        }
    }
}
