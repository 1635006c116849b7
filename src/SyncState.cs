/// <summary>
/// States of the sync indicator, sent to its Animator as ints. 0 is left to the Animator's idle
/// default, so showing always changes the value.
/// </summary>
public enum SyncState
{
  Show = 1,
  Success = 2,
  Fail = 3
}
