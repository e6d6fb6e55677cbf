using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.ComplexValue;
using Shared.UnityHelpers.Collections;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// -/- Экшен, который накладывает аффекторы на объекты в заданной зоне
    /// </summary>
    [Serializable]
    [ItsCreateIGameObject]
    [SerializeConfigInfo("Экшен, который накладывает на объекты - аффекторы в заданной зоне")]
    public class AddAffectorInAreaActionConfig : ActionConfig
    {
        /// <summary>
        /// радиус зоны
        /// </summary>
        [SerializeFieldName("Radius", "Радиус окружности, в которой происходит выборка объектов")]
        [SerializeField]
        public float AreaRadius;

        /// <summary>
        /// 2D или 3D проверка
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Is2D", "Если true, то проверяет по оси x и z")]
        public bool Is2D;

        /// <summary>
        /// аффекторы, накладываемые внутри зоны
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Affectors InArea", "Аффекторы которые накладываются при нахождении в зоне")]
        public AffectorConfig[] InAreaAffectors;

        /// <summary>
        /// Кондишен проверка того, что объект попал под условие, что бы накладывать на него аффекторы
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Condition Config", "Условие, при выполнении которого будут накладываться аффекторы")]
        public ConditionConfig[] ConditionConfig;

        /// <summary>
        /// проверяемая позиция объекта для радиуса
        /// </summary>
        [SerializeField]
        [SerializeFieldName("PositionObjectId", "Позиция объекта, от которого будет откладываться радиус(а таргетом будет проверяемый в зоне объект)")]
        [UnityEngine.Serialization.FormerlySerializedAs("CasterObjectId")]
        [ShowObjectId]
        public int PositionObjectId;
        
        /// <summary>
        /// Caster в конфигах, он же <see cref="ProcessContext.RootObject"/>
        /// </summary>
        [SerializeField]
        [SerializeFieldName("ConditionCasterObjectId", "Обьект используемый в кондишенах, как кастер")]
        [UnityEngine.Serialization.FormerlySerializedAs("CasterObjectId")]
        [ShowObjectId]
        public int ConditionCasterObjectId;

        /// <summary>
        /// Будем брать UserObject для проверки кондишена?
        /// </summary>
        [SerializeField]
        [SerializeFieldName("UserObjectCondition", "Будем брать UserObject для кондишена?")]
        public bool UserObjectCondition;
        
        /// <summary>
        /// угол сектора в котором будет происходить поиск
        /// </summary>
        [SerializeField]
        [SerializeFieldName("AngelInSector", "Угол сектора в котором будет происходить поиск")]
        public float AngleInSector = 360;
        
        /// <summary>
        /// Будем ли мы накладывать аффектор на нашего RootObjecta
        /// </summary>
        [SerializeField]
        [SerializeFieldName("IsAddAffectorByCaster","Будем ли мы накладывать аффектор на нашего RootObjecta")]
        public bool IsAddAffectorByCaster = true;

        /// <summary>
        /// Сложное значение Float
        /// </summary>
        public ComplexFloatData RadiusFloatData = new ComplexFloatData();
        /// <summary>
        /// Set up again on every Use from AreaRadius and the root object's UserId.
        /// </summary>
        public ComplexFloatValue RadiusComplexFloat = new ComplexFloatValue(1,true);

        /// <inheritdoc />
        public override void Use(ProcessContext processContext)
        {
            // Must come before InitializeValue so the complex value is built from the current
            // configured radius.
            RadiusFloatData.BaseValue = AreaRadius;
            // Requires processContext.RootObject to be non-null.
            RadiusComplexFloat.InitializeValue(RadiusFloatData, processContext.RootObject.UserId);
        }
    }
}
