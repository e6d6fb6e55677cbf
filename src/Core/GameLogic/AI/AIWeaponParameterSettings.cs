/*
 * Serializable pairing of a gun config with a float range that yields random values.
 */
using System;
using Core.GameLogic.Guns;
using UnityEngine;

namespace Core.GameLogic.AI
{
    [Serializable]
    public class RandomizedParameter
    {
        [SerializeField] public float MinParameterValue;
        [SerializeField] public float MaxParameterValue;

        public float GenerateRandomValue()
        {
            // The float overload of Range includes both ends, so min 1 and max 3 can yield any
            // value from 1 to 3.
            return UnityEngine.Random.Range(MinParameterValue, MaxParameterValue);
        }
    }

    [Serializable]
    public class AIWeaponParameterSettings
    {
        [SerializeField] public GunConfig GunConfig;
        [SerializeField] public RandomizedParameter RandomizedParameter;
    }
}
