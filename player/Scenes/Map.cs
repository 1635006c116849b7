using I2.Loc;
using UnityEngine;

public static partial class Scenes
{
  /// <summary>
  /// The map: MapGUIController with its 40 level buttons (Level1..Level40, stars and conches
  /// each) and 6 bonus buttons (Bonus1..Bonus6) on the scrolled content with the mermaid, the
  /// season arrows, the crab, seafriends, free coins, settings, special season, exit and lives
  /// buttons, the scroll, tutorial and sync controllers, the friend panel, and the lives and coins
  /// panels.
  /// </summary>
  private static void Map()
  {
    MapWindows();
    var root = new GameObject("Map");
    root.SetActive(false);
    // MapGUIController is internal to the game: its fields are set by name.
    var map = (BaseMapController)MapPart(root.transform, "MapGUI", Engine.FindType("MapGUIController"));
    var content = MapPart<Transform>(root.transform, "MapContent");
    var buttons = new tk2dUIItem[Constants.MAX_LEVEL_IN_SEASON];
    for (int i = 0; i < buttons.Length; i++)
    {
      buttons[i] = MapButton(content, "Level" + (i + 1), false);
      buttons[i].transform.localPosition = new Vector3((i % 4) * 120 - 180, 100 + i * 55, 0);
    }
    var bonus = new tk2dUIItem[6];
    for (int i = 0; i < bonus.Length; i++)
    {
      bonus[i] = MapButton(content, "Bonus" + (i + 1), true);
      bonus[i].transform.localPosition = new Vector3(300, 300 + i * 330, 0);
    }
    MapSet(map, "Buttons", buttons);
    MapSet(map, "BonusButtons", bonus);
    MapSet(map, "MermaidIndicator", MapPart<MermaidIndicator>(content, "Mermaid"));
    map.BuyLivesWindow = MapPart<tk2dUIItem>(root.transform, "LivesButton");

    var coins = MapPart<FreeCoinsButtonController>(root.transform, "FreeCoins");
    MapSet(coins, "_blick", new tk2dSprite[0]);
    MapSet(coins, "_blickCurves", new AnimationCurve[0]);
    MapSet(coins, "_tk2dButton", MapPart<tk2dUIItem>(coins.transform, "FreeCoinsButton"));
    MapSet(map, "FreeCoinsButton", coins);

    var special = MapPart<SpecialSeasonButton>(root.transform, "SpecialSeason");
    MapSet(special, "_button", MapPart<tk2dUIItem>(special.transform, "SpecialSeasonButton"));
    MapSet(map, "SpecialSeason", special);
    MapSet(map, "_offerWallButton", MapPart<tk2dUIItem>(root.transform, "OfferWallButton"));

    var panel = MapPart<ScrollableFriendPanel>(root.transform, "FriendPanel");
    var items = new ScrollableAreaPoolItem[6];
    for (int i = 0; i < items.Length; i++)
    {
      var item = MapPart<ScrollableFriendPanelItem>(panel.transform, "Friend" + (i + 1));
      MapSet(item, "_avatarDummy", new tk2dBaseSprite[] { MapPart<tk2dSprite>(item.transform, "AvatarDummy") });
      MapSet(item, "_realAvatar", new[] { MapPart<MeshRenderer>(item.transform, "Avatar") });
      MapSet(item, "_border", new tk2dBaseSprite[] { MapPart<tk2dSprite>(item.transform, "Border") });
      MapSet(item, "_nameTextMesh", new[] { MapPart<TextMeshController>(item.transform, "Name") });
      MapSet(item, "_button", MapPart<tk2dUIItem>(item.transform, "InviteButton"));
      items[i] = item;
    }
    MapSet(panel, "_items", items);
    MapSet(panel, "_maxCount", items.Length);
    MapSet(panel, "_direction", ScrollDirection.Horizontal);
    // The panel's visible width, as the prefab sets it: six slots of 100.
    panel.AreaSize = 600;
    MapSet(panel, "_mainButton", MapPart<tk2dUIItem>(panel.transform, "FriendPanelArea"));
    MapSet(map, "_friendPanel", panel);

    var scroll = MapPart<MapScrollController>(root.transform, "MapScroll");
    MapSet(map, "ScrollController", scroll);
    scroll.MainTransform = content;
    scroll.Panel = panel;

    var tutorial = MapPart<MapTutorialsController>(root.transform, "MapTutorial");
    MapSet(map, "TutorialController", tutorial);
    tutorial.SpecialSeasonButton = special;
    tutorial.ScrollController = scroll;
    tutorial.GameObjects = new GameObject[2];
    tutorial.Tips = new TextMeshController[2];
    for (int i = 0; i < 2; i++)
    {
      tutorial.Tips[i] = MapPart<TextMeshController>(MapPart<Transform>(tutorial.transform, "ModeTip" + (i + 1)), "Text");
      tutorial.GameObjects[i] = tutorial.Tips[i].transform.parent.gameObject;
    }
    tutorial.SkipTutorialButton = MapPart<tk2dUIItem>(tutorial.transform, "SkipTutorialButton");

    var panels = MapPart<PanelsController>(root.transform, "Panels");
    var lives = MapPart<LivesPanelController>(panels.transform, "LivesPanel");
    MapSet(panels, "_livesPanel", lives);
    MapSet(panels, "_livesButton", map.BuyLivesWindow);
    MapSet(panels, "_coinsPanel", MapPart<CoinsPanelController>(panels.transform, "CoinsPanel"));

    Placeholders.Fill(root);
    ((GameObject)MapGet(map, "SeasonChangeSpinner")).SetActive(false);
    tutorial.SkipTutorialButton.gameObject.SetActive(false);
    tutorial.MarchSeasonTutrialRoot.SetActive(false);
    tutorial.MarchSeasonArrow.SetActive(false);
    foreach (var tip in tutorial.GameObjects)
      tip.SetActive(false);
    root.SetActive(true);
  }

