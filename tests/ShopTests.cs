using System;
using System.Linq;
using OnePF;
using StandIns;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The shop on the map as a player uses it: coins come from the bank only through billing and
/// the payment check, lives are bought with coins.
/// </summary>
public class ShopTests
{
  [Fact]
  public void AnUnpaidPurchaseGrantsNoCoins()
  {
    int coins = OpenMap();

    Tap("CoinsButton");
    Tap("CoinsPackage5");
    Engine.RunSeconds(3);

    Assert.Equal(coins, UserDataHolder.GetCoins());
    Assert.Null(UnityEngine.Object.FindObjectOfType<RewardWindow>());
    Assert.Empty(StandInServers.Payment.Checks);
  }

  [Fact]
  public void APaidPurchaseIsCheckedConsumedAndGrantsItsCoinsOnce()
  {
    int coins = OpenMap();

    BillingStandIn.PayForNextPurchase();
    Tap("CoinsButton");
    Tap("CoinsPackage5");
    Assert.True(World.RunUntil(() => UnityEngine.Object.FindObjectOfType<RewardWindow>() != null, 10));
    Assert.Equal(coins + 700, UserDataHolder.GetCoins());
    Assert.Equal(0, StandInServers.Payment.Checks.Single().Status);
    Assert.True(World.RunUntil(() => StandInServers.Tracker.Events.Any(e => (string)e["event_id"] == "6.5" && (string)e["text1"] == "coinspackage5"), 30));

    // Consumed: a restore finds nothing more to grant.
    Tap("OkButton");
    Tap("SettingsButton");
    Tap("RestorePurchasesButton");
    Engine.RunSeconds(3);
    Assert.Equal(coins + 700, UserDataHolder.GetCoins());
  }

  [Fact]
  public void FiveLivesAreBoughtFor300CoinsAndNotWithoutThem()
  {
    int coins = OpenMap(livesUsed: 2);
    Assert.True(coins < 300);

    Tap("LivesButton");
    Tap("RestoreButton");
    Assert.Equal(3, UserDataHolder.GetLives());
    Assert.Equal(coins, UserDataHolder.GetCoins());

    // The bank opened instead; a paid package brings the player back with the coins.
    BillingStandIn.PayForNextPurchase();
    Tap("CoinsPackage5");
    Assert.True(World.RunUntil(() => UnityEngine.Object.FindObjectOfType<RewardWindow>() != null, 10));
    Tap("OkButton");
    Tap("RestoreButton");

    Assert.Equal(5, UserDataHolder.GetLives());
    Assert.Equal(coins + 700 - 300, UserDataHolder.GetCoins());
    UserDataHolder.LoadUserData();
    Assert.Equal(coins + 700 - 300, UserDataHolder.GetCoins());
  }

  [Fact]
  public void AFailedPaymentCheckGrantsNothingAndLeavesThePurchaseToTheNextCheck()
  {
    int coins = OpenMap();
    string hosts = Environment.GetEnvironmentVariable(StandInServers.HostsVariable);
    try
    {
      // The payment check server can't be reached.
      Environment.SetEnvironmentVariable(StandInServers.HostsVariable, hosts + ",payments.example:3070=127.0.0.1:9,203.0.113.10:3070=127.0.0.1:9");
      BillingStandIn.PayForNextPurchase();
      Tap("CoinsButton");
      Tap("CoinsPackage5");
      Engine.RunSeconds(5);
      Assert.Equal(coins, UserDataHolder.GetCoins());
      Assert.Null(UnityEngine.Object.FindObjectOfType<RewardWindow>());
    }
    finally
    {
      Environment.SetEnvironmentVariable(StandInServers.HostsVariable, hosts);
    }

    Tap("SettingsButton");
    Tap("RestorePurchasesButton");
    Assert.True(World.RunUntil(() => UserDataHolder.GetCoins() != coins, 10));
    Assert.Equal(coins + 700, UserDataHolder.GetCoins());
    Assert.Equal(0, StandInServers.Payment.Checks.Single().Status);
  }

  /// <summary>
  /// After three level starts the daily bonus offers a rewarded ad for twice its coins, and the
  /// map offers free coins for the next one; one watched to its end gives 50 coins and starts the
  /// count again.
  /// </summary>
  [Fact]
  public void AnAdWatchedAfterThreeLevelStartsDoublesTheDailyBonusCoinsAndTheNextGivesFiftyCoins()
  {
    int coins = OpenMap(adLoaded: true, levelStarts: 3, takeBonus: true);

    Tap("WatchButton");
    Assert.True(World.RunUntil(() => UnityEngine.Object.FindObjectOfType<DailyBonusAdRewardWindow>() != null, 5));
    Assert.Equal(coins + 20, UserDataHolder.GetCoins()); // the first day's 10 coins, doubled
    Tap("CloseButton");
    coins = UserDataHolder.GetCoins();
    Tap("FreeCoinsButton");
    Tap("AdButton");
    Assert.True(World.RunUntil(() => UnityEngine.Object.FindObjectOfType<RewardWindow>() != null, 5));
    Assert.Equal(coins + 50, UserDataHolder.GetCoins());
    Assert.False(AdHelper.IsSessionReady());
  }

  /// <summary>
  /// Starts the game, spends lives and counts level starts as level starts do, loads the map and
  /// closes the daily bonus that it offers, or takes it; returns the coins.
  /// </summary>
  private static int OpenMap(int livesUsed = 0, int levelStarts = 0, bool adLoaded = false, bool takeBonus = false)
  {
    World.Start();
    for (int i = 0; i < livesUsed; i++)
    {
      UserDataHolder.StartBattle();
    }
    for (int i = 0; i < levelStarts; i++)
    {
      AdHelper.ReportSessionStarted();
    }
    if (adLoaded)
    {
      AppodealAds.Unity.Api.Appodeal.StandInLoad(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
    }
    SceneManager.LoadScene(AppController.MAP_SCENE_NAME);
    // The time check asks the time server over UDP: frames let real time pass meanwhile.
    Engine.AddPendingWork(() => UnityEngine.Object.FindObjectOfType<DailyBonusCheckWindow>() != null);
    Assert.True(World.RunUntil(() => UnityEngine.Object.FindObjectOfType<DailyBonusWindow>() != null, 240));
    if (takeBonus)
    {
      Tap("Flower1");
      Tap("TakeButton");
    }
    else
    {
      Tap("CloseButton");
    }
    return UserDataHolder.GetCoins();
  }

  private static void Tap(string name)
  {
    Assert.Equal("tapped " + name, Program.Command(new[] { "tap", name }));
  }
}
