namespace SocialArea
{
  /// <summary>
  /// A person in a level's mini top of friends. The champion window takes these but reads none,
  /// so it holds nothing.
  /// </summary>
  public class MiniTopPersonData
  {
  }
}
