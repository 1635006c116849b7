/// <summary>
/// The social network operations that can run in a web view.
/// </summary>
public enum SocialNetworkRequset
{
  Login,
  WallPost,
  Invite,
  AppRequest
}
