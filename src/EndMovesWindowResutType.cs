/// <summary>
/// How the end-of-moves window was left: given up, extra moves or time bought, or got for free.
/// </summary>
public enum EndMovesWindowResutType
{
  Canceled,
  Purchase,
  Free
}
