using System.Collections.Generic;

/// <summary>
/// The scores of the player's friends on one level of one season.
/// </summary>
public class FriendsLevelScore
{
  public List<FriendProgress> Friends = new List<FriendProgress>();
  public int Season;
  public int Level;
}
