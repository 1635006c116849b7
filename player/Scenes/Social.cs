/*
 * Registers builders for the social windows under "Windows/" paths and wires the map's invite
 * controller. Each builder starts from SocialWindow, which adds the CloseButton, then adds
 * children with SocialPart and fills serialized fields with SocialSet. SocialSet walks up base
 * classes to reach private fields. SocialMap builds no prefab: it works on the loaded scene,
 * attaching a controller beside a ScrollableFriendPanel found there.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
  /// <summary>
  /// The social part's window prefabs that placeholders can't give: the login window's layouts in
  /// WindowMode order (Auth with LanmezaButton, Progress, Success with ConfirmButton), the login
  /// failure's RetryButton, and the friend picker with one row per friend (FriendButton1..6), its
  /// SendButton and SelectAllCheckbox.
  /// </summary>
  private static void SocialWindows()
  {
    Resources.RegisterPrefab("Windows/AuthWindow", () =>
    {
      var window = SocialWindow<AuthWindow>();
      var login = SocialPart<AuthWindowLayoutLogin>(window.transform, "Auth");
      // The login layout has a single auth button, tagged with the Lanmeza network's enum name;
      // its reward icon array is empty.
      var lanmeza = SocialPart<tk2dUIItem>(login.transform, "LanmezaButton");
      lanmeza.tag = SocialNetworkType.Lanmeza.ToString();
      SocialSet(login, "_authButtons", new[] { lanmeza });
      SocialSet(login, "_rewardIcon", new GameObject[0]);
      var success = SocialPart<AuthWindowLayoutSuccess>(window.transform, "Success");
      SocialSet(success, "_confirmButton", SocialPart<tk2dUIItem>(success.transform, "ConfirmButton"));
      var progress = SocialPart<AuthWindowLayout>(window.transform, "Progress");
      // The progress and success layouts each get their message element as _patternText.
      SocialSet(progress, "_patternText", I2.Loc.LangElement.AuthWindowMessage);
      SocialSet(success, "_patternText", I2.Loc.LangElement.AuthSuccessMessage);
      SocialSet(window, "_layouts", new[] { login, progress, success });
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/AuthFailWindow", () =>
    {
      var window = SocialWindow<AuthFailWindow>();
      SocialSet(window, "_retryButton", SocialPart<tk2dUIItem>(window.transform, "RetryButton"));
      return window.gameObject;
    });

    Resources.RegisterPrefab("Windows/SelectFriendWindow", () =>
    {
      var window = SocialWindow<SelectFriendWindow>();
      SocialSet(window, "_mainButton", SocialPart<tk2dUIItem>(window.transform, "SendButton"));
      var checkbox = SocialPart<tk2dUIToggleControl>(window.transform, "SelectAllCheckbox");
      // The toggle's object also gets a tk2dUIItem, which becomes the window's _checkboxButton.
      SocialSet(window, "_checkboxButton", checkbox.gameObject.AddComponent<tk2dUIItem>());
      var area = SocialPart<SelectFriend.ScrollableArea>(window.transform, "Friends");
      // Six pooled rows, Row1..Row6, each with one-element arrays for avatar placeholder, avatar
      // renderer, border and name, no extra objects, and one button, FriendButton1..FriendButton6.
      var rows = new ScrollableAreaPoolItem[6];
      for (int i = 0; i < rows.Length; i++)
      {
        var row = SocialPart<SelectFriend.ScrollableAreaItemButton>(area.transform, "Row" + (i + 1));
        SocialSet(row, "_avatarDummy", new tk2dBaseSprite[] { SocialPart<tk2dSprite>(row.transform, "AvatarDummy") });
        SocialSet(row, "_realAvatar", new[] { SocialPart<MeshRenderer>(row.transform, "Avatar") });
        SocialSet(row, "_border", new tk2dBaseSprite[] { SocialPart<tk2dSprite>(row.transform, "Border") });
        SocialSet(row, "_nameTextMesh", new[] { SocialPart<TextMeshController>(row.transform, "Name") });
        SocialSet(row, "objects", new GameObject[0]);
        SocialSet(row, "_buttons", new List<tk2dUIItem> { SocialPart<tk2dUIItem>(row.transform, "FriendButton" + (i + 1)) });
        // The row's alpha curve falls linearly from 1 at time 0 to 0 at time 1.
        SocialSet(row, "_alphaCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0)));
        rows[i] = row;
      }
      SocialSet(area, "_items", rows);
      SocialSet(area, "_direction", ScrollDirection.Vertical);
      SocialSet(window, "_singleArea", area);
      var ticks = SocialPart<SelectFriend.ScrollableArea>(window.transform, "FriendsToTick");
      // The tick area has no rows.
      SocialSet(ticks, "_items", new ScrollableAreaPoolItem[0]);
      SocialSet(window, "_doubleArea", ticks);
      return window.gameObject;
    });
  }

  /// <summary>
  /// The map's invite controller: the friend panel's invite slots and MapInviteButton open the
  /// friend picker.
  /// </summary>
  private static void SocialMap()
  {
    // FindObjectOfType returns null when no active panel exists, and the next line then throws, so
    // the scene must already hold the panel.
    var panel = UnityEngine.Object.FindObjectOfType<ScrollableFriendPanel>();
    var invite = new GameObject("MapInvite");
    // The invite object stays inactive while the controller's fields are set, so its Awake and
    // OnEnable see them filled; it becomes a sibling of the panel.
    invite.SetActive(false);
    invite.transform.SetParent(panel.transform.parent, false);
    var controller = invite.AddComponent<MapInviteController>();
    SocialSet(controller, "_panel", panel);
    SocialSet(controller, "_inviteButton", SocialPart<tk2dUIItem>(invite.transform, "MapInviteButton"));
    invite.SetActive(true);
  }

  /// <summary>
  /// A window of the class with its close button named CloseButton.
  /// </summary>
  private static T SocialWindow<T>() where T : WindowWithClose
  {
    var window = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
    SocialSet(window, "_closeButton", SocialPart<tk2dUIItem>(window.transform, "CloseButton"));
    return window;
  }

  /// <summary>
  /// An object under the parent carrying the component.
  /// </summary>
  private static T SocialPart<T>(Transform parent, string name) where T : Component
  {
    var go = new GameObject(name);
    go.transform.SetParent(parent, false);
    // Unlike OfferPart and ShopChild it always adds T, so T cannot be Transform, which every
    // GameObject already has.
    return go.AddComponent<T>();
  }

  /// <summary>
  /// Sets a serialized field, private ones of base classes too.
  /// </summary>
  private static void SocialSet(object target, string field, object value)
  {
    // The same lookup as OfferSet: the field must be declared on the runtime type or a base class.
    var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
    var type = target.GetType();
    while (type.GetField(field, flags) == null)
      type = type.BaseType;
    type.GetField(field, flags).SetValue(target, value);
  }
}
