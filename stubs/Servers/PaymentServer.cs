// Stands in for the payment check server payments.example:3070 (AppleAppStorePaymentCheck, GooglePlayPaymentCheck).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace StandIns
{
  /// <summary>
  /// Checks the receipts that the game posts and answers with a status: 0 for a well-formed receipt,
  /// a failure status for an empty or malformed one. It grants nothing itself: a receipt exists only
  /// when billing has sold something.
  /// </summary>
  public class PaymentServer : HttpStandIn
  {
    public const int StatusMalformed = 21002;

    /// <summary>One receipt check: the status it was answered with.</summary>
    public class Check
    {
      public int Status;
    }

    private readonly List<Check> _checks = new List<Check>();

    public List<Check> Checks { get { lock (this) return new List<Check>(_checks); } }

    public override void Reset()
    {
      base.Reset();
      lock (this) _checks.Clear();
    }

    /// <summary>
    /// The App Store check takes receipt and price; the Google Play check takes orderId,
    /// packageName, productId, token and price, and answers 1 (item not valid) when one is missing or the token is not a token.
    /// </summary>
    protected override HttpAnswer Answer(HttpCall call)
    {
      if (call.Method != "POST") return HttpAnswer.Error(405, "POST wanted");
      var form = call.Form();
      var check = new Check();
      if (call.Path == "/mobile/ipurchasesLanmeza/")
      {
        check.Status = IsWellFormed(form["receipt"]) ? 0 : StatusMalformed;
      }
      else if (call.Path == "/mobile/gpurchasesLanmeza/")
      {
        bool item = !string.IsNullOrEmpty(form["packageName"]) && !string.IsNullOrEmpty(form["productId"]);
        check.Status = item && Regex.IsMatch(form["token"] ?? "", "^[A-Za-z0-9._:-]+$") ? 0 : 1;
      }
      else return HttpAnswer.Error(404, "no such check");
      _checks.Add(check);
      return HttpAnswer.Json(new JObject { ["status"] = check.Status });
    }

    /// <summary>
    /// An App Store receipt is well formed when it is Base64 text or a JSON object.
    /// </summary>
    private static bool IsWellFormed(string receipt)
    {
      if (string.IsNullOrWhiteSpace(receipt)) return false;
      if (receipt.TrimStart().StartsWith("{"))
      {
        try { return JObject.Parse(receipt).Count > 0; } catch (Exception) { return false; }
      }
      return Convert.TryFromBase64String(receipt, new byte[receipt.Length], out int n) && n > 0;
    }
  }
}
