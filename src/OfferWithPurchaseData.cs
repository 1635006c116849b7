/*
 * Offer data that also lists the purchasable items it covers, read from the "purchase_info" array.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfferWithPurchaseData : BaseOfferData
{
	public OfferWithPurchaseData ()
	{
	}
	public List<OfferDataPurchaseInfo> PurchaseInfo { get; private set;}
	
	public override void ReadFromJson(JsonObject.JSON jsonObject)
	{
    	base.ReadFromJson(jsonObject);
		JsonObject.JSON[] array = jsonObject.ToArray<JsonObject.JSON>("purchase_info");
        // A new list replaces the old one on each read, so earlier entries are dropped.
        PurchaseInfo = new List<OfferDataPurchaseInfo>();
    	foreach (JsonObject.JSON item in array)
    	{
    	    OfferDataPurchaseInfo info = new OfferDataPurchaseInfo();
    	    info.ReadFromJson(item);
    	    PurchaseInfo.Add(info);
    	}
	}
	
	/// <summary>
	/// Linear, exact, case-sensitive match on ItemId. PurchaseInfo stays null until ReadFromJson
	/// has run.
	/// </summary>
	public bool HasPurchaseName(string itemName)
	{
		foreach (OfferDataPurchaseInfo info in PurchaseInfo)
		{
			if (info.ItemId == itemName)
				return true;
		}
		return false;
	}
}
