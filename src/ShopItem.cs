using System;

/// <summary>
/// A store item from the payment configuration: its store id, type and the price shown until the
/// store gives its own.
/// </summary>
public class ShopItem
{
  public string Id;
  public ShopTypes Type;
  public string DefaultPrice;
  public double DefaultPriceValue;
  public string DefaultCurrencyCode;

  public void ReadFromJson(JsonObject.JSON jsonObject)
  {
    Id = jsonObject.ToString("id");
    Type = (ShopTypes)Enum.Parse(typeof(ShopTypes), jsonObject.ToString("type"));
    DefaultPrice = jsonObject.ToString("price");
    // Prices are whole hundredths; rounding drops the noise of the float that the JSON gives.
    DefaultPriceValue = Math.Round(jsonObject.ToFloat("price_value"), 2);
    DefaultCurrencyCode = jsonObject.ToString("currency");
  }
}
