using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A two-segment strip that stretches out along x. Delta grows it, while Clamp and MaxDelta cap how
/// far.
/// </summary>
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
    /// Deactivating keeps Alpha, and Delta is always reset to zero.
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
        // Six vertices, 160 units tall: start, middle and end columns, with the end column fully
        // transparent.
        this._meshSize = 40f;
        this._meshFilter = base.GetComponent<MeshFilter>();
        List<Vector3> list = new List<Vector3>();
        list.Add(new Vector3(0f, -80f));
        list.Add(new Vector3(0f, 80f));
        list.Add(new Vector3(this._meshSize / 2f, -80f));
        list.Add(new Vector3(this._meshSize / 2f, 80f));
        list.Add(new Vector3(this._meshSize, -80f));
        list.Add(new Vector3(this._meshSize, 80f));
        List<int> list2 = new List<int>();
        list2.Add(2);
        list2.Add(0);
        list2.Add(1);
        list2.Add(1);
        list2.Add(3);
        list2.Add(2);
        list2.Add(4);
        list2.Add(2);
        list2.Add(3);
        list2.Add(4);
        list2.Add(3);
        list2.Add(5);
        List<Vector2> list3 = new List<Vector2>();
        list3.Add(new Vector2(0f, 0f));
        list3.Add(new Vector2(0f, 1f));
        list3.Add(new Vector2(0.5f, 0f));
        list3.Add(new Vector2(0.5f, 1f));
        list3.Add(new Vector2(1f, 0f));
        list3.Add(new Vector2(1f, 1f));
        List<Color> list4 = new List<Color>();
        list4.Add(new Color(1f, 1f, 1f, 1f));
        list4.Add(new Color(1f, 1f, 1f, 1f));
        list4.Add(new Color(1f, 1f, 1f, 1f));
        list4.Add(new Color(1f, 1f, 1f, 1f));
        list4.Add(new Color(1f, 1f, 1f, 0f));
        list4.Add(new Color(1f, 1f, 1f, 0f));
        Mesh mesh = new Mesh();
        mesh.vertices = list.ToArray();
        mesh.triangles = list2.ToArray();
        mesh.colors = list4.ToArray();
        mesh.uv = list3.ToArray();
        this._meshFilter.mesh = mesh;
    }

    private void Update()
    {
        if (this._isAnimated)
        {
            // The Clamp limit is in vertex units (times 80) and the matching UV limit is halved.
            float num = (0.5f + this.Clamp) * 80f;
            float num2 = (0.5f + this.Clamp) / 2f;
            // The middle column leads the end column by 0.45. Each is capped by the Clamp limit
            // and by MaxDelta.
            float delta = (0.05f + this.Delta) * 80f;
            // The UV grows at a third of the Delta rate. For example, Delta 1 gives a middle UV of
            // 0.35 and a vertex x of 84.
            float num4 = (0.05f + this.Delta) / 3f;
            delta = Mathf.Min(new float[] { delta, num, (0.05f + this.MaxDelta) * 80f });
            num4 = Mathf.Min(new float[] { num4, num2, (0.05f + this.MaxDelta) / 3f });
            float num5 = (0.5f + this.Delta) * 80f;
            float num6 = (0.5f + this.Delta) / 3f;
            num5 = Mathf.Min(new float[] { num5, num, (0.5f + this.MaxDelta) * 80f });
            num6 = Mathf.Min(new float[] { num6, num2, (0.5f + this.MaxDelta) / 3f });
            Vector3[] vertices = this._meshFilter.mesh.vertices;
            vertices[2] = new Vector3(delta, -80f);
            vertices[3] = new Vector3(delta, 80f);
            vertices[4] = new Vector3(num5, -80f);
            vertices[5] = new Vector3(num5, 80f);
            Vector2[] uv = this._meshFilter.mesh.uv;
            uv[2] = new Vector2(num4, 0f);
            uv[3] = new Vector2(num4, 1f);
            uv[4] = new Vector2(num6, 0f);
            uv[5] = new Vector2(num6, 1f);
            Color[] colors = this._meshFilter.mesh.colors;
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = new Color(colors[i].r, colors[i].g, colors[i].b, this.Alpha);
                // The end column always stays fully transparent, so the line fades out at its tip.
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
