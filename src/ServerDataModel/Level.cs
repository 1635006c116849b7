using JsonObject;

namespace ServerDataModel
{
  /// <summary>
  /// One level's results as the game server keeps them. -1 in a sent field means no result.
  /// </summary>
  public class Level
  {
    private const string SCORE_KEY = "score";
    private const string STARS_KEY = "stars";
    private const string MOVES_KEY = "moves";
    private const string TIME_KEY = "time";

    public int score;
    public int stars;
    public int moves;
    public int time;

    public JSON ToJsonObject()
    {
      JSON json = new JSON();
      json.fields.Add(SCORE_KEY, score);
      json.fields.Add(STARS_KEY, stars);
      json.fields.Add(MOVES_KEY, moves);
      json.fields.Add(TIME_KEY, time);
      return json;
    }

    public void ReadFromJsonObject(JSON json)
    {
      score = json.ToInt(SCORE_KEY);
      stars = json.ToInt(STARS_KEY);
      moves = json.ToInt(MOVES_KEY);
      time = json.ToInt(TIME_KEY);
    }
  }
}
