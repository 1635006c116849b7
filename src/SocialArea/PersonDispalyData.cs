namespace SocialArea
{
  /// <summary>
  /// What a friends list shows of one person. Without a picture URL the avatar slot shows the
  /// sprite SpriteName, the mermaid by default.
  /// </summary>
  public class PersonDispalyData
  {
    public string Id;
    public string Name;
    public string PictureUrl;
    public SocialNetworkType NetworkType;
    public bool IsPlayer;
    public string SpriteName = "avatarMermaid1";

    public PersonDispalyData()
    {
    }

    public PersonDispalyData(SocialProfile profile)
    {
      Id = profile.Uid;
      Name = profile.Name;
      PictureUrl = profile.PictureUrl;
      NetworkType = profile.NetworkType;
      IsPlayer = profile.IsPlayer;
    }
  }
}
