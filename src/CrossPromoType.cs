/// <summary>
/// The promoted game of a cross-promo window; each is used once.
/// </summary>
public enum CrossPromoType
{
  FunnyFarm,
  Goodies
}
