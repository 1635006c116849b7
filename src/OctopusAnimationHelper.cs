/*
 * Idle bob animation for the octopus. While it is on, a phase timer cycles over 0 to 2π at 3
 * radians per second. The first eight mesh vertices move up from their starting positions by a
 * 0-to-1 sine times the morph factor, and the transform rises by another such sine times the
 * position factor. Play and Stop switch it on and off. ForceScale multiplies the snapshot taken by
 * PrepareForceScale, so the snapshot has to be taken first.
 */
using UnityEngine;

public class OctopusAnimationHelper : MonoBehaviour
{
    private const float _maxTimer = Mathf.PI * 2.0f;
    /// <summary>
    /// The mesh wave runs a quarter turn ahead of the position wave.
    /// </summary>
    private const float _morphDiff = Mathf.PI * 0.5f;
    private const float _bombDiff = Mathf.PI / 24.0f;

    [SerializeField]
    private bool _isAnimated;

    [SerializeField]
    private float _posFactor = 20.0f;

    [SerializeField]
    private float _morphFactor = 8.0f;
    [SerializeField]
    private float _bombFactor = 5.0f;

    private Transform _transform;
    private float _timer;

    private Vector2 _defaultDimensions;
    private Mesh _mesh;

    private Vector3[] _defaultVerts;
    private Vector3[] _prescaledVerts;

    private Vector3 _defaultPosition;

    void Start()
    {
        _transform = GetComponent<Transform>();
        // This is the shared mesh, so the vertex writes below change every renderer that uses the
        // same mesh asset.
        _mesh = GetComponent<MeshFilter>().sharedMesh;

        _defaultVerts = _mesh.vertices;
        _defaultPosition = _transform.localPosition;
    }

    public void Play()
    {
        _isAnimated = true;
    }


    public void Stop()
    {
        _isAnimated = false;
    }

    void Update()
    {
        if (_isAnimated)
        {

            if (_timer < _maxTimer)
            {
                _timer += Time.deltaTime * 3.0f;
            }
            else
            {
                _timer = 0.0f;
            }

            Vector3[] refreshedVerts = _mesh.vertices;

            float meshMorph = GetSinValue(_timer + _morphDiff) * _morphFactor;
            float posMorph = GetSinValue(_timer) * _posFactor;
            float bombMorph = GetSinValue(_timer + _bombDiff) * _bombFactor;

            // Only indices 0 to 7 are animated, so the mesh needs at least eight vertices. The
            // others keep their current positions.
            for (int i = 0; i < 8; i++)
            {
                refreshedVerts[i] = RefreshVertex(i, meshMorph);
            }

            _mesh.vertices = refreshedVerts;
            _transform.localPosition = _defaultPosition + new Vector3(0, posMorph, 0);
            
        }
    }

    private Vector3 RefreshVertex(int index, float meshMorph)
    {
        return _defaultVerts[index] + new Vector3(0, meshMorph, 0);
    }

    /// <summary>
    /// Maps sine from -1..1 to 0..1, so offsets are never negative. With the default position
    /// factor of 20, the transform rises between 0 and 20 units.
    /// </summary>
    float GetSinValue(float value)
    {
        return 0.5f + 0.5f * Mathf.Sin(value);
    }

    public void PrepareForceScale()
    {
        _prescaledVerts = _mesh.vertices;
    }

    public void ForceScale(float factor)
    {

        Vector3[] refreshedVerts = _mesh.vertices;

        // Scales about the mesh origin: a snapshot vertex (2, 4, 0) at factor 0.5 becomes (1, 2,
        // 0).
        for (int i = 0; i < _mesh.vertices.Length; i++)
        {
            refreshedVerts[i] = _prescaledVerts[i] * factor;
        }

        _mesh.vertices = refreshedVerts;
    }
}
