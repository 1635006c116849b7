/// <summary>
/// Result of the end-of-moves window; Quantity is the number of moves bought.
/// </summary>
public class EndMovesWindowResut
{
  public EndMovesWindowResutType Type;
  public int Quantity;
}
