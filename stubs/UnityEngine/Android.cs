// Engine stand-in (UnityEngine): AndroidJavaObject/Class — no Java device: the few Java classes that the game's callers
// read answer as a plain device does (see Classes); every other call does nothing and answers default values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

  /// <summary>Constructing works; Call/CallStatic/GetStatic answer what the class's entry in Classes gives, else default(T) (null for strings and objects).</summary>
  public class AndroidJavaObject : IDisposable
  {
    /// <summary>The Java classes that answer, by name: what a call (method or static field, arguments) gives. The activity
    /// hands out a package manager, which has no launch intent (no other app is installed); the id bridge answers the
    /// device's Android id; the push plugin's proxy is the Pushwoosh stand-in.</summary>
    static readonly Dictionary<string, Func<string, object[], object>> Classes = new Dictionary<string, Func<string, object[], object>>
    {
      ["com.unity3d.player.UnityPlayer"] = (name, args) => name == "currentActivity" ? new AndroidJavaObject("android.app.Activity") : null,
      ["android.app.Activity"] = (name, args) => name == "getPackageManager" ? new AndroidJavaObject("android.content.pm.PackageManager") : null,
      ["com.brileren.plugins.UnityIdBridge"] = (name, args) => name == "GetAndroidID" ? SystemInfo.deviceUniqueIdentifier.Substring(0, 16) : null,
      [Pushwoosh.PushwooshProxy.JavaClass] = Pushwoosh.PushwooshProxy.Answer,
    };
    readonly Func<string, object[], object> _answer;

    public AndroidJavaObject(string className, params object[] args) { Classes.TryGetValue(className, out _answer); }
    object Answer(string name, object[] args) => _answer?.Invoke(name, args);
    public void Call(string methodName, params object[] args) => Answer(methodName, args);
    public T Call<T>(string methodName, params object[] args) => Answer(methodName, args) is T t ? t : default;
    public T CallStatic<T>(string methodName, params object[] args) => Answer(methodName, args) is T t ? t : default;
    public T GetStatic<T>(string fieldName) => Answer(fieldName, null) is T t ? t : default;
    public void Dispose() { }
  }

  public class AndroidJavaClass : AndroidJavaObject
  {
    public AndroidJavaClass(string className) : base(className) { }
  }
}
