/// <summary>
/// Layout of an invite offer. The value indexes the layouts and the offer's purchase_info.
/// </summary>
public enum InviteOfferWindowMode
{
  NotShared = 0,
  Shared = 1
}
