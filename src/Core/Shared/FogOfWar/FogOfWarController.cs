/*
 * Holds a level's fog-of-war grid state, answers visibility queries against it, and lets a worker
 * thread advance the fog. A caller runs StartFog on its own thread. Each tick the main thread
 * calls PrepareFogForUpdate and then UpdateFog, which wakes the worker through a reset event to
 * run one buffer update. Revealers, observed teams, dynamic areas and the resistance map all feed
 * one shared FogOfWarSmartBufer. Queries turn world positions into grid cells with FogScale and
 * FogOffset and read each team's CurrentVisible flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;

namespace Core.Shared.FogOfWar
{
    public class FogOfWarController : IFogOfWarController
    {
        public enum OnOffEnum
        {
            Off = 0,
            On
        }
        
        /// <summary>
        /// Areas currently applied to the team grids; the set makes Add and Remove apply an area's
        /// counters once each.
        /// </summary>
        private readonly HashSet<IFogOfWarDynamicArea> dynamicAreas = new HashSet<IFogOfWarDynamicArea>();
        private readonly List<Revealer> fogOfWarRevealer = new List<Revealer>();
        /// <summary>
        /// Teams whose grids IsRevealedForTeams checks; the LocalUserTeam setter keeps the local
        /// user's team in it.
        /// </summary>
        private readonly HashSet<Team> observedTeams = new HashSet<Team>();
        private Team localUserTeam;

        private FogOfWarSmartBufer smartBufer;
        /// <summary>
        /// Starts signaled, but StartFog resets it before each wait, so the worker runs no update
        /// until UpdateFog sets it.
        /// </summary>
        private ManualResetEvent threadReserEvent = new ManualResetEvent(true);

        public FogOfWarController(int levelWidth, int levelHeight)
        {
            LevelWidth = levelWidth;
            LevelHeight = levelHeight;
            smartBufer = new FogOfWarSmartBufer(LevelWidth, LevelHeight);
        }

        public event Action OnFogOfWarUpdated;
        public event Action<int> OnTeamsWithoutFogUpdated;

        public int LevelWidth { get; }
        public int LevelHeight { get; }

        public Vector3 FogOffset { get; set; }

        public Team LocalUserTeam
        {
            get => localUserTeam;
            set
            {
                // On a change, the old team leaves both the buffer's visual set and observedTeams
                // before the new one joins, so the previous local team stops being observed.
                if (localUserTeam != value)
                {
                    smartBufer.RemoveVisualObservedTeam(localUserTeam);
                    if (observedTeams.Contains(localUserTeam))
                        observedTeams.Remove(localUserTeam);

                    localUserTeam = value;
                    smartBufer.AddVisualObservedTeam(localUserTeam);
                    if (!observedTeams.Contains(localUserTeam))
                        observedTeams.Add(localUserTeam);
                }
            }
        }

        /// <summary>
        /// UpdateFog sets this true on the calling thread, and the worker clears it just before it
        /// waits again.
        /// </summary>
        public bool InProgress { get; private set; }

        public Vector3 FogCenter { get; set; }

        public float FogScale { get; set; }

        public Color32[] GetFogOfWarColor(Team forTeam)
        {
            return smartBufer.GetResultColor(forTeam);
        }

        public void AddRevealer(Revealer revealer)
        {
            fogOfWarRevealer.Add(revealer);
        }

        public void RemoveRevealer(Revealer revealer)
        {
            fogOfWarRevealer.Remove(revealer);
        }

        public void PrepareFogForUpdate()
        {
            // Subscribers are notified before the buffer takes the current revealers and observed
            // teams for the next pass.
            OnFogOfWarUpdated?.Invoke();
            smartBufer.PrepareFogForUpdate(fogOfWarRevealer, observedTeams);
        }

        public void StartFog(float revealSpeed, float coverSpeed)
        {
            // Never returns: each pass waits for UpdateFog's signal, runs one buffer update and
            // goes back to waiting.
            while (true)
            {
                threadReserEvent.Reset();
                InProgress = false;

                var timeBefore = DateTime.Now;
                threadReserEvent.WaitOne();
                try
                {
                    // The elapsed time spans the whole wait and is clamped to 0.1–1 s. For
                    // example, a 0.2 s gap with revealSpeed 150 gives a reveal step of 30, while a
                    // 5 s stall still gives only 150.
                    var deltaTime = Mathf.Clamp((float) (DateTime.Now - timeBefore).TotalSeconds, 0.1f, 1f);
                    
                    smartBufer.UpdateFog(fogOfWarRevealer, revealSpeed * deltaTime, coverSpeed * deltaTime);
                }
                catch (Exception e)
                {
                    // Exceptions are logged and swallowed, so the worker loop keeps running.
                    Debug.LogErrorSomeMagic("FOG TRUBLE!" + e);
                } 
            }
        }

        public void UpdateFog()
        {
            // A request that arrives while a pass is pending or running is dropped, not queued.
            if (InProgress)
                return;

            InProgress = true;
            threadReserEvent.Set();
        }

        public void SetResistanceMap(Color32[] resistanceMap)
        {
            // Each pixel i sets grid cell i: green is the height, blue the bush height, and red at
            // 127 or above marks a static blocker. The loop runs over the texture's length.
            for (var i = 0; i < resistanceMap.Length; i++)
            {
                smartBufer.MapData[i].Height = resistanceMap[i].g;
                smartBufer.MapData[i].IsBlocker = resistanceMap[i].r >= 127;
                smartBufer.MapData[i].BushHeight = resistanceMap[i].b;
            }
        }

        /// <summary>
        /// Adding an area increments its cells' counters and removing it decrements them, so
        /// overlapping areas stack and a cell stays affected until every area covering it is
        /// removed.
        /// </summary>
        public void AddFogOfWarDynamicArea(IFogOfWarDynamicArea area)
        {
            if (dynamicAreas.Contains(area))
                return;

            dynamicAreas.Add(area);
            SetActivationOfDynamicArea(area, true);
        }

        public void RemoveFogOfWarDynamicArea(IFogOfWarDynamicArea area)
        {
            if (!dynamicAreas.Contains(area))
                return;

            dynamicAreas.Remove(area);
            SetActivationOfDynamicArea(area, false);
        }

        /// <summary>
        /// Updates forTeams, a per-team visible flag for one actor, and returns true when any flag
        /// was set or cleared. A team sees the actor if any position is revealed in its grid, or at
        /// once if forceVisible is set and it is the actor's own team. A team that loses sight
        /// keeps its flag only if visibleParams forces visibility for it. A team with a false flag
        /// and a forcing entry gets true even when unseen.
        /// </summary>
        public bool IsRevealedForTeams(Vector3[] positions, Dictionary<Team, bool> forTeams,
            Dictionary<Team, ForceVisibilityParams> visibleParams, Team actorTeam, bool forceVisible)
        {
            var result = false;

            // Positions are converted to grid coordinates in place, so the caller's array changes;
            // e.g. with FogScale 1 and FogOffset.x 64, x = -10 becomes 54.
            for (var i = 0; i < positions.Length; i++)
            {
                positions[i].x = positions[i].x * FogScale + FogOffset.x;
                positions[i].z = positions[i].z * FogScale + FogOffset.z;
            }

            foreach (var observedTeam in observedTeams)
            {
                var teamMapData = smartBufer.GetTeamMapCell(observedTeam);
                // Teams whose grid the buffer has not created are skipped, and their flags are
                // left as they are.
                if (teamMapData == null)
                    continue;

                var isVisible = forceVisible && observedTeam == actorTeam;
                if (!isVisible)
                {
                    for (var i = 0; !isVisible && i < positions.Length; i++)
                        isVisible = IsRevealed(positions[i].x, positions[i].z, teamMapData);
                }

                if (isVisible)
                {
                    if (!forTeams.ContainsKey(observedTeam) || !forTeams[observedTeam])
                    {
                        forTeams[observedTeam] = true;
                        result = true;
                    }
                    continue;
                }

                // A team that is unseen and absent from forTeams gets no entry.
                if (forTeams.ContainsKey(observedTeam))
                {
                    if (forTeams[observedTeam])
                    {
                        var hasForceVisible = false;
                        if (visibleParams.ContainsKey(observedTeam))
                            hasForceVisible = visibleParams[observedTeam].ForceVisible;

                        forTeams[observedTeam] = hasForceVisible;
                        result = result || !hasForceVisible;
                        continue;
                    }
                    if (visibleParams.ContainsKey(observedTeam) && visibleParams[observedTeam].ForceVisible)
                    {
                        forTeams[observedTeam] = true;
                        result = true;
                    }
                }
            }

            // Flags of teams no longer observed are set false, and each such entry counts as a
            // change even if it was already false. A copy of the pairs is iterated because the
            // dictionary is written during the loop.
            foreach (var forTeam in new List<KeyValuePair<Team, bool>>(forTeams))
            {
                if (observedTeams.Contains(forTeam.Key))
                    continue;

                forTeams[forTeam.Key] = false;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Checks one world position against the local user's team grid only.
        /// </summary>
        public bool IsRevealed(Vector3 position)
        {
            position.x = position.x * FogScale + FogOffset.x;
            position.z = position.z * FogScale + FogOffset.z;

            var localData = smartBufer.GetTeamMapCell(LocalUserTeam);
            return IsRevealed(position.x, position.z, localData);
        }

        public void SynhAllFog(int value)
        {
            // The networked integer is handed to the buffer's TeamsWithoutFog set to decode.
            smartBufer.TeamsWithoutFog.DeserializeHashSet(value);
        }

        private void SetActivationOfDynamicArea(IFogOfWarDynamicArea area, bool isActive)
        {
            // GetOrCreateTeamMapCell creates a team's grid even when the area has no coordinates.
            foreach (var team in area.GetTeams())
            {
                var teamMapData = smartBufer.GetOrCreateTeamMapCell(team);
                var coordinates = area.GetCoordinates();
                if (coordinates == null)
                    continue;

                for (var i = 0; i < coordinates.Length; i++)
                    switch (area.Type)
                    {
                        case FogOfWarDynamicAreaType.BlockVision:
                            if (isActive)
                                teamMapData[coordinates[i]].IsBlockVision++;
                            else
                                teamMapData[coordinates[i]].IsBlockVision--;
                            break;
                        case FogOfWarDynamicAreaType.AlwaysVisible:
                            if (isActive)
                                teamMapData[coordinates[i]].IsAlwaysVisible++;
                            else
                                teamMapData[coordinates[i]].IsAlwaysVisible--;
                            break;
                        default:
                            Debug.LogError("Unknown IFogOfWarDynamicArea type!");
                            break;
                    }
            }
        }

        /// <summary>
        /// Positions outside 0..LevelWidth and 0..LevelHeight, or a missing team grid, count as
        /// hidden. The grid is row-major by z: x 54.7, z 3.2 on a 128-wide level reads cell 3 * 128
        /// + 54 = 438.
        /// </summary>
        private bool IsRevealed(float xPosition, float zPosition,
            FogOfWarSmartBufer.TeamMapCell[] teamMapData)
        {
            if (xPosition < 0 || xPosition >= LevelWidth || zPosition < 0 || zPosition >= LevelHeight)
                return false;
            if (teamMapData == null)
                return false;

            var curentX = Mathf.FloorToInt(zPosition) * LevelWidth;
            var curentZ = Mathf.FloorToInt(xPosition);
            var position = curentX + curentZ;

            return teamMapData[position].CurrentVisible;
        }
    }
}
