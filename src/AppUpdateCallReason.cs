/// <summary>
/// Why the update flow opened the store. Stored as its integer value, so the order must stay.
/// </summary>
public enum AppUpdateCallReason
{
  None = 0,
  FromMenuButton = 1,
  FromSwitchToMap = 2,
  FromUnpauseApp = 3
}
