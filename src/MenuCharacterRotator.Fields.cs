using UnityEngine;

public partial class MenuCharacterRotator
{
    /// <summary>
    /// Mouse position of the previous drag step.
    /// </summary>
    private Vector3 _lastMousePos;
}
