using System.Collections.Generic;

/// <summary>
/// A post to the player's wall: title, text, link and picture, and extra fields that only some
/// networks read.
/// </summary>
public class PostWallData
{
  public string Title;
  public string Description;
  public string Url;
  public string ImageUrl;
  public SocialNetworkType NetworkType;
  public Dictionary<AdditionalPostDataType, string> AdditionalData = new Dictionary<AdditionalPostDataType, string>();

  public PostWallData()
  {
  }

  public PostWallData(string message, string link, string picture)
  {
    Description = message;
    Url = link;
    ImageUrl = picture;
  }
}
