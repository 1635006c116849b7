/// <summary>
/// The outcome of a payment check: its code, the checked item and the server's reply.
/// </summary>
public interface IPaymentCheckResult
{
  PaymentCheckResultCode GetCode();

  IPaymentCheckItem GetItem();

  string GetResponceString();
}
