/// <summary>
/// Where a map background comes from: the build, the bundle cache or the bundle server.
/// </summary>
public enum BackgroundLoadSource
{
  GamePackage,
  AssetBundleCache,
  AssetBundleRemote
}
