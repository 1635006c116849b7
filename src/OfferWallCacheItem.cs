using System;
using JsonObject;

/// <summary>
/// A banner picture saved on disk, with the time after which it is deleted.
/// </summary>
public class OfferWallCacheItem
{
  public int ID;
  public DateTime ExpirationTime;
  public string Path;

  public void ReadFromJson(JSON jsonObject)
  {
    ID = jsonObject.ToInt("id");
    Path = jsonObject.ToString("path");
    DateTime.TryParse(jsonObject.ToString("expiration_time"), out ExpirationTime);
  }

  public JSON ToJsonObject()
  {
    JSON result = new JSON();
    result.fields.Add("id", ID);
    result.fields.Add("path", Path);
    result.fields.Add("expiration_time", ExpirationTime.ToString(Constants.TIME_PATTERN));
    return result;
  }
}
