/*
 * Fills the client info and the banner list from one server reply, keeping the banners in the
 * order the reply lists them.
 */
using System.Collections.Generic;
using JsonObject;

/// <summary>
/// The offer wall server's reply: {"client": {...}, "banners": [{...}]}.
/// </summary>
public class OfferWallServerResponce
{
  public List<OfferWallBannerInfo> Banners = new List<OfferWallBannerInfo>();
  public OfferWallClientInfo ClientInfo = new OfferWallClientInfo();

  public void ReadFromJson(JSON jsonObject)
  {
    ClientInfo.ReadFromJson(jsonObject.ToJSON("client"));
    // Banners is not cleared first, so a second call adds its banners after those already read.
    foreach (JSON item in jsonObject.ToArray<JSON>("banners"))
    {
      OfferWallBannerInfo banner = new OfferWallBannerInfo();
      banner.ReadFromJson(item);
      Banners.Add(banner);
    }
  }
}
