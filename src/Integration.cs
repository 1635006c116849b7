using System;
using System.Collections.Generic;
using SocialNetworks;
using UnityEngine;

/// <summary>
/// The game's entry to the social networks. It keeps one adapter per network and hands each call
/// to the adapter of the network last logged in with. None means the default network, Lanmeza.
/// A network without an adapter goes through its sign-in service alone.
/// </summary>
public static class Integration
{
  private const SocialNetworkType DEFAULT_NETWORK = SocialNetworkType.Lanmeza;

  /// <summary>
  /// Seconds that an adapter waits for an API answer.
  /// </summary>
  private const float REQUEST_TIMEOUT = 5f;

  private static readonly Dictionary<SocialNetworkType, BaseSocialAdapter> _adapters = new Dictionary<SocialNetworkType, BaseSocialAdapter>();
  private static readonly Dictionary<SocialNetworkType, SignInService> _services = new Dictionary<SocialNetworkType, SignInService>();
  private static SocialNetworkType _current = DEFAULT_NETWORK;

  /// <summary>
  /// Adds the default network's adapter, which reads the stored login, and listens for the links
  /// that open the game, through which a social app returns from its login.
  /// </summary>
  public static void Init()
  {
    Application.deepLinkActivated -= OnDeepLink;
    Application.deepLinkActivated += OnDeepLink;
    AddAdapter(DEFAULT_NETWORK);
  }

  /// <summary>
  /// Whether the default network's adapter is there.
  /// </summary>
  public static bool CheckAdapter()
  {
    return GetAdapter(DEFAULT_NETWORK) != null;
  }

  /// <summary>
  /// Adds the network's adapter on an object that outlives scene loads, unless it is there already
  /// or the network has none.
  /// </summary>
  public static void AddAdapter(SocialNetworkType type)
  {
    type = GetNetwork(type);
    if (type != SocialNetworkType.Lanmeza || GetAdapter(type) != null)
    {
      return;
    }
    GameObject holder = new GameObject(type + "Adapter");
    UnityEngine.Object.DontDestroyOnLoad(holder);
    BaseSocialAdapter adapter = holder.AddComponent<LanmezaMobileAdapter>();
    adapter.Init(new SocialNetworkAppData(), REQUEST_TIMEOUT);
    _adapters[type] = adapter;
  }

  public static void Login(LoginOptions options, Action<LoginResponse> callback)
  {
    SocialNetworkType type = GetNetwork(options.SocialNetwork);
    _current = type;
    AddAdapter(type);
    BaseSocialAdapter adapter = GetAdapter(type);
    if (adapter != null)
    {
      adapter.Login(callback);
      return;
    }
    GetService(type).SignIn((signedIn, text) => callback(new LoginResponse() { Type = type, Code = signedIn ? FatumResponseCode.OK : FatumResponseCode.Error, Text = text }));
  }

  /// <summary>
  /// Logs out of the given network; None means the one last logged in with.
  /// </summary>
  public static void Logout(Action<BaseResponse> callback, SocialNetworkType type)
  {
    type = type == SocialNetworkType.None ? _current : type;
    BaseSocialAdapter adapter = GetAdapter(type);
    if (adapter != null)
    {
      adapter.Logout(callback);
      return;
    }
    GetService(type).SignOut();
    callback(new BaseResponse() { Code = FatumResponseCode.OK });
  }

  public static bool IsLogined()
  {
    BaseSocialAdapter adapter = GetAdapter(_current);
    return adapter != null ? adapter.IsLogined : GetService(_current).IsSignedIn;
  }

  /// <summary>
  /// The current login; without an adapter, an Error answer with no token.
  /// </summary>
  public static LoginResponse GetAuthData()
  {
    BaseSocialAdapter adapter = GetAdapter(_current);
    return adapter != null ? adapter.GetAuthData() : new LoginResponse() { Type = _current, Code = FatumResponseCode.Error };
  }

  public static SocialProfile GetUserProfile()
  {
    BaseSocialAdapter adapter = GetAdapter(_current);
    return adapter != null ? adapter.GetUserProfile() : null;
  }

  public static void GetFriends(GetFriendsOptions options, Action<FriendsListResponse> callback)
  {
    CallAdapter(adapter => adapter.GetFriends(options, callback), callback);
  }

  public static void WallPost(PostWallData post, Action<BaseResponse> callback)
  {
    CallAdapter(adapter => adapter.PostWall(post, callback), callback);
  }

  public static void InviteFriends(InviteData invite, Action<BaseResponse> callback)
  {
    CallAdapter(adapter => adapter.Invite(invite, callback), callback);
  }

  public static void AppRequest(InviteData request, Action<BaseResponse> callback)
  {
    CallAdapter(adapter => adapter.AppRequset(request, callback), callback);
  }

  public static void CheckToken(string accessToken, string userId, Action<BaseResponse> callback)
  {
    CallAdapter(adapter => adapter.CheckToken(accessToken, userId, callback), callback);
  }

  /// <summary>
  /// Tells Lanmeza, when it is the current network, that the player is online.
  /// </summary>
  public static void PingOnline()
  {
    LanmezaMobileAdapter lanmeza = GetAdapter(_current) as LanmezaMobileAdapter;
    if (lanmeza != null)
    {
      lanmeza.PingOnline(null);
    }
  }

  /// <summary>
  /// A link with parameters is the Lanmeza app returning from its login, with the token or without
  /// it; a bare link only opens the game.
  /// </summary>
  private static void OnDeepLink(string url)
  {
    LanmezaMobileAdapter lanmeza = GetAdapter(SocialNetworkType.Lanmeza) as LanmezaMobileAdapter;
    if (lanmeza != null && url.Contains("?"))
    {
      lanmeza.OnToken(url);
    }
  }

  private static SocialNetworkType GetNetwork(SocialNetworkType type)
  {
    return type == SocialNetworkType.None ? DEFAULT_NETWORK : type;
  }

  /// <summary>
  /// The network's adapter, or null when it has none or its object was destroyed.
  /// </summary>
  private static BaseSocialAdapter GetAdapter(SocialNetworkType type)
  {
    BaseSocialAdapter adapter;
    _adapters.TryGetValue(type, out adapter);
    return adapter != null ? adapter : null;
  }

  private static SignInService GetService(SocialNetworkType type)
  {
    SignInService service;
    if (!_services.TryGetValue(type, out service))
    {
      service = new SignInService(type.ToString());
      _services[type] = service;
    }
    return service;
  }

  /// <summary>
  /// Hands the call to the current network's adapter; without one the callback gets an Error.
  /// </summary>
  private static void CallAdapter<T>(Action<BaseSocialAdapter> call, Action<T> callback) where T : BaseResponse, new()
  {
    BaseSocialAdapter adapter = GetAdapter(_current);
    if (adapter != null)
    {
      call(adapter);
      return;
    }
    callback(new T() { Code = FatumResponseCode.Error, Text = _current + " is not available" });
  }
}
