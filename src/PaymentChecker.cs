/*
 * Chooses and wraps the platform payment verifier. Init reads "payment_check" from
 * Resources/Configuration. When it equals "open_iab", Android gets GooglePlayPaymentCheck, iOS
 * gets AppleAppStorePaymentCheck and other platforms get DefaultPaymentCheck; otherwise
 * DefaultPaymentCheck is used everywhere. Results are forwarded through this component's own
 * event, and Init must run before CheckPayment.
 */
using System;
using UnityEngine;

public class PaymentChecker : MonoBehaviour
{
	private const string OPEN_IAB = "open_iab";
	
	private AbstractPaymentCheck _check;
	public event Action<IPaymentCheckResult> OnPaymentCheckFinished;

	public void Init() {
		string json = Resources.Load<TextAsset>("Configuration").text;

		JsonObject.JSON parsedJson = new JsonObject.JSON(json);
		if (parsedJson.ToString("payment_check") == OPEN_IAB) {
		    if (Application.platform == RuntimePlatform.Android)
				_check = gameObject.AddComponent<GooglePlayPaymentCheck>();
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
				_check = gameObject.AddComponent<AppleAppStorePaymentCheck>();
			else 
				_check = gameObject.AddComponent<DefaultPaymentCheck>();
		} else {
		    _check = gameObject.AddComponent<DefaultPaymentCheck>();
		}
			
		_check.Init();
		_check.OnPaymentCheckFinished += _check_OnPaymentCheckFinished;
	}

	private void _check_OnPaymentCheckFinished (IPaymentCheckResult obj)
	{
		if (OnPaymentCheckFinished != null)
			OnPaymentCheckFinished(obj);
	}
	
	public void CheckPayment(IPaymentCheckItem item) {
		_check.CheckPayment(item);
	}
}
