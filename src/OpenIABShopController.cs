/*
 * Drives in-app purchases through OpenIAB on Android and iOS. TryInit reads the item and store
 * configuration, maps each item id as the SKU for Google Play, Amazon and the iOS store, and
 * starts OpenIAB. When billing is reported as supported, inventory is queried; that fills AllItems
 * with store details and sends owned purchases to a PaymentChecker. A purchase is checked first
 * and consumed only if the check returns Success. The consume callback then raises
 * OnItemPurchaseSucceded with the matching check result attached, while failed checks raise
 * OnItemCheckFailed instead. Every check result is also sent as an analytics event.
 */
using UnityEngine;
using OnePF;
using System.Collections.Generic;
using System.Linq;

public class OpenIABShopController : BaseShopController
{
	private bool _debug = false;
	
	/// <summary>
	/// Filled by ReadJson. Most lookups walk this list and use the first item whose Type matches.
	/// </summary>
	private List<ShopItem> Items;
	private List<ItemStore> Stores;
	/// <summary>
	/// Item ids in configuration order; this is the list passed to queryInventory.
	/// </summary>
	private string[] _sku;
	/// <summary>
	/// Guards the one-time configuration read, checker creation and SKU mapping, so a repeated
	/// TryInit only retries OpenIAB init.
	/// </summary>
	private bool _skuMapped = false;
	/// <summary>
	/// The two flags form the init state: in process after OpenIAB.init, then supported or not once
	/// a billing callback arrives. Purchases and queries are ignored until billing is supported.
	/// </summary>
	private bool _isInitInProcess = false;
	private bool _isSupported = false;
	private string _purchaseError = "";
	/// <summary>
	/// The purchase-failed callback carries no item, so the last item started is remembered here
	/// for reporting.
	/// </summary>
	private ShopTypes _currentItem;
	private PaymentChecker _paymentChecker;
	/// <summary>
	/// Check results waiting for their consume callback; AddPaymentCheckResult pairs them back to
	/// purchases by product id.
	/// </summary>
	private List<IPaymentCheckResult> _checkedPayments;
	
	#region implemented abstract members of BaseShopController

	/// <summary>
	/// Maps SKU to store details and is filled by inventory queries. An entry can be null when the
	/// store returned no details for that SKU, and the dictionary itself stays null until TryInit.
	/// </summary>
	public Dictionary<string, SkuDetails> AllItems{ get; private set;}

	/// <summary>
	/// Reads Resources/Payment/OpenIabConfiguration, turning "stores" entries into ItemStore and
	/// "items" entries into ShopItem and replacing both lists.
	/// </summary>
	private void ReadJson()
	{
		Stores = new List<ItemStore>();
		Items = new List<ShopItem>();

		string json = Resources.Load<TextAsset>("Payment/OpenIabConfiguration").text;

		JsonObject.JSON parsedJson = new JsonObject.JSON(json);
		JsonObject.JSON[] stores = parsedJson.ToArray<JsonObject.JSON>("stores");
		foreach (JsonObject.JSON item in stores)
		{
			ItemStore itemStore = new ItemStore();
			itemStore.ReadFromJson(item);
			Stores.Add(itemStore);
		}
		
		JsonObject.JSON[] items = parsedJson.ToArray<JsonObject.JSON>("items");
		foreach (JsonObject.JSON item in items)
		{
			ShopItem shopItem = new ShopItem();
			shopItem.ReadFromJson(item);
			Items.Add(shopItem);
		}
	}




