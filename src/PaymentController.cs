using System;
using UnityEngine;

/// <summary>
/// The game's way into the store. On a device it sells through billing (OpenIABShopController),
/// where a purchase counts only once it is checked and consumed; only off a device, in the
/// editor, does it use DefaultShopController, which gives goods for free. Each purchase that
/// comes through is granted, shown in the reward window and reported (6.5).
/// </summary>
public class PaymentController : MonoBehaviour
{
  private const string DEFERRED_SCREEN = "deferred transaction";

  private static readonly PurchaseType[] COIN_PACKAGES =
  {
    PurchaseType.CoinsPackage1, PurchaseType.CoinsPackage2, PurchaseType.CoinsPackage3,
    PurchaseType.CoinsPackage4, PurchaseType.CoinsPackage5, PurchaseType.CoinsPackage6,
    PurchaseType.CoinsPackage7, PurchaseType.CoinsPackage8, PurchaseType.CoinsPackage9
  };

  private BaseShopController _shop;

  /// <summary>
  /// Raised when the store inventory (prices and owned purchases) was loaded, or failed to load.
  /// </summary>
  public event Action<bool> OnQueryInventorySucceded;

  private BaseShopController Shop
  {
    get
    {
      if (_shop == null)
      {
        TryInit();
      }
      return _shop;
    }
  }

  /// <summary>
  /// Creates the shop on the first call; every call lets the shop retry its own setup.
  /// </summary>
  public void TryInit()
  {
    if (_shop == null)
    {
      bool isDevice = Application.platform == RuntimePlatform.Android ||
        Application.platform == RuntimePlatform.IPhonePlayer;
      if (!isDevice && Application.isEditor)
      {
        _shop = gameObject.AddComponent<DefaultShopController>();
      }
      else
      {
        _shop = gameObject.AddComponent<OpenIABShopController>();
      }
      _shop.OnItemPurchaseSucceded += OnItemPurchaseSucceded;
      _shop.OnItemPurchaseFailed += OnItemPurchaseFailed;
      _shop.OnItemCheckFailed += OnItemCheckFailed;
      _shop.OnQueryInventoryFinished += OnQueryInventoryFinished;
    }
    _shop.TryInit();
  }

  public void PurchaseItem(PurchaseType type)
  {
    Shop.PurchaseItem((ShopTypes)type);
  }

  /// <summary>
  /// Queries the owned purchases again; when the query cannot start, listeners hear a failure.
  /// </summary>
  public void RestorePurchases()
  {
    if (!Shop.RestorePurchases())
    {
      OnQueryInventoryFinished(false);
    }
  }

  public bool IsRestoreAvaliable()
  {
    return Shop.IsRestoreAvaliable();
  }

  /// <summary>
  /// The store's price text, or the default one while the store has given none.
  /// </summary>
  public string GetPriceForPackage(PurchaseType type)
  {
    string price = Shop.GetPriceForItem((ShopTypes)type);
    return string.IsNullOrEmpty(price) ? Shop.GetDefaultPriceForItem((ShopTypes)type) : price;
  }

  public double GetPriceValueForPackage(PurchaseType type)
  {
    double price = Shop.GetPriceValueForItem((ShopTypes)type);
    return price > 0 ? price : Shop.GetDefaultPriceValueForItem((ShopTypes)type);
  }

  public string GetCurrencyCodeForPackage(PurchaseType type)
  {
    string code = Shop.GetCurrencyCodeForItem((ShopTypes)type);
    return string.IsNullOrEmpty(code) ? Shop.GetDefaultCurrencyCodeForItem((ShopTypes)type) : code;
  }

  /// <summary>
  /// The configured price, the same on every store; analytics send it in hundredths.
  /// </summary>
  public float GetDefaultPrice(PurchaseType type)
  {
    return (float)Shop.GetDefaultPriceValueForItem((ShopTypes)type);
  }

