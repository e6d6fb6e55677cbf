/*
 * Tracks one team's water state: its current water count, a list of loss modificators and an
 * additive modificator count. CalculateSubstractValue combines them into a single per-tick change.
 * Changing the additive count or adding a modificator raises OnWaterModificatorsChanged, so
 * subscribers learn of every change. The water count changes only through SetWaterCount.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.GameModes.WaterDefence;
using JetBrains.Annotations;

namespace Core.Shared.GameLogic.GameModes.WaterDefence
{
    public class TeamWaterElement
    {
        public List<WaterLossModificator> LossModificators = new List<WaterLossModificator>();
        public Action OnWaterModificatorsChanged;

        public TeamWaterElement(int baseWaterCount)
        {
            WaterCount = baseWaterCount;
            // Starts at minus the number of capturable point aspects. Owners raise it by one for
            // each point the team holds, e.g. 4 points with 1 held gives -3. The setter already
            // fires the callback here, before anyone can have subscribed.
            AdditiveWaterModificatorsCount = -Client.Game.Data.ModeData.CapturablePointsAspects.Length;
        }

        public int WaterCount { get; private set; }
        private int additiveWaterModificatorsCount;
        public int AdditiveWaterModificatorsCount
        {
            get { return additiveWaterModificatorsCount; }
            set
            {
                additiveWaterModificatorsCount = value;
                OnWaterModificatorsChanged?.Invoke();
            }
        }

        public void AddLossModificator(float deactivateTime, int substractValue)
        {
            LossModificators.Add(new WaterLossModificator(deactivateTime, substractValue));
            OnWaterModificatorsChanged?.Invoke();
        }

        public void SetWaterCount(int count)
        {
            WaterCount = count;
        }

        /// <summary>
        /// Each modificator's Value is subtracted, and baseValue is scaled by the additive count.
        /// Example: values 3 and 4, baseValue 10 and additive -2 give -7 + 10 * -2 = -27.
        /// </summary>
        public int CalculateSubstractValue(int baseValue)
        {
            int modifiersOffset = 0;
            foreach (var lossModificator in LossModificators)
                modifiersOffset -= lossModificator.Value;
            
            return modifiersOffset + baseValue * AdditiveWaterModificatorsCount;
        }
    }
}
