/// <summary>
/// The shop's item types. Cast to and from PurchaseType, so both keep the same names and values.
/// </summary>
public enum ShopTypes
{
  CoinsPackage1 = 0,
  CoinsPackage2 = 1,
  CoinsPackage3 = 2,
  CoinsPackage4 = 3,
  ActionFirst = 4,
  ActionSecond = 5,
  ActionVip = 6,
  Action39 = 7,
  CoinsPackage5 = 8,
  CoinsPackage6 = 9,
  CoinsPackage7 = 10,
  CoinsPackage8 = 11,
  Action3 = 12,
  Action4 = 13,
  ActionVip2 = 14,
  Unlimited = 15,
  Coins = 16,
  CristmasSale = 17,
  CristmasSaleBonus = 18,
  PatricOffer = 19,
  PatricOfferShared = 20,
  CoinsPackage9 = 21,
  PaperBoat2016 = 22,
  Whale2016 = 23,
  Summer2016 = 24,
  Summer2016Shared = 25,
  Autumn2016 = 26,
  Autumn2016Shared = 27
}