  /// <summary>
  /// The price of the coin package that holds as many coins as this purchase, which a discounted
  /// offer is crossed out against; the purchase's own price when no other package matches.
  /// </summary>
  public double GetOldPrice(PurchaseType type)
  {
    int coins = UserDataHolder.GetCoinsFromPurchaseType(type);
    foreach (PurchaseType package in COIN_PACKAGES)
    {
      if (package != type && UserDataHolder.GetCoinsFromPurchaseType(package) == coins)
      {
        return GetPriceValueForPackage(package);
      }
    }
    return GetPriceValueForPackage(type);
  }

  /// <summary>
  /// The store's product id of the purchase.
  /// </summary>
  public string GetPurchaseId(PurchaseType type)
  {
    return Shop.GetIdForItem((ShopTypes)type);
  }

  /// <summary>
  /// Grants a purchase that the shop reports as done (on a device: checked and consumed), shows
  /// what it gave, except for Unlimited, which gives lives rather than items, and reports it.
  /// </summary>
  private void OnItemPurchaseSucceded(PurchaseData data)
  {
    PurchaseType type = (PurchaseType)data.Type;
    UserDataHolder.AddPurchase(type);
    UserDataHolder.ReportPurchaseForAction(GetDefaultPrice(type), type);

    if (type != PurchaseType.Unlimited)
    {
      RewardData reward = new RewardData(UserDataHolder.GetCoinsFromPurchaseType(type),
        UserDataHolder.GetBoostersFromPurchaseType(type));
      RewardWindow window = AppController.GetInstance().WindowsController.ShowWindow<RewardWindow>(WindowType.Reward);
      window.Initialze(reward.ToNodeItems());
    }
    SendPurchaseEvent(type, data);
  }

  private void OnItemPurchaseFailed(ShopTypes type)
  {
    Debug.Log("[PaymentController]: purchase failed: " + type);
  }

  private void OnItemCheckFailed(PurchaseData data)
  {
    Debug.Log("[PaymentController]: payment check failed: " + data.Sku + " " + data.CheckResult.GetCode());
  }

  private void OnQueryInventoryFinished(bool success)
  {
    if (OnQueryInventorySucceded != null)
    {
      OnQueryInventorySucceded(success);
    }
  }

  /// <summary>
  /// Sends 6.5, the finished purchase. Its screen is the one where buying was clicked; a purchase
  /// that was not clicked in this session (a restored one) is a deferred transaction.
  /// </summary>
  private void SendPurchaseEvent(PurchaseType type, PurchaseData data)
  {
    AnalyticsSender sender = AppController.GetInstance().AnalyticsSender;
    TransactionReason reason = AnalyticsSender.Reason;
    AnalyticsEvent e = new AnalyticsEvent();
    e.event_id = "6.5";
    e.event_name = "transaction complete";
    e.event_category = "transaction";
    e.event_label = AnalyticsSender.GetTransactionReasonLabel(reason);
    e.event_value = (int)(GetDefaultPrice(type) * 100f);
    e.event_count = sender.GetOutTransactionId();
    sender.IncreaseOutTransactionId();
    if (type != PurchaseType.Unlimited)
    {
      e.value3 = UserDataHolder.GetCoinsFromPurchaseType(type);
    }
    e.value6 = AnalyticsSender.GetTransactionReasonCoinsPrice(reason);
    e.text1 = string.IsNullOrEmpty(data.Sku) ? GetPurchaseId(type) : data.Sku;
    e.text2 = AnalyticsSender.GetTransactionStart(type);
    e.screen = AnalyticsSender.TransactionPrevScreen;
    e.CurrencyCode = GetCurrencyCodeForPackage(type);
    e.RealPrice = GetPriceValueForPackage(type);
    sender.ApplyTaskValues(e);
    sender.SendEvent(e);
    AnalyticsSender.TransactionPrevScreen = DEFERRED_SCREEN;
  }
}
