/*
 * Verifier with no remote step. CheckPayment logs the item's fields and raises the finished event
 * with a result whose code is always Success. Subscribers therefore run before CheckPayment
 * returns.
 */
using UnityEngine;

public class DefaultPaymentCheck : AbstractPaymentCheck
{

	public override void CheckPayment (IPaymentCheckItem data, bool validate = true)
	{
		string message = string.Format("orderId:{0}, packageName:{1}, productId: {2}, token:{3}, price: {4}",
		                               data.GetOrderId(),
		                               data.GetPackageName(),
		                               data.GetProductId(),
		                               data.GetToken(),
		                               data.GetPrice());
		Debug.Log("[DefaultPaymentCheck] :" + message);
		FireOnPaymentCheckFinishedEvent(new DefaultPaymentCheckResult(data));
	}

	public override void Init ()
	{
	}
}
