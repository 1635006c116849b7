/*
 * Handles social-network login, friend lists, server synchronization and social actions (wall
 * posts, invites, app requests, friend selection), and reports results through events and
 * callbacks. Init must run first: it restores the saved login record and the cached friend lists
 * and scores. Both Login and StartSyncroinzation run the same chain: Integration.Login, then
 * LoginIenumerator, the app-friend fetch, the invitable-friend fetch, RefreshData over
 * SocketWorker, and finally OnRefreshDataFinihed, which saves the result. A failing step ends in
 * OnQueryFailed. _socialData, the three friend lists and _userProfile are shared state: the chain
 * replaces or merges them and Logout clears them. PostWall, Invite, Request and ShowFriendWindow
 * check connectivity, open a login first when the user is not logged in, and then go through
 * OperationLoginFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ServerDataModel;
using UnityEngine;

public class SocialWorker : MonoBehaviour
{
    /// <summary>
    /// Raised by OnGetFriendsScoreFinished for every reply. On "no connection" or "timeout" it
    /// receives a fresh FriendsLevelScore whose Friends, Season and Level were never filled in.
    /// </summary>
    public event Action<FriendsLevelScore> OnFriendScoreRecieved;

    /// <summary>
    /// Raised by FinishPostWall before the optional callback runs; true only when the response code
    /// is FatumResponseCode.OK, including for locally built no-internet failures.
    /// </summary>
    public event Action<bool, PostWallData> OnPostFinished;

    /// <summary>
    /// Raised with true only when the final login response of a sync has code OK. It is also raised
    /// with false when StartSyncroinzation is called while a sync is already running.
    /// </summary>
    public event Action<bool> OnSyncFinished;

    /// <summary>
    /// For LanmezaUserBlockedMessages this is raised only after the info window closes; otherwise
    /// FinishRequest raises it at once.
    /// </summary>
    public event Action<bool, InviteData> OnFriendsRequestFinished;

    public event Action<bool, InviteData> OnInviteFinished;

    /// <summary>
    /// Fired for every login outcome, success or failure, just before the per-call callback.
    /// </summary>
    public event Action<LoginResponse> OnLoginFinishedEvent;

    /// <summary>
    /// Raised only when ShowLoginWindow actually opens the AuthWindow, not when it silently logs in
    /// again with the saved network.
    /// </summary>
    public event Action<LoginResponse> AuthWindowFinishedEvent;

    public event Action<FriendWindowData, bool> FriendWindowFinished;

    public SocialNetworkType LastNetwork;

    /// <summary>
    /// Code put into responses built here when reachability is NotReachable or drops mid-chain;
    /// StartSyncroinzation also uses it to refuse a second concurrent sync.
    /// </summary>
    public const int CODE_NO_INTERNET = -99;

    /// <summary>
    /// Substituted by OperationLoginFinished when the login ends with code -13.
    /// </summary>
    public const int CODE_USER_CANCEL = -101;

    /// <summary>
    /// Persisted login record. Logout sets only Type to None and keeps UserId and PrevType, so
    /// DetectUserChangeType can still recognise the same account later.
    /// </summary>
    private SocialData _socialData;

    /// <summary>
    /// Friends who use the app. Their Uid values are matched against server ppid values for
    /// progress and scores and are sent to the server in RefreshData.
    /// </summary>
    private List<SocialProfile> _appFriends;

    /// <summary>
    /// Rebuilt by MergeFriendsProgress from the server reply and holds only players found in
    /// _appFriends.
    /// </summary>
    private List<FriendProgress> _friendsProgress;

    /// <summary>
    /// After each login, any entry found matching an app friend's Uid is removed from the fetched
    /// list before it is stored here.
    /// </summary>
    private List<SocialProfile> _invitableFriends;

    /// <summary>
    /// Score cache indexed [season, level]. Its dimensions come from SocialDataSaver, and
    /// out-of-range season or level values are neither read nor stored.
    /// </summary>
    private FriendsLevelScore[,] _friendsScores;

    private SocialProfile _userProfile;

    /// <summary>
    /// Shared with UserDataHolder, both to build the outgoing auth message and to apply the server
    /// reply.
    /// </summary>
    private SyncHelper _syncHelper;

    /// <summary>
    /// Set when a sync starts and cleared only in SyncroinizationFinishedCallback. While set, it
    /// blocks a second sync and GetFriendsScore requests.
    /// </summary>
    private bool _isSyncronizationStarted;

    private SocialDataSaver _socialDataSaver;

    public SocketWorker SocketWorker;

    public bool LanmezaNotInstalled;

    /// <summary>
    /// Order matters: _socialData must be read before ReadData uses its Type. The empty lists
    /// created here are then overwritten by the out values of GetSocialData.
    /// </summary>
    public void Init()
    {
        Integration.Init();
        SocketWorker.Init();
        _socialData = PlayerPrefsSaver.ReadSocialData();
        _appFriends = new List<SocialProfile>();
        _friendsProgress = new List<FriendProgress>();
        _invitableFriends = new List<SocialProfile>();
        WebViewObject.ExitButtonLabel = LangManager.GetText(LangElement.ButtonLabelClose);
        _syncHelper = new SyncHelper();
        _socialDataSaver = new SocialDataSaver();
        // Loads the cached friend data saved for the network recorded in the login record just
        // read.
        _socialDataSaver.ReadData(_socialData.Type);
        _socialDataSaver.GetSocialData(out _friendsProgress, out _appFriends, out _invitableFriends);
        _friendsScores = _socialDataSaver.GetFriendsScore();
        _userProfile = _socialDataSaver.GetUserProfile();
    }

    public int GetAppFriendsCount()
    {
        return this._appFriends.Count;
    }

    public int GetInvitableFriendsCount()
    {
        return this._invitableFriends.Count;
    }

    public int GetTotalFriendsCount()
    {
        return GetAppFriendsCount() + GetInvitableFriendsCount();
    }

    /// <summary>
    /// Sends nothing for SocialNetworkType.None. A network type not listed in the switch sends the
    /// event with no event_label.
    /// </summary>
    private void SendStartLoginEvent(SocialNetworkType type)
    {
        if (type == SocialNetworkType.None)
        {
            return;
        }
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_name = "auth-openform";
        analyticsEvent.event_category = "system";
        analyticsEvent.screen = AuthWindowAnalyticsController.GetSourceSceen();
        analyticsEvent.text3 = AuthWindowAnalyticsController.GetSourceText3();
        analyticsEvent.event_id = "10.19";
        switch (type)
        {
            case SocialNetworkType.Facebook:
                analyticsEvent.event_label = "fb";
                break;
            case SocialNetworkType.OK:
                analyticsEvent.event_label = "ok";
                break;
            case SocialNetworkType.VK:
                analyticsEvent.event_label = "vk";
                break;
            case SocialNetworkType.Lanmeza:
                analyticsEvent.event_label = "Lanmeza";
                break;
        }
        AppController.GetInstance().AnalyticsSender.SendEvent(analyticsEvent);
    }

    /// <summary>
    /// The response Text becomes the event label, for example "No internet" for the locally built
    /// offline failure.
    /// </summary>
    private void SendLoginFailEvent(string text)
    {
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_name = "auth-fail";
        analyticsEvent.event_category = "system";
        analyticsEvent.event_label = text;
        analyticsEvent.screen = AuthWindowAnalyticsController.GetSourceSceen();
        analyticsEvent.text3 = AuthWindowAnalyticsController.GetSourceText3();
        analyticsEvent.event_id = "10.20";
        AppController.GetInstance().AnalyticsSender.SendEvent(analyticsEvent);
    }

    /// <summary>
    /// GetCurrentSocialPrefix reads _socialData, which the login chain replaces only after its last
    /// call here. The label and the changed prefix therefore reflect the network saved before this
    /// login, and they are empty on a first login.
    /// </summary>
    private void SendLoginStateFinished(string state, bool server, string eventId)
    {
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_name = state;
        analyticsEvent.event_category = "system";
        analyticsEvent.event_id = eventId;
        analyticsEvent.event_label = GetCurrentSocialPrefix();
        analyticsEvent.screen = AuthWindowAnalyticsController.GetSourceSceen();
        analyticsEvent.text3 = AuthWindowAnalyticsController.GetSourceText3();
        // The in-app count uses _friendsProgress, the matched server progress entries, not
        // _appFriends.
        analyticsEvent.user_friends_app = _friendsProgress.Count;
        analyticsEvent.user_friends_invitable = _invitableFriends.Count;
        analyticsEvent.user_friends_total = _friendsProgress.Count + _invitableFriends.Count;
        if (_userProfile != null && !string.IsNullOrEmpty(_userProfile.Uid))
        {
            analyticsEvent.uid = _userProfile.Uid;
        }
        // Only the "get-user-data" step passes true, so only it updates the sender's social
        // prefix.
        if (server)
        {
            AppController.GetInstance().AnalyticsSender.ChangeSocialPrefix(GetCurrentSocialPrefix());
        }
        AppController.GetInstance().AnalyticsSender.SendEvent(analyticsEvent);
    }

    /// <summary>
    /// An empty prefix detaches later analytics from any social network after logout.
    /// </summary>
    private void CleanAnalyticsAfterLogout()
    {
        AppController.GetInstance().AnalyticsSender.ChangeSocialPrefix(string.Empty);
    }

    /// <summary>
    /// The start-login event is sent only when no network is saved. When offline, Integration is
    /// never called and the failure goes straight through OnQueryFailed.
    /// </summary>
    public void Login(SocialNetworkType type, Action<LoginResponse> callback)
    {
        WebViewObject.ExitButtonLabel = LangManager.GetText(LangElement.ButtonLabelClose);
        if (IsInternet())
        {
            if (!WasLoginedBefore())
            {
                SendStartLoginEvent(type);
            }
            Integration.Login(new LoginOptions
            {
                SocialNetwork = type
            }, delegate(LoginResponse response)
            {
                OnLoginFinished(response, callback, false);
            });
        }
        else
        {
            LoginResponse loginResponse = new LoginResponse();
            loginResponse.Text = "No internet";
            loginResponse.Code = CODE_NO_INTERNET;
            OnQueryFailed(callback, loginResponse, false);
        }
    }

    /// <summary>
    /// Logs in again silently with the saved network, passing sync as true, which suppresses the
    /// step and failure analytics along the chain.
    /// </summary>
    public void StartSyncroinzation()
    {
        WebViewObject.ExitButtonLabel = LangManager.GetText(LangElement.ButtonLabelClose);
        if (IsInternet())
        {
            if (!_isSyncronizationStarted)
            {
                _isSyncronizationStarted = true;
                LoginOptions loginOptions = new LoginOptions();
                // This is the current saved Type, so after Logout it is None.
                loginOptions.SocialNetwork = GetPrevNetworkType();
                Integration.Login(loginOptions, delegate(LoginResponse response)
                {
                    OnLoginFinished(response, SyncroinizationFinishedCallback, true);
                });
            }
            else
            {
                // The busy reply calls OnSyncFinished(false) directly rather than
                // SyncroinizationFinishedCallback, so the guard flag of the running sync stays
                // set.
                LoginResponse loginResponse = new LoginResponse();
                loginResponse.Text = "syncronization already started";
                loginResponse.Code = CODE_NO_INTERNET;
                OnQueryFailed(delegate (LoginResponse busy)
                {
                    if (OnSyncFinished != null)
                    {
                        OnSyncFinished(false);
                    }
                }, loginResponse, true);
            }
        }
        else
        {
            LoginResponse loginResponse = new LoginResponse();
            loginResponse.Text = "No internet";
            loginResponse.Code = CODE_NO_INTERNET;
            // SyncroinizationFinishedCallback takes a BaseResponse but is passed where an
            // Action<LoginResponse> is expected; C# allows this method-group conversion because
            // LoginResponse is passed as a BaseResponse.
            OnQueryFailed(SyncroinizationFinishedCallback, loginResponse, true);
        }
    }

    /// <summary>
    /// Ends every sync path that got past the guard: it clears the flag and reports whether the
    /// final code was OK.
    /// </summary>
    private void SyncroinizationFinishedCallback(BaseResponse response)
    {
        _isSyncronizationStarted = false;
        if (OnSyncFinished != null)
        {
            OnSyncFinished(response.Code == FatumResponseCode.OK);
        }
    }

    /// <summary>
    /// No-op callback used by the Login(network) overload, so that only OnLoginFinishedEvent
    /// observes the result.
    /// </summary>
    private void EmptyLoginCallback(LoginResponse response)
    {
    }

    /// <summary>
    /// Code -1337 sets LanmezaNotInstalled. Once set, SimpleLogin stops showing the login window, and
    /// nothing here clears the flag.
    /// </summary>
    private void OnLoginFinished(LoginResponse loginResponse, Action<LoginResponse> callback, bool sync)
    {
        if (loginResponse.Code == FatumResponseCode.LanmezaTestInviteFailed)
        {
            LanmezaNotInstalled = true;
        }
        // The rest of the chain runs in a coroutine so that unused assets can be unloaded first.
        StartCoroutine(LoginIenumerator(loginResponse, callback, sync));
    }

    /// <summary>
    /// Waits for Resources.UnloadUnusedAssets and one more frame, then checks connectivity again,
    /// because it may have dropped during the platform login.
    /// </summary>
    private IEnumerator LoginIenumerator(LoginResponse loginResponse, Action<LoginResponse> callback, bool sync)
    {
        yield return Resources.UnloadUnusedAssets();
        yield return null;
        if (IsInternet())
        {
            if (loginResponse.Code == FatumResponseCode.OK)
            {
                // A successful login switches the custom ad rule off; Logout switches it back on.
                AdHelper.SetCustomRule(false);
                GetFriendsOptions options = new GetFriendsOptions();
                options.InApp = true;
                // In-app friends are fetched first; the invitable list is requested only after
                // they arrive, so they can be removed from it.
                GetFriends(options, delegate (FriendsListResponse inAppFriends)
                {
                    OnGetAppFriendsFinished(inAppFriends, callback, loginResponse, sync);
                });
                // The ping is sent straight away and is not awaited by the friend request.
                Integration.PingOnline();
            }
            else
            {
                OnQueryFailed(callback, loginResponse, sync);
            }
        }
        else
        {
            loginResponse.Code = CODE_NO_INTERNET;
            OnQueryFailed(callback, loginResponse, sync);
        }
    }

    private void OnGetAppFriendsFinished(FriendsListResponse friendsListResponse, Action<LoginResponse> callback, LoginResponse loginResponse, bool sync)
    {
        if (IsInternet())
        {
            if (friendsListResponse.Code == FatumResponseCode.OK)
            {
                // Step analytics are sent only for a user-started login, not for a sync.
                if (!sync)
                {
                    SendLoginStateFinished("get-friends-in-app", false, "10.21");
                }
                // Facebook and Lanmeza replace the list with the response. Other networks merge by
                // Uid into the existing list, which keeps entries loaded from disk in Init.
                if (loginResponse.Type == SocialNetworkType.Facebook || loginResponse.Type == SocialNetworkType.Lanmeza)
                {
                    _appFriends = friendsListResponse.FriendsList;
                }
                else
                {
                    // Merge example: a cached list [a, b] and a response [b, c] give [a, b, c],
                    // and cached friends missing from the response remain.
                    foreach (SocialProfile appFriend in friendsListResponse.FriendsList)
                    {
                        bool alreadyAdded = false;
                        foreach (SocialProfile appFriend2 in _appFriends)
                        {
                            if (appFriend.Uid == appFriend2.Uid)
                            {
                                alreadyAdded = true;
                                break;
                            }
                        }
                        if (!alreadyAdded)
                        {
                            _appFriends.Add(appFriend);
                        }
                    }
                }
                GetFriendsOptions options = new GetFriendsOptions();
                options.InApp = false;
                GetFriends(options, delegate (FriendsListResponse invFriends)
                {
                    OnGetInvFriendsFinished(invFriends, callback, loginResponse, sync);
                });
            }
            else
            {
                // The failing code of the friend request replaces the login code, so the caller
                // sees why the chain stopped.
                loginResponse.Code = friendsListResponse.Code;
                OnQueryFailed(callback, loginResponse, sync);
            }
        }
        else
        {
            loginResponse.Code = CODE_NO_INTERNET;
            OnQueryFailed(callback, loginResponse, sync);
        }
    }

    private void OnGetInvFriendsFinished(FriendsListResponse invFriends, Action<LoginResponse> callback, LoginResponse loginResponse, bool sync)
    {
        if (!IsInternet())
        {
            loginResponse.Code = CODE_NO_INTERNET;
            OnQueryFailed(callback, loginResponse, sync);
            return;
        }
        // Same pattern as the app-friend step: a lost connection or a non-OK code ends the chain
        // through OnQueryFailed with the matching code.
        if (invFriends.Code != FatumResponseCode.OK)
        {
            loginResponse.Code = invFriends.Code;
            OnQueryFailed(callback, loginResponse, sync);
            return;
        }
        if (!sync)
        {
            SendLoginStateFinished("get-all-friends", false, "10.22");
        }
        // Removal happens on the response list before it is either assigned or merged, so both
        // paths below see the reduced list.
        foreach (SocialProfile appFriend in _appFriends)
        {
            for (int i = 0; i < invFriends.FriendsList.Count; i++)
            {
                if (appFriend.Uid == invFriends.FriendsList[i].Uid)
                {
                    invFriends.FriendsList.Remove(invFriends.FriendsList[i]);
                }
            }
        }
        // Same rule as for app friends: Facebook and Lanmeza replace the list, while other
        // networks merge by Uid into the list loaded in Init.
        if (loginResponse.Type == SocialNetworkType.Facebook || loginResponse.Type == SocialNetworkType.Lanmeza)
        {
            _invitableFriends = invFriends.FriendsList;
        }
        else
        {
            foreach (SocialProfile invFriend in invFriends.FriendsList)
            {
                bool alreadyAdded = false;
                foreach (SocialProfile invitableFriend in _invitableFriends)
                {
                    if (invitableFriend.Uid == invFriend.Uid)
                    {
                        alreadyAdded = true;
                        break;
                    }
                }
                if (!alreadyAdded)
                {
                    _invitableFriends.Add(invFriend);
                }
            }
        }
        // Sends the auth message to the game server; the chain continues only after the socket
        // reply has been handled.
        RefreshData(loginResponse, delegate (bool dataRefreshed)
        {
            OnRefreshDataFinihed(dataRefreshed, loginResponse, callback, sync);
        });
    }

    private void OnRefreshDataFinihed(bool dataRefreshed, LoginResponse loginResponse, Action<LoginResponse> callback, bool sync)
    {
        // The profile is taken from Integration even when the server refresh failed.
        _userProfile = Integration.GetUserProfile();
        if (dataRefreshed)
        {
            // NeverLoginedBefore still reads the old record here, so this check must stay before
            // _socialData is replaced below.
            if (NeverLoginedBefore())
            {
                UserDataHolder.OnSucessLoginedFirstTime();
                loginResponse.IsFirstAuth = true;
            }
            if (!sync)
            {
                SendLoginStateFinished("get-user-data", true, "10.23");
            }
            // The new record gets Type and PrevType both set to the network just used, and the
            // access token returned by the login.
            _socialData = new SocialData();
            _socialData.UserId = loginResponse.UserId;
            _socialData.Type = loginResponse.Type;
            _socialData.PrevType = loginResponse.Type;
            _socialData.AccessToken = loginResponse.AccessToken;
            _socialDataSaver.SaveUserProfile(_userProfile);
            // The profile and friend lists are persisted, so Init can restore them on the next
            // start.
            _socialDataSaver.SaveSocialData(_friendsProgress, _appFriends, _invitableFriends);
            // Reports once three or more friends use the app.
            if (_appFriends.Count >= 3)
            {
                ViralController.Report3FriendsInGame();
            }
            AppController.GetInstance().AnalyticsSender.AddSocialData(_userProfile, _friendsProgress.Count, _invitableFriends.Count);
            // The record is written before the event and callback fire, so listeners already see
            // the logged-in state.
            PlayerPrefsSaver.WriteSocialData(_socialData);
            FireOnLoginFinishedEvent(loginResponse);
            callback(loginResponse);
        }
        else
        {
            // A failed server refresh is reported with code -11 through the common failure path.
            loginResponse.Code = -11;
            OnQueryFailed(callback, loginResponse, sync);
        }
    }

    /// <summary>
    /// Common failure exit. If the platform reports a login but no network was saved before, the
    /// partial login is undone through Logout first, and the event and callback wait for it. The
    /// failure analytics below are sent immediately either way, except during a sync.
    /// </summary>
    private void OnQueryFailed(Action<LoginResponse> callback, LoginResponse response, bool syncroinization)
    {
        Debug.LogFormat("Lanmeza OnQueryFailed");
        if (Integration.IsLogined())
        {
            if (!WasLoginedBefore())
            {
                Debug.LogFormat("Lanmeza OnQueryFailed Logined WasNotLogginedBefore, Logout");
                Logout(delegate
                {
                    FireOnLoginFinishedEvent(response);
                    callback(response);
                });
            }
            else
            {
                Debug.LogFormat("Lanmeza OnQueryFailed Logined WasLogginedBefore");
                FireOnLoginFinishedEvent(response);
                callback(response);
            }
        }
        else
        {
            Debug.LogFormat("Lanmeza OnQueryFailed Not Logined");
            FireOnLoginFinishedEvent(response);
            callback(response);
        }
        if (!syncroinization)
        {
            SendLoginFailEvent(response.Text);
        }
    }

    /// <summary>
    /// Builds the server auth message. With testUser, fixed type and ppid values are used and no
    /// friends or auth key are sent. Otherwise the type comes from the network, ppid from the user
    /// id, friends from _appFriends, and auth_key from Integration's current auth data. The local
    /// times are added as Unix seconds.
    /// </summary>
    public void RefreshData(LoginResponse response, Action<bool> callback, bool testUser = false)
    {
        AuthenticationMessage msg = new AuthenticationMessage();
        msg.@params.first_name = string.Empty;
        msg.@params.last_name = string.Empty;
        if (testUser)
        {
            Debug.LogError("test user");
            msg.@params.type = "fb_mobile";
            msg.@params.ppid = "100000000000001";
        }
        else
        {
            switch (response.Type)
            {
                case SocialNetworkType.Facebook:
                    msg.@params.type = "fb_mobile";
                    break;
                case SocialNetworkType.OK:
                    msg.@params.type = "ok_mobile";
                    break;
                case SocialNetworkType.VK:
                    msg.@params.type = "vk_mobile";
                    break;
                case SocialNetworkType.Lanmeza:
                    msg.@params.type = "vb_mobile";
                    break;
            }
            msg.@params.ppid = response.UserId;
            // The friends array holds the Uids in the same order as _appFriends; it is empty when
            // no app friends are known.
            msg.@params.friends = new string[_appFriends.Count];
            for (int i = 0; i < msg.@params.friends.Length; i++)
            {
                msg.@params.friends[i] = _appFriends[i].Uid;
            }
            LoginResponse authData = Integration.GetAuthData();
            msg.@params.auth_key = authData.AccessToken;
        }
        string mobile_platform;
        // Any platform outside the three listed is sent as "unknown".
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                mobile_platform = "android";
                break;
            case RuntimePlatform.IPhonePlayer:
                mobile_platform = "ios";
                break;
            case RuntimePlatform.WP8Player:
                mobile_platform = "wp8";
                break;
            default:
                mobile_platform = "unknown";
                break;
        }
        msg.@params.mobile_platform = mobile_platform;
        // The change type is computed from the saved record before OnRefreshDataFinihed replaces
        // it, and is carried into the reply handler.
        UserChangeType changeType = DetectUserChangeType(response);
        UserDataHolder.PrepareMessage(_syncHelper, changeType, msg);
        DateTime result;
        // Times are sent as seconds since d in invariant culture; for example, one day after d
        // produces "86400".
        DateTime d = new DateTime(1970, 1, 1);
        // last_daily is left unset when the stored daily take time does not parse.
        if (DateTime.TryParse(UserDataHolder.GetDailyTakeTime(), out result))
        {
            msg.@params.last_daily = result.ToUniversalTime().Subtract(d).TotalSeconds.ToString(CultureInfo.InvariantCulture);
        }
        msg.@params.local_time = DateTime.Now.ToUniversalTime().Subtract(d).TotalSeconds.ToString(CultureInfo.InvariantCulture);
        // next_offer is filled only when the active offer has offer data.
        OfferData offerData = OfferUserDataHolder.GetOfferData(OfferUserDataHolder.GetActiveOffer());
        if (offerData != null)
        {
            msg.@params.next_offer = offerData.GetStartTime().ToUniversalTime().Subtract(d).TotalSeconds.ToString(CultureInfo.InvariantCulture);
        }
        SocketWorker.Sync(msg, delegate (string syncResult)
        {
            OnSocketAuthMessageSended(syncResult, changeType, callback);
        });
    }

    /// <summary>
    /// Compares the login with the saved record. An empty saved UserId gives FirstConnect, and a
    /// different UserId gives Another. For the same UserId, a record still holding a network gives
    /// SameRefresh. A logged-out record (Type None) gives SameLogout when PrevType is None or
    /// equals the new network, and Another otherwise. Example: saved user u1 with PrevType VK logs
    /// in again as u1 through VK, giving SameLogout; through OK it gives Another.
    /// </summary>
    private UserChangeType DetectUserChangeType(LoginResponse response)
    {
        UserChangeType result = UserChangeType.Another;
        if (string.IsNullOrEmpty(_socialData.UserId))
        {
            result = UserChangeType.FirstConnect;
        }
        else if (response.UserId == _socialData.UserId)
        {
            if (_socialData.Type != SocialNetworkType.None)
            {
                result = UserChangeType.SameRefresh;
            }
            else if (_socialData.PrevType == response.Type)
            {
                result = UserChangeType.SameLogout;
            }
            else if (_socialData.PrevType == SocialNetworkType.None)
            {
                result = UserChangeType.SameLogout;
            }
            else
            {
                result = UserChangeType.Another;
            }
        }
        else
        {
            result = UserChangeType.Another;
        }
        return result;
    }

    /// <summary>
    /// "no connection", "timeout" and an empty reply all give false. Any other reply is parsed as
    /// JSON and counts only with a non-negative requestId and success set.
    /// </summary>
    private void OnSocketAuthMessageSended(string message, UserChangeType changeType, Action<bool> callback)
    {
        bool obj = false;
        switch (message)
        {
            default:
                if (string.IsNullOrEmpty(message))
                {
                    break;
                }
                SocialPlayerData socialPlayerData = new SocialPlayerData();
                socialPlayerData.ReadFromJson(message);
                if (socialPlayerData.requestId >= 0 && socialPlayerData.success)
                {
                    MergeFriendsProgress(socialPlayerData.data.friends_last_levels);
                    // When the account differs from the saved one, local progress is cleared
                    // before the server's progress is applied.
                    if (changeType == UserChangeType.Another)
                    {
                        UserDataHolder.ResetProgress();
                    }
                    UserDataHolder.RefreshUserProgress(_syncHelper, socialPlayerData);
                    obj = true;
                }
                break;
            case "no connection":
            case "timeout":
                break;
        }
        callback(obj);
    }

    /// <summary>
    /// Like the auth handler, but it never resets progress, and it closes the socket when a parsed
    /// reply is unsuccessful.
    /// </summary>
    private void OnSocketSyncMessageSended(string message, Action<bool> callback)
    {
        bool obj = false;
        switch (message)
        {
            default:
                if (!string.IsNullOrEmpty(message))
                {
                    SocialPlayerData socialPlayerData = new SocialPlayerData();
                    socialPlayerData.ReadFromJson(message);
                    if (socialPlayerData.requestId >= 0 && socialPlayerData.success)
                    {
                        MergeFriendsProgress(socialPlayerData.data.friends_last_levels);
                        if (socialPlayerData != null)
                        {
                            UserDataHolder.RefreshUserProgress(_syncHelper, socialPlayerData);
                        }
                        obj = true;
                    }
                    else
                    {
                        SocketWorker.CloseConnection();
                    }
                }
                break;
            case "no connection":
            case "timeout":
                break;
        }
        callback(obj);

    }

    /// <summary>
    /// PostWall, Invite and Request share one pattern: report an offline failure and show the
    /// message, run directly when logged in, or log in first and let OperationLoginFinished pick
    /// between the operation and its finish step.
    /// </summary>
    public void PostWall(PostWallData post, Action<BaseResponse> callback = null)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (Integration.IsLogined())
            {
                PostWallImpl(post, callback);
            }
            else
            {
                ShowLoginWindow(delegate (LoginResponse response)
                {
                    OperationLoginFinished(response, post, callback, PostWallImpl, FinishPostWall);
                });
            }
        }
        else
        {
            BaseResponse baseResponse = new BaseResponse();
            baseResponse.Code = CODE_NO_INTERNET;
            baseResponse.Text = "No internet";
            // The failure is reported to listeners and the callback before the no-internet window
            // opens.
            FinishPostWall(baseResponse, post, callback);
            ShowNoInternetMessage();
        }
    }

    private void PostWallImpl(PostWallData post, Action<BaseResponse> callback)
    {
        Integration.WallPost(post, delegate (BaseResponse postResult)
        {
            FinishPostWall(postResult, post, callback);
        });
    }

    private void FinishPostWall(BaseResponse response, PostWallData data, Action<BaseResponse> callback)
    {
        if (OnPostFinished != null)
        {
            if (response.Code == FatumResponseCode.OK)
            {
                OnPostFinished(true, data);
            }
            else
            {
                OnPostFinished(false, data);
            }
        }
        if (callback != null)
        {
            callback(response);
        }
    }

    public void Invite(InviteData data, Action<BaseResponse> callback = null)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (Integration.IsLogined())
            {
                InviteImpl(data, callback);
            }
            else
            {
                ShowLoginWindow(delegate (LoginResponse login)
                {
                    OperationLoginFinished(login, data, callback, InviteImpl, FinishInvite);
                });
            }
        }
        else
        {
            BaseResponse baseResponse = new BaseResponse();
            baseResponse.Code = CODE_NO_INTERNET;
            baseResponse.Text = "No internet";
            FinishInvite(baseResponse, data, callback);
            ShowNoInternetMessage();
        }
    }

    private void InviteImpl(InviteData data, Action<BaseResponse> callback)
    {
        Integration.InviteFriends(data, delegate (BaseResponse inviteResult)
        {
            FinishInvite(inviteResult, data, callback);
        });
    }

    /// <summary>
    /// For LanmezaUserBlockedMessages, an info window is shown, and the event and callback are
    /// deferred until it closes; any other code is reported at once.
    /// </summary>
    private void FinishInvite(BaseResponse response, InviteData data, Action<BaseResponse> callback)
    {
        if (response.Code == FatumResponseCode.LanmezaUserBlockedMessages)
        {
            InfoWindow window = AppController.GetInstance().WindowsController.ShowWindow<InfoWindow>(WindowType.Info);
            window.Init(string.Empty, LangManager.GetText(LangElement.LanmezaMessagesBlockedText));
            window.OnWindowClosed += delegate
            {
                if (OnInviteFinished != null)
                {
                    OnInviteFinished(response.Code == FatumResponseCode.OK, data);
                }
                if (callback != null)
                {
                    callback(response);
                }
            };
            return;
        }
        if (OnInviteFinished != null)
        {
            OnInviteFinished(response.Code == FatumResponseCode.OK, data);
        }
        if (callback != null)
        {
            callback(response);
        }
    }

    public void Request(InviteData data, Action<BaseResponse> callback = null)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (Integration.IsLogined())
            {
                RequestImpl(data, callback);
            }
            else
            {
                ShowLoginWindow(delegate (LoginResponse login)
                {
                    OperationLoginFinished(login, data, callback, RequestImpl, FinishRequest);
                });
            }
        }
        else
        {
            BaseResponse baseResponse = new BaseResponse();
            baseResponse.Code = CODE_NO_INTERNET;
            baseResponse.Text = "No internet";
            FinishRequest(baseResponse, data, callback);
            ShowNoInternetMessage();
        }
    }

    private void RequestImpl(InviteData data, Action<BaseResponse> callback)
    {
        Integration.AppRequest(data, delegate (BaseResponse requestReponse)
        {
            FinishRequest(requestReponse, data, callback);
        });
    }

    /// <summary>
    /// Same blocked-messages handling as FinishInvite, but it raises OnFriendsRequestFinished.
    /// </summary>
    private void FinishRequest(BaseResponse responce, InviteData data, Action<BaseResponse> callback)
    {
        if (responce.Code == FatumResponseCode.LanmezaUserBlockedMessages)
        {
            InfoWindow window = AppController.GetInstance().WindowsController.ShowWindow<InfoWindow>(WindowType.Info);
            window.Init(string.Empty, LangManager.GetText(LangElement.LanmezaMessagesBlockedText));
            window.OnWindowClosed += delegate
            {
                if (OnFriendsRequestFinished != null)
                {
                    OnFriendsRequestFinished(responce.Code == FatumResponseCode.OK, data);
                }
                if (callback != null)
                {
                    callback(responce);
                }
            };
            return;
        }
        if (OnFriendsRequestFinished != null)
        {
            OnFriendsRequestFinished(responce.Code == FatumResponseCode.OK, data);
        }
        if (callback != null)
        {
            callback(responce);
        }
    }

    /// <summary>
    /// When offline, the callback runs synchronously with CODE_NO_INTERNET before the message
    /// window opens, so the login chain fails immediately.
    /// </summary>
    private void GetFriends(GetFriendsOptions options, Action<FriendsListResponse> callback)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Integration.GetFriends(options, callback);
            return;
        }
        FriendsListResponse friendsListResponse = new FriendsListResponse();
        friendsListResponse.Code = CODE_NO_INTERNET;
        friendsListResponse.Text = "No internet";
        callback(friendsListResponse);
        ShowNoInternetMessage();
    }

    /// <summary>
    /// With no saved network, the AuthWindow opens with the requested type and paywall flag.
    /// Otherwise it logs in again with the saved network, and type and IsPaywall are ignored.
    /// </summary>
    private void ShowLoginWindow(Action<LoginResponse> callback, SocialNetworkType type = SocialNetworkType.None, bool IsPaywall = false)
    {
        if (!WasLoginedBefore())
        {
            AuthWindow window = AppController.GetInstance().WindowsController.ShowWindow<AuthWindow>(WindowType.Auth);

            window.Init(type, delegate (LoginResponse response)
            {
                if (AuthWindowFinishedEvent != null)
                {
                    AuthWindowFinishedEvent(response);
                }
                callback(response);
            }, IsPaywall);
        }
        else
        {
            Debug.Log("this");
            Login(GetPrevNetworkType(), callback);
        }
    }

    public void ShowNoInternetMessage()
    {
        InfoWindow infoWindow = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as InfoWindow;
        infoWindow.Init(LangElement.NoInternetHeader, LangElement.NoInternetMessage);
    }

    /// <summary>
    /// True while a network is saved; false after Logout even though the UserId is kept.
    /// </summary>
    public bool WasLoginedBefore()
    {
        return _socialData.Type != SocialNetworkType.None;
    }

    /// <summary>
    /// Reads UserId, which Logout never clears, so once a login has succeeded this stays false.
    /// </summary>
    public bool NeverLoginedBefore()
    {
        return string.IsNullOrEmpty(_socialData.UserId);
    }

    public SocialNetworkType GetPrevNetworkType()
    {
        return _socialData.Type;
    }

    /// <summary>
    /// Returns null when there is no cache or when season or level exceeds the cache dimensions; an
    /// in-range slot may itself hold null.
    /// </summary>
    public FriendsLevelScore GetCachedFriendsScore(int season, int level)
    {
        if (_friendsScores == null)
        {
            return null;
        }
        if (season < _friendsScores.GetLength(0) && level < _friendsScores.GetLength(1))
        {
            return _friendsScores[season, level];
        }
        return null;
    }

    /// <summary>
    /// Does nothing unless logged in, online and no sync is running; results arrive only through
    /// OnFriendScoreRecieved.
    /// </summary>
    public void GetFriendsScore(int season, int level)
    {
        if (IsLogined() && Application.internetReachability != NetworkReachability.NotReachable && !_isSyncronizationStarted)
        {
            FriendsServerMessage message = new FriendsServerMessage();
            message.@params.level = level;
            message.@params.season = season;
            string messageJson = message.ToJsonString();
            SocketWorker.GetFriendScore(messageJson, delegate (string result)
            {
                OnGetFriendsScoreFinished(result, message);
            });
        }
    }

    /// <summary>
    /// Builds the score from the reply and stores it in memory and on disk only when season and
    /// level fit the cache. The event fires in every case.
    /// </summary>
    private void OnGetFriendsScoreFinished(string message, FriendsServerMessage serverMessage)
    {
        FriendsLevelScore friendsLevelScore = new FriendsLevelScore();
        switch (message)
        {
            default:
                {
                    FriendProgressRoot friendProgressRoot = new FriendProgressRoot();
                    friendProgressRoot.ReadFromJson(message);
                    friendsLevelScore.Friends = PrepareFriendScoreData(friendProgressRoot);
                    friendsLevelScore.Season = serverMessage.@params.season;
                    friendsLevelScore.Level = serverMessage.@params.level;
                    if (friendsLevelScore.Season < _friendsScores.GetLength(0) && friendsLevelScore.Level < _friendsScores.GetLength(1))
                    {
                        _friendsScores[friendsLevelScore.Season, friendsLevelScore.Level] = friendsLevelScore;
                        _socialDataSaver.SaveFriendsScore(friendsLevelScore);
                    }
                    break;
                }
            case "no connection":
            case "timeout":
                break;
        }
        FireOnFriendScoreFinished(friendsLevelScore);
    }

    /// <summary>
    /// Keeps only server entries whose ppid matches an app friend Uid, in server order. For
    /// example, server entries for x and y, where only y is an app friend, give one entry for y
    /// with y's score.
    /// </summary>
    private List<FriendProgress> PrepareFriendScoreData(FriendProgressRoot serverData)
    {
        List<FriendProgress> list = new List<FriendProgress>();
        for (int i = 0; i < serverData.friendData.Length; i++)
        {
            for (int j = 0; j < _appFriends.Count; j++)
            {
                if (serverData.friendData[i].ppid == _appFriends[j].Uid)
                {
                    FriendProgress friendProgress = new FriendProgress();
                    friendProgress.profile = _appFriends[j];
                    friendProgress.Score = serverData.friendData[i].data.score;
                    list.Add(friendProgress);
                }
            }
        }
        return list;
    }

    private void FireOnFriendScoreFinished(FriendsLevelScore data)
    {
        if (OnFriendScoreRecieved != null)
        {
            OnFriendScoreRecieved(data);
        }
    }

    /// <summary>
    /// An empty server array keeps the current progress list, and a non-empty one replaces it.
    /// Entries whose ppid matches no app friend are dropped.
    /// </summary>
    private void MergeFriendsProgress(FriendsLastLevel[] remoteProgress)
    {
        if (remoteProgress.Length > 0)
        {
            _friendsProgress = new List<FriendProgress>();
        }
        for (int i = 0; i < remoteProgress.Length; i++)
        {
            for (int j = 0; j < _appFriends.Count; j++)
            {
                if (_appFriends[j].Uid == remoteProgress[i].ppid)
                {
                    FriendProgress friendProgress = new FriendProgress();
                    friendProgress.profile = _appFriends[j];
                    // Converts season and level into a one-based overall level: season 1, level 4
                    // gives MAX_LEVEL_IN_SEASON + 5.
                    friendProgress.Level = Constants.MAX_LEVEL_IN_SEASON * remoteProgress[i].season + remoteProgress[i].level + 1;
                    _friendsProgress.Add(friendProgress);
                }
            }
        }
    }

    /// <summary>
    /// These getters return the live lists: Logout clears them in place and a login may replace
    /// them.
    /// </summary>
    public List<FriendProgress> GetFriendsProgress()
    {
        return _friendsProgress;
    }

    public List<SocialProfile> GetInvitableFriends()
    {
        return _invitableFriends;
    }

    public List<SocialProfile> GetAppFriends()
    {
        return _appFriends;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so every index from 0 to Count - 1
    /// can be picked; returns null when there are no invitable friends.
    /// </summary>
    public SocialProfile GetRandomizedFriend()
    {
        if (_invitableFriends != null && _invitableFriends.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, _invitableFriends.Count);
            return _invitableFriends[index];
        }
        return null;
    }

    public bool IsLogined()
    {
        return Integration.IsLogined();
    }

    /// <summary>
    /// Returns None before Init has loaded the record.
    /// </summary>
    public SocialNetworkType GetCurrentType()
    {
        if (_socialData == null)
        {
            return SocialNetworkType.None;
        }
        return _socialData.Type;
    }

    public SocialProfile GetCurrentSocialProfile()
    {
        return _userProfile;
    }

    /// <summary>
    /// The network type passed to Integration is read now, before the callback sets it to None. The
    /// cleanup runs only when Integration calls back.
    /// </summary>
    public void Logout(Action callback)
    {
        Integration.Logout(delegate (BaseResponse result)
        {
            AdHelper.SetCustomRule(true);
            // Only Type is reset, so UserId and PrevType survive for DetectUserChangeType and
            // NeverLoginedBefore.
            _socialData.Type = SocialNetworkType.None;
            PlayerPrefsSaver.WriteSocialData(_socialData);
            ViralController.ClearFriendHelper();
            if (_invitableFriends != null)
            {
                _invitableFriends.Clear();
            }
            if (_appFriends != null)
            {
                _appFriends.Clear();
            }
            if (_friendsProgress != null)
            {
                _friendsProgress.Clear();
            }
            _userProfile = null;
            SocketWorker.CloseConnection();
            ViralController.ReportClearFriends();
            _socialDataSaver.Clear();
            CleanAnalyticsAfterLogout();
            callback();
        }, _socialData.Type);
    }

    public bool IsInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public bool IsSyncStarted()
    {
        return _isSyncronizationStarted;
    }

    /// <summary>
    /// Requests are offered only on the Facebook or VK networks, when online, logged in, and with
    /// at least one app friend.
    /// </summary>
    public bool IsCanSendRequest()
    {
        return IsLogined() && (_socialData.Type == SocialNetworkType.Facebook || _socialData.Type == SocialNetworkType.VK) && _appFriends.Count > 0 && Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// Uses the same labels as the start-login event; None, or any other type, gives an empty
    /// prefix.
    /// </summary>
    public string GetCurrentSocialPrefix()
    {
        switch (GetCurrentType())
        {
            case SocialNetworkType.Facebook:
                return "fb";
            case SocialNetworkType.OK:
                return "ok";
            case SocialNetworkType.VK:
                return "vk";
            case SocialNetworkType.Lanmeza:
                return "Lanmeza";
            default:
                return string.Empty;
        }
    }

    private void FireOnLoginFinishedEvent(LoginResponse result)
    {
        if (OnLoginFinishedEvent != null)
        {
            OnLoginFinishedEvent(result);
        }
    }

    public void Login(SocialNetworkType network)
    {
        Login(network, EmptyLoginCallback);
    }

    /// <summary>
    /// After a login started by an operation: code 10 runs the operation with the original
    /// callback, and -13 is reported as CODE_USER_CANCEL with "Cancel". Any other code and its text
    /// are copied into a new response and passed to the finish step.
    /// </summary>
    private void OperationLoginFinished<T>(LoginResponse login, T data, Action<BaseResponse> callback, Action<T, Action<BaseResponse>> impl, Action<BaseResponse, T, Action<BaseResponse>> finish) where T : class
    {
        BaseResponse baseResponse = new BaseResponse();
        switch (login.Code)
        {
            case 10:
                impl(data, callback);
                return;
            case -13:
                baseResponse.Text = "Cancel";
                baseResponse.Code = CODE_USER_CANCEL;
                break;
            default:
                baseResponse.Text = login.Text;
                baseResponse.Code = login.Code;
                break;
        }
        finish(baseResponse, data, callback);
    }

    public void SimpleLogin(SocialNetworkType type = SocialNetworkType.None, bool IsPaywall = false, Action<LoginResponse> callback = null)
    {
        if (!LanmezaNotInstalled)
        {
            // A null callback is replaced by a no-op, because ShowLoginWindow always invokes its
            // callback.
            ShowLoginWindow(callback ?? delegate { }, type, IsPaywall);
        }
        else if (callback != null)
        {
            // Without the Lanmeza app no login is tried; the caller goes on as after a failed one.
            callback(new LoginResponse() { Code = FatumResponseCode.LanmezaTestInviteFailed });
        }
    }

    /// <summary>
    /// When offline, only the info window is shown: neither the callback nor FriendWindowFinished
    /// is raised.
    /// </summary>
    public void ShowFriendWindow(FriendWindowData data, Action<BaseResponse> callback = null)
    {
        if (IsInternet())
        {
            if (!Integration.IsLogined())
            {
                ShowLoginWindow(delegate (LoginResponse loginResult)
                {
                    OperationLoginFinished(loginResult, data, callback, ShowFriendWindowImpl, FinishFriendWindow);
                });
            }
            else
            {
                ShowFriendWindowImpl(data, callback);
            }
        }
        else
        {
            InfoWindow infoWindow = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as InfoWindow;
            infoWindow.Init(LangElement.NoInternetHeader, LangElement.NoInternetMessage);
        }
    }

    private void ShowFriendWindowImpl(FriendWindowData data, Action<BaseResponse> callback)
    {
        // On the OK network, the friend action becomes a wall post, and IsPostWall is set so that
        // the post data reflects this.
        if (GetCurrentType() == SocialNetworkType.OK)
        {
            data.IsPostWall = true;
            Integration.WallPost(data, delegate (BaseResponse postResult)
            {
                FinishFriendWindow(postResult, data, callback);
            });
        }
        else
        {
            data.IsPostWall = false;
            SelectFriendWindow window = AppController.GetInstance().WindowsController.ShowWindow<SelectFriendWindow>(WindowType.SelectFriend);
            window.Init(data.Data);
            // On success, the response is OK and Count records how many friends were selected. On
            // cancel, the response keeps the values it was created with.
            window.OnSelectWindowFinished += delegate (SelectFriendWindowResult windowResult)
            {
                BaseResponse baseResponse = new BaseResponse();
                if (windowResult.Success)
                {
                    baseResponse.Code = FatumResponseCode.OK;
                    baseResponse.Text = "success";
                    data.Count = windowResult.Selected.Count;
                }
                FinishFriendWindow(baseResponse, data, callback);
            };
        }
    }

    /// <summary>
    /// FriendWindowFinished is raised before the optional callback, with true only for code OK.
    /// </summary>
    private void FinishFriendWindow(BaseResponse response, FriendWindowData data, Action<BaseResponse> callback)
    {
        if (FriendWindowFinished != null)
        {
            FriendWindowFinished(data, response.Code == FatumResponseCode.OK);
        }
        if (callback != null)
        {
            callback(response);
        }
    }
}
