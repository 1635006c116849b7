/// <summary>
/// What coins were spent on or got for; the analytics label and price follow from it.
/// </summary>
public enum TransactionReason
{
  Simple,
  Hoop,
  Dolphin,
  Tornado,
  Lives,
  Moves,
  Season,
  Action,
  OfferItems,
  MakeWord,
  UnlimitedMap,
  UnlimitedRetry,
  UnlimitedStore
}
