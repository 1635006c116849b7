/// <summary>
/// Special season that is being played. None means the normal seasons; NONE is the same value.
/// </summary>
public enum SpecialSeasonMode
{
  None = 0,
  NONE = None,
  March2016,
  Lily2016
}
