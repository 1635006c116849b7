using System.Collections.Generic;
using System.Linq;
using StandIns;
using UnityEngine;
using Xunit;

/// <summary>
/// The social jobs: login through the social app, the stored login, logout, friends' progress and
/// scores, invites. The player Ann (token tok1) has Bob in the game and Cid to invite.
/// </summary>
public class SocialTests
{
  static SocialWorker Worker
  {
    get { return AppController.GetInstance().SocialWorker; }
  }

  static void Seed()
  {
    StandInServers.Social.AddUser("tok1", "u1", "Ann", "ann");
    StandInServers.Social.AddContact("tok1", "f1", "Bob", true);
    StandInServers.Social.AddContact("tok1", "f2", "Cid", false);
    StandInServers.Game.SetLevel("f1", 0, 0, 100, 1);
    StandInServers.Game.SetLevel("f1", 0, 3, 100, 1);
  }

  static void Tap(string name)
  {
    Assert.Equal("tapped " + name, Program.Command(new[] { "tap", name }));
  }

  /// <summary>
  /// The guest play button with the social app on the device: the app opens its login and comes
  /// back to the game with the token. Returns every login result the game reported.
  /// </summary>
  static List<LoginResponse> LogIn()
  {
    var results = new List<LoginResponse>();
    Worker.OnLoginFinishedEvent += results.Add;
    SocialNetworks.SocialApp.Install("tok1");
    Tap("PlayButtonIfGuest");
    Assert.True(World.RunUntil(() => results.Count > 0, 20), "no login result");
    Engine.RunSeconds(2);
    return results;
  }

  /// <summary>
  /// The game closed and opened again, with the stand-ins answering as before.
  /// </summary>
  static void Restart()
  {
    World.Restart(servers: Seed);
    Engine.RunSeconds(1);
  }

  static void Load(string scene)
  {
    AppController.GetInstance().LoadSceneAsync(scene);
    Assert.True(World.RunUntil(() => World.Scene == scene, 20));
    Engine.RunSeconds(2);
  }

  /// <summary>
  /// Closes the windows that the map opens on its start (the daily bonus), as a player does.
  /// </summary>
  static void CloseWindows()
  {
    for (int i = 0; i < 5 && AppController.GetInstance().WindowsController.GetWindowsCount() > 0; i++)
      Tap("CloseButton");
  }

  /// <summary>
  /// Wins the level through its win button, once the board is laid and its goals panel has closed.
  /// </summary>
  static void Win()
  {
    Assert.True(World.RunUntil(() => Object.FindObjectOfType<Fish>() != null && AppController.GetInstance().WindowsController.GetWindowsCount() == 0, 10));
    Object.FindObjectOfType<TaskController>().WinButton.gameObject.SetActive(true);
    Tap("WinButton");
    Engine.RunSeconds(3);
  }

  [Fact]
  public void TheGuestPlayButtonLogsInThroughTheSocialAppOnce()
  {
    World.Start(servers: Seed);

    var results = LogIn();

    Assert.Contains(Application.OpenedUrls, url => url.StartsWith("lanmeza://auth/"));
    Assert.Equal(new[] { LoginResponse.ResponseCode.OK }, results.Select(r => r.Code));
    Assert.Equal("Ann", Worker.GetCurrentSocialProfile().Name);
    Assert.Equal("tok1", Integration.GetAuthData().AccessToken);
    Assert.Equal("Bob", Worker.GetAppFriends().Single().Name);
    Assert.Equal("Cid", Worker.GetInvitableFriends().Single().Name);
    Assert.Equal(new[] { "f1" }, StandInServers.Game.Players["u1"].Friends);
    Assert.Equal(1150, UserDataHolder.GetCoins());
    // Then the first level starts with one life spent.
    Assert.True(World.RunUntil(() => World.Scene == "game", 10));
    Engine.RunSeconds(3);
    Assert.Equal(4, UserDataHolder.GetLives());
  }

  [Fact]
  public void TheStoredLoginComesBackOnTheNextStartWithFriendsOnTheMap()
  {
    World.Start(servers: Seed);
    LogIn();

    Restart();
    Assert.Contains("PlayButtonIfLogined", Program.Look());
    Assert.Equal("Ann", Worker.GetCurrentSocialProfile().Name);
    var avatars = new List<LoadedAvatarData>();
    AppController.GetInstance().AvatarLoader.OnAvatarLoaded += avatars.Add;
    Load("map");

    Assert.True(World.RunUntil(() => Worker.IsLogined() && !Worker.IsSyncStarted(), 20));
    Assert.Contains("Bob", Program.Look());
    Assert.Equal(4, Worker.GetFriendsProgress().Single(f => f.profile.Name == "Bob").Level);
    Assert.Contains(avatars, a => a.Id == "u1" && a.Texture != null);
    Assert.Equal(1150, UserDataHolder.GetCoins());
    // The friend panel takes a press through the UI camera; the crab opens the quest.
    CloseWindows();
    int logged = Debug.Messages.Length;
    Tap("FriendPanelArea");
    Assert.DoesNotContain(Debug.Messages.Skip(logged), m => m.Type == LogType.Exception);
    Tap("CrabButton");
    Assert.True(AppController.GetInstance().WindowsController.IsWindowActive(WindowType.Quest));
  }

