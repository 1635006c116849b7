// Engine stand-in (UnityEngine): renderers, TextMesh, Mesh, Material, Font, Camera, colliders — plain holders.
using System;
using System.Linq;

namespace UnityEngine
{
  public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
  public enum TextAlignment { Left, Center, Right }

  /// <summary>
  /// Bounds: for an object with a TextMesh, a box that grows with the text (0 wide when empty);
  /// otherwise a unit box at the transform, scaled by it.
  /// </summary>
  public class Renderer : Component
  {
    [SerializeField] Material m_Material;
    [SerializeField] bool m_Disabled;
    public bool enabled { get => !m_Disabled; set => m_Disabled = !value; }
    public Material sharedMaterial { get => m_Material; set => m_Material = value; }
    /// <summary>This renderer's own material: a copy of the shared one made on first use, as Unity does.</summary>
    public Material material
    {
      get
      {
        if (!_own) { m_Material = m_Material == null ? new Material() : new Material(m_Material); _own = true; }
        return m_Material;
      }
      set { m_Material = value; _own = true; }
    }
    [NonSerialized] bool _own;
    public Bounds bounds
    {
      get
      {
        var tm = GetComponent<TextMesh>();
        if (tm != null) return tm.WorldBounds();
        var s = transform.lossyScale;
        return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
      }
    }
  }
  public class MeshRenderer : Renderer { }

  public class MeshFilter : Component
  {
    [SerializeField] Mesh m_Mesh;
    public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
    public Mesh mesh { get => m_Mesh ??= new Mesh(); set => m_Mesh = value; }
  }

  /// <summary>Mesh data; the array getters return copies, as Unity's do.</summary>
  public sealed class Mesh : Object
  {
    Vector3[] _v = new Vector3[0];
    Vector2[] _uv = new Vector2[0];
    Color[] _c = new Color[0];
    int[] _t = new int[0];
    public Mesh() { name = ""; }
    static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
    public Vector3[] vertices { get => Copy(_v); set => _v = Copy(value); }
    public Vector2[] uv { get => Copy(_uv); set => _uv = Copy(value); }
    public Color[] colors { get => Copy(_c); set => _c = Copy(value); }
    public int[] triangles { get => Copy(_t); set => _t = Copy(value); }
    public void RecalculateNormals() { }
  }

  /// <summary>Keeps the texture set on it.</summary>
  public class Material : Object
  {
    public Material() { name = ""; }
    public Material(Material source) { mainTexture = source.mainTexture; name = source.name; }
    public Texture mainTexture { get; set; }
  }

  public class Font : Object
  {
    public Material material { get; set; }
  }

  /// <summary>Text shown by the object's renderer (a MeshRenderer, added with it as in Unity); its bounds grow with the longest line and the line count.</summary>
  [RequireComponent(typeof(MeshRenderer))]
  public class TextMesh : Component
  {
    [SerializeField] string m_Text = "";
    [SerializeField] Font m_Font;
    [SerializeField] int m_FontSize;
    [SerializeField] float m_CharacterSize = 1, m_LineSpacing = 1;
    [SerializeField] TextAnchor m_Anchor;
    [SerializeField] TextAlignment m_Alignment;
    [SerializeField] Color m_Color = Color.white;
    public string text { get => m_Text; set => m_Text = value ?? ""; }
    public Font font { get => m_Font; set => m_Font = value; }
    public int fontSize { get => m_FontSize; set => m_FontSize = value; }
    public float characterSize { get => m_CharacterSize; set => m_CharacterSize = value; }
    public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }
    public TextAnchor anchor { get => m_Anchor; set => m_Anchor = value; }
    public TextAlignment alignment { get => m_Alignment; set => m_Alignment = value; }
    public Color color { get => m_Color; set => m_Color = value; }

    /// <summary>World box: 0.1 high per line and 0.06 wide per character (rich-text tags left out) at characterSize 1 (font size 13), placed by anchor.</summary>
    internal Bounds WorldBounds()
    {
      var t = transform;
      if (string.IsNullOrEmpty(m_Text)) return new Bounds(t.position, Vector3.zero);
      var lines = System.Text.RegularExpressions.Regex.Replace(m_Text, "<[^>]*>", "").Split('\n');
      float h = 0.1f * m_CharacterSize * (m_FontSize > 0 ? m_FontSize / 13f : 1f);
      var size = new Vector2(lines.Max(l => l.Length) * h * 0.6f, h * (1 + (lines.Length - 1) * m_LineSpacing));
      int a = (int)m_Anchor;
      var local = new Vector3(size.x * (0.5f - (a % 3) * 0.5f), size.y * ((a / 3) * 0.5f - 0.5f), 0);
      var s = t.lossyScale;
      return new Bounds(t.TransformPoint(local), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
    }
  }

  public class Texture : Object
  {
    protected int m_Width, m_Height;
    public virtual int width { get => m_Width; set => m_Width = value; }
    public virtual int height { get => m_Height; set => m_Height = value; }
  }

  /// <summary>An orthographic view of the screen (Screen.width x Screen.height pixels), centred on the camera.</summary>
  public class Camera : Behaviour
  {
    [SerializeField] float m_OrthographicSize = 5;
    public float aspect => Screen.height == 0 ? 1 : (float)Screen.width / Screen.height;
    public Vector3 ScreenToWorldPoint(Vector3 p) => transform.TransformPoint(new Vector3(
      (p.x / Screen.width * 2 - 1) * m_OrthographicSize * aspect / Scale.x, (p.y / Screen.height * 2 - 1) * m_OrthographicSize / Scale.y, p.z));
    Vector3 Scale { get { var s = transform.lossyScale; return new Vector3(s.x == 0 ? 1 : s.x, s.y == 0 ? 1 : s.y, 1); } }
  }

  public class Collider : Component
  {
    [SerializeField] bool m_Disabled;
    public bool enabled { get => !m_Disabled; set => m_Disabled = !value; }
  }
  public class BoxCollider : Collider
  {
    [SerializeField] Vector3 m_Center, m_Size = Vector3.one;
    public Vector3 center { get => m_Center; set => m_Center = value; }
    public Vector3 size { get => m_Size; set => m_Size = value; }
  }
}
