/// <summary>
/// Builds and sends the rating window's three analytics events, all on the "rating window" screen:
/// the view, the rate click carrying the star value it is given, and the close click whose label
/// depends on whether the later button or the close button was used.
/// </summary>
public class RateWindowAnalytics
{
    public void SendView()
    {
        var analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_id = "10.44";
        analyticsEvent.event_name = "rating window";
        analyticsEvent.event_category = "screen view";
        analyticsEvent.event_label = "open";
        analyticsEvent.screen = "rating window";
        AppController.GetAnalyticsSender().SendEvent(analyticsEvent);
    }

    public void SendRateClick(int stars)
    {
        var analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_id = "10.45";
        analyticsEvent.event_name = "rating window";
        analyticsEvent.event_category = "click";
        analyticsEvent.event_label = "rate";
        analyticsEvent.event_value = stars;
        analyticsEvent.screen = "rating window";
        AppController.GetAnalyticsSender().SendEvent(analyticsEvent);
    }

    public void SendClose(bool later)
    {
        var analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_id = "10.46";
        analyticsEvent.event_name = "rating window";
        analyticsEvent.event_category = "click";
        // True comes from the later button and gets the "rate" label; the close button passes
        // false and gets "close".
        if (later)
        {
            analyticsEvent.event_label = "rate";
        }
        else
        {
            analyticsEvent.event_label = "close";
        }
        analyticsEvent.screen = "rating window";
        AppController.GetAnalyticsSender().SendEvent(analyticsEvent);
    }
}
