// Engine stand-in (UnityEngine.SceneManagement): SceneManager and Scene; loads take effect at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
  public enum LoadSceneMode { Single = 0, Additive = 1 }

  public struct Scene
  {
    readonly string _name;
    internal Scene(string name) { _name = name; }
    public string name => _name;
    public int buildIndex => Engine.BuildIndex(_name);
    public string path => _name == null ? "" : "Assets/Scenes/" + _name + ".unity";
    public bool isLoaded => _name != null && _name == Engine._scene;
    public bool IsValid() => !string.IsNullOrEmpty(_name);
    public GameObject[] GetRootGameObjects()
    {
      var n = _name;
      return Engine.SceneObjects().Where(g => !g._destroyed && g._transform._parent == null && !g._dontDestroy && g._scene == n).ToArray();
    }
    public static bool operator ==(Scene a, Scene b) => a._name == b._name;
    public static bool operator !=(Scene a, Scene b) => a._name != b._name;
    public override bool Equals(object o) => o is Scene s && s == this;
    public override int GetHashCode() => _name?.GetHashCode() ?? 0;
  }

  /// <summary>
  /// A load takes effect at the end of the frame: roots not kept by DontDestroyOnLoad are destroyed, the
  /// active scene changes, sceneLoaded is raised (the player builds the scene's objects there), then
  /// OnLevelWasLoaded reaches every active script.
  /// </summary>
  public static class SceneManager
  {
    internal static string _pendingLoad;
    static readonly List<AsyncOperation> _ops = new List<AsyncOperation>();

    public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
    public static event UnityAction<Scene> sceneUnloaded;
    public static event UnityAction<Scene, Scene> activeSceneChanged;

    public static int sceneCountInBuildSettings => Engine._buildScenes.Length;
    public static Scene GetActiveScene() => new Scene(Engine._scene);
    public static Scene GetSceneByName(string name) => name == Engine._scene ? GetActiveScene() : default;

    public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
    public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
    public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Request(NameOf(sceneBuildIndex), sceneBuildIndex.ToString());
    public static void LoadScene(string sceneName, LoadSceneMode mode) => Request(sceneName, sceneName);
    public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Request(sceneName, sceneName) ? Op() : null;
    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) =>
      Request(NameOf(sceneBuildIndex), sceneBuildIndex.ToString()) ? Op() : null;

    static string NameOf(int i) => i >= 0 && i < Engine._buildScenes.Length ? Engine._buildScenes[i] : null;
    static AsyncOperation Op() { var op = new AsyncOperation(); _ops.Add(op); return op; }
    static bool Request(string name, string asked)
    {
      if (name == null || Engine.BuildIndex(name) < 0)
      {
        Debug.LogError($"Scene '{asked}' couldn't be loaded because it has not been added to the build settings.");
        return false;
      }
      _pendingLoad = name;
      return true;
    }

    internal static void ProcessPending()
    {
      if (_pendingLoad == null) return;
      var name = _pendingLoad;
      _pendingLoad = null;
      var old = GetActiveScene();
      foreach (var g in Engine.SceneObjects().ToArray())
        if (!g._destroyed && g._transform._parent == null && !g._dontDestroy) Engine.DestroyNow(g);
      Engine._scene = name;
      Engine._sinceLevel = 0;
      try { sceneUnloaded?.Invoke(old); } catch (Exception e) { Debug.LogException(e); }
      RaiseLoaded(true);
      try { activeSceneChanged?.Invoke(old, GetActiveScene()); } catch (Exception e) { Debug.LogException(e); }
      var ops = _ops.ToArray();
      _ops.Clear();
      foreach (var op in ops) op.Finish();
    }

    internal static void RaiseLoaded(bool levelMessage)
    {
      var scene = GetActiveScene();
      try { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
      if (levelMessage) Engine.Broadcast("OnLevelWasLoaded", scene.buildIndex);
    }

    internal static void ResetState() { _pendingLoad = null; _ops.Clear(); }
  }
}
