using JsonObject;

/// <summary>
/// A stored login: the access token and the user id, kept as JSON under their own names.
/// </summary>
public class BaseAuthData
{
  private const string ACCESS_TOKEN_KEY = "access_token";
  private const string USER_ID_KEY = "user_id";

  public string access_token;
  public string user_id;

  public JSON GetJson()
  {
    JSON json = new JSON();
    json[ACCESS_TOKEN_KEY] = access_token;
    json[USER_ID_KEY] = user_id;
    return json;
  }

  public void ReadFromJson(JSON json)
  {
    access_token = json.ToString(ACCESS_TOKEN_KEY);
    user_id = json.ToString(USER_ID_KEY);
  }
}
