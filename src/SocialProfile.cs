using JsonObject;

/// <summary>
/// A person on a social network: the player (IsPlayer) or a friend. Sex is 0 unknown, 1 female,
/// 2 male. LanmezaCanInvite is cleared for a day after an invite through Lanmeza.
/// </summary>
public class SocialProfile
{
  public string Uid;
  public string Name;
  public string FirstName;
  public string LastName;
  public string PictureUrl;
  public SocialNetworkType NetworkType;
  public bool IsPlayer;
  public bool LanmezaCanInvite = true;
  public string City;
  public string Country;
  public int Age;
  public int Sex;

  /// <summary>
  /// The network type is not written: the saved data as a whole belongs to one network.
  /// </summary>
  public JSON ToJson()
  {
    JSON json = new JSON();
    json["uid"] = Uid;
    json["name"] = Name;
    json["first_name"] = FirstName;
    json["last_name"] = LastName;
    json["picture"] = PictureUrl;
    json["player"] = IsPlayer;
    json["can_invite"] = LanmezaCanInvite;
    json["city"] = City;
    json["country"] = Country;
    json["age"] = Age;
    json["sex"] = Sex;
    return json;
  }

  public void ReadFromJson(JSON json, SocialNetworkType type)
  {
    Uid = json.ToString("uid");
    Name = json.ToString("name");
    FirstName = json.ToString("first_name");
    LastName = json.ToString("last_name");
    PictureUrl = json.ToString("picture");
    IsPlayer = json.ToBoolean("player");
    LanmezaCanInvite = json.ToBoolean("can_invite");
    City = json.ToString("city");
    Country = json.ToString("country");
    Age = json.ToInt("age");
    Sex = json.ToInt("sex");
    NetworkType = type;
  }
}
