/// <summary>
/// A social network operation that can run in a web view. The web view takes one but does not
/// read it, so no operation is named yet.
/// </summary>
public enum SocialNetworkRequset
{
}
