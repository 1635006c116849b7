/// <summary>
/// Keys of the extra, network-specific fields of a wall post.
/// </summary>
public enum AdditionalPostDataType
{
  AppTitle
}
