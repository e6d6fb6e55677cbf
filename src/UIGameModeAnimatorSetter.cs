/*
 * On Awake, picks the animator controller for the current match type: water defence gets one
 * controller, and both team deathmatch types share the other.
 */
using SolleTia.Matching;
using UnityEngine;

public class UIGameModeAnimatorSetter : MonoBehaviour
{
    [SerializeField] private Animator selfAnimator;
    [SerializeField] private RuntimeAnimatorController deathMatchAnimator;
    [SerializeField] private RuntimeAnimatorController waterDefenceAnimator;

    void Awake()
    {
        // Cleared first, so any other match type leaves the animator with no controller.
        selfAnimator.runtimeAnimatorController = null;
        switch (PhotonMatchType.matchType)
        {
            case PhotonMatchType.MatchType.WaterDefence:
                selfAnimator.runtimeAnimatorController = waterDefenceAnimator;
                break;
            case PhotonMatchType.MatchType.TeamDeathMatch:
            case PhotonMatchType.MatchType.TeamDeathMatchPrologue:
                selfAnimator.runtimeAnimatorController = deathMatchAnimator;
                break;
        }
    }
}