  /// <summary>
  /// A level or bonus button carrying its PlayButtonController, with three stars and conches.
  /// </summary>
  private static tk2dUIItem MapButton(Transform parent, string name, bool isBonus)
  {
    var button = MapPart<PlayButtonController>(parent, name);
    button.IsBonus = isBonus;
    button.Stars = new GameObject[3];
    button.Conches = new GameObject[3];
    for (int i = 0; i < 3; i++)
    {
      button.Stars[i] = MapPart<Transform>(button.transform, "Star" + (i + 1)).gameObject;
      button.Conches[i] = MapPart<Transform>(button.transform, "Conch" + (i + 1)).gameObject;
    }
    return button.gameObject.AddComponent<tk2dUIItem>();
  }

  /// <summary>
  /// The windows that the menu, the map and the settings open, where a template with the class
  /// alone can't do: the level start (modes, goals, Play), settings (with HelpButton), language,
  /// help, exit, and the plain windows with a close button.
  /// </summary>
  private static void MapWindows()
  {
    Resources.RegisterPrefab("Windows/LevelStartWindow", () =>
    {
      var window = MapWindow<LevelStartWindow>();
      MapSet(window, "_playButton", MapPart<tk2dUIItem>(window.transform, "PlayButton"));
      var modes = new tk2dUIItem[3];
      var conches = new GameObject[3];
      for (int i = 0; i < 3; i++)
      {
        modes[i] = MapPart<tk2dUIItem>(window.transform, (LevelType)i + "ModeButton");
        conches[i] = MapPart<Transform>(modes[i].transform, "Conch").gameObject;
      }
      MapSet(window, "_modeButtons", modes);
      MapSet(window, "_modeConches", conches);
      var panel = MapPart<TaskPanelSpecial>(window.transform, "TaskPanel");
      var nodes = MapPart<Transform>(panel.transform, "Nodes");
      var nodeList = new TaskPanelNode[3];
      for (int i = 0; i < nodeList.Length; i++)
        nodeList[i] = MapPart<TaskPanelNode>(nodes, "TaskNode");
      MapSet(panel, "_nodesParent", nodes);
      MapSet(panel, "_nodes", nodeList);
      MapSet(window, "_taskPanel", panel);
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/SettingsWindow", () =>
    {
      var window = new GameObject("SettingsWindow", typeof(SettingsWindow)).GetComponent<SettingsWindow>();
      // The profile (name, avatar, network, logout) is the panel that the map's small window hides.
      var profile = MapPart<Transform>(window.transform, "ProfilePanel");
      window.MapHiddenPanels = new[] { profile.gameObject };
      window.ExitButton = MapPart<tk2dUIItem>(profile, "LogoutButton");
      window.ExitButton.gameObject.AddComponent<BoxCollider>();
      window.SocialIcon = MapPart<tk2dUIItem>(profile, "SocialIcon");
      MapPart<tk2dSprite>(window.SocialIcon.transform, "Icon");
      window.SocialIcon.gameObject.SetActive(false);
      window.SocialAvatar = MapPart<MeshRenderer>(profile, "SocialAvatar").gameObject;
      window.SocialAvatar.SetActive(false);
      window.SocialProfileMesh = MapPart<TextMeshController>(profile, "ProfileName");
      window.LangButton = MapPart<tk2dUIItem>(window.transform, "LangButton");
      MapPart<tk2dSprite>(window.LangButton.transform, "Flag");
      // The help button calls the window's handler by message, as the prefab wires it.
      var help = MapPart<tk2dUIItem>(window.transform, "HelpButton");
      help.sendMessageTarget = window.gameObject;
      help.SendMessageOnClickMethodName = "OnHelpButtonPressed";
      var layout = MapPart<SettingsWindowLayoutHelper>(window.transform, "Layout");
      MapSet(layout, "_groups", new LayoutGroup[0]);
      MapSet(window, "_layoutHelper", layout);
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/LanguageWindow", () =>
    {
      var window = MapWindow<LanguageWindow>();
      var languages = (LangType[])System.Enum.GetValues(typeof(LangType));
      var buttons = new MenuGUILanguageButton[languages.Length];
      for (int i = 0; i < languages.Length; i++)
      {
        buttons[i] = MapPart<MenuGUILanguageButton>(window.transform, "Language" + languages[i]);
        buttons[i].Language = languages[i];
        buttons[i].gameObject.AddComponent<tk2dUIItem>();
      }
      MapSet(window, "_buttons", buttons);
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/HelpWindow", () =>
    {
      var window = MapWindow<WindowWithClose>();
      var service = MapPart<ServiceGroup>(window.transform, "ServiceGroup");
      MapSet(service, "_sendMailButton", MapPart<tk2dUIItem>(service.transform, "SendMailButton"));
      return window.gameObject;
    });

    // The plain windows (the season block, game services, ...): a close button.
    Resources.RegisterPrefab("Windows/WindowWithClose", () => MapWindow<WindowWithClose>().gameObject);

    Resources.RegisterPrefab("Windows/GameExitWindow", () =>
    {
      var window = new GameObject("GameExitWindow", typeof(GameExitWindow)).GetComponent<GameExitWindow>();
      window.ExitButton = MapPart<tk2dUIItem>(window.transform, "QuitButton");
      return window.gameObject;
    });

    // The rating: five stars (Star1..Star5), each with its lit state, a text of its number.
    Resources.RegisterPrefab("Windows/RateWindow", () =>
    {
      var window = MapWindow<RateWindow>();
      var stars = new System.Collections.Generic.List<StarButton>();
      for (int i = 0; i < 5; i++)
      {
        stars.Add(MapPart<StarButton>(window.transform, "Star" + (i + 1)));
        MapSet(stars[i], "tk2dButton", stars[i].gameObject.AddComponent<tk2dUIItem>());
        var lit = MapPart<TextMesh>(stars[i].transform, "Lit");
        lit.text = (i + 1).ToString();
        MapSet(stars[i], "_activeStateGameObject", lit.gameObject);
      }
      MapSet(window, "_starsButtons", stars);
      return window.gameObject;
    });
  }

  /// <summary>
  /// A window of the class with its close button named CloseButton.
  /// </summary>
  private static T MapWindow<T>() where T : WindowWithClose
  {
    var window = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
    MapSet(window, "_closeButton", MapPart<tk2dUIItem>(window.transform, "CloseButton"));
    return window;
  }
}
