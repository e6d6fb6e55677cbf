/*
 * Maps a tower type to its ghost prefab and a runtime instance hidden from the Inspector.
 */
using System;
using UnityEngine;

namespace RensaNor
{
    [Serializable]
    public struct TowerGhostElement
    {
        public Tower.Type TowerType;

        public GameObject GhostPrefab;

        [HideInInspector]
        public GameObject GhostInstance;
    }
}
