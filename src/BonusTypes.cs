/// <summary>
/// Boosters. The value is the index in an offer's boosters array, and RewardType is this value
/// plus one.
/// </summary>
public enum BonusTypes
{
  Hoop = 0,
  Dolphin = 1,
  Tornado = 2
}
