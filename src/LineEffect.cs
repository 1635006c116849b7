/*
 * Animates a stretchable strip mesh. Start builds six vertices in three columns, 160 units tall,
 * with the last column transparent. Update moves the middle and end columns outward as Delta
 * grows, within limits set by Clamp and MaxDelta. Activate shows or hides the renderer and resets
 * Delta, and Alpha sets the opacity of every column but the transparent one.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineEffect : MonoBehaviour
{
    private MeshFilter _meshFilter;
    private float _meshSize;
    private bool _isAnimated;
    [Range(0f, 8f)]
    public float Delta = 0.5f;
    [Range(0f, 8f)]
    public float Clamp = 0.5f;
    public float MaxDelta = 0.5f;
    public float Alpha = 1f;

    /// <summary>
    /// Disabling leaves Alpha as it is, while enabling restores full opacity.
    /// </summary>
    public void Activate(bool isEnabled)
    {
        base.GetComponent<Renderer>().enabled = isEnabled;
        this._isAnimated = isEnabled;
        this.Delta = 0f;
        if (isEnabled)
        {
            this.Alpha = 1f;
        }
    }

    private void Start()
    {
        this._meshSize = 40f;
        this._meshFilter = base.GetComponent<MeshFilter>();
        List<Vector3> vertexList = new List<Vector3>();
        vertexList.Add(new Vector3(0f, -80f));
        vertexList.Add(new Vector3(0f, 80f));
        vertexList.Add(new Vector3(this._meshSize / 2f, -80f));
        vertexList.Add(new Vector3(this._meshSize / 2f, 80f));
        vertexList.Add(new Vector3(this._meshSize, -80f));
        vertexList.Add(new Vector3(this._meshSize, 80f));
        // Two quads, each split into two triangles, join the three columns.
        List<int> triangleList = new List<int>();
        triangleList.Add(2);
        triangleList.Add(0);
        triangleList.Add(1);
        triangleList.Add(1);
        triangleList.Add(3);
        triangleList.Add(2);
        triangleList.Add(4);
        triangleList.Add(2);
        triangleList.Add(3);
        triangleList.Add(4);
        triangleList.Add(3);
        triangleList.Add(5);
        List<Vector2> uvList = new List<Vector2>();
        uvList.Add(new Vector2(0f, 0f));
        uvList.Add(new Vector2(0f, 1f));
        uvList.Add(new Vector2(0.5f, 0f));
        uvList.Add(new Vector2(0.5f, 1f));
        uvList.Add(new Vector2(1f, 0f));
        uvList.Add(new Vector2(1f, 1f));
        List<Color> colorList = new List<Color>();
        colorList.Add(new Color(1f, 1f, 1f, 1f));
        colorList.Add(new Color(1f, 1f, 1f, 1f));
        colorList.Add(new Color(1f, 1f, 1f, 1f));
        colorList.Add(new Color(1f, 1f, 1f, 1f));
        // The far column starts transparent, so the strip fades toward its end.
        colorList.Add(new Color(1f, 1f, 1f, 0f));
        colorList.Add(new Color(1f, 1f, 1f, 0f));
        Mesh mesh = new Mesh();
        mesh.vertices = vertexList.ToArray();
        mesh.triangles = triangleList.ToArray();
        mesh.colors = colorList.ToArray();
        mesh.uv = uvList.ToArray();
        this._meshFilter.mesh = mesh;
    }

    private void Update()
    {
        if (this._isAnimated)
        {
            // (0.5 + Clamp) * 80 caps how far both moving columns may reach, and MaxDelta adds a
            // second cap. With Delta 1, Clamp 2 and MaxDelta 8, the middle column sits at 84 and
            // the end at 120. A Clamp of 0.5 would pull both back to 80.
            float vertexLimit = (0.5f + this.Clamp) * 80f;
            float uvLimit = (0.5f + this.Clamp) / 2f;
            float delta = (0.05f + this.Delta) * 80f;
            // UV u follows the same formulas divided by 3, so the example gives 0.35 and 0.5,
            // capped by (0.5 + Clamp) / 2.
            float middleUv = (0.05f + this.Delta) / 3f;
            delta = Mathf.Min(new float[] { delta, vertexLimit, (0.05f + this.MaxDelta) * 80f });
            middleUv = Mathf.Min(new float[] { middleUv, uvLimit, (0.05f + this.MaxDelta) / 3f });
            float endX = (0.5f + this.Delta) * 80f;
            float endUv = (0.5f + this.Delta) / 3f;
            endX = Mathf.Min(new float[] { endX, vertexLimit, (0.5f + this.MaxDelta) * 80f });
            endUv = Mathf.Min(new float[] { endUv, uvLimit, (0.5f + this.MaxDelta) / 3f });
            // Mesh array getters return copies, so the edited arrays are assigned back at the end.
            Vector3[] vertices = this._meshFilter.mesh.vertices;
            vertices[2] = new Vector3(delta, -80f);
            vertices[3] = new Vector3(delta, 80f);
            vertices[4] = new Vector3(endX, -80f);
            vertices[5] = new Vector3(endX, 80f);
            Vector2[] uv = this._meshFilter.mesh.uv;
            uv[2] = new Vector2(middleUv, 0f);
            uv[3] = new Vector2(middleUv, 1f);
            uv[4] = new Vector2(endUv, 0f);
            uv[5] = new Vector2(endUv, 1f);
            Color[] colors = this._meshFilter.mesh.colors;
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = new Color(colors[i].r, colors[i].g, colors[i].b, this.Alpha);
                // The end column is forced back to transparent after Alpha is applied, which keeps
                // the fade-out.
                if ((i == 4) || (i == 5))
                {
                    colors[i] = new Color(1f, 1f, 1f, 0f);
                }
            }
            this._meshFilter.mesh.vertices = vertices;
            this._meshFilter.mesh.uv = uv;
            this._meshFilter.mesh.colors = colors;
        }
    }
}
