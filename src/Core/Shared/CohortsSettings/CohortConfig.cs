/*
 * Serializable cohorts, each a name with level and rank bounds, plus an asset listing them that
 * the editor can create from its asset menu.
 */
using System;
using UnityEngine;

namespace Core.Shared.CohortsSettings
{
    [Serializable]
    public class Cohort
    {
        [SerializeField] public string Name;
        [SerializeField] public int MinLevel;
        [SerializeField] public int MaxLevel;
        [SerializeField] public int MinRank;
        [SerializeField] public int MaxRank;
    }
}

[CreateAssetMenu(menuName = "Configs/OtherConfigs/CohortsConfig", fileName = "CohortsConfig")]
[Serializable]
public class CohortsConfig : ScriptableObject
{
    public Core.Shared.CohortsSettings.Cohort[] Cohorts;
}
