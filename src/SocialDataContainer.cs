using System;
using System.Collections.Generic;
using JsonObject;

/// <summary>
/// The saved social data of the logged-in player: profile, friends lists and friends' progress,
/// and friends' scores for every season and level. Lists and the score array are never null.
/// </summary>
public class SocialDataContainer
{
  public SocialProfile UserProfile;
  public List<FriendProgress> FriendsProgress = new List<FriendProgress>();
  public List<SocialProfile> AppFriends = new List<SocialProfile>();
  public List<SocialProfile> InvitableFriends = new List<SocialProfile>();
  public FriendsLevelScore[,] FriendsScores = new FriendsLevelScore[Constants.MAX_SEASON_COUNT, Constants.MAX_LEVEL_IN_SEASON];

  /// <summary>
  /// Empties the data in place, so holders of the score array see it cleared too.
  /// </summary>
  public void Clear()
  {
    UserProfile = null;
    FriendsProgress.Clear();
    AppFriends.Clear();
    InvitableFriends.Clear();
    Array.Clear(FriendsScores, 0, FriendsScores.Length);
  }

  /// <summary>
  /// Only the scores that are known are written, each with its season and level.
  /// </summary>
  public string ToJsonString()
  {
    JSON json = new JSON();
    if (UserProfile != null)
    {
      json["profile"] = UserProfile.ToJson();
    }
    json["progress"] = ToJsonArray(FriendsProgress);
    json["app_friends"] = AppFriends.ConvertAll(profile => profile.ToJson()).ToArray();
    json["invitable_friends"] = InvitableFriends.ConvertAll(profile => profile.ToJson()).ToArray();
    List<JSON> scores = new List<JSON>();
    foreach (FriendsLevelScore score in FriendsScores)
    {
      if (score != null)
      {
        JSON scoreJson = new JSON();
        scoreJson["season"] = score.Season;
        scoreJson["level"] = score.Level;
        scoreJson["friends"] = ToJsonArray(score.Friends);
        scores.Add(scoreJson);
      }
    }
    json["scores"] = scores.ToArray();
    return json.serialized;
  }

  /// <summary>
  /// The data belongs to the network given, which every read profile gets as its NetworkType.
  /// </summary>
  public void ReadFromJson(string text, SocialNetworkType type)
  {
    JSON json = new JSON(text);
    if (json.fields.ContainsKey("profile"))
    {
      UserProfile = new SocialProfile();
      UserProfile.ReadFromJson(json.ToJSON("profile"), type);
    }
    FriendsProgress = ReadProgress(json.ToArray<JSON>("progress"), type);
    AppFriends = ReadProfiles(json.ToArray<JSON>("app_friends"), type);
    InvitableFriends = ReadProfiles(json.ToArray<JSON>("invitable_friends"), type);
    foreach (JSON scoreJson in json.ToArray<JSON>("scores"))
    {
      FriendsLevelScore score = new FriendsLevelScore();
      score.Season = scoreJson.ToInt("season");
      score.Level = scoreJson.ToInt("level");
      score.Friends = ReadProgress(scoreJson.ToArray<JSON>("friends"), type);
      FriendsScores[score.Season, score.Level] = score;
    }
  }

  private static JSON[] ToJsonArray(List<FriendProgress> progress)
  {
    return progress.ConvertAll(friend => friend.ToJson()).ToArray();
  }

  private static List<FriendProgress> ReadProgress(JSON[] friendEntries, SocialNetworkType type)
  {
    List<FriendProgress> result = new List<FriendProgress>();
    foreach (JSON friendJson in friendEntries)
    {
      FriendProgress friend = new FriendProgress();
      friend.ReadFromJson(friendJson, type);
      result.Add(friend);
    }
    return result;
  }

  private static List<SocialProfile> ReadProfiles(JSON[] profileEntries, SocialNetworkType type)
  {
    List<SocialProfile> result = new List<SocialProfile>();
    foreach (JSON profileJson in profileEntries)
    {
      SocialProfile profile = new SocialProfile();
      profile.ReadFromJson(profileJson, type);
      result.Add(profile);
    }
    return result;
  }
}
