// Engine stand-in (UnityEngine): the frame loop, object lifecycle and Time; driven by the player and tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
  /// <summary>
  /// Stand-in only: Unity's player loop, stepped by the player and the tests.
  /// <code>
  /// Engine.Reset(seed)              clean world: objects, scenes, Time, Random, Input, Application/Screen
  ///                                 settings, log, Resources cache, PlayerPrefs re-read (GAME_DATA_PATH).
  /// SceneManager.sceneLoaded += (s, m) => ...build s.name's objects...;
  /// Engine.LoadFirstScene("preloader")   sets the active scene and raises sceneLoaded (no OnLevelWasLoaded).
  /// Engine.Step() / RunFrames(n) / RunSeconds(s) / RunUntil(() => cond, maxGameSeconds) -> bool
  ///   one frame = 1/60 s: Start, Update, Invoke timers, coroutines, LateUpdate, end-of-frame coroutines,
  ///   destroys, then a pending scene load (roots destroyed, sceneLoaded, OnLevelWasLoaded), and
  ///   OnApplicationQuit after Application.Quit.
  /// Engine.RealTime = true          pace frames to real time (the player); otherwise a frame sleeps ~1 ms
  ///                                 only while a WWW, AddPendingWork(() => busy) or ServerBusy is pending.
  /// Engine.Spawn("Name", typeof(AppController))  inactive object + components, Placeholders.Fill, then activated.
  /// Placeholders.Fill(go)           null serialized Component/GameObject fields get blank children.
  /// Resources.RegisterPrefab("Windows/BankWindow", () => build)  template factory, wins over the name lookup.
  /// Input.mousePosition = v, Input.SetMouseButton(0, true), Input.SetKey(KeyCode.Escape, true): held
  ///   states; "Down"/"Up" last one frame. go.SendMessage("OnMouseDown") is a tap.
  /// Application.platform / internetReachability / systemLanguage are settable; Application.OpenedUrls,
  ///   Application.QuitRequested record OpenURL and Quit. Engine.Broadcast("OnApplicationPause", true).
  /// Animator.AddClip(trigger or state, clip with AnimationEvents): SetTrigger/Play send the events' functions.
  /// Application.OpenDeepLink(url). Application.AppSchemes.Add("scheme"): an app on the device; OpenURL of
  ///   its link pauses the game (OnApplicationPause(true)) until OpenDeepLink brings it back (OnApplicationPause(false)).
  /// Scenes in build order: preloader, menu, map, game, special_season, seafriends, windows_tester.
  /// Debug.Messages (log buffer, also written to the console); exceptions thrown by messages and
  ///   coroutines are logged there (LogType.Exception), not thrown.
  /// Settings: GAME_DATA_PATH = persistentDataPath (PlayerPrefs file); GAME_HOSTS = "host[:port]=host:port,..."
  ///   rewrites WWW urls and Dns.GetHostEntry answers to this machine.
  /// </code>
  /// </summary>
  public static class Engine
  {
    public const float FrameTime = 1f / 60f;
    static readonly List<GameObject> _objects = new List<GameObject>();
    static readonly List<Object> _loose = new List<Object>(), _destroyQueue = new List<Object>();
    static readonly List<Timer> _timers = new List<Timer>();
    static readonly List<Func<bool>> _pending = new List<Func<bool>>();
    static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
    internal static int _assetScope, _frame;
    internal static float _time, _unscaledTime, _timeScale = 1;
    internal static readonly string[] _buildScenes = { "preloader", "menu", "map", "game", "special_season", "seafriends", "windows_tester" };
    internal static string _scene = "preloader";

    /// <summary>Frames are paced to real time (the player sets it).</summary>
    public static bool RealTime;
    /// <summary>Raised by Reset before the world is cleared; other stand-ins clear their static state here.</summary>
    public static event Action Resetting;

    class Timer { public MonoBehaviour mb; public string name; public float at, repeat; public Action act; public bool dead; }

    internal static int BuildIndex(string name) => Array.IndexOf(_buildScenes, name);

    /// <summary>Destroys every object and resets time, scenes, Random, Input, settings and PlayerPrefs.</summary>
    public static void Reset(int seed = 0)
    {
      Resetting?.Invoke();
      foreach (var go in _objects) Kill(go);
      foreach (var o in _loose) o._destroyed = true;
      _objects.Clear(); _loose.Clear(); _destroyQueue.Clear(); _timers.Clear();
      lock (_pending) _pending.Clear();
      Coroutines.Clear();
      _frame = 0; _time = _unscaledTime = 0; _timeScale = 1;
      _scene = _buildScenes[0];
      SceneManager.ResetState();
      Random.InitState(seed);
      Application.ResetState(); Screen.ResetState(); Input.ResetState(); Debug.ResetState();
      Resources.ClearCache(); PlayerPrefs.Reload();
    }

    /// <summary>Makes the named scene active and raises sceneLoaded (Unity's first scene gets no OnLevelWasLoaded).</summary>
    public static void LoadFirstScene(string name = null)
    {
      _scene = name ?? _buildScenes[0];
      SceneManager.RaiseLoaded(false);
    }

    /// <summary>One frame of 1/60 s.</summary>
    public static void Step()
    {
      var sw = Stopwatch.StartNew();
      _frame++;
      _unscaledTime += FrameTime; _time += FrameTime * _timeScale;
      var mbs = new List<MonoBehaviour>();
      foreach (var go in _objects.ToArray())
        if (go.activeInHierarchy)
          foreach (var c in go._components.ToArray()) if (c is MonoBehaviour mb) mbs.Add(mb);
      foreach (var mb in mbs)
        if (Ready(mb) && !mb._started) { mb._started = true; Messages.Call(mb, "Start"); }
      foreach (var mb in mbs) if (Ready(mb) && mb._started) Messages.Call(mb, "Update");
      RunTimers();
      Coroutines.Tick(false);
      foreach (var mb in mbs) if (Ready(mb) && mb._started) Messages.Call(mb, "LateUpdate");
      Coroutines.Tick(true);
      FlushDestroys();
      SceneManager.ProcessPending();
      if (Application._quitPending) { Application._quitPending = false; Broadcast("OnApplicationQuit"); }
      _objects.RemoveAll(g => g._destroyed);
      Input.EndFrame();
      if (RealTime)
      {
        int ms = (int)(FrameTime * 1000 - sw.ElapsedMilliseconds);
        if (ms > 0) Thread.Sleep(ms);
      }
      else if (AnyPending()) Thread.Sleep(1);
    }
    static bool Ready(MonoBehaviour mb) => !mb._destroyed && !mb._disabled && mb._awoken && mb._go.activeInHierarchy;

    public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
    public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-3));
    /// <summary>Steps frames until the condition holds or maxGameSeconds of frames ran; true if it held.</summary>
    public static bool RunUntil(Func<bool> condition, float maxGameSeconds)
    {
      int max = (int)Math.Ceiling(maxGameSeconds / FrameTime);
      for (int i = 0; i < max; i++) { if (condition()) return true; Step(); }
      return condition();
    }

    /// <summary>Real-time work in flight (e.g. a request to a loopback server); frames let real time pass meanwhile.</summary>
    public static void AddPendingWork(Func<bool> stillPending) { lock (_pending) _pending.Add(stillPending); }
    /// <summary>A server stand-in's own check, kept across Reset: true while it has a connection to take or a request to answer.</summary>
    public static Func<bool> ServerBusy;
    static bool AnyPending() { lock (_pending) { _pending.RemoveAll(p => !p()); return _pending.Count > 0 || (ServerBusy?.Invoke() ?? false); } }

    /// <summary>Sends a message (e.g. OnApplicationPause, true) to every script on active objects.</summary>
    public static void Broadcast(string message, object arg = null)
    {
      foreach (var go in _objects.ToArray())
        if (go.activeInHierarchy)
          foreach (var c in go._components.ToArray())
            if (c is MonoBehaviour mb && Ready(mb)) Messages.Call(mb, message, arg, arg != null);
    }

    /// <summary>An inactive object with the components, placeholders filled, then activated (Awake, OnEnable).</summary>
    public static GameObject Spawn(string name, params Type[] components)
    {
      var go = new GameObject(name);
      go.SetActive(false);
      foreach (var t in components) go.AddComponent(t);
      Placeholders.Fill(go);
      go.SetActive(true);
      return go;
    }

    /// <summary>Runs build with new objects made as assets: out of the scene, inactive, given no messages.</summary>
    public static GameObject BuildAsset(Func<GameObject> build)
    {
      _assetScope++;
      try { return build(); } finally { _assetScope--; }
    }

    internal static IReadOnlyList<GameObject> SceneObjects() => _objects;
    internal static IEnumerable<Object> LooseObjects() => _loose;
    internal static void AddLoose(Object o) => _loose.Add(o);
    internal static void Register(GameObject go)
    {
      if (_assetScope > 0) { go._asset = true; return; }
      _objects.Add(go);
    }

    // ---- lifecycle ----
    /// <summary>Awake (once) and OnEnable for a script on an active object.</summary>
    internal static void Wake(MonoBehaviour mb)
    {
      if (!mb._awoken) { mb._awoken = true; Messages.Call(mb, "Awake"); }
      if (!mb._destroyed && !mb._disabled && !mb._onEnabled && mb._go.activeInHierarchy)
      {
        mb._onEnabled = true;
        Messages.Call(mb, "OnEnable");
      }
    }
    static void Sleep(MonoBehaviour mb)
    {
      if (mb._onEnabled) { mb._onEnabled = false; Messages.Call(mb, "OnDisable"); }
    }

    internal static void ActivationChanged(GameObject go, bool was)
    {
      bool now = go.activeInHierarchy;
      if (!was && now) Activate(go);
      else if (was && !now) Deactivate(go);
    }
    static void Activate(GameObject go)
    {
      foreach (var c in go._components.ToArray())
        if (c is MonoBehaviour mb && !mb._destroyed && go.activeInHierarchy) Wake(mb);
      foreach (var ch in go._transform._children.ToArray())
        if (ch._go._active && ch._go.activeInHierarchy) Activate(ch._go);
    }
    static void Deactivate(GameObject go)
    {
      foreach (var c in go._components.ToArray())
        if (c is MonoBehaviour mb) { Sleep(mb); Coroutines.StopAll(mb); }
      foreach (var ch in go._transform._children.ToArray())
        if (ch._go._active) Deactivate(ch._go);
    }
    internal static void EnabledChanged(MonoBehaviour mb)
    {
      if (mb._go == null || mb._destroyed) return;
      if (!mb._disabled) { if (mb._go.activeInHierarchy) Wake(mb); }
      else Sleep(mb);
    }

    internal static void QueueDestroy(Object o)
    {
      if (!Object.Alive(o) || o._destroyQueued) return;
      o._destroyQueued = true;
      _destroyQueue.Add(o);
    }
    static void FlushDestroys()
    {
      while (_destroyQueue.Count > 0)
      {
        var batch = _destroyQueue.ToArray();
        _destroyQueue.Clear();
        foreach (var o in batch) DestroyNow(o);
      }
    }

    /// <summary>OnDisable, then OnDestroy (for scripts that were awake), then the object is gone (== null).</summary>
    internal static void DestroyNow(Object o)
    {
      if (!Object.Alive(o)) return;
      switch (o)
      {
        case GameObject go:
          var all = go.GetComponentsInChildren<Transform>(true).Select(t => t._go).ToArray();
          foreach (var g in all) foreach (var c in g._components.ToArray()) if (c is MonoBehaviour mb) Sleep(mb);
          foreach (var g in all)
            foreach (var c in g._components.ToArray())
              if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed) Messages.Call(mb, "OnDestroy");
          go._transform._parent?._children.Remove(go._transform);
          go._transform._parent = null;
          foreach (var g in all) Kill(g);
          break;
        case Transform _:
          Debug.LogError("Destroy: a Transform goes only with its GameObject.");
          break;
        case Component comp:
          if (comp is MonoBehaviour m)
          {
            Sleep(m);
            if (m._awoken) Messages.Call(m, "OnDestroy");
            Coroutines.StopAll(m);
            CancelTimers(m);
          }
          comp._destroyed = true;
          comp._go?._components.Remove(comp);
          break;
        default:
          Messages.Call(o, "OnDisable");
          Messages.Call(o, "OnDestroy");
          o._destroyed = true;
          _loose.Remove(o);
          break;
      }
    }
    static void Kill(GameObject g)
    {
      foreach (var c in g._components)
      {
        if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); CancelTimers(mb); }
        c._destroyed = true;
      }
      g._destroyed = true;
    }

    // ---- timers (Invoke, delayed Destroy) ----
    internal static void AddTimer(MonoBehaviour mb, string name, float time, float repeat) =>
      _timers.Add(new Timer { mb = mb, name = name, at = _time + time, repeat = repeat });
    internal static void After(float time, Action act) => _timers.Add(new Timer { act = act, at = _time + time });
    internal static void CancelTimers(MonoBehaviour mb)
    {
      foreach (var t in _timers) if (t.mb == (object)mb) t.dead = true;
    }
    static void RunTimers()
    {
      foreach (var t in _timers.ToArray())
      {
        if (t.dead || _time < t.at) continue;
        if (!ReferenceEquals(t.mb, null) && !Object.Alive(t.mb)) { t.dead = true; continue; }
        if (t.repeat > 0) t.at += t.repeat; else t.dead = true;
        if (t.act != null) t.act(); else Messages.Call(t.mb, t.name);
      }
      _timers.RemoveAll(t => t.dead);
    }

    // ---- types ----
    /// <summary>A type of the loaded assemblies by full or simple name (deriving from of, when given).</summary>
    public static Type FindType(string name, Type of = null)
    {
      var key = name + "|" + of;
      lock (_types)
      {
        if (_types.TryGetValue(key, out var t)) return t;
        foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
        {
          if (a.IsDynamic) continue;
          Type[] ts;
          try { ts = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
          ts = ts.Where(x => of == null || of.IsAssignableFrom(x)).ToArray();
          t = ts.FirstOrDefault(x => x.FullName == name) ?? ts.FirstOrDefault(x => x.Name == name && !x.IsNested);
          if (t != null) break;
        }
        return _types[key] = t;
      }
    }
  }

  public static class Time
  {
    public static float deltaTime => Engine.FrameTime * Engine._timeScale;
    public static float time => Engine._time;
    public static float realtimeSinceStartup => Engine._unscaledTime;
    public static int frameCount => Engine._frame;
    public static float timeScale { get => Engine._timeScale; set => Engine._timeScale = Math.Max(0, value); }
  }
}
