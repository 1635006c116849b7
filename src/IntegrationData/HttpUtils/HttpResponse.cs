using UnityEngine;

namespace IntegrationData.HttpUtils
{
  /// <summary>
  /// The outcome of an HttpRequest. www is always set, so its text can be logged even on an error.
  /// </summary>
  public class HttpResponse
  {
    public HttpResponeType Type;
    public WWW www;
  }
}
