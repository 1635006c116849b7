/*
 * Purchase button variant that always writes the price into the localized pattern chosen by
 * _patternElement, whatever the price flag says.
 */
using UnityEngine;
using I2.Loc;

public class PurchaseOfferButtonFormatted : PurchaseOfferButton
{
    [SerializeField]
    private LangElement _patternElement = LangElement.BuyFor;

   

    public override void RefreshPrice(string priceString)
    {
        // The price string fills the pattern's {0} placeholder.
        _textMeshController.Text = string.Format(LangManager.GetText(_patternElement), priceString);
        _textMeshController.Commit();
    }
}
