using System;
using System.Linq;
using StandIns;
using UnityEngine;
using Xunit;

/// <summary>
/// The timed offers (which one is active, when one shows at start, buying one) and the special
/// season (its dates, its map and levels), reached from the menu as a player does.
/// </summary>
public class OffersTests
{
  /// <summary>
  /// Fails the test unless the command answers with exactly this name; a missing button gets
  /// another answer, which the special-season test checks.
  /// </summary>
  private static void Tap(string name)
  {
    Assert.Equal("tapped " + name, Program.Command(new[] { "tap", name }));
  }

  /// <summary>
  /// True when at least one window of type T exists; it serves both as a RunUntil condition and as
  /// a direct check.
  /// </summary>
  private static bool IsOpen<T>() where T : BaseWindow
  {
    return UnityEngine.Object.FindObjectsOfType<T>().Any();
  }

  /// <summary>
  /// Offers wait for level 10 of the first season; with today's bonus taken the map goes straight
  /// to them.
  /// </summary>
  private static void PassFirstTenLevels()
  {
    // Ten wins, levels 0 to 9, with Season left at its default; the summary's "level 10" counts
    // from one.
    for (int level = 0; level < 10; level++)
      UserDataHolder.EndBattle(new LevelEndData { IsWin = true, LevelNumber = level, Type = LevelType.Normal, Points = 1000, Stars = 3 });
    // An empty RewardData is enough to mark today's bonus as taken.
    UserDataHolder.ConsumeDailyBonus(new RewardData());
  }

  /// <summary>
  /// After the scene appears, one more second of frames lets its buttons and start-up windows exist
  /// before the next tap.
  /// </summary>
  private static void Reach(string scene)
  {
    Assert.True(World.RunUntil(() => World.Scene == scene, 10));
    Engine.RunSeconds(1);
  }

  private static void GoToMap()
  {
    Tap("PlayButtonIfGuest");
    Reach("map");
  }

  private static void SetSeason(double fromDays, double toDays)
  {
    // The dates are relative to the device clock, so (-10, -1) puts the whole season in the past
    // and (-1, 10) makes it current.
    StandInServers.Seasons.SetSeason(Constants.SPECIAL_SEASON_MODE.Value, DateTime.Now.AddDays(fromDays), DateTime.Now.AddDays(toDays));
  }

  [Fact]
  public void TheFirstOfferThatTheDataAndThePlayerAllowIsShownAndBuyingItMakesTheNextActive()
  {
    World.Start();
    Assert.Equal("PaperBoat2016", OfferUserDataHolder.GetActiveOffer());
    PassFirstTenLevels();
    GoToMap();
    Assert.True(World.RunUntil(IsOpen<PaperBoat2016OfferWindow>, 10));

    // This purchase is not paid through billing: the balance checked afterwards is 150 and the
    // same offer stays active.
    Tap("BuyButton");
    Assert.Equal(150, UserDataHolder.GetCoins());
    Assert.Equal("PaperBoat2016", OfferUserDataHolder.GetActiveOffer());

    Tap("PaperBoatButton");
    // The paid purchase takes the balance from 150 to 5150, and only then does the next offer
    // become active.
    OnePF.BillingStandIn.PayForNextPurchase();
    Tap("BuyButton");
    Assert.True(World.RunUntil(() => UserDataHolder.GetCoins() == 5150, 10));
    Assert.Equal("BoosterShopOffer2016", OfferUserDataHolder.GetActiveOffer());
  }

  [Fact]
  public void AnOfferIsShownAtStartOnlyWhenADayHasPassedSinceTheLastOne()
  {
    World.Start();
    PassFirstTenLevels();
    GoToMap();
    Assert.True(World.RunUntil(IsOpen<PaperBoat2016OfferWindow>, 10));

    World.Restart();
    GoToMap();
    Assert.False(World.RunUntil(IsOpen<PaperBoat2016OfferWindow>, 5));

    // Moves the last common-condition show back 25 hours, past the one-day gap, and saves it so
    // that the restarted game reads it.
    var shows = new OffersShowDataHolder();
    shows.Data.LastShowTimeForCommonCondition = DateTime.Now.AddHours(-25);
    shows.WriteData();
    World.Restart();
    GoToMap();
    Assert.True(World.RunUntil(IsOpen<PaperBoat2016OfferWindow>, 10));
  }

  /// <summary>
  /// Plays level 11 from the map and leaves it; the game may meet an after-game condition.
  /// </summary>
  private static void PlayLevelAndLeave(bool cancelledBankForMoves)
  {
    Tap("Level11");
    Tap("PlayButton");
    Reach("game");
    Engine.RunSeconds(1);
    // Set after a second in the level and before leaving, so the map sees the flag on return.
    OffersShowController.Instance.Conditions.IsUserCancelledBankForMoves = cancelledBankForMoves;
    Tap("ExitButton");
    Tap("LeaveButton");
    Reach("map");
  }

