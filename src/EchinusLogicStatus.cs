/// <summary>
/// State of the offer to buy more steps when a sea urchin bomb runs out.
/// </summary>
public enum EchinusLogicStatus
{
  WaitPurhcase,
  PurchaseSuccess,
  PurchaseFailed
}
