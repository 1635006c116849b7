// Engine stand-in (UnityEngine.SocialPlatforms, UnityEngine.Social): the active social platform and its local user, who never signs in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
  public interface ILocalUser
  {
    bool authenticated { get; }
    void Authenticate(Action<bool> callback);
  }

  public interface ISocialPlatform
  {
    ILocalUser localUser { get; }
    void ReportProgress(string achievementID, double progress, Action<bool> callback);
  }

  /// <summary>The platform of a device with no game service: its user never signs in and nothing is reported.</summary>
  public class Local : ISocialPlatform, ILocalUser
  {
    public ILocalUser localUser { get { return this; } }
    public bool authenticated { get { return false; } }

    public void Authenticate(Action<bool> callback)
    {
      if (callback != null) callback(false);
    }

    public void ReportProgress(string achievementID, double progress, Action<bool> callback)
    {
      if (callback != null) callback(false);
    }
  }
}

namespace UnityEngine
{
  public static class Social
  {
    private static ISocialPlatform active;

    static Social()
    {
      Engine.Resetting += () => active = null;
    }

    /// <summary>The platform in use; the device's own (Local) until a game service is activated.</summary>
    public static ISocialPlatform Active
    {
      get { return active ?? (active = new Local()); }
      set { active = value; }
    }

    public static ILocalUser localUser { get { return Active.localUser; } }

    public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
    {
      Active.ReportProgress(achievementID, progress, callback);
    }
  }
}
