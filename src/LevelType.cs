/// <summary>
/// Version of a level: the normal one, the jar and time variants, or a bonus level.
/// </summary>
public enum LevelType
{
  Normal,
  Jar,
  Time,
  Bonus
}
