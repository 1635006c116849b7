// Engine stand-in (UnityEngine): Component and Behaviour (enabled with OnEnable/OnDisable).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Component : Object
  {
    internal GameObject _go;

    public GameObject gameObject => _go;
    public Transform transform => _go?._transform;
    public override string name { get => _go?.name; set { if (_go != null) _go.name = value; } }
    public string tag { get => _go.tag; set => _go.tag = value; }
    public bool CompareTag(string t) => _go.CompareTag(t);

    public Component GetComponent(Type type) => _go?.GetComponent(type);
    public T GetComponent<T>() => _go == null ? default : _go.GetComponent<T>();
    public Component GetComponent(string type) => _go?.GetComponent(type);
    public Component[] GetComponents(Type type) => _go.GetComponents(type);
    public T[] GetComponents<T>() => _go.GetComponents<T>();
    public void GetComponents<T>(List<T> results) => _go.GetComponents(results);
    public Component GetComponentInChildren(Type t, bool includeInactive = false) => _go?.GetComponentInChildren(t, includeInactive);
    public T GetComponentInChildren<T>() => _go == null ? default : _go.GetComponentInChildren<T>();
    public T GetComponentInChildren<T>(bool includeInactive) => _go == null ? default : _go.GetComponentInChildren<T>(includeInactive);
    public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => _go.GetComponentsInChildren(t, includeInactive);
    public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive) => _go.GetComponentsInChildren<T>(includeInactive);
    public Component GetComponentInParent(Type t) => _go?.GetComponentInParent(t);
    public T GetComponentInParent<T>() => _go == null ? default : _go.GetComponentInParent<T>();

    public void SendMessage(string methodName) => _go.SendMessage(methodName);
    public void SendMessage(string methodName, object value) => _go.SendMessage(methodName, value);
    public void SendMessage(string methodName, SendMessageOptions options) => _go.SendMessage(methodName, options);
    public void SendMessage(string methodName, object value, SendMessageOptions options) => _go.SendMessage(methodName, value, options);
    public void BroadcastMessage(string methodName) => _go.BroadcastMessage(methodName);
    public void BroadcastMessage(string methodName, object parameter) => _go.BroadcastMessage(methodName, parameter);
    public void BroadcastMessage(string methodName, SendMessageOptions options) => _go.BroadcastMessage(methodName, options);
    public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => _go.BroadcastMessage(methodName, parameter, options);
  }

  public class Behaviour : Component
  {
    internal bool _disabled;

    /// <summary>Setting it runs OnEnable/OnDisable on an active MonoBehaviour.</summary>
    public bool enabled
    {
      get => !_disabled;
      set
      {
        if (_disabled == !value) return;
        _disabled = !value;
        if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
      }
    }
    public bool isActiveAndEnabled => !_disabled && _go != null && _go.activeInHierarchy;
  }
}
