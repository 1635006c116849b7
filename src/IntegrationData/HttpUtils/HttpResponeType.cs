namespace IntegrationData.HttpUtils
{
  /// <summary>
  /// Text: the server answered; Error: no answer came (no connection, an HTTP error or a timeout).
  /// </summary>
  public enum HttpResponeType
  {
    Text,
    Error
  }
}
