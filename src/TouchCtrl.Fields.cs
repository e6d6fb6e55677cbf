using UnityEngine;

public partial class TouchCtrl
{
    /// <summary>
    /// World point that the last touch hit.
    /// </summary>
    private Vector3 lastTouchWorldPos;
}
