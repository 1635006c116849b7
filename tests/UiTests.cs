/*
 * Drives the menu's windows by tapping named buttons through Program.Command, then checks the
 * window controller's stack and shadow along with what each window shows. Each test starts a fresh
 * world. Top finds the open window of a given type, and network reachability is set by hand before
 * the tap that depends on it. Opening a window hides the one below it and closing reveals it
 * again, while the shadow turns off only when the count reaches zero. The tests also cover the
 * help window's device id, the Info window's word wrapping, and the special offer's offline and
 * online purchase paths.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using Xunit;

/// <summary>
/// The window stack, the Info window's wrapped message and the special offer, from the menu.
/// </summary>
public class UiTests
{
  private static WindowsController Windows
  {
    get { return AppController.GetInstance().WindowsController; }
  }

  /// <summary>
  /// Asserting the command's reply makes an unknown or untappable name fail right here, not at a
  /// later and less clear check.
  /// </summary>
  private static void Tap(string name)
  {
    Assert.Equal("tapped " + name, Program.Command(new[] { "tap", name }));
  }

  /// <summary>
  /// Single throws unless exactly one window of type T exists, so each call also asserts that one
  /// such window is open.
  /// </summary>
  private static T Top<T>() where T : BaseWindow
  {
    return Object.FindObjectsOfType<BaseWindow>().OfType<T>().Single();
  }

  [Fact]
  public void AWindowOpensOverTheOneBelowAndClosingShowsItAgainThenHidesTheShadow()
  {
    World.Start();
    Tap("SettingsButton");
    var settings = Top<SettingsWindow>();
    Assert.True(Windows.Shadow.activeSelf);
    // The window sits one unit less in z than the shadow.
    Assert.Equal(Windows.Shadow.transform.position - new Vector3(0, 0, 1), settings.transform.position);

    // With no connection, restore purchases opens an Info window rather than the restore window
    // the next test gets.
    Application.internetReachability = NetworkReachability.NotReachable;
    Tap("RestorePurchasesButton");
    var info = Top<InfoWindow>();
    Assert.Equal(LangManager.GetText(LangElement.NoInternetHeader), info.Header.TextMesh.text);
    Assert.False(settings.gameObject.activeSelf);
    Assert.Equal(2, Windows.GetWindowsCount());
    bool toldAfterClose = false;
    // The flag becomes true only if the handler runs after the Info window has left the stack,
    // leaving just the settings window.
    info.OnWindowClosed += () => toldAfterClose = Windows.GetWindowsCount() == 1;

    Tap("CloseButton");
    Assert.True(toldAfterClose);
    // Unity's overloaded == reports a destroyed object as null, so this checks the window was
    // destroyed, not merely hidden.
    Assert.True(info == null);
    Assert.True(settings.gameObject.activeSelf);
    Assert.True(Windows.Shadow.activeSelf);

    Tap("CloseButton");
    Assert.True(settings == null);
    Assert.Equal(0, Windows.GetWindowsCount());
    Assert.False(Windows.Shadow.activeSelf);
  }

  [Fact]
  public void WhileRestoringAWindowOpensHiddenBehindTheRestoreWindowAndShowsWhenItCloses()
  {
    World.Start();
    Tap("SettingsButton");
    Tap("RestorePurchasesButton");
    var restore = Top<RestorePurchasesWindow>();
    // As PaymentController does for each restored purchase.
    var reward = Windows.ShowWindow<RewardWindow>(WindowType.Reward);
    Engine.RunFrames(2);
    Assert.True(restore.gameObject.activeSelf);
    Assert.False(reward.gameObject.activeSelf);

    Tap("CloseButton");
    Assert.True(reward.gameObject.activeSelf);
    // A window opened over the shown reward window hides it like any other window below.
    Windows.ShowWindow(WindowType.Info);
    Assert.False(reward.gameObject.activeSelf);
  }

  /// <summary>
  /// The help window's text and the mail that it sends carry the device's Android id.
  /// </summary>
  [Fact]
  public void TheHelpTextAndMailCarryTheDevicesId()
  {
    World.Start();
    Engine.RunFrames(1); // the menu's Start
    Tap("HelpButton");
    string id = AppController.GetInstance().AnalyticsSender.IdBridge.GetAndroidID();
    Assert.NotEmpty(id);
    Assert.Contains("ID: " + id + " ", Program.Look());
    Tap("SendMailButton");
    // The mail link is URL-encoded, so "Id: " appears as %3a%20 and the line break after the id as
    // %0a.
    Assert.Contains("Id%3a%20" + id + "%0a", Application.OpenedUrls.Last());
  }

  /// <summary>
  /// The menu's Play without a connection tells so in an Info window, its message wrapped at the
  /// window's width; the guest Play stays for another try.
  /// </summary>
  [Fact]
  public void TheInfoMessageWrapsAtItsWidth()
  {
    World.Start();
    Application.internetReachability = NetworkReachability.NotReachable;
    Tap("PlayButtonIfGuest");

    var message = Top<InfoWindow>().Message;
    string text = LangManager.GetText(LangElement.AuthNoConnectionMessage);
    string[] lines = message.TextMesh.text.Split('\n');
    Assert.True(lines.Length > 1);
    // Joining with single spaces must give the original text back, so wrapping only turned spaces
    // into line breaks.
    Assert.Equal(text, string.Join(" ", lines));
    // Each line must fit under WordWrapPixelWidth, while adding the next line's first word must
    // not, so no line breaks earlier than it has to.
    for (int i = 0; i < lines.Length; i++)
    {
      Assert.True(message.WidthTextWithoutChange(lines[i]) < message.WordWrapPixelWidth, lines[i]);
      if (i + 1 < lines.Length)
        Assert.True(message.WidthTextWithoutChange(lines[i] + " " + lines[i + 1].Split(' ')[0]) >= message.WordWrapPixelWidth);
    }
    Tap("CloseButton");
    Assert.Contains("PlayButtonIfGuest", Program.Look());
  }

  [Fact]
  public void TheSpecialOfferTellsOfflineThatThereIsNoInternetAndOnlineAsksBillingForNothingFree()
  {
    World.Start();
    int closed = 0;
    Windows.ShowWindow<ActionWindow>(WindowType.Action).Init(PurchaseType.Action3, () => closed++);
    var offer = Top<ActionWindow>();
    Assert.Equal(UserDataHolder.GetCoinsFromPurchaseType(PurchaseType.Action3) + " " + LangManager.GetText(LangElement.Coins), offer.Coins.TextMesh.text);
    Assert.NotEqual("", offer.Price.TextMesh.text);

    Application.internetReachability = NetworkReachability.NotReachable;
    Tap("PurchaseButton");
    // Init's callback ran once, as the offline tap closed the offer and opened the Info window in
    // its place.
    Assert.Equal(1, closed);
    Assert.True(offer == null);
    Assert.Equal(LangManager.GetText(LangElement.NoInternetHeader), Top<InfoWindow>().Header.TextMesh.text);
    Assert.Equal(1, Windows.GetWindowsCount());
    Tap("CloseButton");

    Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
    int coins = UserDataHolder.GetCoins(), refused = 0;
    System.Action<int, string> onRefused = (code, error) => refused++;
    // The handler is removed in finally, so it does not stay subscribed if the tap throws.
    OnePF.OpenIABEventManager.purchaseFailedEvent += onRefused;
    try
    {
      Windows.ShowWindow<ActionWindow>(WindowType.Action).Init(PurchaseType.Action4, () => closed++);
      Tap("PurchaseButton");
    }
    finally
    {
      OnePF.OpenIABEventManager.purchaseFailedEvent -= onRefused;
    }
    Assert.Equal(1, refused);
    Assert.Equal(2, closed);
    Assert.Equal(0, Windows.GetWindowsCount());
    Assert.Equal(coins, UserDataHolder.GetCoins());
  }
}
