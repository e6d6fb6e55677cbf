/*
 * Respawn settings for one match type: a name, a base respawn time that defaults to 1, and the
 * list of additive coefficient assets for that mode.
 */
using System;
using System.Collections.Generic;
using Core.Matchmaking;
using Core.Shared.GameLogic.Aspects.Respawn;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects
{
    [Serializable]
    public class ModeRespawnConfig
    {
        public string Name;
        [SerializeField]
        public MatchType MatchType;
        [SerializeField]
        public float BaseRespawnTime = 1;
        [SerializeField]
        public List<UserRespawnAdditiveCoefficient> userRespawnAdditiveTimesConfigs =
            new List<UserRespawnAdditiveCoefficient>();
    }
}
