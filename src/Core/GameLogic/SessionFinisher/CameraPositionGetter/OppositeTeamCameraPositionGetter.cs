/*
 * Picks the finish camera position from a serialized list that pairs teams with transforms. It
 * returns the first entry whose team equals the winner. A null or empty list yields this object's
 * own position. If no entry matches, it logs an error and uses the first entry.
 */
using System.Linq;
using UnityEngine;

namespace Core.GameLogic.SessionFinisher.CameraPositionGetter
{
    public class OppositeTeamCameraPositionGetter : FinishGameCameraPositionGetter
    {
        [SerializeField]
        private TeamTransform[] teamTransforms;

        public override Vector3 GetFinishCameraPosition(Team winnerTeam)
        {
            if (teamTransforms == null || teamTransforms.Length == 0)
            {
                Debug.LogError("Teams cameras transforms are empty!!!");
                return transform.position;
            }

            foreach (var teamTransform in teamTransforms)
            {
                // Entries are checked in order, so a duplicate team entry after the first is never
                // used.
                if (!teamTransform.team.Equals(winnerTeam)) continue;
                return teamTransform.transform.position;
            }

            Debug.LogError($"Cant find camera transform for team {winnerTeam}");
            return teamTransforms.FirstOrDefault().transform.position;
        }
    }

    /// <summary>
    /// Pairs a team with the transform whose position the camera uses when that team wins.
    /// </summary>
    [System.Serializable]
    public class TeamTransform
    {
        public Team team;

        public Transform transform;
    }
}
