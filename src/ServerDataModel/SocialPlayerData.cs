using JsonObject;

namespace ServerDataModel
{
  /// <summary>
  /// The server's reply to authentication and sync: the player's saved progress and the last
  /// levels of the player's friends. Missing parts read as empty.
  /// </summary>
  public class SocialPlayerData : BaseResponce
  {
    private const string DATA_KEY = "data";

    public SyncReplyData data = new SyncReplyData();

    protected override void ReadFromJsonObject(JSON json)
    {
      base.ReadFromJsonObject(json);
      data = new SyncReplyData();
      if (json.fields.ContainsKey(DATA_KEY))
      {
        data.ReadFromJsonObject(json.ToJSON(DATA_KEY));
      }
    }
  }
}
