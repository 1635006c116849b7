/// <summary>
/// Look and click state of a UI element. Default is the active look and NonActive the inactive
/// one. The first three values match UIElementCompleteState, which is cast to this type.
/// </summary>
public enum UIElementState
{
  Default = 0,
  Active = 0,
  Inactive = 1,
  NonActive = 1
}
