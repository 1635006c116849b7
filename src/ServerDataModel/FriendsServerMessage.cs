using JsonObject;

namespace ServerDataModel
{
  /// <summary>
  /// Request to the game server for the scores of the player's friends on one level.
  /// </summary>
  public class FriendsServerMessage
  {
    public string method = "friends/scores";
    public FriendsServerMessageParams @params = new FriendsServerMessageParams();

    public string ToJsonString()
    {
      JSON json = new JSON();
      json.fields.Add("method", method);
      json.fields.Add("params", @params.ToJsonObject());
      return json.serialized;
    }
  }
}
