using System;
using System.Collections;
using IntegrationData.HttpUtils;
using UnityEngine;

/// <summary>
/// One social network as the game uses it: login, profile, friends, wall posts, invites and
/// requests. Each network's adapter implements the calls; this base keeps the login state and
/// sends the HTTP requests.
/// </summary>
public abstract class BaseSocialAdapter : MonoBehaviour
{
  protected string _userID;
  protected string _accessToken;
  protected string _appId;
  protected SocialProfile _userProfile;

  /// <summary>
  /// Seconds of real time that StartWebRequest waits for an answer.
  /// </summary>
  private float _timeout;

  public bool IsLogined { get; protected set; }

  public virtual void Init(SocialNetworkAppData data, float timeout)
  {
    _appId = data.AppId;
    _timeout = timeout;
  }

  /// <summary>
  /// The login as it stands: user id and token, code OK.
  /// </summary>
  public virtual LoginResponse GetAuthData()
  {
    return new LoginResponse() { UserId = _userID, AccessToken = _accessToken, Code = FatumResponseCode.OK };
  }

  /// <summary>
  /// The player's profile, null until a login has read it.
  /// </summary>
  public SocialProfile GetUserProfile()
  {
    return _userProfile;
  }

  public abstract void Login(Action<LoginResponse> callback);

  public abstract void Logout(Action<BaseResponse> callback);

  public abstract void CheckToken(string accessToken, string userId, Action<BaseResponse> callback);

  public abstract void PostWall(PostWallData post, Action<BaseResponse> callback);

  public abstract void GetFriends(GetFriendsOptions options, Action<FriendsListResponse> callback);

  public abstract void GetUserProfile(GetProfileOptions options, Action<ProfileResponse> callback);

  public abstract void AppRequset(InviteData requestData, Action<BaseResponse> callback);

  public abstract void Invite(InviteData invite, Action<BaseResponse> callback);

  /// <summary>
  /// Forgets the stored login.
  /// </summary>
  public abstract void ClearLoginData();

  /// <summary>
  /// Posts request.PostData to request.Url as JSON. The answer is Text when the server answered
  /// within the timeout, otherwise Error.
  /// </summary>
  protected void StartWebRequest(HttpRequest request, Action<HttpResponse> callback)
  {
    StartCoroutine(WebRequest(request, callback));
  }

  private IEnumerator WebRequest(HttpRequest request, Action<HttpResponse> callback)
  {
    WWW www = new WWW(request.Url, request.PostData);
    DateTime start = DateTime.UtcNow;
    while (!www.isDone && (DateTime.UtcNow - start).TotalSeconds < _timeout)
    {
      yield return null;
    }
    bool answered = www.isDone && string.IsNullOrEmpty(www.error);
    callback(new HttpResponse() { Type = answered ? HttpResponeType.Text : HttpResponeType.Error, www = www });
  }

  /// <summary>
  /// Scrambles a value to store, with the encoding of the game's other stored data.
  /// </summary>
  protected string Encrypt(string text)
  {
    return PlayerPrefsSaver.Encrypt(text);
  }

  /// <summary>
  /// Undoes Encrypt. A value that was not made by Encrypt gives an empty string.
  /// </summary>
  protected string Decrypt(string text)
  {
    try
    {
      return PlayerPrefsSaver.Decrypt(text);
    }
    catch (FormatException)
    {
      return string.Empty;
    }
  }
}
