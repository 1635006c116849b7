/*
 * Draws a growing, fading light beam from four procedural meshes: two wavy strips in opposite
 * phase, a main quad and a taller back quad. Start builds the UV rectangles, renderer list and
 * empty meshes, so it must run before Play, which starts one run. While playing, Update lengthens
 * the beam at Speed until it reaches Length, raises and then lowers alpha, and rebuilds every mesh
 * from the shared length, angle and colour. At the end of a run it resets; outside TestMode it
 * also stops and hides the renderers.
 */
using System;
using UnityEngine;

public class LightingEffect : MonoBehaviour
{
    public float Attenuation;
    public float AttenuationSize;
    private float dX;
    public MeshFilter LeftBeam;
    public MeshFilter RightBeam;
    public MeshFilter MainBeam;
    public MeshFilter Back;
    public MeshRenderer Rnderer;
    public float MaxAngle = 360f;
    public float Length = 100f;
    public float Witdh = 30f;
    public float Amp = 30f;
    public float Speed = 50f;
    private float _realLength;
    private float _realAngle;
    private float _factor;
    private Vector2 _offset;
    private Vector2 _end;
    private Vector2 _mainBeamOffset;
    private Vector2 _mainBeamEnd;
    private Vector2 _backBeamOffset;
    private Vector2 _backBeamEnd;
    private float[] _distrotion;
    private bool _isPlayed;
    private Renderer[] _renderers;
    private Color _currentColor;
    private Color _defaultColor;
    private float _colorSpeed;
    private float _addX;
    public bool TestMode;

    private void EnableRenderers(bool enabled)
    {
        for (int i = 0; i < this._renderers.Length; i++)
        {
            this._renderers[i].enabled = enabled;
        }
    }

    /// <summary>
    /// Returns the vertical sine offset of a strip point. The phase advances by _realAngle spread
    /// over the segments, and startAngle shifts it. The amplitude drops linearly with i times
    /// Attenuation and is clamped at zero. At i 0, a startAngle of 90 gives +Amp and 270 gives
    /// -Amp, so the two strips mirror each other.
    /// </summary>
    private float GetAmp(float i, int segments, float startAngle)
    {
        float anglePerSegment = this._realAngle / segments;
        float falloff = (segments - (i * this.Attenuation)) / segments;
        if (falloff < 0f)
        {
            falloff = 0f;
        }
        return (Mathf.Sin((0.017453292f * ((i * anglePerSegment) + startAngle))) * this.Amp) * falloff;
    }

    public void Play()
    {
        // A call during a run is ignored. Fresh meshes replace the ones the previous run used.
        if (!this._isPlayed)
        {
            this._isPlayed = true;
            this.LeftBeam.mesh = new Mesh();
            this.RightBeam.mesh = new Mesh();
            this.MainBeam.mesh = new Mesh();
            this.Back.mesh = new Mesh();
            this.EnableRenderers(true);
            this._currentColor = this._defaultColor;
        }
    }

    /// <summary>
    /// Fills each pair of entries with one shared random offset within a quarter of Amp either way,
    /// leaving the first pair unchanged.
    /// </summary>
    private void RandomizeDistrotion()
    {
        for (int i = 0; i < this._distrotion.Length; i += 2)
        {
            if (i != 0)
            {
                float randomOffset = UnityEngine.Random.Range((float) (-this.Amp / 4f), (float) (this.Amp / 4f));
                this._distrotion[i] = randomOffset;
                this._distrotion[i + 1] = randomOffset;
            }
        }
    }

