// Engine stand-in (UnityEngine): Component and Behaviour (enabled with OnEnable/OnDisable).
namespace UnityEngine
{
  public class Component : Object
  {
    internal GameObject _go;

    public GameObject gameObject => _go;
    public Transform transform => _go?._transform;
    public override string name { get => _go?.name; set { if (_go != null) _go.name = value; } }
    public string tag { get => _go.tag; set => _go.tag = value; }

    public T GetComponent<T>() => _go == null ? default : _go.GetComponent<T>();
    public T GetComponentInChildren<T>() => _go == null ? default : _go.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();
    public T GetComponentInParent<T>() => _go == null ? default : _go.GetComponentInParent<T>();

    public void SendMessage(string methodName) => _go.SendMessage(methodName);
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
  }
}
