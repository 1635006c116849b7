/*
 * Builds seafriend ids from a season letter and a number taken from the level. For example, season
 * 2 and level 19 give "c2".
 */
using UnityEngine;
using System.Collections.Generic;

public class SeafriendType
{
	public static string GetSeafriendId(int season, int level)
	{
		int seafriendNumber = GetNumberByLevel(level);

		if(seafriendNumber >= 0)
		{
			string letter = GetLetterBySeason(season);
			return letter + seafriendNumber;
		}
		else
		{
			return string.Empty;
		}
	}


	static string GetLetterBySeason(int season)
	{
		// The table holds 26 single letters, then "aa" to "az", covering seasons 0 to 51: season
		// 27 gives "ab". Season 52 or higher falls back to "a".
		string seasonLetters = "abcdefghijklmnopqrstuvwxyz";
		char[] charArray = seasonLetters.ToCharArray();

		List<string> strArray = new List<string>();

		for(int i = 0; i < charArray.Length; i++)
		{
			strArray.Add(charArray[i].ToString());
		}

		//двойная буква
		for(int i = 0; i < charArray.Length; i++)
		{
			strArray.Add("a" + charArray[i]);
		}

		if(season < strArray.Count)
		{
			return strArray[season];
		}
		else
		{
			return "a";
		}
	}


	static int GetNumberByLevel(int level)
	{
		// Integer division: levels 0 to 8 give 0 and levels 9 to 18 give 1. Only levels of -11 or
		// lower give a negative number, which yields an empty id.
		return (level+1)/10;
	}
}
