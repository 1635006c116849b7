/// <summary>
/// How a letter chip of the word offer is opened: for coins, free, or by signing in to a network.
/// </summary>
public enum MakeWord2016OfferChipType
{
  Default,
  Free,
  Fb,
  Ok,
  Vk
}
