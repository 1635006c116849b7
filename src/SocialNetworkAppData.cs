/// <summary>
/// The game's registration at a social network, handed to an adapter's Init.
/// </summary>
public class SocialNetworkAppData
{
  public string AppId;
}
