/// <summary>
/// Outcome of an App Store receipt check. The parsing constructor reads an integer "status" field
/// from the JSON reply and maps 0 to Success. Anything else maps to PurchaseStateError, including a
/// missing field, which leaves the default -1. The other constructors set the code directly, and
/// one keeps the HTTP error text as the response string.
/// </summary>
public class AppleAppStorePaymentCheckResult : IPaymentCheckResult
{
	private const string STATUS = "status";
	
	private PaymentCheckResultCode _code;
	private IPaymentCheckItem _item;
	private string _responceString;
	private int _status = -1;
	
	public AppleAppStorePaymentCheckResult (string inputString, IPaymentCheckItem item) {
		JsonObject.JSON json = new JsonObject.JSON(inputString);
		_item = item;
		_responceString = inputString;
		if (json.fields.ContainsKey(STATUS))
			_status = json.ToInt(STATUS);
		if (_status == 0) 
		{
			_code = PaymentCheckResultCode.Success;
		}
		else {
			_code = PaymentCheckResultCode.PurchaseStateError;
		}
	}
	
	public AppleAppStorePaymentCheckResult (PaymentCheckResultCode code, IPaymentCheckItem item) {
		_code = code;
		_item = item;
	}
	
	public AppleAppStorePaymentCheckResult (PaymentCheckResultCode code, IPaymentCheckItem item, string wwwError) {
		_code = code;
		_item = item;
		_responceString = wwwError;
	}
	
	public int GetStatus() {
		return _status;
	}

	#region IPaymentCheckResult implementation
	public PaymentCheckResultCode GetCode ()
	{
		return _code;
	}

	public IPaymentCheckItem GetItem ()
	{
		return _item;
	}

	public string GetResponceString ()
	{
		return _responceString;
	}
	#endregion
}
