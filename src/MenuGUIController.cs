/*
 * Drives the main menu. It picks which play button to show from the social login state, and it
 * routes play through a token check or a guest Lanmeza login. A static flag runs one-time startup
 * work only on the first Start of the process: auth, tutorial session, payment init and the offer
 * wall load. OnEnable and OnDisable add and remove the same set of click and event handlers.
 * _lanmezaLogin is shared between the login callback and OnApplicationPause, and whichever of them
 * sees it set first starts play and clears it. Analytics events go out with fixed ids.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MenuGUIController : MonoBehaviour
{
    private const string ACTIVE = "active";

    public tk2dUIItem PlayButtonIfGuest;
    public tk2dUIItem ExitButton;
    public tk2dUIItem PlayButtonIfLogined;
    public tk2dUIItem PlayWithFriendsButton;
    public tk2dUIItem WindowsTestButton;

    [SerializeField]
    private Transform _layoutBackgroundPoint;
    [SerializeField]
    private Transform _loadingBackgroundPoint;
    public Transform WindowPoint;

    private SocialWorker _socialWorker;
    private WindowsController _windowsController;

    /// <summary>
    /// Static, so it keeps its value while the menu is reloaded within one process. Only the first
    /// Start after launch takes the setup branch.
    /// </summary>
    static bool firstLaunch = true;

    public GUILocalizedText[] LocalizedTexts;
    public GameObject Indicator;

    public GameObject RewardGroup;

    public tk2dUIItem AppUpdateButton;

    public List<TextWithSpriteFormatter> formatters;

    private LangType[] languageOrder;
    private Pathnote _pathnote;

    [SerializeField]
    private GameObject _indication;

    /// <summary>
    /// Set while a guest Lanmeza login is pending. The login callback and the resume handler check
    /// it so that only one of them finishes the login.
    /// </summary>
    private bool _lanmezaLogin;

    protected void Start()
    {
        AppController appController = AppController.GetInstance();

        appController.WindowsController.SetWindowPoint(WindowPoint.position);

        appController.SetBackgroundLoadingPoint(_loadingBackgroundPoint, false);
        appController.SetActiveMenuLayout(true, _layoutBackgroundPoint);
        // OnEnable has normally set the worker already, because Unity calls OnEnable before Start.
        // The null check in FindSocialWorker makes the repeat call harmless.
        FindSocialWorker();

        _windowsController = AppController.GetInstance().WindowsController;

        MapGUIController.PrevSeneName = "menu";

        //setting first launch values
        if (firstLaunch)
        {
            AppController.GetInstance().GameCenterInitailzer.TryAuth();

            // A returning user sees the logged-in play button at once. Only VK sessions are
            // refreshed here, and the refresh can switch the buttons back to guest.
            if (_socialWorker.WasLoginedBefore())
            {
                PlayWithFriendsButton.gameObject.SetActive(false);
                PlayButtonIfGuest.gameObject.SetActive(false);
                PlayButtonIfLogined.gameObject.SetActive(true);

                if (_socialWorker.GetCurrentType() == SocialNetworkType.VK)
                { 
                    RefreshLogin();
                }
            }

            MapTutorialsController.CalculateTutoiralSession();

            AppController.GetInstance().PaymentController.TryInit();

            // The offer wall load runs as a coroutine on this component and is skipped when the
            // device reports no network.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                StartCoroutine(AppController.GetInstance().OfferWallLoader.LoadOfferWall());
            }
        }
        //check login status
        else if (Integration.IsLogined() || _socialWorker.WasLoginedBefore())
        {
            PlayWithFriendsButton.gameObject.SetActive(false);
            PlayButtonIfGuest.gameObject.SetActive(false);
            PlayButtonIfLogined.gameObject.SetActive(true);
        }

        // Cleared after both branches, so the setup work above never repeats in this process.
        firstLaunch = false;

        // The reward group is shown only to users who have never logged in.
        if (!_socialWorker.NeverLoginedBefore())
        {
            RewardGroup.SetActive(false);
        }
        else
        {
            RewardGroup.SetActive(true);
        }


        foreach (TextWithSpriteFormatter formatter in formatters)
        {
            formatter.FormatText();
        }

        //send start event
        SendStartEvent("appstart", "1.5", "system");

        // An update already known at this point shows the button now. A later notice arrives
        // through OnUpdateAvailable, subscribed in OnEnable.
        if (AppUpdateController.Instance.IsUpdateAvailable)
        {
            EnableAppUpdateButton();
        }

        // Runs last, so the friends button ends hidden whatever the branches above set.
        PlayWithFriendsButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds one AnalyticsEvent from the arguments. The label defaults to an empty string.
    /// </summary>
    private void SendEvent(string id, string name, string category, string screen, string label = "")
    {
        AppController appController = AppController.GetInstance();

        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_name = name;
        analyticsEvent.screen = screen;
        analyticsEvent.event_id = id;
        analyticsEvent.event_category = category;
        analyticsEvent.event_label = label;

        appController.AnalyticsSender.SendEvent(analyticsEvent);
    }

    private void SendStartEvent(string eventName, string eventId, string eventCategory)
    {
        SendEvent(eventId, eventName, eventCategory, "loading");
    }

    private void RefreshLogin()
    {
        // The shadow and indicator stay up until OnLoginRefreshFinished hides them.
        _windowsController.EnableShadow(true);
        Indicator.SetActive(true);

        _socialWorker.Login(_socialWorker.GetPrevNetworkType(), OnLoginRefreshFinished);
    }

    /// <summary>
    /// On success with a network attached, shows the logged-in button. On failure, restores the
    /// guest buttons, logs out and recomputes the buttons from the current network type. Both
    /// outcomes then hide the shadow and the indicator.
    /// </summary>
    private void OnLoginRefreshFinished(LoginResponse response)
    {
        if (response.Code == FatumResponseCode.OK)
        {
            if (_socialWorker.GetCurrentType() != SocialNetworkType.None)
            {
                PlayWithFriendsButton.gameObject.SetActive(false);
                PlayButtonIfGuest.gameObject.SetActive(false);
                PlayButtonIfLogined.gameObject.SetActive(true);
            }
        }
        else
        {
            if (_socialWorker.GetCurrentType() != SocialNetworkType.None)
            {
                PlayWithFriendsButton.gameObject.SetActive(true);
                PlayButtonIfGuest.gameObject.SetActive(true);
                PlayButtonIfLogined.gameObject.SetActive(false);
                _socialWorker.Logout(OnLogoutFinished);

                RefreshFacebookButton();    
            }
        }

        PlayWithFriendsButton.gameObject.SetActive(false);

        _windowsController.EnableShadow(false);
        Indicator.SetActive(false);
    }

    /// <summary>
    /// On return from background after a Lanmeza login was started, the guest button comes back and
    /// play starts whatever the login outcome was.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        // Acts only on resume with a login pending. The flag is cleared first, so a login callback
        // arriving afterwards returns early instead of starting play a second time.
        if (pause == false &&
            _lanmezaLogin == true)
        {
            _lanmezaLogin = false;
            _indication.SetActive(false);
            PlayButtonIfGuest.gameObject.SetActive(true);
            OnPlayButtonLogic();
        }
    }

    void OnEnable()
    {
        // Must run before the AuthWindowFinishedEvent subscription below, because OnEnable runs
        // before Start.
        FindSocialWorker();

        // Each += here has a matching -= in OnDisable, so repeated enable and disable cycles do
        // not stack handlers.
        PlayButtonIfLogined.OnClickUIItem += OnPlayButtonPressed;
        PlayButtonIfGuest.OnClickUIItem += LanmezaOnGuestPlayButtonClick;
        ExitButton.OnClickUIItem += OnExitButtonPressed;
        PlayWithFriendsButton.OnClickUIItem += OnPlayWithFriendsPressed;
        WindowsTestButton.OnClickUIItem += OnWindowsTestButtonPressed;
        _socialWorker.AuthWindowFinishedEvent += OnAuthWindowClosed;
        AppUpdateButton.OnClickUIItem += OnAppUpdateButtonClicked;
        AppUpdateController.Instance.OnUpdateAvailable += OnAppUpdateAvailable;
    }

    /// <summary>
    /// The guest play button goes through a Lanmeza login. _lanmezaLogin marks the pending login so
    /// OnApplicationPause can finish it on resume.
    /// </summary>
    private void LanmezaOnGuestPlayButtonClick(tk2dUIItem uiItem)
    {
        // The button is hidden and the flag set before Login is called, so a second tap cannot
        // start another login and a resume during the login is recognised.
        PlayButtonIfGuest.gameObject.SetActive(false);
        _indication.SetActive(true);
        _lanmezaLogin = true;
        AuthWindowAnalyticsController.SetAuthWindowSource(AuthWindowSource.Start);
        // When offline, an info window is shown and the three changes above are undone.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            _socialWorker.Login(SocialNetworkType.Lanmeza, OnLanmezaLoginEnd);
        }
        else
        {
            InfoWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as InfoWindow;
            window.Init(LangElement.AuthNoConnectionHeader,
                LangElement.AuthNoConnectionMessage);
            PlayButtonIfGuest.gameObject.SetActive(true);
            _indication.SetActive(false);
            _lanmezaLogin = false;
        }
    }

    private void OnLanmezaLoginEnd(LoginResponse loginResponse)
    {
        // A resume that came first has already started play.
        if (!_lanmezaLogin)
        {
            return;
        }
        // On success, the token is checked before play. If the check fails, the callback logs out
        // and restores the guest state.
        if (loginResponse.Code == FatumResponseCode.OK)
        {
            Integration.CheckToken(Integration.GetAuthData().AccessToken, string.Empty,
                response =>
                {
                    if (response.Code == FatumResponseCode.OK)
                    {
                        OnPlayButtonLogic();
                        return;
                    }
                    _socialWorker.Logout(OnLogoutFinished);
                    PlayButtonIfGuest.gameObject.SetActive(true);
                    _indication.SetActive(false);
                    _lanmezaLogin = false;
                });
        }
        else if (loginResponse.Code == FatumResponseCode.LanmezaTestInviteFailed || 
                 loginResponse.Code == FatumResponseCode.LanmezaLoginFailed)
        {
            OnPlayButtonLogic();
        }
        else
        {
            Debug.Log("[MenuGUIController] -> OnLanmezaLoginEnd: loginResponse = " + loginResponse.Code + " " + loginResponse.Text);
        }
        // Runs on every path past the guard. In the success case it runs right after CheckToken is
        // called.
        PlayButtonIfGuest.gameObject.SetActive(true);
        _indication.SetActive(false);
        _lanmezaLogin = false;
    }

    void OnDisable()
    {
        // Removes exactly the handlers OnEnable added.
        PlayButtonIfGuest.OnClickUIItem -= LanmezaOnGuestPlayButtonClick;
        PlayButtonIfLogined.OnClickUIItem -= OnPlayButtonPressed;
        ExitButton.OnClickUIItem -= OnExitButtonPressed;
        PlayWithFriendsButton.OnClickUIItem -= OnPlayWithFriendsPressed;
        WindowsTestButton.OnClickUIItem -= OnWindowsTestButtonPressed;
        _socialWorker.AuthWindowFinishedEvent -= OnAuthWindowClosed;
        AppUpdateButton.OnClickUIItem -= OnAppUpdateButtonClicked;
        AppUpdateController.Instance.OnUpdateAvailable -= OnAppUpdateAvailable;
    }

    private void OnWindowsTestButtonPressed(tk2dUIItem obj)
    {
        SceneManager.LoadScene("windows_tester");
    }

    private void OnPlayIfLogoutButtonPressed(tk2dUIItem obj)
    {
        OnPlayButtonLogic();
    }

    /// <summary>
    /// The token is checked before play. On failure, the user is logged out, and OnLogoutFinished
    /// brings back the guest layout.
    /// </summary>
    private void OnPlayButtonPressed(tk2dUIItem obj)
    {
        Integration.CheckToken(Integration.GetAuthData().AccessToken, string.Empty,
            response =>
            {
                if (response.Code == FatumResponseCode.OK)
                {
                    OnPlayButtonLogic();
                }
                else
                {
                    _socialWorker.Logout(OnLogoutFinished);
                }
            });
    }

    /// <summary>
    /// A Lanmeza adapter is added when none is there, so guest play works without a prior login.
    /// </summary>
    private void OnPlayButtonLogic()
    {
        if (!Integration.CheckAdapter())
        {
            Integration.AddAdapter(SocialNetworkType.Lanmeza);
        }

        // Until normal mode is completed, play goes straight into level 0 of season 0 in normal
        // mode. After that, it opens the map scene.
        if (!UserDataHolder.IsNormalModeCompleted())
        {
            AppController appController = AppController.GetInstance();
            appController.currentLevel = 0;
            appController.currentLevelVersion = LevelType.Normal;
            appController.currentSeason = 0;
            appController.StartBattle();
        }
        else
        {
            AppController.GetInstance().LoadSceneAsync("map");
        }

        // Sent after the battle or map load has been requested.
        SendStartEvent("play", "1.8", "click");
    }

    private void OnExitButtonPressed(tk2dUIItem obj)
    {
        // Exiting takes two steps. The window's own exit button sends the close event and then
        // calls Application.Quit, which Unity ignores in the editor.
        GameExitWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.GameExit) as GameExitWindow;
        window.ExitButton.OnClickUIItem += delegate(tk2dUIItem item)
        {
            SendExit();
            Application.Quit();  
        };
    }

    private void OnPlayWithFriendsPressed(tk2dUIItem obj)
    {
        // The auth window source is set before login so its analytics record where the login came
        // from. When offline, only the info window appears.
        AuthWindowAnalyticsController.SetAuthWindowSource(AuthWindowSource.Start);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            _socialWorker.SimpleLogin(SocialNetworkType.None);
        }
        else
        {
            InfoWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as InfoWindow;
            window.Init(LangElement.AuthNoConnectionHeader,
                LangElement.AuthNoConnectionMessage);
        }
    }

    private void OnAuthWindowClosed(LoginResponse response)
    {
        // Success shows the logged-in button and sets MapGUIController.AuthInMenu. Failure
        // restores the guest buttons.
        if (response.Code == FatumResponseCode.OK)
        {
            PlayWithFriendsButton.gameObject.SetActive(false);
            PlayButtonIfGuest.gameObject.SetActive(false);
            PlayButtonIfLogined.gameObject.SetActive(true);
            MapGUIController.AuthInMenu = true;

        }
        else
        {
            PlayWithFriendsButton.gameObject.SetActive(true);
            PlayButtonIfGuest.gameObject.SetActive(true);
            PlayButtonIfLogined.gameObject.SetActive(false);
        }
        PlayWithFriendsButton.gameObject.SetActive(false);

        // Runs for both outcomes, together with hiding the shadow and the indicator.
        UserDataHolder.PreviousSeason = -1;
        UserDataHolder.PreviousMapPosition = Vector3.zero;

        _windowsController.EnableShadow(false);
        Indicator.SetActive(false);
    }

    void Update()
    {
    }

    public void RefreshFacebookButton()
    {
        Debug.Log("Refresh");
        if (_socialWorker.GetCurrentType() == SocialNetworkType.None)
        {
            PlayWithFriendsButton.gameObject.SetActive(true);
        }
        else
        {
            PlayWithFriendsButton.gameObject.SetActive(false);
        }
        bool isWithSocial = !(_socialWorker.GetCurrentType() == SocialNetworkType.None);
        PlayWithFriendsButton.gameObject.SetActive(!isWithSocial);
        PlayButtonIfGuest.gameObject.SetActive(!isWithSocial);
        PlayButtonIfLogined.gameObject.SetActive(isWithSocial);

        PlayWithFriendsButton.gameObject.SetActive(false);

        //Update localized texts
        for (int i = 0; i < LocalizedTexts.Length; ++i)
        {
            LocalizedTexts[i].UpdateText();
        }
    }

    public void RefreshLocalization()
    {
        // Reuses RefreshFacebookButton, which ends by updating every localized text.
        RefreshFacebookButton();
    }

    /// <summary>
    /// Returns to the guest layout and refreshes texts. The reward group is hidden here, whatever
    /// Start chose for it.
    /// </summary>
    private void OnLogoutFinished()
    {
        _windowsController.EnableShadow(false);
        Indicator.SetActive(false);
        PlayWithFriendsButton.gameObject.SetActive(true);
        PlayButtonIfGuest.gameObject.SetActive(true);
        PlayButtonIfLogined.gameObject.SetActive(false);

        //Update localized texts
        for (int i = 0; i < LocalizedTexts.Length; ++i)
        {
            LocalizedTexts[i].UpdateText();
        }

        RewardGroup.SetActive(false);
    }

    private void SendExit()
    {
        AppController appController = AppController.GetInstance();

        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_name = "close app";
        analyticsEvent.event_category = "navigation";
        analyticsEvent.screen = "settings";
        analyticsEvent.event_id = "10.18";

        appController.AnalyticsSender.SendEvent(analyticsEvent);
    }

    private void ShowHelpWindow(tk2dUIItem obj)
    {
        _windowsController.ShowWindow(WindowType.Help);
    }

    /// <summary>
    /// Fetches the worker only once; later calls keep the cached reference.
    /// </summary>
    private void FindSocialWorker()
    {
        if (_socialWorker == null)
        {
            _socialWorker = AppController.GetInstance().SocialWorker;
        }
    }

    private void OnAppUpdateAvailable()
    {
        EnableAppUpdateButton();
    }

    /// <summary>
    /// Every call shows the button and sends a screen-view event. It is called from Start and from
    /// the update event.
    /// </summary>
    private void EnableAppUpdateButton()
    {
        AppUpdateButton.gameObject.SetActive(true);
        SendUpdateLabelScreenViewEvent();
    }

    private void SendUpdateLabelScreenViewEvent()
    {
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_id = "10.64";
        analyticsEvent.event_name = "update label";
        analyticsEvent.event_category = "screen view";
        analyticsEvent.screen = "appstart";
        AppController.GetInstance().AnalyticsSender.SendEvent(analyticsEvent);
    }

    private void OnAppUpdateButtonClicked(tk2dUIItem obj)
    {
        // The click event is sent before the market opens.
        SendUpdateLabelClickEvent();
        AppUpdateController.Instance.OpenMarket(AppUpdateCallReason.FromMenuButton);
    }

    private void SendUpdateLabelClickEvent()
    {
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_id = "10.66";
        analyticsEvent.event_name = "update label";
        analyticsEvent.event_category = "click";
        analyticsEvent.screen = "appstart";
        AppController.GetInstance().AnalyticsSender.SendEvent(analyticsEvent);

    }

    private struct Pathnote
    {
        public bool IsNewVersion;
        public string Version;
        public string Note;
    }
}
