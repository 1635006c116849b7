/// <summary>
/// Check result that always reports Success with an empty response string and returns the item it
/// was built with.
/// </summary>
public class DefaultPaymentCheckResult : IPaymentCheckResult
{
	private IPaymentCheckItem _item;

	public DefaultPaymentCheckResult(IPaymentCheckItem item) {
		_item = item;
	}

	#region IPaymentCheckResult implementation

	public PaymentCheckResultCode GetCode ()
	{
		return PaymentCheckResultCode.Success;
	}

	public IPaymentCheckItem GetItem ()
	{
		return _item;
	}

	public string GetResponceString ()
	{
		return string.Empty;
	}

	#endregion
}
