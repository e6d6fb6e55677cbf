/*
 * Keeps a tutorial description over a point in the world by projecting that point through the main
 * camera each frame and adding a pixel offset.
 */
using UnityEngine;
using static Core.SharedSingletons;

public partial class UITutorialDescription : MonoBehaviour
{
    public Vector2 backSpriteAddSize;

    [System.Serializable]
    public enum Orientation
    {
        leftTop = 0, rightTop = 100
    }

    private bool trackWorldPos;
    private Transform targetTransform;
    private Orientation currentOrientation;
    private Vector3 pixelOffcet;
    private Vector3 _worldPos;

    public void SetOrientation(Orientation or)
    {
        if (currentOrientation == or)
            return;
        currentOrientation = or;
    }
    
    public void SetText(string text)
    {

    }

    public void SetPixelOffcet(Vector3 offcet)
    {
        // Applies the new offset at once rather than on the next frame.
        pixelOffcet = offcet;
        UpdatePos();
    }

    /// <summary>
    /// Turns on world-point tracking and moves the element at once.
    /// </summary>
    public void SetWorldPosition(Vector3 pos)
    {
        trackWorldPos = true;
        _worldPos = pos;
        UpdatePos();
    }


    public void TrackPlayer()
    {
        Debug.LogError("REMOVEDDD");
    }

    private void Update()
    {
        UpdatePos();
    }

    private void UpdatePos()
    {
        Vector3 worldPosition;
        // A target transform wins over a stored world point; with neither, the position is left
        // alone.
        if (targetTransform != null)
            worldPosition = targetTransform.position;
        else if (trackWorldPos)
            worldPosition = _worldPos;
        else
            return;

        var screenPos = Camera.main.WorldToScreenPoint(worldPosition);
        // Uses the screen point plus the pixel offset as the local position, so it lines up only
        // when the parent's origin matches screen space.
        transform.localPosition = screenPos + pixelOffcet;
    }
}
