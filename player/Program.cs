using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part of running the game. It runs as a device (Android), keeps
/// PlayerPrefs in the folder that GAME_DATA_PATH names, starts the server stand-ins (which turn
/// GAME_HOSTS on), installs the social app (not with GAME_SOCIAL_APP=none), builds the first scene
/// and runs frames; then it takes typed commands:
/// tap NAME | tap COL ROW (a board piece) | swipe COL ROW up|down|left|right | wait SECONDS | pause | resume | look | quit.
/// </summary>
public static class Program
{
  public static int Main(string[] args)
  {
    if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_PATH")))
      Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "sea-match3-player"));
    StandIns.StandInServers.Start();
    // The season server's schedule for this run: the special season is on, for two weeks.
    StandIns.StandInServers.Seasons.SetSeason(Constants.SPECIAL_SEASON_MODE.Value, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(13));
    // GAME_UPDATE_VERSION, when set, is the version that the update server announces (an update if newer).
    string newVersion = Environment.GetEnvironmentVariable("GAME_UPDATE_VERSION");
    if (!string.IsNullOrEmpty(newVersion))
      StandIns.StandInServers.Updates.Version = newVersion;
    Engine.Reset(Environment.TickCount);
    Engine.RealTime = true;
    SeedSocialNetwork();
    if (Environment.GetEnvironmentVariable("GAME_SOCIAL_APP") != "none")
      SocialNetworks.SocialApp.Install(SocialToken);
    Scenes.Start();
    Engine.RunUntil(() => SceneManager.GetActiveScene().name == "menu", 60);
    Engine.RunSeconds(1);
    Console.WriteLine("> " + SceneManager.GetActiveScene().name);
    string line;
    while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
    {
      var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      if (words.Length == 0)
        continue;
      if (words[0] == "quit")
        break;
      try
      {
        Console.WriteLine(Command(words));
      }
      catch (Exception e)
      {
        Console.WriteLine("that did not work: " + e.Message);
      }
    }
    StandIns.StandInServers.Stop();
    return 0;
  }

  private const string SocialToken = "ann-token";

  /// <summary>
  /// The social network of this run: the device's social app is signed in as Ann, who has played
  /// levels 1 and 2 on another device. Of her friends, Bob and Cid play (the game server holds their
  /// levels and scores); Dan and Eve don't.
  /// </summary>
  private static void SeedSocialNetwork()
  {
    var social = StandIns.StandInServers.Social;
    var game = StandIns.StandInServers.Game;
    social.AddUser(SocialToken, "ann", "Ann");
    social.AddContact(SocialToken, "bob", "Bob", true);
    social.AddContact(SocialToken, "cid", "Cid", true);
    social.AddContact(SocialToken, "dan", "Dan", false);
    social.AddContact(SocialToken, "eve", "Eve", false);
    game.SetLevel("ann", 0, 0, 2500, 2);
    game.SetLevel("ann", 0, 1, 3000, 2);
    game.SetLevel("bob", 0, 0, 900, 1);
    game.SetLevel("bob", 0, 2, 1500, 1);
    for (int level = 0; level < 6; level++)
      game.SetLevel("cid", 0, level, 1000 + 500 * level, 3);
  }

  /// <summary>
  /// Runs one typed command and returns what to print.
  /// </summary>
  public static string Command(string[] words)
  {
    switch (words[0])
    {
      case "tap" when words.Length > 2:
        // A board piece: for a booster that asks for one.
        var piece = PieceAt(int.Parse(words[1]), int.Parse(words[2]));
        if (piece == null)
          return "no piece there";
        if (AppController.GetInstance().WindowsController.GetWindowsCount() > 0)
          return "a window covers the board";
        Input.SetMouseButton(0, true);
        piece.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        Input.SetMouseButton(0, false);
        piece.gameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
        Engine.RunSeconds(3);
        return "tapped " + words[1] + "," + words[2];
      case "tap":
        // A button on the open window before one of the same name behind it.
        var item = UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().Where(i => i.name == words[1] && i.enabled).OrderBy(i => !OnWindow(i)).FirstOrDefault();
        if (item == null)
          return "no button " + words[1];
        item.SimulateClick();
        Engine.RunSeconds(1);
        return "tapped " + words[1];
      case "swipe":
        int col = int.Parse(words[1]), row = int.Parse(words[2]);
        int toCol = col + (words[3] == "right" ? 1 : words[3] == "left" ? -1 : 0);
        int toRow = row + (words[3] == "down" ? 1 : words[3] == "up" ? -1 : 0);
        var from = PieceAt(col, row);
        var to = PieceAt(toCol, toRow);
        if (from == null || to == null)
          return "no piece there";
        if (AppController.GetInstance().WindowsController.GetWindowsCount() > 0)
          return "a window covers the board";
        Input.SetMouseButton(0, true);
        from.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        to.gameObject.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
        Input.SetMouseButton(0, false);
        to.gameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
        Engine.RunSeconds(3);
        return "swiped " + col + "," + row + " " + words[3];
      case "wait":
        Engine.RunSeconds(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
        return "waited";
      case "pause":
      case "resume":
        // The device sends the game to the background and brings it back, as the engine tells every script.
        Engine.Broadcast("OnApplicationPause", words[0] == "pause");
        Engine.RunSeconds(1);
        return words[0] + "d";
      case "look":
        return Look();
    }
    return "commands: tap NAME | tap COL ROW | swipe COL ROW up|down|left|right | wait SECONDS | pause | resume | look | quit";
  }

  /// <summary>
  /// A board cell in two letters: a fish's colour and its mark (what covers it, its power, a star
  /// or the first letter of a piece under it), a colour burst, a hole, or another piece by the
  /// first and last letters of its type.
  /// </summary>
  private static string Cell(BaseItem piece, BaseItem under)
  {
    if (piece == null || piece.Type == ItemType.None)
      return ". ";
    if (piece.Type == ItemType.RunFish)
      return "@ ";
    var fish = piece as Fish;
    if (piece.Type >= ItemType.FishRed && piece.Type <= ItemType.FishWhite)
      return "RGBYPOW"[piece.Type - ItemType.FishRed] + (fish == null ? " " : fish.IsEchinus() ? Math.Min(fish.GetEchinusSteps(), 9).ToString()
        : fish.IsInPackage() || fish.IsInAquarium() || fish.IsInConch() || fish.IsInOil() ? "=" : fish.IsOnSeaweed() ? "~"
        : fish.GetSuperType() != FigureType.Simple ? " +-|@hv*"[(int)fish.GetSuperType()].ToString()
        : fish.IsOnStar() ? "^" : under != null ? Cell(under, null).Substring(0, 1) : " ");
    var name = piece.Type.ToString();
    return piece.Type == ItemType.Hole ? "# " : (name.Substring(0, 1) + name.Substring(name.Length - 1)).ToLower();
  }

  /// <summary>
  /// What a text is: its object's name, or the goal that a goal counter counts (its icon).
  /// </summary>
  private static string Label(TextMesh text)
  {
    var goal = text.GetComponentInParent<TaskPanelNode>();
    return goal != null ? "goal " + goal.Type : text.name;
  }

  private static bool OnWindow(Component part)
  {
    return part.GetComponentInParent<BaseWindow>() != null;
  }

  private static BaseItem PieceAt(int col, int row)
  {
    return UnityEngine.Object.FindObjectsOfType<BaseItem>().FirstOrDefault(i => i.Coords != null && i.Coords.I == col && i.Coords.J == row && i is SelectableItem);
  }

  /// <summary>
  /// What the screen holds: the scene, the open windows, the buttons, the visible texts, coins and
  /// lives, and the board.
  /// </summary>
  public static string Look()
  {
    var text = new StringBuilder();
    text.AppendLine("scene: " + SceneManager.GetActiveScene().name);
    var app = AppController.GetInstance();
    // The window shown, and the types of all windows open (some share one class).
    if (app != null && app.WindowsController != null)
    {
      var types = Enum.GetValues(typeof(WindowType)).Cast<WindowType>().Where(app.WindowsController.IsWindowActive).ToList();
      text.AppendLine("windows: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<BaseWindow>().Select(w => w.GetType().Name)) + (types.Count > 0 ? "  (open: " + string.Join(", ", types) + ")" : ""));
    }
    text.AppendLine("coins: " + UserDataHolder.GetCoins() + "  lives: " + UserDataHolder.GetLives());
    // What the open window holds, then what lies behind it; texts by their object's name.
    bool windows = UnityEngine.Object.FindObjectsOfType<BaseWindow>().Length > 0;
    foreach (bool onWindow in windows ? new[] { true, false } : new[] { false })
    {
      string where = !windows ? "" : onWindow ? "window " : "behind ";
      text.AppendLine(where + "buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().Where(i => i.enabled && OnWindow(i) == onWindow).Select(i => i.name).Distinct()));
      var texts = UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => !string.IsNullOrEmpty(t.text) && OnWindow(t) == onWindow);
      text.AppendLine(where + "texts: " + string.Join(" | ", texts.GroupBy(Label).Select(g => g.Key + ": " + string.Join(", ", g.Select(t => t.text.Replace("\n", " "))))));
    }
    var all = UnityEngine.Object.FindObjectsOfType<BaseItem>().Where(i => i.Coords != null).ToList();
    var pieces = all.Where(i => !(i is BaseBoss)).ToList();
    if (pieces.Count > 0)
    {
      text.AppendLine("board (column across, row down; fish R G B Y P O W, marked - | line, + cross, a digit urchin's steps, = covered, ~ seaweed, ^ star, a small letter the piece under it; @ colour burst, # hole, other pieces by two letters):");
      for (int row = 0; row < 8; row++)
      {
        var cells = Enumerable.Range(0, 8).Select(col => pieces.Where(p => p.Coords.I == col && p.Coords.J == row).OrderBy(p => !(p is SelectableItem)).ToList());
        text.AppendLine((" " + string.Join(" ", cells.Select(here => Cell(here.FirstOrDefault(), here.Skip(1).FirstOrDefault())))).TrimEnd());
      }
      // A boss covers the fish from its cell on; it is told by its position and lives.
      var others = pieces.Where(p => !(p is Fish) && p.Type > ItemType.Hole).Select(p => Cell(p, null) + " " + p.Type).Distinct()
        .Concat(all.OfType<BaseBoss>().Select(b => b.GetType().Name + " at " + b.Coords.I + "," + b.Coords.J + " lives " + b.CurLives));
      if (others.Any())
        text.AppendLine("other pieces: " + string.Join(", ", others));
    }
    return text.ToString().TrimEnd();
  }
}
