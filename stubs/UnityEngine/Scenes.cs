// Engine stand-in (UnityEngine.SceneManagement): SceneManager and Scene; loads take effect at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
  public enum LoadSceneMode { Single = 0 }

  public struct Scene
  {
    readonly string _name;
    internal Scene(string name) { _name = name; }
    public string name => _name;
    public int buildIndex => Engine.BuildIndex(_name);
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

    public static Scene GetActiveScene() => new Scene(Engine._scene);

    public static void LoadScene(string sceneName) => Request(sceneName, sceneName);
    public static void LoadScene(int sceneBuildIndex) => Request(NameOf(sceneBuildIndex), sceneBuildIndex.ToString());
    public static AsyncOperation LoadSceneAsync(string sceneName) => Request(sceneName, sceneName) ? Op() : null;

    static string NameOf(int i) => i >= 0 && i < Engine._buildScenes.Length ? Engine._buildScenes[i] : null;
    static AsyncOperation Op() { var op = new AsyncOperation(); _ops.Add(op); return op; }
    static bool Request(string name, string asked)
    {
      if (name == null || Engine.BuildIndex(name) < 0)
      {
        Debug.LogError($"LoadScene: no scene '{asked}' in the build order.");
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
      foreach (var g in Engine.SceneObjects().ToArray())
        if (!g._destroyed && g._transform._parent == null && !g._dontDestroy) Engine.DestroyNow(g);
      Engine._scene = name;
      RaiseLoaded(true);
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
