using System;

/// <summary>
/// A loaded banner: its server description and its sprite. Big banners sort before small ones,
/// then by weight, so the wall is laid out top down.
/// </summary>
public class OfferWallBannerCompleteInfo : IComparable
{
  public OfferWallBannerInfo BannerInfo { get; private set; }
  public tk2dSprite Sprite { get; private set; }

  public OfferWallBannerCompleteInfo(OfferWallBannerInfo bannerInfo, tk2dSprite sprite)
  {
    BannerInfo = bannerInfo;
    Sprite = sprite;
  }

  public int CompareTo(object obj)
  {
    OfferWallBannerInfo other = ((OfferWallBannerCompleteInfo)obj).BannerInfo;
    int result = BannerInfo.Format.GetBannerType().CompareTo(other.Format.GetBannerType());
    return result != 0 ? result : BannerInfo.CompareTo(other);
  }
}
