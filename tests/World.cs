using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIns;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh world for each test: an empty data folder, the server stand-ins, a reset engine, and
/// the game started from the preloader through the player's own scene wiring.
/// </summary>
public static class World
{
  /// <summary>
  /// Starts the game and runs frames until the menu scene is loaded; servers, if given, sets the
  /// stand-ins' answers before the game starts.
  /// </summary>
  public static void Start(bool realTime = false, Action servers = null)
  {
    Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
    Restart(realTime, servers);
  }

  /// <summary>
  /// Starts the game again on the same data folder, as a player who closes and opens it again.
  /// </summary>
  public static void Restart(bool realTime = false, Action servers = null)
  {
    StandInServers.Start();
    StandInServers.Reset();
    servers?.Invoke();
    Engine.Reset();
    NewProcess();
    Engine.RealTime = realTime;
    Scenes.Start();
    Xunit.Assert.True(RunUntil(() => Scene == "menu", 60), "the menu did not load");
  }

  private static Dictionary<FieldInfo, object> _firstValues;

  /// <summary>
  /// Gives the game's static fields the values that a new process of the game starts with (the
  /// first menu load, no season remembered, no listeners of the last run), as the tests share one.
  /// </summary>
  public static void NewProcess()
  {
    if (_firstValues == null)
    {
      var types = typeof(AppController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
      types.ForEach(t => RuntimeHelpers.RunClassConstructor(t.TypeHandle));
      _firstValues = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
    }
    foreach (var pair in _firstValues)
      pair.Key.SetValue(null, pair.Value);
  }

  public static string Scene
  {
    get { return SceneManager.GetActiveScene().name; }
  }

  public static bool RunUntil(Func<bool> condition, float maxGameSeconds)
  {
    return Engine.RunUntil(condition, maxGameSeconds);
  }
}
