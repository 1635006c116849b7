// Engine stand-in (UnityEngine): Random (seeded, deterministic after Engine.Reset), AnimationCurve, Keyframe.
using System;

namespace UnityEngine
{
  public static class Random
  {
    /// <summary>
    /// The seed is fixed at 0, so each run starts the same sequence, while Unity seeds its
    /// generator with a varying value at startup.
    /// </summary>
    static System.Random _rng = new System.Random(0);

    public static void InitState(int s) { _rng = new System.Random(s); }
    /// <summary>Float in [min, max], both ends included.</summary>
    public static float Range(float min, float max) => min + (float)_rng.NextDouble() * (max - min);
    /// <summary>Int in [min, max); min when max is not above min.</summary>
    public static int Range(int min, int max) => max <= min ? min : _rng.Next(min, max);
    public static float value => (float)_rng.NextDouble();
  }

  [Serializable]
  public struct Keyframe
  {
    public float time, value, inTangent, outTangent;
    public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
    public Keyframe(float time, float value, float inTangent, float outTangent)
    { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
  }

  /// <summary>Keys evaluated with Hermite interpolation by their tangents; clamped outside the keys.</summary>
  [Serializable]
  public class AnimationCurve
  {
    public Keyframe[] keys = new Keyframe[0];
    public AnimationCurve(params Keyframe[] keys) { this.keys = (Keyframe[])keys.Clone(); Sort(); }
    void Sort() => Array.Sort(keys, (a, b) => a.time.CompareTo(b.time));

    public float Evaluate(float t)
    {
      if (keys == null || keys.Length == 0) return 0;
      if (t <= keys[0].time) return keys[0].value;
      var last = keys[keys.Length - 1];
      if (t >= last.time) return last.value;
      for (int i = 0; i < keys.Length - 1; i++)
      {
        Keyframe a = keys[i], b = keys[i + 1];
        if (t > b.time) continue;
        float dt = b.time - a.time;
        if (dt <= 0) return b.value;
        if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
        float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
        return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
          + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
      }
      return last.value;
    }

    public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
    {
      float k = t1 == t0 ? 0 : (v1 - v0) / (t1 - t0);
      return new AnimationCurve(new Keyframe(t0, v0, 0, k), new Keyframe(t1, v1, k, 0));
    }
  }
}
