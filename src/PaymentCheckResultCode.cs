/// <summary>
/// Result of a payment check. Only Success lets a purchase be consumed and granted. Values 0 to 3
/// are also the Google Play check server's status codes.
/// </summary>
public enum PaymentCheckResultCode
{
  Success = 0,
  ItemNotValid = 1,
  ConsumptionStateError = 2,
  PurchaseStateError = 3,
  Timeout = 4,
  HttpError = 5,
  ErrorsFromServer = 6
}
