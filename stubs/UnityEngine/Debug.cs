// Engine stand-in (UnityEngine): Debug — log to the console and to a buffer the player and tests read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

  public static class Debug
  {
    /// <summary>One logged message (stand-in).</summary>
    public sealed class Entry
    {
      public LogType Type;
      public string Message;
      public Exception Exception;
      public override string ToString() => $"[{Type}] {Message}";
    }

    static readonly List<Entry> _entries = new List<Entry>();
    /// <summary>Write each message to the console (default true).</summary>
    public static bool Echo = true;
    public static event Action<Entry> MessageLogged;
    /// <summary>A copy of the messages logged since the last Engine.Reset.</summary>
    public static Entry[] Messages { get { lock (_entries) return _entries.ToArray(); } }
    internal static void ResetState() { lock (_entries) _entries.Clear(); }

    static void Write(LogType t, object msg, Exception e = null)
    {
      var en = new Entry { Type = t, Message = msg?.ToString() ?? "Null", Exception = e };
      lock (_entries) _entries.Add(en);
      if (Echo)
      {
        var w = t == LogType.Log ? Console.Out : Console.Error;
        w.WriteLine(t == LogType.Log ? en.Message : en.ToString());
      }
      MessageLogged?.Invoke(en);
      Application.RaiseLog(en.Message, e?.StackTrace ?? "", t);
    }

    public static void Log(object message) => Write(LogType.Log, message);
    public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
    public static void LogWarning(object message) => Write(LogType.Warning, message);
    public static void LogError(object message) => Write(LogType.Error, message);
    public static void LogException(Exception exception) => Write(LogType.Exception, exception, exception);
    public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
    public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
    public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
  }
}
