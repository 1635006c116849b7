using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// Checks a Google Play purchase on the payment check server. The server's address is tried
/// first; its fixed IPv6 address only when the first one gives no answer.
/// </summary>
public class GooglePlayPaymentCheck : AbstractPaymentCheck
{
  private const string SERVER_DNS = "http://payments.example:3070/mobile/gpurchasesLanmeza/";
  private const string SERVER_IPV6 = "http://203.0.113.10:3070/mobile/gpurchasesLanmeza/";

  private const float TIMEOUT = 30;

  public override void Init()
  {
  }

  /// <summary>
  /// An item without package, product or token is not sent and fails as ItemNotValid.
  /// </summary>
  public override void CheckPayment(IPaymentCheckItem item, bool validate = true)
  {
    if (string.IsNullOrEmpty(item.GetPackageName()) || string.IsNullOrEmpty(item.GetProductId()) ||
      string.IsNullOrEmpty(item.GetToken()))
    {
      Debug.Log("[GooglePlayPaymentCheck] -> CheckPayment: Item not valid");
      FireOnPaymentCheckFinishedEvent(new GooglePlayPaymentCheckResult(PaymentCheckResultCode.ItemNotValid, item));
      return;
    }

    StartCoroutine(CheckRequest(SERVER_DNS, item, (IPaymentCheckResult result) =>
    {
      PaymentCheckResultCode code = result.GetCode();
      if (code == PaymentCheckResultCode.HttpError || code == PaymentCheckResultCode.Timeout)
      {
        StartCoroutine(CheckRequest(SERVER_IPV6, item, FireOnPaymentCheckFinishedEvent));
      }
      else
      {
        FireOnPaymentCheckFinishedEvent(result);
      }
    }));
  }

  /// <summary>
  /// Posts the purchase's fields and waits up to TIMEOUT seconds for the reply.
  /// </summary>
  private IEnumerator CheckRequest(string url, IPaymentCheckItem item, Action<IPaymentCheckResult> callback)
  {
    WWWForm form = new WWWForm();
    form.AddField("orderId", item.GetOrderId() ?? string.Empty);
    form.AddField("packageName", item.GetPackageName());
    form.AddField("productId", item.GetProductId());
    form.AddField("token", item.GetToken());
    form.AddField("price", item.GetPrice().ToString(CultureInfo.InvariantCulture));
    WWW www = new WWW(url, form);

    float timer = 0;
    while (!www.isDone)
    {
      if (timer >= TIMEOUT)
      {
        Debug.Log("[GooglePlayPaymentCheck]: timeout " + url);
        callback(new GooglePlayPaymentCheckResult(PaymentCheckResultCode.Timeout, item));
        yield break;
      }
      yield return new WaitForSeconds(0.5f);
      timer += 0.5f;
    }

    if (!string.IsNullOrEmpty(www.error))
    {
      Debug.Log("[GooglePlayPaymentCheck]: http error: " + www.error);
      callback(new GooglePlayPaymentCheckResult(PaymentCheckResultCode.HttpError, item, www.error));
    }
    else
    {
      callback(new GooglePlayPaymentCheckResult(www.text, item));
    }
  }
}
