/*
 * Registers builders for the shop's window prefabs under "Windows/" paths. Each builder creates
 * the window's GameObject with its component, adds named children through ShopChild and fills
 * serialized fields by reflection with SetField. RewardPanel builds a panel with a row of reward
 * nodes, shared by the reward and treasure windows. Unlike the offer and social setters, SetField
 * searches only the concrete type, without DeclaredOnly or a walk up base classes, so it cannot
 * find a private field that a base class declares.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
  /// <summary>
  /// The shop's window prefabs, opened from the map, the level and the special season: what
  /// placeholders can't give (arrays of buttons, nodes and layouts, each button's purchase, the
  /// names that a user taps).
  /// </summary>
  private static void ShopWindows()
  {
    Resources.RegisterPrefab("Windows/BankWindow", () =>
    {
      var window = new GameObject("BankWindow", typeof(BankWindow)).GetComponent<BankWindow>();
      // Buttons take this array's order: CoinsPackage5, 6, 9, 7, 8.
      PurchaseType[] packages = { PurchaseType.CoinsPackage5, PurchaseType.CoinsPackage6, PurchaseType.CoinsPackage9, PurchaseType.CoinsPackage7, PurchaseType.CoinsPackage8 };
      var buttons = new BasePackageButton[packages.Length];
      for (int i = 0; i < packages.Length; i++)
      {
        // The button and its purchase item child share the package's enum name, e.g. CoinsPackage9
        // under CoinsPackage9.
        buttons[i] = ShopChild<BasePackageButton>(window.transform, packages[i].ToString());
        buttons[i].Type = packages[i];
        // The price is on the button itself; only the special offer has a crossed-out price.
        SetField(buttons[i], "realPrice", buttons[i].gameObject.AddComponent<TextMeshController>());
        SetField(buttons[i], "buttonPurchase", ShopChild<tk2dUIItem>(buttons[i].transform, packages[i].ToString()));
      }
      // The special offer is outside the buttons array, with its own purchase item, also named
      // SpecialOffer.
      var offer = ShopChild<SpecialOfferPackageButton>(window.transform, "SpecialOffer");
      SetField(offer, "buttonPurchase", ShopChild<tk2dUIItem>(offer.transform, "SpecialOffer"));
      SetField(window, "buttons", buttons);
      SetField(window, "specialOfferButton", offer);
      // The bank's own close button is the one of its base window.
      window.CloseButton = ShopChild<tk2dUIItem>(window.transform, "CloseButton");
      SetField(window, "_closeButton", window.CloseButton);
      SetField(window, "_offsets", new[] { -120f, 0f });
      SetField(window, "_windowSize", new[] { 1100f, 900f });
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/BuyLivesWindow", () =>
    {
      var window = new GameObject("BuyLivesWindow", typeof(BuyLivesWindow)).GetComponent<BuyLivesWindow>();
      // RestoreGroup holds the restore button and its state controller, and AskGroup holds
      // AskButton.
      var restore = ShopChild<Transform>(window.transform, "RestoreGroup");
      var ask = ShopChild<Transform>(window.transform, "AskGroup");
      var full = ShopChild<TextMeshController>(window.transform, "FullText");
      var restoreButton = ShopChild<tk2dUIItem>(restore, "RestoreButton");
      var state = ShopChild<UIStateController>(restore, "RestoreState");
      SetField(state, "ClickHandler", restoreButton);
      // The state controller handles restoreButton's clicks and gets empty sprite lists, so it has
      // no sprites to switch.
      SetField(state, "Sprites", new List<tk2dSprite>());
      SetField(state, "SlicedSprites", new List<tk2dSlicedSprite>());
      SetField(window, "_restoreButton", restoreButton);
      SetField(window, "_askButton", ShopChild<tk2dUIItem>(ask, "AskButton"));
      SetField(window, "_stateController", state);
      SetField(window, "_closeButton", ShopChild<tk2dUIItem>(window.transform, "CloseButton"));
      // This order (restore, ask, full) is the order of each variant's State flags. AskUnavaliable
      // shows only RestoreGroup with length 520, and Full shows RestoreGroup and FullText with
      // 600; AskGroup is on in neither.
      SetField(window, "_layoutObjects", new[] { restore.gameObject, ask.gameObject, full.gameObject });
      // Indexed by BuyLivesWindowState: AskUnavaliable, Full.
      SetField(window, "_variants", new[]
      {
        new BuyLivesLayoutVariant { State = new[] { true, false, false }, BackgroundLength = 520 },
        new BuyLivesLayoutVariant { State = new[] { true, false, true }, BackgroundLength = 600 },
      });
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/BuyBonusWindow", () =>
    {
      var window = new GameObject("BuyBonusWindow", typeof(BuyBonusWindow)).GetComponent<BuyBonusWindow>();
      // Three packages; each button is named by its package and gets a same-named child item as
      // _mainButton.
      BonusPackageType[] packages = { BonusPackageType.Package1, BonusPackageType.Package2, BonusPackageType.Package3 };
      window.Buttons = new BonusPackageButton[packages.Length];
      for (int i = 0; i < packages.Length; i++)
      {
        var button = ShopChild<BonusPackageButton>(window.transform, packages[i].ToString());
        SetField(button, "_type", packages[i]);
        SetField(button, "_mainButton", ShopChild<tk2dUIItem>(button.transform, packages[i].ToString()));
        window.Buttons[i] = button;
      }
      SetField(window, "_closeButton", ShopChild<tk2dUIItem>(window.transform, "CloseButton"));
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/RewardWindow", () =>
    {
      var window = new GameObject("RewardWindow", typeof(RewardWindow)).GetComponent<RewardWindow>();
      // The single panel has one coin node; the multiple panel has five purchase reward nodes.
      SetField(window, "_singlePanel", RewardPanel<SingleCoinRewardNode>(window.transform, "SinglePanel", 1));
      SetField(window, "_multiplePanel", RewardPanel<RewardNodePurchase>(window.transform, "MultiplePanel", 5));
      // OkButton is the window's close button.
      SetField(window, "_closeButton", ShopChild<tk2dUIItem>(window.transform, "OkButton"));
      return window.gameObject;
    });

    // The bonus level's coins, taken with TakeButton.
    Resources.RegisterPrefab("Windows/TreasureWindow", () =>
    {
      var window = new GameObject("TreasureWindow", typeof(TreasureWindow)).GetComponent<TreasureWindow>();
      SetField(window, "_panel", RewardPanel<SingleCoinRewardNode>(window.transform, "Panel", 1));
      // TreasureWindow gets no close button; TakeButton is its only button.
      SetField(window, "_takeButton", ShopChild<tk2dUIItem>(window.transform, "TakeButton"));
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/RestorePurchasesWindow", () =>
    {
      var window = new GameObject("RestorePurchasesWindow", typeof(RestorePurchasesWindow));
      SetField(window.GetComponent<RestorePurchasesWindow>(), "_closeButton", ShopChild<tk2dUIItem>(window.transform, "CloseButton"));
      // Only the close button is set, and the GameObject itself is returned.
      return window;
    });

    Resources.RegisterPrefab("Windows/DailyBonusCheckWindow", () =>
    {
      var window = new GameObject("DailyBonusCheckWindow", typeof(DailyBonusCheckWindow)).GetComponent<DailyBonusCheckWindow>();
      var noConnection = ShopChild<Transform>(window.transform, "NoConnection");
      // The _layouts order is Checking, then NoConnection; RetryButton lives inside NoConnection.
      SetField(window, "_layouts", new[] { ShopChild<Transform>(window.transform, "Checking").gameObject, noConnection.gameObject });
      SetField(window, "_retryButton", ShopChild<tk2dUIItem>(noConnection, "RetryButton"));
      SetField(window, "_closeButton", ShopChild<tk2dUIItem>(window.transform, "CloseButton"));
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/DailyBonusWindow", () =>
    {
      var window = new GameObject("DailyBonusWindow", typeof(DailyBonusWindow)).GetComponent<DailyBonusWindow>();
      var flowers = new tk2dUIItem[3];
      for (int i = 0; i < flowers.Length; i++)
      {
        flowers[i] = ShopChild<tk2dUIItem>(window.transform, "Flower" + (i + 1));
        // x = 200i - 200 puts the three flowers at -200, 0 and 200.
        flowers[i].transform.localPosition = new Vector3(200 * i - 200, 0, 0);
      }
      // The take button shows with the opened flower.
      var opened = ShopChild<Transform>(window.transform, "OpenedFlower");
      opened.localPosition = new Vector3(0, 150, 0);
      // OpenedFlower starts hidden, 150 above the flowers; the reward node and the particles hang
      // from it too.
      opened.gameObject.SetActive(false);
      SetField(window, "_flowerButtons", flowers);
      SetField(window, "_openedFlower", opened);
      SetField(window, "_takeButton", ShopChild<tk2dUIItem>(opened, "TakeButton"));
      SetField(window, "_rewardNode", ShopChild<DailyRewardNode>(opened, "RewardNode"));
      SetField(window, "_emmiters", new[] { ShopChild<ParticleSystem>(opened, "Particles") });
      // The curve rises from 1 at time 0 to 1.2 at 0.5 and returns to 1 at time 1.
      SetField(window, "_flowerAnimationCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.2f), new Keyframe(1, 1)));
      SetField(window, "_closeButton", ShopChild<tk2dUIItem>(window.transform, "CloseButton"));
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/DailyBonusAdWindow", () =>
    {
      var window = new GameObject("DailyBonusAdWindow", typeof(DailyBonusAdWindow)).GetComponent<DailyBonusAdWindow>();
      // The take field holds the button named WatchButton.
      SetField(window, "_takeButton", ShopChild<tk2dUIItem>(window.transform, "WatchButton"));
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/DailyBonusAdRewardWindow", () =>
    {
      var window = new GameObject("DailyBonusAdRewardWindow", typeof(DailyBonusAdRewardWindow)).GetComponent<DailyBonusAdRewardWindow>();
      SetField(window, "_excellentButton", ShopChild<tk2dUIItem>(window.transform, "ExcellentButton"));
      return window.gameObject;
    });
  }

  /// <summary>
  /// Builds a panel with a Nodes child holding count nodes of type T, all named RewardNode, 150
  /// apart: five nodes sit at x 0, 150, 300, 450, 600. _nodes is a base-node array, so any
  /// BaseRewardNode subtype fits; _nodeOffset is 75 on x.
  /// </summary>
  private static RewardPanel RewardPanel<T>(Transform parent, string name, int count) where T : BaseRewardNode
  {
    var panel = ShopChild<RewardPanel>(parent, name);
    var nodesParent = ShopChild<Transform>(panel.transform, "Nodes");
    var nodes = new BaseRewardNode[count];
    for (int i = 0; i < count; i++)
    {
      nodes[i] = ShopChild<T>(nodesParent, "RewardNode");
      nodes[i].transform.localPosition = new Vector3(150 * i, 0, 0);
    }
    SetField(panel, "_nodes", nodes);
    SetField(panel, "_nodesParent", nodesParent);
    SetField(panel, "_nodeOffset", new Vector3(75, 0, 0));
    return panel;
  }

  /// <summary>
  /// The same as OfferPart: for T = Transform it returns the new object's own Transform; other
  /// types are added.
  /// </summary>
  private static T ShopChild<T>(Transform parent, string name) where T : Component
  {
    var go = new GameObject(name);
    go.transform.SetParent(parent, false);
    return go.GetComponent<T>() ?? go.AddComponent<T>();
  }
}
