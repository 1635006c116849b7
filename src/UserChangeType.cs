/// <summary>
/// How a new login relates to the account stored on the device.
/// </summary>
public enum UserChangeType
{
  FirstConnect,
  SameRefresh,
  SameLogout,
  Another
}