  [Fact]
  public void LogoutInTheSettingsForgetsTheLoginAndTheNextLoginGivesNoMoreCoins()
  {
    World.Start(servers: Seed);
    LogIn();
    Load("menu");

    Tap("SettingsButton");
    Tap("LogoutButton");

    Assert.False(Worker.IsLogined());
    Assert.Null(Worker.GetCurrentSocialProfile());
    Assert.Empty(Worker.GetAppFriends());
    // The friends' helpers are cleared, and the first season keeps its mermaid.
    Assert.Equal(ViralController.MERMAID_HELPER, ViralController.GetFirendHelper(0));
    Restart();
    Assert.Contains("PlayButtonIfGuest", Program.Look());
    Assert.True(string.IsNullOrEmpty(Integration.GetAuthData().AccessToken));
    Assert.Equal(LoginResponse.ResponseCode.OK, LogIn().Single().Code);
    Assert.Equal(1150, UserDataHolder.GetCoins());
  }

  [Fact]
  public void ALoginAfterALogoutShowsEachFriendOnceOnTheMapThatWasBuiltEmpty()
  {
    // Ann has won the first level on another device, so the second Play opens the map.
    World.Start(servers: () => { Seed(); StandInServers.Game.SetLevel("u1", 0, 0, 100, 1); });
    LogIn();
    // The first level, started at the login, left for the map, and the map for the menu.
    Assert.True(World.RunUntil(() => World.Scene == "game", 10));
    Engine.RunSeconds(3);
    Tap("ExitButton");
    Tap("LeaveButton");
    Assert.True(World.RunUntil(() => World.Scene == "map", 20));
    Load("menu");
    Tap("SettingsButton");
    Tap("LogoutButton");
    Tap("CloseButton");

    LogIn();
    Assert.True(World.RunUntil(() => World.Scene == "map", 20));
    Engine.RunSeconds(2);

    Assert.Contains("Name: Ann, Bob |", Program.Look());
    Assert.Contains("InviteButton", Program.Look());
  }

  [Fact]
  public void FriendsScoresForALevelComeBackInOrderOfScoreAndMakeAWinnerAboveThemChampion()
  {
    World.Start(servers: () =>
    {
      Seed();
      StandInServers.Social.AddContact("tok1", "f3", "Dan", true);
      StandInServers.Game.SetLevel("f3", 0, 0, 300, 2);
    });
    LogIn();
    Load("menu");
    FriendsLevelScore scores = null;
    Worker.OnFriendScoreRecieved += s => scores = s;

    Tap("PlayButtonIfLogined");
    Assert.True(World.RunUntil(() => scores != null, 20));
    Win();

    Assert.Equal(new[] { "Dan 300", "Bob 100" }, scores.Friends.Select(f => f.profile.Name + " " + f.Score));
    Assert.NotNull(Object.FindObjectOfType<ChampionWindow>());
  }

  /// <summary>
  /// Invites on the map: the message reaches the friend, and the friend is not offered again that
  /// day, even after a logout, a restart and a new login.
  /// </summary>
  [Fact]
  public void AnInvitedFriendIsNotOfferedAgainThatDayAfterANewLogin()
  {
    World.Start(servers: Seed);
    LogIn();
    Load("map");
    CloseWindows();
    Tap("MapInviteButton");
    UnityEngine.Random.InitState(2); // a large random part of the message's sequence number
    Tap("FriendButton1");
    Assert.Equal("f2", (string)StandInServers.Social.Messages.Single()["dest"]);
    Assert.NotEqual(int.MaxValue, (int)StandInServers.Social.Messages.Single()["seq"]);
    Engine.RunSeconds(3);
    Worker.Logout(() => { });

    Restart();
    LogIn();
    Load("map");
    CloseWindows();
    Tap("MapInviteButton");

    Assert.Contains("Cid", Program.Look());
    Assert.DoesNotContain("FriendButton1", Program.Look());
  }

  [Fact]
  public void WithoutTheSocialAppTheFirstWinStillOpensTheNextLevelOnTheMap()
  {
    World.Start();
    // A trip to the background before Play doesn't count as the social app opening.
    Program.Command(new[] { "pause" });
    Program.Command(new[] { "resume" });
    Tap("PlayButtonIfGuest");
    Assert.True(World.RunUntil(() => World.Scene == "game", 10));
    Assert.Equal("https://app.adjust.com/ANDROID_TRACKER_PLACEHOLDER", Application.OpenedUrls.Last()); // the app's store page
    Win();
    Tap("CloseButton");

    Assert.True(World.RunUntil(() => World.Scene == "map", 20));
    Assert.True(World.RunUntil(() => Object.FindObjectOfType<LevelStartWindow>() != null, 10));
  }
}
