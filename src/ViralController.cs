/*
 * Holds the saved viral feature state as one static ViralData loaded by Init, which must run
 * before any other member reads it. Each setter changes the data and writes it back through
 * PlayerPrefsSaver at once. The state covers the friends quest, per-season friend helpers with the
 * mermaid in slot 0, and how often the app rate prompt may still be shown.
 */
using System.Collections.Generic;
using ViralDataModel;

public class ViralController 
{
	public const string MERMAID_HELPER = "mermaid";
	
	//Не более 3х
	public const int APP_RATE_CLOSE_MAX = 3;

	public const int QUEST_OPENED_LEVEL = 9;
	
	private static ViralData _data;
	
	public static void Init()
	{
		_data = PlayerPrefsSaver.ReadViralData();
	}

	public static void RefreshDataAfterUnpause()
	{
	}
	#region Quests

	/// <summary>
	/// The friends flag lives only in memory and is not written with the rest of the data.
	/// </summary>
	private static bool _questFriends = false;

	public static void Report3FriendsInGame()
	{
		_questFriends = true;
	}
	
	public static void ReportClearFriends()
	{
		_questFriends = false;
	}

	public static void ReportQuestRewardToken()
	{
		_data.QuestCompleted = true;
		PlayerPrefsSaver.WriteViralData(_data);
	}

	public static ViralQuestData CheckViralQuest()
	{
		SocialWorker worker = AppController.GetInstance().SocialWorker;

		// Levels is true once GetScoreForLevel(0, QUEST_OPENED_LEVEL) returns a positive score.
		ViralQuestData data = new ViralQuestData
		{
			Friends = _questFriends,
			SocialNet = worker.WasLoginedBefore(),
			Levels = (UserDataHolder.GetScoreForLevel(0, QUEST_OPENED_LEVEL) > 0),
			AlreadyCompleted = _data.QuestCompleted
		};

		return data;
	}
	#endregion

	#region Friend helpers
	public static string GetFirendHelper(int season)
	{
		// Seasons at or past the array length get an empty id instead of an index error.
		if (season < _data.FriendHelperData.Length)
		{
			return _data.FriendHelperData[season];
		}

		return string.Empty;
	}

	public static void SetFriendHelper(int season, string id)
	{
		// Out-of-range seasons leave the helpers unchanged, but the data is still written.
		if (season < _data.FriendHelperData.Length)
		{
			_data.FriendHelperData[season] = id;
		}

		PlayerPrefsSaver.WriteViralData(_data);
	}

	public static void SelectHelperFriends(List<SocialProfile> friendsList)
	{
		foreach(SocialProfile profile in friendsList)
		{
			bool isAlreadySelected = false;
			// Starts at 1 so that slot 0, the mermaid, is never matched or replaced.
			for(int i = 1; i < _data.FriendHelperData.Length; ++i)
			{
				if (_data.FriendHelperData[i] == profile.Uid)
				{
					isAlreadySelected = true;
					break;
				}
			}

			// A new friend takes the first empty slot; once every slot is full, the remaining
			// friends are left out.
			if (!isAlreadySelected)
			{
				for(int i = 1; i < _data.FriendHelperData.Length; ++i)
				{
					if (string.IsNullOrEmpty(_data.FriendHelperData[i]))
					{
						_data.FriendHelperData[i] = profile.Uid;
						break;
					}
				}
			}
		}

		PlayerPrefsSaver.WriteViralData(_data);
	}

	public static void ClearFriendHelper()
	{
		// The new array gets the mermaid in slot 0, as the constructor does.
		_data.FriendHelperData = new string[Constants.MAX_SEASON_COUNT];
		_data.FriendHelperData[0] = MERMAID_HELPER;
		PlayerPrefsSaver.WriteViralData(_data);
	}

	#endregion

	#region AppRate

	public static bool AppRateAvaliable()
	{
		// Available until rate is pressed or the close count reaches 3: after two closes the
		// counter is 2 and the prompt still shows, after a third it does not.
		return !_data.IsAppRatePressed && (_data.AppRateCloseCounter < APP_RATE_CLOSE_MAX);
	}

	public static void ReportAppRatePressed()
	{
		_data.IsAppRatePressed = true;
		PlayerPrefsSaver.WriteViralData(_data);
	}

	public static void ReportAppRateClosePressed()
	{
		_data.AppRateCloseCounter += 1;
		PlayerPrefsSaver.WriteViralData(_data);
	}

	#endregion
}
