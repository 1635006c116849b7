using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using StandIns;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs that reach a server, through the game's code against the stand-ins: the progress sync,
/// the analytics batches, the daily bonus time check and the update check.
/// </summary>
public class NetworkTests
{
  private const string Token = "ann-token";

  /// <summary>
  /// Runs frames paced to real time, as the player does, so that the game's own timeouts (counted
  /// in game time) cannot run out while a loopback answer is on its way.
  /// </summary>
  private static bool RunRealTime(Func<bool> condition, float seconds)
  {
    Engine.RealTime = true;
    try { return World.RunUntil(condition, seconds); }
    finally { Engine.RealTime = false; }
  }

  /// <summary>
  /// Ann (with her friend Bob) logs in from the menu's guest Play button: the social app opens and
  /// comes back to the game with her token. She has won level 1 on this device before.
  /// </summary>
  private static void LogInFromTheMenu()
  {
    World.Start();
    StandInServers.Social.AddUser(Token, "ann", "Ann");
    StandInServers.Social.AddContact(Token, "bob", "Bob", true);
    StandInServers.Game.SetLevel("bob", 0, 0, 900, 1);
    StandInServers.Game.SetLevel("ann", 0, 1, 5000, 3); // played on another device
    UserDataHolder.EndBattle(new LevelEndData { IsWin = true, Season = 0, LevelNumber = 0, Type = LevelType.Normal, Points = 1200, Stars = 2 });
    SocialNetworks.SocialApp.Install(Token);
    UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().First(i => i.name == "PlayButtonIfGuest").SimulateClick();
    SocialWorker social = AppController.GetInstance().SocialWorker;
    Assert.True(RunRealTime(() => World.Scene == "map" && social.WasLoginedBefore() && !social.IsSyncStarted(), 10), "the login did not finish");
  }

  [Fact]
  public void ASyncSendsTheProgressAndMergesTheServersAnswer()
  {
    LogInFromTheMenu();
    // The second bonus level is won with the first one never played.
    UserDataHolder.EndBattle(new LevelEndData { IsWin = true, Season = 0, LevelNumber = 1, Type = LevelType.Bonus, Points = 800, Stars = 1 });
    // Back on the map after a pause, the map syncs again.
    int logins = StandInServers.Game.Messages.Count;
    Engine.Broadcast("OnApplicationPause", true);
    Engine.Broadcast("OnApplicationPause", false);
    SocialWorker social = AppController.GetInstance().SocialWorker;
    Assert.True(RunRealTime(() => StandInServers.Game.Messages.Count > logins && !social.IsSyncStarted(), 5), "no sync on resume");

    var sent = StandInServers.Game.Messages.Select(JObject.Parse).ToList();
    Assert.Equal("authentication/start", (string)sent[0]["method"]);
    Assert.Equal("player/sync", (string)sent.Last()["method"]);
    Assert.Equal("ann", (string)sent[0]["params"]["ppid"]);
    Assert.Equal(new[] { "bob" }, sent[0]["params"]["friends"].Select(f => (string)f));
    JToken level1 = sent[0]["params"]["seasons"][0]["levels"][0];
    Assert.Equal(1200, (int)level1["score"]);
    Assert.Equal(2, (int)level1["stars"]);
    Assert.Equal(800, (int)sent.Last()["params"]["seasons"][0]["bonus_levels"][1]["score"]);
    // The server's level 2 is merged into the local progress, and the local level 1 is kept.
    Assert.Equal(5000, UserDataHolder.GetScoreForLevel(0, 1));
    Assert.Equal(3, UserDataHolder.GetStarsForLevel(0, 1));
    Assert.Equal(1200, UserDataHolder.GetScoreForLevel(0, 0));
    Assert.Equal(1200, StandInServers.Game.Players["ann"].Seasons[0].Levels[0].Score);
  }

  [Fact]
  public void AnalyticsEventsArriveAtTheTrackerEachOnce()
  {
    World.Start();
    // This run's events, by its install time (the tracker's cache outlives an earlier test's world).
    string installTime = PlayerPrefs.GetString("install_time");
    Func<string[]> events = () => StandInServers.Tracker.Events.Where(e => (string)e["install_time"] == installTime).Select(e => e.ToString()).ToArray();

    Assert.True(World.RunUntil(() => events().Count(e => e.Contains("\"appstart\"")) == 2, 60), "the start's events did not reach the tracker");
    Engine.RunSeconds(20); // later batches carry none of them again

    string[] names = events().Select(e => (string)JObject.Parse(e)["event"]).ToArray();
    Assert.Equal(new[] { "run", "system-language", "init-game_services", "init-level", "init-user", "appstart", "appstart" }, names);
  }

  [Fact]
  public void TheDailyBonusCheckTakesTheTimeFromTheTimeServerAndOffersRetryWhileItIsDown()
  {
    World.Start();
    UserDataHolder.ConsumeDailyBonus(new RewardData(10)); // taken just now by the device's clock
    StandInServers.Time.Offset = TimeSpan.FromDays(2);
    StandInServers.Time.Stop();

    bool? bonusDue = null;
    // The window that the map opens before the daily bonus (MapGUIController.CheckDailyBonus).
    var window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.DailyBonusCheck) as DailyBonusCheckWindow;
    window.Init(due => bonusDue = due, null);
    try
    {
      Assert.True(RunRealTime(() => bonusDue.HasValue, 5), "the failed time check did not end");
    }
    finally { StandInServers.Time.Start(); }
    Assert.False(bonusDue);
    var retry = UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().Single(i => i.name == "RetryButton");

