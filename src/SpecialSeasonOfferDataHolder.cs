using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static registry of the special season offers from Resources "special_season_offers", keyed by
/// offer_id; the game bundles none, so without that resource there are none. Init restarts the
/// offers that are due and must run before the other members.
/// </summary>
public static class SpecialSeasonOfferDataHolder
{
  private const string OFFER_DATA_PATH = "special_season_offers";

  private static Dictionary<string, SpecialSeasonCompleteOfferData> _data = new Dictionary<string, SpecialSeasonCompleteOfferData>();

  public static void Init()
  {
    _data = new Dictionary<string, SpecialSeasonCompleteOfferData>();
    TextAsset asset = Resources.Load<TextAsset>(OFFER_DATA_PATH);
    if (asset == null)
    {
      return;
    }
    JsonObject.JSON json = new JsonObject.JSON(asset.text);
    foreach (JsonObject.JSON offer in json.ToArray<JsonObject.JSON>("offers"))
    {
      string offerId = offer.ToString("offer_id");
      SpecialSeasonCompleteOfferData offerData = new SpecialSeasonCompleteOfferData();
      offerData.OfferData = new SpecialSeasonOfferData();
      offerData.OfferData.ReadFromJson(offer.ToJSON("data"));
      offerData.UserData = PlayerPrefsSaver.ReadSpecialSeasonOfferData(offerId);
      if (offerData.RefreshOfferData())
      {
        PlayerPrefsSaver.WriteSpecialSeasonOfferUserData(offerId, offerData.UserData);
      }
      _data.Add(offerId, offerData);
    }
  }

  /// <summary>
  /// Coins that a purchase of this type gives through a special season offer; 0 when no offer
  /// sells it.
  /// </summary>
  public static int GetCoinsForPurchaseType(PurchaseType type)
  {
    foreach (SpecialSeasonCompleteOfferData offer in _data.Values)
    {
      foreach (OfferDataPurchaseInfo info in offer.OfferData.PurchaseInfo)
      {
        if (info.ItemId == type.ToString())
        {
          return info.Coins;
        }
      }
    }
    return 0;
  }

  /// <summary>
  /// Holds back the offer that sells this type; other types are ignored.
  /// </summary>
  public static void ReportOfferPurchased(PurchaseType type)
  {
    foreach (KeyValuePair<string, SpecialSeasonCompleteOfferData> pair in _data)
    {
      if (pair.Value.OfferData.HasPurchaseName(type.ToString()))
      {
        pair.Value.ReportOfferPurchased();
        PlayerPrefsSaver.WriteSpecialSeasonOfferUserData(pair.Key, pair.Value.UserData);
        return;
      }
    }
  }
}
