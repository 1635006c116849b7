/*
 * Coin store window that picks which special offer to show, if any, initializes the package
 * buttons, moves and scales the background to match, and sends screen-view and purchase-start
 * analytics. Start runs RefreshWindow once and scales the window; a successful inventory query
 * runs RefreshWindow again so the buttons are initialized again. The opener calls SetReason to log
 * why the store appeared, and the stored reason later decides which cancel flag the close button
 * sets. A package click starts a purchase only when the device is online, and the window closes
 * either way.
 */
using UnityEngine;
using OnePF;
using UnityEngine.SceneManagement;


public class BankWindow : WindowWithClose
{
    public tk2dUIItem CloseButton;

    [SerializeField]
    private BasePackageButton[] buttons = null;
    [SerializeField]
    private BasePackageButton specialOfferButton = null;

    [SerializeField]
    private Transform _backgroundTransform;
    //Coords offsets
    [SerializeField]
    private float[] _offsets;
    /// <summary>
    /// _windowSize and _offsets both use index 0 when a special offer is shown and index 1 when it
    /// is not.
    /// </summary>
    [SerializeField]
    private float[] _windowSize;

    /// <summary>
    /// Set by SetReason and read when the close button is pressed.
    /// </summary>
    private BankWindowReason _reason;

    #region Init

    void Start()
    {
        bool isSpecialOfferActive = RefreshWindow ();

        string scene = SceneManager.GetActiveScene().name;

        // Outside the special_season scene the window is scaled to fit, and the reference size
        // depends on whether the special offer is visible. A scale of exactly 1 leaves the
        // transform unchanged.
        if (scene != "special_season")
        {
            float scale = WindowsScaler.GetScale(isSpecialOfferActive ? _windowSize[0] : _windowSize[1]);
            if (scale != 1.0f)
            {
                transform.localScale = Vector3.one * scale;
            }
        }
    }

    private bool RefreshWindow()
    {
        bool isSpecialOfferActive = true;

        // Offers are checked in priority order and the first active one wins: the first action
        // gives Action3, then the second action gives Action4, then VIP gives ActionVip2. If none
        // is active, the offer button is hidden.
        if (UserDataHolder.GetFirstAction())
        {
            specialOfferButton.Type = PurchaseType.Action3;
        }
        else if (UserDataHolder.GetSecondAction())
        {
            specialOfferButton.Type = PurchaseType.Action4;
        }
        else if (UserDataHolder.GetVipAction())
        {
            specialOfferButton.Type = PurchaseType.ActionVip2;
        }
        else
        {
            isSpecialOfferActive = false;
        }

        specialOfferButton.gameObject.SetActive(isSpecialOfferActive);
        ApplyOffset(isSpecialOfferActive);

        // Only a visible offer button is initialized, and only after its Type has been set above.
        if (isSpecialOfferActive)
        {
            specialOfferButton.Init();
        }

        foreach (BasePackageButton button in buttons)
        {
            button.Init();
        }

        // Start uses this result to pick the window size; the inventory callback ignores it.
        return isSpecialOfferActive;
    }

    private void ApplyOffset(bool isEnabled)
    {
        // Only the Y coordinate changes; X and Z are kept.
        _backgroundTransform.localPosition = new Vector3(
            _backgroundTransform.localPosition.x,
            isEnabled ? _offsets[0] : _offsets[1],
            _backgroundTransform.localPosition.z);
    }
    #endregion
    #region Set Reason
    public void SetReason(BankWindowReason reason)
    {
        _reason = reason;
		// Simple logs event 6.1; every other reason logs 6.2 with a label for that reason.
		if (reason == BankWindowReason.Simple)
        {
            SendOpenStoreData();
        }
        else
        {
            SendNeedForSomethingData(reason);
        }
    }

    private void SendOpenStoreData()
    {
        AnalyticsSender sender = AppController.GetAnalyticsSender();
        AnalyticsEvent data = new AnalyticsEvent();
        data.event_name = "view coin store";
        data.event_category = "screen view";
        data.event_label = "open store click";
        data.event_id = "6.1";

        int movesOrTime = 0;
        int terms = 0;
        GetUsedMovesOrTime(out movesOrTime, out terms);

        data.value2 = movesOrTime;
        data.value4 = terms;
        data.screen = "coin store";
        sender.SendEvent(data);
    }

    private void SendNeedForSomethingData(BankWindowReason reason)
    {
        AnalyticsSender sender = AppController.GetAnalyticsSender();
        AnalyticsEvent data = new AnalyticsEvent();
        data.event_name = "view coin store";
        data.event_id = "6.2";
        data.event_category = "screen view";

        int movesOrTime = 0;
        int terms = 0;
        GetUsedMovesOrTime(out movesOrTime, out terms);

        data.value2 = movesOrTime;
        data.value4 = terms;

        // Reasons without a case here leave event_label unset.
        switch (reason)
        {
            case BankWindowReason.Items:
                data.event_label = "need coins for items";
                break;
            case BankWindowReason.Attempts:
                data.event_label = "need coins for attempts";
                break;
            case BankWindowReason.Moves:
                data.event_label = "need coins for moves";
                break;
            case BankWindowReason.Season:
                data.event_label = "need coins for season unlock";
                break;
        }

        data.screen = "coin store";
        sender.SendEvent(data);
    }

