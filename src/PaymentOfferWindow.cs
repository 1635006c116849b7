/*
 * Offer window that sells store items for real money. Init turns each offer entry's item id into a
 * PurchaseType, pairs entry i with purchase button i, fills in prices and reports the store view
 * with the first item. A button press starts the purchase through the shared payment controller,
 * sends the click-buy event and closes the window; prices are redrawn whenever that controller
 * reports a successful inventory query.
 */
using UnityEngine;
using I2.Loc;
using System;

public class PaymentOfferWindow : BaseOfferWindow
{
    protected PaymentController _paymentController;
    protected PurchaseType[] _itemToPurchase;
    [SerializeField]
    protected PurchaseOfferButton[] _purchaseButton;

    public override void Init(BaseOfferWindowInitData data, System.Action callback = null)
    {
        base.Init(data, callback);

        FindPaymentController();
       
        var totalPurchases = data.OfferData.PurchaseInfo.Count;
        _itemToPurchase = new PurchaseType[totalPurchases];
        for (var i = 0; i < totalPurchases; i++)
        {
            // Enum.Parse throws on an id that names no PurchaseType, and there must be at least as
            // many buttons as entries.
            _itemToPurchase[i] = (PurchaseType)Enum.Parse(typeof(PurchaseType), data.OfferData.PurchaseInfo[i].ItemId);
            _purchaseButton[i].Init(_itemToPurchase[i]);
        }
        RefreshPrices();
        // Needs at least one purchase entry, since the view event reads index 0.
        SendViewStoreData(_itemToPurchase[0]);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Fetched lazily here and in Init, because OnEnable can run before Init and the inventory
        // subscription below needs the controller.
        FindPaymentController();
        for (var i = 0; i < _purchaseButton.Length; i++)
        {
            _purchaseButton[i].OnButtonPressed += OnPurchaseButtonPressed;
        }
        _paymentController.OnQueryInventorySucceded += OnQueryInventorySucceded;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        for (var i = 0; i < _purchaseButton.Length; i++)
        {
            _purchaseButton[i].OnButtonPressed -= OnPurchaseButtonPressed;
        }
        _paymentController.OnQueryInventorySucceded -= OnQueryInventorySucceded;
    }

    /// <summary>
    /// Prices may only become known after the window opens, so a successful query redraws them; a
    /// failed one leaves the current text.
    /// </summary>
    private void OnQueryInventorySucceded(bool success)
    {
        if (success)
        {
            RefreshPrices();
        }
    }

    protected virtual void OnPurchaseButtonPressed(PurchaseType obj)
    {
        _paymentController.PurchaseItem(obj);
        SendStartTransactionAnalytics(obj);
        // The window closes right after the purchase request, without waiting for its outcome.
        CloseWithEvent();
    }

    private void FindPaymentController()
    {
        if (_paymentController == null)
        {
            _paymentController = AppController.GetInstance().PaymentController;
        }
    }

    private void RefreshPrices()
    {
        for (var i = 0; i < _itemToPurchase.Length; i++)
        {
            var price = _paymentController.GetPriceForPackage(_itemToPurchase[i]);
            _purchaseButton[i].RefreshPrice(price);
        }
    }

    protected virtual void SendStartTransactionAnalytics(PurchaseType type)
    {
        AnalyticsSender.Reason = TransactionReason.Action;

        var appController = AppController.GetInstance();
        var eventSource = string.Empty;
        switch (_data.OfferWindowCallReason)
        {
            case OfferWindowCallReason.AfterGame:
                eventSource = "end game to map";
                break;
            case OfferWindowCallReason.MapButton:
                eventSource = "click interface";
                break;
            case OfferWindowCallReason.StartOrUnpause:
                eventSource = "appstart";
                break;
            // Any other call reason is logged and leaves the event source empty.
            default:
                Debug.Log("No implementation for " + _data.OfferWindowCallReason);
                break;
        }
        var analyticsEvent = AnalyticsEvent.GetClickBuy("get coins by offer", type, eventSource, TransactionReason.Action);
        // Stored before sending, so later transaction events can refer to this screen.
        AnalyticsSender.TransactionPrevScreen = analyticsEvent.screen;
        appController.AnalyticsSender.ApplyTaskValues(analyticsEvent);
        appController.AnalyticsSender.SendEvent(analyticsEvent);

    }
}
