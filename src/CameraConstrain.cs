/*
 * Constrains a camera to a polygon on the ground plane, with polygon points stored as (x, z)
 * pairs. Awake stores the single instance and starts with the default polygon and the object's
 * position as centre. SetActivePolygon swaps in a named polygon and its centre. It also opens a
 * two-second window in which every point counts as inside, so the camera can settle. Callers test
 * positions with IsPointBelongPolygon and use GetPolygonIntersectionPoint to find where the line
 * from the centre to the camera crosses the polygon edge.
 */
using Core;
using Polyline;
using System.Linq;
using UnityEngine;

public partial class CameraConstrain : MonoBehaviour
{
    [SerializeField]
    private bool isNeedChangePosition;
    [SerializeField]
    private Vector2[] polyPoints;
    [SerializeField]
    private PolygonWithId[] polygons;

    private Vector2[] activePoints;

    private const float POLYGON_FREE_TIME = 2.0f;
    /// <summary>
    /// Starting at float.MinValue means no grace window is open before the first polygon change.
    /// </summary>
    private float lastPolygonChangedTime = float.MinValue;

    private static CameraConstrain instance;
    public static CameraConstrain Instance
    {
        get
        {
            return instance;
        }
    }

    private Vector2 currentPoint = Vector2.zero;

    private void Awake()
    {
        instance = this;

        activePoints = polyPoints;
        currentCenter = transform.position;
    }

    public void SetDefaultPolygon()
    {
        SetActivePolygon(null);
    }

    public void SetActivePolygon(string id)
    {
        // Opens the grace window that IsPointBelongPolygon honours until Time.time passes this
        // mark.
        lastPolygonChangedTime = Time.time + POLYGON_FREE_TIME;

        if (string.IsNullOrEmpty(id))
        {
            activePoints = polyPoints;
            currentCenter = transform.position;
        }
        else
        {
            // An unknown id falls back to the default polygon and the object's position, the same
            // as a null or empty id.
            var currentPolygon = polygons.FirstOrDefault(p => p.FieldId.Equals(id));
            if(currentPolygon != null)
            {
                activePoints = currentPolygon.Points;
                currentCenter = currentPolygon.Center;
            }
            else
            {
                activePoints = polyPoints;
                currentCenter = transform.position;
            }
        }
    }

    public void ChangePosition(Team team)
    {
        if(!isNeedChangePosition)
        {
            return;
        }
        // Team0 moves the camera by the offset and any other team moves it the opposite way.
        transform.localPosition += team == Team.Team0 ? positionOffset : -positionOffset;
    }
    
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        DrawPolygon(polyPoints);
        Gizmos.DrawSphere(currentCenter, 2.0f);
        Gizmos.color = Color.green;


        if(polygons != null)
        {
            foreach(var polygon in polygons)
            {
                if(polygon.Points != null)
                {
                    DrawPolygon(polygon.Points);
                }
            }
        }
        
    }
    
    private void DrawPolygon(Vector2[] pointsArray)
    {

        // Draws a closed outline at height 100, mapping each point's y to world z; empty arrays
        // draw nothing.
        if (pointsArray.Length > 0)
        {
            for (int i = 0; i < pointsArray.Length - 1; i++)
            {
                Gizmos.DrawLine(new Vector3(pointsArray[i].x, 100, pointsArray[i].y), new Vector3(pointsArray[i + 1].x, 100, pointsArray[i + 1].y));
                Gizmos.DrawSphere(new Vector3(pointsArray[i].x, 100, pointsArray[i].y), 1.0f);
            }

            Gizmos.DrawLine(new Vector3(pointsArray[pointsArray.Length - 1].x, 100, pointsArray[pointsArray.Length - 1].y), new Vector3(pointsArray[0].x, 100, pointsArray[0].y));
            Gizmos.DrawSphere(new Vector3(pointsArray[pointsArray.Length - 1].x, 100, pointsArray[pointsArray.Length - 1].y), 1.0f);
        }
    }

    public bool IsPointBelongPolygon(Vector3 pointPosition)
    {
        if(Time.time < lastPolygonChangedTime)
        {
            return true;
        }
        // The world z is copied into the 2D point's y to match how polygon points are stored.
        currentPoint.x = pointPosition.x;
        currentPoint.y = pointPosition.z;
        return PolyLineLogic.Instance.IsPointInPolygon(activePoints, currentPoint);
    }


    public Vector3 GetPolygonIntersectionPoint(Vector3 cameraPosition)
    {
        // The segment runs from the active centre to the camera across the active polygon's edges,
        // and the camera's height is passed along with the result.
        return PolyLineLogic.Instance.GetIntersectionVector3(PolyLineLogic.Instance.FindLinesIntersections(currentCenter, cameraPosition, activePoints), cameraPosition.y);
    }

    public void RotatePoints()
    {
        for(int i = 0; i < activePoints.Length; ++i)        
        {
            // Negates each point in place, mirroring the polygon through the origin. Because
            // arrays are references, this also changes polyPoints or the named polygon's Points
            // that activePoints refers to.
            activePoints[i] *= -1.0f;
        }
    }
}

[System.Serializable]
partial class PolygonWithId
{
    public string FieldId;
    public Vector2[] Points;
}
