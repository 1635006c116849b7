namespace SelectFriend
{
  /// <summary>
  /// What the friend picker is opened for: an invite, or a request for lives, moves or time.
  /// </summary>
  public enum WindowMode
  {
    Invite,
    Lives,
    Moves,
    Time
  }
}
