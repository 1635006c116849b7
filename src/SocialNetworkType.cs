/// <summary>
/// Social networks the player can sign in with. None means no network; the value is saved as an
/// int.
/// </summary>
public enum SocialNetworkType
{
  None = 0,
  Facebook,
  OK,
  VK,
  Lanmeza,
  FirstLoad
}
