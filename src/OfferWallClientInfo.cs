using JsonObject;

/// <summary>
/// The offer wall server's name for this app and language; banner statistics carry it.
/// </summary>
public class OfferWallClientInfo
{
  public string Id;
  public string Locale;

  public void ReadFromJson(JSON jsonObject)
  {
    Id = jsonObject.ToString("id");
    Locale = jsonObject.ToString("locale");
  }
}
