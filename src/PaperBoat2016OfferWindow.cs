/*
 * Shows the PaperBoat2016 payment offer with its package price and closes itself through the
 * close-button handler once the offer's auto-disable time runs out. When closed with an event, it
 * calls the callback passed to Init.
 */
using UnityEngine;
using System.Collections;
using System;

public class PaperBoat2016OfferWindow : PaymentOfferWindow
{
    [SerializeField]
    private TextMeshController _price;

    public override void Init(BaseOfferWindowInitData data, Action callback)
    {
        base.Init(data, callback);
        var controller = AppController.GetInstance().PaymentController;
        // The price value is rounded to two decimals and the currency code is appended with no
        // space.
        string priceText = Math.Round(controller.GetPriceValueForPackage(PurchaseType.PaperBoat2016), 2) + controller.GetCurrencyCodeForPackage(PurchaseType.PaperBoat2016);
        _price.SetText(priceText);
        StartCoroutine(TimerCoroutine());
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        StopAllCoroutines();
    }

    protected override void CloseWithEvent()
    {
        base.CloseWithEvent();
        if (_callback != null)
        {
            _callback();
        }
    }

    /// <summary>
    /// Checked once per second until OnDisable stops it.
    /// </summary>
    private IEnumerator TimerCoroutine()
    {
        while(true)
        {
            UpdateTimer();
            yield return new WaitForSeconds(1f);
        }
    }

    private void UpdateTimer()
    {
        var time = OfferUserDataHolder.GetAutoDisableTimerToEnd(_data.OfferId);
        if (time.TotalSeconds <= 0)
        {
            tk2dOnCloseButtonPressed(_closeButton);
        }
    }
}
