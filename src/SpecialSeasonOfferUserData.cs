using System;
using JsonObject;

/// <summary>
/// The player's state of one special season offer: when its current run started, in the format
/// "yyyy.MM.dd HH:mm:ss".
/// </summary>
public class SpecialSeasonOfferUserData
{
  private const string OFFER_START_TIME_KEY = "offer_start_time";

  public string OfferStartTime = string.Empty;

  /// <summary>
  /// Gives the default DateTime when no start time is set or it cannot be read.
  /// </summary>
  public DateTime GetOfferStartTime()
  {
    DateTime result;
    if (!string.IsNullOrEmpty(OfferStartTime) && DateTime.TryParse(OfferStartTime, out result))
    {
      return result;
    }
    return new DateTime();
  }

  /// <summary>
  /// Negative while the start lies ahead, as it does after a purchase.
  /// </summary>
  public TimeSpan GetTimerFromStartTime()
  {
    return DateTime.Now - GetOfferStartTime();
  }

  public void ReadFromJson(JSON jsonObject)
  {
    OfferStartTime = jsonObject.ToString(OFFER_START_TIME_KEY);
  }

  public JSON ToJsonObject()
  {
    JSON result = new JSON();
    result.fields.Add(OFFER_START_TIME_KEY, OfferStartTime);
    return result;
  }
}
