/// <summary>
/// One analytics service that AnalyticsSender hands every event to.
/// </summary>
public interface IAnalyticsWorker
{
  void SendObject(IAnalycicsObject @object);
}
