/*
 * Builds a map from reward type to amount out of coins, boosters, extra steps or a lose reason,
 * and hands it out as a dictionary or as a list of node items.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardData {

    private Dictionary<RewardType, int> _rewards;

    public RewardData(int coins = 0, Dictionary<BonusTypes, int> boosters = null, int additionalSteps = 0)
    {
        _rewards = new Dictionary<RewardType, int>();

        if (boosters != null)
        {
            foreach (KeyValuePair<BonusTypes, int> bst in boosters)
            {
                // Each booster's enum value plus one is cast to RewardType, so the booster with
                // underlying value 0 becomes RewardType 1. Boosters are added even with a zero
                // amount, and Dictionary.Add throws on any repeated key.
                _rewards.Add((RewardType)(bst.Key + 1), bst.Value);
            }
        }

        if (coins > 0)
        {
            _rewards.Add(RewardType.Coins, coins);
        }

        if (additionalSteps > 0)
        {
            _rewards.Add(RewardType.Steps, additionalSteps);
        }

    }

    public RewardData(RewardType type, int quantity)
    {
        _rewards = new Dictionary<RewardType, int>();
        _rewards.Add(type, quantity);
    }

    public RewardData(LooseReason type)
    {
        _rewards = new Dictionary<RewardType, int>();
        int quantity = 0;

        switch (type)
        {
            // Steps grants 5 and Time 15; any other reason is stored with amount 0. The reason's
            // underlying value is cast straight to RewardType.
            case LooseReason.Steps:
                quantity = 5;
                break;
            case LooseReason.Time:
                quantity = 15;
                break;
            
        }
        _rewards.Add((RewardType)type, quantity);

        
    }

    public List<RewardNodeItem> ToNodeItems()
    {
        List<RewardNodeItem> result = new List<RewardNodeItem>();
        foreach (KeyValuePair<RewardType, int> item in _rewards)
        {
            result.Add(new RewardNodeItem() {Type = item.Key, Quantity = item.Value});
        }
        return result;
    }

    public Dictionary<RewardType, int> GetRewards()
    {
        // Returns the internal dictionary itself, so changes made by the caller also change this
        // reward.
        return _rewards;
    }

}
