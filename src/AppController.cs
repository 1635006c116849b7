/*
 * Persistent root object that survives scene loads. Start registers the static instance and runs
 * startup in stages, loading options, language, season checks and game services, and sends a
 * numbered analytics event after each stage. A coroutine then loads levels and user data on the
 * next frame and opens the menu scene. An exception in either phase is reported as a traceback
 * event and an AppMetrica error, and the remaining steps are skipped. The object also holds the
 * current season, level and mode used for level loading and numbering, switches music tracks on
 * scene loads, reacts to pause and resume, and ticks user timers about once a second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;

public class AppController : MonoBehaviour 
{
  /// <summary>
  /// These names are compared with the loaded level name in PlayBackroundMusic and passed to
  /// LoadSceneAsync.
  /// </summary>
  public const string MAP_SCENE_NAME = "map";
  public const string GAME_SCENE_NAME = "game";
  public const string MENU_SCENE_NAME = "menu";
  public const string FISH_SCENE_NAME = "seafriends";
  public const string SPECIAL_SCENE_NAME = "special_season";

  /// <summary>
  /// Created in Loading; LoadCurrentLevel, LoadLevelsRemote and GetLevelsHash need that step to
  /// have run first.
  /// </summary>
  private LevelLoader _levelLoader;
  /// <summary>
  /// Assigned in Start, so GetInstance and GetAnalyticsSender return null or fail before Start has
  /// run.
  /// </summary>
  private static AppController _instance;

  public int currentLevel = 0;
  public int currentSeason = 0;
  public LevelType currentLevelVersion = LevelType.Normal;
  public SpecialSeasonMode SpecialMode = SpecialSeasonMode.NONE;
  public WindowsController WindowsController;
  public SocialWorker SocialWorker;
  public PaymentController PaymentController;
  public Action OnApplicationUnpause;
  public AvatarLoader AvatarLoader;
  public AudioSource TitleMusic;
  public AudioSource GameMusic;
  public AudioSource SpecialMap;
  public AudioSource SpecialGame;
  public AnalyticsSender AnalyticsSender;
  public SuperUserDetector SuperUserDetector;
  public SpecialSeasonChecker SpecialSeasonChecker;
  public GameCenterInitailzer GameCenterInitailzer;

  public OfferWallLoader OfferWallLoader;

  [SerializeField]
  private LogoController _logoController;

  [SerializeField]
  public bool IsWasAtMap = false;

  [SerializeField]
  private GameObject _androidMetricaPrefab;

  [SerializeField]
  private GameObject _iosMetricaPrefab;

  /// <summary>
  /// Accumulates frame time so that Update can tick user timers roughly once a second.
  /// </summary>
  private float _timer = 0;

  /// <summary>
  /// Holds the last start event sent; a traceback reports it as its screen to show which stage
  /// failed.
  /// </summary>
  private string _prevEventnName = string.Empty;

  private void Start()
  {
    // Every platform other than iPhone gets the Android prefab.
    GameObject metricaPrefab = (Application.platform == RuntimePlatform.IPhonePlayer) ? _iosMetricaPrefab : _androidMetricaPrefab;
    Instantiate(metricaPrefab);

    _instance = this;

    GameCenterInitailzer = new GameCenterInitailzer();

    DontDestroyOnLoad(gameObject);
    _logoController.Initalize();
    AnalyticsSender.Init();
    // An exception here also skips starting the Loading coroutine, so the menu scene is never
    // loaded.
    try
    {
      AnalyticsSender.SetSuperUser(SuperUserDetector.IsSuperUser());
      SendStartEvent("run", "1.1");
      UserDataHolder.LoadOptions();
      PostWallPictures.Init();
      LangManager.LoadData();
      LangManager.ChangeLanguage(UserDataHolder.Options.Language);

      SetActveFirstLoadingLayout(true);

      SendStartEvent("system-language", "1.2");

      SpecialSeasonChecker.Init();

      GameCenterInitailzer.Init();      

      SendStartEvent("init-game_services", "1.7");

      if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        Application.targetFrameRate = 60;
      }
      // systemMemorySize is in megabytes; devices under 300 MB use the 1x tk2d asset set.
      if (SystemInfo.systemMemorySize < 300)
        tk2dSystem.CurrentPlatform = "1x";
      else
        tk2dSystem.CurrentPlatform = "2x";

      LocalNotificationManager.Init();
      Screen.sleepTimeout = SleepTimeout.NeverSleep;
      AvatarLoader.DeleteCache();

      StartCoroutine(Loading());
    }
    catch (Exception e)
    {
      SendLoadingException(e);
    }
  }

  /// <summary>
  /// Puts the stack trace in the event label and logs the exception locally as well.
  /// </summary>
  private void SendLoadingException(Exception e)
  {
    var evt = new AnalyticsEvent();
    evt.event_id = "1.6";
    evt.event_category = "error";
    evt.event_label = e.StackTrace;
    evt.screen = _prevEventnName;
    evt.event_name = "traceback";
    AnalyticsSender.SendEvent(evt);
    Debug.LogException(e);

    AppMetrica.Instance.ReportError("loading", e.Message);
  }

  /// <summary>
  /// Records evName so that a later exception can report the last stage that completed.
  /// </summary>
  private void SendStartEvent(string evName, string eventId)
  {
    var evt = new AnalyticsEvent();
    evt.event_name = evName;
    evt.event_category = "system";
    evt.screen = "loading";
    evt.event_id = eventId;
    AnalyticsSender.SendEvent(evt);
    _prevEventnName = evName;
  }

  public static AppController GetInstance()
  {
    return _instance;
  }

  /// <summary>
  /// With no special mode, levels are looked up by season, level and version. A special mode
  /// ignores season and version and uses only the level index.
  /// </summary>
  public LevelFieldData  LoadCurrentLevel()
  {
    if (SpecialMode == SpecialSeasonMode.NONE)
    {
      return  _levelLoader.GetLevel(this.currentSeason, this.currentLevel, this.currentLevelVersion);
    }
    else
    {
      return _levelLoader.GetSpecialSeasonLevel(this.SpecialMode, this.currentLevel);
    }
  }

  public void LoadLevelsRemote(string text)
  {
    _levelLoader.LoadLevelsRemote(text);
  }

  public string GetLevelsHash()
  {
    return _levelLoader.GetHash();
  }

  /// <summary>
  /// Before the preloader scene is left, only PushwooshStart runs. After that, a resume refreshes
  /// the data holders, cancels pending notifications and fires OnApplicationUnpause, while a pause
  /// schedules notifications. Both cases send an analytics event.
  /// </summary>
  void OnApplicationPause(bool isPaused)
  {
    LocalNotificationManager.PushwooshStart();
    if (SceneManager.GetActiveScene().name != "preloader")
    {
      if (!isPaused)
      {
        UserDataHolder.RefreshDataAfterUnpause();
        ViralController.RefreshDataAfterUnpause();
        LocalNotificationManager.CancelAllNotifications();
        MapTutorialsController.CalculateTutoiralSession();
        SpecialSeasonUserDataHolder.OnMotivationWindowNewSession();
        MapGUIController.DailyBonusWindowShowed = false;
        FireOnApplicaitonPauseEvent();
      }
      else
      {
        
        AddNotifiactions();
      }

      SendPauseData(isPaused);
    }
  }

  private void AddNotifiactions()
  {
    NotificationSender.SendNotifications();
  }

  private void SendPauseData(bool isPaused)
  {
    var evt = new AnalyticsEvent();
    if (isPaused)
    {
      evt.event_name = "app deactivate";
      evt.event_id = "10.16";
    }
    else
    {
      evt.event_name = "app activate";
      evt.event_id = "10.15";
    }
    evt.event_category = "system";
    evt.screen = "system";
    AnalyticsSender.SendEvent(evt);
  }

  /// <summary>
  /// Caps the frame time at 0.066 s, about 15 fps: a 0.1 s frame returns 0.066 and a 0.02 s frame
  /// returns 0.02.
  /// </summary>
  public float GetClapedDeltaTime()
  {
    if (Time.deltaTime < 0.066f)
    {
      return Time.deltaTime;
    }
    else
    {
      return 0.066f;
    }
  }

  /// <summary>
  /// Yielding null first lets one frame pass after Start before the heavy loading begins.
  /// </summary>
  private IEnumerator Loading()
  {
    yield return null;
    try
    {
      _levelLoader = new LevelLoader();
      _levelLoader.LoadLevels();
      SendStartEvent("init-level", "1.3");

      SocialWorker.Init();
      UserDataHolder.LoadUserData();
      SpecialSeasonUserDataHolder.ReadUserData();
      SpecialSeasonUserDataHolder.OnMotivationWindowNewSession();
      SpecialSeasonOfferDataHolder.Init();
      OfferUserDataHolder.Init();
      AnalyticsSender.ChangeSocialPrefix(SocialWorker.GetCurrentSocialPrefix());
      SendStartEvent("init-user", "1.4");

      ViralController.Init();
              
      // Unity applies LoadScene on the next frame, so the calls after it still run while the
      // current scene is active.
      SceneManager.LoadScene(AppController.MENU_SCENE_NAME);
      UserDataHolder.GetOpenedLevel();

      OfferWallLoader.Init();

      SendStartEvent("appstart", "1.5");
    }
    catch (Exception e)
    {
      SendLoadingException(e);
    }
  }

  /// <summary>
  /// Zero-based index across seasons, computed as season * MAX_LEVEL_IN_SEASON + level.
  /// </summary>
  public int GetCurrentLevelEnumeration()
  {
    return (currentSeason * Constants.MAX_LEVEL_IN_SEASON + currentLevel);
  }

  /// <summary>
  /// One-based number for any season and level pair, using the same formula plus 1.
  /// </summary>
  public int GetReadableLevelNubmer(int season, int level)
  {
    return season * Constants.MAX_LEVEL_IN_SEASON + level + 1;
  }

  /// <summary>
  /// Bonus and special-season levels are numbered within their own set, so the season is ignored
  /// for them.
  /// </summary>
  public int GetCurrentReadableLevelNubmer()
  {
    if (currentLevelVersion == LevelType.Bonus)
    {
      return currentLevel + 1;
    }
    
    if (SpecialMode != SpecialSeasonMode.NONE)
    {
      return currentLevel + 1;
    }

    return GetCurrentLevelEnumeration() + 1;
  }

  private void FireOnApplicaitonPauseEvent()
  {
    if (OnApplicationUnpause != null)
    {
      OnApplicationUnpause();
    }
  }

  private void OnLevelWasLoaded(int i)
  {
    if (WindowsController != null)
      WindowsController.OnSceneChanged();
    PlayBackroundMusic();
  }

  /// <summary>
  /// Does nothing unless options are loaded and music is enabled. The game scene plays the normal
  /// or special track depending on SpecialMode, the special-season scene plays only SpecialMap, and
  /// any other scene plays the title music. Tracks that are already playing are not restarted, so
  /// music carries on across scenes of the same kind.
  /// </summary>
  private void PlayBackroundMusic()
  {
    if (UserDataHolder.Options != null && UserDataHolder.Options.Music)
    {
      if (Application.loadedLevelName == GAME_SCENE_NAME)
      {
        if (SpecialMode == SpecialSeasonMode.NONE)
        {
          if (!GameMusic.isPlaying)
          {
            GameMusic.Play();
          }
        }
        else
        {
          if (!SpecialGame.isPlaying)
          {
            SpecialGame.Play();
          }
        }

        if (TitleMusic.isPlaying)
        {
          TitleMusic.Stop();
        }

		if (SpecialMap.isPlaying)
		{
			SpecialMap.Stop();
		}
	  }
	  else if (Application.loadedLevelName == SPECIAL_SCENE_NAME)
	  {
		  if (TitleMusic.isPlaying)
		  {
			  TitleMusic.Stop();
		  }

		  if (GameMusic.isPlaying)
		  {
			  GameMusic.Stop();
		  }

		  if (SpecialGame.isPlaying)
		  {
			  SpecialGame.Stop();
		  }

		  if (!SpecialMap.isPlaying)
		  {
			  SpecialMap.Play();
		  }
	  }
      else
      {
        if (!TitleMusic.isPlaying)
        {
          TitleMusic.Play();
        }
        if (GameMusic.isPlaying)
        {
          GameMusic.Stop();
        }
        if (SpecialGame.isPlaying)
        {
          SpecialGame.Stop();
        }

		if (SpecialMap.isPlaying)
		{
			SpecialMap.Stop();
		}
	  }
	}
  }

  /// <summary>
  /// Stops all four tracks without checking options.
  /// </summary>
  private void StopBackgroundMusic()
  {
    if (GameMusic.isPlaying)
    {
      GameMusic.Stop();
    }

    if (TitleMusic.isPlaying)
    {
      TitleMusic.Stop();
    }

    if (SpecialGame.isPlaying)
    {
      SpecialGame.Stop();
    }
	  
	if (SpecialMap.isPlaying)
	{
		SpecialMap.Stop();
	}

  }

  public void OpenMapWithSeason(int season)
  {

    // The season is stored before the map scene loads so that the map can read it.
    UserDataHolder.PreviousSeason = season;
    LoadSceneAsync(MAP_SCENE_NAME);
  }

  /// <summary>
  /// Records the battle start and counts an ad session before the game scene begins loading.
  /// </summary>
  public void StartBattle() 
  {
    UserDataHolder.StartBattle();
    AdHelper.ReportSessionStarted();
    LoadSceneAsync(GAME_SCENE_NAME);
  }

  /// <summary>
  /// Shows the loading overlay; nothing in this method hides it.
  /// </summary>
  public void LoadSceneAsync(string sceneName)
  {
    SetActiveLoading(true);
    StartCoroutine(LoadScene(sceneName));
  }

  private IEnumerator LoadScene(string sceneName)
  {
    yield return Application.LoadLevelAsync(sceneName);
  }

  public void ReportMusicSettingsChanges()
  {
    if (UserDataHolder.Options.Music)
    {
      PlayBackroundMusic();
    }
    else
    {
      StopBackgroundMusic();
    }
  }

  public static AnalyticsSender GetAnalyticsSender()
  {
    return _instance.AnalyticsSender;
  }

  /// <summary>
  /// The tick happens on the first frame after the accumulated time reaches 1; the timer then
  /// restarts from 0 and any excess is dropped, so each interval runs slightly over a second.
  /// </summary>
  void Update()
  {
    if (_timer < 1)
    {
      _timer += Time.deltaTime;
    }
    else
    {
      _timer = 0;
      UserDataHolder.IncreaseTimers();
    }
  }

  public static void SendEmail(string email, string subject, string body)
  {
    subject = MyEscapeURL(subject);
    body = MyEscapeURL(body);
    Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
  }

  /// <summary>
  /// EscapeURL turns spaces into '+', which mailto links do not read as spaces, so they are
  /// replaced: "a b" becomes "a+b" and then "a%20b".
  /// </summary>
  public static string MyEscapeURL(string url)
  {
    return WWW.EscapeURL(url).Replace("+", "%20");
  }

  public void SetActveFirstLoadingLayout(bool isEnabled)
  {
    _logoController.SetActiveFirstLoadingLayout(isEnabled);
  }

  public void SetActiveMenuLayout(bool isEnabled, Transform backgroundPoint)
  {
    _logoController.SetActiveMenuLayout(isEnabled, backgroundPoint);
  }

  public void SetActiveLoading(bool isEnabled)
  {
    _logoController.SetActiveLoading(isEnabled);
  }

  /// <summary>
  /// Passing refreshNow moves the logo to the new point immediately instead of waiting for the next
  /// refresh.
  /// </summary>
  public void SetBackgroundLoadingPoint(Transform backgroundPoint, bool refreshNow = false)
  {
    _logoController.SetBackgrondPoint(backgroundPoint);
    if (refreshNow)
    {
      _logoController.RefreshCurrentPosition();
    }
  }

  public void ReportLocalizationChange()
  {
    _logoController.ChangeLogoSprite();
  }
}
