/*
 * Declares the settings for a spread action. They include configs for the spawned objects and for
 * a separate center object, a SpreadType and a ProjectionType choice, radius and timing values,
 * and follow-up actions tagged ObjectIsCreated. Private constants for density and a navmesh search
 * radius sit beside these serialized fields.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.TrapAspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Desctiption action")]
    public class SpreadActionConfig : ActionConfig
    {
        /// <summary>
        /// Members carry explicit integer values, so the number Unity serializes for each one stays
        /// fixed if members are reordered or new ones are placed between them.
        /// </summary>
        public enum SpreadType
        {
            BASE            =  0,
            RAY_COLLIDED_CROP=  5,
            IN_CIRCLE       = 10,
        }

        public enum ProjectionType
        {
            NONE            =  0,
            ON_NAVMESH      =  4,
        }

        private const float DENSITY_BASE        = 10f;
        private const float DENSITY_SQUARE_BASE = 10f;

        private const float NAVMESH_SEARCH_RADIUS = 2;


        [SerializeField]
        [SerializeFieldName("Spreads Object Config", "Конфиг создаваемых объектов")]
        public GameObjectConfig CreatedSpreadsConfig;

        [SerializeField]
        [SerializeFieldName("Center Object Config", "Конфиг объекта в центре (если он другой, или начальный разиус отличается от нуля)")]
        public GameObjectConfig CreatedCenterConfig;

        [Header("Spread options")]
        [SerializeField] public SpreadType Type;
        [SerializeField] public ProjectionType Projection;
        /// <summary>
        /// The field initializers set the defaults for new instances: FinalRadius 10, SpreadTime 5,
        /// SeedTimeout 0.5 and DensityPerSecond 1, with StartRadius left at 0.
        /// </summary>
        [SerializeField] public float FinalRadius  = 10;
        [SerializeField] public float StartRadius;
        [SerializeField] public bool СonstantlyAllocation;
        [SerializeField] public float SpreadTime    = 5;
        [SerializeField] public float SeedTimeout   = .5f;
        [SerializeField] public float DensityPerSecond   = 1f;

        [SerializeField]
        [SerializeFieldName("Post Create Actions", "Действия после выполнения")]
        [Space]
        [ObjectIsCreated]
        public ActionConfig[] PostCreateActions;
        
        public override void Use(ProcessContext context)
        {
        }
    }
}
