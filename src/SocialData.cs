/*
 * Stores the signed-in social network identity and converts it to and from JSON, writing the
 * network types as integers.
 */
using JsonObject;
using UnityEngine;


public class SocialData {

	private const string KEY_TYPE = "Type";
	private const string KEY_USER_ID = "UserId";
	private const string KEY_ACCESS_TOKEN = "AccessToken";
	private const string KEY_PREV_TYPE = "PrevType";

	public SocialNetworkType Type;
	public string UserId;
	public string AccessToken;
    public SocialNetworkType PrevType;

	/// <summary>
	/// Must read the same keys that ToJsonString writes. Enum values are cast back from integers,
	/// so reordering SocialNetworkType changes what saved data means.
	/// </summary>
	public void ReadFromJson(JSON json)
	{
        Type = (SocialNetworkType)json.ToInt(KEY_TYPE);
		UserId = json.ToString (KEY_USER_ID);
		AccessToken = json.ToString (KEY_ACCESS_TOKEN);
		PrevType = (SocialNetworkType)json.ToInt (KEY_PREV_TYPE);
	}

	public string ToJsonString()
	{
		JSON jsonObject = new JSON ();
        jsonObject.fields.Add (KEY_TYPE, (int)Type);
        jsonObject.fields.Add (KEY_USER_ID, UserId);
        jsonObject.fields.Add (KEY_ACCESS_TOKEN, AccessToken);
        jsonObject.fields.Add (KEY_PREV_TYPE, (int)PrevType);
		return jsonObject.serialized;
	}
}
