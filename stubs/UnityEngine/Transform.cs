// Engine stand-in (UnityEngine): Transform — hierarchy, local and world position/rotation/scale.
using System.Collections.Generic;

namespace UnityEngine
{
  public class Transform : Component
  {
    internal Transform _parent;
    internal readonly List<Transform> _children = new List<Transform>();
    internal Vector3 _lp, _ls = Vector3.one;
    internal Quaternion _lr = Quaternion.identity;

    internal Transform() { }

    public Vector3 localPosition { get => _lp; set => _lp = value; }
    public Vector3 localScale { get => _ls; set => _ls = value; }

    public Vector3 position
    {
      get => _parent == null ? _lp : _parent.TransformPoint(_lp);
      set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
      get => _parent == null ? _lr : _parent.rotation * _lr;
      set => _lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    public Vector3 lossyScale => _parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls);

    public Vector3 TransformPoint(Vector3 p)
    {
      var v = _lr * Vector3.Scale(_ls, p) + _lp;
      return _parent == null ? v : _parent.TransformPoint(v);
    }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
      var v = _parent == null ? p : _parent.InverseTransformPoint(p);
      v = Quaternion.Inverse(_lr) * (v - _lp);
      return new Vector3(Div(v.x, _ls.x), Div(v.y, _ls.y), Div(v.z, _ls.z));
    }
    static float Div(float a, float b) => b == 0 ? 0 : a / b;
    public Vector3 TransformDirection(Vector3 d) => rotation * d;

    /// <summary>Moves by v in the object's own axes.</summary>
    public void Translate(Vector3 v) => position += TransformDirection(v);
    public void LookAt(Transform target) => LookAt(target.position);
    public void LookAt(Vector3 p) { var d = p - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d); }

    public Transform parent { get => _parent; set => SetParent(value, true); }
    public void SetParent(Transform p) => SetParent(p, true);
    /// <summary>Reparents; keeps the world position, rotation and scale when worldPositionStays.</summary>
    public void SetParent(Transform p, bool worldPositionStays)
    {
      if (p == this || p == _parent) return;
      for (var a = p; a != null; a = a._parent) if (a == this) return;
      Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
      bool was = _go.activeInHierarchy;
      _parent?._children.Remove(this);
      _parent = p;
      p?._children.Add(this);
      if (worldPositionStays)
      {
        position = wp; rotation = wr;
        var ps = p == null ? Vector3.one : p.lossyScale;
        _ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
      }
      Engine.ActivationChanged(_go, was);
    }
    public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
    public int childCount => _children.Count;
    /// <summary>
    /// A bad index throws ArgumentOutOfRangeException from the list, whereas Unity throws a
    /// UnityException saying the child is out of bounds.
    /// </summary>
    public Transform GetChild(int index) => _children[index];

    /// <summary>A child by name or path ("a/b"), inactive ones included.</summary>
    public Transform Find(string path)
    {
      var t = this;
      foreach (var part in path.Split('/'))
      {
        if (part == "") continue;
        if (part == "..") { t = t._parent; if (t == null) return null; continue; }
        t = t._children.Find(c => !c._destroyed && c._go.name == part);
        if (t == null) return null;
      }
      return t;
    }
  }
}
