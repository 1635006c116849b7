/// <summary>
/// What the map's special season button leads to: the season's map, its complete window or its
/// reward.
/// </summary>
public enum SpecialSeasonButtonMode
{
  FullAvaliable,
  CompleteAvaliable,
  RewardAvaliable
}
