using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine's part of the scenes: builds each scene's objects when the game loads it, as the
/// scene files would. The player and the tests use this one wiring.
/// </summary>
public static partial class Scenes
{
  /// <summary>
  /// Builds scenes from now on, and starts the game from the first scene ("preloader").
  /// </summary>
  public static void Start()
  {
    SceneManager.sceneLoaded -= OnSceneLoaded;
    SceneManager.sceneLoaded += OnSceneLoaded;
    Engine.LoadFirstScene("preloader");
  }

  private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
  {
    switch (scene.name)
    {
      case "preloader": Preloader(); break;
      case "menu": Menu(); break;
      case "map": Map(); SocialMap(); break;
      case "game": Game(); break;
      case "special_season": SpecialSeason(); break;
      case "seafriends": SeaFriends(); break;
      case "windows_tester": WindowsTester(); break;
    }
  }

  /// <summary>
  /// An object with the given components, their null references filled with blank placeholders.
  /// </summary>
  public static GameObject Spawn(string name, params System.Type[] components)
  {
    return Engine.Spawn(name, components);
  }
}
