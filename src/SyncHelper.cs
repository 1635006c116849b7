/*
 * Moves level progress between the local UserData and the server data models in both directions.
 * PrepareMessage copies each level that has a result into an AuthenticationMessageParams, growing
 * its season and level arrays on demand and listing opened seasons in unlocked_levels.
 * ChangeUserProgress goes the other way: it merges a downloaded SocialPlayerData into the local
 * levels, taking a remote value only when it is larger, and then opens seasons. A true at
 * unlocked_levels index k is read back as seasons 0 to k+1 being open, which matches
 * PrepareMessage appending one true for each opened season after season 0.
 */
using UnityEngine;

public class SyncHelper
{
	public SyncHelper()
	{
		
	}

	/// <summary>
	/// Expects serverParams.seasons, unlocked_levels and each season's level arrays to be non-null,
	/// possibly empty. It adds to what serverParams already holds: unlocked_levels is extended, not
	/// reset. Season and level indices in the message equal the local ones.
	/// </summary>
	public void PrepareMessage(UserData userData, AuthenticationMessageParams serverParams)
	{
		for(int i = 0; i < userData.Seasons.Length; i++)
		{//seasons
			for(int j = 0; j < userData.Seasons[i].Levels.Length; j++)
			{//normal levels
				AddLevel(userData.Seasons[i].Levels[j], serverParams, i, j, false);
			}
			for(int j = 0; j < userData.Seasons[i].BonusLevels.Length; j++)
			{//bonus levels
				AddLevel(userData.Seasons[i].BonusLevels[j], serverParams, i, j, true);
			}
			// Season 0 is skipped, e.g. with seasons 0, 1 and 2 opened, two entries are appended.
			if(userData.Seasons[i].IsOpened && i > 0)
				serverParams.unlocked_levels = AppendToUlocked(serverParams.unlocked_levels, userData.Seasons[i].IsOpened);
		}
	}

	private bool[] AppendToUlocked(bool[] source, bool value)
	{
		bool[] ret = new bool[source.Length + 1];
		System.Array.Copy(source, ret, source.Length);
		ret[source.Length] = value;
		return ret;
	}

	/// <summary>
	/// Nothing is written for a level with no positive value, which keeps untouched levels out of
	/// the message.
	/// </summary>
	private void AddLevel(PlayerData.Level level, AuthenticationMessageParams serverParams, int i, int j, bool bonus = false)
	{
		if(IsLocalLevelNotEmpty(level))
		{//non-empty local level
			// Grows one season at a time until index i exists, so earlier missing seasons get an entry.
			while(serverParams.seasons.Length - 1 < i)
			{//increase amount of seasons in server
				serverParams.seasons = AppendSeason(serverParams.seasons, new ServerDataModel.Season());
			}
			if(!bonus)
			{//write normal levels
				// Same growth: slots are added one at a time until level j exists.
				while(serverParams.seasons[i].levels.Length - 1 < j)
				{//increase amount of levels in server
					serverParams.seasons[i].levels = AppendLevel(serverParams.seasons[i].levels, new ServerDataModel.Level());
				}
				// Covers slots that were already null in the incoming arrays; slots added by the
				// loop above are not null.
				if(serverParams.seasons[i].levels[j] == null )
				{//create new level
					serverParams.seasons[i].levels[j] = new ServerDataModel.Level();
				}
				AddDataToServerMessage(level, serverParams.seasons[i].levels[j]);
			}
			else
			{//write bonus levels
				while(serverParams.seasons[i].bonus_levels.Length - 1 < j)
				{//increase amount of levels in server
					serverParams.seasons[i].bonus_levels = AppendLevel(serverParams.seasons[i].bonus_levels, new ServerDataModel.Level());
				}
				if(serverParams.seasons[i].bonus_levels[j] == null )
				{//create new level
					serverParams.seasons[i].bonus_levels[j] = new ServerDataModel.Level();
				}
				AddDataToServerMessage(level, serverParams.seasons[i].bonus_levels[j]);
			}
		}
	}

	/// <summary>
	/// Score is copied as is, while non-positive stars, moves and time are sent as -1, e.g. a level
	/// with score 500 and time 0 goes out with time -1.
	/// </summary>
	private void AddDataToServerMessage(PlayerData.Level localLevel, ServerDataModel.Level remoteLevel)
	{
		remoteLevel.score = localLevel.Score;
		if(localLevel.Stars > 0)
			remoteLevel.stars = localLevel.Stars;
		else
			remoteLevel.stars = -1;
		if(localLevel.Moves > 0)
			remoteLevel.moves = localLevel.Moves;
		else
			remoteLevel.moves = -1;
		if(localLevel.Time > 0)
			remoteLevel.time = localLevel.Time;
		else
			remoteLevel.time = -1;
	}

	/// <summary>
	/// A level counts as played when any of moves, stars, time or score is above 0; attempt counts
	/// are ignored.
	/// </summary>
	private bool IsLocalLevelNotEmpty(PlayerData.Level localLevel)
	{
		return localLevel.Moves > 0 || localLevel.Stars > 0 || localLevel.Time > 0 || localLevel.Score > 0;
	}

