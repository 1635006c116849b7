// Engine stand-in (UnityEngine): AndroidJavaObject/Class — no Java device: calls do nothing and answer default values.
using System;

namespace UnityEngine
{

  /// <summary>Constructing works; Call/CallStatic/GetStatic answer default(T) (null for strings and objects).</summary>
  public class AndroidJavaObject : IDisposable
  {
    public AndroidJavaObject(string className, params object[] args) { }
    public void Call(string methodName, params object[] args) { }
    public T Call<T>(string methodName, params object[] args) => default;
    public T CallStatic<T>(string methodName, params object[] args) => default;
    public T GetStatic<T>(string fieldName) => default;
    public void Dispose() { }
  }

  public class AndroidJavaClass : AndroidJavaObject
  {
    public AndroidJavaClass(string className) : base(className) { }
  }
}
