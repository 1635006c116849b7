/// <summary>
/// Holds the win-streak count and the flag that breaks the streak at the next level start, and
/// converts both to and from a JSON object under fixed keys.
/// </summary>
public class GameAchievementsData
{
    private const string WIN_IN_ROW_KEY = "win_in_row";
    private const string NEED_RESET_KEY = "need_reset";

    public int WinInRow;
    public bool NeedReset;

    public void ReadFromJson(JsonObject.JSON json)
    {
        WinInRow = json.ToInt(WIN_IN_ROW_KEY);
        NeedReset = json.ToBoolean(NEED_RESET_KEY);
    }

    public JsonObject.JSON ToJsonObject()
    {
        var jsonObject = new JsonObject.JSON();

        jsonObject.fields.Add(WIN_IN_ROW_KEY, WinInRow);
        jsonObject.fields.Add(NEED_RESET_KEY, NeedReset);

        return jsonObject;
    }
}
