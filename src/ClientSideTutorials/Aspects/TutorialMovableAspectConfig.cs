/*
 * Asset holding the movement settings. IsBelongsToUser hooks up the movement joystick,
 * InitializeNavmeshHelper enables point-to-point movement, MaxSpeed is the top speed, and the two
 * coefficients set how quickly speed eases up and down.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using System;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    [CreateAssetMenu(fileName = "TutorialMovableAspectConfig", menuName = "Configs/AspectConfigs/MovableAspectConfigs/TutorialMovableAspectConfig")]
    [Serializable]
    public class TutorialMovableAspectConfig : AspectConfigBase<IMovableAspect, TutorialMovableAspect>
    {
        [SerializeField]
        public bool IsBelongsToUser;

        [SerializeField]
        public bool InitializeNavmeshHelper;

        [SerializeField]
        public float MaxSpeed = 60;

        [SerializeField]
        public float IncreaseSpeedCoefficient = 60;

        [SerializeField]
        public float DeacreaseSpeedCoefficient = 60;
    }
}
