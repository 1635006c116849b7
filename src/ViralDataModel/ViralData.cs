/*
 * Holds the saved viral state and its JSON form. The constructor creates an empty request list and
 * a helper array with one slot per season, with the mermaid in slot 0. ToJsonString writes every
 * field. ReadFromJson reads the fields back into this instance and keeps constructor defaults in
 * any helper slots that a short saved array does not reach.
 */
using System;
using System.Collections.Generic;
using JsonObject;


namespace ViralDataModel
{
	public class ViralData
	{
		private const string QUEST_COMPLETED_KEY = "quest_completed";
		private const string FRIEND_REQUESTS_KEY = "friend_requests";
		private const string FRIEND_REQUEST_TIME_KEY = "request_time";
		private const string FRIEND_HELPER = "friend_helper";
		private const string APP_RATE_PRESSED = "app_rate_pressed";
		private const string APP_RATE_CLOSE_COUNTER = "app_rate_close_counter";

		public ViralData()
		{
			FriendsRequests = new List<FriendRequestData>();
			FriendHelperData = new string[Constants.MAX_SEASON_COUNT];
			FriendHelperData[0] = ViralController.MERMAID_HELPER;
		}

		public bool QuestCompleted;

		public List<FriendRequestData> FriendsRequests;
		public string FriendRequestTime;

		public string[] FriendHelperData;

		public bool IsAppRatePressed;
		public int AppRateCloseCounter;

		public string ToJsonString()
		{
			JSON obj = new JSON();

			obj.fields.Add(QUEST_COMPLETED_KEY, QuestCompleted);

			// Each request is serialized on its own and parsed back into a JSON node, so the list
			// is stored as nested objects.
			var list = new JSON[FriendsRequests.Count];
			for(int i = 0; i < list.Length; ++i)
			{
				list[i] = new JSON(FriendsRequests[i].ToJsonString());
			}

			obj.fields.Add(FRIEND_REQUESTS_KEY, list);
			obj.fields.Add(FRIEND_REQUEST_TIME_KEY, FriendRequestTime);
			obj.fields.Add(FRIEND_HELPER, FriendHelperData);
			obj.fields.Add(APP_RATE_PRESSED, IsAppRatePressed);
			obj.fields.Add(APP_RATE_CLOSE_COUNTER, AppRateCloseCounter);

			return obj.serialized;
		}

		public void ReadFromJson(string json)
		{
			JSON jsonObj = new JSON(json);

			QuestCompleted = jsonObj.ToBoolean(QUEST_COMPLETED_KEY);

			var data = jsonObj.ToArray<JSON>(FRIEND_REQUESTS_KEY);
			FriendsRequests = new List<FriendRequestData>();
			for(int i = 0; i < data.Length; ++i)
			{
				FriendRequestData request = new FriendRequestData();
				request.ReadFromJsonObject(data[i]);
				FriendsRequests.Add(request);
			}
			FriendRequestTime = jsonObj.ToString(FRIEND_REQUEST_TIME_KEY);

			// Data saved without a helper key keeps the helpers set by the constructor, including
			// the mermaid in slot 0.
			if (jsonObj.fields.ContainsKey(FRIEND_HELPER))
			{
				var helpers = jsonObj.ToArray<string>(FRIEND_HELPER);

				// A shorter saved array is copied over the start of the current one: with 3 saved
				// entries, slots 0 to 2 are replaced and later slots keep their values. An array
				// at least as long as the season count replaces the current array whole.
				if (helpers.Length < Constants.MAX_SEASON_COUNT)
				{
					Array.Copy(helpers, FriendHelperData, helpers.Length);
				}
				else
				{
					FriendHelperData = helpers;
				}
			}

			IsAppRatePressed = jsonObj.ToBoolean(APP_RATE_PRESSED);
			AppRateCloseCounter = jsonObj.ToInt(APP_RATE_CLOSE_COUNTER);
		}
	}
}
