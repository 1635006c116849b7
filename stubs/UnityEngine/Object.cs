// Engine stand-in (UnityEngine): Object — Unity's null semantics, Destroy, Instantiate, FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  /// <summary>Base of engine objects. A destroyed object compares equal to null.</summary>
  public class Object
  {
    static int _nextId;
    int _id;
    internal bool _destroyed, _destroyQueued;
    string _name;

    public virtual string name { get => _name; set => _name = value; }
    /// <summary>
    /// The id is handed out on the first call, not when the object is made as in Unity, so ids
    /// follow the order in which they are first asked for.
    /// </summary>
    public int GetInstanceID() { if (_id == 0) _id = System.Threading.Interlocked.Increment(ref _nextId); return _id; }
    internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;

    public static bool operator ==(Object a, Object b)
    {
      bool an = ReferenceEquals(a, null), bn = ReferenceEquals(b, null);
      if (an && bn) return true;
      if (bn) return a._destroyed;
      if (an) return b._destroyed;
      return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => Alive(o);
    public override bool Equals(object o) => o is Object ob ? this == ob : o == null && _destroyed;
    public override int GetHashCode() => GetInstanceID();
    public override string ToString() => Alive(this) ? $"{name} ({GetType().FullName})" : "null";

    /// <summary>Destroys at the end of the frame (or after t seconds of game time).</summary>
    public static void Destroy(Object obj) => Destroy(obj, 0);
    public static void Destroy(Object obj, float t)
    {
      if (!Alive(obj)) return;
      if (t > 0) Engine.After(t, () => Engine.QueueDestroy(obj));
      else Engine.QueueDestroy(obj);
    }
    public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
    public static void DontDestroyOnLoad(Object target)
    {
      var go = target as GameObject ?? (target as Component)?.gameObject;
      if (go == null) return;
      if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad ignored: " + go.name + " is not a root object."); return; }
      go._dontDestroy = true;
    }

    public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, position, rotation);
    public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
      (T)Instantiate((Object)original, position, rotation);

    /// <summary>Objects of a type (base types and interfaces too) on active GameObjects of the scene.</summary>
    public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T), false).Cast<T>().ToArray();
    public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindAll(typeof(T), includeInactive).Cast<T>().ToArray();
    public static Object FindObjectOfType(Type type) => FindAll(type, false).FirstOrDefault();
    public static T FindObjectOfType<T>() where T : Object => (T)FindAll(typeof(T), false).FirstOrDefault();

    static IEnumerable<Object> FindAll(Type type, bool includeInactive)
    {
      foreach (var go in Engine.SceneObjects())
      {
        if (!Alive(go) || !(includeInactive || go.activeInHierarchy)) continue;
        if (type.IsInstanceOfType(go)) { yield return go; continue; }
        foreach (var c in go._components.ToArray())
          if (Alive(c) && type.IsInstanceOfType(c)) yield return c;
      }
      foreach (var o in Engine.LooseObjects())
        if (Alive(o) && type.IsInstanceOfType(o)) yield return o;
    }
  }
}
