using JsonObject;

/// <summary>
/// Kind and pixel size of an offer wall banner. The kind comes from the code, for example
/// "mobile-offerwall-250" for a small banner.
/// </summary>
public class OfferWallBannerFormat
{
  /// <summary>
  /// The value indexes the wall's banner prefabs; Unknown banners are not shown.
  /// </summary>
  public enum Size
  {
    Big510,
    Small250,
    Unknown
  }

  private const string BIG_CODE = "mobile-offerwall-510";
  private const string SMALL_CODE = "mobile-offerwall-250";

  public string Code;
  public int Width;
  public int Height;

  public void ReadFromJson(JSON jsonObject)
  {
    Code = jsonObject.ToString("code");
    Width = jsonObject.ToInt("width");
    Height = jsonObject.ToInt("height");
  }

  public Size GetBannerType()
  {
    switch (Code)
    {
      case BIG_CODE:
        return Size.Big510;
      case SMALL_CODE:
        return Size.Small250;
      default:
        return Size.Unknown;
    }
  }
}
