/*
 * Runs the level-champion window: it shows the current level's header and the stored score,
 * reports analytics, and closes through one path that runs the caller's callback. Init stores the
 * callback and sends the view event, and Start fills the header and score from the controller's
 * current level. OnEnable and OnDisable attach and detach handlers on the share button, the avatar
 * loader and the social worker. A post-finished result is shown only when its data matches the
 * post this window holds. Pressing share or close runs the same close path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChampionWindow : BaseInfoWindow
{
    public tk2dUIItem ShareButton;

    private Action _callback;
    public TextMeshController Header;
    private AvatarLoader _avatarLoader;
    public MiniTopController TopController;
    public GameObject ShareProgressIndicator;
    private PostWallData _data;
    private SocialWorker _socialWorker;
    public GUILocalizedText ShareProgressText;
    public GameObject ShareSuccessIndicator;
    public GUILocalizedText ShareSuccessText;
    public GameObject ShareFailedIndicator;
    public GUILocalizedText ShareFailedText;
    public TextMeshController Score;
    public List<TextWithSpriteFormatter> formatters;

    /// <summary>
    /// Must run before any close, since the close path reads the callback stored here. The player
    /// and others arguments are not read.
    /// </summary>
    public void Init(Action callback, SocialArea.MiniTopPersonData player, SocialArea.MiniTopPersonData[] others)
    {
        _callback = callback;
        FindAvatarLoader();
        SendViewData();
    }

    private void SendViewData()
    {
        AnalyticsSender sender = AppController.GetAnalyticsSender();
        AnalyticsEvent aEvent = new AnalyticsEvent
        {
            event_id = "7.3",
            event_name = "level champion",
            event_category = "screen view",
            screen = "level champion"
        };
        sender.SendEvent(aEvent);
    }

    private void FindSocialWorker()
    {
        _socialWorker = AppController.GetInstance().SocialWorker;
    }

    private void Start()
    {
        // The template is filled with a one-based level number, so enumeration 0 shows as level 1.
        string template = LangManager.GetText(LangElement.ChampionLevelWindow);
        string text = string.Format(template, AppController.GetInstance().GetCurrentLevelEnumeration() + 1);
        Header.Text = text;
        Header.ChangeFont(LangManager.GetCurrentFont());
        Header.Commit();
        // Each formatter lays out its own text once the header is committed.
        foreach (var formatter in formatters)
        {
            formatter.FormatText();
        }
        int lvl = AppController.GetInstance().GetCurrentLevelEnumeration();
        // The flat level enumeration is split into a season index and a level within that season.
        // For example, with 20 levels per season, enumeration 45 reads season 2, level 5.
        Score.Text = UserDataHolder.GetScoreForLevel(lvl / Constants.MAX_LEVEL_IN_SEASON, lvl % Constants.MAX_LEVEL_IN_SEASON).ToString();
        Score.Commit();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // The avatar loader is cached after the first lookup. The social worker is fetched again
        // on every enable.
        FindAvatarLoader();
        FindSocialWorker();
        _avatarLoader.OnAvatarLoaded += OnAvatarLoaded;
        ShareButton.OnClickUIItem += OnShareButtonPressed;
        _socialWorker.OnPostFinished += OnPostWallFinished;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        ShareButton.OnClickUIItem -= OnShareButtonPressed;
        _avatarLoader.OnAvatarLoaded -= OnAvatarLoaded;
        _socialWorker.OnPostFinished -= OnPostWallFinished;
    }

    protected override void OnButtonClosePressed(tk2dUIItem obj)
    {
        CloseWindow();
    }

    private void OnShareButtonPressed(tk2dUIItem obj)
    {
        CloseWindow();
    }

    private void SendShareData()
    {
        AppController controller = AppController.GetInstance();
        AnalyticsEvent aEvent = new AnalyticsEvent
        {
            event_name = "level champion",
            event_category = "wall post",
            screen = "level champion",
            event_id = "7.4",
            event_count = controller.AnalyticsSender.GetViralId()
        };
        controller.AnalyticsSender.IncreaseViralId();
        controller.AnalyticsSender.SendEvent(aEvent);
    }

    public void OnPostWallFinished(bool result, PostWallData data)
    {
        // Post results for any other post, or arriving while this window holds none, are ignored.
        // This keeps one window from reacting to another's share.
        if (_data == null || data != _data)
        {
            return;
        }
        ShareProgressIndicator.SetActive(false);
        if (result)
        {
            ShareSuccessIndicator.SetActive(true);
            ShareSuccessText.UpdateText(null);
        }
        else
        {
            // A failure is shown through a coroutine so it can stay up for a while before it is
            // cleared.
            StartCoroutine(ShowShareFailedIndicator());
        }
    }

    private IEnumerator ShowShareFailedIndicator()
    {
        ShareFailedIndicator.SetActive(true);
        ShareFailedText.UpdateText(null);
        // The failure message stays for two seconds, then the share button returns so the player
        // can try again.
        yield return new WaitForSeconds(2f);
        ShareButton.gameObject.SetActive(true);
        ShareFailedIndicator.SetActive(false);
    }

    private void CloseWindow()
    {
        // The caller's callback runs before the window's own close handling.
        if (_callback != null)
        {
            _callback();
        }
        OnWindowClose();
    }

    private void FindAvatarLoader()
    {
        if (_avatarLoader == null)
        {
            _avatarLoader = AppController.GetInstance().AvatarLoader;
        }
    }

    private void OnAvatarLoaded(LoadedAvatarData obj)
    {
       
    }
}
