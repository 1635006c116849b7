/*
 * Runs the level map screen. It picks the season to display, binds the level and bonus buttons to
 * that season, places the mermaid marker on the furthest open level, loads the season background
 * and decides which popups appear on arrival. Start reads progress from UserDataHolder, then runs
 * the window chain. Static flags written by PrepareMapController steer that chain, and ResetMode
 * clears them at the end of Start. Changing season goes through RefreshBackgroundGraphics, whose
 * BackgroundHelper events repaint the buttons, conch counter and mermaid. OnEnable attaches the
 * handlers, and OnDisable detaches them and stores the viewed season.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

internal class MapGUIController : BaseMapController
{
	/// <summary>
	/// Seconds that ChangeButtonsVisibility accumulates before it re-checks the free-coins and
	/// offer-wall buttons.
	/// </summary>
	private const float BUTTONS_CHECK_TIMEOUT = 0.5f;

	public GameObject ButtonPrefab;
	public tk2dSprite Background;
	public tk2dUIItem[] BonusButtons;
	public tk2dUIItem[] Buttons;
    /// <summary>
    /// Holds the PlayButtonController of each entry in Buttons at the same index. Level i of the
    /// displayed season is therefore _bController[i], and the mermaid and scroll code index it by
    /// level number.
    /// </summary>
    private PlayButtonController[] _bController;
	public tk2dUIItem SeasonIncreaseButton;
	public tk2dUIItem SeasonDecreaseButton;
	public tk2dUIItem CrabButton;
	public tk2dUIItem SeafriendsButton;
	public FreeCoinsButtonController FreeCoinsButton;
	public tk2dUIItem SettingsButton;
    /// <summary>
    /// These are static so their values outlive the map instance. PrepareMapController sets them
    /// and ResetMode puts them back to -1, which means no pending level or season.
    /// </summary>
    private static int NextLevelToOpen = -1;
    private static int NextSeasonToOpen = -1;
    /// <summary>
    /// The season shown on screen. It can differ from _openSeason, the furthest season the player
    /// has reached.
    /// </summary>
    private int _seasonIndex;
	private int _openLevel;
    private int _openSeason;
	/// <summary>
	/// Conches collected in the displayed season. Bonus buttons are activated against this value.
	/// </summary>
	private int _conches;
	private float _timer;
    public MapScrollController ScrollController;
	/// <summary>
	/// Conch totals per season from OpenedLevelData, indexed by season number.
	/// </summary>
	private int[] _conchesInSeason;
	public TextMesh ConchesText;
	/// <summary>
	/// One-shot static flags. PrepareMapController sets them and HandleWindows reads them during
	/// the next Start.
	/// </summary>
	private static bool IsNeedMoveMermaid;
    private static bool IsNeedOpenNextWindow;
	private static bool ShowMapWindow;
	public static string PrevSeneName;
  public static bool AuthInMenu;
	public static bool DailyBonusWindowShowed;
	public MapTutorialsController TutorialController;
	public MermaidIndicator MermaidIndicator;
	public SyncIndicator SyncIndicator;
	private bool isCrossPromoWindowShowed;
	[SerializeField]
	private SpecialSeasonButton SpecialSeason;
	[SerializeField]
	private tk2dUIItem _offerWallButton;
	[SerializeField]
	private ScrollableFriendPanel _friendPanel;
	private float _buttonCheckTimer;
	private BackgroundHelper _backgroundHelper;
	public GameObject SeasonChangeSpinner;
	/// <summary>
	/// True when the open season is finished and the next season's first level sits behind
	/// OpenSeasonWindow. Buttons and the mermaid then point at level 0 of season _openSeason + 1.
	/// </summary>
	private bool _paywallReady;
	/// <summary>
	/// Set from the DailyBonusCheckWindow result and consumed once in TryShowOfferAndDailyBonus.
	/// </summary>
	private bool _needToOpenDailyBonusWindow;
	/// <summary>
	/// When set, MoveMermaidAndShowWindows attempts a login before any arrival window is shown.
	/// </summary>
	private static bool _needToOpenAuthWindow;

	protected override void Start()
	{
		base.Start();
    MakeWord2016OfferWindow.OnAuth = OnAuthInMakeWordOffer;
		_backgroundHelper = new BackgroundHelper();
		_backgroundHelper.OnBackgroundLoaded += OnBackgroundLoaded;
		_backgroundHelper.OnBackgroundDummyDisplay += OnDummyDisplay;

		// Takes one snapshot of progress. _openLevel, _openSeason, _conchesInSeason and
		// _paywallReady stay as read here until a sync or a season unlock reloads them.
		OpenedLevelData openLevelData = UserDataHolder.GetOpenedLevel();
		_openLevel = openLevelData.OpenedLevel;
		_openSeason = openLevelData.OpenedSeason;
		_conchesInSeason = openLevelData.Conches;
		_paywallReady = openLevelData.PaywallReady;

		var wasTutorial = TutorialController.Init();

		// A negative PreviousSeason means no season is remembered, because progress reset it. The
		// map then opens on the open season, or on the next one (capped at 47) when the paywall is
		// ready. Otherwise it returns to the season stored by OnDisable.
		if (UserDataHolder.PreviousSeason < 0)
		{
			if (!_paywallReady)
			{
				_seasonIndex = _openSeason;
			}
			else
			{
				_seasonIndex = Mathf.Min((_openSeason + 1), 47);
			}
		}
		else
		{
			_seasonIndex = UserDataHolder.PreviousSeason;
		}

		// The selected season must be a valid index into Conches.
		_conches = openLevelData.Conches[_seasonIndex];

		_bController = new PlayButtonController[Buttons.Length];

		// Each button is told its season and level, then whether it is playable given the open
		// season, the open level and the paywall state.
		for (int i = 0; i < Buttons.Length; i++)
		{
			_bController[i] = Buttons[i].GetComponent<PlayButtonController>();
			_bController[i].SetLevelNumber(_seasonIndex, i);
			_bController[i].SetLevelActive(_openSeason, _openLevel, _paywallReady);
		}

		for (int i = 0; i < BonusButtons.Length; i++)
		{
			var bController = BonusButtons[i].GetComponent<PlayButtonController>();
			bController.SetBonusLevelNumber(_seasonIndex, i);
			bController.SetBonusLevelActive(_conches);
		}

		if (_seasonIndex == 0)
		{
			SeasonDecreaseButton.gameObject.SetActive(false);
		}
		else
		{
			SeasonDecreaseButton.gameObject.SetActive(true);
		}

		AppController.GetInstance().currentLevelVersion = LevelType.Normal;

		UserDataHolder.CalcualteLives();
		RefreshCrabButton();

		// This must come after the loop above, because it reads button positions from
		// _bController.
		MoveMermaidAndShowWindows(wasTutorial);

		// Passing true makes a cached bundle show dummy data instead of the season spinner during
		// startup.
		RefreshBackgroundGraphics(true);

    // When AuthInMenu is set, no sync is started here. ResetMode below clears the flag.
    if(!AuthInMenu)
    {
      LaunchSync();
    }
		// Clears the one-shot static flags so the next map visit starts without pending actions.
		ResetMode();
		_friendPanel.Initailze();
		RefreshListButtons();
		SendMapStartAnalytics();

		AdHelper.TryInitAfterStart();

		FreeCoinsButton.ChangeVisibilityNow(true);

		RefreshOfferButton();
		AppController.GetInstance().PaymentController.TryInit();
		AppController.GetInstance().SpecialMode = SpecialSeasonMode.None;
		_ac.SpecialSeasonChecker.RefreshSpecialSeason(Constants.SPECIAL_SEASON_MODE.Key);
		ChangeOfferWallButtonVisibility();
		SendMapViewAnalytics();
		SpecialSeason.Initalize();
		AppController.GetInstance().AvatarLoader.DeleteCache();
		AdHelper.Init();
		AppController.GetInstance().IsWasAtMap = true;
		// Hides the loading screen after 2 seconds by force. This covers the case where a
		// background event arrived while the daily bonus check window was open.
		StartCoroutine(WaitAndDisableLoadingScreen());
	}

  private IEnumerator WaitAndDisableLoadingScreen()
  {
	yield return new WaitForSeconds(2.0f);
	DisableLoadingScreen(true);
  }

	private void ChangeOfferWallButtonVisibility()
	{
		_offerWallButton.gameObject.SetActive(false);
	}

	private void OnBackgroundLoaded(tk2dSpriteCollectionData data, int seasonIndex, BackgroundLoadSource source, bool fromStart)
	{
		// Results for any season other than the displayed one are ignored. This happens when the
		// user changed season while a load was running.
		if (_seasonIndex == seasonIndex)
		{
			if (source == BackgroundLoadSource.AssetBundleCache)
			{
				// When a cached bundle loads after a manual season change, the spinner shown by
				// RefreshBackgroundGraphics stays up for 0.5 s before the map is repainted.
				if (!fromStart)
				{
					StartCoroutine(DisableSeasonSpinnerWithDelay(data));
				}
				else
				{
					ChangeBackgroundAndRefreshMap(data);
				}
			}
			else
			{
				ChangeBackgroundAndRefreshMap(data);
			}

            DisableLoadingScreen();
		}
	}

	private void OnDummyDisplay(tk2dSpriteCollectionData data, int seasonIndex)
	{
		if (_seasonIndex == seasonIndex)
		{
            DisableLoadingScreen();
			ChangeBackgroundAndRefreshMap(data);
		}
	}

	private bool _isLoadingScreenHidden = false;
    /// <summary>
    /// Once the screen is hidden, later calls do nothing. Without force it stays up while the
    /// DailyBonusCheck window is active.
    /// </summary>
    private void DisableLoadingScreen(bool isForceDisabling = false)
    {
        if (_isLoadingScreenHidden)
            return;

        if (isForceDisabling || !_wc.IsWindowActive(WindowType.DailyBonusCheck))
        {
            _ac.SetActiveLoading(false);
            _isLoadingScreenHidden = true;
        }
    }

	private IEnumerator DisableSeasonSpinnerWithDelay(tk2dSpriteCollectionData data)
	{
		yield return new WaitForSeconds(0.5f);
		SeasonChangeSpinner.SetActive(false);
		ChangeBackgroundAndRefreshMap(data);
	}

	/// <summary>
	/// Null data keeps the current sprite but still refreshes the conches, buttons and mermaid for
	/// _seasonIndex.
	/// </summary>
	private void ChangeBackgroundAndRefreshMap(tk2dSpriteCollectionData data)
	{
		if (data != null)
		{
			Background.SetSprite(data, 0);
		}

		_conches = _conchesInSeason[_seasonIndex];
		RefreshConchesText();
		RefreshButtonsGraphics();
		RefreshMermaidGraphics();
	}

	private void SendMapStartAnalytics()
	{
		AppController mainController = AppController.GetInstance();
		mainController.AnalyticsSender.FReplayReason = FieldReplayReason.FromMap;
	}

	private void MoveMermaidAndShowWindows(bool isTutorialMode)
	{
        // Picks the scroll anchor. A pending NextLevelToOpen comes from next mode. Otherwise
        // GetButtonIndex returns level 0 when the paywall is ready, or the open level.
        if (NextLevelToOpen < 0)
        {
            var index = GetButtonIndex();
            ScrollController.ChangePrevPostition(_bController[index].transform.localPosition);
        }
        else
        {
            ScrollController.ChangePrevPostition(_bController[NextLevelToOpen].transform.localPosition);
        }

		if (_needToOpenAuthWindow)
		{
			// With no network, neither the login nor HandleWindows runs, so no arrival window
			// appears.
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				AppController.GetInstance().SocialWorker.SimpleLogin(SocialNetworkType.None, false, (response) =>
				{
					HandleWindows(isTutorialMode);
				});
			}
		}
		else
		{
			HandleWindows(isTutorialMode);
		}
	}

	private void HandleWindows(bool isTutorialMode)
	{
		// Without a move request, the mermaid is placed statically and exactly one popup path
		// runs. With a move request, the mermaid animates from the previous level, and in next
		// mode the level start window opens when the move ends.
		if (false == IsNeedMoveMermaid)
		{
			RefreshMermaidGraphics();

			if (IsNeedOpenNextWindow)
			{
				// NextLevelToOpen indexes Buttons, so it must be a level number within the
				// displayed season.
				CheckAndOpenLevelWindow(Buttons[NextLevelToOpen]);
			}
			else if (false == isTutorialMode)
            {
                if (ShowMapWindow)
                {
                    ShowOpenSeasonWindow();
                }
                else
                {
                    // If the update window appears, the offer and daily bonus chain waits for its
                    // callback. The returned flag keeps that chain from also running immediately.
                    var haveUpdate = TryShowAppUpdateWindow(AppUpdateCallReason.FromSwitchToMap, () =>
                    {
                        TryShowOfferAndDailyBonus();
                    });

                    if (!haveUpdate)
                        TryShowOfferAndDailyBonus();
                }
			}
		}
		else
		{
            if (IsNeedOpenNextWindow)
            {
                MoveMermaid(() => { CheckAndOpenLevelWindow(Buttons[_openLevel]); });
            }
            else
            {
                MoveMermaid();
            }
		}
	}

    // return true if window show
    private bool TryShowAppUpdateWindow(AppUpdateCallReason callReason, Action callback)
    {
        // The window is shown only when an update exists and the update window is allowed.
        if (!AppUpdateController.Instance.IsUpdateAvailable)
            return false;

        if(!AppUpdateController.Instance.IsUpdateWindowAvailable)
            return false;

        var aWindow = AppController.GetInstance().WindowsController.ShowWindow(WindowType.AppUpdate) as AppUpdateWindow;
        aWindow.Initialize(callReason, callback);
        return true;
    }

    private void TryShowOfferAndDailyBonus()
    {
        // Order: the daily bonus check runs first. After it, an offer window may show, and the
        // daily bonus window opens when that offer closes, or at once if no offer is shown.
        Action successAction = () =>
        {
            Action action = () =>
            {
                if (_needToOpenDailyBonusWindow)
                {
                    _needToOpenDailyBonusWindow = false;
                    var dailyBonusWindow = _wc.ShowWindow<DailyBonusWindow>(WindowType.DailyBonus);
                    dailyBonusWindow.Init(UserDataHolder.GetDailyBonusNumber(), null);
                }
            };

            // Coming from the "game" scene counts as a defeat for offer selection; anything else
            // counts as arriving from the map.
            var callReason = PrevSeneName == "game" ? OfferShowCallReason.Defeat : OfferShowCallReason.FromMap;
            var offerShowed = TryShowOffer(callReason, action);
            if (!offerShowed)
            {
                action();
            }
        };
        CheckDailyBonus(successAction);
    }

    private bool TryShowOffer(OfferShowCallReason callReason, Action callback)
    {
        // If the offer controller shows nothing, action windows are tried next. The AfterPaywall
        // reason skips their frequency check because auto becomes false.
        bool offerShowed = OffersShowController.Instance.TryShowOfferWindow(callReason, callback);

        bool actionOfferShowed = false;
        if (!offerShowed)
        {
            bool auto = callReason != OfferShowCallReason.AfterPaywall;
            actionOfferShowed = ShowActionsWindows(auto, callback);
        }

        // The motivation window is considered regardless of whether an offer was shown, except
        // when returning from the special season scene.
        if (PrevSeneName != "special_season")
        {
            ShowMotivationWindow();
        }
        return offerShowed || actionOfferShowed; 
    }

	protected override void OnEnable()
	{
		// Every subscription made here has a matching removal in OnDisable, so handlers do not
		// pile up across enable cycles.
		base.OnEnable();
		SeasonIncreaseButton.OnClickUIItem += IncreaseSeason;
		SeasonDecreaseButton.OnClickUIItem += DecreaseSeason;
		foreach (var playButton in Buttons)
		{
			playButton.OnClickUIItem += OnPlayButtonPressed;
		}
		for(int i = 0; i < BonusButtons.Length; i++)
		{
			BonusButtons[i].OnClickUIItem += OnBonusButtonPressed;
		}
		AppController.GetInstance().OnApplicationUnpause += OnApplicationUnpause;

		CrabButton.OnClickUIItem += OnCrabButtonPressed;
		SeafriendsButton.OnClickUIItem += OnSeafriendsButtonPressed;
		AppController.GetInstance().SocialWorker.OnSyncFinished += OnSyncFinished;
		AppController.GetInstance().SocialWorker.OnLoginFinishedEvent += OnLoginFinished;
		FreeCoinsButton.OnButtonPressed += OnFreeCoinsButtonPressed;
		AdHelper.OnCoinRewardToken += OnAdRewardToken;
		UserDataHolder.OnOfferStatusChanges += RefreshOfferButton;

		SpecialSeason.OnButtonPressed += OnSpecialSeasonButtonPressed;
		_offerWallButton.OnClickUIItem += OnOfferWallButtonPressed;
		SettingsButton.OnClickUIItem += OnSettingsButtonPresssed;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		SeasonIncreaseButton.OnClickUIItem -= IncreaseSeason;
		SeasonDecreaseButton.OnClickUIItem -= DecreaseSeason;
		foreach (var playButton in Buttons)
		{
			playButton.OnClickUIItem -= OnPlayButtonPressed;
		}
		for(int i = 0; i < BonusButtons.Length; i++)
		{
			BonusButtons[i].OnClickUIItem -= OnBonusButtonPressed;
		}
		// Remembers the viewed season so the next Start reopens it, unless progress resets it to
		// -1 first.
		UserDataHolder.PreviousSeason = _seasonIndex;
		AppController.GetInstance().OnApplicationUnpause -= OnApplicationUnpause;

		CrabButton.OnClickUIItem -= OnCrabButtonPressed;
		SeafriendsButton.OnClickUIItem -= OnSeafriendsButtonPressed;
		AppController.GetInstance().SocialWorker.OnSyncFinished -= OnSyncFinished;
		AppController.GetInstance().SocialWorker.OnLoginFinishedEvent -= OnLoginFinished;
		FreeCoinsButton.OnButtonPressed -= OnFreeCoinsButtonPressed;
		AdHelper.OnCoinRewardToken -= OnAdRewardToken;
		UserDataHolder.OnOfferStatusChanges -= RefreshOfferButton;

		SpecialSeason.OnButtonPressed -= OnSpecialSeasonButtonPressed;
		_offerWallButton.OnClickUIItem -= OnOfferWallButtonPressed;
		SettingsButton.OnClickUIItem -= OnSettingsButtonPresssed;
	}

	private void OnSettingsButtonPresssed(tk2dUIItem obj)
	{
		var settingsWindow = _wc.ShowWindow<SettingsWindow>(WindowType.Settings);
		settingsWindow.Initalize(true);
	}

	private void OnOfferWallButtonPressed(tk2dUIItem obj)
	{
		// Does nothing unless an ad banner is available.
		if (!AdHelper.IsBannerAvailable)
		{
			return;
		}
		AdHelper.ShowBanner();
	}

	private void OnBonusButtonPressed(tk2dUIItem obj)
	{
		var button = obj.GetComponent<PlayButtonController>();
		// An active bonus level starts the battle directly, with no LevelStart window, provided
		// the player has lives. An inactive one reports how many conches are still missing.
		if (button.GetActiveState())
		{
			if (UserDataHolder.GetLives() > 0)
			{
				_ac.currentLevel = button.GetLevelNumber();
				_ac.currentSeason = button.GetSeasonNumber();
				_ac.currentLevelVersion = LevelType.Bonus;
				_ac.StartBattle();
			}
			else
			{
				BuyLivesHelper.ShowBuyLivesWindow(BuyLivesReason.Map);
			}
		}
		else
		{
			// Example: bonus button 1 needs (1 + 1) * 20 = 40. With 25 conches, the message asks
			// for 15 more.
			int needed = GetConchesForBonusLevel(button.LevelNumber) - _conches;
			string text = String.Format(LangManager.GetText(LangElement.NeedSeashellsMessage), needed);
			string header = LangManager.GetText(LangElement.InfoWindowHeader);
			var infoWindow = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as InfoWindow;
			infoWindow.Init(header, text);
		}
	}

	/// <summary>
	/// The threshold rises by 20 per bonus index: index 0 needs 20 and index 2 needs 60.
	/// </summary>
	private int GetConchesForBonusLevel(int levelId)
	{
		return (levelId + 1) * 20;
	}

	private void OnSpecialSeasonButtonPressed(SpecialSeasonButton sender)
	{
		var mode = sender.GetButtonMode();
		// A full season loads its scene. A completed season shows the completion window, then the
		// reward window. An available reward skips straight to the reward window.
		switch (mode)
		{
			case SpecialSeasonButtonMode.FullAvaliable:
				AppController.GetInstance().SpecialMode = sender.GetSeasonMode();
                _ac.LoadSceneAsync("special_season");
				break;
			case SpecialSeasonButtonMode.CompleteAvaliable:
				var window = _wc.ShowWindow<WindowWithClose>(WindowType.SeasonCompleteWindowSpecial);
				window.OnWindowDestroy += OnSeasonCompleteWindowClose;
				SpecialSeasonUserDataHolder.ReportCompleteWindowShow();
				break;
			case SpecialSeasonButtonMode.RewardAvaliable:
				OnSeasonCompleteWindowClose(null);
				break;
		}
	}

	/// <summary>
	/// Also called directly with null for the reward-only case. The window argument is not read.
	/// </summary>
	private void OnSeasonCompleteWindowClose(WindowWithClose obj)
	{
		var window = _wc.ShowWindow<WindowWithClose>(WindowType.RewardWindowSpecial);
		window.OnWindowDestroy += OnRewardWindowClose;
		SpecialSeason.RefreshButton();
	}

	private void OnRewardWindowClose(WindowWithClose obj)
	{
		// The reward is granted when the reward window is destroyed, not when it opens.
		UserDataHolder.AddSpecialSeasonReward();
		SpecialSeasonUserDataHolder.ReportRewardToken();
		SpecialSeason.RefreshButton();
	}

	private void OnSyncFinished(bool success)
	{
		// After a successful sync, the remembered season and map position are cleared and progress
		// is reloaded. The view jumps only on a large change. Example: opened level 5 to 12 is a
		// gain of 7, so there is no jump; 5 to 16 is a gain of 11, so the view jumps to the open
		// season.
		if (success)
		{
			UserDataHolder.PreviousSeason = -1;
			UserDataHolder.PreviousMapPosition = Vector3.zero;

			OpenedLevelData openLevelData = UserDataHolder.GetOpenedLevel();
			int oldLevel = _openLevel;
			int oldSeason = _openSeason;
			_openLevel = openLevelData.OpenedLevel;
			_openSeason = openLevelData.OpenedSeason;
			_paywallReady = openLevelData.PaywallReady;
			_conchesInSeason = openLevelData.Conches;
			if (_openLevel - oldLevel > 10 || oldSeason != _openSeason)
			{
				_seasonIndex = _openSeason;
				_conches = _conchesInSeason[_seasonIndex];
				ScrollController.ChangePrevPostition(_bController[_openLevel].transform.localPosition);
				ScrollController.GoToDefaultPosition();
				RefreshBackgroundGraphics();
			}
		}

		SyncIndicator.HideIndicator(success);
	}

	private void OnLoginFinished(LoginResponse loginResponse)
	{
		OnSyncFinished(loginResponse.Code == LoginResponse.ResponseCode.OK);
	}

	private void OnPlayButtonPressed(tk2dUIItem obj)
	{
		var button = obj.GetComponent<PlayButtonController>();
		// With the paywall ready, level 0 of the next season opens the season purchase window
		// instead of a level.
		if (_paywallReady && button.GetLevelNumber() == 0 && button.GetSeasonNumber() == _openSeason + 1)
		{
			ShowOpenSeasonWindow();
		}
		else
		{
			TutorialController.OnCheckpointSelected(button.GetLevelNumber(), button.GetSeasonNumber());
			OpenLevelStartWindow(obj);
		}
	}

	private void IncreaseSeason(tk2dUIItem obj)
	{
		// The last season shows ComingSoon. Otherwise moving forward requires the final level of
		// the displayed season to be passed.
		if (_seasonIndex < Constants.MAX_SEASON_COUNT - 1)
		{
			if (UserDataHolder.IsLevelPassed(_seasonIndex, Constants.MAX_LEVEL_IN_SEASON - 1, LevelType.Normal))
			{
				_seasonIndex++;
				RefreshBackgroundGraphics();
			}
			else
			{
				_ac.WindowsController.ShowWindow(WindowType.BlockSeason);
			}
		}
		else
		{
			_ac.WindowsController.ShowWindow(WindowType.ComingSoon);
		}
	}

	private void DecreaseSeason(tk2dUIItem obj)
	{
		if (_seasonIndex > 0)
		{
			_seasonIndex--;
			RefreshBackgroundGraphics();
		}
	}

	private void RefreshBackgroundGraphics(bool fromStart = false)
	{
		bool needToShowDummyData = false;
		// A cached bundle gets the spinner on a manual change, or dummy data at startup. A remote
		// bundle is only logged, and other sources set nothing. Both coroutines start in every
		// case.
		BackgroundLoadSource source = _backgroundHelper.GetBackgroundSource(_seasonIndex);
		switch (source)
		{
			case BackgroundLoadSource.AssetBundleCache:
				if (!fromStart)
				{
					SeasonChangeSpinner.SetActive(true);
				}

				needToShowDummyData = fromStart;
				break;

			case BackgroundLoadSource.AssetBundleRemote:
				Debug.Log("show dummy background");
				break;
		}

		StartCoroutine(_backgroundHelper.AdditionalCache(_seasonIndex));
		StartCoroutine(_backgroundHelper.LoadBackground(_seasonIndex, needToShowDummyData));
	}

	private void MoveMermaid(Action callback = null)
	{
        bool isMoved = false;
		// Acts only when the open season is displayed. If the open level is at least 1, the
		// mermaid jumps to the previous button and animates to the current one, and StartMove
		// receives the callback.
		if (_openSeason == _seasonIndex)
		{
		    MermaidIndicator.gameObject.SetActive(true);
		    int mermaidIndex = _openLevel;
		    int prevIndex = mermaidIndex - 1;

		    if (prevIndex >= 0)
		    {
		        MermaidIndicator.transform.position = _bController[prevIndex].transform.position - new Vector3(0f, 0f, 5f);
		        MermaidIndicator.StartMove(_bController[mermaidIndex].transform.localPosition - new Vector3(0f, 0f, 5f), callback);
		        isMoved = true;
		    }
		    else if (mermaidIndex >= 0 && mermaidIndex < _bController.Length)
		    {
		        MermaidIndicator.transform.position = _bController[mermaidIndex].transform.position - new Vector3(0f, 0f, 5f);
		    }
		}

        // When no animation started, the callback runs here, so the caller's action is not lost.
        if (!isMoved && callback != null)
        {
            callback();
        }
	}

	private void RefreshMermaidGraphics()
	{
		// Three cases. On the open season, the mermaid sits on the open level unless the paywall
		// is ready. On the season after it, with the paywall ready, it sits on level 0. Anywhere
		// else it is hidden.
		if (_openSeason == _seasonIndex)
		{
			if (_openLevel >= 0 && _openLevel < _bController.Length && !_paywallReady)
			{
				MermaidIndicator.gameObject.SetActive(true);
				MermaidIndicator.transform.position = _bController[_openLevel].transform.position - new Vector3(0f, 0f, 5f);
			}
			else
			{
				MermaidIndicator.gameObject.SetActive(false);
			}
		}
		else if (_paywallReady && _openSeason + 1 == _seasonIndex)
		{
			MermaidIndicator.gameObject.SetActive(true);
			MermaidIndicator.transform.position = _bController[0].transform.position - new Vector3(0f, 0f, 5f);
		}
		else
		{
			MermaidIndicator.gameObject.SetActive(false);
		}
	}

	private void RefreshListButtons()
	{
		// The decrease arrow is hidden on season 0, where DecreaseSeason would do nothing.
		if (_seasonIndex == 0)
		{
			SeasonDecreaseButton.gameObject.SetActive(false);
		}
		else
		{
			SeasonDecreaseButton.gameObject.SetActive(true);
		}
	}

	private void RefreshButtonsGraphics()
	{
		RefreshListButtons();

		// This loop covers MAX_LEVEL_IN_SEASON buttons, not Buttons.Length, so the two counts
		// must match.
		for (int i = 0; i < Constants.MAX_LEVEL_IN_SEASON; i++)
		{
			_bController[i].SetLevelNumber(_seasonIndex, i);
			_bController[i].SetLevelActive(_openSeason, _openLevel, _paywallReady);
		}

		for (int i = 0; i < BonusButtons.Length; i++)
		{
			var bController = BonusButtons[i].GetComponent<PlayButtonController>();
			bController.SetBonusLevelNumber(_seasonIndex, i);
			bController.SetBonusLevelActive(_conches);
		}
	}

	private void RefreshConchesText()
	{
		ConchesText.text = _conches.ToString();
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Escape();
		}
		// Runs every frame and throttles itself through _buttonCheckTimer.
		ChangeButtonsVisibility();
	}

	protected override void Escape()
	{
		// Back leaves for the menu only when no window is open, so Escape never closes the map
		// from under a popup.
		if (AppController.GetInstance().WindowsController.GetWindowsCount() == 0)
		{
			AppController.GetInstance().LoadSceneAsync("menu");
		}
	}

	private void OpenLevelStartWindow(tk2dUIItem obj)
	{
		var button = obj.GetComponent<PlayButtonController>();
		// Inactive buttons are ignored. The current level and season are stored before LevelStart
		// opens so that window can read them.
		if (button.GetActiveState())
		{
			AppController mainController = AppController.GetInstance();
			if (UserDataHolder.GetLives() > 0)
			{
				mainController.currentLevel = button.GetLevelNumber();
				mainController.currentSeason = button.GetSeasonNumber();
				mainController.WindowsController.ShowWindow(WindowType.LevelStart);
			}
			else
			{
				BuyLivesHelper.ShowBuyLivesWindow(BuyLivesReason.Map);
			}
		}
	}

	private void OnInviteFriendsWindowClosed(bool invitePressed)
	{
		AppController mainController = AppController.GetInstance();
		mainController.WindowsController.ShowWindow(WindowType.LevelStart);
	}

	/// <summary>
	/// Writes only static fields and UserDataHolder, so it needs no map instance; the next Start
	/// consumes the result. In next mode with an unlocked next level, it queues that level's window
	/// and stores its season in PreviousSeason so Start displays it.
	/// </summary>
	public static void PrepareMapController(bool isNewLevel, bool isNewSeason, bool isNextMode, bool paywallReady)
	{
     Debug.Log("PrepareMapController: " + isNewLevel + " " + isNewSeason + " " + isNextMode + " " + paywallReady);
    // The auth attempt is requested when the opened level equals 1.
    _needToOpenAuthWindow = UserDataHolder.GetOpenedLevel().OpenedLevel == 1;
	  if (isNewSeason || paywallReady || isNewLevel)
		{
			UserDataHolder.PreviousSeason = -1;
			UserDataHolder.PreviousMapPosition = Vector3.zero;

            if (isNewLevel)
            {
			    IsNeedMoveMermaid = true;
            }
		}
        if (isNextMode)
        {
            var nextLevelInfo = UserDataHolder.GetNextLevel(AppController.GetInstance().currentSeason, AppController.GetInstance().currentLevel);
            // A locked next season leads to the season purchase window instead of a level window.
            ShowMapWindow = nextLevelInfo.IsNextSeasonLocked;
            NextSeasonToOpen = nextLevelInfo.NextSeason;
            if (!ShowMapWindow)
            {
                IsNeedOpenNextWindow = true;
                NextLevelToOpen = nextLevelInfo.NextLevel;
                UserDataHolder.PreviousSeason = NextSeasonToOpen;
                UserDataHolder.PreviousMapPosition = Vector3.zero;
            }
        }
	}

	private static void ResetMode()
	{
		IsNeedMoveMermaid = false;
		IsNeedOpenNextWindow = false;
		NextLevelToOpen = -1;
		NextSeasonToOpen = -1;
		ShowMapWindow = false;
		_needToOpenAuthWindow = false;
		AuthInMenu = false;
		PrevSeneName = "map";
	}

	private bool CheckDailyBonus(Action callback)
	{
		// While today's bonus is not taken, the check window asks the time server whether it is
		// due and runs the callback when it closes; otherwise the callback runs at once.
		if (UserDataHolder.IsDailyBonusToken())
		{
			callback();
			return false;
		}
		var window = _wc.ShowWindow<DailyBonusCheckWindow>(WindowType.DailyBonusCheck);
		// The window's verdict sets _needToOpenDailyBonusWindow, which the callback then reads.
		window.Init(isDue => _needToOpenDailyBonusWindow = isDue, callback);
		return true;
	}

	private bool ShowMotivationWindow()
	{
		// Both a show permission and a special season available right now are required. The show
		// is reported so the permission can change.
		if (SpecialSeasonUserDataHolder.IsCanShowMotivationWindow())
		{
			if (_ac.SpecialSeasonChecker.IsSpecialSeasonAvaliableNow(Constants.SPECIAL_SEASON_MODE.Key))
			{
				_wc.ShowWindow(WindowType.MotivationWindowSpecial);
				SpecialSeasonUserDataHolder.OnMotivationWindowShow();
				return true;
			}
		}
		return false;
	}

	private bool ShowActionsWindows(bool auto = true, Action callback = null)
	{
		var wc = AppController.GetInstance().WindowsController;
		// Offers are checked in priority order: first action, then second action, then the VIP
		// action, and at most one window opens.
		if (UserDataHolder.IsAnyOfferAvaliable())
		{
			bool succes = false;
			if (auto)
			{
				succes = UserDataHolder.IsCanShowOfferWindow();
			}
			else
			{
				succes = true;
			}

			if (succes)
			{
			  Debug.Log("show action");
				if (UserDataHolder.GetFirstAction())
				{
					var window = wc.ShowWindow(WindowType.Action) as ActionWindow;
					window.Init(PurchaseType.Action3, callback);
				}
				else if (UserDataHolder.GetSecondAction())
				{
					var window = wc.ShowWindow(WindowType.Action) as ActionWindow;
					window.Init(PurchaseType.Action4, callback);
				}
				else if (UserDataHolder.GetVipAction())
				{
					var window = wc.ShowWindow(WindowType.Action) as ActionWindow;
					window.Init(PurchaseType.ActionVip2, callback);
				}
			}
		}
		return false;
	}

	private void ShowOpenSeasonWindow()
	{
		int seasonToOpen = _openSeason + 1;
		// Nothing happens past the last season or when the next season is already open.
		var needToOpen = seasonToOpen < Constants.MAX_SEASON_COUNT && !UserDataHolder.IsSeasonOpened(seasonToOpen);
		if (!needToOpen)
		{
			return;
		}
		OpenSeasonWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.OpenSeason) as OpenSeasonWindow;
		window.Init(seasonToOpen);
		window.OnWindowDestroy += OnOpenSeasonWindowClose;
	}

	private void CheckAndOpenLevelWindow(tk2dUIItem obj)
	{
		OpenLevelStartWindow(obj);
	}

	private void OnApplicationUnpause()
	{
		// Offers and the daily bonus run only while the mermaid is still and no window is open.
		// The motivation window then needs the window count to still be zero.
		if (!MermaidIndicator.GetMovingState() && _wc.GetWindowsCount() == 0)
		{
            var haveUpdate = TryShowAppUpdateWindow(AppUpdateCallReason.FromUnpauseApp, () =>
            {
                TryShowOfferAndDailyBonus();
            });

            if (!haveUpdate)
                TryShowOfferAndDailyBonus();
		}
        if (_wc.GetWindowsCount() == 0)
        {
            ShowMotivationWindow();
        }

		AdHelper.TryInitAfterStart();
		LaunchSync();
	}

	private void RefreshAfterSeasonUnlock()
	{
		// Reloads progress and moves the view to the open season. The remembered season and
		// position are cleared so later visits start there.
		UserDataHolder.PreviousSeason = -1;
		UserDataHolder.PreviousMapPosition = Vector3.zero;

		OpenedLevelData openLevelData = UserDataHolder.GetOpenedLevel();
		_openLevel = openLevelData.OpenedLevel;
		_openSeason = openLevelData.OpenedSeason;
		_conchesInSeason = openLevelData.Conches;
		_seasonIndex = _openSeason;
		_paywallReady = openLevelData.PaywallReady;
		_conches = _conchesInSeason[_seasonIndex];

		ScrollController.ChangePrevPostition(_bController[_openLevel].transform.localPosition);
		ScrollController.GoToDefaultPosition();
		RefreshConchesText();
		RefreshBackgroundGraphics();
	}

	private void OnOpenSeasonWindowClose(WindowWithClose obj)
	{
		OpenSeasonWindow window = obj as OpenSeasonWindow;
		// A purchase jumps to the new season and opens the start window for its level 0.
		if (window.GetPurchasedState())
		{
			RefreshAfterSeasonUnlock();
			AppController.GetInstance().currentSeason = _seasonIndex;
			AppController.GetInstance().currentLevel = 0;
			_wc.ShowWindow(WindowType.LevelStart);
			return;
		}

		int coinsCount = UserDataHolder.GetCoins();
        // If the purchase was declined with fewer than 1000 coins: a player who never logged in
        // gets a login prompt, flagged when the bank was opened. Otherwise, after a completed
        // viral quest, the player gets a cross-promo banner (bank opened) or an offer, falling
        // back to the bank.
        if (coinsCount < 1000)
        {
			bool isBankWasOpened = window.IsBankWasOpened;

            if (AppController.GetInstance().SocialWorker.NeverLoginedBefore())
            {
              AuthWindowAnalyticsController.SetAuthWindowSource(AuthWindowSource.Paywall);
              if (!isBankWasOpened)
              {
                AppController.GetInstance().SocialWorker.SimpleLogin(SocialNetworkType.None);
              }
              else
              {
                AppController.GetInstance().SocialWorker.SimpleLogin(SocialNetworkType.None, true);
              }
            }
			else if (ViralController.CheckViralQuest().AlreadyCompleted)
				{
					Action<bool, string> callback = (bool clickPlay, string projectSlug) =>
					{
						CrossPromoAnalytics.SendPopup(clickPlay, projectSlug, CrossPromoSource.Paywall);
					};

					if (isBankWasOpened)
					{
						CrossPromo.Instance.ShowCachedBanner(callback);
					}
					else
					{
						bool windowShowed = TryShowOffer(OfferShowCallReason.AfterPaywall, null);
						if (!windowShowed)
						{
							BankWindow bankWindow = _wc.ShowWindow<BankWindow>(WindowType.Bank);
							bankWindow.SetReason(BankWindowReason.OpenStore);
						}
					}
				}
        }
	}

  private void OnCrabButtonPressed(tk2dUIItem obj)
  {
    OpenViralQuestWindow(QuestWindowSource.Default);
  }

  /// <summary>
  /// The reward window opens from the quest window's OnGet event.
  /// </summary>
  private void OpenViralQuestWindow(QuestWindowSource source)
  {
    var viralQuest = ViralController.CheckViralQuest();

    var window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Quest) as QuestWindow;
    window.Init(source);
    window.OnGet += OnViralQuestGetReward;
  }

  private void OnViralQuestGetReward()
  {
    var window = _wc.ShowWindow(WindowType.Reward) as RewardWindow;
      // The quest reward is 300 coins, matching the coin count sent in SendViralQuestData.
      var list = RewardNodeItem.GetCoinReward(300);
    window.Initialze(list);
    window.OnWindowDestroy += OnQuestRewardToken;
  }

  private void SendViralQuestData()
  {
      AppController controller = AppController.GetInstance ();

      AnalyticsEvent eventData = new AnalyticsEvent();
      eventData.event_name = "app task";
      eventData.event_category = "app gift";
      eventData.event_label = "get coins";
      eventData.screen = "app task";
      eventData.event_id = "10.4";

      eventData.coin_operations = 300;
      eventData.value5 = 3;
      eventData.event_value = 3;

      controller.AnalyticsSender.IncreaseViralId();
      controller.AnalyticsSender.SendEvent(eventData);
  }

  private void OnQuestRewardToken(WindowWithClose window)
  {
    // The reward is applied only while the quest is not yet completed. RefreshCrabButton then
    // re-reads the quest state.
    if(!ViralController.CheckViralQuest().AlreadyCompleted)
    {
        UserDataHolder.OnQuestRewardCompleted();
    		ViralController.ReportQuestRewardToken();
    		RefreshCrabButton();
            SendViralQuestData();
    }
  }

  private void RefreshCrabButton()
  {
    var socialWorker = AppController.GetInstance().SocialWorker;
    // The quest button is hidden when Lanmeza is not installed.
    if(socialWorker.LanmezaNotInstalled)
    {
      CrabButton.gameObject.SetActive(false);
      return;
    }
    var viralQuest = ViralController.CheckViralQuest();
    // The button shows only while the quest is incomplete.
    if (!viralQuest.AlreadyCompleted)
      {
        CrabButton.gameObject.SetActive(true);
      }
      else
      {
        CrabButton.gameObject.SetActive(false);
      }
  }

	private void OnSeafriendsButtonPressed(tk2dUIItem obj)
	{
		AppController.GetInstance().LoadSceneAsync("seafriends");
	}

	private void LaunchSync()
	{
		SocialWorker socialWorker = AppController.GetInstance().SocialWorker;
		// A sync starts only for a player who logged in before, with network reachable and no sync
		// already running. The indicator is hidden again in OnSyncFinished.
		if (socialWorker.WasLoginedBefore() &&
		    Application.internetReachability != NetworkReachability.NotReachable &&
		    !AppController.GetInstance().SocialWorker.IsSyncStarted())
		{
			AppController.GetInstance().SocialWorker.StartSyncroinzation();
			SyncIndicator.ShowIndicator();
		}
	}

	private void ChangeButtonsVisibility()
	{
		// Resetting the timer to zero drops any leftover time, so checks run at least 0.5 s apart.
		if(_buttonCheckTimer < BUTTONS_CHECK_TIMEOUT)
		{
			_buttonCheckTimer += Time.deltaTime;
		}
		else
		{
			FreeCoinsButton.ChangeVisibilityNow(false);
			ChangeOfferWallButtonVisibility();
			_buttonCheckTimer = 0f;
		}
	}

	private void OnFreeCoinsButtonPressed(FreeCoinsButtonController obj)
	{
		var showWindow = _wc.ShowWindow<AdWindowController>(WindowType.Ad);
		var clickEvent = GetVideoClickEvent();
		// Offers 50 coins for a video and passes the click event for the window to send later. The
		// event below records the button press itself.
		showWindow.Init(new RewardData(RewardType.Coins, 50), clickEvent, null);

		AnalyticsEvent eventData = new AnalyticsEvent();
		eventData.event_id = "10.49";
		eventData.event_name = "paid ad";
		eventData.event_category = "screen view";
		eventData.event_label = "click from map";
		eventData.event_count = AdHelper.GetAdSessions();
		eventData.screen = "Appodeal";
		AppController.GetAnalyticsSender().SendEvent(eventData);
	}

	private AnalyticsEvent GetVideoClickEvent()
	{
		return new AnalyticsEvent
		{
			event_id = "10.50",
			event_name = "paid ad",
			event_category = "click",
			event_label = "start video",
			event_count = AdHelper.GetAdSessions(),
			screen = AdHelper.GetPluginName()
		};
	}

	private void OnAdRewardToken()
	{
		RewardWindow rewardWindow = _wc.ShowWindow<RewardWindow>(WindowType.Reward);
		// Shows the 50-coin reward after the ad reports completion.
		rewardWindow.Initialze(RewardNodeItem.GetCoinReward(50));
	}

  private void OnAuthInMakeWordOffer()
  {
    LaunchSync();
  }

	private void RefreshOfferButton()
	{
	}

	private int GetButtonIndex()
	{
		// With the paywall ready, the mermaid and scroll target level 0 of the next season;
		// otherwise they target the open level.
		return _paywallReady ? 0 : _openLevel;
	}

	private void SendMapViewAnalytics()
	{
		var eventData = new AnalyticsEvent();
		eventData.event_id = "1.9";
		eventData.event_name = "map ready";
		eventData.event_category = "system";
		eventData.screen = "loading";
		_ac.AnalyticsSender.SendEvent(eventData);
	}
}
