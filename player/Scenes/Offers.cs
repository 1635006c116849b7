/*
 * Registers builders for the offer window prefabs under "Windows/" paths, and hooks scene loading
 * to add the offers' map buttons. Each builder creates its window through OfferWindow, which adds
 * a CloseButton child, or directly. It adds named children with OfferPart and fills serialized
 * fields by reflection with OfferSet, which walks up base classes to reach private fields.
 * PaymentOffer builds the store-sold windows and passes their layouts to an optional wiring
 * callback for extra fields. OfferMapButtons is called on each scene load but builds only in the
 * scene named "map".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
  /// <summary>
  /// The offers' window prefabs, opened from the map and the level: what placeholders can't give
  /// (arrays of purchase buttons and chips, the names that a user taps).
  /// </summary>
  private static void OfferWindows()
  {
    SpecialSeasonWindows();
    // With null wiring these windows get only what PaymentOffer gives: buy buttons and the close
    // button.
    PaymentOffer<PaperBoat2016OfferWindow>(null);
    PaymentOffer<Whale2016OfferWindow>(null);
    // This wiring reads layouts[0] and layouts[1], so it needs the two-layout InviteOfferWindow
    // branch; with one layout, layouts[1] is out of range.
    PaymentOffer<Summer2016OfferWindow>((window, layouts) =>
    {
      // _priceTextMesh gets one Price text per layout, in NotSharedLayout then SharedLayout order.
      OfferSet(window, "_priceTextMesh", new[] { OfferPart<TextMeshController>(layouts[0], "Price"), OfferPart<TextMeshController>(layouts[1], "Price") });
    });
    PaymentOffer<Autumn2016OfferWindow>((window, layouts) =>
    {
      // Each field name is also the child's name: for _timer, each layout gets a child object
      // named _timer, and the field gets both texts.
      foreach (var field in new[] { "_priceTextMesh", "_timer", "_coins" })
        OfferSet(window, field, new[] { OfferPart<TextMeshController>(layouts[0], field), OfferPart<TextMeshController>(layouts[1], field) });
    });

    Resources.RegisterPrefab("Windows/BoosterShopOffer2016Window", () =>
    {
      var window = OfferWindow<BoosterShopOffer2016Window>();
      var buttons = new BonusPackageButton[3];
      for (int i = 0; i < buttons.Length; i++)
      {
        // Indexes 0..2 are cast to BonusPackageType, and each button is named by that value's enum
        // name.
        var type = (BonusPackageType)i;
        // The array is typed BonusPackageButton yet holds BoosterShopOffer2016Button, so the
        // assignment shows the latter derives from it.
        var button = buttons[i] = OfferPart<BoosterShopOffer2016Button>(window.transform, type.ToString());
        OfferSet(button, "_type", type);
        OfferSet(button, "_mainButton", button.gameObject.AddComponent<tk2dUIItem>());
        var text = OfferPart<TextMeshController>(button.transform, "BuyFor");
        // The BuyFor object holds the text and a formatter pointing back at it; the button keeps
        // the same text as _buyForText.
        OfferSet(text.gameObject.AddComponent<TextWithSpriteFormatter>(), "_textMeshController", text);
        OfferSet(button, "_buyForText", text);
      }
      OfferSet(window, "_buttons", buttons);
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/QuestWindow", () =>
    {
      // Built directly, not through OfferWindow, so this window gets no CloseButton.
      var window = new GameObject("QuestWindow", typeof(QuestWindow)).GetComponent<QuestWindow>();
      window.GetButton = OfferPart<tk2dUIItem>(window.transform, "GetButton");
      window.GetButtonStateController = OfferPart<UIStateController>(window.GetButton.transform, "GetState");
      OfferSet(window.GetButtonStateController, "ClickHandler", window.GetButton);
      window.textWithSpriteFormatter = OfferPart<TextWithSpriteFormatter>(window.GetButton.transform, "GetText");
      // The formatter and GetButtonTextController sit on the same GetText object, and the
      // formatter's _textMeshController is that same component.
      window.GetButtonTextController = window.textWithSpriteFormatter.gameObject.AddComponent<TextMeshController>();
      OfferSet(window.textWithSpriteFormatter, "_textMeshController", window.GetButtonTextController);
      window.TaskNodes = new List<UIStateCompleteController>();
      // For "Play": node PlayTask, button PlayButton under it as the node's ClickHandler and
      // Button, then the window's field PlayButton set by reflection. GetField with one argument
      // finds only public fields, so PlayButton, LoginButton and InviteButton must be public.
      foreach (var task in new[] { "Play", "Login", "Invite" })
      {
        var node = OfferPart<UIStateCompleteController>(window.transform, task + "Task");
        var button = OfferPart<tk2dUIItem>(node.transform, task + "Button");
        OfferSet(node, "ClickHandler", button);
        OfferSet(node, "Button", button.gameObject);
        window.GetType().GetField(task + "Button").SetValue(window, button);
        // TaskNodes keep the order Play, Login, Invite.
        window.TaskNodes.Add(node);
      }
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/OpenSeasonWindow", () =>
    {
      var window = OfferWindow<OpenSeasonWindow>();
      window.ActionButton = OfferPart<tk2dUIItem>(window.transform, "ActionButton");
      window.ActionText = OfferPart<TextWithSpriteFormatterCentered>(window.ActionButton.transform, "Price");
      OfferSet(window.ActionText, "_textMeshController", window.ActionText.gameObject.AddComponent<TextMeshController>());
      // Indexed by layout: paid, free.
      window.BackgroudLength = new[] { 520f, 600f };
      // PanelPosition pairs with BackgroudLength: 0 for paid, -40 for free.
      window.PanelPosition = new[] { 0f, -40f };
      return window.gameObject;
    });
    Resources.RegisterPrefab("Windows/MakeWord2016OfferRewardWindow", () => OfferWindow<MakeWord2016OfferRewardWindow>().gameObject);
    Resources.RegisterPrefab("Windows/MakeWord2016OfferWindow", MakeWordWindow);
    // Removing before adding keeps a single subscription if OfferWindows runs again; removing a
    // handler that isn't subscribed does nothing.
    SceneManager.sceneLoaded -= OfferMapButtons;
    SceneManager.sceneLoaded += OfferMapButtons;
  }

  /// <summary>
  /// The offers' buttons on the map, built with it: the paper boat offer (PaperBoatButton) and
  /// the letter game (MakeWordButton); each shows itself only while its offer runs.
  /// </summary>
  private static void OfferMapButtons(Scene scene, LoadSceneMode mode)
  {
    if (scene.name != "map")
      return;
    var boat = new GameObject("PaperBoatButton");
    // The boat stays inactive while its components are added and _button is set, so Unity runs its
    // Awake and OnEnable only at SetActive(true), with the field already filled.
    boat.SetActive(false);
    OfferSet(boat.AddComponent<PaperBoat2016OfferMapButton>(), "_button", boat.AddComponent<tk2dUIItem>());
    boat.SetActive(true);
    var word = Engine.Spawn("MakeWord", typeof(MakeWord2016OfferButton));
    // Find looks only at direct children; the spawned object needs one named _button, or Find
    // returns null and the rename throws.
    word.GetComponent<MakeWord2016OfferButton>().transform.Find("_button").name = "MakeWordButton";
  }

  /// <summary>
  /// The letter game: the seven-letter word's slots, seven letter chips (Chip1..Chip7, each
  /// opening by its own click), the panel that confirms a paid chip (OkButton, CancelButton), one
  /// layout per state, the chance of a new letter at each step.
  /// </summary>
  private static GameObject MakeWordWindow()
  {
    var window = OfferWindow<MakeWord2016OfferWindow>();
    var word = OfferPart<Transform>(window.transform, "Word");
    OfferSet(window, "_wordGroup", word.gameObject);
    var letters = new List<TextMeshController>();
    for (int i = 0; i < 7; i++)
    {
      // Seven slots 90 units apart on x, from Slot1 at 0 to Slot7 at 540, each with a Letter text;
      // _word lists them left to right.
      var slot = OfferPart<Transform>(word, "Slot" + (i + 1));
      slot.localPosition = new Vector3(i * 90, 0, 0);
      letters.Add(OfferPart<TextMeshController>(slot, "Letter"));
    }
    OfferSet(window, "_word", letters);
    // The chip prefab is a root object (null parent) built by OfferChip, so it has its Sprite
    // child too.
    OfferSet(window, "_chipPrefab", Engine.BuildAsset(() => OfferChip(null, "Chip").gameObject));
    var chips = new List<MakeWord2016OfferChip>();
    for (int i = 0; i < 7; i++)
    {
      var chip = OfferChip(window.transform, "Chip" + (i + 1));
      // Chips sit 100 apart at y -300 (Chip1 at x 0, Chip7 at x 600); each item sends OnClick to
      // its own chip, so every chip handles its own tap.
      chip.transform.localPosition = new Vector3(i * 100, -300, 0);
      var item = chip.gameObject.AddComponent<tk2dUIItem>();
      item.sendMessageTarget = chip.gameObject;
      item.SendMessageOnClickMethodName = "OnClick";
      chips.Add(chip);
    }
    OfferSet(window, "_chips", chips);
    var panel = OfferPart<Transform>(window.transform, "OpenChipPanel");
    foreach (var button in new[] { "OkButton", "CancelButton" })
    {
      var item = OfferPart<tk2dUIItem>(panel, button);
      item.sendMessageTarget = window.gameObject;
      // The message names are OkButtonClick and CancelButtonClick, sent to the window object.
      item.SendMessageOnClickMethodName = button + "Click";
    }
    panel.gameObject.SetActive(false);
    OfferSet(window, "_openChipPanel", panel.gameObject);
    var states = new List<MakeWord2016OfferWindow.WindowStateData>();
    // Layouts are named by the enum: TutorialLayout, AuthorizedLayout, NotAuthorizedLayout.
    foreach (MakeWord2016OfferWindow.WindowState state in new[] { MakeWord2016OfferWindow.WindowState.Tutorial, MakeWord2016OfferWindow.WindowState.Authorized, MakeWord2016OfferWindow.WindowState.NotAuthorized })
      states.Add(new MakeWord2016OfferWindow.WindowStateData { WindowState = state, Layout = OfferPart<Transform>(window.transform, state + "Layout").gameObject });
    OfferSet(window, "_statesData", states);
    var chars = new List<MakeWord2016OfferWindow.CharData>();
    foreach (var lang in new[] { I2.Loc.LangType.EN, I2.Loc.LangType.RU })
    {
      // For each language, StartSet equals the word, and there are seven Default chip types, one
      // per chip.
      var data = new MakeWord2016OfferWindow.CharData { Lang = lang, Word = lang == I2.Loc.LangType.EN ? "DOLPHIN" : "ДЕЛЬФИН" };
      data.StartSet = data.Word;
      for (int i = 0; i < 7; i++)
        data.ChipTypesForNotAuthState.Add(MakeWord2016OfferChipType.Default);
      chars.Add(data);
    }
    OfferSet(window, "_charsData", chars);
    var chance = new List<MakeWord2016OfferWindow.ChanceData>();
    for (int i = 0; i < 7; i++)
      chance.Add(new MakeWord2016OfferWindow.ChanceData { Chance = i == 0 ? 100 : 60 - i * 8, GuaranteedAttempt = i + 2 });
    OfferSet(window, "_chance", chance);
    OfferSet(window, "_chipInWordOffset", new Vector3(0, 0, -1));
    return window.gameObject;
  }

  private static MakeWord2016OfferChip OfferChip(Transform parent, string name)
  {
    // A null parent gives a root object; otherwise the chip is a child through OfferPart. Either
    // way _sprite is a Sprite child with a tk2dSprite.
    var chip = parent == null ? new GameObject(name).AddComponent<MakeWord2016OfferChip>() : OfferPart<MakeWord2016OfferChip>(parent, name);
    OfferSet(chip, "_sprite", OfferPart<tk2dSprite>(chip.transform, "Sprite"));
    return chip;
  }

  /// <summary>
  /// An offer window sold through the store: a buy button per purchase of the offer (BuyButton,
  /// and SharedBuyButton for the shared layout of the invite offers, each under its layout).
  /// </summary>
  private static void PaymentOffer<T>(System.Action<T, Transform[]> wire) where T : PaymentOfferWindow
  {
    // The path is Windows/ plus the class name, e.g. Windows/Whale2016OfferWindow.
    Resources.RegisterPrefab("Windows/" + typeof(T).Name, () =>
    {
      var window = OfferWindow<T>();
      var buttons = new List<PurchaseOfferButton>();
      // Without the invite branch there is one parent, the window, so one BuyButton.
      var parents = new[] { window.transform };
      if (window is InviteOfferWindow)
      {
        OfferSet(window, "_shareButton", OfferPart<tk2dUIItem>(window.transform, "ShareButton"));
        OfferSet(window, "_indication", OfferPart<BaseAsyncIndication>(window.transform, "Indication"));
        var layouts = new[] { OfferPart<Transform>(window.transform, "NotSharedLayout"), OfferPart<Transform>(window.transform, "SharedLayout") };
        OfferSet(window, "_layouts", new[] { layouts[0].gameObject, layouts[1].gameObject });
        // NotSharedLayout gets BuyButton and SharedLayout gets SharedBuyButton; the name depends
        // on how many buttons exist so far.
        parents = layouts;
      }
      foreach (var parent in parents)
      {
        var button = OfferPart<PurchaseOfferButton>(parent, buttons.Count == 0 ? "BuyButton" : "SharedBuyButton");
        OfferSet(button, "_button", button.gameObject.AddComponent<tk2dUIItem>());
        OfferSet(button, "_isPriceOnButton", true);
        buttons.Add(button);
      }
      // Buttons follow parent order; wire gets the same parents, one or two.
      OfferSet(window, "_purchaseButton", buttons.ToArray());
      if (wire != null)
        wire(window, parents);
      return window.gameObject;
    });
  }

  /// <summary>
  /// A window of the class with its close button named CloseButton.
  /// </summary>
  private static T OfferWindow<T>() where T : WindowWithClose
  {
    var window = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
    OfferSet(window, "_closeButton", OfferPart<tk2dUIItem>(window.transform, "CloseButton"));
    return window;
  }

  /// <summary>
  /// An object under the parent carrying the component (the object's own Transform for Transform).
  /// </summary>
  private static T OfferPart<T>(Transform parent, string name) where T : Component
  {
    var go = new GameObject(name);
    go.transform.SetParent(parent, false);
    // A new GameObject already has a Transform, so for T = Transform, GetComponent returns it and
    // nothing is added; any other T is added.
    return go.GetComponent<T>() ?? go.AddComponent<T>();
  }

  private static GameObject[] OfferObjects(Transform parent, string name, int count)
  {
    var objects = new GameObject[count];
    // Names count from 1: count 3 with name X gives X1, X2, X3 under parent.
    for (int i = 0; i < count; i++)
      objects[i] = OfferPart<Transform>(parent, name + (i + 1)).gameObject;
    return objects;
  }

  /// <summary>
  /// Sets a serialized field, private ones of base classes too.
  /// </summary>
  private static void OfferSet(object target, string field, object value)
  {
    // DeclaredOnly makes GetField see only fields a type declares itself, private ones included;
    // stepping through BaseType is what reaches a private field of a base class.
    const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
    var type = target.GetType();
    // The field must exist in the chain: after System.Object, type becomes null and the next
    // GetField throws.
    while (type.GetField(field, own) == null)
      type = type.BaseType;
    type.GetField(field, own).SetValue(target, value);
  }
}
