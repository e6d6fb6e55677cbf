/*
 * Crit variant of HealthChangeMessage: it reuses the parent's target, position and wire format,
 * and changes only the type byte and the floating text it shows.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using UnityEngine;

namespace Core.GameLogic.InGameMessages
{
    public class CritHealthChangeMessage : HealthChangeMessage
    {
        public override MessageType Type
        {
            get { return MessageType.CritHealthChangeMessage; }
        }

        protected override void SelfLogic()
        {
            Vector3 position = Position + Vector3.up * 2;

            if (HealthChange < 0)
            {
                // The value is negated so damage shows as a positive number. The custom format
                // copies "crit " literally, so a change of -150 shows as "crit 150".
                float damage = -HealthChange;
                SingletonMonobehaviour<UIBattleManager>.Instance?.TextManager.ShowMyDamage(damage.ToString("crit ####,#"), position, HealthChange);
            }
            else
            {
                SingletonMonobehaviour<UIBattleManager>.Instance?.TextManager.ShowMyHeal(HealthChange.ToString("crit ####,#"), position, HealthChange);
            }
        }
    }
}
