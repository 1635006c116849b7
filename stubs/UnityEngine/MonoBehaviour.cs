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

    /// <summary>Runs the routine's first step at once; refused (logged) when the object is inactive.</summary>
    public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
    public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Kill(routine); }
    public void StopAllCoroutines() => Coroutines.StopAll(this);

    /// <summary>Calls the named method after time seconds of game time.</summary>
    public void Invoke(string methodName, float time) => Engine.AddTimer(this, methodName, time, 0);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddTimer(this, methodName, time, repeatRate);
    public void CancelInvoke() => Engine.CancelTimers(this);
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
  }
}
