/*
 * Draws a trailing line whose first vertex follows this object and whose later vertices ease
 * toward evenly spaced spots along its forward axis. One length value drives both the spacing and
 * the width: it grows while the particle system plays and shrinks to zero when it stops.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public partial class LineTail : MonoBehaviour
{
    protected LineRenderer lineRenderer;
    protected ParticleSystem particleSystem;

    public float startWidth;
    public float endWidth;

    public float speed = 5f;
    public float lenght = 5f;
    public int pointCount = 5;

    private float _currentLength;
   
    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        particleSystem = GetComponent<ParticleSystem>();

        points = new Vector3[pointCount];
        lineRenderer.SetVertexCount(pointCount);
        for (var i = 0; i < pointCount; i++)
        {
            // _currentLength is still zero here, so every point starts at the object's position.
            points[i] = transform.position + transform.forward * _currentLength * ((float)i / pointCount);
            lineRenderer.SetPosition(i, points[i]);
        }
        UpdateWidth();
    }

    void Update()
    {
        if (particleSystem.isPlaying && _currentLength != lenght || !particleSystem.isPlaying && _currentLength != 0)
        {
            UpdateWidth();
        }

        points[0] = transform.position;
        lineRenderer.SetPosition(0, points[0]);

        for (var i = 1; i < pointCount; i++)
        {
            // Dividing by i makes nearer points catch up faster: with pointCount 5, point 1 eases
            // at speed×5 per second and point 4 at speed×1.25.
            points[i] = Vector3.Lerp(points[i], transform.position + transform.forward * _currentLength * ((float)i / pointCount), Time.deltaTime * speed * pointCount / i);
            lineRenderer.SetPosition(i, points[i]);
        }
    }

    private void UpdateWidth()
    {
        // Length changes by four times lenght per second, so a full grow or shrink takes a quarter
        // second.
        _currentLength = Mathf.Clamp(_currentLength + (particleSystem.isPlaying ? 1 : -1) * lenght * Time.deltaTime * 4, 0, lenght);
        var width = _currentLength / lenght;
        lineRenderer.SetWidth(startWidth * width, endWidth * width);
    }
}
