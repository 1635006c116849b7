/*
 * Offer window with one layout per mode: the layout whose index equals the mode is shown and the
 * rest hidden, and that layout's text gets the first item's price inside a localized sentence. The
 * friend-invite data comes from the base version, with its message replaced by a localized invite
 * text.
 */
using UnityEngine;
using I2.Loc;

public class Summer2016OfferWindow : InviteOfferWindow
{
    [SerializeField]
    private GameObject[] _layouts;
    [SerializeField]
    private TextMeshController[] _priceTextMesh;
    [SerializeField]
    private Vector3[] _purchaseButtonPositions;
    [SerializeField]
    private GameObject[] _boosterIndicators;

    protected override void RefreshLayout()
    {
        // The mode indexes both _layouts and _priceTextMesh, so each needs an entry for every mode
        // in use.
        var mode = (int)_mode;
        for (var i = 0; i < _layouts.Length; i++)
        {
            _layouts[i].SetActive(i == mode);
        }

        var price = _paymentController.GetPriceForPackage(_itemToPurchase[0]);
        _priceTextMesh[mode].Text = string.Format(LangManager.GetText(LangElement.SunnyDays2016WindowText2), price);
        _priceTextMesh[mode].Commit();
    }

    protected override SelectFriendData GetSelectData()
    {
        var baseData = base.GetSelectData();
        baseData.Message = LangManager.GetText(LangElement.Summer2016OfferInviteText);
        return baseData;
    }
}
