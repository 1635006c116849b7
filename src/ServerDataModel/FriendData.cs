namespace ServerDataModel
{
  /// <summary>
  /// One friend's (ppid) results on a level, in a FriendProgressRoot.
  /// </summary>
  public class FriendData
  {
    public string ppid;
    public Level data = new Level();
  }
}
