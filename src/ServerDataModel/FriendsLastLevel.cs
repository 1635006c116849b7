namespace ServerDataModel
{
  /// <summary>
  /// The last level that a friend (ppid) has reached, as the game server reports it.
  /// </summary>
  public class FriendsLastLevel
  {
    public string ppid;
    public int season;
    public int level;
  }
}
