/*
 * Groups the combos found on the game field by shape into nine lists of CombinationInfo, each
 * holding an optional center item and a list of member items. Callers fill the lists; the
 * container then answers whether any combo exists and how many there are, flattens some categories
 * into one coordinate list, and prints a debug dump. Every list is created in the constructor, so
 * none is null on a new container and all counts start at zero.
 */
using System.Collections.Generic;


/// <summary> Contains all combo information about game field. </summary>
public class ComboInfoContainer
{
	/// <summary> List of simple combos, composed of 4 and 5 matches.</summary>
	public List<CombinationInfo> Simple;
	/// <summary> List of cross combos.</summary>
	public List<CombinationInfo> Crosses;

	public List<CombinationInfo> SixStarsHorizontal;

	public List<CombinationInfo> SixStarsVertical;

	public List<CombinationInfo> EightStars;

	/// <summary> List of long combos with width more than 5.</summary>
	public List<CombinationInfo> LongHorizontal;
	/// <summary> List of long combos with height more than 5.</summary>
	public List<CombinationInfo> LongVertical;

	/// <summary> List of places where super long combos have been found.</summary>
	public List<CombinationInfo> SuperLong;
	/// <summary> List of same color combos.</summary>
	public List<CombinationInfo> SameColor;

	public ComboInfoContainer()
	{
		Simple = new List<CombinationInfo>();
		Crosses = new List<CombinationInfo>();
		LongHorizontal = new List<CombinationInfo>();
		LongVertical = new List<CombinationInfo>();
		SuperLong = new List<CombinationInfo>();
		SameColor = new List<CombinationInfo>();
		SixStarsHorizontal = new List<CombinationInfo>();
		SixStarsVertical = new List<CombinationInfo>();
		EightStars = new List<CombinationInfo>();

	}

	/// <summary> Outputs what is in ComboInfoContainer to string.</summary>
	public override string ToString()
	{
		// Builds the text by string concatenation, category by category; an empty container
		// returns an empty string. Each category gets a header line, then for each combo a center
		// line and an items line whose coordinates are joined with no separator.
		string res = string.Empty;

		if (Simple.Count > 0)
		{
			res += "simple: \n";
			foreach (var comb in Simple)
			{
				if (comb.Center != null)
				{
					res += "center: " + comb.Center.Coords + "\n";
				}
				if (comb.Items.Count > 0)
				{
					res += "items: ";
					foreach (var item in comb.Items)
					{
						res += item.Coords;
					}
					res += "\n";
				}
			}
		}

		if (Crosses.Count > 0)
		{
			res += "crosses: \n";
			foreach (var comb in Crosses)
			{
				if (comb.Center != null)
				{
					res += "center: " + comb.Center.Coords + "\n";
				}
				if (comb.Items.Count > 0)
				{
					res += "items: ";
					foreach (var item in comb.Items)
					{
						res += item.Coords;
					}
					res += "\n";
				}
			}

		}

		if (LongHorizontal.Count > 0)
		{
			res += "LongH: \n";
			foreach (var comb in LongHorizontal)
			{
				if (comb.Center != null)
				{
					res += "center: " + comb.Center.Coords + "\n";
				}
				if (comb.Items.Count > 0)
				{
					res += "items: ";
					foreach (var item in comb.Items)
					{
						res += item.Coords;
					}
					res += "\n";
				}
			}
		}

		if (LongVertical.Count > 0)
		{
			res += "LongV: \n";
			foreach (var comb in LongVertical)
			{
				if (comb.Center != null)
				{
					res += "center: " + comb.Center.Coords + "\n";
				}
				if (comb.Items.Count > 0)
				{
					res += "items: ";
					foreach (var item in comb.Items)
					{
						res += item.Coords;
					}
					res += "\n";
				}
			}
		}

		if (SuperLong.Count > 0)
		{
			res += "SuperLong: \n";
			foreach (var comb in SuperLong)
			{
				if (comb.Items != null)
				{
					res += "center: " + comb.Center.Coords + "\n";
				}
				if (comb.Items.Count > 0)
				{
					res += "items: ";
					foreach (var item in comb.Items)
					{
						res += item.Coords;
					}
					res += "\n";
				}
			}
		}

		if (SameColor.Count > 0)
		{
			res += "SameColor: \n";
			foreach (var comb in SameColor)
			{
				if (comb.Items != null)
				{
					res += "center: " + comb.Center.Coords + "\n";
				}
				if (comb.Items.Count > 0)
				{
					res += "items: ";
					foreach (var item in comb.Items)
					{
						res += item.Coords;
					}
					res += "\n";
				}
			}
		}

		return res;
	}

