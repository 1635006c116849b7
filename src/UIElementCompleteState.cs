/// <summary>
/// UIElementState with a Completed state added. The first three values have UIElementState's
/// numbers, since UIStateCompleteController casts this type to it.
/// </summary>
public enum UIElementCompleteState
{
  Default = 0,
  Active = 0,
  Inactive = 1,
  Completed = 2
}
