using UnityEngine;

public partial class PlayerInputController
{
    /// <summary>
    /// Rotation of the camera around the vertical axis; joystick input is turned by it so that up
    /// on the stick moves away from the camera.
    /// </summary>
    private Quaternion screenMovementSpace;

    private Vector3 screenMovementForward;

    private Vector3 screenMovementRight;
}
