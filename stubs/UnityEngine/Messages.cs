// Engine stand-in (UnityEngine): finds and calls script messages (Awake, Update, OnMouseDown...) by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
  /// <summary>Message lookup as Unity does it: private ones too, the most derived declaration wins.</summary>
  internal static class Messages
  {
    static readonly Dictionary<(Type, string, bool), MethodInfo> _cache = new Dictionary<(Type, string, bool), MethodInfo>();
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    static bool IsBase(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
      || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

    /// <summary>The most derived method of that name: without an argument one with no parameter; with one, one parameter preferred.</summary>
    internal static MethodInfo Find(Type type, string name, bool withArg)
    {
      var key = (type, name, withArg);
      lock (_cache)
        if (_cache.TryGetValue(key, out var hit)) return hit;
      MethodInfo found = null;
      for (var t = type; !IsBase(t) && found == null; t = t.BaseType)
        foreach (var m in t.GetMethods(Flags))
        {
          if (m.Name != name || m.IsGenericMethodDefinition) continue;
          int n = m.GetParameters().Length;
          if (n > 1 || (n == 1 && !withArg)) continue;
          if (found == null || (n == 1) == withArg) found = m;
        }
      lock (_cache) _cache[key] = found;
      return found;
    }

    /// <summary>Calls the message if the object has it; exceptions are logged. True when there was one.</summary>
    internal static bool Call(Object target, string name, object arg = null, bool hasArg = false)
    {
      var m = Find(target.GetType(), name, hasArg);
      if (m == null) return false;
      Invoke(target, m, arg);
      return true;
    }

    internal static bool Send(MonoBehaviour mb, string name, object arg) => Call(mb, name, arg, arg != null);

    internal static object Invoke(object target, MethodInfo m, object arg)
    {
      var ps = m.GetParameters();
      object[] args = null;
      if (ps.Length == 1)
      {
        var pt = ps[0].ParameterType;
        args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
      }
      try
      {
        var r = m.Invoke(target, args);
        if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
        return r;
      }
      catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
      catch (ArgumentException e) { Debug.LogException(e); }
      return null;
    }
  }
}
