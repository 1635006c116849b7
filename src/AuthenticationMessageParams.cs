/*
 * Holds the params of an authentication message and turns them into a JSON object whose keys match
 * the field names.
 */
using JsonObject;

/// <summary>
/// Params of an AuthenticationMessage. Strings start empty and arrays empty; SyncHelper grows
/// seasons and unlocked_levels, SocialWorker fills the rest.
/// </summary>
public class AuthenticationMessageParams
{
  public string type = string.Empty;
  public string ppid = string.Empty;
  public string first_name = string.Empty;
  public string last_name = string.Empty;
  public string[] friends = new string[0];
  public string auth_key = string.Empty;
  public string mobile_platform = string.Empty;
  public string last_daily = string.Empty;
  public string local_time = string.Empty;
  public string next_offer = string.Empty;
  public string language = string.Empty;
  public ServerDataModel.Season[] seasons = new ServerDataModel.Season[0];
  public bool[] unlocked_levels = new bool[0];

  public JSON ToJsonObject()
  {
    // Each season is converted by its own ToJsonObject; an empty seasons array gives an empty JSON
    // array.
    JSON[] seasonsJson = new JSON[seasons.Length];
    for (int i = 0; i < seasons.Length; i++)
    {
      seasonsJson[i] = seasons[i].ToJsonObject();
    }

    JSON json = new JSON();
    json.fields.Add("type", type);
    json.fields.Add("ppid", ppid);
    json.fields.Add("first_name", first_name);
    json.fields.Add("last_name", last_name);
    // Unlike seasons, friends and unlocked_levels are added as plain arrays, with no per-element
    // conversion.
    json.fields.Add("friends", friends);
    json.fields.Add("auth_key", auth_key);
    json.fields.Add("mobile_platform", mobile_platform);
    json.fields.Add("last_daily", last_daily);
    json.fields.Add("local_time", local_time);
    json.fields.Add("next_offer", next_offer);
    json.fields.Add("language", language);
    json.fields.Add("seasons", seasonsJson);
    // Thirteen keys are always written, with empty strings or empty arrays for anything not
    // filled.
    json.fields.Add("unlocked_levels", unlocked_levels);
    return json;
  }
}
