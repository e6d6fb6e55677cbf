/*
 * Computes per-team fog of war on a grid. A shared terrain array and per-team visibility arrays
 * are indexed as y * levelWidth + x, and per-team colour arrays fade their red channel between
 * hidden and revealed. PrepareFogForUpdate registers observed teams and refreshes revealer
 * positions. UpdateFog then fades colours toward the last pass's visibility, resets it and
 * recomputes it, either marking the whole map for fogless teams or running recursive shadowcasting
 * in eight octants from each allied revealer. Sight is stopped by blockers, by per-team vision
 * blockers, by terrain too high above the revealer and by bushes.
 */
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Shared.FogOfWar
{
    public class FogOfWarSmartBufer
    {
        /// <summary>
        /// Terrain shared by all teams: IsBlocker always stops sight, Height is compared with the
        /// revealer's own cell against upVision, and a BushHeight above zero marks a bush.
        /// </summary>
        public struct MapCell
        {
            public byte Height;
            public bool IsBlocker;
            public byte BushHeight;

        }

        /// <summary>
        /// Per-team state: IsAlwaysVisible above zero restores visibility at each reset,
        /// IsBlockVision above zero stops sight for this team only, and CurrentVisible holds this
        /// pass's result.
        /// </summary>
        public struct TeamMapCell
        {
            public byte IsAlwaysVisible;
            public byte IsBlockVision;
            public bool CurrentVisible;
        }

        public readonly MapCell[] MapData;
        /// <summary>
        /// Observed teams listed here get every cell marked visible in UpdateFog instead of
        /// revealer casting.
        /// </summary>
        public readonly HashSet<Team> TeamsWithoutFog = new HashSet<Team>();

        /// <summary>
        /// Filled by PrepareFogForUpdate, which also creates each team's cell array at the same
        /// time.
        /// </summary>
        private readonly HashSet<Team> ObservedTeams = new HashSet<Team>();
        private readonly Dictionary<Team, TeamMapCell[]> teamMapData = new Dictionary<Team, TeamMapCell[]>();
        /// <summary>
        /// Only AddVisualObservedTeam creates entries; afterwards only the red channel of each
        /// colour is changed.
        /// </summary>
        private readonly Dictionary<Team, Color32[]> teamColorResult = new Dictionary<Team, Color32[]>();

        private readonly int levelWidth, levelHeight;

        /// <summary>
        /// Half-width of a cell in the slope maths; at row distance 2 the cell at offset -1 spans
        /// slopes of about 0.11 to 1.31, overlapping its neighbours' spans.
        /// </summary>
        private const float SLOPE_SIZE = 0.7f;
        /// <summary>
        /// Bush heights 30 and 90 differ by 60 and count as different bushes; 30 and 80 differ by
        /// 50 and do not.
        /// </summary>
        private const byte BUSHES_COMPARE_DELTA = 50;
        private const byte COLOR_REVEALED = 255;        
        private const byte COLOR_HIDDEN = 0;

        /// <summary>
        /// For a 4 x 3 map this makes 12 cells, and cell (2, 1) sits at index 1 * 4 + 2 = 6.
        /// </summary>
        public FogOfWarSmartBufer(int levelWidth, int levelHeight)
        {
            this.levelWidth = levelWidth;
            this.levelHeight = levelHeight;
            var dataSize = levelWidth * levelHeight;
            MapData = new MapCell[dataSize];
        }

        /// <summary>
        /// Used here only for the alliance check in UpdateFog.
        /// </summary>
        InGameMode GameData => Client.Game.Data.ModeData;

        #region Shared fog logic (used on server)
#region ObservedTeams

        private void AddObservedTeam (Team team)
        {
            if (ObservedTeams.Contains(team)) return;

            ObservedTeams.Add(team);
            GetOrCreateTeamMapCell(team);
        }

        private void RemoveObservedTeam (Team team)
        {
            if (!ObservedTeams.Contains(team)) return;

            ObservedTeams.Remove(team);
        }

        #endregion

        #region TeamMapData
        public TeamMapCell[] GetTeamMapCell(Team team)
        {
            if (teamMapData.ContainsKey(team)) return teamMapData[team];
            return null;
        }

        /// <summary>
        /// A new array is zero-filled, so its cells start hidden, not always visible and not
        /// blocking; later calls return the same array.
        /// </summary>
        public TeamMapCell[] GetOrCreateTeamMapCell (Team team)
        {
            if (!teamMapData.ContainsKey(team))
            {
                var mapSize = levelWidth * levelHeight;
                var mapData = new TeamMapCell[mapSize];
                teamMapData.Add(team, mapData);
            }
            return teamMapData[team];
        }
        #endregion

#endregion

        #region Client Visual Fog logic
#region Visual ObservedTeams

        /// <summary>
        ///     Не очищать после итерации, только на инициализации поля.
        /// </summary>
        public void AddVisualObservedTeam (Team team)
        {
            if (teamColorResult.ContainsKey(team)) return;

            var mapSize = levelWidth * levelHeight;
            var colorResult = new Color32[mapSize];
            for (var i = 0; i < mapSize; i++)
            {
                // All channels start at 0, so every cell begins hidden and fades in from there.
                colorResult[i] = new Color(0, 0, 0, 0);
            }

            teamColorResult.Add(team, colorResult);
        }

        public void RemoveVisualObservedTeam (Team team)
        {
            if (!teamColorResult.ContainsKey(team)) return;

            teamColorResult.Remove(team);
        }
#endregion

        /// <summary>
        /// Returns the live array, which each UpdateFog rewrites in place, or null for a team
        /// without one.
        /// </summary>
        public Color32[] GetResultColor(Team team)
        {
            if (teamColorResult.ContainsKey(team)) return teamColorResult[team];
            return null;
        }

        /// <summary>
        /// Must run before UpdateFog so that each observed team has a cell array and revealer
        /// positions are current.
        /// </summary>
        public void PrepareFogForUpdate(List<Revealer> fogOfWarRevealer, HashSet<Team> observedTeams)
        {
            foreach (var team in observedTeams)
            {
                AddObservedTeam(team);
            }

            for (var i = 0; i < fogOfWarRevealer.Count; i++)
            {
                fogOfWarRevealer[i].UpdatePosition();
            }
        }

        public void UpdateFog (List<Revealer> fogOfWarRevealer, float revealSpeed, float coverSpeed)
        {
            // Colours fade toward the previous pass's CurrentVisible before it is reset, so the
            // colour array trails the visibility computed below by one step.
            ClearFogAndUpdateColors(revealSpeed, coverSpeed);
            
            foreach (var team in ObservedTeams)
            {
                if (TeamsWithoutFog.Contains(team))
                {
                    var mapData = teamMapData[team];
                    for (var i = 0; i < mapData.Length; i++)
                    {
                        mapData[i].CurrentVisible = true;
                    }
                    continue;
                }
	            
                for (var j = 0; j < fogOfWarRevealer.Count; j++)
                {
                    // Results from all allied revealers accumulate in the same team array.
                    if (GameData.TeamMode.IsAlly(fogOfWarRevealer[j].Team, team))
                    {
                        // A scaled position of 12.8, 0, 4.2 casts from cell (12, 4).
                        var startPointX = Mathf.FloorToInt(fogOfWarRevealer[j].ScaledPosition.x);
                        var startPointY = Mathf.FloorToInt(fogOfWarRevealer[j].ScaledPosition.z);

                        RevealFog(teamMapData[team], startPointX, startPointY,
                                  fogOfWarRevealer[j].ScaledVisionRange, fogOfWarRevealer[j].ScaledVisionRangeInsideBush,
                                  fogOfWarRevealer[j].ScaledVisionRangeAroundBush, fogOfWarRevealer[j].UpVision,false);
                    }
                }
            }
        }

        #region CurrentVisibility control logic

        private void ClearFogAndUpdateColors(float revealSpeed, float coverSpeed)
        {
            foreach (var team in ObservedTeams)
            {
                // Teams missing either array are skipped, and that includes their visibility
                // reset.
                if(!teamMapData.ContainsKey(team)) continue;   
                if(!teamColorResult.ContainsKey(team)) continue;

                var colorResult = teamColorResult[team];
                var mapCell = teamMapData[team];
                
                for (var i = 0; i < mapCell.Length; i++)
                {
                    // With a speed of 0.1, red 100 moves to 115 when visible and to 90 when
                    // hidden.
                    if (mapCell[i].CurrentVisible)
                        colorResult[i].r = ByteLerp(colorResult[i].r, COLOR_REVEALED, revealSpeed);
                    else
                        colorResult[i].r = ByteLerp(colorResult[i].r, COLOR_HIDDEN, coverSpeed);

                    mapCell[i].CurrentVisible = mapCell[i].IsAlwaysVisible > 0;
                }
            }
        }

        /// <summary>
        ///Рассчитывает зону видимости для объекта
        /// </summary>
        /// <param name="startY"> Отсчёт от верхнего конца лабиринта (для прямоугольного прохождения), от клетки в которой находится игрок</param>
        /// <param name="startX"> Отсчёт с левого конца лабиринта (для прямоугольного прохождения), от клетки в которой находится игрок</param>
        /// <param name="visionRange"> Радиус обзора</param>
        /// <param name="visionRangeInsideBush"> Радиус обзора изнутри куста</param>
        /// <param name="visionRangeAroundBush"> Радиус обзора когда стоишь за кустом</param>
        /// <param name="upVision"> Способность юнита смотреть за строение на определенную высоту</param>
        private void RevealFog(TeamMapCell[] forTeamMapData, int startX, int startY, float visionRange, float visionRangeInsideBush, float visionRangeAroundBush, float upVision, bool isFly)
        {
            // A revealer off the grid reveals nothing, not even its own cell.
            if(startX >= levelWidth || startY >= levelHeight || startX < 0 || startY < 0) return;

            var startCoordinate = Mathf.FloorToInt(startY) * levelWidth + Mathf.FloorToInt(startX);
            // The revealer's own cell is visible even if it is a blocker.
            forTeamMapData[startCoordinate].CurrentVisible = true;
            
            //Расчитывает зрительную область
            CalculateVisionArea(1, 1.0f, 0.0f, 0, 1, -1, 0, startCoordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            // Each call maps scan coordinates to map coordinates through a different transform;
            // this one scans cells startX - d to startX on row startY + d, and the eight calls
            // together cover the square ring of cells at every distance d.
            CalculateVisionArea(1, 1.0f, 0.0f, 1, 0, 0, -1, startCoordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, -1, 0, 0, -1, startCoordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, 0, -1, -1, 0, startCoordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, 0, -1, 1, 0, startCoordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, -1, 0, 0, 1, startCoordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, 1, 0, 0, 1, startCoordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
            CalculateVisionArea(1, 1.0f, 0.0f, 0, 1, 1, 0, startCoordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
        }

        /// <summary>
        /// Рассчитывает видимость в определенном направлении
        /// </summary>
        /// <param name="row"> Строчки теневого казтинга, начинается с 1 со сдеующим каждый раз +1</param>
        /// <param name="startSlope"> Начальный наклон</param>
        /// <param name="endSlope"> Конечный наклон</param>
        /// <param name="xX"> Изменение координаты x соответсвует изменению координаты X </param>
        /// <param name="xY"> Изменение координаты x соответсвует изменению координаты Y  </param>
        /// <param name="yX"> Изменение координаты y соответсвует изменению координаты X  </param>
        /// <param name="yY"> Изменение координаты y соответсвует изменению координаты Y  </param>
        /// <param name="startCoordinate"> Стартовая координата печати</param>
        /// <param name="forTeamMapData"> Мапа видимости для данной команды</param>
        /// <param name="startX"> Отсчёт с левого конца лабиринта (для прямоугольного прохождения), от клетки в которой находится игрок</param>
        /// <param name="startY"> Отсчёт с верхнего конца лабиринта (для прямоугольного прохождения), от клетки в которой находится игрок</param>
        /// <param name="visionRange"> Радиус обзора</param>
        /// <param name="visionRangeInsideBush"> Радиус обзора когда стоишь в кусте</param>
        /// <param name="visionRangeAroundBush"> Радиус обзорв когда стоишь за кустом</param>
        /// <param name="upVision"> Способность юнита смотреть за строениями на определенную высоту </param>
        private void CalculateVisionArea(int row, float startSlope, float endSlope, int xX, int xY, int yX, int yY, int startCoordinate, TeamMapCell[] forTeamMapData, int startX, int startY, float visionRange, float visionRangeInsideBush, float visionRangeAroundBush, float upVision, bool isFly)
        {
            float newStart = 0;
            if (startSlope < endSlope)
            {
                return;
            }
            // A row that ends while blocked also stops all deeper rows, which the recursion has
            // already covered.
            bool blocked = false;

            // When the revealer stands in a bush, the scan depth is visionRangeAroundBush instead
            // of visionRange.
            bool centreIsBush = IsBush(startCoordinate);
            float visionRangeThere = centreIsBush ? visionRangeAroundBush : visionRange;

            //Указывает на какую строку смотрим
            for (int dx = row; dx <= visionRangeThere && !blocked; dx++)
            {
                //Указывает определённую клеточку на строке
                int dy = -dx;
                // These reciprocals are shared by the whole row; at dx 2 they are 1 / -2.7 and 1 /
                // -1.3.
                float slopeStartSizeDivideDx = 1.0f / (dy - SLOPE_SIZE);
                float slopeEndSizeDivideDx = 1.0f / (dy + SLOPE_SIZE);

                for (int offset = -dx; offset <= 0; offset++)
                {
                    // This is the cell's lower slope bound; offset -dx lies near slope 1, on the
                    // diagonal, and offset 0 lies near slope 0, on the axis.
                    float leftSideSlope = (offset + SLOPE_SIZE) * slopeStartSizeDivideDx;

                    if (startSlope < leftSideSlope)
                    {
                        continue;
                    }

                    int currentX = startX + (offset) * xX + dy * xY;
                    int currentY = startY + (offset) * yX + dy * yY;

                    int index = Mathf.FloorToInt(currentY) * levelWidth + Mathf.FloorToInt(currentX);

                    // Off-map cells are skipped before the obstruction logic, so the map edge
                    // never starts or ends a shadow.
                    if (currentX < 0 || currentY < 0 || currentX >= levelWidth|| currentY >=levelHeight)
                    {
                        continue;
                    }

                    float rightSideSlope = (offset - SLOPE_SIZE) * slopeEndSizeDivideDx;

                    // This cell and all later cells in the row lie below the wedge, so the row
                    // ends here; the outer loop still moves on to the next row.
                    if (endSlope > rightSideSlope)
                    {
                        break;
                    }

                    bool currentIsBush =  IsBush(index);
                    // Bush cells never count as terrain blockers.
                    bool isBlocked = isFly ? false :  !currentIsBush && IsBlocked(forTeamMapData, index, startCoordinate, upVision);

                    //Если это не куст, мы можем его видеть, то утанавливаем туда канал видимости - видно.
                    if (!isBlocked && !currentIsBush && CompareVisionRange(offset, dy, visionRangeThere))
                    {
                        // Obstructing cells themselves are not revealed.
                        forTeamMapData[index].CurrentVisible = true;
                    }

                    //Задаем переменную, показываем собираемся ли мы смотреть изнутри куста
                    bool currectVisionRangeIsBush = isFly ? true : CompareVisionRange(offset, dy, visionRangeInsideBush);
                    //Если мы смотрим изнутри куста
                    if (!isBlocked && currentIsBush && centreIsBush)
                    {
                        // Bush cells are revealed only to a revealer that is itself in a bush, and
                        // only within visionRangeInsideBush.
                        forTeamMapData[index].CurrentVisible |= currectVisionRangeIsBush;
                    }
                    // A cell obstructs in two cases: it is a bush seen from outside bushes beyond
                    // the inside-bush range, or it is a bush whose height differs clearly from
                    // that of the revealer's bush.
                    bool isDifferentBushes = (currentIsBush && !centreIsBush && !currectVisionRangeIsBush)
                                          || (centreIsBush && currentIsBush && IsDifferentBushes(index, startCoordinate));
                
#region blocked_logic
                // Within a shadow run, another obstruction lowers newStart; a clear cell ends the
                // run and narrows the wedge so that it starts there.
                if (blocked)
                {
                    if (isBlocked || isDifferentBushes)
                    {
                        newStart = leftSideSlope;
                    }
                    else
                    {
                        blocked = false;
                        startSlope = newStart;
                    }
                }
                else
                {
                    if (isBlocked || isDifferentBushes)
                    {
                        // A shadow is cast only if another row still fits within range.
                        if (dx < (visionRangeThere))
                        {
                            blocked = true;
                            // Scans the part of the wedge above this obstruction on the following
                            // rows, down to the obstruction's upper slope bound.
                            CalculateVisionArea(dx + 1, startSlope, rightSideSlope, xX, xY, yX, yY, startCoordinate, forTeamMapData, startX, startY, visionRange, visionRangeInsideBush, visionRangeAroundBush, upVision, isFly);
                            newStart = leftSideSlope;
                        }
                    }
                }
	            #endregion
                }
            }
        }

        /// <summary>
        /// Start height 20, cell height 35 and upVision 10 give 15 &gt; 10, so the cell blocks; an
        /// upVision of 20 would not.
        /// </summary>
        private bool IsBlocked(TeamMapCell[] forTeamMapData, int coordinate, int startCoordinate, float upVision)
        {
            if (MapData[coordinate].IsBlocker) return true;
            if (forTeamMapData[coordinate].IsBlockVision > 0) return true;
            if (MapData[coordinate].Height - MapData[startCoordinate].Height > upVision) return true;

            return false;
        }

        private bool IsBush(int coordinate)
        {
            return MapData[coordinate].BushHeight > 0;
        }

        private bool IsSameBushes(int coordinate, int otherCooordinate)
        {
            return MapData[coordinate].BushHeight == MapData[otherCooordinate].BushHeight;
        }

        private bool IsDifferentBushes(int coordinate, int otherCooordinate)
        {
            return Math.Abs(MapData[coordinate].BushHeight - MapData[otherCooordinate].BushHeight) > BUSHES_COMPARE_DELTA;
        }

        /// <summary>
        /// Offset -3, row -4 and range 5 give 9 + 16 = 25 &lt;= 25, so the cell is in range.
        /// </summary>
        private bool CompareVisionRange(int dx, int dy, float visionRange)
        {
            dx = Mathf.Abs(dx);
            dy = Mathf.Abs(dy);
            return dx * dx + dy * dy <= visionRange * visionRange;
        }

        /// <summary>
        /// The byte cast drops the fraction: 100 toward 255 at t 0.1 gives 115.5, stored as 115.
        /// </summary>
        private byte ByteLerp(byte a, byte b, float t)
        {
            return (byte)(a + (b - a) * Mathf.Clamp01(t));
        }

        #endregion
#endregion
    }
}
