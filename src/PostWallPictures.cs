/// <summary>
/// Pictures that the game's wall posts and friend requests show. Init starts loading them, so
/// that a post's picture is ready by the time the player shares.
/// </summary>
public static class PostWallPictures
{
  private static readonly string[] PICTURES =
  {
    "https://cdn.example/post/offer_share.png",
    "http://content.example/mermaid_lanmeza/invite.png",
    "http://content.example/mermaid_lanmeza/live.png",
    "http://content.example/mermaid_lanmeza/moves.png",
    "http://content.example/mermaid_lanmeza/time.png"
  };

  public static void Init()
  {
    foreach (string picture in PICTURES)
    {
      ImagesLoader.Instance.GetImage(picture);
    }
  }
}
