using UnityEngine;

public partial class ObjectRotator
{
    /// <summary>
    /// Local Euler angles that the rotation is advanced from each frame.
    /// </summary>
    private Vector3 currentAngles;
}
