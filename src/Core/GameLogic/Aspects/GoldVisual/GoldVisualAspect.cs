/*
 * Shows a gold reward: it pops a "+value" money label at the owner's position, then spawns the
 * configured gold particles on this object. If those particles were created and a sound is
 * configured, it plays the sound once on the particle object.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core.Factories;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.Aspects.GoldVisual;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visual;
using Core.Sounds;
using Core.Shared;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.Aspects.GoldVisual
{
    public class GoldVisualAspect : BaseAspect, IGoldVisualAspect
    {
        private GoldVisualAspectConfig Config
        {
            get { return GetConfig<GoldVisualAspectConfig>(); }
        }

        /// <summary>
        /// The aspect keeps no resources of its own, so there is nothing to undo here.
        /// </summary>
        public override void Release()
        {
        }

        public void ShowGold(float value)
        {
            // The label is plain string concatenation using the float's default ToString
            // formatting, so 25 shows "+25". It is shown even when the particle effect below is
            // missing.
            SingletonMonobehaviour<UIBattleManager>.Instance.TextManager.ShowMoney("+" + value, Owner.transform.position);

            if (Config.GoldFx == null)
            {
                Debug.LogError("Gold FX are null!!!");
                return;
            }

            var fx = Config.GoldFx.CreateParticles(base.transform, Owner.UserId);

            if (fx != null)
            {
                if (Config.OnShowMoneySound != null)
                {
                    Client.Game.SoundFactory.PlayOneShot(Config.OnShowMoneySound, fx.gameObject);
                }
            }
        }
    }
}
