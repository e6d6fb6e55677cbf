/*
 * Serializable pair that links a fire phase to a float offset. Both fields are public and
 * serialized, so they can be set in the Unity inspector.
 */
namespace Core.GameLogic.Guns
{
    using Core.Shared.GameLogic.Aspects.FireAspects;

    [System.Serializable]
    public struct FirePhaseOffset
    {
        [UnityEngine.SerializeField] public FirePhase FirePhase;
        [UnityEngine.SerializeField] public float Offset;
    }
}
