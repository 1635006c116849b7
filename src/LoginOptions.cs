/// <summary>
/// What to log in with. None means the network that the game logs in with by default.
/// </summary>
public class LoginOptions
{
  public SocialNetworkType SocialNetwork;
}
