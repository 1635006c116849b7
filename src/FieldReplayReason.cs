/// <summary>
/// Why a level is played again, for analytics.
/// </summary>
public enum FieldReplayReason
{
  FromMap,
  MovesEnd,
  TimeEnd
}
