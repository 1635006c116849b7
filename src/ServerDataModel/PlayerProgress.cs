using JsonObject;

namespace ServerDataModel
{
  /// <summary>
  /// The player's progress kept on the server: seasons with their levels, and unlocked_levels[i]
  /// telling whether season i + 1 is open.
  /// </summary>
  public class PlayerProgress
  {
    private const string SEASONS_KEY = "seasons";
    private const string UNLOCKED_LEVELS_KEY = "unlocked_levels";

    public Season[] seasons = new Season[0];
    public bool[] unlocked_levels = new bool[0];

    /// <summary>
    /// A null season in the reply stays null.
    /// </summary>
    public void ReadFromJsonObject(JSON json)
    {
      JSON[] seasonsJson = json.ToArray<JSON>(SEASONS_KEY);
      seasons = new Season[seasonsJson.Length];
      for (int i = 0; i < seasonsJson.Length; i++)
      {
        if (seasonsJson[i] != null)
        {
          seasons[i] = new Season();
          seasons[i].ReadFromJsonObject(seasonsJson[i]);
        }
      }
      unlocked_levels = json.ToArray<bool>(UNLOCKED_LEVELS_KEY);
    }
  }
}
