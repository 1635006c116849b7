/*
 * Connects the game to a messaging service account. Login either reuses a stored encrypted token
 * or opens the service's auth URL, whose reply comes back through OnToken. Either way the token is
 * confirmed by fetching the user profile before IsLogined is set and the login callback fires.
 * Every API call POSTs a JSON body holding the token to LANMEZA_API with an endpoint name, and
 * most read a numeric status from the text reply. Profile and friend lists are cached in fields,
 * and per-user invite times persist in PlayerPrefs so friends invited within the last day are
 * flagged as not invitable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Globalization;
using IntegrationData.HttpUtils;

public class LanmezaMobileAdapter : BaseSocialAdapter {
    private const string ANDROID_MARKET_URL = "https://app.adjust.com/ANDROID_TRACKER_PLACEHOLDER";
    private const string IOS_MARKET_URL = "https://app.adjust.com/IOS_TRACKER_PLACEHOLDER";

    private const string  LANMEZA_APPID = "0000";
    private const string  LANMEZA_INVITATIONS_KEY = "lanmeza-invitations";
    private const string  LANMEZA_SCOPE = "7";
    private const string  LANMEZA_IDENTIFIER= "LANMEZA_IDENTIFIER_PLACEHOLDER";
    private const string  VB_KEY = "VB";
    /// <summary>
    /// Auth deep link, filled in Login with the app id, the scope and the URL-escaped identifier.
    /// </summary>
    private const string LANMEZA_INI = "lanmeza://auth/?app-id={0}&scope={1}&identifier={2}";
    /// <summary>
    /// Every API call fills the {0} slot with one of the endpoint names declared below.
    /// </summary>
    private const string LANMEZA_API = "https://apps.lanmeza.com/viberapi/1/{0}";
    private const string LANMEZA_JPG = "https://share.api.lanmeza.com/1/photo_download?object_id={0}&filetype=jpg";
    private const string LANMEZA_CONTACTS = "get_contacts";
    private const string LANMEZA_PROFILE = "get_profile";
    private const string LANMEZA_MESSAGE = "send_message";
    private const string LANMEZA_EVENT = "report_event";
    private const string LANMEZA_ONLINE = "on_active_user";

    private const int LANMEZA_REQUEST_TIMEOUT = 5;

    /// <summary>
    /// Cleared just before the auth URL is opened and set by OnApplicationPause.
    /// TryLaunchEnumerator checks it one second later to tell whether another app took over.
    /// </summary>
    private bool _lostFocus;
	private DateTime _lastPingTime = DateTime.MinValue;
	/// <summary>
	/// MinValue makes the first InnerGetFriends call fetch from the server. Logout resets it to
	/// MinValue so the next call fetches again.
	/// </summary>
	private DateTime _lastFriendsRequestTime = DateTime.MinValue;

	private List<SocialProfile> _friendsInGame = new List<SocialProfile>();
	private List<SocialProfile> _friendsNotInGame = new List<SocialProfile>();
	/// <summary>
	/// Maps a friend's Uid to the local time of the last successful invite, stored as a string.
	/// ReadData and WriteData load and save it per user.
	/// </summary>
	private Dictionary<string, string> _invitations = new Dictionary<string, string>();

	/// <summary>
	/// Kept so that OnToken, which arrives separately after the external auth app returns, can
	/// finish the Login call that started it.
	/// </summary>
	private Action<LoginResponse> _loginCallback;

	/// <summary>
	/// Cache of the last successful profile reply. While it is set, GetUserProfile answers without
	/// a request. ClearLoginData resets it.
	/// </summary>
	private ProfileResponse _profileResponce;

    /// <summary>
    /// Loads invite times saved under a key made from LANMEZA_INVITATIONS_KEY and the current user
    /// ID, so each user has a separate record. A missing key gives an empty dictionary.
    /// </summary>
    private void ReadData()
    {
        var key = LANMEZA_INVITATIONS_KEY + _userID;
        if (!UnityEngine.PlayerPrefs.HasKey(key))
        {
            _invitations = new Dictionary<string, string>();
            return;
        }

        JsonObject.JSON json = new JsonObject.JSON(UnityEngine.PlayerPrefs.GetString(key));
        UnityEngine.Debug.Log("[KakaoMobileAdapter] -> ReadData: json.serialized = " + json.serialized);

		JsonObject.JSON[] invitationsJson = json.ToArray<JsonObject.JSON>("invitations");

        // ToDictionary throws if two stored entries share an id. WriteData writes from dictionary
        // keys, so it never produces duplicates.
        _invitations = invitationsJson.ToDictionary((user) =>
            {
                return user.ToString("id");
        }, (user) =>
            {
                return user.ToString("lastInvite");
            });
    }

    /// <summary>
    /// Saves the invite dictionary as {"invitations":[{"id":..., "lastInvite":...}]}, the same
    /// shape that ReadData parses.
    /// </summary>
    private void WriteData()
    {
        if (_invitations == null) return;
        JsonObject.JSON json = new JsonObject.JSON();
        var list = new List<JsonObject.JSON>();

        foreach (string key in _invitations.Keys)
        {
            JsonObject.JSON child = new JsonObject.JSON();
            child["id"] = key;
            child["lastInvite"] = _invitations[key];
            list.Add(child);
        }

        json["invitations"] = list.ToArray();
        UnityEngine.Debug.Log("[KakaoMobileAdapter] -> WriteData: json.serialized = " + json.serialized);
        UnityEngine.PlayerPrefs.SetString(LANMEZA_INVITATIONS_KEY + _userID, json.serialized);
    }

    /// <summary>
    /// Fills the base response with this adapter's type, token and user ID. The user ID is valid
    /// only after GetUserProfile has succeeded.
    /// </summary>
    public override LoginResponse GetAuthData()
    {
		LoginResponse data = base.GetAuthData();
		data.Type = SocialNetworkType.Lanmeza;
		data.AccessToken = _accessToken;
		data.UserId = _userID;
		data.Code = FatumResponseCode.OK;
		return data;
    }

    public void OnToken(string token)
    {
        try
        {
            string[] splitted = token.Split('?');
            string[] splittedParams = splitted[1].Split('&');
            for (int i = 0; i < splittedParams.Length; i++)
            {
                string[] param = splittedParams[i].Split('=');
                // Because the check short-circuits, param[1] is read only when the name is
                // "token". Other parameters without '=' are skipped harmlessly.
                if (param[0] != "token" || string.IsNullOrEmpty(param[1])) continue;
                _appId = LanmezaMobileAdapter.LANMEZA_APPID;
                _accessToken = UnityEngine.WWW.UnEscapeURL(param[1]);
				// The new token is saved and accepted only after a profile fetch succeeds with it.
				// On failure, the stored login is cleared.
				GetUserProfile(new GetProfileOptions(), (ProfileResponse profileResponse) =>
				{
					if (profileResponse.Code != FatumResponseCode.OK)
					{
						ClearLoginData();
						_loginCallback(new LoginResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api GetProfile call failed" });
						return;
					}

					SaveLoginData(new BaseAuthData()
					{
						access_token = _accessToken,
						user_id = string.Empty
					});
					IsLogined = true;
					ReadData();
					_loginCallback(GetAuthData());
				});
				
                return;
            }
			// Reached when no parameter named "token" has a value.
			_loginCallback(new LoginResponse() { Code = FatumResponseCode.LanmezaLoginFailed, Text = "Lanmeza api init call failed" });
        }
        catch
        {
            ClearLoginData();
            if (_loginCallback != null)
			    _loginCallback(new LoginResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api init call failed" });
        }
    }

    /// <summary>
    /// Restores the stored token but does not mark the user as logged in. Login still verifies the
    /// token with a profile fetch.
    /// </summary>
    public override void Init(SocialNetworkAppData data, float timeout)
    {
        UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> Init: check!");
        base.Init(data, timeout);
        var loginData = LoadLoginData();
        if (loginData != null)
        {
            _appId = LanmezaMobileAdapter.LANMEZA_APPID;
            _accessToken = loginData.access_token;
        }

    }

	/// <summary>
	/// Three paths: already logged in returns at once; a stored token is verified through
	/// GetUserProfile; otherwise the auth app is launched and the result arrives later through
	/// OnToken.
	/// </summary>
	public override void Login(Action<LoginResponse> callback)
    {
        UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> Login: check!");
		if (IsLogined)
		{
			callback(GetAuthData());
			return;
		}
		
        _loginCallback = callback;
        BaseAuthData loginData = LoadLoginData();
        if (loginData != null)
        {
            _appId = LanmezaMobileAdapter.LANMEZA_APPID;
            _accessToken = loginData.access_token;
			GetUserProfile(new GetProfileOptions(), (ProfileResponse profileResponse) =>
				{
					if (profileResponse.Code != FatumResponseCode.OK)
					{
						ClearLoginData();
						_loginCallback(new LoginResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api GetProfile call failed" });
						return;
					}
					IsLogined = true;
                    ReadData();
					_loginCallback(GetAuthData());
				});

        }
        else
        {
            // The fallback URL depends on the platform: iPhone uses IOS_MARKET_URL, and every
            // other platform uses ANDROID_MARKET_URL.
            TryLaunch(string.Format(LANMEZA_INI, LANMEZA_APPID, LANMEZA_SCOPE, UnityEngine.WWW.EscapeURL(LANMEZA_IDENTIFIER)), (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? IOS_MARKET_URL : ANDROID_MARKET_URL), callback);
        }
    }

    /// <summary>
    /// Marks that the application was paused, which TryLaunchEnumerator treats as the auth app
    /// having opened.
    /// </summary>
    void OnApplicationPause()
    {
        _lostFocus = true;
    }

    /// <summary>
    /// Opens the auth URL and waits one second. If the app was paused in that time, it stops
    /// quietly and OnToken handles the rest. Otherwise it opens the fallback URL and reports
    /// LanmezaTestInviteFailed to the callback.
    /// </summary>
    private IEnumerator TryLaunchEnumerator(string url, string fallbackUrl, Action<LoginResponse> callback)
    {
        UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> TryLaunchEnumerator: request url = " + url);
        _lostFocus = false;
        UnityEngine.Application.OpenURL(url);
        yield return new UnityEngine.WaitForSeconds(1.0f);
        if (_lostFocus)
        {
            _lostFocus = false;
            yield break;
        }
        UnityEngine.Application.OpenURL(fallbackUrl);
		callback(new LoginResponse() { Code=FatumResponseCode.LanmezaTestInviteFailed });
    }

    private void TryLaunch(string url, string fallbackUrl, Action<LoginResponse> callback)
    {
        // Needs StartCoroutine, so it works only while the adapter component can run coroutines.
        StartCoroutine(TryLaunchEnumerator(url, fallbackUrl, callback));
    }

    /// <summary>
    /// Saves invite times under the current user ID before the token is cleared. _userID itself is
    /// kept.
    /// </summary>
    public override void Logout(Action<BaseResponse> callback)
    {
        WriteData();
        IsLogined = false;
        _accessToken = string.Empty;
        _lastFriendsRequestTime = DateTime.MinValue;
        ClearLoginData();
		callback(new BaseResponse() { Code = FatumResponseCode.OK });
    }

	/// <summary>
	/// Ignores both arguments and reports the result of an online ping, which may return OK from
	/// the ten-minute throttle without any request.
	/// </summary>
	public override void CheckToken(string accessToken, string userId, Action<BaseResponse> callback)
	{
		UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> CheckToken: check!");
		PingOnline(callback);
    }

	public override void PostWall(PostWallData post, Action<BaseResponse> postwallCallback)
	{
		postwallCallback(new BaseResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api PostWall call failed. Unsupported method." });
	}

	/// <summary>
	/// The list is copied, so callers cannot change the cached lists. The SocialProfile objects
	/// inside are shared, so a later Invite that clears LanmezaCanInvite is visible through earlier
	/// results.
	/// </summary>
	public override void GetFriends(GetFriendsOptions options, Action<FriendsListResponse> callback)
	{
		InnerGetFriends((BaseResponse responce) =>
		{
			if (responce.Code != FatumResponseCode.OK)
			{
				callback(new FriendsListResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api GetFriends call failed" });
				return;
			}

			FriendsListResponse response = new FriendsListResponse()
			{
				Code = FatumResponseCode.OK,
				Text = "Lanmeza api GetFriends call success",

				FriendsList = new List<SocialProfile>(options.InApp ? _friendsInGame : _friendsNotInGame)
			};

			callback(response);
		});
	}

	/// <summary>
	/// The first successful call sets _userID, _userProfile and the cached response. Later calls
	/// return that cache until ClearLoginData runs. A non-text reply or a non-zero status reports
	/// Error and caches nothing.
	/// </summary>
	public override void GetUserProfile(GetProfileOptions options, Action<ProfileResponse> callback)
    {
		if (_profileResponce != null)
		{
			UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> GetUserProfile: cached");
			callback.Invoke(_profileResponce);
			return;
		}

        JsonObject.JSON json = new JsonObject.JSON();
        json["token"] = _accessToken;
        var request = new HttpRequest()
        {
            PostData = Encoding.UTF8.GetBytes(json.serialized),
            Url = string.Format(LANMEZA_API, LANMEZA_PROFILE)
        };

        UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> GetUserProfile: request = " + request.Url);
        StartWebRequest(request, (response) =>
        {
            if (response.Type != HttpResponeType.Text)
            {
                callback(new ProfileResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api GetProfile call failed" });
                return;
            }
            UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> GetUserProfile: response = " + response.www.text);
            JsonObject.JSON profileJson = new JsonObject.JSON(response.www.text);
            int status = profileJson.ToInt("status");
            if (status != 0)
            {
                callback(new ProfileResponse() { Code = FatumResponseCode.Error, Text = string.Format("Lanmeza api GetProfile call failed. Status {0}", status) });
                return;
            }

            _userID = profileJson.ToString("Id");
            string name = profileJson.ToString("Name");
            if (RtlSymbols.Instance.IsAnyRightToLeft(name))
            {
                // Reverses the name one UTF-16 char at a time when it contains right-to-left
                // characters.
                name = new string(name.ToCharArray().Reverse().ToArray());
            }


            _userProfile = new SocialProfile() { Name = name, FirstName = name, Uid = _userID, IsPlayer = true };
            string pictureId = profileJson.ToString("Photo");
            _userProfile.PictureUrl = !String.IsNullOrEmpty(pictureId) ? String.Format(LANMEZA_JPG, pictureId) : String.Empty;

			_profileResponce = new ProfileResponse() { Code = FatumResponseCode.OK, Profile = _userProfile, Text = response.www.text };
            callback(_profileResponce);
        });
    }

	/// <summary>
	/// Sends a type 2 message to the first user ID only. An empty array or an empty first ID fails
	/// before any request is made.
	/// </summary>
	public override void AppRequset(InviteData requestData, Action<BaseResponse> callback)
	{
		if (requestData.UserIds.Length < 1 || String.IsNullOrEmpty(requestData.UserIds[0]))
		{
			callback(new BaseResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api AppRequest call failed. UserIDs is null or empty." });
			return;
		}
		string text;
		string image;
		requestData.GetData(SocialNetworkType.Lanmeza, out text, out image);

		JsonObject.JSON message = new JsonObject.JSON();
		message["#txt"] = text;
		message["#img"] = image;
		message["#caption"] = LangManager.GetText(LangElement.RequestViralButton);
		// Action link built from the prefix "vb", the app id and "://".
		message["#action"] = string.Format("vb{0}://", LANMEZA_APPID);

		DateTime utcDateTime = DateTime.UtcNow;
		TimeSpan timeSpan = utcDateTime.Subtract(new DateTime(1970, 1, 1));
		// Adds days, hours, minutes and seconds since 1970 to a random int. For exactly one day
		// that is 1 + 24 + 1440 + 86400 = 87865, plus the random part. The sum is a double.
		var totalTime = timeSpan.TotalDays + timeSpan.TotalHours + timeSpan.TotalMinutes + timeSpan.TotalSeconds + UnityEngine.Random.Range(int.MinValue, int.MaxValue);

		JsonObject.JSON json = new JsonObject.JSON();
		json["token"] = _accessToken;
		json["type"] = 2;
		json["dest"] = requestData.UserIds[0];
		json["tag"] = "Request message";
		// A floating-point remainder keeps the sign of the dividend, so seq lies strictly between
		// -int.MaxValue and int.MaxValue and the cast cannot overflow.
		json["seq"] = (int)(totalTime % int.MaxValue);
		json["message"] = message;

		var request = new HttpRequest()
		{
			Url = string.Format(LANMEZA_API, LANMEZA_MESSAGE),
			PostData = Encoding.UTF8.GetBytes(json.serialized)
		};

		UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> AppRequest: request = " + request.Url);

		StartWebRequest(request, (HttpResponse response) =>
		{
			UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> AppRequest: response = " + response.www.text);
			if (response.Type != HttpResponeType.Text)
			{
				callback(new BaseResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api Request call failed." });
				return;
			}

			JsonObject.JSON responseJson = new JsonObject.JSON(response.www.text);
			int status = responseJson.ToInt("status");
			if (status == 0)
				UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> AppRequset: Success");
			// Status 0 means success and 12 means the recipient blocked messages from the game.
			// Any other value becomes a generic Error.
			switch (status)
			{
				case 0:
					callback(new BaseResponse() { Code = FatumResponseCode.OK });
					break;
				case 12:
					callback(new BaseResponse() { Code = FatumResponseCode.LanmezaUserBlockedMessages, Text = "User blocked messages from the game" });
					break;
				default:
					callback(new BaseResponse() { Code = FatumResponseCode.Error, Text = "Unknown error" });
					break;
			}
		});
	}

	/// <summary>
	/// Same request as AppRequset but with type 1 and no action link. On success it also records
	/// the invite time, which CanInvite later uses to block repeat invites for a day.
	/// </summary>
	public override void Invite(InviteData invite, Action<BaseResponse> callback)
	{
        if (invite.UserIds.Length < 1 || String.IsNullOrEmpty(invite.UserIds[0]))
		{
			callback(new BaseResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api Invite call failed. UserIDs is null or empty." });
			return;
		}

		string text;
		string image;
		invite.GetData(SocialNetworkType.Lanmeza, out text, out image);

		JsonObject.JSON message = new JsonObject.JSON();
		message["#txt"] = text;
		message["#img"] = image;
		message["#caption"] = LangManager.GetText(LangElement.InviteViralButton);

		DateTime utcDateTime = DateTime.UtcNow;
		TimeSpan timeSpan = utcDateTime.Subtract(new DateTime(1970, 1, 1));
		var totalTime = timeSpan.TotalDays + timeSpan.TotalHours + timeSpan.TotalMinutes + timeSpan.TotalSeconds + UnityEngine.Random.Range(int.MinValue, int.MaxValue);

		JsonObject.JSON json = new JsonObject.JSON();
		json["token"] = _accessToken;
		json["type"] = 1;
        json["dest"] = invite.UserIds[0];
		json["tag"] = "Invite message";
		json["seq"] = (int)(totalTime % int.MaxValue);
		json["message"] = message;

		var request = new HttpRequest()
		{
			Url = string.Format(LANMEZA_API, LANMEZA_MESSAGE),
			PostData = Encoding.UTF8.GetBytes(json.serialized)
		};

		UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> Invite: request = " + request.Url);

		StartWebRequest(request, (HttpResponse response) =>
		{
			UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> Invite: response = " + response.www.text);
			if (response.Type != HttpResponeType.Text)
			{
				callback(new BaseResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api Invite call failed." });
				return;
			}

			JsonObject.JSON responseJson = new JsonObject.JSON(response.www.text);
			int status = responseJson.ToInt("status");
			if (status != 0)
			{
				// A ProfileResponse is built here but passed as a BaseResponse, so only Code and
				// Text matter to the caller. Status 12 maps to LanmezaUserBlockedMessages.
				ProfileResponse profileResponse = new ProfileResponse()
				{
					Code = status == 12 ? FatumResponseCode.LanmezaUserBlockedMessages : FatumResponseCode.Error,
					Text = string.Format("Lanmeza api Invite call failed. Status {0}", status)
				};
				callback(profileResponse);
				return;
			}

            string userId = invite.UserIds[0];
			if (_invitations.ContainsKey(userId))
			{
				_invitations[userId] = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
			}
			else
			{
				_invitations.Add(userId, DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss"));
			}
			// Persists right away, so the one-day limit survives a restart even without Logout.
			WriteData();


			// Updates the cached friend so the next GetFriends result within the cache window
			// already shows them as not invitable.
			SocialProfile invitedProfile = _friendsNotInGame.Find((SocialProfile profile) => profile.Uid == userId);
			if (invitedProfile != null)
				invitedProfile.LanmezaCanInvite = false;
			callback(new BaseResponse() { Code = FatumResponseCode.OK });
		});
	}

    /// <summary>
    /// Stored under the single VB_KEY, not per user, so only one login is remembered on a device.
    /// </summary>
    private void SaveLoginData(BaseAuthData data)
    {
        string tokenStr = Encrypt(data.GetJson().serialized);
        UnityEngine.PlayerPrefs.SetString(VB_KEY, tokenStr);
    }

    /// <summary>
    /// Returns null when nothing is stored or when decryption yields an empty string. Both Init and
    /// Login then treat the user as not logged in.
    /// </summary>
    private BaseAuthData LoadLoginData()
    {
        if (!UnityEngine.PlayerPrefs.HasKey(VB_KEY))
        {
            return null;
        }

        string encrypted = UnityEngine.PlayerPrefs.GetString(VB_KEY);
        string json = Decrypt(encrypted);
        if (String.IsNullOrEmpty(json))
        {
            return null;
        }

        JsonObject.JSON baseData = new JsonObject.JSON(json);
        var result = new BaseAuthData();
        result.ReadFromJson(baseData);
        return result;
    }

    public override void ClearLoginData()
    {
        UnityEngine.PlayerPrefs.DeleteKey(VB_KEY);
		_profileResponce = null;
    }

	/// <summary>
	/// Sends at most one request per ten minutes. Calls within that window report OK at once. The
	/// time is recorded before the request, so a failed ping is also not retried for ten minutes.
	/// </summary>
	public void PingOnline(Action<BaseResponse> callback)
    {
        DateTime now = DateTime.Now;
        TimeSpan span = now - _lastPingTime;
        if (span.TotalMinutes <= 10)
        {
            if (callback != null)
            {
                callback(new BaseResponse() { Code = FatumResponseCode.OK });
            }
            return;
        }
        _lastPingTime = now;

        JsonObject.JSON json = new JsonObject.JSON();
        // On Android the ID comes from the analytics bridge, and on other platforms from
        // SystemInfo.
        string deviceId = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android ? AppController.GetInstance().AnalyticsSender.IdBridge.GetAndroidID() : UnityEngine.SystemInfo.deviceUniqueIdentifier;

        json["token"] = !String.IsNullOrEmpty(_accessToken) ? _accessToken : String.Empty;
        // Before a profile has loaded there is no user ID, so the device ID is sent in its place.
        json["user_id"] = !String.IsNullOrEmpty(_userID) ? _userID : deviceId;
        json["app_id"] = int.Parse(LANMEZA_APPID);

        var request = new HttpRequest()
        {
            Url = string.Format(LANMEZA_API, LANMEZA_ONLINE),
            PostData = Encoding.UTF8.GetBytes(json.serialized)
        };

        UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> PingOnline: request = " + request.Url);

        StartWebRequest(request, (HttpResponse responce) =>
        {
            UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> PingOnline: response = " + responce.www.text);
            // Update passes null, so its pings only log the reply.
            if (callback == null) return;

			if (responce.Type != HttpResponeType.Text)
			{
                callback(new BaseResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api Online call failed" });
				return;
			}

			callback(new BaseResponse() { Code = FatumResponseCode.OK });
        });
    }

	/// <summary>
	/// Reports a purchase with the price in micros. The callback learns only whether the reply was
	/// text; the reply status is not checked.
	/// </summary>
	public void ReportEvent(PurchaseData obj, Action<BaseResponse> callback)
	{
		JsonObject.JSON purchase = new JsonObject.JSON();
		purchase["transaction_id"] = obj.TransactionID;
		purchase["purchase_amount"] = obj.PriceInMicros;
		purchase["product_id"] = obj.Sku;
		purchase["platform_id"] = "1";

		JsonObject.JSON json = new JsonObject.JSON();
        json["token"] = _accessToken;
        json["event_type"] = "purchase";
        json["purchase"] = purchase;

        var request = new HttpRequest()
        {
            Url = string.Format(LANMEZA_API, LANMEZA_EVENT),
            PostData = Encoding.UTF8.GetBytes(json.serialized)
        };

        UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> ReportEvent: request = " + request.Url);

        StartWebRequest(request, (HttpResponse response) =>
        {
            UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> ReportEvent: response = " + response.www.text);
			if (response.Type != HttpResponeType.Text)
			{
				callback(new FriendsListResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api Online call failed" });
				return;
			}

			callback(new FriendsListResponse() { Code = FatumResponseCode.OK });
        });
    }

	/// <summary>
	/// Serves the cached lists for five minutes after the last successful fetch. Because the
	/// timestamp is set only when a text reply arrives, a failed fetch is retried on the next call.
	/// </summary>
	private void InnerGetFriends(Action<BaseResponse> callback)
	{
		DateTime now = DateTime.Now;
		TimeSpan span = now - _lastFriendsRequestTime;

		if (span.TotalMinutes < 5)
		{
			callback(new BaseResponse() { Code = FatumResponseCode.OK, Text = "Lanmeza api GetFriends using cache" });
			return;
		}
		
		JsonObject.JSON json = new JsonObject.JSON();
		json["token"] = _accessToken;

        var request = new HttpRequest()
        {
			PostData = Encoding.UTF8.GetBytes(json.serialized),
            Url = string.Format(LANMEZA_API, LANMEZA_CONTACTS)
        };

        UnityEngine.Debug.Log("[LanmezaMobileAdapter] -> InnerGetFriends: request = " + request.Url);

        StartWebRequest(request, (HttpResponse response) =>
        {
            if (response.Type != HttpResponeType.Text)
            {
                callback(new BaseResponse() { Code = FatumResponseCode.Error, Text = "Lanmeza api GetFriends call failed" });
                return;
            }

			_lastFriendsRequestTime = DateTime.Now;
			// Both lists are rebuilt from scratch, so friends missing from the new reply
			// disappear.
			_friendsInGame.Clear();
			_friendsNotInGame.Clear();

			JsonObject.JSON friendsJson = new JsonObject.JSON(response.www.text);
			JsonObject.JSON friendsDictionary = friendsJson.ToJSON("AppAddressBook");
			foreach (var element in friendsDictionary.fields)
			{
				// Relies on _userProfile having been set by GetUserProfile, which every login path
				// runs before IsLogined becomes true.
				if (element.Key == _userProfile.Uid) continue; //Current user

				JsonObject.JSON userJson = friendsDictionary.ToJSON(element.Key);
				string name = userJson.ToString("Name");
				var profile = new SocialProfile() { Uid = element.Key, Name = name, FirstName = name };
				if (RtlSymbols.Instance.IsAnyRightToLeft(profile.FirstName))
				{
					// The reversal runs on a new thread but Join blocks until it finishes, so the
					// profile's names are already reversed by the next line.
					lock (profile)
					{
						var thread = new Thread(ReverseName);
						thread.Start(profile);
						thread.Join();
					}
				}

				var pictureId = userJson.ToString("Photo");
				profile.PictureUrl = !String.IsNullOrEmpty(pictureId) ? String.Format(LANMEZA_JPG, pictureId) : String.Empty;
				// The "Has" flag splits friends who already play from those who can be invited.
				// Only the latter get an invite-eligibility check.
				if (userJson.ToBoolean("Has"))
				{
					_friendsInGame.Add(profile);
				}
				else
				{
                    profile.LanmezaCanInvite = CanInvite(profile);
					_friendsNotInGame.Add(profile);
				}
			}

			callback(new BaseResponse() { Code = FatumResponseCode.OK, Text = response.www.text });
        });
    }

	/// <summary>
	/// Walks the string by text elements, so a base character and its combining marks stay together
	/// when reversed.
	/// </summary>
	private IEnumerable<string> GraphemeClusters(string s)
	{
		var enumerator = StringInfo.GetTextElementEnumerator(s);
		while (enumerator.MoveNext())
		{
			yield return (string)enumerator.Current;
		}
	}

	private string ReverseGraphemeClusters(string s)
	{
		return string.Join(string.Empty, GraphemeClusters(s).Reverse().ToArray());
	}

	/// <summary>
	/// Takes object to match the parameterized thread start signature. Any other type is ignored.
	/// Name is set to the reversed FirstName.
	/// </summary>
	private void ReverseName(object profile)
	{
		SocialProfile innerProfile = profile as SocialProfile;
		if (innerProfile == null) return;
		innerProfile.FirstName = ReverseGraphemeClusters(innerProfile.FirstName);
		innerProfile.Name = innerProfile.FirstName;
	}

    /// <summary>
    /// A friend with no record, or with a stored time that fails to parse, can be invited.
    /// Otherwise at least one full day must have passed: 20 hours is about 0.83 days and gives
    /// false, while 30 hours is 1.25 and gives true.
    /// </summary>
    private bool CanInvite(SocialProfile profile)
    {
        if (!_invitations.ContainsKey(profile.Uid)) return true;
        DateTime lastInvite;
        if (!DateTime.TryParse(_invitations[profile.Uid], out lastInvite)) return true;
        var hours = (DateTime.Now - lastInvite).TotalDays;
        return hours >= 1;
    }

    /// <summary>
    /// Runs every frame. PingOnline's ten-minute throttle makes most calls return at once.
    /// </summary>
    private void Update()
    {
        PingOnline(null);
    }

}
