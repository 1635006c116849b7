/// <summary>
/// How an offer window was reached; analytics name the screen after it.
/// </summary>
public enum OfferWindowCallReason
{
  StartOrUnpause,
  AfterGame,
  MapButton
}
