/*
 * Sends one screen-view analytics event when the window starts, tagged with the current season as
 * a one-based number.
 */
using UnityEngine;

public class ComingSoonWindow : WindowWithClose
{
    void Start ()
    {
        SendViewAnalytics();
    }

    private void SendViewAnalytics()
    {
        AnalyticsSender sender = AppController.GetInstance().AnalyticsSender;
        AnalyticsEvent aEvent = new AnalyticsEvent
        {
            event_id = "10.52",
            event_name = "new episode soon",
            event_category = "screen view",
            value4 = AppController.GetInstance().currentSeason + 1,
            screen = "not level"
        };
        sender.SendEvent(aEvent);
    }
}
