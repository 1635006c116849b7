/// <summary>
/// Fish colour of a goal; none for goals that are not a colour.
/// </summary>
public enum TaskColor
{
  none,
  red,
  green,
  blue,
  yellow,
  purple,
  orange,
  white
}
