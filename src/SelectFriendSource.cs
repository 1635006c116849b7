/// <summary>
/// Where the friend picker was opened from, for analytics.
/// </summary>
public enum SelectFriendSource
{
  Unknown,
  MapButton,
  FriendPanel,
  StartLevelWindowBig,
  StartLevelWindowSmall,
  WinLevelWindowBig,
  WinLevelWindowSmall,
  Quest,
  Offer
}
