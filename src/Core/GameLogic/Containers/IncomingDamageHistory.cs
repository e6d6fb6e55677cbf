/*
 * Accumulates the damage an object receives and records the Unity game time of the latest hit;
 * AddDamage updates both values at once.
 */
using UnityEngine;

namespace Core.GameLogic.Containers
{
    public class IncomingDamageHistory
    {
        public float TotalDamage { get; private set; }
        public float LastDamageTime { get; private set; }

        public void AddDamage(float value)
        {
            TotalDamage += value;
            LastDamageTime = Time.time;
        }
    }
}
