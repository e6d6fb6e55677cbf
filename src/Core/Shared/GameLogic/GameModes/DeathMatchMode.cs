/*
 * Death-match mode object holding inspector references to its water controller and bush nodes,
 * plus a mode config property that only the class itself can set. The static constructor sets a
 * shared default vector to zero.
 */
using Assets.Scripts.UI.Common;
using Core.GameLogic.AI;
using Core.GameLogic.UI;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configs;
using Core.Shared.GameLogic.GameModes.DeathMatch;
using Core.Shared.GameLogic.GameModes.UsersData;
using Core.Shared.GameLogic.SessionFinisher;
using JetBrains.Annotations;
using Shared.Models;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameModes
{
    public partial class DeathMatchMode : InGameMode
    {
        private static Vector3 defaultVector;

        static DeathMatchMode()
        {
            defaultVector = Vector3.zero;
        }

        [SerializeField] public CollectedWaterController WaterController;
        public Core.Shared.GameLogic.Configs.DeathMatchGameModeConfig ModeConfig { get; private set; }
        [SerializeField] public BushNode[] BushesTransforms;
    }
}
