/*
 * Keeps one reusable ghost object per tower type, creates it on first request and afterwards only
 * shows or hides it. Instance is the most recently awakened helper.
 */
using UnityEngine;

namespace RensaNor
{
    public class TowersGhostHelper : MonoBehaviour
    {
        public static TowersGhostHelper Instance;
        public TowerGhostElement[] TowerGhosts;

        [HideInInspector]
        public Tower.Type LastTowerType;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Returns null when no entry matches, and only the first matching entry is used.
        /// LastTowerType is set either way, and HideTowerGhost hides ghosts of that type only.
        /// </summary>
        public GameObject CreateTowerGhost(Tower.Type towerType)
        {
            LastTowerType = towerType;
            for (var i = 0; i < TowerGhosts.Length; i++)
            {
                if (TowerGhosts[i].TowerType.Equals(towerType))
                {
                    if (TowerGhosts[i].GhostInstance == null)
                        TowerGhosts[i].GhostInstance = Instantiate(TowerGhosts[i].GhostPrefab);

                    TowerGhosts[i].GhostInstance.gameObject.SetActive(true);
                    return TowerGhosts[i].GhostInstance;
                }
            }
            return null;
        }

        public void HideTowerGhost()
        {
            for (int i = 0; i < TowerGhosts.Length; i++)
            {
                if (TowerGhosts[i].TowerType.Equals(LastTowerType) && TowerGhosts[i].GhostInstance != null)
                    TowerGhosts[i].GhostInstance.gameObject.SetActive(false);
            }
        }
    }
}
