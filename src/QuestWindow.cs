/*
 * Shows a three-task quest with a level counter, a friend counter and a get button. RefreshLayout
 * reads the quest flags (Levels, SocialNet, Friends) and current progress, fills both counters,
 * marks each task node, then enables the get button only when every node is complete, and sends
 * the view event. The play, login and invite buttons start the matching task, and the get button
 * closes the window and raises OnGet. _source, set through Init, only chooses the screen name in
 * the analytics events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class QuestWindow : BaseInfoWindow
{
    public TextMesh LevelCount;
    public TextMesh FriendsCount;
    public tk2dUIItem PlayButton;
    public tk2dUIItem LoginButton;
    public tk2dUIItem InviteButton;
    public tk2dUIItem GetButton;
    public UIStateController GetButtonStateController;
    public TextMeshController GetButtonTextController;
    public TextWithSpriteFormatter textWithSpriteFormatter;
    public List<UIStateCompleteController> TaskNodes;

    public event Action OnGet;

    private const int OPENED_LEVEL_MAX = 10;
    private const string DISPLAY_PATTERN = "{0}/{1}";
    private const int QUEST_DISPLAY_FRIENDS = 3;

    private SocialWorker _socialWorker;

    private FriendWindowData _friendWindowData;

    private ViralDataModel.ViralQuestData _viralQuestData;

    private QuestWindowSource _source;

    public void Init(QuestWindowSource source)
    {
        _source = source;
    }

    void Start()
    {
        RefreshLayout();
    }

    private void RefreshLayout()
    {
        _viralQuestData = ViralController.CheckViralQuest();

        var openedLevel = UserDataHolder.GetOpenedLevel();
        // Counts levels across seasons; for example season 0, level 7 gives 7 and shows "7/10",
        // and any total of 10 or more shows "10/10".
        var completedLevels = openedLevel.OpenedSeason * Constants.MAX_LEVEL_IN_SEASON + openedLevel.OpenedLevel;
        var displayCompletedLevels = Mathf.Min(completedLevels, OPENED_LEVEL_MAX);
        LevelCount.text = string.Format(DISPLAY_PATTERN, displayCompletedLevels, OPENED_LEVEL_MAX);

        // Capped the same way: 5 app friends shows "3/3" and 2 shows "2/3".
        var totalFriendlyApp = Mathf.Min(AppController.GetInstance().SocialWorker.GetAppFriendsCount(), QUEST_DISPLAY_FRIENDS);
        FriendsCount.text = string.Format(DISPLAY_PATTERN, totalFriendlyApp, QUEST_DISPLAY_FRIENDS);

        // Needs at least three task nodes, in the order levels, social network, friends.
        TaskNodes[0].State = _viralQuestData.Levels ? UIElementCompleteState.Completed : UIElementCompleteState.Default;
        TaskNodes[1].State = _viralQuestData.SocialNet ? UIElementCompleteState.Completed : UIElementCompleteState.Default;
        TaskNodes[2].State = _viralQuestData.Friends ? UIElementCompleteState.Completed : UIElementCompleteState.Default;

        // Has to follow the node updates, because IsQuestCompleted reads the node states just
        // assigned rather than the quest data.
        GetButtonStateController.State = IsQuestCompleted() ? UIElementState.Default : UIElementState.NonActive;

        GetButtonTextController.Text = LangManager.GetText(LangElement.BankWindowButton) + " 300";
        GetButtonTextController.Commit();

        // Runs after the text change so the sprite formatting works on the new string.
        textWithSpriteFormatter.FormatText();

        SendShowViewData(_viralQuestData);

        AuthWindowAnalyticsController.SetAuthWindowSource(AuthWindowSource.Quest);

    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // OnEnable runs before Start, so on the first show RefreshLayout runs twice and sends the
        // view event each time.
        RefreshLayout();

        // Has to come before the FriendWindowFinished subscription, which uses the cached worker.
        FindSocialWorker();

        PlayButton.OnClickUIItem += OnPlayButtonPressed;
        LoginButton.OnClickUIItem += OnLoginButtonPressed;
        InviteButton.OnClickUIItem += OnInviteButtonPressed;
        GetButton.OnClickUIItem += OnGetButtonPressed;

        _socialWorker.FriendWindowFinished += InviteWindowFinished;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        PlayButton.OnClickUIItem -= OnPlayButtonPressed;
        LoginButton.OnClickUIItem -= OnLoginButtonPressed;
        InviteButton.OnClickUIItem -= OnInviteButtonPressed;
        GetButton.OnClickUIItem -= OnGetButtonPressed;

        _socialWorker.FriendWindowFinished -= InviteWindowFinished;
    }

    private void InviteWindowFinished(FriendWindowData data, bool success)
    {
    }

    /// <summary>
    /// Checks every node in TaskNodes, not only the first three; an empty list counts as complete.
    /// </summary>
    private bool IsQuestCompleted()
    {
        foreach (var node in TaskNodes)
        {
            if (node.State != UIElementCompleteState.Completed)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Counts the true flags, from 0 to 3; the result is the view event value and is also passed to
    /// the invite window.
    /// </summary>
    private int GetCompletedTask(ViralDataModel.ViralQuestData data)
    {
        var result = 0;
        if (data.Levels)
        {
            result++;
        }
        if (data.SocialNet)
        {
            result++;
        }
        if (data.Friends)
        {
            result++;
        }

        return result;
    }

    private void OnPlayButtonPressed(tk2dUIItem obj)
    {
        var appController = AppController.GetInstance();
        var openedLevel = UserDataHolder.GetOpenedLevel();

        // Set before StartBattle so the level start is labelled with this task.
        AnalyticsSender.LevelStartQuestLabel = "app task";

        // Starts the furthest opened level, the same one counted in RefreshLayout.
        appController.currentSeason = openedLevel.OpenedSeason;
        appController.currentLevel = openedLevel.OpenedLevel;
        appController.StartBattle();

        SendClickEvent("level");
    }

    private void OnLoginButtonPressed(tk2dUIItem obj)
    {
        // Without a connection an info window is shown instead of a login attempt; the click event
        // is sent in both cases.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            var window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as InfoWindow;
            window.Init(LangElement.NoInternetHeader, LangElement.NoInternetMessage);
        }
        else
        {
            AppController.GetInstance().SocialWorker.SimpleLogin(SocialNetworkType.None);
        }

        SendClickEvent("auth");
    }

    private void OnInviteButtonPressed(tk2dUIItem obj)
    {
        // Invites are attributed to the viral source, replacing the Quest source set in
        // RefreshLayout.
        AuthWindowAnalyticsController.SetAuthWindowSource(AuthWindowSource.Viral);
        var data = new SelectFriendData(SelectFriend.WindowMode.Invite, SelectFriendSource.Quest, GetCompletedTask(_viralQuestData));
        _friendWindowData = FriendWindowData.GetDummy(data);
        _socialWorker.ShowFriendWindow(_friendWindowData);

        SendClickEvent("invite");
    }

    private void OnGetButtonPressed(tk2dUIItem obj)
    {
        // Closes the window first, then raises OnGet for the listener that grants the reward.
        OnWindowClose();
        OnGet();
        SendClickEvent("reward");
     }

    private void FindSocialWorker()
    {
        if (_socialWorker == null)
        {
            _socialWorker = AppController.GetInstance().SocialWorker;
        }
    }

    #region Analytics
    private void SendShowViewData(ViralDataModel.ViralQuestData data)
    {
        var sender = AppController.GetAnalyticsSender();
        var analyticsEvent = new AnalyticsEvent();

        analyticsEvent.event_id = "10.3";
        analyticsEvent.event_name = "app task";
        analyticsEvent.event_category = "get coins";
        analyticsEvent.event_value = GetCompletedTask(data);
        analyticsEvent.value5 = 3;
        analyticsEvent.screen = GetScreenForQuestAnalytics();

        sender.SendEvent(analyticsEvent);
    }

    private void SendClickEvent(string eventLabel)
    {
        var analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_id = "10.61";
        analyticsEvent.event_name = "app task";
        analyticsEvent.event_category = "interface";
        analyticsEvent.event_label = eventLabel;
        analyticsEvent.screen = GetScreenForQuestAnalytics();
        var sender = AppController.GetAnalyticsSender();
        sender.SendEvent(analyticsEvent);
    }

    /// <summary>
    /// Paywall maps to "season unlock", and Default or any unknown source to "app task", the
    /// unknown case also being logged.
    /// </summary>
    private string GetScreenForQuestAnalytics()
    {
        switch (_source)
        {
            case QuestWindowSource.Default:
                return "app task";
            case QuestWindowSource.Paywall:
                return "season unlock";
            default:
                Debug.Log("No implementation for " + _source);
                return "app task";
        }
    }
    #endregion
}
