/// <summary>
/// Things a reward can give. Boosters sit at their BonusTypes value + 1; Steps and Time share
/// their values with LooseReason.
/// </summary>
public enum RewardType
{
  Coins = 0,
  Hoop = 1,
  Dolphin = 2,
  Tornado = 3,
  Steps = 4,
  Time = 5
}
