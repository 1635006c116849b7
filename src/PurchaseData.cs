/// <summary>
/// A finished store purchase, with the result of its payment check when it had one.
/// </summary>
public class PurchaseData
{
  public ShopTypes Type;
  public string Sku;
  public string Token;
  public string TransactionID;
  public bool Checked;
  public IPaymentCheckResult CheckResult;
  public long PriceInMicros;
}
