/// <summary>
/// Result of a Google Play payment check; the reply's "status" picks the code.
/// </summary>
public class GooglePlayPaymentCheckResult : IPaymentCheckResult
{
  private const string STATUS = "status";

  private PaymentCheckResultCode _code;
  private IPaymentCheckItem _item;
  private string _responceString;

  /// <summary>
  /// Status 0 is a valid purchase, 1 an unknown item, 2 a wrong consumption state and 3 a wrong
  /// purchase state; any other status, or none, is an error from the server.
  /// </summary>
  public GooglePlayPaymentCheckResult(string inputString, IPaymentCheckItem item)
  {
    JsonObject.JSON json = new JsonObject.JSON(inputString);
    int status = json.fields.ContainsKey(STATUS) ? json.ToInt(STATUS) : -1;
    _code = status >= 0 && status <= 3 ? (PaymentCheckResultCode)status : PaymentCheckResultCode.ErrorsFromServer;
    _item = item;
    _responceString = inputString;
  }

  public GooglePlayPaymentCheckResult(PaymentCheckResultCode code, IPaymentCheckItem item, string wwwError = null)
  {
    _code = code;
    _item = item;
    _responceString = wwwError;
  }

  public PaymentCheckResultCode GetCode()
  {
    return _code;
  }

  public IPaymentCheckItem GetItem()
  {
    return _item;
  }

  public string GetResponceString()
  {
    return _responceString;
  }
}
