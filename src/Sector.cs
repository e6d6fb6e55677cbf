/*
 * Draws a flat circular sector, a pie slice, in the local XZ plane with a semi-transparent
 * material. Awake adds a MeshFilter and a MeshRenderer and creates the material. Draw(radius,
 * angle) then rebuilds the mesh as a fan of triangles around the local origin, centred on the
 * forward axis.
 */
using UnityEngine;

public class Sector : MonoBehaviour {

    private MeshFilter meshFilter;
    private MeshRenderer meshRenderer;
    private Material mat;
    
    Mesh mesh;
    private float _angle = 90f;
    private float _radius = 1f;
    private bool _init;
    
    void Awake()
    {
        if (!_init)
        {
            Init();
        }
    }

    public void Draw(float radius, float angle)
    {
        _radius = radius;
        _angle = angle;
        Draw();        
    }

    public Color color
    {
        get { return mat.color; }
        set { mat.color = value; }
    }

    private void Init()
    {
        meshFilter = gameObject.AddComponent<MeshFilter>();
        meshRenderer = gameObject.AddComponent<MeshRenderer>();
        mat = new Material(Shader.Find("Transparent/Diffuse"));
        // The default tint is cyan at one third opacity; the color property changes it later.
        mat.color = new Color(0f, 1f, 1f, 0.33f);
        meshRenderer.material = mat;

        mesh = meshFilter.mesh;

        if (mesh == null)
        {
            mesh = new Mesh();
            meshFilter.mesh = mesh;
        }            
    }

    void Draw()
    {
        mesh.Clear();
        int arcResolution = 41;
        Vector3[] vertices = new Vector3[arcResolution];
        Vector2[] uv = new Vector2[arcResolution];        
        int[] triangles = new int[arcResolution * 3];

        vertices[0] = Vector3.zero;
        uv[0] = new Vector2(0.5f, 0.5f);

        // The 41 vertices are the centre plus 40 arc points, so the angle is split into 39 steps.
        // For a 90-degree sector each step is about 2.31 degrees, running from -45 to +45.
        float step = _angle/(arcResolution - 2);
        for (int i=1; i < arcResolution; i++)
        {
            // Each arc point is the forward vector rotated around the up axis and scaled by the
            // radius, so the sector lies flat and opens along +Z.
            vertices[i] = Quaternion.AngleAxis(step * (i-1) - _angle/2f, Vector3.up) * Vector3.forward * _radius;
            
            float u = (vertices[i].x + 1) * 0.5f;
            float v = (vertices[i].x + 1) * 0.5f;
            uv[i] = new Vector2(u, v);
        }
        // 39 triangles fan from the centre to each consecutive pair of arc points. The array holds
        // 41 triples, and the last two stay all zero, which makes them degenerate.
        for (int i = 0; i + 2 < arcResolution; i++)
        {
            int triBase = i * 3;
            triangles[triBase] = 0;
            triangles[triBase + 1] = i + 1;
            triangles[triBase + 2] =  i + 2;            
        }

        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }
}
