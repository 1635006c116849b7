// Engine stand-in (UnityEngine): GameObject — components, activation, tags, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

  public sealed class GameObject : Object
  {
    internal readonly List<Component> _components = new List<Component>();
    internal readonly Transform _transform;
    internal bool _active = true, _asset, _dontDestroy;
    internal string _scene;
    string _tag = "Untagged";

    public GameObject() : this("New Game Object") { }
    public GameObject(string name, params Type[] components)
    {
      this.name = name;
      _transform = new Transform { _go = this };
      _components.Add(_transform);
      Engine.Register(this);
      foreach (var t in components) AddComponent(t);
    }

    public Transform transform => _transform;
    public GameObject gameObject => this;
    public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
    public int layer { get; set; }
    public bool activeSelf => _active;
    public bool active { get => activeInHierarchy; set => SetActive(value); }
    /// <summary>Active itself and all parents; never for a Resources template.</summary>
    public bool activeInHierarchy => _active && (_transform._parent == null ? !_asset && !_destroyed : _transform._parent._go.activeInHierarchy);
    internal bool ActiveIgnoringAsset => _active && (_transform._parent == null || _transform._parent._go.ActiveIgnoringAsset);
    public SceneManagement.Scene scene => new SceneManagement.Scene(_dontDestroy ? "DontDestroyOnLoad" : _scene);
    public bool CompareTag(string t) => _tag == t;

    /// <summary>OnEnable (with Awake on first activation) or OnDisable through the hierarchy.</summary>
    public void SetActive(bool value)
    {
      if (_active == value || _destroyed) return;
      bool was = activeInHierarchy;
      _active = value;
      Engine.ActivationChanged(this, was);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
      if (type == typeof(Transform)) return _transform;
      if (_destroyed) return null;
      foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
        foreach (var req in r.Types)
          if (req != null && req != type && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
      var c = (Component)Cloner.Create(type);
      Cloner.ApplyDefaults(c);
      Attach(c);
      if (c is MonoBehaviour mb && activeInHierarchy) Engine.Wake(mb);
      return c;
    }
    internal void Attach(Component c) { c._go = this; _components.Add(c); }

    public Component GetComponent(Type type)
    {
      if (_destroyed) return null;
      foreach (var c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
      return null;
    }
    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public Component GetComponent(string type) => _components.FirstOrDefault(c => !c._destroyed && Engine.TypeNamed(c.GetType(), type));
    public Component[] GetComponents(Type type) => _destroyed ? new Component[0] : _components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();
    public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
    public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

    IEnumerable<GameObject> Tree(bool inactive)
    {
      if (_destroyed || !(inactive || ActiveIgnoringAsset)) yield break;
      yield return this;
      foreach (var ch in _transform._children.ToArray())
        foreach (var g in ch._go.Tree(inactive)) yield return g;
    }
    public Component GetComponentInChildren(Type type, bool includeInactive = false) =>
      Tree(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
    public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
    public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
    public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
      Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
    public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
    public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
    public Component GetComponentInParent(Type type, bool includeInactive = false)
    {
      for (var t = _transform; t != null; t = t._parent)
        if (includeInactive || t._go.ActiveIgnoringAsset) { var c = t._go.GetComponent(type); if (c != null) return c; }
      return null;
    }
    public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
    public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

    /// <summary>Calls the named method (private ones too) on every MonoBehaviour of this object.</summary>
    public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
    public void SendMessage(string methodName, object value, SendMessageOptions options)
    {
      bool got = false;
      foreach (var c in _components.ToArray())
        if (c is MonoBehaviour mb && !mb._destroyed) got |= Messages.Send(mb, methodName, value);
      if (!got && options == SendMessageOptions.RequireReceiver)
        Debug.LogError($"SendMessage {methodName} has no receiver!");
    }
    public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
    public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
    public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
    public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
    {
      foreach (var g in Tree(false).ToArray()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>An active object by name, or by path ("Parent/Child", "/Root/Child").</summary>
    public static GameObject Find(string name)
    {
      if (name == null) return null;
      if (name.Contains("/"))
      {
        var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
        foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
        {
          var t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
          if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        return null;
      }
      return Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }
    public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    public static GameObject FindGameObjectWithTag(string tag) => Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g._tag == tag);
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects().Where(g => g.activeInHierarchy && g._tag == tag).ToArray();
  }
}
