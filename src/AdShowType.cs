/// <summary>
/// What a rewarded video pays: coins, or a reward the caller gives itself.
/// </summary>
public enum AdShowType
{
  Coin,
  DefaultCoinsReward,
  CustomReward
}
