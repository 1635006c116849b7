/*
 * Verifies a purchase receipt by posting it to a remote server, first by host name and then by a
 * fixed IP address if the first attempt does not succeed. CheckPayment validates the item's fields
 * and builds one form holding the token as the receipt, plus the price. It then starts a polling
 * coroutine that turns the response, an HTTP error or a timeout into a result. Subscribers get
 * either the first attempt's success or the second attempt's result, so the finished event is
 * raised once per call.
 */
using UnityEngine;
using System;
using System.Collections;

public class AppleAppStorePaymentCheck : AbstractPaymentCheck
{
	private const string SERVER_DNS = "http://payments.example:3070/mobile/ipurchasesLanmeza/";
	private const string SERVER_IPV6 = "http://203.0.113.10:3070/mobile/ipurchasesLanmeza/";
	private const string TEST_SERVER = "http://payments.example:3070/mobile/ipurchasesLanmeza/";
	
	/// <summary>
	/// With 0.5 s polling steps, the loop checks isDone at most 60 times before reporting Timeout.
	/// </summary>
	private const float TIMEOUT = 30;
	
	private bool _debug = false;
	
	private const string RECEIPT 			= "receipt";
	private const string PRICE				= "price";

	#region implemented abstract members of AbstractPaymentCheck
	public override void Init ()
	{
	}
	
	public override void CheckPayment (IPaymentCheckItem item, bool validate = true)
	{
		if (IsItemValid(item))
		{
			WWWForm form = PrepareItemForm(item);
			
			Debug.Log("[AppleAppStorePaymentCheck] -> CheckPayment: checking DNS");
			// Any result other than Success triggers the retry with the same form, including a
			// reply whose status is not 0.
			StartCoroutine(CheckRequest(SERVER_DNS, item, form, (AppleAppStorePaymentCheckResult result) => {
				if (result.GetCode() == PaymentCheckResultCode.Success) {
					FireOnPaymentCheckFinishedEvent (result);
				} else {
					Debug.Log("[AppleAppStorePaymentCheck] -> CheckPayment: checking IPV6");
					StartCoroutine(CheckRequest(SERVER_IPV6, item, form, FireOnPaymentCheckFinishedEvent)); 
				}
			}));
			
			
		} else {
			Debug.Log("[AppleAppStorePaymentCheck] -> CheckPayment: Item not valid");
			AppleAppStorePaymentCheckResult result = new AppleAppStorePaymentCheckResult(PaymentCheckResultCode.ItemNotValid, item);
			FireOnPaymentCheckFinishedEvent (result);
		}
	}
	#endregion
	
	/// <summary>
	/// Polls every half second rather than waiting on the request, so the wait is bounded. The
	/// callback gets one result: HttpError with the error text, a result parsed from the body, or
	/// Timeout.
	/// </summary>
	private IEnumerator CheckRequest(string request, IPaymentCheckItem item, WWWForm form, Action<AppleAppStorePaymentCheckResult> callback = null) {
		WWW www = new WWW(request, form);
		
		Debug.Log ("[AppleAppStorePaymentCheck]: start request " + request);
		
		float timer = 0;
		while (timer < TIMEOUT) {
			if(www.isDone) {
				Debug.Log ("[AppleAppStorePaymentCheck]: request finished");
				// A non-empty error wins, so the body of a failed request is never parsed.
				if(! string.IsNullOrEmpty(www.error)) {
					Debug.Log("[AppleAppStorePaymentCheck]: http error: " + www.error);
					AppleAppStorePaymentCheckResult result = new AppleAppStorePaymentCheckResult(PaymentCheckResultCode.HttpError, item, www.error);
					if (callback != null)
						callback(result);
					
					yield break;
				}
				
				Debug.Log ("[AppleAppStorePaymentCheck]: www result: " + www.text);
				{
					AppleAppStorePaymentCheckResult result = new AppleAppStorePaymentCheckResult(www.text, item);
					
					Debug.Log ("[AppleAppStorePaymentCheck]: status " + result.GetStatus());
					Debug.Log ("[AppleAppStorePaymentCheck]: request " + request);
					
					if (callback != null)
						callback(result);
				}
				yield break;
			}
			yield return new WaitForSeconds(0.5f);
			timer+=0.5f;
		}
		
		Debug.Log ("[AppleAppStorePaymentCheck]: timeout");
		AppleAppStorePaymentCheckResult timeout = new AppleAppStorePaymentCheckResult(PaymentCheckResultCode.Timeout, item);
		if (callback != null)
			callback(timeout);
	}
	
	/// <summary>
	/// An item can be checked only when package name, product id and token are all non-empty. The
	/// values are logged only when this check fails.
	/// </summary>
	private bool IsItemValid(IPaymentCheckItem data) {
		string package = data.GetPackageName();
		string productId = data.GetProductId();
		string token = data.GetToken();

		bool isInvalid = string.IsNullOrEmpty(package) ||
			string.IsNullOrEmpty(productId) ||
			string.IsNullOrEmpty(token);
			
		if (isInvalid) {
			Debug.Log("[AppleAppStorePaymentCheck] -> IsItemValid: packageName = " + package);
			Debug.Log("[AppleAppStorePaymentCheck] -> IsItemValid: productId = " + productId);
			Debug.Log("[AppleAppStorePaymentCheck] -> IsItemValid: token = " + token);
		}
		return !isInvalid;
	}
	
	private WWWForm PrepareItemForm(IPaymentCheckItem item) {
		WWWForm form = new WWWForm();
		form.AddField(RECEIPT,   item.GetToken());
		// The price uses the float's default ToString text, which follows the current culture.
		form.AddField(PRICE,     item.GetPrice().ToString());
		return form;
	}
}