    private void RefreshBackBeam(Mesh mesh)
    {
        // Same layout as the main quad but twice as tall, spanning -Amp to +Amp.
        float beamHeight = this.Amp * 2f;
        Color[] colors = new Color[] { this._currentColor, this._currentColor, new Color(1f, 1f, 1f, this._currentColor.a / 2f), new Color(1f, 1f, 1f, this._currentColor.a / 2f) };
        Vector3[] vertices = new Vector3[] { new Vector3(0f, -beamHeight / 2f, 0f), new Vector3(0f, beamHeight / 2f, 0f), new Vector3(this._realLength, -beamHeight / 2f, 0f), new Vector3(this._realLength, beamHeight / 2f, 0f) };
        Vector2[] uvs = new Vector2[] { this._backBeamOffset, new Vector2(this._backBeamOffset.x, this._backBeamEnd.y), new Vector2(this._backBeamEnd.x, this._backBeamOffset.y), this._backBeamEnd };
        int[] triangles = new int[] { 0, 1, 2, 3, 2, 1 };
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.colors = colors;
        mesh.RecalculateNormals();
    }

    private void RefreshBeam(Mesh mesh, bool right)
    {
        // The 64 vertices form 32 pairs: even indices make the lower edge and odd indices the
        // upper edge at the same x.
        Vector3[] vertices = new Vector3[0x40];
        Vector2[] uvs = new Vector2[vertices.Length];
        Color[] colors = new Color[0x40];
        int segments = vertices.Length - 2;
        int[] triangles = new int[((vertices.Length / 2) - 1) * 6];
        float startAngle = 90f;
        if (right)
        {
            startAngle = 270f;
        }
        for (int i = 0; i < vertices.Length; i++)
        {
            // Width tapers with the index. With AttenuationSize 1, the width at i 32 is half of
            // Witdh, and it clamps at zero past the end.
            float width = (this.Witdh * (vertices.Length - (i * this.AttenuationSize))) / ((float) vertices.Length);
            if (width < 0f)
            {
                width = 0f;
            }
            if ((i % 2) == 0)
            {
                // Pairs sit at x = i * dX. Since dX is a 64th of the length, the last pair reaches
                // 62/64 of _realLength.
                vertices[i] = new Vector3((i * this.dX) + this._addX, this.GetAmp(i + this._addX, segments, startAngle) - (width / 2f), 0f);
                // Every vertex on one edge shares a UV, so the texture changes only across the
                // strip, not along it.
                uvs[i] = new Vector2(this._offset.x, this._end.y);
            }
            else
            {
                vertices[i] = new Vector3(((i - 1) * this.dX) + this._addX, this.GetAmp((i - 1) + this._addX, segments, startAngle) + (width / 2f), 0f);
                uvs[i] = new Vector2(this._end.x, this._offset.y);
            }
            colors[i] = this._currentColor;
        }
        // Turns the strip into a triangle list. Triangle k uses vertices k to k+2, and its winding
        // flips on odd k so all 62 triangles face the same way.
        for (int j = 0; j < triangles.Length; j += 3)
        {
            int triangleIndex = j / 3;
            if ((j % 2) == 0)
            {
                triangles[j] = triangleIndex;
                triangles[j + 1] = triangleIndex + 1;
                triangles[j + 2] = triangleIndex + 2;
            }
            else
            {
                triangles[j] = triangleIndex + 2;
                triangles[j + 1] = triangleIndex + 1;
                triangles[j + 2] = triangleIndex;
            }
        }
        // Vertices are set before triangles because Unity rejects triangle indices beyond the
        // current vertex count, which would fail on a new, empty mesh.
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.RecalculateNormals();
        mesh.colors = colors;
    }

    private void RefreshMainBeam(Mesh mesh)
    {
        float amp = this.Amp;
        // The near end takes the current colour, and the far end is white at half that alpha.
        Color[] colors = new Color[] { this._currentColor, this._currentColor, new Color(1f, 1f, 1f, this._currentColor.a / 2f), new Color(1f, 1f, 1f, this._currentColor.a / 2f) };
        Vector3[] vertices = new Vector3[] { new Vector3(0f, -amp / 2f, 0f), new Vector3(0f, amp / 2f, 0f), new Vector3(this._realLength, -amp / 2f, 0f), new Vector3(this._realLength, amp / 2f, 0f) };
        Vector2[] uvs = new Vector2[] { this._mainBeamOffset, new Vector2(this._mainBeamOffset.x, this._mainBeamEnd.y), new Vector2(this._mainBeamEnd.x, this._mainBeamOffset.y), this._mainBeamEnd };
        int[] triangles = new int[] { 0, 1, 2, 3, 2, 1 };
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.colors = colors;
        mesh.RecalculateNormals();
    }

