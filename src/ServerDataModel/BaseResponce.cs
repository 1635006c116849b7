using System;
using JsonObject;

namespace ServerDataModel
{
  /// <summary>
  /// Common part of every game server reply. A reply counts only with requestId 0 or more and
  /// success set; a missing requestId or text that is not JSON leaves it at -1.
  /// </summary>
  public class BaseResponce
  {
    private const string REQUEST_ID_KEY = "requestId";
    private const string SUCCESS_KEY = "success";

    public int requestId = -1;
    public bool success;

    public void ReadFromJson(string text)
    {
      JSON json;
      try
      {
        json = new JSON(text);
      }
      catch (Exception)
      {
        return;
      }
      ReadFromJsonObject(json);
    }

    protected virtual void ReadFromJsonObject(JSON json)
    {
      requestId = json.fields.ContainsKey(REQUEST_ID_KEY) ? json.ToInt(REQUEST_ID_KEY) : -1;
      success = json.ToBoolean(SUCCESS_KEY);
    }
  }
}
