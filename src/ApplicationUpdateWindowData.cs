using System;

/// <summary>
/// Remembers when the update prompt was last shown.
/// </summary>
public class ApplicationUpdateWindowData
{
    private const string LAST_SHOW_TIME = "LastShowTime";

    public DateTime LastShowTime;

    public ApplicationUpdateWindowData(JsonObject.JSON json)
    {
        LastShowTime = DateTime.Parse(json.ToString(LAST_SHOW_TIME));
    }

    /// <summary>
    /// Starts 24 hours in the past so a check that waits at least a day treats the prompt as due on
    /// first launch.
    /// </summary>
    public ApplicationUpdateWindowData()
    {
        //Время устанавливается так, чтобы при первом запуске окно точно сработало
        LastShowTime = DateTime.Now - new TimeSpan(24, 0, 0); //timeSpan за 24 часа
    }

    public JsonObject.JSON ToJsonObject()
    {
        JsonObject.JSON json = new JsonObject.JSON();
        json.fields.Add(LAST_SHOW_TIME, LastShowTime);

        return json;
    }
}
