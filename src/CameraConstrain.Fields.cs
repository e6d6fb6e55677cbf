using UnityEngine;

public partial class CameraConstrain
{
    /// <summary>
    /// Shift applied to the camera for Team0 (negated for Team1) when the position must change.
    /// </summary>
    [SerializeField]
    private Vector3 positionOffset;

    /// <summary>
    /// Point the clamping lines start from: the camera's start position, or the center of the
    /// active polygon.
    /// </summary>
    private Vector3 currentCenter;
}

partial class PolygonWithId
{
    /// <summary>
    /// Mean of the polygon's points on the ground plane (Vector2 y is world z).
    /// </summary>
    public Vector3 Center
    {
        get
        {
            Vector2 sum = Vector2.zero;
            foreach (Vector2 point in Points)
            {
                sum += point;
            }

            sum /= Points.Length;
            return new Vector3(sum.x, 0f, sum.y);
        }
    }
}