	/// <summary>
	/// Each call copies into a new array one element longer, so growing from 0 to n slots takes n
	/// copies.
	/// </summary>
	private ServerDataModel.Season[] AppendSeason(ServerDataModel.Season[] source, ServerDataModel.Season value)
	{
		ServerDataModel.Season[] ret = new ServerDataModel.Season[source.Length + 1];
		System.Array.Copy(source, ret, source.Length);
		ret[source.Length] = value;
		return ret;
	}

	private ServerDataModel.Level[] AppendLevel(ServerDataModel.Level[] source, ServerDataModel.Level value)
	{
		ServerDataModel.Level[] ret = new ServerDataModel.Level[source.Length + 1];
		System.Array.Copy(source, ret, source.Length);
		ret[source.Length] = value;
		return ret;
	}

	/// <summary>
	/// Merges rather than replaces: a local level value changes only when the remote value is
	/// larger, and seasons are only opened, never closed.
	/// </summary>
	public void ChangeUserProgress(UserData localData, ServerDataModel.SocialPlayerData remoteData)
	{

		int openedSeasonDeduce = 0; //Sometimes remote server has empty level data, so in UI Social scene there may be some problems with set button an their locks,
									//in this case we need this variable, and Mathf.Max(a ,b) function.
		for(int i = 0; i < localData.Seasons.Length; i++)
		{//seasons
			for(int j = 0; j < localData.Seasons[i].Levels.Length; j++)
			{//normal levels
				if(IsRemoteLevelExists(remoteData, i, j))
				{
					ChangeLocalLevel(localData.Seasons[i].Levels[j], remoteData.data.player.seasons[i].levels[j]);
					// Records the count up to and including the last season that holds remote
					// normal level data, e.g. data in season index 3 gives 4; bonus levels do not
					// count.
					openedSeasonDeduce = i + 1;
				}
			}
			for(int j = 0; j < localData.Seasons[i].BonusLevels.Length; j++)
			{//bonus levels
				if(IsRemoteBonusLevelExists(remoteData, i, j))
				{
					ChangeLocalLevel(localData.Seasons[i].BonusLevels[j], remoteData.data.player.seasons[i].bonus_levels[j]);
				}
			}

		}

		int openedSeasonCount = 0;
		for (int i = 0; i < remoteData.data.player.unlocked_levels.Length; i++) //Sometimes unlocked_levels remote data is empty
		{
			if(remoteData.data.player.unlocked_levels [i])
			{
				// The last true wins, e.g. a final true at index 1 gives 3, opening seasons 0 to
				// 2.
				openedSeasonCount = i + 2;
			}
		}
			
		int trueOpenedEasonCount = Mathf.Max(openedSeasonCount, openedSeasonDeduce);
		// Opens the first max(count, deduced) seasons, capped at the 48 local ones; e.g. values 3
		// and 4 open seasons 0 to 3.
		for (int i = 0; i < Mathf.Min(trueOpenedEasonCount, localData.Seasons.Length); i++) {
			localData.Seasons [i].IsOpened = true;
		}

	}

	/// <summary>
	/// The -1 placeholders written by AddDataToServerMessage never replace a local value of 0 or
	/// more. Remote stars above 3 are stored as 3.
	/// </summary>
	private void ChangeLocalLevel(PlayerData.Level localLevel, ServerDataModel.Level remoteLevel)
	{
		if(remoteLevel.score > localLevel.Score)
			localLevel.Score = remoteLevel.score;
		
		if(remoteLevel.moves > localLevel.Moves)
			localLevel.Moves = remoteLevel.moves;

		if(remoteLevel.stars > localLevel.Stars) 
		{
			if(remoteLevel.stars <= 3)
				localLevel.Stars = remoteLevel.stars;
			else
				localLevel.Stars = 3;
		} 

		if(remoteLevel.time > localLevel.Time)
			localLevel.Time = remoteLevel.time;
	}

	/// <summary>
	/// Follows the path from the root down to the slot and returns true only if each step exists,
	/// so seasons the server lacks and levels past the end of its shorter arrays are skipped.
	/// </summary>
	private bool IsRemoteLevelExists(ServerDataModel.SocialPlayerData playerData, int i, int j)
	{
		if(playerData != null)
		if(playerData.data != null)
		if(playerData.data.player != null)
		if(playerData.data.player.seasons != null)
		if(playerData.data.player.seasons.Length > i)
		if(playerData.data.player.seasons[i] != null)
		if(playerData.data.player.seasons[i].levels.Length > j)
		if(playerData.data.player.seasons[i].levels[j] != null)
			return true;
		return false;
	}

	/// <summary>
	/// Same walk as IsRemoteLevelExists, but on bonus_levels.
	/// </summary>
	private bool IsRemoteBonusLevelExists(ServerDataModel.SocialPlayerData playerData, int i, int j)
	{
		if(playerData != null)
		if(playerData.data != null)
		if(playerData.data.player != null)
		if(playerData.data.player.seasons != null)
		if(playerData.data.player.seasons.Length > i)
		if(playerData.data.player.seasons[i] != null)
		if(playerData.data.player.seasons[i].bonus_levels.Length > j)
		if(playerData.data.player.seasons[i].bonus_levels[j] != null)
			return true;
		return false;
	}
}
