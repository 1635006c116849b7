/// <summary>
/// The start: does the engine's part of running the game (see README.md).
/// </summary>
public static class Program
{
  public static int Main(string[] args)
  {
    return 0;
  }
}
