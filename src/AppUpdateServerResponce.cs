/// <summary>
/// Unwraps a server reply by parsing its "data" object into an AppUpdateInfo.
/// </summary>
public class AppUpdateServerResponce
{
    private const string DATA_KEY = "data";

    public AppUpdateInfo UpdateInfo;

    public AppUpdateServerResponce(JsonObject.JSON json)
    {
        UpdateInfo = new AppUpdateInfo(json.ToJSON(DATA_KEY));
    }
}
