/// <summary>
/// Layout of the lives window; the value indexes its layout variants.
/// </summary>
public enum BuyLivesWindowState
{
  AskUnavaliable = 0,
  Full = 1
}
