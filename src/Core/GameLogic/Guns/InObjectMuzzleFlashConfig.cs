/*
 * Asset-menu config with no fields of its own. Create builds an InObjectMuzzleFlash for the given
 * gun and hands it this config, so the part can read the inherited settings.
 */
using System;
using Core.Shared.Visual.Particles;
using Core.Visual.Guns;
using Core.Visual.Guns.GunMuzzleFlash;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(fileName = "InObjectMuzzleFlash", menuName = "Configs/GunsConfigs/MuzleFlashes/InObjectMuzzleFlash", order = 0)]
    [Serializable]
    public class InObjectMuzzleFlashConfig : GunMuzzleFlashBaseConfig
    {
        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new InObjectMuzzleFlash(gun, this);
        }
    }
}
