using System.Collections.Generic;

/// <summary>
/// Made-up friends for trying windows without a social network.
/// </summary>
public static class TestProfilesGenerator
{
  /// <summary>
  /// Profiles "Friend 1" to "Friend count", with ids "test1" and so on and no picture; every
  /// second one cannot be invited.
  /// </summary>
  public static List<SocialProfile> GetSocialProfiles(int count)
  {
    List<SocialProfile> profiles = new List<SocialProfile>(count);
    for (int i = 1; i <= count; i++)
    {
      string name = "Friend " + i;
      profiles.Add(new SocialProfile() { Uid = "test" + i, Name = name, FirstName = name, PictureUrl = string.Empty, LanmezaCanInvite = i % 2 == 1 });
    }
    return profiles;
  }
}
