/// <summary>
/// A purchase as the payment check server sees it.
/// </summary>
public interface IPaymentCheckItem
{
  string GetOrderId();

  string GetPackageName();

  string GetProductId();

  string GetToken();

  float GetPrice();
}
