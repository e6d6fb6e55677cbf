/*
 * An editor-created ScriptableObject asset that stores four NavMeshArea settings, named default,
 * team 0, team 1 and fly. Each one is exposed as an int through its Value.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

namespace Shared.UnityHelpers
{
    /// <summary>
    /// CreateAssetMenu adds a Configs/OtherConfigs entry to the Unity Create menu, so instances are
    /// authored as assets and filled in through the inspector.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "NavMeshHelperConfig", menuName = "Configs/OtherConfigs/NavMeshHelperConfig")]
    public class NavMeshHelperConfig : ScriptableObject
    {
        [SerializeField]
        private NavMeshArea defaultMask;
        
        [SerializeField]
        private NavMeshArea team0Mask;
        
        [SerializeField]
        private NavMeshArea team1Mask;
        
        [SerializeField]
        private NavMeshArea flyMask;

        /// <summary>
        /// Each property reads its serialized field on every access, so nothing is cached and edits
        /// to the asset show up directly.
        /// </summary>
        public int DefaultMask
        {
            get
            {
                return defaultMask.Value;
            }
        }

        public int Team0Mask
        {
            get
            {
                return team0Mask.Value;
            }
        }

        public int Team1Mask
        {
            get
            {
                return team1Mask.Value;
            }
        }

        public int FlyMask
        {
            get
            {
                return flyMask.Value;
            }
        }
    }
}
