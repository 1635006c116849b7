/// <summary>
/// Outcome of asking the time server for the current time.
/// </summary>
public enum RemoteTimeCheckResult
{
  Success,
  Failed,
  Timeout,
  InternetDisabled
}
