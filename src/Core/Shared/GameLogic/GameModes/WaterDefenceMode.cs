/*
 * Serializable configuration for the water defence mode. FlagReactionBlockers ties an area id to a
 * set of capturable bridge aspects. WaterDefenceMode, an InGameMode, references the
 * WaterTicksController together with blocker groups, a dropped water bonus config, water value
 * bounds and a disadvantage coefficient.
 */
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes.WaterDefence;
using UnityEngine;

namespace Core.Shared.GameLogic.GameModes
{
    [System.Serializable]
    public class FlagReactionBlockers
    {
        [SerializeField]
        public int UniqueIdArea;
        [SerializeField]
        public CapturableBridgeAspect[] BlockersAspects;
    }

    public class WaterDefenceMode : InGameMode
    {
        [SerializeField]
        public WaterDefence.WaterTicksController WaterTicksController;
        [SerializeField]
        public FlagReactionBlockers[] ReactionAreaBlockAreaAspects;
        [SerializeField, Header("Bottles Info")]
        private GameObjectConfig droppedWaterBonusConfig;
        [SerializeField]
        private int minWaterValue = 5;
        [SerializeField]
        private int maxWaterValue = 250;
        [SerializeField]
        private float disadvantageCoefficient = 0.3f;
    }
}
