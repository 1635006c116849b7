using JsonObject;

/// <summary>
/// Where an offer wall banner's picture is downloaded from.
/// </summary>
public class OfferWallDisplayInfo
{
  public string remotePath;

  public void ReadFromJson(JSON jsonObject)
  {
    remotePath = jsonObject.ToString("remotePath");
  }
}
