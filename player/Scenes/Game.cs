/*
 * Builds the level scene in code rather than from a scene file. It registers a builder for the
 * GameTasksPanel window, creates an inactive "Game" root, and hangs each controller under it as a
 * named child through Part. It then cross-wires the controllers' references, fills the remaining
 * null references with placeholders and activates the root. Prefab and Nodes/Systems supply the
 * piece prefabs and the fixed-size arrays that the controllers index into.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
  /// <summary>
  /// The level scene: the board (FieldController with its generator, tile pool, destroyer and
  /// effects), the goals and moves (TaskController with its panel, stars and goal tokens), the
  /// booster bar (hoop, dolphin, tornado), the tutorials, the HUD buttons and the piece prefabs.
  /// </summary>
  private static void Game()
  {
    // The GameTasksPanel window is built only when something loads it from Resources. Its
    // TaskPanelSpecial gets its private node parent and its four nodes set by field name.
    Resources.RegisterPrefab("Windows/GameTasksPanel", () =>
    {
      var window = new GameObject("GameTasksPanel", typeof(GameTasksPanel));
      var panel = Part<TaskPanelSpecial>(window.transform, "TaskPanel");
      window.GetComponent<GameTasksPanel>().TaskPanel = panel;
      var nodes = Part<Transform>(panel.transform, "Nodes");
      SetField(panel, "_nodesParent", nodes);
      SetField(panel, "_nodes", Nodes(nodes));
      return window;
    });

    // The root stays inactive while it is wired, so under Unity's rules no child component runs
    // Awake or OnEnable before its references and placeholders are in place.
    var root = new GameObject("Game");
    root.SetActive(false);
    var field = Part<FieldController>(root.transform, "FieldController");
    var fieldParent = Part<Transform>(root.transform, "FieldParent");
    var generator = Part<FieldGenerator>(root.transform, "FieldGenerator");
    var pool = Part<TilePoolController>(root.transform, "TilePoolController");
    var task = Part<TaskController>(root.transform, "TaskController");
    // TaskPanelController shares the TaskController's object. It is referenced again at 377 for
    // its nodes and at 459 by the GUI controller.
    var panelController = task.gameObject.AddComponent<TaskPanelController>();
    var helper = Part<FieldWindowsHelper>(root.transform, "FieldWindowsHelper");
    var particles = Part<FieldParticlesController>(root.transform, "FieldParticlesController");
    var tutorials = Part<FieldTutorialsContoller>(root.transform, "FieldTutorialsContoller");
    var bonuses = Part<BonusesController>(root.transform, "BonusesController");
    var gui = Part<FieldGUIController>(root.transform, "FieldGUIController");

    field.PoolController = pool;
    field.TaskController = task;
    field.FieldGenerator = generator;
    field.ParticlesController = particles;
    field.WindowsHelper = helper;
    field.FieldParent = fieldParent;
    field.TutorialsContoller = tutorials;
    field.Sounds = new SoundData[0];
    // The tornado effect lives under the field parent and starts inactive.
    field.Tornado = Part<Tornado>(fieldParent, "Tornado");
    field.Tornado.gameObject.SetActive(false);

    generator.FieldParent = fieldParent;
    generator.FieldController = field;
    generator.PoolController = pool;
    generator.FieldTaskParticlesParent = Part<Transform>(root.transform, "FieldTaskParticlesParent");
    generator.FieldBackgroundParent = Part<Transform>(fieldParent, "FieldBackground");
    // This is an 8×8 grid indexed [row].Item[col], giving 64 "Tile" children. They are not
    // positioned, so all sit at the background parent's origin.
    generator.BackgroundLines = new BackgroundCellLine[8];
    for (int row = 0; row < 8; row++)
    {
      generator.BackgroundLines[row] = new BackgroundCellLine { Item = new GameObject[8] };
      for (int col = 0; col < 8; col++)
        generator.BackgroundLines[row].Item[col] = Part<Transform>(generator.FieldBackgroundParent, "Tile").gameObject;
    }
    // Each piece prefab is a separate object made through Engine.BuildAsset, not a child of the
    // root.
    generator.HolePrefab = Prefab<Hole>();
    generator.BootPrefab = Prefab<Boot>();
    generator.JarPrefab = Prefab<Jar>();
    generator.BottlePrefab = Prefab<Bottle>();
    generator.WheelPrefab = Prefab<Wheel>();
    generator.AnchorPrefab = Prefab<FieldAnchor>();
    generator.TurtlePrefab = Prefab<Turtle>();
    generator.CoralPrefab = Prefab<Coral>();
    generator.CrabPrefab = Prefab<Crab>();
    generator.ActiniaPrefab = Prefab<Actinia>();
    generator.OctopusPrefab = Prefab<Octopus>();
    generator.BossTossPrefab = Prefab<BombToss>();
    generator.EelPrefab = Prefab<Eel>();
    generator.EelNestPrefab = Prefab<EelNest>();
    generator.SheafPrefab = Prefab<Sheaf>();
    generator.LilyBoss = Prefab<LilyBoss>();
    // LilyBoss gets three blank state meshes and a pulse curve that goes 1 → 1.2 at the halfway
    // point → back to 1.
    SetField(generator.LilyBoss.GetComponent<LilyBoss>(), "_stateMeshes", new[] { new Mesh(), new Mesh(), new Mesh() });
    SetField(generator.LilyBoss.GetComponent<LilyBoss>(), "_scaleCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.2f), new Keyframe(1, 1)));
    // The tile pool copies a Fish prefab; the settings below are made on that prefab's Fish.
    pool.TilePrefab = Prefab<Fish>();
    var fish = pool.TilePrefab.GetComponent<Fish>();
    // These are two star-indicator offsets, 24 units below the cell and 24 to either side.
    SetField(fish, "starIndictaionPositions", new[] { new Vector3(24, -24, -1), new Vector3(-24, -24, -1) });
    // EchinusText is dereferenced after Prefab's Placeholders.Fill has run. Two digit sprites are
    // built under its NumbersParent, enough for a two-digit urchin count.
    fish.EchinusText.Numbers = new tk2dBaseSprite[2];
    for (int i = 0; i < 2; i++)
      Engine.BuildAsset(() => (fish.EchinusText.Numbers[i] = Part<tk2dSprite>(fish.EchinusText.NumbersParent, "Digit")).gameObject);
    pool.PoolParent = Part<Transform>(root.transform, "Pool");

    task.FieldController = field;
    task.WindowsHelper = helper;
    // Stars[i] is the transform of StarsSprites[i], so both arrays name the same three objects.
    task.Stars = new Transform[3];
    task.StarsSprites = new tk2dSprite[3];
    for (int i = 0; i < 3; i++)
    {
      task.StarsSprites[i] = Part<tk2dSprite>(task.transform, "Star");
      task.Stars[i] = task.StarsSprites[i].transform;
    }
    task.Emmiter = Part<TaskStarEmmiter>(task.transform, "Emmiter");
    task.Emmiter.TaskController = task;
    task.Emmiter.StarPrefab = Prefab<EmmitedStar>();
    task.ParticlesController = Part<TaskParticlesController>(task.transform, "TaskParticles");
    task.ParticlesController.PoolController = Part<TaskParticlesPoolController>(task.transform, "TaskParticlesPool");
    task.ParticlesController.PoolController.ParticlePrefab = Prefab<TaskParticle>();
    // Task particles are pooled under the same parent the generator holds as
    // FieldTaskParticlesParent.
    task.ParticlesController.PoolController.PoolParent = generator.FieldTaskParticlesParent;
    task.LooseButton = Part<tk2dUIItem>(task.transform, "LooseButton");
    task.WinButton = Part<tk2dUIItem>(task.transform, "WinButton");
    // The lose and win buttons start hidden.
    task.LooseButton.gameObject.SetActive(false);
    task.WinButton.gameObject.SetActive(false);
    // The panel controller gets its own four nodes under the TaskController object, separate from
    // those of the GameTasksPanel window.
    panelController.Nodes = Nodes(task.transform);

    particles.MainFieldParent = fieldParent;
    // Each effect slot gets its own number of particle systems: two jars with 3 each, two
    // aquariums with 4 each, and a conch with 8.
    particles.Jar1 = Systems(particles.transform, 3);
    particles.Jar2 = Systems(particles.transform, 3);
    particles.Aquarium1 = Systems(particles.transform, 4);
    particles.Aquarium2 = Systems(particles.transform, 4);
    particles.Conch = Systems(particles.transform, 8);
    particles.ObjectsToShake = new Transform[0];
    // This is an 8×8 grid of bubble emitters indexed [row].Cell[col], spaced 80 units apart with
    // rows going down. For example, column 2, row 3 sits at (160, -240, 0).
    particles.BubbleEmmiters = new EmmiterLine[8];
    for (int row = 0; row < 8; row++)
    {
      particles.BubbleEmmiters[row] = new EmmiterLine { Cell = new EmmiterController[8] };
      for (int col = 0; col < 8; col++)
      {
        var cell = Part<EmmiterController>(fieldParent, "Emmiter");
        cell.transform.localPosition = new Vector3(col * 80, -row * 80, 0);
        particles.BubbleEmmiters[row].Cell[col] = cell;
      }
    }

    bonuses.FieldController = field;
    bonuses.TutorialController = tutorials;
    bonuses.ButtonsGroup = Part<Transform>(bonuses.transform, "ButtonsGroup").gameObject;
    bonuses.HoopButton = Part<tk2dUIItem>(bonuses.ButtonsGroup.transform, "HoopButton");
    bonuses.DolphinButton = Part<tk2dUIItem>(bonuses.ButtonsGroup.transform, "DolphinButton");
    bonuses.TornadoButton = Part<tk2dUIItem>(bonuses.ButtonsGroup.transform, "TornadoButton");
    // Each button's count sits in the group that a locked booster hides.
    bonuses.QuantityHoop = Part<Transform>(bonuses.HoopButton.transform, "QuantityHoop").gameObject;
    bonuses.HoopQuantity = Part<TextMesh>(bonuses.QuantityHoop.transform, "HoopQuantity");
    bonuses.QuantityDolphin = Part<Transform>(bonuses.DolphinButton.transform, "QuantityDolphin").gameObject;
    bonuses.DolphinQuantity = Part<TextMesh>(bonuses.QuantityDolphin.transform, "DolphinQuantity");
    bonuses.QuantityTornado = Part<Transform>(bonuses.TornadoButton.transform, "QuantityTornado").gameObject;
    bonuses.TornadoQuantity = Part<TextMesh>(bonuses.QuantityTornado.transform, "TornadoQuantity");
    bonuses.DescriptionGroup = Part<Transform>(bonuses.transform, "DescriptionGroup").gameObject;
    bonuses.CancelButton = Part<tk2dUIItem>(bonuses.DescriptionGroup.transform, "BonusCancelButton");
    bonuses.BonusDescription = Part<TextMeshController>(bonuses.DescriptionGroup.transform, "BonusDescription");
    bonuses.DescriptionSprite = Part<tk2dSprite>(bonuses.DescriptionGroup.transform, "DescriptionSprite");
    bonuses.CancelText = Part<TextMeshController>(bonuses.CancelButton.transform, "CancelText");
    bonuses.PriceGroup = Part<Transform>(bonuses.DescriptionGroup.transform, "PriceGroup").gameObject;
    bonuses.PriceText = Part<TextMeshController>(bonuses.PriceGroup.transform, "PriceText");
    bonuses.QuantityGroup = Part<Transform>(bonuses.DescriptionGroup.transform, "QuantityGroup").gameObject;
    bonuses.DesctiptionQuantity = Part<TextMeshController>(bonuses.QuantityGroup.transform, "DesctiptionQuantity");
    // The booster description panel starts hidden.
    bonuses.DescriptionGroup.SetActive(false);
    bonuses.Dolphin = Part<Dolphin>(fieldParent, "Dolphin");
    bonuses.Dolphin.FieldController = field;
    bonuses.Dolphin.gameObject.SetActive(false);
    bonuses.Hoop = Part<Hoop>(fieldParent, "Hoop");
    bonuses.Hoop.FieldController = field;
    // The clip registered as "isPlayed" runs for 0.6 s. It fires OnUseAnimation at 0.3 s and
    // OnAnimationEnds at 0.6 s.
    bonuses.Hoop.Animator = bonuses.Hoop.gameObject.AddComponent<Animator>();
    var clip = new AnimationClip { length = 0.6f };
    clip.AddEvent(new AnimationEvent { time = 0.3f, functionName = "OnUseAnimation" });
    clip.AddEvent(new AnimationEvent { time = 0.6f, functionName = "OnAnimationEnds" });
    bonuses.Hoop.Animator.AddClip("isPlayed", clip);
    bonuses.Hoop.gameObject.SetActive(false);

    // The tutorials controller's private field-controller reference is set by name.
    SetField(tutorials, "_fc", field);
    // The text after a tutorial, in the group that is shown for two seconds.
    tutorials.YourselfGroup = Part<Transform>(tutorials.transform, "YourselfGroup").gameObject;
    tutorials.YourselfText = Part<TextMeshController>(tutorials.YourselfGroup.transform, "YourselfText");
    tutorials.YourselfGroup.SetActive(false);
    tutorials.BonusesController = bonuses;
    // The array is sized to the number of FieldTutorialType values. The loop starts at 1, so slot
    // 0 stays null and the other types get a child named after the type plus "Tutorial".
    tutorials.Tutorials = new FieldTutorial[Enum.GetValues(typeof(FieldTutorialType)).Length];
    for (int i = 1; i < tutorials.Tutorials.Length; i++)
    {
      var type = (FieldTutorialType)i;
      var tutorial = tutorials.Tutorials[i] = Part<FieldTutorial>(tutorials.transform, type + "Tutorial");
      tutorial.SkipButton = Part<tk2dUIItem>(tutorial.transform, "SkipButton");
      tutorial.SkipButton.gameObject.SetActive(false);
      // BonusSingle, BonusLine and Mixer get two steps, and only their first step is marked
      // IsBonusSelect. Every other type gets a single step.
      bool isBonus = type == FieldTutorialType.BonusSingle || type == FieldTutorialType.BonusLine || type == FieldTutorialType.Mixer;
      tutorial.Steps = new TutorialStepObject[isBonus ? 2 : 1];
      for (int s = 0; s < tutorial.Steps.Length; s++)
      {
        var step = Part<Transform>(tutorial.transform, "Step").gameObject;
        step.SetActive(false);
        var tip = Part<TextMeshController>(Part<Transform>(step.transform, "Tip"), "Text");
        // Every step shows the TutorialYourself text and starts with empty Unscale and HintCoords
        // lists.
        tutorial.Steps[s] = new TutorialStepObject { Root = step, TextMesh = tip, Tip = I2.Loc.LangElement.TutorialYourself, Unscale = new List<Transform>(), HintCoords = new List<ItemCoords>(), IsBonusSelect = isBonus && s == 0 };
      }
    }

    gui.ExitButton = Part<tk2dUIItem>(gui.transform, "ExitButton");
    gui.SettingsButton = Part<tk2dUIItem>(gui.transform, "SettingsButton");
    SetField(gui, "taskPanelController", panelController);

    // This fills the null references of the whole root tree before activation runs the components.
    Placeholders.Fill(root);
    root.SetActive(true);
  }

  /// <summary>
  /// An object under the parent carrying the component (the parent's own Transform for Transform).
  /// </summary>
  private static T Part<T>(Transform parent, string name) where T : Component
  {
    // The child keeps its local identity transform under the parent, because SetParent is called
    // with worldPositionStays false. For Transform, GetComponent finds the new object's own
    // transform, so AddComponent is not called.
    var go = new GameObject(name);
    go.transform.SetParent(parent, false);
    return go.GetComponent<T>() ?? go.AddComponent<T>();
  }

  /// <summary>
  /// A prefab carrying the piece or effect class, its art as placeholders.
  /// </summary>
  private static GameObject Prefab<T>() where T : Component
  {
    // The object is named after the component type, and Placeholders.Fill runs on it before
    // BuildAsset receives it.
    return Engine.BuildAsset(() =>
    {
      var go = new GameObject(typeof(T).Name, typeof(T));
      Placeholders.Fill(go);
      return go;
    });
  }

  private static TaskPanelNode[] Nodes(Transform parent)
  {
    // The array is fixed at four goal nodes; the level start window in Map builds three.
    var nodes = new TaskPanelNode[4];
    for (int i = 0; i < nodes.Length; i++)
      nodes[i] = Part<TaskPanelNode>(parent, "TaskNode");
    return nodes;
  }

  private static ParticleSystem[] Systems(Transform parent, int count)
  {
    // This creates count sibling children all named "Particles", each carrying one system.
    var systems = new ParticleSystem[count];
    for (int i = 0; i < count; i++)
      systems[i] = Part<ParticleSystem>(parent, "Particles");
    return systems;
  }
}
