namespace I2.Loc
{
  /// <summary>
  /// Languages the game offers. Saved as an int in the options, so values must not move.
  /// </summary>
  public enum LangType
  {
    RU = 0,
    EN = 1,
    PT = 2,
    ES = 3,
    FR = 4,
    DE = 5,
    UA = 6
  }
}