    private void Start()
    {
        // Scales the coordinates below by 1/512 to give UV rectangles for the strips, the main
        // quad and the back quad.
        this._factor = 0.001953125f;
        this._offset = (Vector2) ((new Vector2(61f, 252f)) * this._factor);
        this._end = this._offset + ((Vector2) ((new Vector2(37f, -37f)) * this._factor));
        this._mainBeamOffset = (Vector2) ((new Vector2(28f, 256f)) * this._factor);
        this._mainBeamEnd = this._mainBeamOffset + ((Vector2) ((new Vector2(35f, -40f)) * this._factor));
        this._backBeamOffset = (Vector2) ((new Vector2(0f, 906f)) * this._factor);
        this._backBeamEnd = this._backBeamOffset + ((Vector2) ((new Vector2(13f, -32f)) * this._factor));
        this._distrotion = new float[0x20];
        this.RandomizeDistrotion();
        this.dX = this._realLength / 64f;
        this.LeftBeam.mesh = new Mesh();
        this.RightBeam.mesh = new Mesh();
        this.MainBeam.mesh = new Mesh();
        this.Back.mesh = new Mesh();
        this._renderers = new Renderer[4];
        this._renderers[0] = this.LeftBeam.GetComponent<Renderer>();
        this._renderers[1] = this.RightBeam.GetComponent<Renderer>();
        this._renderers[2] = this.MainBeam.GetComponent<Renderer>();
        this._renderers[3] = this.Back.GetComponent<Renderer>();
        this._defaultColor = new Color(1f, 1f, 1f, 0f);
        this._colorSpeed = this.Speed / this.Length;
        this._currentColor = this._defaultColor;
        // TestMode starts playing at once and keeps replaying, since Update never clears _isPlayed
        // in that mode.
        if (!this.TestMode)
        {
            this.EnableRenderers(false);
        }
        else
        {
            this._isPlayed = true;
        }
    }

    private void Update()
    {
        if (this._isPlayed)
        {
            if (this._realLength < this.Length)
            {
                // The phase grows at twice the rate of the length, so the waves shift while the
                // beam extends.
                this._realLength += Time.deltaTime * this.Speed;
                this._realAngle += (Time.deltaTime * this.Speed) * 2f;
                // Alpha climbs at 3 times _colorSpeed for the first two thirds of the length and
                // drops at 5 times for the rest. Since _colorSpeed is Speed / Length, alpha ends
                // near 2 - 5/3 = 1/3 whatever Speed and Length are.
                if (this._realLength < ((this.Length * 2f) / 3f))
                {
                    this._currentColor = this._currentColor + ((Color) ((new Color(0f, 0f, 0f, Time.deltaTime)) * (3f * this._colorSpeed)));
                }
                else
                {
                    this._currentColor = this._currentColor - ((Color) ((new Color(0f, 0f, 0f, Time.deltaTime)) * (5f * this._colorSpeed)));
                }
            }
            else
            {
                this._realLength = 0f;
                this._realAngle = 0f;
                this.RandomizeDistrotion();
                this._currentColor = this._defaultColor;
                this._addX = 0f;
                if (!this.TestMode)
                {
                    this._isPlayed = false;
                    this.EnableRenderers(false);
                }
            }
            // Meshes are still rebuilt on the reset frame, at zero length.
            this.dX = this._realLength / 64f;
            this.RefreshBeam(this.LeftBeam.mesh, false);
            this.RefreshBeam(this.RightBeam.mesh, true);
            this.RefreshMainBeam(this.MainBeam.mesh);
            this.RefreshBackBeam(this.Back.mesh);
        }
    }
}
