/*
 * Reads the data part of a sync reply: the player's saved progress, and for each friend the ppid,
 * season and level of their last played level.
 */
using JsonObject;

namespace ServerDataModel
{
  /// <summary>
  /// The data part of a sync reply.
  /// </summary>
  public class SyncReplyData
  {
    private const string PLAYER_KEY = "player";
    private const string FRIENDS_LAST_LEVELS_KEY = "friends_last_levels";
    private const string PPID_KEY = "ppid";
    private const string SEASON_KEY = "season";
    private const string LEVEL_KEY = "level";

    public PlayerProgress player = new PlayerProgress();
    public FriendsLastLevel[] friends_last_levels = new FriendsLastLevel[0];

    public void ReadFromJsonObject(JSON json)
    {
      if (json.fields.ContainsKey(PLAYER_KEY))
      {
        // Reads into the existing PlayerProgress object, so when the reply has no "player" key the
        // earlier progress stays as it was.
        player.ReadFromJsonObject(json.ToJSON(PLAYER_KEY));
      }

      JSON[] friends = json.ToArray<JSON>(FRIENDS_LAST_LEVELS_KEY);
      // Rebuilt on every read with one slot per friend entry, so friends from an earlier reply do
      // not linger.
      friends_last_levels = new FriendsLastLevel[friends.Length];
      for (int i = 0; i < friends.Length; i++)
      {
        friends_last_levels[i] = new FriendsLastLevel();
        friends_last_levels[i].ppid = friends[i].ToString(PPID_KEY);
        friends_last_levels[i].season = friends[i].ToInt(SEASON_KEY);
        friends_last_levels[i].level = friends[i].ToInt(LEVEL_KEY);
      }
    }
  }
}
