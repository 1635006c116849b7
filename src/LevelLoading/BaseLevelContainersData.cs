/*
 * Plain [Serializable] data classes describing a season: its regular and bonus levels, each with a
 * grid size, color weights, a grid of cell contents, score thresholds, rewards and goal counts.
 * The classes only hold values; the only logic is the row indexer and the goal counter in
 * LevelTargetItem.
 */
using System;
using UnityEngine;

#pragma warning disable 660,661
namespace LevelLoading
{
	[Serializable]
	public class Season
	{
		public SeasonLevel[] bonus_levels;
		public SeasonLevel[] levels;
	}

	[Serializable]
	public class SeasonLevel
	{
		public int cols;
		public Factor factor;
		public bool isBonusLevel;
		public LevelItemsRow[] items;
		public int level;
		public int need_points;
		public LevelTermContaner terms;
		public Rewards rewards;
		public int rows;
		public LevelTargetItem target_items;
	}

	[Serializable]
	public class Factor
	{
		public float blue;
		public float green;
		public float orange;
		public float purple;
		public float red;
		public float white;
		public float yellow;
		public int maxTurtles;
	}

	[Serializable]
	public class LevelItemsRow
	{
		public LevelItem[] items;

		/// <summary>
		/// Creates a row with count empty slots; each slot stays null until it is assigned through
		/// the indexer.
		/// </summary>
		public LevelItemsRow(int count)
		{
			items = new LevelItem[count];
		}

		/// <summary>
		/// Forwards straight to the items array, so an index outside 0..Length-1 throws
		/// IndexOutOfRangeException.
		/// </summary>
		public LevelItem this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public int Length
		{
			get
			{
				return items.Length;
			}
		}
	}

	[Serializable]
	public class LevelItem
	{
		public bool worm;
		public bool star;
		public string tile;
		public int bomb;
		public int stone;
		public int @lock;
		public int crate;
		public bool sand;
		public bool turtle;
		public bool coral;
		public int crab;
		public bool actinia;
		public bool electric_eel;
		public bool royal_eel;
		public bool seaweed;
		public bool seaweed_sheaf;
		public bool rocks;
		public EelHole eelHole;
		public OctopusData octopus;
		public bool hole;
	}

	[Serializable]
	public class Rewards
	{

	}

	[Serializable]
	public class LevelTargetItem
	{
		public int allcolor;
		public int red;
		public int green;
		public int blue;
		public int yellow;
		public int purple;
		public int orange;
		public int white;
		public int turtle;
		public int star;
		public int royal_eel;
		public int electric_eel;
		public int octopus;
		public int crab;
		public int seaweed;

		/// <summary>
		/// Counts how many goal kinds have a positive target, checking only allcolor, the seven
		/// colors and turtle; star, the eels, octopus, crab and seaweed never add to the result.
		/// Example: red = 10, turtle = 3, star = 5 gives 2.
		/// </summary>
		public int getCount()
		{
			int cnt = 0;
			if (allcolor > 0)
				cnt++;
			if (red > 0)
				cnt++;
			if (green > 0)
				cnt++;
			if (blue > 0)
				cnt++;
			if (yellow > 0)
				cnt++;
			if (purple > 0)
				cnt++;
			if (orange > 0)
				cnt++;
			if (white > 0)
				cnt++;
			if (turtle > 0)
				cnt++;

			return cnt;
		}
	}

	[Serializable]
	public class LevelTermContaner
	{
		public LevelTerm a;
		public LevelTerm b;
		public LevelTerm c;
	}

	[Serializable]
	public class LevelTerm
	{
		public int bronze;
		public int gold;
		public int moves;
		public int silver;
		public int time;
	}
}
