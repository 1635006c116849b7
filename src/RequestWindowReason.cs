/// <summary>
/// What the request window asks friends for.
/// </summary>
public enum RequestWindowReason
{
  Lives,
  Moves,
  Time
}
