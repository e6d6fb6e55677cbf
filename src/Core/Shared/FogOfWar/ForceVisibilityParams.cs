/*
 * Decides whether something is forced visible: either a countdown timer is still positive or the
 * combined bool modificator currently reports true.
 */
using Core.Shared.CombineValue;

namespace Core.Shared.FogOfWar
{
    public class ForceVisibilityParams
    {
        private float visibilityTime;

        public CombineBoolValue ForceVisibilityModificator { get; } = new CombineBoolValue(false, null);

        public ForceVisibilityParams(float onTime)
        {
            RefreshTime(onTime);
        }

        public bool ForceVisible
        {
            get
            {
                return visibilityTime > 0 || ForceVisibilityModificator.CurrentValue;
            }
        }

        public void RefreshTime(float newTime)
        {
            visibilityTime = newTime;
        }

        /// <summary>
        /// A timer already below zero is left as it is and reports false; otherwise delta is
        /// subtracted, so 0.5 minus 0.3 leaves 0.2 and reports true.
        /// </summary>
        public bool DecreaseTime(float delta)
        {
            if (visibilityTime < 0) return false;
            
            visibilityTime -= delta;
            return ForceVisible;
        }
    }
}
