/// <summary>
/// Payment item with fixed values: constant order id and package name, zero price, empty product id
/// and token, and CoinsPackage1 as purchase type.
/// </summary>
public class DefaultPaymentCheckItem : IPaymentCheckItem
{
	#region IPaymentCheckItem implementation

	public string GetOrderId ()
	{
		return "default-orderid";
	}

	public string GetPackageName ()
	{
		return "com.lanmeza.eva.mermaid";
	}

	public float GetPrice ()
	{
		return 0;
	}

	public string GetProductId ()
	{
		return string.Empty;
	}

	public string GetToken ()
	{
		return string.Empty;
	}

	public PurchaseType GetPurhaseType()
	{
		return PurchaseType.CoinsPackage1;
	}

	#endregion
}
