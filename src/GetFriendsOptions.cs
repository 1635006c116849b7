/// <summary>
/// Which friends to get: those who play the game (InApp) or those who can be invited.
/// </summary>
public class GetFriendsOptions
{
  public bool InApp;
}
