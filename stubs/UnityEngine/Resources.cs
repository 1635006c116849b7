// Engine stand-in (UnityEngine): Resources, TextAsset, JsonUtility, AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
  public class TextAsset : Object
  {
    readonly byte[] _bytes;
    internal TextAsset(byte[] bytes) { _bytes = bytes; }
    public string text
    {
      get
      {
        int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
        return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
      }
    }
    public override string ToString() => text;
  }

  /// <summary>
  /// Loads from the output folder's Resources/: TextAssets (.json, .txt), ScriptableObjects filled
  /// from their JSON, and prefab templates: a registered factory, else a GameObject with the component
  /// that the path's last segment names (placeholders filled). Textures, clips, fonts are blank.
  /// </summary>
  public static class Resources
  {
    static readonly Dictionary<string, Func<GameObject>> _factories = new Dictionary<string, Func<GameObject>>();
    static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
    /// <summary>
    /// Only an extensionless file or one ending in .json or .txt is found here, while Unity also
    /// loads other text files, such as .bytes, .xml or .csv, as TextAssets.
    /// </summary>
    static readonly string[] _exts = { "", ".json", ".txt" };
    static readonly Type[] _blank = { typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(Font), typeof(Material), typeof(Mesh) };

    /// <summary>Folder of the data files (the output folder's Resources/ by default).</summary>
    static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

    /// <summary>Stand-in: a factory for a prefab path; it runs once, as an asset (no messages), then is cached.</summary>
    public static void RegisterPrefab(string path, Func<GameObject> build) { lock (_factories) _factories[Norm(path)] = build; }

    internal static void ClearCache()
    {
      foreach (var o in _cache.Values) if (o is GameObject g) Object.DestroyImmediate(g); else if (o != null) o._destroyed = true;
      _cache.Clear();
    }

    static string Norm(string p) => (p ?? "").Replace('\\', '/').Trim().Trim('/');

    static string FindFile(string path)
    {
      foreach (var e in _exts)
      {
        var f = Path.Combine(Folder, path + e);
        if (File.Exists(f)) return f;
      }
      return null;
    }

    public static Object Load(string path) => Load(path, typeof(Object));
    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    public static Object Load(string path, Type type)
    {
      path = Norm(path);
      var key = path + "|" + type.FullName;
      if (_cache.TryGetValue(key, out var hit) && Object.Alive(hit)) return hit;
      var r = LoadNew(path, type);
      if (r != null) _cache[key] = r;
      return r;
    }

    static Object LoadNew(string path, Type type)
    {
      var name = path.Substring(path.LastIndexOf('/') + 1);
      Func<GameObject> factory;
      lock (_factories) _factories.TryGetValue(path, out factory);
      bool wantsGo = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
      if (factory != null && wantsGo) return Pick(Template(path, factory), type);
      var file = FindFile(path);
      if (file != null)
      {
        var soType = typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract ? type
          : type.IsAssignableFrom(typeof(ScriptableObject)) && Engine.FindType(name, typeof(ScriptableObject)) is Type t && !t.IsAbstract ? t : null;
        if (soType != null)
        {
          var so = ScriptableObject.CreateInstance(soType);
          JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
          so.name = name;
          return so;
        }
        if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = name };
      }
      // Textures, clips, fonts, materials and meshes come back as blank objects even when no file
      // exists, whereas Unity returns null for a path with no asset.
      if (_blank.Contains(type)) return Blank(type, name);
      if (!wantsGo) return null;
      var comp = Engine.FindType(name, typeof(MonoBehaviour));
      if (comp == null || comp.IsAbstract) return null;
      // With no file or factory, a component type named by the last path segment still yields a
      // new GameObject carrying it, whereas Unity returns null when no prefab exists at the path.
      return Pick(Template(path, () => new GameObject(name, comp)), type);
    }

    static GameObject Template(string path, Func<GameObject> build)
    {
      var key = path + "|" + typeof(GameObject).FullName;
      if (_cache.TryGetValue(key, out var hit) && Object.Alive(hit)) return (GameObject)hit;
      var go = Engine.BuildAsset(build);
      if (go == null) return null;
      go._asset = true;
      Placeholders.Fill(go);
      _cache[key] = go;
      return go;
    }
    static Object Pick(GameObject go, Type type) => go == null ? null : typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;

    internal static Object Blank(Type type, string name)
    {
      var o = type == typeof(Texture) || type == typeof(Texture2D) ? new Texture2D(2, 2) : (Object)Cloner.Create(type);
      o.name = name;
      return o;
    }

    /// <summary>
    /// Unloads nothing and finishes at once, whereas Unity unloads assets that nothing references.
    /// </summary>
    public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
  }

  /// <summary>Unity's JSON: the serialized fields (public or [SerializeField]), handed on to Newtonsoft.Json.</summary>
  public static class JsonUtility
  {
    sealed class FieldsResolver : DefaultContractResolver
    {
      protected override List<MemberInfo> GetSerializableMembers(Type t) =>
        t.IsPrimitive || t == typeof(string) ? base.GetSerializableMembers(t)
          : Cloner.Fields(t).Where(f => !Cloner.IsObjectRef(f.FieldType)).Cast<MemberInfo>().ToList();
      protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
      {
        var p = base.CreateProperty(m, ms);
        p.Readable = p.Writable = true;
        return p;
      }
    }
    static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
    {
      ContractResolver = new FieldsResolver(),
      ObjectCreationHandling = ObjectCreationHandling.Replace,
      ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
      FloatParseHandling = FloatParseHandling.Double,
    };
    public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
    public static object FromJson(string json, Type type)
    {
      if (string.IsNullOrEmpty(json)) return null;
      if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("JsonUtility.FromJson: engine objects (" + type.Name + ") are not made from JSON.");
      var o = Cloner.Create(type);
      JsonConvert.PopulateObject(json, o, _settings);
      return o;
    }
    public static void FromJsonOverwrite(string json, object objectToOverwrite)
    {
      if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, _settings);
    }
  }

  /// <summary>Asset bundles: none can be loaded off a device.</summary>
  public class AssetBundle : Object
  {
    public AssetBundleRequest LoadAssetAsync(string name) { var r = new AssetBundleRequest(); r.Finish(); return r; }
    public void Unload(bool unloadAllLoadedObjects) => _destroyed = true;
  }
  public class AssetBundleRequest : AsyncOperation
  {
    /// <summary>
    /// Always null, whereas Unity's request gives the loaded asset.
    /// </summary>
    public Object asset => null;
  }
}
