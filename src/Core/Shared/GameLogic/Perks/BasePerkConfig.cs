/*
 * Asset base for perk settings: an id, conditions, a self-apply flag, an ExecutionPossibility with
 * base value 1.0, and affector configs in a list that starts empty rather than null.
 */
using System.Collections.Generic;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Perks
{
    [CreateAssetMenu(fileName = "BasePerkConfig", menuName = "Configs/Perks/BasePerkConfig")]
    [System.Serializable]
    public class BasePerkConfig : ScriptableObject
    {
        public string PerkId;

        public Aspects.Configs.ConditionConfig[] Conditions;

        public bool ImposeAffectorOneSelf;

        public ComplexFloatData ExecutionPossibility = new ComplexFloatData {BaseValue = 1.0f};

        public List<AffectorConfig> AffectorsConfigs = new List<AffectorConfig>();
    }
}
