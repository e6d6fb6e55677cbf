/*
 * Edits a per-cell color grid in the Unity editor and draws it as gizmo cubes over the level.
 * Pixels holds one color per cell in row-major order: red for static blockers, green for level
 * height, blue for bushes, and red plus blue both high for the selected dynamic area. Each gizmo
 * draw takes the grid size from the sibling FogOfWarManager and draws each cell in the current
 * channel's colors. It also draws a brush square at RealtimePoint, and when Point lands on that
 * same cell the brush paints or clears the current channel. GetAreaCoordinates reads the
 * dynamic-area cells back as indices for a FogOfWarDynamicAreaConfig.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Shared.FogOfWar
{
    public partial class FogOfWarGridSettings : MonoBehaviour
    {
        /// <summary>
        /// Both positions are converted to cell indices on every draw, and painting happens only
        /// when they fall on the same cell.
        /// </summary>
        public Vector3 Point;
        public Vector3 RealtimePoint;
        private Vector3 drawOffcet;

        public static bool EditMode;

        private const float GridHeight = 1;
        

        [HideInInspector] public Color[] Pixels;
        /// <summary>
        /// New cells are black with half alpha, so every channel starts at zero.
        /// </summary>
        [HideInInspector] public readonly Color DefaultColor = new Color(0, 0, 0, 0.5f);
        /// <summary>
        /// The value painted into the green or blue channel, mapped to 0..1 by
        /// ColorIntensiveInternal; e.g. 128 becomes about 0.502.
        /// </summary>
        [HideInInspector] public byte ColorIntensive;
        [HideInInspector] public int Width;
        [HideInInspector] public int Height;

        public int BrushSize;
        public FogOfWarAreas CurrentOfWarArea;

        public bool ClearingMode;
        public bool ShowGrid;

        [HideInInspector]
        private FogOfWarDynamicAreaConfig currentArea;
        
        private float ColorIntensiveInternal => ColorIntensive / 255f;

        public FogOfWarDynamicAreaConfig CurrentArea
        {
            get => currentArea;
            set
            {
                // Setting a different config repaints the dynamic-area marks from it; this touches
                // every cell, so Pixels must already be allocated.
                if (currentArea != value)
                    CurentAreaChanged(value);

                currentArea = value;
            }
        }

        public FogOfWarManager fogOfWarManager => GetComponent<FogOfWarManager>();
        /// <summary>
        /// A 128 × 128 level needs exactly 16384 entries; any other length, such as a grid saved
        /// for another size, counts as no data.
        /// </summary>
        public bool HasGridData => Pixels != null && Pixels.Length == Width * Height;

        [UsedImplicitly]
        private void Reset()
        {
            // Resets the transform to identity, since the gizmos are drawn in this transform's
            // local space.
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        [UsedImplicitly]
        private void OnDrawGizmos()
        {
            if (!ShowGrid)
                return;

            BrushBlocker();

            // Width and Height are taken from the manager on every draw, so drawing is skipped
            // until Pixels has Width * Height entries.
            var scale = fogOfWarManager.FogScale;
            Width = fogOfWarManager.LevelWidth; 
            Height = fogOfWarManager.LevelHeight;
            if (!HasGridData)
                return;
            
            Gizmos.matrix = transform.localToWorldMatrix;

            var scaledOffset = fogOfWarManager.CalculateScaledOffset();
            // With scale 1 and a 128-wide level at the origin, Point.x -10 gives column 54; the
            // flat index is x plus z times Width.
            var posX = Mathf.FloorToInt((Point.x * scale) + scaledOffset.x);
            var posZ = Mathf.FloorToInt((Point.z * scale) + scaledOffset.z);
            var curretPosition = posX + posZ * Width;
            var realtimePosX = Mathf.FloorToInt((RealtimePoint.x * scale) + scaledOffset.x);
            var realtimePosZ = Mathf.FloorToInt((RealtimePoint.z * scale) + scaledOffset.z);
            var realtimePosition = realtimePosX + realtimePosZ * Width;
            var globalcounter = -1;
            var brushNotPaintX = 0;
            var brushNotPaintY = 0;

            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(RealtimePoint, 1);

            // Cell (j, i) is drawn at (j, i) / scale plus this offset; at the origin with scale 1
            // and a 128 grid the offset is (-64, 0, -64), which centers the grid.
            drawOffcet = transform.position - scaledOffset / scale;
            for (var i = 0; i < Height; i++)
            {
                // brushNotPaintX and brushNotPaintY hold the last row and column under the brush;
                // once the rows pass the brush, both reset to zero.
                if (i > brushNotPaintX)
                {
                    brushNotPaintY = 0;
                    brushNotPaintX = 0;
                }

                for (var j = 0; j < Width; j++)
                {
                    globalcounter++;

                    // The brush square starts at the RealtimePoint cell and extends BrushSize
                    // cells toward higher x and z.
                    if (globalcounter == realtimePosition)
                    {
                        DrawBrush(j, i);
                        brushNotPaintX = i + BrushSize - 1;
                        brushNotPaintY = j + BrushSize - 1;

                        if (globalcounter == curretPosition)
                            SetToBrushPixels(globalcounter);
                    }

                    // Cells under the brush are skipped so the brush cubes are not overdrawn; e.g.
                    // a size-3 brush at row 10, column 20 leaves rows 10–12, columns 20–22 to
                    // DrawBrush.
                    if (j > brushNotPaintY)
                    {
                        Gizmos.color = GetColor(CurrentOfWarArea, Pixels[globalcounter]);
                        Gizmos.DrawCube(new Vector3(j / scale, GridHeight, i / scale) + drawOffcet, Vector3.one / scale);
                    }
                    else if (j < brushNotPaintY - BrushSize + 1 && brushNotPaintY != 0)
                    {
                        Gizmos.color = GetColor(CurrentOfWarArea, Pixels[globalcounter]);
                        Gizmos.DrawCube(new Vector3(j / scale, GridHeight, i / scale) + drawOffcet, Vector3.one / scale);
                    }

                    Gizmos.color = Color.white;
                }
            }
        }

        public void ClearGridData()
        {
            // Reallocates Pixels at the manager's current level size, which drops all painted
            // data.
            Width = fogOfWarManager.LevelWidth;
            Height = fogOfWarManager.LevelHeight;
            Pixels = new Color[Width * Height];
            for (var i = 0; i < Pixels.Length; i++)
                Pixels[i] = DefaultColor;
        }

        public int[] GetAreaCoordinates()
        {
            var coordinates = new List<int>();
            for (var i = 0; i < Pixels.Length; i++)
                if (CurrentOfWarArea == FogOfWarAreas.DynamicAreas && Pixels[i].b > 0.5f && Pixels[i].r > 0.5f)
                    coordinates.Add(i);
            return coordinates.ToArray();
        }

        public void SaveFogGrid()
        {
        }

        private void BrushBlocker()
        {
            // Keeps the brush between 1 and Width cells.
            if (BrushSize > Width)
                BrushSize = Width;
            else if (BrushSize < 1)
                BrushSize = 1;
        }

        private void CurentAreaChanged(FogOfWarDynamicAreaConfig fogOfWarDynamic)
        {
            // Every cell's dynamic mark is cleared before the new config's cells are set;
            // SetToPixels ignores coordinates outside Pixels.
            for (var j = 0; j < Pixels.Length; j++)
                SetToPixels(j, FogOfWarAreas.DynamicAreas, false);
                
            if (fogOfWarDynamic == null)
                return;
            
            var coordinates = fogOfWarDynamic.GetCoordinates();
            if (coordinates == null)
                return;
            
            for (var i = 0; i < coordinates.Length; i++)
                SetToPixels(coordinates[i], FogOfWarAreas.DynamicAreas, true);
        }
        
        private void SetToPixels(int coordinate, FogOfWarAreas areaType, bool active)
        {
            if (coordinate >= Pixels.Length || coordinate < 0)
                return;

            var temp = active ? GetChannelColor(areaType, Pixels[coordinate]) : GetClearingChannel(areaType, Pixels[coordinate]);
            Pixels[coordinate] = temp;
        }

        private void SetToBrushPixels(int coordinate)
        {
            // Brush row i starts Width * i cells after the start index and covers BrushSize
            // consecutive indices.
            var coordinateX = coordinate;
            Gizmos.color = GetAreaColor(CurrentOfWarArea);

            for (var i = 0; i < BrushSize; i++)
            {
                coordinate = (coordinateX + Width * i);

                for (var j = 0; j < BrushSize; j++)
                {
                    if (coordinate < Pixels.Length && coordinate >= 0)
                    {
                        // ClearingMode removes the current channel instead of painting it.
                        var temp = ClearingMode ? GetClearingChannel(CurrentOfWarArea, Pixels[coordinate]) : GetChannelColor(CurrentOfWarArea, Pixels[coordinate]);
                        Pixels[coordinate] = temp;
                    }

                    coordinate++;
                }
            }
        }

        private void DrawBrush(int x, int z)
        {
            Gizmos.color = GetAreaColor(CurrentOfWarArea);

            var scale = fogOfWarManager.FogScale;
            for (var i = 0; i < BrushSize; i++)
            {
                for (var j = 0; j < BrushSize; j++)
                    Gizmos.DrawCube(new Vector3((x + i) / scale, GridHeight, (z + j) / scale) + drawOffcet,
                        Vector3.one / scale);
            }
        }

        /// <summary>
        /// Shows only the channel being edited, so the other channels stay hidden while painting;
        /// bushes use alpha 0.75 and the rest use 0.5.
        /// </summary>
        private Color GetColor(FogOfWarAreas area, Color inputColor)
        {
            switch (area)
            {
                case FogOfWarAreas.StaticBlockers:
                    return new Color(inputColor.r, 0, 0, 0.5f);
                case FogOfWarAreas.LevelHeight:
                    return new Color(0, inputColor.g, 0, 0.5f);
                case FogOfWarAreas.Bushes:
                    return new Color(0, 0, inputColor.b, 0.75f);
                case FogOfWarAreas.DynamicAreas:
                    return new Color(inputColor.r, 0, inputColor.b, 0.5f);
                default:
                    throw new System.Exception($"Type {area} not found");
            }
        }

        private Color GetAreaColor(FogOfWarAreas area)
        {
            switch (area)
            {
                case FogOfWarAreas.StaticBlockers:
                    return Color.red;
                case FogOfWarAreas.LevelHeight:
                    return new Color(0, ColorIntensiveInternal, 0, 1);
                case FogOfWarAreas.Bushes:
                    return new Color(0, 0, ColorIntensiveInternal, 1);
                case FogOfWarAreas.DynamicAreas:
                    return Color.magenta;
                default:
                    throw new System.Exception($"Type {area} not found");
            }
        }

        /// <summary>
        /// Sets one channel and keeps the others; DynamicAreas sets red and blue together, which is
        /// what GetAreaCoordinates looks for.
        /// </summary>
        private Color GetChannelColor(FogOfWarAreas area, Color inputColor)
        {
            switch (area)
            {
                case FogOfWarAreas.StaticBlockers:
                    return new Color(1, inputColor.g, inputColor.b, 0.5f);
                case FogOfWarAreas.LevelHeight:
                    return new Color(inputColor.r, ColorIntensiveInternal, inputColor.b, 0.5f);
                case FogOfWarAreas.Bushes:
                    return new Color(inputColor.r, inputColor.g, ColorIntensiveInternal, 0.75f);
                case FogOfWarAreas.DynamicAreas:
                    return new Color(1, inputColor.g, 1, 0.5f);
                default:
                    throw new System.Exception($"Type {area} not found");
            }
        }
        
        /// <summary>
        /// Zeroes one channel; DynamicAreas shares red and blue with the blocker and bush channels,
        /// so clearing it zeroes both of those.
        /// </summary>
        private Color GetClearingChannel(FogOfWarAreas area, Color inputColor)
        {
            switch (area)
            {
                case FogOfWarAreas.StaticBlockers:
                    return new Color(0, inputColor.g, inputColor.b, 0.5f);
                case FogOfWarAreas.LevelHeight:
                    return new Color(inputColor.r, 0, inputColor.b, 0.5f);
                case FogOfWarAreas.Bushes:
                    return new Color(inputColor.r, inputColor.g, 0, 0.75f);
                case FogOfWarAreas.DynamicAreas:
                    return new Color(0, inputColor.g, 0, 0.5f);
                default:
                    throw new System.Exception($"Type {area} not found");
            }
        }
    }
}
