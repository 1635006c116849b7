/// <summary>
/// Why a level is about to be lost. The values equal RewardType's Steps and Time, because a free
/// reward for the reason is made by casting it.
/// </summary>
public enum LooseReason
{
  Steps = 4,
  Time = 5,
  MovesEnded = Steps,
  TimeEnded = Time
}
