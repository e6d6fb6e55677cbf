/*
 * Steps a position toward a destination by at most factor units and snaps onto it once it is that
 * close. For example, going from (0,0,0) to (0,0,3) with factor 2 gives (0,0,2) and then (0,0,3);
 * an equal start and end returns the destination at once.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.GameModes
{
    public static class MovableExtensions
    {
        public static Vector3 PrecisionMove(this Vector3 currentPosition, Vector3 destination, float factor)
        {
            var direction = destination - currentPosition;
            var dir = direction.normalized * factor;
            if (direction.sqrMagnitude <= dir.sqrMagnitude)
            {
                return destination;
            }

            return currentPosition + dir;
        }
    }
}