    private void GetUsedMovesOrTime(out int movesOrTime, out int terms)
    {
        // FindObjectOfType returns null when no TaskController is in the scene, and then both
        // outputs stay 0.
        TaskController controller = FindObjectOfType(typeof(TaskController)) as TaskController;
        movesOrTime = 0;
        terms = 0;
        if (controller != null)
        {
            // A positive move limit marks a moves task, so used steps are reported against the
            // limit; for example, 12 of 20 moves gives 12 and 20. Otherwise used time is reported
            // against the time limit.
            if (controller.GetCurrentTask().Terms.Moves > 0)
            {
                movesOrTime = controller.UsedSteps;
                terms = controller.GetCurrentTask().Terms.Moves;
            }
            else
            {
                movesOrTime = controller.UsedTime;
                terms = controller.GetCurrentTask().Terms.Time;
            }
        }
    }
    #endregion
    #region Events

    void OnEnable()
    {
        // Payment setup is attempted each time the store is enabled, before any package button can
        // be clicked.
        AppController.GetInstance().PaymentController.TryInit();
        CloseButton.OnClickUIItem += OnCloseButtonPressed;
        foreach (BasePackageButton button in buttons)
        {
            button.OnPackageButtonPressed += OnPackageClick;
        }
        specialOfferButton.OnPackageButtonPressed += OnPackageClick;
        // The inventory event is static, so the matching removal in OnDisable keeps a disabled
        // window from refreshing.
        OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceded;
    }

    void OnDisable()
    {
        CloseButton.OnClickUIItem -= OnCloseButtonPressed;
        foreach (BasePackageButton button in buttons)
        {
            button.OnPackageButtonPressed -= OnPackageClick;
        }
        specialOfferButton.OnPackageButtonPressed -= OnPackageClick;
        OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceded;
    }

    private void OnQueryInventorySucceded(Inventory inventory)
    {
        RefreshWindow();
    }

    private void OnCloseButtonPressed(tk2dUIItem obj)
    {
        // Only Moves and Items record a cancellation for the offers controller; other reasons just
        // close the window.
        switch (_reason)
        {
            case BankWindowReason.Moves:
                OffersShowController.Instance.Conditions.IsUserCancelledBankForMoves = true;
                break;
            case BankWindowReason.Items:
                OffersShowController.Instance.Conditions.IsUserCancelledBankForBonus = true;
                break;
        }
        CloseWithEvent();
    }

    private void OnPackageClick(PurchaseType type)
    {
        // When offline, a click shows the no-internet info window instead of starting a purchase.
        if (IsInternet())
        {
            SendStartTransactionAnalytics(type);
            AppController.GetInstance().PaymentController.PurchaseItem(type);
        }
        else
        {
            ShowNoInternetMessage();
        }

        // The store closes whether or not the purchase started.
        OnWindowClose();
    }

    private void ShowNoInternetMessage()
    {
        InfoWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as InfoWindow;
        window.Init(LangElement.NoInternetHeader, LangElement.NoInternetMessage);
    }

    private bool IsInternet()
    {
        // Any reachability other than NotReachable, carrier or local network, counts as online.
        return !(Application.internetReachability == NetworkReachability.NotReachable);
    }

    private void SendStartTransactionAnalytics(PurchaseType type)
    {
        AppController app = AppController.GetInstance();
        string reason = string.Empty;

        // The label comes from the static AnalyticsSender.Reason. Hoop, Dolphin and Tornado share
        // one label, and any unlisted reason leaves the label empty.
        switch (AnalyticsSender.Reason)
        {
            case TransactionReason.Hoop:
            case TransactionReason.Dolphin:
            case TransactionReason.Tornado:
                reason = "get coins for item";
                break;
            case TransactionReason.Lives:
                reason = "get coins for attempts";
                break;
            case TransactionReason.Moves:
                reason = "get coins for moves";
                break;
            case TransactionReason.Season:
                reason = "get coins for season unlock";
                break;
            case TransactionReason.Simple:
                reason = "get coins";
                break;
            case TransactionReason.Action:
                reason = "get coins by offer";
                break;
            case TransactionReason.OfferItems:
                reason = "get coins for items offer";
                break;
            case TransactionReason.MakeWord:
                reason = "get coins for word";
                break;
        }

        AnalyticsEvent analyticEvent = AnalyticsEvent.GetClickBuy(reason, type, "coin store",
            AnalyticsSender.Reason);
        // The event's screen is kept as the previous screen for later transaction events, and task
        // values are added before sending.
        AnalyticsSender.TransactionPrevScreen = analyticEvent.screen;
		app.AnalyticsSender.ApplyTaskValues(analyticEvent);
        app.AnalyticsSender.SendEvent(analyticEvent);
    }
    #endregion
}
