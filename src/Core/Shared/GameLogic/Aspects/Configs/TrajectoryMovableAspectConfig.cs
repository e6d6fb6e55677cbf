/*
 * Movement settings for TrajectoryMovableAspect: a three-axis curve plus a flight time, given both
 * as a float defaulting to 1 and as ComplexFloatData.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.ComplexValue;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "TrajectoryMovableAspect", menuName = "Configs/AspectConfigs/MovableAspectConfigs/TrajectoryMovableAspect")]
    [Serializable]
    public class TrajectoryMovableAspectConfig : AspectConfigBase<IMovableAspect, TrajectoryMovableAspect>
    {
        [Serializable]
        public struct AnimationCurve3D
        {
            [SerializeField] public AnimationCurve XCurve;
            [SerializeField] public AnimationCurve YCurve;
            [SerializeField] public AnimationCurve ZCurve;

            /// <summary>
            /// Samples all three curves at the same time value. If X gives 2, Y gives 0.5 and Z
            /// gives 0 at that time, the result is (2, 0.5, 0). All three curves must be assigned.
            /// </summary>
            public Vector3 Evaluate(float time)
            {
                return new Vector3(XCurve.Evaluate(time), YCurve.Evaluate(time), ZCurve.Evaluate(time));
            }
        }

        [SerializeField] public AnimationCurve3D MovementCurve;
        [SerializeField] public float FlyingTime = 1f;
        [SerializeField] public ComplexFloatData FlyingTimeData = new ComplexFloatData();
    }
}
