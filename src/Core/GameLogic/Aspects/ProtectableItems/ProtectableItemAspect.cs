/*
 * Plays a commentator clip when the owner's health falls by more than a configured amount. After
 * all aspects start, it subscribes to the owner's health aspect and takes the current health as a
 * baseline. On each change, a rise moves the baseline up, and a fall of more than DamageValue
 * below the baseline plays the clip and resets the baseline.
 */
using Core.Shared.GameLogic;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.ProtectableItems;

namespace Core.GameLogic.Aspects.ProtectableItems {
    public class ProtectableItemAspect : BaseAspect, IProtectableItem {
        float currentHealth;

        IHealthAspect healthAspect;
        
        
        private ProtectableItemAspectConfig Config {
            get { return GetConfig<ProtectableItemAspectConfig>(); }
        }
        
        public override void AllAspectsStarted() {
            base.AllAspectsStarted();

            healthAspect = Owner.GetActiveAspect<IHealthAspect>();
            healthAspect.OnHealthChange += OnHealthChange;
            currentHealth = healthAspect.CurrentHealth;
        }

        void OnHealthChange(float value) {
            // Health is read from the aspect, not from the event argument; rising health raises
            // the baseline, so drops are measured from the highest value seen since the last clip.
            if (currentHealth < healthAspect.CurrentHealth) {
                currentHealth = healthAspect.CurrentHealth;
            }
            else {
                // Example with DamageValue 20 and baseline 100: health 85 gives 100 > 105, which
                // is false, so nothing plays and the baseline stays 100; health 79 gives 100 > 99,
                // so the clip plays and the baseline becomes 79.
                if (currentHealth > healthAspect.CurrentHealth + Config.DamageValue) {
                    Client.Game.SoundFactory.GetCommentator().PlayAudioClip(Config.Clip);
                    currentHealth = healthAspect.CurrentHealth;
                }
            }
        }

        public override void Release() {
        }
    }
}
