/*
 * Tests that drive the game through World, Program.Command and the saved user data, then check the
 * results after restarts, pauses and server replies. LeaveFor edits the saved data directly, so it
 * is followed by World.Restart before its effect is checked. Events reach the tracker through the
 * event store, and SendStoredEvents waits for that store to empty before batches are counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using StandIns;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's data across restarts, lives coming back, the chosen language and its texts,
/// analytics batches and the sync merge.
/// </summary>
public class CoreTests
{
  private static void Tap(string name)
  {
    // The command's reply must be exactly "tapped " and the name, so a missing button fails the
    // test here.
    Assert.Equal("tapped " + name, Program.Command(new[] { "tap", name }));
  }

  private static LevelEndData Win(LevelType type, int level, int points, int stars)
  {
    return new LevelEndData { IsWin = true, Season = 0, LevelNumber = level, Type = type, Points = points, Stars = stars };
  }

  /// <summary>
  /// Backdates the saved start of the lives' refill, as if the player had been away that long.
  /// </summary>
  private static void LeaveFor(TimeSpan away, int lives)
  {
    UserData data = PlayerPrefsSaver.ReadUserData();
    data.Lives = lives;
    // Written with UserData.TIME_PATTERN so that the restarted game reads it back the same way it
    // reads its own saves.
    data.LiveTime = (DateTime.Now - away).ToString(UserData.TIME_PATTERN);
    PlayerPrefsSaver.WriteUserData(data);
  }

  private static EventStorage Storage
  {
    get { return EventTracker.Instance.EventStorage; }
  }

  /// <summary>
  /// The pause (10.16) and resume (10.15) events among those that the tracker took.
  /// </summary>
  private static string[] PauseEvents(IEnumerable<TrackerServer.Batch> batches)
  {
    // Other events in the batches are filtered out, so only the pause and resume order is
    // compared.
    return batches.SelectMany(b => b.Events).Select(e => (string)e["event_id"]).Where(id => id == "10.16" || id == "10.15").ToArray();
  }

  private static void SendStoredEvents()
  {
    // Fails if the store still holds events once the limit of 120 is reached.
    Assert.True(World.RunUntil(() => !Storage.Get().Any(), 120), "stored events were not sent");
  }

  [Fact]
  public void CoinsLivesAndLevelProgressSurviveARestart()
  {
    World.Start();
    UserDataHolder.EndBattle(Win(LevelType.Normal, 0, 1500, 2));
    UserDataHolder.EndBattle(Win(LevelType.Bonus, 0, 900, 1));
    // Starting a battle spends a life, so five lives become the 4 asserted below.
    AppController.GetInstance().StartBattle();

    World.Restart();

    // The asserts expect both wins' rewards and the spent life to come back from the save, while
    // only the normal level's 1500 points and 2 stars are checked.
    Assert.Equal(250, UserDataHolder.GetCoins());
    Assert.Equal(4, UserDataHolder.GetLives());
    Assert.Equal(1500, UserDataHolder.GetScoreForLevel(0, 0));
    Assert.Equal(2, UserDataHolder.GetStarsForLevel(0, 0));
  }

  [Fact]
  public void ASpentLifeComesBackOnTheMapWhenItsThirtyMinutesAreUp()
  {
    World.Start();
    // 1798 seconds is two seconds short of the 1800 in thirty minutes, so the life must not be
    // back yet on the map.
    LeaveFor(TimeSpan.FromSeconds(1798), 4);
    World.Restart();
    AppController.GetInstance().LoadSceneAsync("map");
    Assert.True(World.RunUntil(() => World.Scene == "map", 10));
    Assert.Equal(4, UserDataHolder.GetLives());

    // With real time on, the missing two seconds pass within the limit of 6.
    Engine.RealTime = true;
    Assert.True(World.RunUntil(() => UserDataHolder.GetLives() == 5, 6), "the life did not come back");
  }

  /// <summary>
  /// Sent to the background with a life missing, the game schedules "lives are full" for when
  /// they are; coming back clears it. With five lives nothing is scheduled.
  /// </summary>
  [Fact]
  public void APauseSchedulesTheLivesFullNotificationOnlyWithALifeMissingAndResumingClearsIt()
  {
    World.Start();
    Assert.Equal("paused", Program.Command(new[] { "pause" }));
    Assert.Empty(Pushwoosh.PushwooshProxy.Scheduled);
    Assert.Equal("resumed", Program.Command(new[] { "resume" }));

    UserDataHolder.StartBattle();
    Program.Command(new[] { "pause" });
    var notification = Assert.Single(Pushwoosh.PushwooshProxy.Scheduled);
    Assert.Equal(LangManager.GetText(LangElement.NotificationLivesFullMessage), notification.Key);
    // The one missing life refills within 1800 seconds, so the scheduled delay falls a little
    // under that.
    Assert.InRange(notification.Value, 1700, 1800);
    Program.Command(new[] { "resume" });
    Assert.Empty(Pushwoosh.PushwooshProxy.Scheduled);
  }

  [Fact]
  public void TheChosenLanguageComesBackAfterARestart()
  {
    World.Start();
    Tap("SettingsButton");
    Tap("LangButton");
    Tap("LanguageRU");

    World.Restart();

    Assert.Equal(LangType.RU, LangManager.GetCurrentLanguage());
    Assert.Equal("Попросить друзей", LangManager.GetText(LangElement.AskFriends));
    Assert.Equal("logo_ru", AppController.GetInstance().GetComponentInChildren<LogoController>().Logos[1].CurrentSprite.name);
    Tap("SettingsButton");
    Assert.Equal("flag_ru", UnityEngine.Object.FindObjectOfType<SettingsWindow>().LangButton.GetComponentInChildren<tk2dSprite>().CurrentSprite.name);
  }

  [Fact]
  public void TimerTextsShowHoursUpToADayThenDaysInTheLanguagesForm()
  {
    World.Start();
    // Exactly 24 hours still shows as hours. In the next line, one day and five hours shows only
    // "1 day".
    Assert.Equal("24:00:00", TimerHelper.FormatTimer(TimeSpan.FromHours(24)));
    Assert.Equal("1 day", TimerHelper.FormatTimer(new TimeSpan(1, 5, 0, 0)));
    LangManager.ChangeLanguage(LangType.RU);
    // 22 days takes the Russian plural form.
    Assert.Equal("22 дня", TimerHelper.FormatTimer(new TimeSpan(22, 3, 0, 0)));
  }

  /// <summary>
  /// A pause event is stored at once; with the resumes and the pauses after it, the events go to
  /// the tracker in batches of at most ten, each once and in order, and leave the store.
  /// </summary>
  [Fact]
  public void EventsAreStoredThenSentInBatchesEachOnceInOrder()
  {
    World.Start();
    SendStoredEvents();
    // The warm-up send above leaves only this test's batches after this count.
    int before = StandInServers.Tracker.Batches.Count;

    Engine.Broadcast("OnApplicationPause", true);
    Assert.Contains(Storage.Get(), e => e["event_id"].Value == "10.16");
    Engine.Broadcast("OnApplicationPause", false);
    // Starting from 1, six more pause and resume pairs make seven in all, 14 events, so batches of
    // at most ten need at least two.
    for (int i = 1; i < 7; i++)
    {
      Engine.Broadcast("OnApplicationPause", true);
      Engine.Broadcast("OnApplicationPause", false);
    }
    SendStoredEvents();

    var batches = StandInServers.Tracker.Batches.Skip(before).ToList();
    Assert.True(batches.Count >= 2 && batches.All(b => b.Path == "/packet" && b.Events.Count <= 10));
    Assert.Equal(Enumerable.Repeat(new[] { "10.16", "10.15" }, 7).SelectMany(p => p), PauseEvents(batches));
  }

  [Fact]
  public void ASyncReplyOnlyRaisesTheLocalProgressAndOpensSeasons()
  {
    World.Start();
    UserDataHolder.EndBattle(Win(LevelType.Normal, 0, 1500, 2));
    var reply = new ServerDataModel.SocialPlayerData();
    reply.ReadFromJson("{\"requestId\":1,\"success\":true,\"data\":{\"player\":{\"seasons\":[{\"levels\":["
      + "{\"score\":1000,\"stars\":3,\"moves\":0,\"time\":0},{\"score\":700,\"stars\":5,\"moves\":0,\"time\":0}],"
      + "\"bonus_levels\":[]}],\"unlocked_levels\":[true]}}}");

    // Level 0 keeps the local 1500 points but takes the reply's 3 stars. Level 1 takes 700, with
    // its 5 stars held to 3. unlocked_levels [true] opens season 1 but not season 2.
    UserDataHolder.RefreshUserProgress(new SyncHelper(), reply);

    Assert.Equal(1500, UserDataHolder.GetScoreForLevel(0, 0));
    Assert.Equal(3, UserDataHolder.GetStarsForLevel(0, 0));
    Assert.Equal(700, UserDataHolder.GetScoreForLevel(0, 1));
    Assert.Equal(3, UserDataHolder.GetStarsForLevel(0, 1));
    Assert.True(UserDataHolder.IsSeasonOpened(1));
    Assert.False(UserDataHolder.IsSeasonOpened(2));
  }

  [Fact]
  public void LivesAfterALongAbsenceComeBackOnePerHalfHourKeepingTheRest()
  {
    World.Start();
    // 95 minutes is three full half hours, bringing 1 life up to 4. The five minutes left over
    // show in the timer as about 300 seconds, give or take run time.
    LeaveFor(TimeSpan.FromMinutes(95), 1);

    World.Restart();

    Assert.Equal(4, UserDataHolder.GetLives());
    Assert.InRange(UserDataHolder.GetTimer(), 299, 302);
  }
}