    // A time server that never answers: the check gives up after its 15 seconds.
    StandInServers.Time.Stop();
    bonusDue = null;
    using (new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(StandInServers.Address, TimeServer.Port)))
    {
      retry.SimulateClick();
      Assert.True(World.RunUntil(() => bonusDue.HasValue, 20), "the unanswered time check did not end");
    }
    StandInServers.Time.Start();
    Assert.False(bonusDue);
    bonusDue = null;
    retry.SimulateClick();

    Assert.True(RunRealTime(() => bonusDue.HasValue, 5), "the time check did not finish");
    Assert.True(bonusDue);
    Assert.Equal(1, StandInServers.Time.Requests);

    // West of UTC the server's time is read as local time: 20 hours after the bonus it isn't due.
    string zone = Environment.GetEnvironmentVariable("TZ");
    Environment.SetEnvironmentVariable("TZ", "America/New_York");
    TimeZoneInfo.ClearCachedData();
    try
    {
      UserDataHolder.ConsumeDailyBonus(new RewardData(10));
      StandInServers.Time.Offset = TimeSpan.FromHours(20);
      bonusDue = null;
      window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.DailyBonusCheck) as DailyBonusCheckWindow;
      window.Init(due => bonusDue = due, null);
      Assert.True(RunRealTime(() => StandInServers.Time.Requests == 2 && UnityEngine.Object.FindObjectOfType<DailyBonusCheckWindow>() == null, 5), "the time check did not finish");
      Assert.Null(bonusDue);
    }
    finally
    {
      Environment.SetEnvironmentVariable("TZ", zone);
      TimeZoneInfo.ClearCachedData();
    }
  }

  [Theory]
  [InlineData("1.10", true)]
  [InlineData("0.9", false)]
  public void TheUpdateCheckReadsTheServersVersionAndTheMenuShowsTheUpdateLabelOnlyForANewerOne(string version, bool newer)
  {
    World.Start(servers: () => StandInServers.Updates.Version = version);

    Assert.True(World.RunUntil(() => AppUpdateController.Instance.NewVersion != "", 5), "no update check");
    Assert.Equal(version, AppUpdateController.Instance.NewVersion);
    Assert.Equal(newer, AppUpdateController.Instance.IsUpdateAvailable);
    Assert.Equal(newer, World.RunUntil(() => UnityEngine.Object.FindObjectOfType<MenuGUIController>().AppUpdateButton.gameObject.activeSelf, 1));
    Assert.Equal("Android", StandInServers.Updates.Calls.Single().Query["platform"]);
    Assert.Equal(Application.version, StandInServers.Updates.Calls.Single().Query["version"]);
  }

  private static int Closings()
  {
    return Debug.Messages.Count(m => m.Message == "closing socket");
  }

  [Fact]
  public void AfterTheServerDropsTheConnectionFriendsScoresTimeOutAndAuthenticateOnceAgain()
  {
    LogInFromTheMenu();
    StandInServers.Game.Stop();
    StandInServers.Game.Start();
    int before = StandInServers.Game.Messages.Count, closed = Closings();
    FriendsLevelScore scores = null;
    SocialWorker social = AppController.GetInstance().SocialWorker;
    social.OnFriendScoreRecieved += s => scores = s;

    social.GetFriendsScore(0, 0); // as a level's start asks
    // The request on the dropped connection times out in game time; then it goes on in real time.
    Assert.True(World.RunUntil(() => Closings() > closed, 20), "no timeout");
    Assert.True(RunRealTime(() => scores != null, 5), "no friends' scores");

    Assert.Equal("bob", scores.Friends.Single().profile.Uid);
    Assert.Equal(900, scores.Friends.Single().Score);
    Assert.Equal(new[] { "authentication/start", "friends/scores" },
      StandInServers.Game.Messages.Skip(before).Select(m => (string)JObject.Parse(m)["method"]));
  }

  [Fact]
  public void ASyncWhileTheServerIsDownFailsKeepsTheLoginAndTheNextOneAuthenticatesAgain()
  {
    LogInFromTheMenu();
    SocialWorker social = AppController.GetInstance().SocialWorker;
    bool? synced = null;
    social.OnSyncFinished += ok => synced = ok;
    StandInServers.Game.Stop();
    int closed = Closings();

    Engine.Broadcast("OnApplicationPause", true);
    Engine.Broadcast("OnApplicationPause", false);
    Assert.True(World.RunUntil(() => Closings() > closed, 20), "no timeout");
    Assert.True(RunRealTime(() => synced.HasValue, 5), "the sync did not end");
    Assert.False(synced);
    Assert.True(social.WasLoginedBefore());

    StandInServers.Game.Start();
    StandInServers.Game.SetLevel("ann", 0, 2, 7000, 3);
    int before = StandInServers.Game.Messages.Count;
    synced = null;
    Engine.Broadcast("OnApplicationPause", true);
    Engine.Broadcast("OnApplicationPause", false);
    Assert.True(RunRealTime(() => synced.HasValue, 5), "the next sync did not end");
    Assert.True(synced);
    Assert.Equal(7000, UserDataHolder.GetScoreForLevel(0, 2));
    Assert.Equal(new[] { "player/sync", "authentication/start" },
      StandInServers.Game.Messages.Skip(before).Select(m => (string)JObject.Parse(m)["method"]));
  }
}
