/// <summary>
/// The place that opened the quest window, for analytics.
/// </summary>
public enum QuestWindowSource
{
  Default,
  Paywall
}
