/*
 * Asset config with a damage-return percentage, kept as a plain float and as ComplexFloatData.
 * CreateAffector builds a ReflectionShieldAffector bound to it.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "ReflectionShieldAffectorConfig", menuName = "Configs/AffectorsConfigs/ReflectionShieldAffectorConfig")]
    [SerializeConfigInfo("��������, ������� �������� ���� ")]
    public class ReflectionShieldAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("PercentDamageToReturn", "������� �����, ������� �� ������ ����������")]
        [SerializeField]
        public float PercentDamageToReturn = 1;
        
        /// <summary>
        /// Starts as a new instance, so it is non-null on a fresh asset.
        /// </summary>
        public ComplexFloatData PercentDamageToReturnData = new ComplexFloatData();

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new ReflectionShieldAffector(this);
        }
    }
}
