// Engine stand-in (UnityEngine): GameObject — components, activation, tags, SendMessage.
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
    /// <summary>
    /// Any string is accepted as a tag here, and null becomes Untagged; Unity throws for a tag that
    /// is not defined in the project.
    /// </summary>
    public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
    public int layer { get; set; }
    public bool activeSelf => _active;
    /// <summary>Active itself and all parents; never for a Resources template.</summary>
    public bool activeInHierarchy => _active && (_transform._parent == null ? !_asset && !_destroyed : _transform._parent._go.activeInHierarchy);
    internal bool ActiveIgnoringAsset => _active && (_transform._parent == null || _transform._parent._go.ActiveIgnoringAsset);

    /// <summary>OnEnable (with Awake on first activation) or OnDisable through the hierarchy.</summary>
    public void SetActive(bool value)
    {
      // On a destroyed object this returns without doing anything, and GetComponent below gives
      // null. Unity throws a MissingReferenceException when a destroyed GameObject is used.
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
    public Component[] GetComponents(Type type) => _destroyed ? new Component[0] : _components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();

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
    public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
      Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
    public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
    public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
    /// <summary>The component on this object or the nearest parent that has one (active objects only).</summary>
    public T GetComponentInParent<T>()
    {
      for (var t = _transform; t != null; t = t._parent)
        if (t._go.ActiveIgnoringAsset && t._go.GetComponent(typeof(T)) is Component c) return (T)(object)c;
      return default;
    }

    /// <summary>Calls the named method (private ones too) on every MonoBehaviour of this object.</summary>
    public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
    public void SendMessage(string methodName, object value, SendMessageOptions options)
    {
      bool got = false;
      foreach (var c in _components.ToArray())
        if (c is MonoBehaviour mb && !mb._destroyed) got |= Messages.Send(mb, methodName, value);
      if (!got && options == SendMessageOptions.RequireReceiver)
        Debug.LogError($"SendMessage: no script of {name} has a method {methodName}.");
    }

    public static GameObject FindGameObjectWithTag(string tag) => Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g._tag == tag);
  }
}
