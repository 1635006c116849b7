using JsonObject;

namespace ServerDataModel
{
  /// <summary>
  /// The game server's reply to a FriendsServerMessage: each friend's results on the level. A
  /// reply that is not JSON gives no friends.
  /// </summary>
  public class FriendProgressRoot : BaseResponce
  {
    public FriendData[] friendData = new FriendData[0];

    protected override void ReadFromJsonObject(JSON json)
    {
      base.ReadFromJsonObject(json);
      JSON[] friends = json.ToArray<JSON>("friendData");
      friendData = new FriendData[friends.Length];
      for (int i = 0; i < friends.Length; i++)
      {
        friendData[i] = new FriendData();
        friendData[i].ppid = friends[i].ToString("ppid");
        JSON data = friends[i].ToJSON("data");
        if (data != null)
        {
          friendData[i].data.ReadFromJsonObject(data);
        }
      }
    }
  }
}
