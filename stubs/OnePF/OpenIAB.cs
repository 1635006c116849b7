// Stand-in for OpenIAB billing (OnePF): a store that answers unpaid; only a test's call to BillingStandIn.PayForNextPurchase makes one purchase go through.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace OnePF
{
  public enum OptionsVerifyMode { VERIFY_EVERYTHING = 0 }

  public class Options
  {
    public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
    public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
  }

  public static class OpenIAB_Android
  {
    public const string STORE_GOOGLE = "com.google.play";
    public const string STORE_AMAZON = "com.amazon.apps";
  }

  public static class OpenIAB_iOS
  {
    public const string STORE = "appstore";
  }

  /// <summary>Store data of a product.</summary>
  public class SkuDetails
  {
    public string Price = "", PriceValue = "", CurrencyCode = "";
  }

  /// <summary>A product the store says was bought.</summary>
  public class Purchase
  {
    public string OrderId = "", PackageName = "", Sku = "", Token = "";

    public string Serialize()
    {
      return JsonConvert.SerializeObject(this);
    }
  }

  /// <summary>The store's answer to queryInventory: the owned purchases; product data is not known.</summary>
  public class Inventory
  {
    private readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

    internal Inventory(IEnumerable<Purchase> owned)
    {
      foreach (Purchase p in owned)
      {
        purchases[p.Sku] = p;
      }
    }

    public SkuDetails GetSkuDetails(string sku)
    {
      return null;
    }

    public Purchase GetPurchase(string sku)
    {
      Purchase p;
      return purchases.TryGetValue(sku, out p) ? p : null;
    }

    public List<string> GetAllOwnedSkus()
    {
      return purchases.Keys.ToList();
    }

    public override string ToString()
    {
      return "{purchases: [" + string.Join(", ", purchases.Keys) + "], skus: []}";
    }
  }

  /// <summary>
  /// Billing events. The store answers on a later frame, as the device's billing service does
  /// (through a hidden object kept across scenes). It supports billing, always answers an
  /// inventory query and restores nothing, so the events of those answers keep no listeners.
  /// </summary>
  public class OpenIABEventManager : MonoBehaviour
  {
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent { add { } remove { } }
    public static event Action<Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent { add { } remove { } }
    public static event Action<Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<Purchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;
    public static event Action<string> transactionRestoredEvent { add { } remove { } }
    public static event Action restoreSucceededEvent { add { } remove { } }
    public static event Action<string> restoreFailedEvent { add { } remove { } }

    private static readonly Queue<Action> pending = new Queue<Action>();
    private static OpenIABEventManager runner;

    /// <summary>A reset starts a new process: the pending answers and the old world's listeners go.</summary>
    static OpenIABEventManager()
    {
      Engine.Resetting += () =>
      {
        pending.Clear();
        billingSupportedEvent = null; queryInventorySucceededEvent = null; purchaseSucceededEvent = null;
        purchaseFailedEvent = null; consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
      };
    }

    internal static void Later(Action raise)
    {
      if (runner == null)
      {
        var go = new GameObject("OpenIABEventManager");
        DontDestroyOnLoad(go);
        runner = go.AddComponent<OpenIABEventManager>();
      }
      pending.Enqueue(raise);
    }

    internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
    internal static void QueryInventorySucceeded(Inventory i) { queryInventorySucceededEvent?.Invoke(i); }
    internal static void PurchaseSucceeded(Purchase p) { purchaseSucceededEvent?.Invoke(p); }
    internal static void PurchaseFailed(int code, string error) { purchaseFailedEvent?.Invoke(code, error); }
    internal static void ConsumeSucceeded(Purchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
    internal static void ConsumeFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }

    private void Update()
    {
      for (int n = pending.Count; n > 0; n--)
      {
        pending.Dequeue()();
      }
    }
  }

  /// <summary>The billing calls of the game.</summary>
  public static class OpenIAB
  {
    /// <summary>The error code of a purchase that the user cancelled.</summary>
    private const int Cancelled = 1;

    private static readonly Dictionary<string, Purchase> owned = new Dictionary<string, Purchase>();

    static OpenIAB()
    {
      Engine.Resetting += owned.Clear;
    }
    /// <summary>The game's SKUs are the stores' SKUs, so there is nothing to map.</summary>
    public static void mapSku(string sku, string storeName, string storeSku)
    {
    }

    public static void init(Options options)
    {
      OpenIABEventManager.Later(OpenIABEventManager.BillingSupported);
    }

    /// <summary>Answers with the purchases paid and not yet consumed; product data is not known.</summary>
    public static void queryInventory(string[] skus)
    {
      var inventory = new Inventory(owned.Values.ToList());
      OpenIABEventManager.Later(() => OpenIABEventManager.QueryInventorySucceeded(inventory));
    }

    /// <summary>Fails as cancelled, unless a test has paid for this purchase.</summary>
    public static void purchaseProduct(string sku)
    {
      if (!BillingStandIn.TakePayment())
      {
        OpenIABEventManager.Later(() => OpenIABEventManager.PurchaseFailed(Cancelled, "cancelled"));
        return;
      }
      var purchase = BillingStandIn.MakePurchase(sku);
      owned[sku] = purchase;
      OpenIABEventManager.Later(() => OpenIABEventManager.PurchaseSucceeded(purchase));
    }

    public static void consumeProduct(Purchase purchase)
    {
      if (purchase != null && owned.Remove(purchase.Sku))
      {
        OpenIABEventManager.Later(() => OpenIABEventManager.ConsumeSucceeded(purchase));
      }
      else
      {
        OpenIABEventManager.Later(() => OpenIABEventManager.ConsumeFailed("Item not owned"));
      }
    }

    public static void unbindService()
    {
    }
  }

  /// <summary>
  /// For tests only: no game file, setting or start calls this. PayForNextPurchase makes the next
  /// purchaseProduct succeed as paid; every other purchase is cancelled.
  /// </summary>
  public static class BillingStandIn
  {
    private static int paidPurchases;
    private static int orders;

    static BillingStandIn()
    {
      Engine.Resetting += () => paidPurchases = 0;
    }

    public static void PayForNextPurchase()
    {
      paidPurchases++;
    }

    internal static bool TakePayment()
    {
      if (paidPurchases == 0)
      {
        return false;
      }
      paidPurchases--;
      return true;
    }

    internal static Purchase MakePurchase(string sku)
    {
      orders++;
      return new Purchase
      {
        OrderId = "GPA.0000-0000-0000-" + orders.ToString("D5"),
        PackageName = Application.identifier,
        Sku = sku,
        Token = "token-" + orders + "-" + sku,
      };
    }
  }
}
