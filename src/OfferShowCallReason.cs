/// <summary>
/// The moment at which the map asks whether an offer window may be shown.
/// </summary>
public enum OfferShowCallReason
{
  StartOrUnpause,
  AfterGame,
  AfterPaywall,
  FromMap,
  Defeat
}
