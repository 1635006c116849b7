/// <summary>
/// Where a cross-promo banner was shown from.
/// </summary>
public enum CrossPromoSource
{
  Lives,
  Paywall
}
