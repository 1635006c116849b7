using JsonObject;
using UnityEngine;

/// <summary>
/// Analytics of the cross-promo banner and the offer wall. Game events go through the
/// AnalyticsSender; banner statistics are posted to the offer wall server.
/// </summary>
public static class CrossPromoAnalytics
{
  private const string STATS_URL = "http://crosspromo.example/v1/stats";

  /// <summary>
  /// The cross-promo banner was closed, by its play button when clickPlay is true.
  /// </summary>
  public static void SendPopup(bool clickPlay, string projectSlug, CrossPromoSource source)
  {
    AnalyticsEvent data = new AnalyticsEvent();
    data.event_id = "10.69";
    data.event_name = "cross promo";
    data.event_category = "click";
    data.event_label = clickPlay ? "play" : "close";
    data.text1 = projectSlug;
    data.screen = source == CrossPromoSource.Lives ? "attempt store" : "season unlock";
    AppController.GetAnalyticsSender().SendEvent(data);
  }

  public static void SendOfferWallView(int bannersCount)
  {
    AnalyticsEvent data = new AnalyticsEvent();
    data.event_id = "10.70";
    data.event_name = "offer wall";
    data.event_category = "screen view";
    data.event_count = bannersCount;
    data.screen = "offer wall";
    AppController.GetAnalyticsSender().SendEvent(data);
  }

  public static void SendOfferWallClick(string projectSlug, int bannersCount)
  {
    AnalyticsEvent data = new AnalyticsEvent();
    data.event_id = "10.71";
    data.event_name = "offer wall";
    data.event_category = "click";
    data.event_count = bannersCount;
    data.text1 = projectSlug;
    data.screen = "offer wall";
    AppController.GetAnalyticsSender().SendEvent(data);
  }

  /// <summary>
  /// A banner statistics record: {"action", "client_id", "locale", "banner_id"}.
  /// </summary>
  public static JSON GetEventJson(string action, OfferWallClientInfo clientInfo, OfferWallBannerInfo bannerInfo)
  {
    JSON result = new JSON();
    result.fields.Add("action", action);
    result.fields.Add("client_id", clientInfo != null ? clientInfo.Id : string.Empty);
    result.fields.Add("locale", clientInfo != null ? clientInfo.Locale : string.Empty);
    result.fields.Add("banner_id", bannerInfo.ID);
    return result;
  }

  /// <summary>
  /// Posts the record without waiting for the answer.
  /// </summary>
  public static void SendEvent(JSON eventJson)
  {
    WWWForm form = new WWWForm();
    form.AddField("event", eventJson.serialized);
    new WWW(STATS_URL, form);
  }
}
