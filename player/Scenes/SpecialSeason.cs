/*
 * Builds the special season's map scene and its window prefabs from generated parts. SpecialSeason
 * wires the map controller to its exit, lives and five level buttons, then gives the seaweed boss
 * those same buttons and sets up the octopus helper boss with its bomb, fire and target.
 * SpecialSeasonWindows registers factories that build the level start, enter, motivation and loss
 * windows only when their prefab path is requested.
 */
using UnityEngine;

public static partial class Scenes
{
  /// <summary>
  /// The special season's map: its controller with five level buttons (Level1..Level5, three stars
  /// and a lock each), the seaweed that hides the buttons' stars on a reset and the octopus that
  /// drops its bomb meanwhile, the exit and lives buttons.
  /// </summary>
  private static void SpecialSeason()
  {
    // The root stays inactive while parts are added, so the components' Awake and OnEnable run
    // only once everything is wired and filled.
    var root = new GameObject("SpecialSeason");
    root.SetActive(false);
    var map = OfferPart<SpecialSeasonMapController>(root.transform, "SpecialSeasonMap");
    map.ExitButton = OfferPart<tk2dUIItem>(root.transform, "ExitButton");
    map.BuyLivesWindow = OfferPart<tk2dUIItem>(root.transform, "LivesButton");
    map.Buttons = new SpecialSeasonPlayButtonWithAnimation[5];
    for (int i = 0; i < map.Buttons.Length; i++)
    {
      // Names come from i + 1, so i = 0 gives "Level1" and i = 4 gives "Level5".
      var button = map.Buttons[i] = OfferPart<SpecialSeasonPlayButtonWithAnimation>(root.transform, "Level" + (i + 1));
      button.Button = button.gameObject.AddComponent<tk2dUIItem>();
      button.Stars = OfferObjects(button.transform, "Star", 3);
    }
    var seaweed = OfferPart<MapSeaweed>(root.transform, "Seaweed");
    // The seaweed gets the map's own array, so this must follow the loop that fills it.
    OfferSet(seaweed, "_buttons", map.Buttons);
    map.Boss = seaweed;

    var octopus = OfferPart<MapOctopus>(root.transform, "Octopus");
    octopus.gameObject.AddComponent<tk2dSlicedSprite>();
    octopus.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[8] };
    octopus.gameObject.AddComponent<OctopusAnimationHelper>();
    var bomb = OfferPart<tk2dSprite>(octopus.transform, "Bomb");
    OfferPart<Transform>(bomb.transform, "Fire");
    var target = OfferPart<Transform>(root.transform, "BombTarget");
    // The bomb's target sits 300 units below the root's origin.
    target.localPosition = new Vector3(0, -300, 0);
    OfferSet(octopus, "_bombParent", bomb.transform);
    OfferSet(octopus, "_bombTarget", target);
    OfferSet(octopus, "_targetScale", new Vector2(2, 2));
    OfferSet(octopus, "_prepareX", AnimationCurve.Linear(0, 1, 1, 1.2f));
    OfferSet(octopus, "_prepareY", AnimationCurve.Linear(0, 1, 1, 0.8f));
    map.HelperBoss = octopus;

    // Placeholders are filled before activation, so the components see a complete hierarchy when
    // they wake.
    Placeholders.Fill(root);
    root.SetActive(true);
  }

  /// <summary>
  /// The special season's windows: the level start (score, stars, task, Play), the enter and
  /// motivation windows (Play), the loss window (Close).
  /// </summary>
  private static void SpecialSeasonWindows()
  {
    Resources.RegisterPrefab("Windows/LevelStartWindowSpecial", () =>
    {
      var window = OfferWindow<LevelStartWindowSpecial>();
      OfferSet(window, "_playButton", OfferPart<tk2dUIItem>(window.transform, "PlayButton"));
      OfferSet(window, "_stars", OfferObjects(window.transform, "Star", 3));
      var panel = OfferPart<TaskPanelSpecial>(window.transform, "TaskPanel");
      var nodes = OfferPart<Transform>(panel.transform, "Nodes");
      var nodeList = new TaskPanelNode[3];
      for (int i = 0; i < nodeList.Length; i++)
        nodeList[i] = OfferPart<TaskPanelNode>(nodes, "TaskNode");
      OfferSet(panel, "_nodesParent", nodes);
      OfferSet(panel, "_nodes", nodeList);
      OfferSet(window, "_taskPanel", panel);
      return window.gameObject;
    });
    foreach (var type in new[] { typeof(EnterWindowSpecial), typeof(MotivationWindowSpecial) })
    {
      Resources.RegisterPrefab("Windows/" + type.Name, () =>
      {
        // The component of the loop's type is added with the object, and the cast needs both
        // window types to derive from WindowWithClose. Each factory captures its own iteration's
        // type.
        var window = (WindowWithClose)new GameObject(type.Name, type).GetComponent(type);
        OfferSet(window, "_closeButton", OfferPart<tk2dUIItem>(window.transform, "CloseButton"));
        OfferSet(window, "_playButton", OfferPart<tk2dUIItem>(window.transform, "PlayButton"));
        return window.gameObject;
      });
    }
    // The loss window gets no extra parts.
    Resources.RegisterPrefab("Windows/LooseWindowSpecial", () => OfferWindow<LooseWindowSpecial>().gameObject);
  }
}
