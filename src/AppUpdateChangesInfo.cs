/*
 * Holds update change notes per language, read from a JSON object's "en" and "ru" string fields
 * into a dictionary keyed by LangType.
 */
using System.Collections.Generic;

public class AppUpdateChangesInfo
{
    private const string EN_KEY = "en";
    private const string RU_KEY = "ru";

    public Dictionary<LangType, string> Messages = new Dictionary<LangType, string>();

    public AppUpdateChangesInfo(JsonObject.JSON json)
    {
        Messages.Add(LangType.EN, json.ToString(EN_KEY));
        Messages.Add(LangType.RU, json.ToString(RU_KEY));
    }
}
