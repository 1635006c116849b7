using System;
using System.Collections.Generic;
using JsonObject;

/// <summary>
/// The record of banner pictures saved on disk, stored in PlayerPrefs as {"items": [...]}.
/// </summary>
public class OfferWallCacheData
{
  private const string ITEMS_KEY = "items";

  private readonly List<OfferWallCacheItem> _items = new List<OfferWallCacheItem>();

  public void ReadFromJson(JSON jsonObject)
  {
    _items.Clear();
    foreach (JSON item in jsonObject.ToArray<JSON>(ITEMS_KEY))
    {
      OfferWallCacheItem cacheItem = new OfferWallCacheItem();
      cacheItem.ReadFromJson(item);
      _items.Add(cacheItem);
    }
  }

  public JSON ToJsonObject()
  {
    JSON result = new JSON();
    result.fields.Add(ITEMS_KEY, _items.ConvertAll(item => item.ToJsonObject()).ToArray());
    return result;
  }

  /// <summary>
  /// True when the banner's picture was saved and has not expired.
  /// </summary>
  public bool IsBannerCached(OfferWallBannerInfo banner)
  {
    OfferWallCacheItem item = _items.Find(cached => cached.ID == banner.ID);
    return item != null && item.ExpirationTime > DateTime.Now;
  }

  /// <summary>
  /// Adds the banner's record, or moves its expiration and path when it has one.
  /// </summary>
  public void ReportBannerLoaded(int id, DateTime expirationTime, string path)
  {
    OfferWallCacheItem item = _items.Find(cached => cached.ID == id);
    if (item == null)
    {
      item = new OfferWallCacheItem();
      item.ID = id;
      _items.Add(item);
    }
    item.ExpirationTime = expirationTime;
    item.Path = path;
  }

  public List<OfferWallCacheItem> GetExpiredBanners(DateTime checkTime)
  {
    return _items.FindAll(item => item.ExpirationTime <= checkTime);
  }
}
