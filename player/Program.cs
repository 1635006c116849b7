using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part of running the game. It runs as a device (Android), keeps
/// PlayerPrefs in the folder that GAME_DATA_PATH names, starts the server stand-ins (which turn
/// GAME_HOSTS on), builds the first scene and runs frames; then it takes typed commands:
/// tap NAME | swipe COL ROW up|down|left|right | wait SECONDS | look | quit.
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
    Engine.Reset(Environment.TickCount);
    Engine.RealTime = true;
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

  /// <summary>
  /// Runs one typed command and returns what to print.
  /// </summary>
  public static string Command(string[] words)
  {
    switch (words[0])
    {
      case "tap":
        var item = UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().FirstOrDefault(i => i.name == words[1] && i.enabled);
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
      case "look":
        return Look();
    }
    return "commands: tap NAME | swipe COL ROW up|down|left|right | wait SECONDS | look | quit";
  }

  private static string Letter(BaseItem piece)
  {
    if (piece == null || piece.Type == ItemType.None)
      return ".";
    if (piece.Type >= ItemType.FishRed && piece.Type <= ItemType.FishWhite)
      return "RGBYPOW"[piece.Type - ItemType.FishRed].ToString();
    return piece.Type == ItemType.Hole ? "#" : piece.Type.ToString().Substring(0, 1).ToLower();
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
    if (app != null && app.WindowsController != null)
      text.AppendLine("windows: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<BaseWindow>().Select(w => w.GetType().Name)));
    text.AppendLine("coins: " + UserDataHolder.GetCoins() + "  lives: " + UserDataHolder.GetLives());
    text.AppendLine("buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().Where(i => i.enabled).Select(i => i.name).Distinct()));
    text.AppendLine("texts: " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.text.Replace("\n", " "))));
    var pieces = UnityEngine.Object.FindObjectsOfType<BaseItem>().Where(i => i.Coords != null).ToList();
    if (pieces.Count > 0)
    {
      text.AppendLine("board (column across, row down; fish R G B Y P O W, # hole, other pieces lower case):");
      for (int row = 0; row < 8; row++)
      {
        for (int col = 0; col < 8; col++)
        {
          var piece = pieces.FirstOrDefault(p => p.Coords.I == col && p.Coords.J == row && !(p is BaseBoss));
          text.Append(" " + Letter(piece));
        }
        text.AppendLine();
      }
    }
    return text.ToString().TrimEnd();
  }
}
