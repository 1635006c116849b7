/// <summary>
/// The place that led the player to the sign-in window, for analytics.
/// </summary>
public enum AuthWindowSource
{
  Start,
  StartWindowMiniTop,
  WinWindowMiniTop,
  WinWindowShare,
  MapInviteButton,
  FriendPanel,
  Quest,
  SpecialOffer,
  RequestLives,
  RequestMoves,
  RequestTime,
  Paywall,
  Settings,
  Viral
}
