// Stand-in for the Pushwoosh push plugin's Android proxy (the Java class com.arellomobile.android.push.PushwooshProxy, which
// the game reaches through AndroidJavaClass): it keeps the local notifications scheduled until they are cleared, and logs each.
using System.Collections.Generic;
using UnityEngine;

namespace Pushwoosh
{
  /// <summary>The proxy's calls: instance, onResume, scheduleLocalNotification(message, seconds), clearLocalNotifications.</summary>
  public static class PushwooshProxy
  {
    public const string JavaClass = "com.arellomobile.android.push.PushwooshProxy";
    /// <summary>The local notifications scheduled and not cleared: message and delay in seconds.</summary>
    public static readonly List<KeyValuePair<string, int>> Scheduled = new List<KeyValuePair<string, int>>();

    static PushwooshProxy()
    {
      Engine.Resetting += Scheduled.Clear;
    }

    /// <summary>What a call on the proxy's class or its instance answers (onResume does nothing here).</summary>
    internal static object Answer(string method, object[] args)
    {
      switch (method)
      {
        case "instance":
          return new AndroidJavaObject(JavaClass);
        case "scheduleLocalNotification":
          Scheduled.Add(new KeyValuePair<string, int>((string)args[0], (int)args[1]));
          Debug.Log("Pushwoosh: local notification scheduled in " + args[1] + " s: " + args[0]);
          break;
        case "clearLocalNotifications":
          Debug.Log("Pushwoosh: " + Scheduled.Count + " local notification(s) cleared");
          Scheduled.Clear();
          break;
      }
      return null;
    }
  }
}
