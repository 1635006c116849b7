using JsonObject;

namespace ServerDataModel
{
  /// <summary>
  /// The level whose friends' scores a FriendsServerMessage asks for.
  /// </summary>
  public class FriendsServerMessageParams
  {
    public int season;
    public int level;

    public JSON ToJsonObject()
    {
      JSON json = new JSON();
      json.fields.Add("season", season);
      json.fields.Add("level", level);
      return json;
    }
  }
}
