/*
 * Store controller without a real store behind it. Every item is free and priced 0 USD with an
 * empty id. PurchaseItem raises the success event at once, with PurchaseData holding only the item
 * type. Init and inventory queries do nothing, and restore is reported unavailable even though
 * RestorePurchases returns true.
 */
using UnityEngine;

public class DefaultShopController : BaseShopController
{
	
	#region implemeted abstract members of BaseShopController

	public override string GetCurrencyCodeForItem (ShopTypes type)
	{
		return "USD";
	}

	public override string GetDefaultCurrencyCodeForItem(ShopTypes type)
	{
		return "USD";
	}

	public override string GetDefaultPriceForItem(ShopTypes type)
	{
		return "Free";
	}

	public override double GetDefaultPriceValueForItem(ShopTypes type)
	{
		return 0;
	}

	public override string GetIdForItem (ShopTypes item)
	{
		return string.Empty;
	}
	
	public override string GetPriceForItem (ShopTypes item)
	{
		return "Free";
	}
	
	public override double GetPriceValueForItem (ShopTypes item)
	{
		return 0;
	}

	public override bool IsRestoreAvaliable()
	{
		return false;
	}
	
	public override void PurchaseItem (ShopTypes item)
	{
		FireOnItemPurchaseSucceded(new PurchaseData()
		    {
		        Type = item
		    });
	}
	
	public override void QueryInventory ()
	{
	}
	
	public override bool RestorePurchases ()
	{
		return true;
	}
	
	public override void TryInit ()
	{
	}

	#endregion
}
