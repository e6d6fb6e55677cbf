/*
 * Finds where the 2D segment from the player to the camera, taken in the x/z plane, crosses the
 * edges of a closed polygon, and returns the crossing nearest the camera. It also tests whether a
 * point lies inside a polygon by the even-odd crossing rule. Loop counters and all intermediate
 * math live in instance fields of a lazily created shared instance, so calls overwrite each
 * other's working state. GetLineIntersection hands its hit point back through the
 * intersectionVector field.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Polyline
{
	public partial class PolyLineLogic
	{
        /// <summary>
        /// Starts with six slots and grows on demand but never shrinks; entries past
        /// intersectionsCount keep values from earlier calls.
        /// </summary>
        [SerializeField]
        private List<Vector2> intersectionPoints;

        private bool isPolygonIntersects;

        #region REGION_SINGLETON

        /// <summary>
        /// Created on first access through Instance; the constructor is public, so separate
        /// instances are also possible.
        /// </summary>
        private static PolyLineLogic instance;

        #endregion

        #region REGION_COUNT_VARIABLES

        /// <summary>
        /// These counters are shared by FindLinesIntersections and IsPointInPolygon.
        /// </summary>
        private int i;

        private int j;

        private int iterator;

        #endregion

        #region REGION_ALGO_VARIABLES

        /// <summary>
        /// Written by GetLineIntersection and valid only when it has just returned true.
        /// </summary>
        private Vector2 intersectionVector;
        private Vector3 vectorTransactionResult;
        private int intersectionsCount;

        private int minIntersectionIndex;
        private float minIntersectionRange;
        private float newIntersectionRange;

        /// <summary>
        /// s02 is p0 minus p2, s10 is the player-to-camera segment, and s32 is the polygon edge.
        /// </summary>
        private float s02_x;
        private float s02_y;

        private float s10_x;
        private float s10_y;

        private float s32_x;
        private float s32_y;

        private float s_numer;
        private float t_numer;
        private float denom;
        private float t;

        //a cache that tells the end loops functions the
        //sign comparing with t (T_NUMERATOR + SOME INLINE VEC OPS) result
        private bool denomPositive;

        #endregion

        #region REGION_INIT_PART

        public PolyLineLogic()
		{
			intersectionPoints = new List<Vector2> { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
			vectorTransactionResult = Vector3.zero;
		}

        public static PolyLineLogic Instance
        {
            get { return instance ?? (instance = new PolyLineLogic()); }
        }

        #endregion

        //clockwise algo
        public Vector2 FindLinesIntersections(Vector3 playerPosition, Vector3 cameraPosition, Vector2[] polyPoints)
        {
            // Only the count is reset; old points stay in the list and are overwritten as new hits
            // arrive.
            intersectionsCount = 0;

            //for each i in the polygon points
            for (i = 0; i < polyPoints.Length - 1; i++)
            {
                //do intersection i -> i + 1
                if(GetLineIntersection(playerPosition.x, playerPosition.z, cameraPosition.x, cameraPosition.z,
                                       polyPoints[i].x, polyPoints[i].y, polyPoints[i + 1].x, polyPoints[i + 1].y))
                {
                    //if the intersections does not support index realloc its memory
                    if (intersectionPoints.Count <= intersectionsCount)
                    {
                        RaiseIntersectionsPointsStorage(intersectionsCount + 1);
                    }

                    //got an intersection, save it, and raise the index
                    intersectionPoints[intersectionsCount] = intersectionVector;
                    intersectionsCount += 1;
                }

            }

            // Tests the closing edge from the last point back to the first, so n points give n
            // edges.
            if (GetLineIntersection(playerPosition.x, playerPosition.z, cameraPosition.x, cameraPosition.z,
                                    polyPoints[polyPoints.Length - 1].x, polyPoints[polyPoints.Length - 1].y, polyPoints[0].x, polyPoints[0].y))
            {
                //if the intersections does not support index realloc its memory
                if (intersectionPoints.Count <= intersectionsCount)
                {
                    RaiseIntersectionsPointsStorage(intersectionsCount + 1);
                }

                //got an intersection, save it, and raise the index
                intersectionPoints[intersectionsCount] = intersectionVector;
                intersectionsCount += 1;
            }

            // With zero hits the search below scans nothing and returns slot 0 as it stands.
            if (intersectionsCount == 1)
            {
                return intersectionPoints[0];
            }

            minIntersectionIndex = 0;
            // Distances are measured from the camera's x/z point, and the strict comparison keeps
            // the earliest index on ties. Example: hits at (3,4) and (0,2) with the camera at
            // (0,0) give distances 5 and 2, so (0,2) is returned.
            minIntersectionRange = Vector2.Distance(new Vector2(cameraPosition.x, cameraPosition.z), intersectionPoints[0]);

            for (i = 0; i < intersectionsCount; i += 1)
            {
                newIntersectionRange = Vector2.Distance(new Vector2(cameraPosition.x, cameraPosition.z), intersectionPoints[i]);

                if (newIntersectionRange < minIntersectionRange)
                {
                    minIntersectionRange = newIntersectionRange;
                    minIntersectionIndex = i;
                }
            }

            return intersectionPoints[minIntersectionIndex];
        }

        #region REGION_HELPERS

        //Y + Z = TO FAKE VECTOR2
        public Vector3 GetIntersectionVector3(Vector2 defaultVector, float yPosition)
        {
            // Maps the 2D result back to 3D, putting its y into z and the given height into y.
            vectorTransactionResult.x = defaultVector.x;
            vectorTransactionResult.y = yPosition;
            vectorTransactionResult.z = defaultVector.y;

            return vectorTransactionResult;
        }

        private void RaiseIntersectionsPointsStorage(int value)
        {
            // Adds default vectors until Count reaches value; it does nothing if the list is
            // already that long.
            for (iterator = intersectionPoints.Count; iterator < value; iterator += 1)
            {
                intersectionPoints.Add(new Vector2());
            }
        }

        #endregion

        #region REGION_OTHER_ALGOS

        /// <summary>
        /// Parametric segment test on p0→p1 and p2→p3. A zero cross-product denominator means
        /// parallel or collinear lines, which count as no hit. Worked example: p0 (0,0), p1 (2,0),
        /// p2 (1,-1), p3 (1,1) give denom 4, s_numer 2 and t_numer 2, so t is 0.5 and the hit is
        /// (1,0).
        /// </summary>
        private bool GetLineIntersection(float point0X, float point0Y,
                                        float point1X, float point1Y,
                                        float point2X, float point2Y,
                                        float point3X, float point3Y)
        {
            s10_x = point1X - point0X;
            s10_y = point1Y - point0Y;

            s32_x = point3X - point2X;
            s32_y = point3Y - point2Y;

            denom = s10_x * s32_y - s32_x * s10_y;

            if (denom == 0f)
                return false;

            // The cached sign lets the range checks work for either orientation without dividing.
            denomPositive = denom > 0f;

            s02_x = point0X - point2X;
            s02_y = point0Y - point2Y;

            s_numer = s10_x * s02_y - s10_y * s02_x;

            // Both numerators must share denom's sign, which means both parameters are at least 0.
            if ((s_numer < 0f) == denomPositive)
                return false;

            t_numer = s32_x * s02_y - s32_y * s02_x;

            if ((t_numer < 0f) == denomPositive)
                return false;

            // A numerator beyond denom means a parameter past 1, so the crossing lies outside a
            // segment.
            if (((s_numer > denom) == denomPositive) || ((t_numer > denom) == denomPositive))
            {
                return false;
            }

            t = t_numer / denom;

            intersectionVector.x = point0X + (t * s10_x);
            intersectionVector.y = point0Y + (t * s10_y);

            return true;
		}

		#endregion

		public bool IsPointInPolygon(Vector2[] polygon, Vector2 point)
        {
            isPolygonIntersects = false;

            // j trails i by one and starts at the last vertex, which includes the closing edge; an
            // empty polygon returns false.
            for (i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                // The half-open straddle test makes one end lie strictly below point.y and the
                // other at or above it, so the divisor is never zero. Example: square
                // (0,0),(2,0),(2,2),(0,2) and point (1,1); only edge (0,2)-(0,0) crosses left of
                // x=1, giving one toggle and true.
                if ((((polygon[i].y < point.y) && (polygon[j].y >= point.y)) || ((polygon[j].y < point.y) && (polygon[i].y >= point.y))) &&
                    (polygon[i].x + (point.y - polygon[i].y) / (polygon[j].y - polygon[i].y) * (polygon[j].x - polygon[i].x) < point.x))
                {
                    isPolygonIntersects = !isPolygonIntersects;
                }
            }

            return isPolygonIntersects;
        }
    }
}
