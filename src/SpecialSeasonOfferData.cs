/// <summary>
/// Config of a repeating special season offer: it runs Duration hours, rests DisableTimeout hours
/// before it starts again, and a purchase holds it back PurchaseTimeout hours.
/// </summary>
public class SpecialSeasonOfferData : OfferWithPurchaseData
{
  public int Duration;
  public int DisableTimeout;
  public int PurchaseTimeout;
  public bool AvaliableForNewUsers;

  public override void ReadFromJson(JsonObject.JSON jsonObject)
  {
    base.ReadFromJson(jsonObject);
    Duration = jsonObject.ToInt("duration");
    DisableTimeout = jsonObject.ToInt("disable_timeout");
    PurchaseTimeout = jsonObject.ToInt("purchase_timeout");
    AvaliableForNewUsers = jsonObject.ToBoolean("avaliable_for_new_users");
  }
}
