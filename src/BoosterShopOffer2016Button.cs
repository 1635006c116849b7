/*
 * Button for one booster-shop offer package that shows the package's old and current coin price,
 * both read from the offer data found by the package type's name.
 */
using UnityEngine;

public class BoosterShopOffer2016Button : BonusPackageButton
{
	#region serialize fields
	#pragma warning disable 0649
	[SerializeField]
	protected TextMeshController OldPriceTextMesh;
	#pragma warning restore 0649
	#endregion

	#region protected methods
	protected override void LocalizeButtonsText ()
	{
		// The package type's name is both the key that finds the offer data and the item name
		// whose prices are read.
		OfferData data = OfferUserDataHolder.GetOfferDataForPurchaseName (_type.ToString ());
		string offerTextString = LangManager.GetText (LangElement.BoosterShopOffer2016WindowOldPrice);
		OldPriceTextMesh.ChangeFont (LangManager.GetCurrentFont ());
		OldPriceTextMesh.Text = string.Format (offerTextString, data.GetOldCoinsForItemName(_type.ToString()));
		OldPriceTextMesh.Commit ();

		string buyText = LangManager.GetText (LangElement.BuyFor);
		string text = string.Format (buyText, data.GetCoinsForItemName(_type.ToString()));
		_buyForText.Text = text;
		_buyForText.ChangeFont (LangManager.GetCurrentFont ());
		_buyForText.Commit ();
		_buyForText.GetComponent<TextWithSpriteFormatter> ().FormatText ();
	}
	#endregion
}
