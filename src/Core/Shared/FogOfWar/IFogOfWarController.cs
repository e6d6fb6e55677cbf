/*
 * Contract for the fog-of-war controller. Revealers and dynamic areas are added and removed one at
 * a time. The fog is exposed as a Color32 array for each team, together with its scale, centre and
 * offset, and OnFogOfWarUpdated signals that a new state is ready.
 */
namespace Core.Shared.FogOfWar
{
    using System;

    using Shared;

    using global::Core.Shared.GameLogic   ;
    using global::Core.Shared.Factories   ;
    
    

    public interface IFogOfWarController
    {
        int LevelWidth { get; }
        int LevelHeight { get; }

        float FogScale { get; }

        event Action OnFogOfWarUpdated;

        void AddRevealer(Revealer revealer);
        void RemoveRevealer(Revealer revealer);

        void AddFogOfWarDynamicArea(IFogOfWarDynamicArea area);
        void RemoveFogOfWarDynamicArea(IFogOfWarDynamicArea area);

        Team LocalUserTeam { get; set; }

        /// <summary>
        /// The team is passed explicitly, so one controller can supply fog colours for any team,
        /// not only LocalUserTeam.
        /// </summary>
        UnityEngine.Color32[] GetFogOfWarColor(Team forTeam);

        UnityEngine.Vector3 FogCenter { get; }

        UnityEngine.Vector3 FogOffset { get; }

        bool IsRevealed(UnityEngine.Vector3 position);
    }
}
