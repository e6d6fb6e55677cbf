/*
 * Chooses the point the camera looks at when a match ends. The base class returns its own
 * transform position. One subclass walks the chain of capture points from the winner's end of the
 * line. Another returns the last water-bottle pickup position in death match mode, with
 * Vector3.back as the fallback.
 */
using System;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;

namespace Core.GameLogic.SessionFinisher.CameraPositionGetter
{
    public abstract class FinishGameCameraPositionGetter : MonoBehaviour
    {
        public virtual Vector3 GetFinishCameraPosition(Team winnerTeam)
        {
            return transform.position;
        }
    }

    public class LastCapturedPointCameraPositionGetter : FinishGameCameraPositionGetter
    {
        public override Vector3 GetFinishCameraPosition(Team winnerTeam)
        {
            var capturablePointsAspects = Client.Game.Data.ModeData.CapturablePointsAspects;

            if (capturablePointsAspects.Length == 0)
            {
                Debug.LogError("List of capturable points are clear!!!");
            }

            // The winner's end is the first point if that point's default team is the winner,
            // otherwise the last point. For example, with points A, B, C and A defaulting to Red,
            // a Blue win starts from C.
            var defaultPointForTeam = capturablePointsAspects[0].DefaultTeam.Equals(winnerTeam)
                ? capturablePointsAspects[0]
                : capturablePointsAspects[capturablePointsAspects.Length - 1];

            // A start point with no left neighbour is the left end of the chain, so the walk goes
            // right; otherwise it goes left.
            return FindLastTeamPoint(defaultPointForTeam, winnerTeam, defaultPointForTeam.LeftPoint == null)
                .transform.position;
        }

        /// <summary>
        /// Recursively steps one way while the next neighbour is captured by the team and returns
        /// the furthest such point. For example, starting at A and moving right, with A and B held
        /// by Red and C not, it returns B.
        /// </summary>
        private CapturablePointAspect FindLastTeamPoint(CapturablePointAspect point, Team team, bool isNeedMoveToRight)
        {
            var pointToCheck = isNeedMoveToRight ? point.RightPoint : point.LeftPoint;

            return IsPointBelongToTeam(pointToCheck, team) ? FindLastTeamPoint(pointToCheck, team, isNeedMoveToRight) : point;
        }

        private bool IsPointBelongToTeam(CapturablePointAspect point, Team team)
        {
            // A null neighbour ends the chain, so the walk stops at the outermost point.
            return point != null && point.IsCaptured && point.PointTeam == team;
        }
    }

    public class LastWaterCapturerPositinGetter : FinishGameCameraPositionGetter
    {
        public override Vector3 GetFinishCameraPosition(Team winnerTeam)
        {
            try
            {
                // The `as` cast with null-conditional access means a mode other than
                // DeathMatchMode, or a missing water controller, skips this return.
                if ((Client.Game.Data.ModeData as DeathMatchMode)?.WaterController?.LastBottleGetPosition != null)
                    return ((DeathMatchMode)Client.Game.Data.ModeData).WaterController.LastBottleGetPosition;
            }
            catch (Exception e)
            {
                // Any exception is only logged, and the method falls through to the fallback
                // position below.
                Debug.LogError(e);
            }

            //Debug: if object was not found
            return Vector3.back;
        }
    }
}
