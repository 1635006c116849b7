namespace IntegrationData.HttpUtils
{
  /// <summary>
  /// An HTTP POST to a social network's API: the address and the body.
  /// </summary>
  public class HttpRequest
  {
    public string Url;
    public byte[] PostData;
  }
}
