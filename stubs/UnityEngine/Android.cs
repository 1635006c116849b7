// Engine stand-in (UnityEngine): AndroidJavaObject/Class — no Java device: calls do nothing and answer default values.
using System;

namespace UnityEngine
{

  /// <summary>Constructing works; Call/Get answer default(T) (null for strings and objects).</summary>
  public class AndroidJavaObject : IDisposable
  {
    public string ClassName { get; }
    public AndroidJavaObject(string className, params object[] args) { ClassName = className; }
    public void Call(string methodName, params object[] args) { }
    public T Call<T>(string methodName, params object[] args) => default;
    public void CallStatic(string methodName, params object[] args) { }
    public T CallStatic<T>(string methodName, params object[] args) => default;
    public T Get<T>(string fieldName) => default;
    public void Set<T>(string fieldName, T val) { }
    public T GetStatic<T>(string fieldName) => default;
    public void Dispose() { }
  }

  public class AndroidJavaClass : AndroidJavaObject
  {
    public AndroidJavaClass(string className) : base(className) { }
  }
}
