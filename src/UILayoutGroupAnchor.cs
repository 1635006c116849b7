/// <summary>
/// Direction and alignment in which UILayoutGroup stacks its elements.
/// </summary>
public enum UILayoutGroupAnchor
{
  HorizontalRight,
  HorizontalLeft,
  HorizontalCenter,
  VerticalTop,
  VerticalBottom,
  VerticalCenter
}
