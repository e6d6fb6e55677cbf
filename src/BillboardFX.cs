/*
 * Each late frame, keeps this object a set distance from its parent on the line toward the main
 * camera, so it sits between the parent and the view.
 */
using UnityEngine;

public class BillboardFX : MonoBehaviour
{
    public float distance = 1f;

    private Camera _cam;

    private void Start()
    {
        _cam = Camera.main;
    }

    private void LateUpdate()
    {
        if (_cam == null)
        {
            return;
        }

        // Normalizing keeps the offset at distance however far away the camera is.
        transform.position = transform.parent.position + (_cam.transform.position - transform.parent.position).normalized * distance;
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        
        Gizmos.DrawLine(transform.position, transform.parent.position);
        
        Gizmos.color = Color.white;
    }
}
