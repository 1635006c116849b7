/*
 * Prompt window that offers to enter the special-season mode. Pressing play resets the current
 * level to 0, switches the app to the special-season mode, starts a battle, reports an "agree"
 * analytics event and closes the window. Pressing close reports "disagree" instead. Subclasses may
 * override the play handler and reuse the two analytics helpers.
 */
using UnityEngine;

public class BaseMotivationWindowSpecial : WindowWithClose
{
    [SerializeField]
	protected tk2dUIItem _playButton;

    protected override void OnEnable()
    {
        base.OnEnable();
        _playButton.OnClickUIItem += OnPlayButtonPressed;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _playButton.OnClickUIItem -= OnPlayButtonPressed;
    }

    protected virtual void OnPlayButtonPressed(tk2dUIItem obj)
    {
        AppController app = AppController.GetInstance();
        // Both fields are set before StartBattle, so that call sees level 0 and the special-season
        // mode.
        app.currentLevel = 0;
        app.SpecialMode = Constants.SPECIAL_SEASON_MODE.Key;

	    app.StartBattle();
        SendStartAnalytics();

        OnWindowClose();
    }

    protected override void tk2dOnCloseButtonPressed(tk2dUIItem item)
    {
        base.tk2dOnCloseButtonPressed(item);
        SendCloseAnalytics();
    }


    /// <summary>
    /// Both helpers build the same event and differ only in the label, "agree" or "disagree".
    /// </summary>
    protected void SendStartAnalytics()
    {
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_id = "10.30";
        analyticsEvent.event_name = Constants.SPECIAL_SEASON_MODE.Value;
        analyticsEvent.event_category = "click";
        analyticsEvent.event_label = "agree";
        analyticsEvent.screen = "special location";
        AppController.GetAnalyticsSender().SendEvent(analyticsEvent);
    }

    protected void SendCloseAnalytics()
    {
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_id = "10.30";
        analyticsEvent.event_name = Constants.SPECIAL_SEASON_MODE.Value;
        analyticsEvent.event_category = "click";
        analyticsEvent.event_label = "disagree";
        analyticsEvent.screen = "special location";
        AppController.GetAnalyticsSender().SendEvent(analyticsEvent);
    }
}
