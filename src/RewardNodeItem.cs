/*
 * Serializable reward entry made of a type and a quantity. GetCoinReward wraps a coin amount as a
 * one-item list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RewardNodeItem
{
    public int Quantity;
    public RewardType Type;

	public static List<RewardNodeItem> GetCoinReward(int coin)
	{
		List<RewardNodeItem> itemsList = new List<RewardNodeItem>();

		RewardNodeItem coinsItem = new RewardNodeItem();
		coinsItem.Type = RewardType.Coins;
		coinsItem.Quantity = coin;
		itemsList.Add(coinsItem);

		return itemsList;
	}
}
