using System.Collections.Generic;

/// <summary>
/// Answer of a friends request. The list is empty, never null, when the call failed.
/// </summary>
public class FriendsListResponse : BaseResponse
{
  public List<SocialProfile> FriendsList = new List<SocialProfile>();
}
