/*
 * Builds the coin price and booster rewards of a bonus package from fixed values in code,
 * returning a new instance on every call.
 */
using System.Collections.Generic;

public class BonusPackageData
{
    public BonusPackageType                     Type;
    public int                                  CoinsPrice;
    public Dictionary<BonusTypes, int>          Rewards;

    public BonusPackageData()
    {
        Rewards                                 = new Dictionary<BonusTypes, int>();
    }
}

public class BonusPackageDataHolder
{
    /// <summary>
    /// A type other than the three listed packages comes back with CoinsPrice 0 and no rewards.
    /// </summary>
    public static BonusPackageData GetDataForPackage(BonusPackageType type)
    {
        BonusPackageData data           = new BonusPackageData();
        data.Type                       = type;

        #region Package1 - Dolphin : Hoop         ==  5 : 5
        // Each package grants two boosters in equal counts; for example, Package1 costs 2100 coins
        // for 5 Dolphin and 5 Hoop.
        if (type == BonusPackageType.Package1)
        {
            data.CoinsPrice             = 2100;
            data.Rewards.Add(BonusTypes.Dolphin, 5);
            data.Rewards.Add(BonusTypes.Hoop, 5);
        }
        #endregion

        #region Package2 - Hoop : Tornado         ==  6 : 6        
        if (type == BonusPackageType.Package2)
        {
            data.CoinsPrice             = 2400;
            data.Rewards.Add(BonusTypes.Hoop, 6);
            data.Rewards.Add(BonusTypes.Tornado, 6);
        }
        #endregion

        #region Package3 - Tornado : Dolphin      ==  7 : 7  
        if (type == BonusPackageType.Package3)
        {
            data.CoinsPrice             = 2500;
            data.Rewards.Add(BonusTypes.Tornado, 7);
            data.Rewards.Add(BonusTypes.Dolphin, 7);
        }
        #endregion

        return data;
    }

}
