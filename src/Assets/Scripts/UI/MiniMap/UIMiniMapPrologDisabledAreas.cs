/*
 * Runs once on start and reads the current match type. In the team deathmatch prologue it
 * activates every object in disabledParts and deactivates every one in enabledParts; in any other
 * match type it does the opposite.
 */
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap
{
    public class UIMiniMapPrologDisabledAreas : MonoBehaviour
    {
        [SerializeField] private GameObject[] disabledParts;
        [SerializeField] private GameObject[] enabledParts;

        void Start()
        {
            var matchType = SolleTia.Matching.PhotonMatchType.matchType;
            var isPrologue = matchType == SolleTia.Matching.PhotonMatchType.MatchType.TeamDeathMatchPrologue;
            for (int i = 0; i < disabledParts.Length; i++)
            {
                disabledParts[i].SetActive(isPrologue);
            }
            for (int i = 0; i < enabledParts.Length; i++)
            {
                enabledParts[i].SetActive(!isPrologue);
            }
        }
    }
}
