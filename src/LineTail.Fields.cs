using UnityEngine;

public partial class LineTail
{
    /// <summary>
    /// Positions of the tail's line points; the first follows the object, the rest trail it.
    /// </summary>
    private Vector3[] points;
}
