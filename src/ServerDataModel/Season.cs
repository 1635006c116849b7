using JsonObject;

namespace ServerDataModel
{
  /// <summary>
  /// One season's normal and bonus levels as the game server keeps them. Both arrays start
  /// empty and hold only the levels that were played; a null slot is a level without results.
  /// </summary>
  public class Season
  {
    private const string LEVELS_KEY = "levels";
    private const string BONUS_LEVELS_KEY = "bonus_levels";

    public Level[] levels;
    public Level[] bonus_levels;

    public Season()
    {
      levels = new Level[0];
      bonus_levels = new Level[0];
    }

    public JSON ToJsonObject()
    {
      JSON json = new JSON();
      json.fields.Add(LEVELS_KEY, ToJsonArray(levels));
      json.fields.Add(BONUS_LEVELS_KEY, ToJsonArray(bonus_levels));
      return json;
    }

    public void ReadFromJsonObject(JSON json)
    {
      levels = ReadLevels(json.ToArray<JSON>(LEVELS_KEY));
      bonus_levels = ReadLevels(json.ToArray<JSON>(BONUS_LEVELS_KEY));
    }

    /// <summary>
    /// A level without results is sent as one with every field -1.
    /// </summary>
    private static JSON[] ToJsonArray(Level[] source)
    {
      JSON[] result = new JSON[source.Length];
      for (int i = 0; i < source.Length; i++)
      {
        Level level = source[i] ?? new Level { score = -1, stars = -1, moves = -1, time = -1 };
        result[i] = level.ToJsonObject();
      }
      return result;
    }

    private static Level[] ReadLevels(JSON[] source)
    {
      Level[] result = new Level[source.Length];
      for (int i = 0; i < source.Length; i++)
      {
        if (source[i] != null)
        {
          result[i] = new Level();
          result[i].ReadFromJsonObject(source[i]);
        }
      }
      return result;
    }
  }
}
