// Engine stand-in (UnityEngine): Debug — log to the console and to a buffer the player and tests read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

  public static class Debug
  {
    /// <summary>One logged message (stand-in).</summary>
    public sealed class Entry
    {
      public LogType Type;
      public string Message;
      public override string ToString() => $"[{Type}] {Message}";
    }

    static readonly List<Entry> _entries = new List<Entry>();
    /// <summary>A copy of the messages logged since the last Engine.Reset.</summary>
    public static Entry[] Messages { get { lock (_entries) return _entries.ToArray(); } }
    internal static void ResetState() { lock (_entries) _entries.Clear(); }

    /// <summary>Keeps the message and writes it to the console (warnings and errors to the error stream).</summary>
    static void Write(LogType t, object msg)
    {
      var en = new Entry { Type = t, Message = msg?.ToString() ?? "Null" };
      lock (_entries) _entries.Add(en);
      if (t == LogType.Log) Console.Out.WriteLine(en.Message);
      else Console.Error.WriteLine(en);
    }

    public static void Log(object message) => Write(LogType.Log, message);
    public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
    public static void LogWarning(object message) => Write(LogType.Warning, message);
    public static void LogError(object message) => Write(LogType.Error, message);
    public static void LogException(Exception exception) => Write(LogType.Exception, exception);
  }
}
