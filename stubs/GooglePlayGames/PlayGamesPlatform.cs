// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): the social platform that signs its user in and keeps the achievements reported.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
  /// <summary>The Play Games platform; Activate makes it Social.Active. Signing in succeeds (the device has an account).</summary>
  public class PlayGamesPlatform : ISocialPlatform, ILocalUser
  {
    private static PlayGamesPlatform instance;

    static PlayGamesPlatform()
    {
      Engine.Resetting += () => instance = null;
    }

    public static PlayGamesPlatform Instance
    {
      get { return instance ?? (instance = new PlayGamesPlatform()); }
    }

    /// <summary>Progress reported per achievement id.</summary>
    public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
    /// <summary>Steps added per incremental achievement id.</summary>
    public readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();

    public static PlayGamesPlatform Activate()
    {
      Social.Active = Instance;
      return Instance;
    }

    public ILocalUser localUser { get { return this; } }
    public bool authenticated { get; private set; }

    public void Authenticate(Action<bool> callback)
    {
      authenticated = true;
      if (callback != null)
      {
        callback(true);
      }
    }

    public void ReportProgress(string achievementID, double progress, Action<bool> callback)
    {
      if (authenticated)
      {
        Progress[achievementID] = progress;
      }
      if (callback != null)
      {
        callback(authenticated);
      }
    }

    public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
    {
      if (authenticated)
      {
        int had;
        AchievementSteps.TryGetValue(achievementID, out had);
        AchievementSteps[achievementID] = had + steps;
      }
      if (callback != null)
      {
        callback(authenticated);
      }
    }
  }
}
