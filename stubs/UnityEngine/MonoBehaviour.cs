// Engine stand-in (UnityEngine): MonoBehaviour (coroutines, Invoke) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  /// <summary>Script base: receives Awake, OnEnable, Start, Update, ... found by reflection.</summary>
  public class MonoBehaviour : Behaviour
  {
    internal bool _awoken, _started, _onEnabled;
    internal List<Coroutine> _coroutines;

    public static void print(object message) => Debug.Log(message);

    /// <summary>Runs the routine's first step at once; refused (logged) when the object is inactive.</summary>
    public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
    public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
    public Coroutine StartCoroutine(string methodName, object value)
    {
      var m = Messages.Find(GetType(), methodName, value != null);
      if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
      var r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
      return r == null ? null : Coroutines.Start(this, r, methodName);
    }
    public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Kill(routine); }
    public void StopCoroutine(IEnumerator routine)
    {
      if (_coroutines != null) foreach (var c in _coroutines.ToArray()) if (c._routine == routine) Coroutines.Kill(c);
    }
    public void StopCoroutine(string methodName)
    {
      if (_coroutines != null) foreach (var c in _coroutines.ToArray()) if (c._method == methodName) Coroutines.Kill(c);
    }
    public void StopAllCoroutines() => Coroutines.StopAll(this);

    /// <summary>Calls the named method after time seconds of game time.</summary>
    public void Invoke(string methodName, float time) => Engine.AddTimer(this, methodName, time, 0);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddTimer(this, methodName, time, repeatRate);
    public void CancelInvoke() => Engine.CancelTimers(this, null);
    public void CancelInvoke(string methodName) => Engine.CancelTimers(this, methodName);
    public bool IsInvoking() => Engine.HasTimer(this, null);
    public bool IsInvoking(string methodName) => Engine.HasTimer(this, methodName);
  }

  /// <summary>Data asset; Resources.Load fills one from its JSON.</summary>
  public class ScriptableObject : Object
  {
    public static ScriptableObject CreateInstance(Type type)
    {
      var so = (ScriptableObject)Cloner.Create(type);
      so.name = "";
      Cloner.ApplyDefaults(so);
      Engine.AddLoose(so);
      Messages.Call(so, "Awake");
      Messages.Call(so, "OnEnable");
      return so;
    }
    public static ScriptableObject CreateInstance(string className) =>
      Engine.FindType(className, typeof(ScriptableObject)) is Type t ? CreateInstance(t) : null;
    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
  }
}
