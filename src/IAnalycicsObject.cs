/// <summary>
/// Something that can be sent as an analytics event.
/// </summary>
public interface IAnalycicsObject
{
  string ToJsonString();
}
