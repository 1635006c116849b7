/// <summary>
/// Booster packs sold for coins in the item store.
/// </summary>
public enum BonusPackageType
{
  Package1,
  Package2,
  Package3
}
