// Engine stand-in (UnityEngine): blank placeholder children for missing art (null serialized references).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  /// <summary>
  /// Stand-in only. In a Resources template and in the objects the player builds, a null serialized
  /// reference to a GameObject or a concrete Component type gets a new child named after the field,
  /// carrying that component; a null texture, audio clip, font, material or mesh gets a blank one. Abstract and interface types, arrays and lists stay as they are; a field
  /// typed as a component that its class requires ([RequireComponent]) points at the object's own one (as the
  /// prefab wires it); another field whose type is a component type of the object itself or one of its parents stays null.
  /// </summary>
  public static class Placeholders
  {
    const int MaxDepth = 6;
    static readonly HashSet<Type> Blank = new HashSet<Type> { typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(Font), typeof(Material), typeof(Mesh) };

    public static void Fill(GameObject root)
    {
      if (root) Fill(root, new HashSet<Type>(), 0, new HashSet<GameObject>());
    }

    static bool Required(Type owner, Type t)
    {
      foreach (RequireComponent r in owner.GetCustomAttributes(typeof(RequireComponent), true))
        foreach (var req in r.Types) if (req != null && t.IsAssignableFrom(req)) return true;
      return false;
    }

    static void Fill(GameObject go, HashSet<Type> ancestors, int depth, HashSet<GameObject> created)
    {
      var types = new HashSet<Type>(ancestors);
      foreach (var c in go._components) if (!(c is Transform)) types.Add(c.GetType());
      foreach (var c in go._components.ToArray())
      {
        if (c is Transform || c._destroyed) continue;
        foreach (var f in Cloner.Fields(c.GetType()))
        {
          var t = f.FieldType;
          if (Blank.Contains(t))
          {
            if (ReferenceEquals(f.GetValue(c), null)) f.SetValue(c, Resources.Blank(t, f.Name));
            continue;
          }
          bool isGo = t == typeof(GameObject);
          if (ReferenceEquals(f.GetValue(c), null) && Required(c.GetType(), t) && go.GetComponent(t) is Component own) { f.SetValue(c, own); continue; }
          if (!isGo && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || types.Contains(t))) continue;
          if (depth >= MaxDepth || !ReferenceEquals(f.GetValue(c), null)) continue;
          if (go._transform.root._go._asset) Engine._assetScope++;
          try
          {
            var child = new GameObject(f.Name);
            child._active = false;
            child._transform.SetParent(go._transform, false);
            created.Add(child);
            f.SetValue(c, isGo ? child : t == typeof(Transform) ? child._transform : child.AddComponent(t));
          }
          finally { if (go._transform.root._go._asset) Engine._assetScope--; }
        }
      }
      foreach (var ch in go._transform._children.ToArray())
      {
        Fill(ch._go, types, depth + 1, created);
        if (created.Contains(ch._go)) ch._go.SetActive(true);
      }
    }
  }
}
