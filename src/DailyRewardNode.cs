/*
 * Shows a daily reward's label: the localized reward name, prefixed by the quantity when it is
 * above one, except for steps.
 */
using System;
using System.Collections.Generic;

public class DailyRewardNode : BaseRewardNode
{
    public override void RefreshNode(RewardNodeItem item)
    {
        base.RefreshNode(item);

        // Only these five types have names; any other RewardType throws KeyNotFoundException at
        // the lookup below.
        Dictionary<RewardType, LangElement> localizeDictionary = new Dictionary<RewardType, LangElement>();
        localizeDictionary.Add(RewardType.Coins, LangElement.Coins);
        localizeDictionary.Add(RewardType.Dolphin, LangElement.DolphinBonusName);
        localizeDictionary.Add(RewardType.Hoop, LangElement.HoopGift);
        localizeDictionary.Add(RewardType.Tornado, LangElement.TornadoBonusName);
        localizeDictionary.Add(RewardType.Steps, LangElement.EveryDayGiftWindowMoves);

        RewardType type = item.Type;
        int quantity = item.Quantity;
        // For example, 3 coins gives "3 " followed by the coins text, while 5 steps gives only the
        // steps text.
        _quantityMesh.Text = (quantity > 1 && type != RewardType.Steps ? quantity.ToString() + " " : string.Empty) + LangManager.GetText(localizeDictionary[type]);
        _quantityMesh.Commit();
    }
}