	/// <summary>
	/// Can run again after billing is reported unsupported: onBillingNotSupported clears both
	/// flags, so a new init starts, while the configuration and mappings are kept.
	/// </summary>
	public override void TryInit ()
	{
		if (!_skuMapped)
		{
			ReadJson();
			_paymentChecker = gameObject.AddComponent<PaymentChecker>();
			_paymentChecker.Init();
			_paymentChecker.OnPaymentCheckFinished += _paymentChecker_OnPaymentCheckFinished;
			_checkedPayments = new List<IPaymentCheckResult>();
			_sku = new string[Items.Count];
			AllItems = new Dictionary<string, SkuDetails>(Items.Count);
			for (int i = 0; i < Items.Count; i++)
			{
			        OpenIAB.mapSku (Items[i].Id, OpenIAB_Android.STORE_GOOGLE, Items[i].Id);
			        OpenIAB.mapSku (Items[i].Id, OpenIAB_Android.STORE_AMAZON, Items[i].Id);
			        OpenIAB.mapSku(Items[i].Id, OpenIAB_iOS.STORE, Items[i].Id);
			        _sku[i] = Items[i].Id;

			}
			_skuMapped = true;
		}
		if (!_isInitInProcess && !_isSupported)
		{

            Options options = new Options();
		    // Only GooglePlay entries add a key; other store types in the configuration get none
		    // here.
		    options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		    foreach (ItemStore store in Stores) {
		        switch (store.Type)
				{
					case StoreTypes.GooglePlay:
					{
			                options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, store.PublicKey);
			                break;
					}
				}
		     }

		    OpenIAB.init(options);
			// Either billing callback clears this flag; while it is set, QueryInventory and
			// RestorePurchases do nothing.
			_isInitInProcess = true;
			
		}
		

	}

	/// <summary>
	/// Does nothing before billing is supported or for a type with no configured item. Otherwise
	/// the outcome arrives later through the OpenIAB purchase callbacks.
	/// </summary>
	public override void PurchaseItem (ShopTypes type)
	{
		if (!_isSupported)
			return;
		
		if (Items.Any(x => x.Type == type))
		{
			ShopItem foundItem = Items.FirstOrDefault(x => x.Type == type);
			if (foundItem != null)
			{
				_currentItem = type;
				OpenIAB.purchaseProduct(foundItem.Id);
			} else {
				LogError("Unknown shop type: " + type);
			}

		}
		
	}
	

	
	/// <summary>
	/// Queries only while AllItems is still empty, so after the first successful query this call
	/// does nothing; RestorePurchases queries regardless.
	/// </summary>
	public override void QueryInventory ()
	{
		if (!_isSupported)
		{
			LogError("ShopController.LoadPrices: Payment system NOT SUPPORTED!");
			return;
		}
		if (_isInitInProcess)
			LogError("ShopController.LoadPrices: Init in process");
		else {
			if (AllItems.Count == 0)
				OpenIAB.queryInventory(_sku);
			

		}

	}
	
	/// <summary>
	/// Returns the configured id of the first item of that type. It returns empty when no item
	/// matches or before TryInit has created AllItems.
	/// </summary>
	public override string GetIdForItem (ShopTypes type)
	{
		string id = string.Empty;
		if (AllItems != null)
		{
			foreach (ShopItem shopItem in Items)
			{
				if (shopItem.Type == type)
				{
					return shopItem.Id;
				}
			}
			return id;
		}
		return id;
	}
	
	/// <summary>
	/// Returns the store's price text, or empty when the type is unknown or the store gave no
	/// details for it, e.g. before any inventory query.
	/// </summary>
	public override string GetPriceForItem (ShopTypes type)
	{
		string price = string.Empty;
		if (AllItems != null)
		{
			foreach (ShopItem shopItem in Items)
			{
				if (shopItem.Type == type)
				{
					if (AllItems.ContainsKey(shopItem.Id) && AllItems[shopItem.Id] != null)
					{
						price = AllItems[shopItem.Id].Price;
						break;
					}
				}
			}
		}
		return price;
	}
	
	/// <summary>
	/// Parses the store's PriceValue text. With no break, the last matching item that has details
	/// decides the value, and a failed parse leaves 0 from TryParse.
	/// </summary>
	public override double GetPriceValueForItem (ShopTypes type)
	{
		double priceValue = 0;
		if (AllItems != null)
		{
			foreach (ShopItem shopItem in Items)
			{
				if (shopItem.Type == type)
				{
					if (AllItems.ContainsKey(shopItem.Id) && AllItems[shopItem.Id] != null)
					{
						if (!double.TryParse(AllItems[shopItem.Id].PriceValue, out priceValue))
						{
							LogError(string.Format("cannot parse price for item {0}, priceValue: {1}",shopItem.Id, AllItems[shopItem.Id].PriceValue));
						}
					}
				}
			}
		}
		return priceValue;
	}
	
	public override string GetCurrencyCodeForItem (ShopTypes type)
	{
		string currencyCode = string.Empty;
		if (AllItems != null)
		{
			foreach (ShopItem shopItem in Items)
			{
				if (shopItem.Type == type)
				{
					if (AllItems.ContainsKey(shopItem.Id) && AllItems[shopItem.Id] != null)
					{
						return AllItems[shopItem.Id].CurrencyCode;
					}
				}
			}
		}
		return currencyCode;
	}

	/// <summary>
	/// Default values come straight from configuration, so they need ReadJson but not an inventory
	/// query.
	/// </summary>
	public override string GetDefaultPriceForItem(ShopTypes type)
	{
		foreach (ShopItem shopItem in Items)
		{
			if (shopItem.Type == type)
			{
				return shopItem.DefaultPrice;
			}
		}
		return string.Empty;
	}

	public override double GetDefaultPriceValueForItem(ShopTypes type)
	{
		foreach (ShopItem shopItem in Items)
		{
			if (shopItem.Type == type)
			{
				return shopItem.DefaultPriceValue;
			}
		}
		return 0;
	}

	public override string GetDefaultCurrencyCodeForItem(ShopTypes type)
	{
		foreach (ShopItem shopItem in Items)
		{
			if (shopItem.Type == type)
			{
				return shopItem.DefaultCurrencyCode;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Returns true only when a query was started; the results come back through
	/// onQueryInventorySucceeded, which checks each owned purchase again.
	/// </summary>
	public override bool RestorePurchases ()
	{
		if (!_isSupported)
		{
			LogError("ShopController.LoadPrices: Payment system NOT SUPPORTED!");
		}
		else if (_isInitInProcess)
			LogError("ShopController.LoadPrices: Init in process");
		else {
			OpenIAB.queryInventory(_sku);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Restore is offered in the editor and on Android only.
	/// </summary>
	public override bool IsRestoreAvaliable ()
	{
		if (Application.isEditor || Application.platform == RuntimePlatform.Android)
			return true;
		return false;
	}
	
	#endregion
	
	
	/// <summary>
	/// Subscribes to OpenIAB's static events. The object survives scene loads so the handlers keep
	/// a live target, and OnDestroy removes the same handlers.
	/// </summary>
	void Awake ()
	{
		DontDestroyOnLoad (this.gameObject);
		
		// Subscribe to billing events:
		OpenIABEventManager.billingSupportedEvent += onBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent += onBillingNotSupported;
		OpenIABEventManager.queryInventorySucceededEvent += onQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent += onQueryInventoryFailed;
		OpenIABEventManager.purchaseSucceededEvent += onPurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent += onPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent += onConsumePurchaseSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent += onConsumePurchaseFailed;
		OpenIABEventManager.transactionRestoredEvent += onTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent += onRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent += onRestoreFailed;
	}

	void OnDestroy ()
	{
		// Remove event listeners:
		OpenIABEventManager.billingSupportedEvent -= onBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent -= onBillingNotSupported;
		OpenIABEventManager.queryInventorySucceededEvent -= onQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent -= onQueryInventoryFailed;
		OpenIABEventManager.purchaseSucceededEvent -= onPurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent -= onPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent -= onConsumePurchaseSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent -= onConsumePurchaseFailed;
		OpenIABEventManager.transactionRestoredEvent -= onTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent -= onRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent -= onRestoreFailed;
		OpenIAB.unbindService();
	}

	/// <summary>
	/// The check item's price comes from configuration, not the store, and is 0 when the SKU is not
	/// configured.
	/// </summary>
	private float GetDefaultPriceForPurchase(Purchase purchase)
	{
		foreach (ShopItem shopItem in Items)
		{
			if (purchase.Sku == shopItem.Id)
				return (float)shopItem.DefaultPriceValue;
		}
		return 0;
	}

	/// <summary>
	/// SKUs that are not configured fall back to CoinsPackage1.
	/// </summary>
	private PurchaseType GetPuchaseTypeForPurchase(Purchase purchase)
	{
		foreach (ShopItem shopItem in Items)
		{
			if (purchase.Sku == shopItem.Id)
			{
			        ShopTypes type = shopItem.Type;
			        return GetPurchaseTypeFromShopType(type);
			}
		}
		return PurchaseType.CoinsPackage1;
	}

	/// <summary>
	/// Adds details only for SKUs not yet in AllItems, keeping earlier entries, then starts a check
	/// for each owned purchase. The finished event is raised with true after all checks have been
	/// started, whatever their outcome.
	/// </summary>
	void onQueryInventorySucceeded (OnePF.Inventory inventory)
	{
		if (inventory == null)
		{
			Log("onQueryInventorySucceeded: inventory is null");
			return;
		}

		foreach (string s in _sku)
		{
			if (!AllItems.ContainsKey(s))
			{
			        AllItems.Add(s, inventory.GetSkuDetails(s));
			    if (inventory.GetSkuDetails(s) == null)
			    {
			        Log (string.Format("inventory.GetSkuDetails({0}) is Null", s));
			    } else {
			        Log (inventory.GetSkuDetails(s).ToString());
			    }
				
			}
		}

		// Each owned purchase is checked again, and a successful check leads to consumption. This
		// is how purchases left unconsumed still get delivered.
		List<string> purchases = inventory.GetAllOwnedSkus();
		Log ("Query inventory succeeded: " + inventory);
		foreach (string purchase in purchases)
		{
			Purchase jsonData = inventory.GetPurchase(purchase);
			OpenIabPaymentCheckItem item = new OpenIabPaymentCheckItem(inventory.GetPurchase(purchase),
			                                                           GetDefaultPriceForPurchase(jsonData),
			                                                           GetPuchaseTypeForPurchase(jsonData));
			_paymentChecker.CheckPayment(item);
			Log ("==> Purchase restored: " + purchase);
		}
		FireOnQureyInventoryFinished(true);
	}
	
	/// <summary>
	/// Billing support ends init and immediately loads store details.
	/// </summary>
	void onBillingSupported ()
	{
		_isSupported = true;
		_isInitInProcess = false;
		QueryInventory();
	}
	
	/// <summary>
	/// Clears both flags, so a later TryInit can start init again.
	/// </summary>
	void onBillingNotSupported (string error)
	{
		LogWarning ("ShopController. Billing not supported: " + error);
		_isInitInProcess = false;
		_isSupported = false;
		_purchaseError = error;
	}
	
	void onQueryInventoryFailed (string error)
	{
		LogWarning ("Query inventory failed: " + error);
		FireOnQureyInventoryFinished(false);
	}

	void onPurchaseSucceded (Purchase purchase)
	{
		Log("purchase success");

		OpenIabPaymentCheckItem item = new OpenIabPaymentCheckItem(purchase,
		                                                           GetDefaultPriceForPurchase(purchase),
		                                                           GetPuchaseTypeForPurchase(purchase));

		_paymentChecker.CheckPayment(item);
	}

	/// <summary>
	/// Runs after every check. On Success the product is consumed, and the consume callback later
	/// raises the success event; any other code raises OnItemCheckFailed with the result attached.
	/// The result is stored in _checkedPayments first, so the consume callback can find it.
	/// </summary>
	private void _paymentChecker_OnPaymentCheckFinished (IPaymentCheckResult checkResult)
	{
		Log("check payment finished");
		OpenIabPaymentCheckItem item = checkResult.GetItem() as OpenIabPaymentCheckItem;
		_checkedPayments.Add(checkResult);
		if (item != null) {
			if (checkResult.GetCode() == PaymentCheckResultCode.Success) {
				Log("check success - start consume!");
				OpenIAB.consumeProduct(item.GetPurchase());
			} else {
				Log("check failed - " + checkResult.GetCode());
				foreach (var shopItem in Items) {
					if (shopItem.Id == item.Sku) {
						PurchaseData purchaseData = GeneratePurchaseData(shopItem, item.GetPurchase());
						purchaseData.Checked = true;
						purchaseData.CheckResult = checkResult;
						FireOnItemCheckFailed(purchaseData);
						break;
					}
				}
			}
		}

		// Every check result is reported, whatever its code.
		AnalyticsEvent e = new AnalyticsEvent();
		e.event_id = "6.10";
		e.event_name = "transaction server";
		e.event_category = "transaction";
		e.text1 = checkResult.GetItem().GetProductId();
		e.text3 = checkResult.GetResponceString();
		e.value6 = (int)checkResult.GetCode();
		// Trim removes those capitals and dots only at the start and end, e.g. "AB.12" becomes
		// "12".
		e.screen = checkResult.GetItem().GetOrderId().Trim("ABCDEFGHIKLMNOPQRSTVXYZ.".ToCharArray());
		// Price in hundredths, e.g. 1.5 becomes 150.
		e.event_value = (int)( item.GetPrice() * 100 );
		e.value3 = UserDataHolder.GetCoinsFromPurchaseType(item.GetPurhaseType());

		// Success is labelled valid, item or state errors risk, and transport or server errors
		// undefined. Any other code leaves the label unset.
		switch(checkResult.GetCode())
		{
			case PaymentCheckResultCode.Success:
				e.event_label = "valid";
				break;
			case PaymentCheckResultCode.ItemNotValid:
			case PaymentCheckResultCode.ConsumptionStateError:
			case PaymentCheckResultCode.PurchaseStateError:
				e.event_label = "risk";
				break;
			case PaymentCheckResultCode.Timeout:
			case PaymentCheckResultCode.HttpError:
			case PaymentCheckResultCode.ErrorsFromServer:
				e.event_label = "undefined";
				break;
		}

		AppController.GetInstance().AnalyticsSender.SendEvent(e);
	}
	
	/// <summary>
	/// OpenIAB reports no item here, so the last item passed to PurchaseItem is used.
	/// </summary>
	void onPurchaseFailed (int errorCode, string error)
	{
		LogWarning ("Purchase failed: " + error);
		UnityEngine.Debug.Log("[OpenIABShopController] -> onPurchaseFailed: error = " + error);
		FireOnItemPurchaseFailed(_currentItem);
	}

	/// <summary>
	/// Delivers the purchase only after consumption, using the first configured item with that SKU.
	/// A SKU that is not configured raises nothing.
	/// </summary>
	void onConsumePurchaseSucceeded (Purchase purchase)
	{
		Log ("Consume purchase succeded: " + purchase.Serialize());

		foreach (var shopItem in Items) {
			if (shopItem.Id == purchase.Sku) {
				PurchaseData purchaseData = GeneratePurchaseData(shopItem, purchase);
				AddPaymentCheckResult(purchaseData, purchase);
				FireOnItemPurchaseSucceded(purchaseData);
				break;
			}
		}
	}
	
	private PurchaseData GeneratePurchaseData(ShopItem shopItem, Purchase purchase) {
		PurchaseData purchaseData = new PurchaseData();
		purchaseData.Type = shopItem.Type;
		purchaseData.Sku = purchase.Sku;
		purchaseData.Token = purchase.Token;
		purchaseData.TransactionID = purchase.OrderId;
		return purchaseData;
	}
	
	/// <summary>
	/// Matches on product id only and takes the first match, then removes it so delivered purchases
	/// do not stay in the list.
	/// </summary>
	private void AddPaymentCheckResult(PurchaseData purchaseData, Purchase purchase) {
		IPaymentCheckResult findChecked = null;

		foreach (var purchaseCheck in _checkedPayments) {
			if (purchaseCheck.GetItem().GetProductId() == purchase.Sku) {
				findChecked = purchaseCheck;
				break;
				
			}
		}
		
		if (findChecked != null) {
			purchaseData.Checked = true;
			purchaseData.CheckResult = findChecked;
		}
		_checkedPayments.Remove(findChecked);
	}

	void onConsumePurchaseFailed (string error)
	{
		LogWarning ("Consume purchase failed: " + error);
	}
	
	void onTransactionRestored (string sku)
	{
		Log ("Transaction restored: " + sku);
	}
	
	void onRestoreSucceeded ()
	{
		Log ("Transactions restored successfully");
	}
	
	void onRestoreFailed (string error)
	{
		Log ("Transaction restore failed: " + error);
	}
	
	/// <summary>
	/// Relies on ShopTypes and PurchaseType sharing numeric values; the cast does no checking.
	/// </summary>
	private PurchaseType GetPurchaseTypeFromShopType(ShopTypes type) {
		return (PurchaseType)type;
	}
	#region IOS

	private void OnApplicationQuit ()
	{
		OpenIAB.unbindService();
	}
	#endregion
	
	/// <summary>
	/// All logging, including errors and warnings, is silent unless _debug is true.
	/// </summary>
	private void Log (string message)
	{
		if (_debug)
			Debug.Log ("[OpenIABShopController]: " + message);
	}

	private void LogError (string message)
	{
		if (_debug)
			Debug.LogError ("[OpenIABShopController]: " + message);
	}

	private void LogWarning(string message) {
		if (_debug)
			Debug.LogWarning ("[OpenIABShopController]: " + message);
	}
}
