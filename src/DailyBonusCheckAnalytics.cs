/// <summary>
/// Builds and sends the analytics events for the daily-bonus check: the local gift check, internet
/// reachability, and the result of the remote time check. Each method creates one event, sets a
/// label from its argument, and sends it through the app's analytics sender.
/// </summary>
public class DailyBonusCheckAnalytics
{
    public static void SendLocalCheck(bool giftToken)
    {
        var aEvent = new AnalyticsEvent
        {
            event_id = "10.35",
            event_name = "daily bonus check",
            event_category = "system",
            event_label = giftToken ? "received" : "not received",
            screen = "not level"
        };
        AppController.GetInstance().AnalyticsSender.SendEvent(aEvent);
    }

    public static void SendInternetAccessCheck(bool internetEnabled)
    {
        var aEvent = new AnalyticsEvent
        {
            event_id = "10.36",
            event_name = "internet access",
            event_category = "system",
            screen = "internet access"
        };
        aEvent.event_label = internetEnabled
            ? "have access"
            : "no access";
        AppController.GetInstance().AnalyticsSender.SendEvent(aEvent);
    }

    public static void SendRemoteCheck(DailyBounsCheckWindowResult windowResult)
    {
        var aEvent = new AnalyticsEvent
        {
            event_id = "10.37",
            event_name = "daily bonus status",
            event_category = "system"
        };
        // A result outside these three cases leaves the label unset, and the event is still sent.
        switch (windowResult)
        {
            case DailyBounsCheckWindowResult.Success:
                aEvent.event_label = "have bonus";
                break;
            case DailyBounsCheckWindowResult.Failed:
                aEvent.event_label = "no bonus";
                break;
            case DailyBounsCheckWindowResult.Cancel:
                aEvent.event_label = "close window";
                break;
        }

        aEvent.screen = "daily bonus status";
        AppController.GetInstance().AnalyticsSender.SendEvent(aEvent);
    }

}
