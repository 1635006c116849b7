using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level scene, reached as the level buttons do (AppController's season, level and version,
/// then StartBattle), played with the player's swipe and tap commands.
/// </summary>
public class FieldTests
{
  private static TaskController Play(int level, LevelType version = LevelType.Normal)
  {
    World.Start();
    var ac = AppController.GetInstance();
    ac.currentSeason = 0;
    ac.currentLevel = level;
    ac.currentLevelVersion = version;
    ac.StartBattle();
    Assert.True(World.RunUntil(() => World.Scene == "game" && Object.FindObjectOfType<Fish>() != null && Windows == 0 && !Locked, 30), "the level did not start");
    return Object.FindObjectOfType<TaskController>();
  }

  private static int Windows => AppController.GetInstance().WindowsController.GetWindowsCount();
  private static bool Locked => Object.FindObjectOfType<FieldController>().GetInputLockedState();

  /// <summary>The fish on the board by column and row (0 where there is none).</summary>
  private static int[,] Board(bool movableOnly = false)
  {
    var board = new int[8, 8];
    foreach (var f in Object.FindObjectsOfType<Fish>())
      if (f.Coords != null && f.Coords.OnField() && (!movableOnly || !(f.IsInAquarium() || f.IsInConch() || f.IsInOil() || f.IsOnEel() || f.IsOnSeaweed())))
        board[f.Coords.I, f.Coords.J] = (int)f.Type;
    return board;
  }

  private static bool HasLine(int[,] b)
  {
    for (int i = 0; i < 8; i++)
      for (int j = 0; j < 8; j++)
        if (b[i, j] > 0 && b[i, j] <= 7 && (i < 6 && b[i + 1, j] == b[i, j] && b[i + 2, j] == b[i, j] || j < 6 && b[i, j + 1] == b[i, j] && b[i, j + 2] == b[i, j]))
          return true;
    return false;
  }

  /// <summary>A swap of two movable neighbours (right or down) that makes a line, or makes none.</summary>
  private static string[] FindSwap(bool makesLine)
  {
    var b = Board(true);
    for (int i = 0; i < 8; i++)
      for (int j = 0; j < 8; j++)
        foreach (var (di, dj, dir) in new[] { (1, 0, "right"), (0, 1, "down") })
        {
          if (i + di > 7 || j + dj > 7 || b[i, j] == 0 || b[i + di, j + dj] == 0 || b[i, j] == b[i + di, j + dj])
            continue;
          (b[i, j], b[i + di, j + dj]) = (b[i + di, j + dj], b[i, j]);
          bool line = HasLine(b);
          (b[i, j], b[i + di, j + dj]) = (b[i + di, j + dj], b[i, j]);
          if (line == makesLine)
            return new[] { "swipe", i.ToString(), j.ToString(), dir };
        }
    return null;
  }

  /// <summary>
  /// Paints a board with no line: the given cells in their colours, the other fish in a pattern of
  /// red, green, blue and yellow.
  /// </summary>
  private static void Paint(Dictionary<(int, int), ItemType> cells)
  {
    foreach (var fish in Object.FindObjectsOfType<Fish>())
      fish.Type = cells.TryGetValue((fish.Coords.I, fish.Coords.J), out var type) ? type : (ItemType)((fish.Coords.I + 2 * fish.Coords.J) % 4 + 1);
  }

  private static void Swipe(string[] swipe)
  {
    Assert.StartsWith("swiped", Program.Command(swipe));
    Assert.True(World.RunUntil(() => !Locked || Windows > 0, 30));
  }

  /// <summary>The same press and drag as the swipe command, waiting only until the board settles.</summary>
  private static void QuickSwipe(string[] swipe)
  {
    int i = int.Parse(swipe[1]), j = int.Parse(swipe[2]);
    var pieces = Object.FindObjectsOfType<SelectableItem>().Where(p => p.Coords != null).ToList();
    Input.SetMouseButton(0, true);
    pieces.First(p => p.Coords.I == i && p.Coords.J == j).SendMessage("OnMouseDown");
    pieces.First(p => p.Coords.I == i + (swipe[3] == "right" ? 1 : 0) && p.Coords.J == j + (swipe[3] == "down" ? 1 : 0)).SendMessage("OnMouseEnter");
    Input.SetMouseButton(0, false);
    Engine.RunFrames(2);
    Assert.True(World.RunUntil(() => !Locked || Windows > 0, 30));
  }

  private static void Tap(string name) => Assert.Equal("tapped " + name, Program.Command(new[] { "tap", name }));

  /// <summary>Closes each window that opens until the map is loaded.</summary>
  private static void CloseWindowsUntilTheMap()
  {
    while (World.RunUntil(() => Windows > 0 || World.Scene == "map", 30) && World.Scene != "map")
      Tap(Object.FindObjectsOfType<tk2dUIItem>().Any(b => b.name == "CloseButton") ? "CloseButton" : "_closeButton");
    Assert.Equal("map", World.Scene);
  }

  [Fact]
  public void ALevelFromTheDataIsGeneratedWithNoLineOfThree()
  {
    var task = Play(0);

    var board = Board();
    Assert.False(HasLine(board));
    Assert.Equal(36, board.Cast<int>().Count(t => t > 0));
    Assert.Equal(15, task.GetCurrentMoves());
    Assert.Equal(15, task.GetTaskCount(TaskType.anyColor));
    // The boosters are locked on the first levels: no count shows on them.
    Assert.DoesNotContain(Object.FindObjectsOfType<TextMesh>(), t => t.name.EndsWith("Quantity"));
  }

  [Fact]
  public void ASwapThatMakesALineRemovesItRefillsTheBoardAndCountsTowardTheGoal()
  {
    var task = Play(0);

    Swipe(FindSwap(true));

    var board = Board();
    Assert.False(HasLine(board));
    Assert.Equal(36, board.Cast<int>().Count(t => t > 0));
    Assert.Equal(1, task.UsedSteps);
    Assert.True(task.GetTaskCount(TaskType.anyColor) <= 12);
    // The tutorial's last words go two seconds after the swap.
    var tutorialText = Object.FindObjectOfType<FieldTutorialsContoller>().YourselfText;
    Assert.NotEmpty(tutorialText.Text);
    Engine.RunSeconds(2);
    Assert.False(tutorialText.gameObject.activeInHierarchy);
  }

  /// <summary>The fish that a match removes go to Play Games as steps of their colours' achievements.</summary>
  [Fact]
  public void MatchedFishAreReportedToPlayGamesAsAchievementSteps()
  {
    Play(0);

    Swipe(FindSwap(true));
    Engine.RunSeconds(3);

    Assert.True(GooglePlayGames.PlayGamesPlatform.Instance.AchievementSteps.Values.Sum() >= 3);
  }

  [Fact]
  public void ASwapThatMakesNoLineSwapsBackAndCostsNoMove()
  {
    var task = Play(0);
    var before = Board();

    Swipe(FindSwap(false));

    Assert.Equal(before, Board());
    Assert.Equal(15, task.GetCurrentMoves());
    Assert.Equal(0, task.UsedSteps);
  }

  [Theory]
  [InlineData("4", FigureType.LongHorizontal)]
  [InlineData("5", FigureType.SuperLong)]
  [InlineData("L", FigureType.Cross)]
  public void FourInALineFiveInALineAndACrossLeaveTheirSpecialPiece(string shape, FigureType expected)
  {
    Play(0);
    // A board with no line; purple (a colour the level never refills) forms the shape once the
    // piece at column 2, row 1 is swapped down.
    var cells = new List<(int, int)> { (0, 2), (1, 2), (2, 1) };
    cells.AddRange(shape == "4" ? new[] { (3, 2) } : shape == "5" ? new[] { (3, 2), (4, 2) } : new[] { (2, 3), (2, 4) });
    Paint(cells.ToDictionary(c => c, c => ItemType.FishPurple));

    Swipe(new[] { "swipe", "2", "1", "down" });

    var special = Assert.Single(Object.FindObjectsOfType<Fish>(), f => f.Type == ItemType.FishPurple || f.Type == ItemType.RunFish);
    Assert.Equal(expected, special.GetSuperType());
    Assert.Equal(expected == FigureType.SuperLong, special.Type == ItemType.RunFish);
  }

  /// <summary>
  /// A boot reaches the bottom in the cascade in which a line fish fires down its column; the boot
  /// is collected first, and the board must still settle.
  /// </summary>
  [Fact]
  public void ABootCollectedWhileALineFiresThroughItsColumnLeavesTheBoardPlayable()
  {
    var task = Play(7);
    var boot = Object.FindObjectsOfType<Boot>().Single(b => b.Coords.I == 2);
    // Orange and white, colours the level never refills: two lines at once under the boot at
    // column 2, row 0 drop it one above the bottom.
    const ItemType o = ItemType.FishOrange, w = ItemType.FishWhite;
    Paint(new Dictionary<(int, int), ItemType> { [(2, 1)] = o, [(2, 2)] = o, [(2, 4)] = o, [(2, 3)] = w, [(2, 5)] = w, [(2, 6)] = w });
    QuickSwipe(new[] { "swipe", "2", "3", "down" });
    Assert.Equal((2, 6), (boot.Coords.I, boot.Coords.J));

    // The bottom line drops the boot to the bottom and the white fish above it into a line with a
    // vertical line fish, which fires down the boot's column in the same cascade.
    Paint(new Dictionary<(int, int), ItemType> { [(1, 7)] = o, [(2, 7)] = o, [(3, 6)] = o, [(2, 5)] = w, [(3, 5)] = w, [(4, 6)] = w });
    Object.FindObjectsOfType<Fish>().Single(f => f.Coords.I == 2 && f.Coords.J == 5).ChangeSuperType(FigureType.LongVertical);
    QuickSwipe(new[] { "swipe", "3", "6", "down" });

    Assert.False(Locked);
    Assert.False(boot);
    Swipe(FindSwap(true));
    Assert.Equal(3, task.UsedSteps);
  }

  /// <summary>Swaps lines until the level's goals are reached.</summary>
  private static void Win(TaskController task)
  {
    for (int n = 0; n < 25 && !task.GetIsWinState(); n++)
      QuickSwipe(FindSwap(true));
    Assert.True(task.GetIsWinState());
  }

  [Fact]
  public void ReachingTheGoalsWinsSavesTheLevelAndReturnsTheLifeAndTheMap()
  {
    var task = Play(0);

    Win(task);
    CloseWindowsUntilTheMap();

    Assert.True(UserDataHolder.IsLevelPassed(0, 0, LevelType.Normal));
    Assert.Equal(5, UserDataHolder.GetLives());
  }

  [Fact]
  public void TheFirstWinOfABonusLevelShowsItsTreasureCoinsThenTheMap()
  {
    var task = Play(0, LevelType.Bonus);
    int coins = UserDataHolder.GetCoins();

    Win(task);
    Assert.True(World.RunUntil(() => Object.FindObjectOfType<TreasureWindow>() != null, 30), "no treasure window");
    Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "100 coins");
    Assert.Equal(coins + 100, UserDataHolder.GetCoins());
    Tap("TakeButton");

    Assert.True(World.RunUntil(() => World.Scene == "map", 30));
  }

  [Fact]
  public void RunningOutOfMovesOffersMoreThenLosesTheLevelAndItsLife()
  {
    var task = Play(15);

    for (int n = 0; n < 40 && Windows == 0; n++)
      QuickSwipe(FindSwap(true));
    Assert.Equal(0, task.GetCurrentMoves());
    Assert.NotNull(Object.FindObjectOfType<EndMovesWindow>());
    Tap("CloseButton");
    Assert.True(task.GetIsLooseState());
    CloseWindowsUntilTheMap();

    Assert.False(UserDataHolder.IsLevelPassed(0, 15, LevelType.Normal));
    Assert.Equal(4, UserDataHolder.GetLives());
  }

  [Fact]
  public void TheOctopusThrowsABombEveryThreeMovesOnATimeLevelToo()
  {
    Play(34, LevelType.Time);

    for (int n = 0; n < 3; n++)
      QuickSwipe(FindSwap(true));

    Assert.Contains(Object.FindObjectsOfType<Fish>(), f => f.IsEchinus());
    Assert.DoesNotContain(Object.FindObjectsOfType<Fish>(), f => f.Type == ItemType.FishOrange || f.Type == ItemType.FishWhite);
  }

  [Fact]
  public void TheExitButtonAsksThenLeavesTheLevelForTheMap()
  {
    Play(0);

    Tap("ExitButton");
    Tap("CloseButton");
    Assert.Equal(0, Windows);
    Tap("ExitButton");
    Tap("LeaveButton");

    Assert.True(World.RunUntil(() => World.Scene == "map", 10));
  }

  [Theory]
  [InlineData("HoopButton", BonusTypes.Hoop)]
  [InlineData("DolphinButton", BonusTypes.Dolphin)]
  [InlineData("TornadoButton", BonusTypes.Tornado)]
  public void ABoosterActsOnThePressedPieceSpendsOneFromStockAndNoMove(string button, BonusTypes type)
  {
    var task = Play(14);
    var before = Board();

    Tap(button);
    Swipe(new[] { "swipe", "1", "1", "right" });

    Assert.NotEqual(before, Board());
    Assert.False(HasLine(Board()));
    Assert.Equal(0, UserDataHolder.GetBonus(type));
    Assert.Equal(0, task.UsedSteps);
  }

  [Fact]
  public void SeaFriendsShowAFriendForEachTenLevelsPassed()
  {
    World.Start();
    UserDataHolder.EndBattle(new LevelEndData { IsWin = true, Season = 0, LevelNumber = 9, Type = LevelType.Normal, Points = 5000, Stars = 1 });

    AppController.GetInstance().LoadSceneAsync("seafriends");
    Assert.True(World.RunUntil(() => World.Scene == "seafriends", 10));
    Engine.RunFrames(2);

    var seasons = Object.FindObjectsOfType<SavedFishesSubgroup>().ToDictionary(g => g.name, g => g.items.Select(i => i.GetComponent<MeshRenderer>().enabled).ToArray());
    Assert.Equal(new[] { true, false, false, false }, seasons["Season0"]);
    Assert.DoesNotContain(true, seasons["Season1"]);
    Tap("BackButton");
    Assert.True(World.RunUntil(() => World.Scene == "map", 10));
  }
}
