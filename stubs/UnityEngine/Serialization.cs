// Engine stand-in (UnityEngine): Unity's serializer rules — field defaults and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
  /// <summary>Creates, defaults and clones objects the way Unity's serializer does.</summary>
  internal static class Cloner
  {
    static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>A new instance by its parameterless constructor, or uninitialised when it has none.</summary>
    internal static object Create(Type t)
    {
      if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
      {
        try { return Activator.CreateInstance(t, true); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
      }
      return RuntimeHelpers.GetUninitializedObject(t);
    }

    static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
    static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
    internal static bool IsObjectRef(Type t) => typeof(Object).IsAssignableFrom(t);

    /// <summary>Whether Unity serializes a field of this type.</summary>
    internal static bool Serializable(Type t)
    {
      if (t.IsPrimitive || t.IsEnum || t == typeof(string) || IsObjectRef(t)) return true;
      if (t.IsArray || IsList(t))
      {
        var e = Element(t);
        return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && Serializable(e);
      }
      if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t)) return false;
      return !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && t.IsDefined(typeof(SerializableAttribute), false);
    }
    static bool PlainClass(Type t) => !t.IsValueType && !t.IsArray && !IsList(t) && t != typeof(string) && !IsObjectRef(t);

    /// <summary>The fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized].</summary>
    internal static FieldInfo[] Fields(Type type)
    {
      lock (_fields)
      {
        if (_fields.TryGetValue(type, out var f)) return f;
        var l = new List<FieldInfo>();
        for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject)
             && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
          foreach (var fi in t.GetFields(Flags))
            if (!fi.IsInitOnly && !fi.IsDefined(typeof(NonSerializedAttribute), false) && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), true))
                && !fi.IsDefined(typeof(CompilerGeneratedAttribute), false) && Serializable(fi.FieldType))
              l.Add(fi);
        return _fields[type] = l.ToArray();
      }
    }

    /// <summary>Null strings become "", arrays and lists empty, serializable plain classes new instances.</summary>
    internal static void ApplyDefaults(object o, int depth = 0)
    {
      // Plain classes are followed only seven levels deep, here and in CopyValue, whereas Unity's
      // serializer goes to a depth of ten.
      if (o == null || depth > 7) return;
      foreach (var f in Fields(o.GetType()))
      {
        var t = f.FieldType;
        if (IsObjectRef(t) || t.IsPrimitive || t.IsEnum) continue;
        object v = f.GetValue(o);
        if (v == null)
        {
          if (t == typeof(string)) v = "";
          else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
          else if (IsList(t)) v = Activator.CreateInstance(t);
          else if (depth < 7) v = Create(t);
          else continue;
          f.SetValue(o, v);
        }
        if (PlainClass(t)) ApplyDefaults(v, depth + 1);
      }
    }

    /// <summary>Instantiate: a copy of the object's hierarchy; references into it point at the copy.</summary>
    internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
    {
      if (!Object.Alive(original)) throw new ArgumentException("Instantiate: the original is null or destroyed.");
      var srcGo = original as GameObject ?? (original as Component)?._go;
      if (srcGo == null)
      {
        // A ScriptableObject or other non-scene object gets every field without [NonSerialized]
        // copied, private unserialized ones included, and its collections copied only one level
        // deep, whereas Unity's Instantiate copies just its serialized fields.
        var copy = (Object)Create(original.GetType());
        var map0 = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
        CopyFields(original, copy, map0, true);
        copy.name = original.name + "(Clone)";
        if (copy is ScriptableObject) Engine.AddLoose(copy);
        return copy;
      }
      var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      var root = CloneTree(srcGo, map);
      root.name = srcGo.name + "(Clone)";
      foreach (var pair in map.ToArray())
        if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map, !(sc is MonoBehaviour));
      foreach (var v in map.Values) if (v is MonoBehaviour mb) ApplyDefaults(mb);
      var rt = root._transform;
      var st = srcGo._transform;
      if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
      else { rt.position = st.position; rt.rotation = st.rotation; rt._ls = st.lossyScale; }
      bool was = root.activeInHierarchy;
      root._active = srcGo._active;
      Engine.ActivationChanged(root, was);
      return map[original] as Object;
    }

    static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
    {
      var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
      go._active = false;
      map[src] = go;
      map[src._transform] = go._transform;
      var t = go._transform; var s = src._transform;
      t._lp = s._lp; t._lr = s._lr; t._ls = s._ls;
      foreach (var c in src._components)
      {
        if (c is Transform || c._destroyed) continue;
        var nc = (Component)Create(c.GetType());
        if (c is Behaviour b) ((Behaviour)nc)._disabled = b._disabled;
        go.Attach(nc);
        map[c] = nc;
      }
      foreach (var ch in s._children)
      {
        if (ch._destroyed) continue;
        var cg = CloneTree(ch._go, map);
        cg._active = ch._go._active;
        cg._transform._parent = t;
        t._children.Add(cg._transform);
      }
      return go;
    }

    /// <summary>Copies the serialized fields (for built-in engine types every field, collections copied), remapping references.</summary>
    static void CopyFields(object src, object dst, Dictionary<object, object> map, bool allFields)
    {
      IEnumerable<FieldInfo> fields = Fields(src.GetType());
      if (allFields)
      {
        var l = new List<FieldInfo>();
        for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
          l.AddRange(t.GetFields(Flags).Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false)));
        fields = l;
      }
      foreach (var f in fields) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0, allFields));
    }

    static object CopyValue(object v, Dictionary<object, object> map, int depth, bool shallow)
    {
      if (v == null) return null;
      if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
      var t = v.GetType();
      if (t.IsPrimitive || t.IsEnum || v is string) return v;
      if (shallow)
      {
        if (v is Array sa) return sa.Clone();
        var cc = v is ICollection ? t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsAssignableFrom(t)) : null;
        if (cc != null) return cc.Invoke(new[] { v });
        return v;
      }
      if (t.IsValueType) return v;
      if (depth > 7) return null;
      if (v is Array a)
      {
        var na = Array.CreateInstance(t.GetElementType(), a.Length);
        for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1, false), i);
        return na;
      }
      if (v is IList list && IsList(t))
      {
        var nl = (IList)Activator.CreateInstance(t);
        foreach (var e in list) nl.Add(CopyValue(e, map, depth + 1, false));
        return nl;
      }
      if (!Serializable(t)) return v;
      var copy = Create(t);
      foreach (var f in Fields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1, false));
      return copy;
    }
  }
}
