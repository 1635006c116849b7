/// <summary>
/// Which game server a build talks to.
/// </summary>
public enum ServerType
{
  Release,
  Test,
  Dev
}
