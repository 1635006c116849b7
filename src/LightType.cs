/// <summary>
/// Shape of the lightning that a special fish fires.
/// </summary>
public enum LightType
{
  Vertical,
  Horizontal,
  Cross,
  SixHorizontal,
  SixVertical,
  Eight
}
