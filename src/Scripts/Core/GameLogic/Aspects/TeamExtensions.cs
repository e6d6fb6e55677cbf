/*
 * Maps a team to its capture-progress bottle state: Team0 and Team1 each get their own state, and
 * any other team value gets Undefined.
 */
using Core;

namespace Scripts.Core.GameLogic.Aspects
{
    public static class TeamExtensions
    {
        public static WaterBottleState GetState(this Team team)
        {
            switch (team)
            {
                case Team.Team0: return WaterBottleState.Team0CaptureProgress;
                case Team.Team1: return WaterBottleState.Team1CaptureProgress;
                default: return WaterBottleState.Undefined;
            }
        }
    }
}
