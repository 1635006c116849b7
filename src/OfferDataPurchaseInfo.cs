/// <summary>
/// One purchasable package of an offer: its item id, its coin amounts and its booster counts
/// indexed by bonus type. The three-slot array from the constructor is replaced by whatever
/// ReadFromJson reads.
/// </summary>
public class OfferDataPurchaseInfo
{
    public string ItemId;
    public int Coins;
    public int[] Boosters;

    public int OldCoins;

    public OfferDataPurchaseInfo()
    {
        Boosters = new int[3];
    }

    public void ReadFromJson(JsonObject.JSON jsonObject)
    {
        ItemId = jsonObject.ToString("item_id");
        Coins = jsonObject.ToInt("coins");
        Boosters = jsonObject.ToArray<int>("boosters");

        OldCoins = jsonObject.ToInt("old_coins");
    }
}
