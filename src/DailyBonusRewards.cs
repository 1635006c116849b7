/*
 * Maps a zero-based daily bonus day to a fixed reward type and amount.
 */
using UnityEngine;

public class DailyBonusRewards
{
	public static RewardData GetRewardAtDay(int day)
	{
		// Covers days 0 through 13. Coin days pay 10 to 100, day 2 gives 5 steps, and days 3, 6
		// and 10 give one Tornado, Hoop and Dolphin respectively.
		switch (day)
		{
			case 0:
			{
				return new RewardData(RewardType.Coins, 10);
			}
			case 1:
			{
				return new RewardData(RewardType.Coins, 20);
			}
			case 2:
			{
				return new RewardData(RewardType.Steps, 5);
			}
			case 3:
			{
				return new RewardData(RewardType.Tornado, 1);
			}
			case 4:
			{
				return new RewardData(RewardType.Coins, 30);
			}
			case 5:
			{
				return new RewardData(RewardType.Coins, 10);
			}
			case 6:
			{
				return new RewardData(RewardType.Hoop, 1);
			}
			case 7:
			{
				return new RewardData(RewardType.Coins, 10);
			}
			case 8:
			{
				return new RewardData(RewardType.Coins, 30);
			}
			case 9:
			{
				return new RewardData(RewardType.Coins, 10);
			}
			case 10:
			{
				return new RewardData(RewardType.Dolphin, 1);
			}
			case 11:
			{
				return new RewardData(RewardType.Coins, 100);
			}
			case 12:
			{
				return new RewardData(RewardType.Coins, 10);
			}
			case 13:
			{
				return new RewardData(RewardType.Coins, 20);
			}
		}

		// Any other day, including negative ones, logs an error and falls back to 10 coins, the
		// same as the day 0 reward.
		Debug.LogError("cannot find reward for day: " + day);
		return new RewardData(RewardType.Coins, 10);
	}
}
