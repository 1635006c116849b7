/*
 * Parses one update entry from JSON: id, platform and version strings, plus a nested "changes"
 * object turned into per-language messages by AppUpdateChangesInfo.
 */
using System;

public class AppUpdateInfo
{
    private const string ID_KEY = "_id";
    private const string PLATFORM_KEY = "platform";
    private const string VERSION_KEY = "version";
    private const string CHANGES_KEY = "changes";

    public string Id;
    public string Platform;
    public string Version;
    public AppUpdateChangesInfo Changes;

    public AppUpdateInfo(JsonObject.JSON json)
    {
        Id = json.ToString(ID_KEY);
        Platform = json.ToString(PLATFORM_KEY);
        Version = json.ToString(VERSION_KEY);
        Changes = new AppUpdateChangesInfo(json.ToJSON(CHANGES_KEY));
    }
}
