using System.Collections.Generic;

/// <summary>
/// Keeps the player's social data between runs: reads it once with ReadData and writes it through
/// PlayerPrefsSaver on every change.
/// </summary>
public class SocialDataSaver
{
  private SocialDataContainer _container = new SocialDataContainer();

  public void ReadData(SocialNetworkType type)
  {
    _container = PlayerPrefsSaver.ReadSocialDataContainer(type);
  }

  /// <summary>
  /// Hands out copies of the saved lists, never null.
  /// </summary>
  public void GetSocialData(out List<FriendProgress> friendsProgress, out List<SocialProfile> appFriends, out List<SocialProfile> invitableFriends)
  {
    friendsProgress = new List<FriendProgress>(_container.FriendsProgress);
    appFriends = new List<SocialProfile>(_container.AppFriends);
    invitableFriends = new List<SocialProfile>(_container.InvitableFriends);
  }

  /// <summary>
  /// The saved scores, indexed [season, level]; empty slots are null.
  /// </summary>
  public FriendsLevelScore[,] GetFriendsScore()
  {
    return _container.FriendsScores;
  }

  public SocialProfile GetUserProfile()
  {
    return _container.UserProfile;
  }

  public void SaveUserProfile(SocialProfile profile)
  {
    _container.UserProfile = profile;
    Write();
  }

  public void SaveSocialData(List<FriendProgress> friendsProgress, List<SocialProfile> appFriends, List<SocialProfile> invitableFriends)
  {
    _container.FriendsProgress = new List<FriendProgress>(friendsProgress);
    _container.AppFriends = new List<SocialProfile>(appFriends);
    _container.InvitableFriends = new List<SocialProfile>(invitableFriends);
    Write();
  }

  public void SaveFriendsScore(FriendsLevelScore score)
  {
    _container.FriendsScores[score.Season, score.Level] = score;
    Write();
  }

  public void Clear()
  {
    _container.Clear();
    PlayerPrefsSaver.ClearSocialDataContainer();
  }

  private void Write()
  {
    PlayerPrefsSaver.WriteSocialDataContainer(_container);
  }
}
