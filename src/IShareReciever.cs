/// <summary>
/// Told by a ShareIndication when its success animation has ended.
/// </summary>
public interface IShareReciever
{
  void OnShareEnds();
}
