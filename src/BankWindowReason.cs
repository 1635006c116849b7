/// <summary>
/// Why the coin store was opened; picks its analytics.
/// </summary>
public enum BankWindowReason
{
  Simple,
  OpenStore,
  Attempts,
  Items,
  Moves,
  Season
}
