namespace MobileEventTracker
{
  /// <summary>
  /// A tracker part that works from the tracker's shared configuration.
  /// </summary>
  public interface IConfigurable
  {
    Configuration Configuration { get; set; }
  }
}
