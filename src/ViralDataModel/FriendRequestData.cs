/*
 * Stores one friend request as an id and a last-time string, and converts it to and from a JSON
 * object with the keys Id and LastTime.
 */
using JsonObject;


namespace ViralDataModel
{
	public class FriendRequestData 
	{
		/// <summary>
		/// Format for LastTime strings; this class only stores the text and does not parse it.
		/// </summary>
		public const string TIME_PATTERN = "yyyy.MM.dd HH:mm:ss";
		
		private const string ID_KEY = "Id";
		private const string LASTTIME_KEY = "LastTime";

		public string Id;
		public string LastTime;

		public void ReadFromJsonObject(JSON jsonObject)
		{
			Id = jsonObject.ToString(ID_KEY);
			LastTime = jsonObject.ToString(LASTTIME_KEY);
		}

		public string ToJsonString()
		{
			JSON obj = new JSON();

			obj.fields.Add(ID_KEY, Id);
			obj.fields.Add(LASTTIME_KEY, LastTime);

			return obj.serialized;
		}
	}
}
