// Engine stand-in (UnityEngine): PlayerPrefs — kept in memory and in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{

  /// <summary>Key/value store; every change is written to persistentDataPath/PlayerPrefs.json.</summary>
  public static class PlayerPrefs
  {
    static readonly object _lock = new object();
    static Dictionary<string, object> _values;

    static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

    static Dictionary<string, object> Values
    {
      get
      {
        if (_values != null) return _values;
        _values = new Dictionary<string, object>();
        if (File.Exists(FilePath))
          foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
          {
            var v = (JObject)p.Value;
            string t = (string)v["t"];
            _values[p.Name] = t == "i" ? (int)v["v"] : (object)(string)v["v"];
          }
        return _values;
      }
    }

    /// <summary>Drops the memory copy; the next use reads the file again (Engine.Reset).</summary>
    internal static void Reload() { lock (_lock) _values = null; }

    static T Get<T>(string key, T def) { lock (_lock) return Values.TryGetValue(key, out var v) && v is T t ? t : def; }
    /// <summary>
    /// Every set rewrites the JSON file at once, while Unity keeps changes in memory and writes
    /// them on Save or when the application quits.
    /// </summary>
    static void Set(string key, object value) { lock (_lock) { Values[key] = value; Write(); } }

    static void Write()
    {
      var o = new JObject();
      foreach (var kv in Values)
        o[kv.Key] = new JObject { ["t"] = kv.Value is int ? "i" : "s", ["v"] = JToken.FromObject(kv.Value) };
      var tmp = FilePath + ".tmp";
      File.WriteAllText(tmp, o.ToString(Formatting.Indented));
      File.Move(tmp, FilePath, true);
    }

    public static int GetInt(string key) => Get(key, 0);
    public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
    public static string GetString(string key) => Get(key, "");
    public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
    public static void SetInt(string key, int value) => Set(key, value);
    public static void SetString(string key, string value) => Set(key, value ?? "");
    public static bool HasKey(string key) { lock (_lock) return Values.ContainsKey(key); }
    public static void DeleteKey(string key) { lock (_lock) if (Values.Remove(key)) Write(); }
    public static void Save() { lock (_lock) Write(); }
  }
}