  [Fact]
  public void BackFromALevelAnOfferIsShownOnlyWhenTheGameMetOneOfItsConditions()
  {
    World.Start();
    PassFirstTenLevels();
    GoToMap();
    Assert.True(World.RunUntil(IsOpen<PaperBoat2016OfferWindow>, 10));
    Tap("CloseButton");

    // Without the flag no offer opens within 3 seconds; with it the same offer opens.
    PlayLevelAndLeave(false);
    Assert.False(World.RunUntil(IsOpen<PaperBoat2016OfferWindow>, 3));
    PlayLevelAndLeave(true);
    Assert.True(World.RunUntil(IsOpen<PaperBoat2016OfferWindow>, 3));
  }

  /// <summary>
  /// Goes to the map, where the season is asked of the server, and waits for the answer.
  /// </summary>
  private static void GoToMapAndLoadTheSeason()
  {
    GoToMap();
    // The map must ask the season server exactly once; the extra second lets its answer be
    // applied.
    Assert.True(World.RunUntil(() => StandInServers.Seasons.Calls.Count == 1, 5));
    Engine.RunSeconds(1);
  }

  [Fact]
  public void ASpecialSeasonOutsideItsDatesIsNotAvailableAndItsButtonStaysHidden()
  {
    World.Start(servers: () => SetSeason(-10, -1));
    PassFirstTenLevels();
    GoToMapAndLoadTheSeason();
    Assert.False(AppController.GetInstance().SpecialSeasonChecker.IsSpecialSeasonAvaliableNow(SpecialSeasonMode.Lily2016));

    World.Restart();
    GoToMap();
    // Restarted with past dates, the map has no special-season button, so the tap command reports
    // that instead of tapping.
    Assert.Equal("no button SpecialSeasonButton", Program.Command(new[] { "tap", "SpecialSeasonButton" }));
  }

  [Fact]
  public void TheSeasonsMapOpensItsLevelsInTheSpecialModeAndALeftLevelResetsItsProgress()
  {
    World.Start(servers: () => SetSeason(-1, 10));
    PassFirstTenLevels();
    GoToMapAndLoadTheSeason();
    Assert.True(AppController.GetInstance().SpecialSeasonChecker.IsSpecialSeasonAvaliableNow(SpecialSeasonMode.Lily2016));

    World.Restart();
    // A stored win of the first special level opens Level2, while Level3 stays closed and opens no
    // start window.
    SpecialSeasonUserDataHolder.EndBattle(new LevelEndData { IsWin = true, LevelNumber = 0, Points = 900, Stars = 2 });
    GoToMap();
    Tap("SpecialSeasonButton");
    Reach("special_season");
    Assert.True(IsOpen<EnterWindowSpecial>());
    Tap("CloseButton");
    Tap("Level3");
    Assert.False(IsOpen<LevelStartWindowSpecial>());
    Tap("Level2");
    Tap("PlayButton");
    Reach("game");
    Assert.Equal(SpecialSeasonMode.Lily2016, AppController.GetInstance().SpecialMode);

    Engine.RunSeconds(1);
    Tap("ExitButton");
    Tap("LeaveButton");
    Reach("special_season");
    // Leaving the level resets the special season's progress, so the earlier two-star win is gone
    // and the entry window does not show again.
    Assert.True(World.RunUntil(() => !SpecialSeasonUserDataHolder.NeedResetProgress(), 5));
    Assert.Equal(0, SpecialSeasonUserDataHolder.GetStarsForLevel(0));
    Assert.False(IsOpen<EnterWindowSpecial>());
  }

  /// <summary>
  /// The level is won with the level's own win button (hidden in the scene), which ends it as
  /// reaching the goals does.
  /// </summary>
  [Fact]
  public void AWonSpecialLevelGivesBackItsLifeAlsoAfterARestart()
  {
    World.Start(servers: () => SetSeason(-1, 10));
    PassFirstTenLevels();
    GoToMapAndLoadTheSeason();
    World.Restart();
    GoToMap();
    Tap("SpecialSeasonButton");
    Reach("special_season");
    Tap("CloseButton");
    Tap("Level1");
    Tap("PlayButton");
    Reach("game");
    // One life is in use during the level; winning returns it, and the restart shows that this was
    // saved.
    Assert.Equal(4, UserDataHolder.GetLives());

    // The win button is inactive in the scene; activating it makes it tappable.
    UnityEngine.Object.FindObjectOfType<TaskController>().WinButton.gameObject.SetActive(true);
    Tap("WinButton");
    Reach("special_season");
    Assert.Equal(5, UserDataHolder.GetLives());
    World.Restart();

    Assert.Equal(5, UserDataHolder.GetLives());
  }
}
