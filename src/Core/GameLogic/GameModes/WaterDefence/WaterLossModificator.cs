/*
 * Plain holder that pairs an integer Value with a float DeactivateTime, both set by the
 * constructor and publicly writable afterwards.
 */
using UnityEngine;

namespace Core.GameLogic.GameModes.WaterDefence
{
    public class WaterLossModificator
    {
        public float DeactivateTime;
        public int Value;

        public WaterLossModificator(float deactivateTime, int value)
        {
            DeactivateTime = deactivateTime;
            Value = value;
        }
    }
}
