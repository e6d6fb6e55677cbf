/*
 * Draws a recorded position history as debug points in the scene. Both overloads pass the same
 * three constants to the DebugDrawV3 extension, one for a plain Vector3 history buffer and one for
 * a PositionBuffer.
 */
using Core.Shared.GameLogic.Aspects.Movable;
using Shared.UnityHelpers;
using UnityEngine;
using UnityHelpers.Collections;

namespace Core.GameLogic.Aspects.MovableAspects.Util
{
    public static class BufferDebug
    {
        #region constants

        private const float POINTS_UP_DIST = 0.1f;
        private const float POINTS_UP_BASE = 0.1f;
        private const float POINTS_UP_DELAY_MNF = 2;

        #endregion

        public static void DrawHistoryV3(HistoryBuffer<Vector3> history, Color color) =>
            history.DebugDrawV3(POINTS_UP_BASE, POINTS_UP_DIST, color, POINTS_UP_DELAY_MNF);

        public static void DrawHistoryV3(PositionBuffer history, Color color, bool drawCurrentPos = false)
        {
            // The PositionBuffer is first viewed as Vector3 values through CastTo, so it can use
            // the same drawing extension as the plain history overload.
            history.CastTo<Vector3InterpolateStruct, Vector3>().DebugDrawV3(POINTS_UP_BASE, POINTS_UP_DIST, color, POINTS_UP_DELAY_MNF);
        }
    }
}
