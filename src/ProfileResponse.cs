/// <summary>
/// Answer of a profile request: the player's own profile, null when the call failed.
/// </summary>
public class ProfileResponse : BaseResponse
{
  public SocialProfile Profile;
}
