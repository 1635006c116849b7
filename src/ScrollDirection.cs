/// <summary>
/// Axis along which a scrollable area moves.
/// </summary>
public enum ScrollDirection
{
  Horizontal,
  Vertical
}
