/// <summary>
/// Kinds of level goal. The names follow the level data's goal keys where there is one.
/// </summary>
public enum TaskType
{
  none,
  anyColor,
  red,
  green,
  blue,
  yellow,
  purple,
  orange,
  white,
  package,
  star,
  boot,
  bottle,
  wheel,
  anchor,
  crab,
  eel,
  eel_royal,
  jar,
  turtle,
  bossSpecial,
  seaweed
}
