/// <summary>
/// The moment at which the map asks whether an offer window may be shown. The map names map start
/// and unpause FromMap, and the return from a level Defeat: they are StartOrUnpause and AfterGame.
/// </summary>
public enum OfferShowCallReason
{
  StartOrUnpause,
  AfterGame,
  AfterPaywall,
  FromMap = StartOrUnpause,
  Defeat = AfterGame
}
