using JsonObject;

/// <summary>
/// A friend with the level they have reached on the map (1-based, across seasons) or their score
/// on one level.
/// </summary>
public class FriendProgress
{
  public SocialProfile profile;
  public int Level;
  public int Score;

  public JSON ToJson()
  {
    JSON json = new JSON();
    json["profile"] = profile.ToJson();
    json["level"] = Level;
    json["score"] = Score;
    return json;
  }

  public void ReadFromJson(JSON json, SocialNetworkType type)
  {
    profile = new SocialProfile();
    profile.ReadFromJson(json.ToJSON("profile"), type);
    Level = json.ToInt("level");
    Score = json.ToInt("score");
  }
}
