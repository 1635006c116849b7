using System;
using JsonObject;

/// <summary>
/// One banner of the offer wall as the server describes it. Banners sort by weight, heaviest first.
/// </summary>
public class OfferWallBannerInfo : IComparable
{
  public int ID;
  public int Weight;
  public string ProjectSlug;
  public string ClickUrl;
  public bool StatsSendShow;
  public OfferWallBannerFormat Format = new OfferWallBannerFormat();
  public OfferWallDisplayInfo DisplayInfo = new OfferWallDisplayInfo();

  public void ReadFromJson(JSON jsonObject)
  {
    ID = jsonObject.ToInt("id");
    Weight = jsonObject.ToInt("weight");
    ProjectSlug = jsonObject.ToString("projectSlug");
    ClickUrl = jsonObject.ToString("clickUrl");
    StatsSendShow = jsonObject.ToBoolean("statsSendShow");
    Format.ReadFromJson(jsonObject.ToJSON("format"));
    DisplayInfo.ReadFromJson(jsonObject.ToJSON("displayInfo"));
  }

  public int CompareTo(object obj)
  {
    return ((OfferWallBannerInfo)obj).Weight.CompareTo(Weight);
  }
}
