/*
 * An editor asset holding one dynamic area: its type, the teams it applies to and the flat grid
 * cell indices it covers, returned through the IFogOfWarDynamicArea members for the controller to
 * apply.
 */
using System;
using UnityEngine;

namespace Core.Shared.FogOfWar
{
    [Serializable]
    [CreateAssetMenu(fileName = "FogOfWarDynamicAreaConfig",
        menuName = "Configs/FogOfWar/FogOfWarDynamicAreaConfig")]
    public class FogOfWarDynamicAreaConfig : ScriptableObject, IFogOfWarDynamicArea
    {
        [SerializeField] public FogOfWarDynamicAreaType AreaType;
        [SerializeField] public Team[] ForTeams;
        [SerializeField, HideInInspector] public int[] Coordinates;

        public FogOfWarDynamicAreaType Type => AreaType;

        public Team[] GetTeams()
        {
            return ForTeams;
        }

        public int[] GetCoordinates()
        {
            return Coordinates;
        }
    }
}