	/// <summary>
	/// Presence of combinations.
	/// </summary>
	/// <returns><c>true</c>, if combos was found, <c>false</c> otherwise.</returns>
	public bool IsHasCombos()
	{
		// Sums all nine list counts, so it equals NoBootsLength() > 0.
		return Simple.Count + Crosses.Count + LongHorizontal.Count + LongVertical.Count
			+ SuperLong.Count + SameColor.Count + SixStarsHorizontal.Count + SixStarsVertical.Count +
				EightStars.Count  > 0;
	}

	/// <summary>
	/// Total number of combos across all nine lists. A combo counts once however many items it
	/// holds, so one cross and two simple combos give 3.
	/// </summary>
	public int NoBootsLength()
	{
		return Simple.Count + Crosses.Count + LongHorizontal.Count + LongVertical.Count
			+ SuperLong.Count + SameColor.Count + SixStarsHorizontal.Count + SixStarsVertical.Count +
			EightStars.Count ;
	}

	/// <summary>
	/// Collects coordinates from Simple, Crosses and SuperLong, each combo's items followed by its
	/// center. Coordinates are not de-duplicated, so a cell shared by two combos appears twice.
	/// When CrossAndLongList is passed, it is cleared first and then receives only the Crosses and
	/// SuperLong coordinates, giving the caller a second, smaller list from the same pass.
	/// </summary>
	public List<ItemCoords> GetAllItemsInComboCoords(List<ItemCoords> CrossAndLongList = null)
	{
		List<ItemCoords> result = new List<ItemCoords>();
		
		if (CrossAndLongList != null)
		{
			CrossAndLongList.Clear();
		}


		foreach (var simple in Simple)
		{
			foreach (var item in simple.Items)
			{
				result.Add(item.Coords);
			}
			// The center is added after the items, so each Simple combo contributes Items.Count +
			// 1 coordinates; three items plus a center give four entries.
			result.Add(simple.Center.Coords);
		}
		
		foreach (var simple in Crosses)
		{
			foreach (var item in simple.Items)
			{
				if (CrossAndLongList != null)
				{
					CrossAndLongList.Add(item.Coords);
				}
				result.Add(item.Coords);
			}
			result.Add(simple.Center.Coords);
			if (CrossAndLongList != null)
			{
				CrossAndLongList.Add(simple.Center.Coords);
			}
		}
		
		foreach (var simple in SuperLong)
		{
			foreach (var item in simple.Items)
			{
				result.Add(item.Coords);
				if (CrossAndLongList != null)
				{
					CrossAndLongList.Add(item.Coords);
				}
			}
			result.Add(simple.Center.Coords);
			if (CrossAndLongList != null)
			{
				CrossAndLongList.Add(simple.Center.Coords);
			}
		}

		return result;
	}
}

/// <summary> Contains information about single combo.</summary>
public class CombinationInfo
{
	/// <summary>
	/// Center starts null until set; Items starts as an empty list from the constructor.
	/// </summary>
	public BaseItem Center;
	public List<BaseItem> Items;

	public CombinationInfo()
	{
		Items = new List<BaseItem>();
	}
}
