/// <summary>
/// Stores two boolean flags, WasLoginedBefore and FirstAuthShowed, and reads and writes them in a
/// JSON object under the string keys declared at the end of the class.
/// </summary>
public class GameCenterData
{
    public bool WasLoginedBefore;
    public bool FirstAuthShowed;

   
    public void ReadFromJson(JsonObject.JSON jsonObject)
    {
        WasLoginedBefore = jsonObject.ToBoolean(WAS_LOGINED_BEFORE_KEY);
          FirstAuthShowed = jsonObject.ToBoolean(FIRST_AUTH_SHOWED);
    }


    public JsonObject.JSON ToJsonObject()
    {
        var jsonObject = new JsonObject.JSON();

        jsonObject.fields.Add(WAS_LOGINED_BEFORE_KEY, WasLoginedBefore);
        jsonObject.fields.Add(FIRST_AUTH_SHOWED,FirstAuthShowed);
        return jsonObject;
    }

    private const string WAS_LOGINED_BEFORE_KEY = "was_logined_before";
     private const string FIRST_AUTH_SHOWED = "first_auth_showed";
}
