/*
 * Every frame, points the camera's look-at target at this object's position. Frames in which no
 * CameraVisualAspect instance exists are skipped.
 */
using Core.Shared.GameLogic.Aspects.Visual;
using UnityEngine;

public class TutorialCameraAnchor : MonoBehaviour {
    void Update()
    {
        if (CameraVisualAspect.Instance == null)
        {
            return;
        }
        CameraVisualAspect.Instance.SetLookAtWorldPosition(transform.position, false);
    }
}
