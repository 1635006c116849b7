namespace SocialArea
{
  /// <summary>
  /// A person in a level's mini top of friends, ranked by Score.
  /// </summary>
  public class MiniTopPersonData : PersonDispalyData
  {
    public int Score;
  }
}
