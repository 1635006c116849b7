using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu, the map and the settings, reached as a player reaches them: wins are recorded through
/// UserDataHolder.EndBattle, as the level does, and the menu's Play opens the map.
/// </summary>
public class MapTests
{
  [Fact]
  public void TheMapShowsTheLevelButtonsOfTheSeasonThatProgressOpened()
  {
    World.Start();
    Win(0, 0, 39);
    UserDataHolder.OpenSeason(1);
    Win(1, 0, 1, 2);

    ToMap();

    Assert.Equal("41", Button("Level1").LevelNumberTextMesh.text);
    Assert.Equal("80", Button("Level40").LevelNumberTextMesh.text);
    Assert.Equal("cap_passed", Button("Level4").MainSprite.CurrentSprite.name);
    Assert.True(Button("Level4").GetActiveState());
    Assert.Equal("cap_closed", Button("Level5").MainSprite.CurrentSprite.name);
    Assert.True(Item("SeasonDecreaseButton").gameObject.activeInHierarchy);
  }

  [Fact]
  public void TheSettingsMusicAndSoundSwitchesAreSavedAndReadBack()
  {
    World.Start();
    Tap("SettingsButton");
    Tap("MusicButton");
    Tap("SoundButton");
    Assert.False(AppController.GetInstance().TitleMusic.isPlaying);

    World.Restart();
    Tap("SettingsButton");

    var window = Object.FindObjectOfType<SettingsWindow>();
    Assert.False(UserDataHolder.Options.Music);
    Assert.False(UserDataHolder.Options.Sound);
    Assert.True(window.MusicLine.activeSelf);
    Assert.True(window.SoundLine.activeSelf);
    Assert.False(AppController.GetInstance().TitleMusic.isPlaying);
  }

  [Fact]
  public void ALevelButtonOpensTheLevelStartOnlyWithLivesAndItsPlayStartsTheChosenMode()
  {
    World.Start();
    Win(0, 0);
    ToMap();

    Tap("Level3");
    Assert.Equal(0, Windows.GetWindowsCount());
    Tap("Level1");
    Assert.True(Windows.IsWindowActive(WindowType.LevelStart));
    Assert.False(Item("TimeModeButton").gameObject.activeSelf);
    Tap("JarModeButton");
    Tap("PlayButton");
    Assert.True(World.RunUntil(() => World.Scene == "game", 5));
    Assert.Equal(LevelType.Jar, AppController.GetInstance().currentLevelVersion);
    Assert.Equal(4, UserDataHolder.GetLives());

    while (UserDataHolder.GetLives() > 0)
      UserDataHolder.StartBattle();
    AppController.GetInstance().LoadSceneAsync("map");
    Assert.True(World.RunUntil(() => World.Scene == "map", 5));
    CloseWindows();
    Tap("Level1");
    // Without lives the cross-promo banner that the menu loaded comes first; its Play opens the
    // store (the promoted app is not installed), then the lives window.
    Assert.NotNull(Object.FindObjectOfType<CrossPromoWindow>());
    Tap("PlayButton");
    Assert.StartsWith("market://", Application.OpenedUrls.Last());
    Assert.True(Windows.IsWindowActive(WindowType.BuyLives));
    Assert.False(Windows.IsWindowActive(WindowType.LevelStart));
  }

  [Fact]
  public void OnceTheJarModeIsWonTheFirstLevelsTipTellsOfTheTimeMode()
  {
    World.Start();
    Win(0, 0);
    UserDataHolder.EndBattle(new LevelEndData { IsWin = true, Season = 0, LevelNumber = 0, Type = LevelType.Jar, Points = 8000, Stars = 3 });
    ToMap();

    Tap("Level1");
    Assert.Contains("Text: " + I2.Loc.LangManager.GetText(I2.Loc.LangElement.LevelWindowTutorial2), Program.Look());
  }

  [Fact]
  public void TheSeasonArrowsBrowseOnlyUpToTheSeasonAfterTheLastPassedOne()
  {
    World.Start();
    Win(0, 0, 39);
    UserDataHolder.OpenSeason(1);
    ToMap();

    Tap("SeasonDecreaseButton");
    Assert.Equal("1", Button("Level1").LevelNumberTextMesh.text);
    Assert.False(Item("SeasonDecreaseButton").gameObject.activeSelf);
    Tap("SeasonIncreaseButton");
    Assert.Equal("41", Button("Level1").LevelNumberTextMesh.text);
    Tap("SeasonIncreaseButton");
    Assert.Equal("41", Button("Level1").LevelNumberTextMesh.text);
    Assert.True(Windows.IsWindowActive(WindowType.BlockSeason));
  }

  private static WindowsController Windows
  {
    get { return AppController.GetInstance().WindowsController; }
  }

  /// <summary>
  /// Records three-star wins of the levels (the first and the last one of a season are enough for
  /// the map to count the season as passed).
  /// </summary>
  private static void Win(int season, params int[] levels)
  {
    foreach (int level in levels)
      UserDataHolder.EndBattle(new LevelEndData { IsWin = true, Season = season, LevelNumber = level, Type = LevelType.Normal, Points = 8000, Stars = 3 });
  }

  /// <summary>
  /// Plays from the menu (the map once the first level is won) and closes the windows that the map
  /// opens on its start.
  /// </summary>
  private static void ToMap()
  {
    Tap("PlayButtonIfGuest");
    Assert.True(World.RunUntil(() => World.Scene == "map", 10));
    CloseWindows();
  }

  /// <summary>
  /// Closes the windows (daily bonus, offers) as they come, until none came for two seconds.
  /// </summary>
  private static void CloseWindows()
  {
    for (int quiet = 0, i = 0; quiet < 2 && i < 10; i++)
    {
      Engine.RunSeconds(1);
      if (Windows.GetWindowsCount() == 0)
        quiet++;
      else
      {
        quiet = 0;
        Tap("CloseButton");
      }
    }
    Assert.Equal(0, Windows.GetWindowsCount());
  }

  /// <summary>
  /// The menu's windows tester opens the rating: a star lights the stars up to it and shows the
  /// rate button; three stars ask for feedback by mail, four open the store. Its treasure test
  /// gives the treasure window its coins.
  /// </summary>
  [Fact]
  public void TheTestersRatingSendsFewStarsToMailAndManyToTheStoreAndItsTreasureShowsTheCoins()
  {
    World.Start();
    Tap("WindowsTestButton");
    Tap("Rate");
    Tap("Star3");
    Assert.Equal(new[] { true, true, true, false, false }, Object.FindObjectsOfType<StarButton>().OrderBy(s => s.name).Select(s => s.IsStarActive()));
    Tap("_rateButton");
    Assert.StartsWith("mailto:", Application.OpenedUrls.Last());
    Tap("Rate");
    Tap("Star4");
    Tap("_rateButton");
    Assert.StartsWith("market://", Application.OpenedUrls.Last());

    Tap("Treasure");
    Assert.Contains("120 coins", Program.Look());
  }

  private static void Tap(string name)
  {
    Assert.Equal("tapped " + name, Program.Command(new[] { "tap", name }));
  }

  private static tk2dUIItem Item(string name)
  {
    return Object.FindObjectsOfType<tk2dUIItem>(true).First(i => i.name == name);
  }

  private static PlayButtonController Button(string name)
  {
    return Item(name).GetComponent<PlayButtonController>();
  }
}
