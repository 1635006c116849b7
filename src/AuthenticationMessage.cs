using JsonObject;

/// <summary>
/// Request to the game server: "authentication/start" or "player/sync", with the player's
/// identity and progress as params.
/// </summary>
public class AuthenticationMessage
{
  private const string METHOD_KEY = "method";
  private const string PARAMS_KEY = "params";

  public string method = string.Empty;
  public AuthenticationMessageParams @params = new AuthenticationMessageParams();

  public string ToJsonString()
  {
    JSON json = new JSON();
    json.fields.Add(METHOD_KEY, method);
    json.fields.Add(PARAMS_KEY, @params.ToJsonObject());
    return json.serialized;
  }
}
