// Engine stand-in (UnityEngine): vectors, quaternion, colours, rect, bounds, Mathf.
using System;

namespace UnityEngine
{
  [Serializable]
  public struct Vector2
  {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public float sqrMagnitude => x * x + y * y;
    public float magnitude => (float)Math.Sqrt(sqrMagnitude);
    public static Vector2 MoveTowards(Vector2 c, Vector2 t, float d)
    {
      Vector2 v = t - c; float m = v.magnitude;
      return m <= d || m == 0 ? t : c + v / m * d;
    }
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override string ToString() => $"({x:F1}, {y:F1})";
  }

  [Serializable]
  public struct Vector3 : IEquatable<Vector3>
  {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => (float)Math.Sqrt(sqrMagnitude);
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) =>
      new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
    public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
    public static float Angle(Vector3 a, Vector3 b)
    {
      float d = (float)Math.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
      return d < 1e-15f ? 0 : (float)Math.Acos(Mathf.Clamp(Dot(a, b) / d, -1, 1)) * Mathf.Rad2Deg;
    }
    public static Vector3 MoveTowards(Vector3 c, Vector3 t, float d)
    {
      Vector3 v = t - c; float m = v.magnitude;
      return m <= d || m == 0 ? t : c + v / m * d;
    }
    /// <summary>Spherical interpolation of direction and magnitude.</summary>
    public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
    {
      t = Mathf.Clamp01(t);
      float ma = a.magnitude, mb = b.magnitude;
      if (ma < 1e-6f || mb < 1e-6f) return Lerp(a, b, t);
      float ang = Angle(a, b) * Mathf.Deg2Rad;
      if (ang < 1e-4f) return Lerp(a, b, t);
      Vector3 na = a / ma, nb = b / mb;
      if (Math.PI - ang < 1e-4f) return Lerp(a, b, t);
      float s = (float)Math.Sin(ang);
      Vector3 dir = na * ((float)Math.Sin((1 - t) * ang) / s) + nb * ((float)Math.Sin(t * ang) / s);
      return dir * Mathf.Lerp(ma, mb, t);
    }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public bool Equals(Vector3 o) => x == o.x && y == o.y && z == o.z;
    public override bool Equals(object o) => o is Vector3 v && Equals(v);
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
  }

  [Serializable]
  public struct Quaternion
  {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    /// <summary>Rotation by z, then x, then y degrees (Unity's order).</summary>
    public static Quaternion Euler(float ex, float ey, float ez)
    {
      return AngleAxis(ey, Vector3.up) * AngleAxis(ex, Vector3.right) * AngleAxis(ez, Vector3.forward);
    }
    public static Quaternion AngleAxis(float deg, Vector3 axis)
    {
      Vector3 n = axis.normalized; float h = deg * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
      return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
    }
    public static Quaternion Inverse(Quaternion q)
    {
      float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
      return n < 1e-12f ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }
    /// <summary>Rotation whose forward is fwd and whose up is as close to up as it can be.</summary>
    public static Quaternion LookRotation(Vector3 fwd, Vector3 up)
    {
      // A zero forward normalizes to zero here, so r and u are zero too and the last branch
      // returns (0, 0, 0.5, 0); Unity logs that the look rotation viewing vector is zero and
      // returns identity instead.
      Vector3 f = fwd.normalized, r = Vector3.Cross(up, f).normalized, u = Vector3.Cross(f, r);
      float tr = r.x + u.y + f.z, s;
      if (tr > 0) { s = (float)Math.Sqrt(tr + 1) * 2; return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4); }
      if (r.x > u.y && r.x > f.z) { s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2; return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
      if (u.y > f.z) { s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2; return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s); }
      s = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
      return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
    }
    public static Quaternion LookRotation(Vector3 fwd) => LookRotation(fwd, Vector3.up);
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
      Vector3 u = new Vector3(q.x, q.y, q.z);
      Vector3 t = Vector3.Cross(u, v) * 2;
      return v + t * q.w + Vector3.Cross(u, t);
    }
    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1}, {w:F1})";
  }

  [Serializable]
  public struct Color
  {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1) { }
    public static Color white => new Color(1, 1, 1, 1);
    public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return x + (y - x) * t; }
    public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
    public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
    public static Color operator *(Color x, float d) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
    /// <summary>
    /// This compares each channel exactly, while Unity compares the two colours as Vector4 values,
    /// so there colours that differ only by tiny rounding still count as equal.
    /// </summary>
    public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
    public static bool operator !=(Color x, Color y) => !(x == y);
    public override bool Equals(object o) => o is Color c && this == c;
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
  }

  [Serializable]
  public struct Color32
  {
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    public static implicit operator Color32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
    static byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);
    public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
  }

  [Serializable]
  public struct Rect
  {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
    public static bool operator !=(Rect a, Rect b) => !(a == b);
    public override bool Equals(object o) => o is Rect r && this == r;
    public override int GetHashCode() => HashCode.Combine(x, y, width, height);
    public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
  }

  [Serializable]
  public struct Bounds
  {
    [SerializeField] Vector3 m_Center, m_Extents;
    public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }
    public Vector3 center { get => m_Center; set => m_Center = value; }
    public Vector3 size { get => m_Extents * 2; set => m_Extents = value * 0.5f; }
    public Vector3 extents { get => m_Extents; set => m_Extents = value; }
    public Vector3 min { get => m_Center - m_Extents; set => SetMinMax(value, max); }
    public Vector3 max { get => m_Center + m_Extents; set => SetMinMax(min, value); }
    public void SetMinMax(Vector3 mn, Vector3 mx) { m_Extents = (mx - mn) * 0.5f; m_Center = mn + m_Extents; }
    public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
    public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
    public static bool operator ==(Bounds a, Bounds b) => a.center == b.center && a.extents == b.extents;
    public static bool operator !=(Bounds a, Bounds b) => !(a == b);
    public override bool Equals(object o) => o is Bounds b && this == b;
    public override int GetHashCode() => HashCode.Combine(m_Center, m_Extents);
    public override string ToString() => $"Center: {m_Center}, Extents: {m_Extents}";
  }

  public static class Mathf
  {
    public const float PI = (float)Math.PI;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static float Abs(float f) => Math.Abs(f);
    public static int Abs(int i) => Math.Abs(i);
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Min(params float[] v) => v.Length == 0 ? 0 : System.Linq.Enumerable.Min(v);
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
    public static float Clamp(float v, float a, float b) => v < a ? a : v > b ? b : v;
    public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
  }
}
