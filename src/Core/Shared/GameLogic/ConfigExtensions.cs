/*
 * Extension methods pick one entry per team from a config array. ByTeamGet returns default when
 * the array is null or empty. Otherwise it indexes the array by the owner's team, clamped into
 * range.
 */
using Core.Shared.GameLogic;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace  Core.Shared.GameLogic
{
  public static class ConfigExtensions
  {
    public static bool ByTeamHas<T>(this T[] arrayByTeam)
    {
      return arrayByTeam != null && arrayByTeam.Length > 0;
    }

    public static int ByTeamGetId<T>(this T[] arrayByTeam, IGameObject owner)
    {
      if (arrayByTeam.Length > 1)
      {
        var team = (int) Client.Game.Data.Users.GetUser(owner.UserId).InGameUserModel.Team;
        // Example: team 3 with a two-entry array clamps to index 1; a single-entry array skips the
        // user lookup and uses 0.
        return Mathf.Clamp(team, 0, arrayByTeam.Length - 1);
      }

      return 0;
    }

    public static T ByTeamGet<T>(this T[] arrayByTeam, IGameObject owner)
    {
      return arrayByTeam.ByTeamHas()
        ? arrayByTeam[arrayByTeam.ByTeamGetId(owner)]
        : default(T);
    }
  }
}
