/*
 * Common contract for store controllers. Subclasses set up a store, start purchases, query
 * inventory and restore purchases. They also supply item ids, prices and currency codes, both live
 * from the store and as configured defaults. Outcomes come back through events rather than return
 * values; the protected Fire methods raise them and do nothing when there are no subscribers.
 */
using UnityEngine;
using System;

public abstract class BaseShopController : MonoBehaviour 
{
	
	public event Action<PurchaseData> OnItemPurchaseSucceded; 
	/// <summary>
	/// A failure carries only the item type, while the success and check-failed events carry full
	/// purchase data.
	/// </summary>
	public event Action<ShopTypes> OnItemPurchaseFailed; 
	public event Action<PurchaseData> OnItemCheckFailed;
	public event Action<bool> OnQueryInventoryFinished; 
	
	protected void FireOnItemPurchaseSucceded(PurchaseData data)
	{
		if (OnItemPurchaseSucceded != null)
			OnItemPurchaseSucceded(data);
	}
	
	protected void FireOnItemPurchaseFailed(ShopTypes type)
	{
		if (OnItemPurchaseFailed != null)
			OnItemPurchaseFailed(type);
	}
	
	protected void FireOnItemCheckFailed(PurchaseData data)
	{
		if (OnItemCheckFailed != null)
			OnItemCheckFailed(data);
	}
	
	protected void FireOnQureyInventoryFinished(bool result)
	{
		if (OnQueryInventoryFinished != null)
			OnQueryInventoryFinished(result);
	}
	
	public abstract void TryInit();
	
	public abstract void PurchaseItem(ShopTypes item);
	
	public abstract void QueryInventory();
	
	public abstract bool RestorePurchases();
	
	public abstract string GetIdForItem(ShopTypes item);
	
	public abstract string GetPriceForItem(ShopTypes item);
	
	public abstract double GetPriceValueForItem(ShopTypes item);
	
	public abstract string GetCurrencyCodeForItem(ShopTypes type);

	public abstract string GetDefaultPriceForItem(ShopTypes type);

	public abstract double GetDefaultPriceValueForItem(ShopTypes type);
	
	public abstract string GetDefaultCurrencyCodeForItem(ShopTypes type);

	public abstract bool IsRestoreAvaliable();
}
