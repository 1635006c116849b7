using System.Collections.Generic;

/// <summary>
/// Addresses of the pictures that the game's wall posts and friend requests show, by picture
/// name. Init fills them at start-up; a social network loads a picture from its address itself.
/// </summary>
public static class PostWallPictures
{
  private const string REQUESTS_URL = "http://content.example/mermaid_lanmeza/{0}.png";
  private static readonly string[] REQUESTS = { "invite", "live", "moves", "time" };

  public static readonly Dictionary<string, string> Pictures = new Dictionary<string, string>();

  public static void Init()
  {
    Pictures["offer_share"] = "https://cdn.example/post/offer_share.png";
    foreach (string name in REQUESTS)
    {
      Pictures[name] = string.Format(REQUESTS_URL, name);
    }
  }
}
